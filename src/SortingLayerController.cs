using UnityEngine;

/// <summary>
/// 特效的渲染顺序：排在所在 UI 面板之上。
/// </summary>
public class SortingLayerController : MonoBehaviour
{
    public int mRenderQueue;

    public void SetRenderQueue(int renderQueue)
    {
        mRenderQueue = renderQueue;
    }
}
