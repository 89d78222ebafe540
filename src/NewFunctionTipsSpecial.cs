/*
 * Shows queued function names one at a time: the head of buffer stays on mTip for mShowTime
 * seconds and is then removed, and the next entry appears on the following frame.
 */
using UnityEngine;
using System.Collections.Generic;

//新功能开启提示: 逐个显示 buffer 里的功能名
public class NewFunctionTipsSpecial : MonoBehaviour
{
    public List<string> buffer = new List<string>();
    public UILabel mNameLabel;
    public GameObject mTip;
    public float mShowTime = 2f;
    private float mTime;

    void Update()
    {
        if (buffer.Count == 0) return;
        if (!mTip.activeSelf)
        {
            mNameLabel.text = buffer[0];
            mTip.SetActive(true);
            mTime = 0;
        }
        mTime += Time.deltaTime;
        if (mTime >= mShowTime)
        {
            mTip.SetActive(false);
            buffer.RemoveAt(0);
        }
    }
}
