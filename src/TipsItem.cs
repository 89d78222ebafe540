/*
 * Holds a tip entry's kind and references to its label, sprites and textures, with no behavior of
 * its own.
 */
using UnityEngine;
using System.Collections.Generic;

internal class TipsItem
{
    public enum TipsType
    {
        Normal,
        UpgradeCount,
        Stone,
        Separated,
    }

    /// <summary>
    /// Nothing here links this kind to which widget fields get filled.
    /// </summary>
    public TipsType mTipsType;

    public UILabel         mDesp;
    public UISprite        mSeparatedSprite;

    public List<Transform> mStoneItemList;
    public List<UITexture> mStoneItemTextureList;

    public List<UISprite>  mUpgradeCountList;
}
