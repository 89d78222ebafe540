/*
 * Pushes one render queue value to each SortingLayerController in mRingList, so a ring effect's
 * parts reorder together.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotaryButtonRing : MonoBehaviour {

    public List<SortingLayerController> mRingList = new List<SortingLayerController>();

    public void SetRenderQueue(int renderQueue)
    {
        for (int i = 0; i < mRingList.Count; i++)
        {
            mRingList[i].SetRenderQueue(renderQueue);
        }
    }
}
