/*
 * Init sets the background height to the label height plus mPadding: label 100 with padding 20
 * gives 120.
 */
using UnityEngine;

/// <summary>
/// 说明框背景：按说明文字的高度调整背景高度。
/// </summary>
public class ExplanationBG : MonoBehaviour
{
    public UIWidget mBG;
    public UILabel mLabel;
    public int mPadding = 20;

    public void Init()
    {
        mBG.height = mLabel.height + mPadding;
    }
}
