/*
 * Fills one activity row: SetItemData stores the texts for later use, picks the name sprite and
 * shows the boss-state label, and SetBossTime sets that label's coloured text.
 */
using UnityEngine;

/// <summary>
/// 特色玩法/BOSS 列表中的一项：活动名称图、等级、时间；BOSS 项显示刷新状态。
/// </summary>
public class TesewanfaItem : MonoBehaviour
{
    public UIMsgReceive _UIMsgReceive;
    public UISprite mHdNameSP;
    public UILabel mLevelLab;
    public UILabel mBossStateLab;

    public string mNameId;
    public string mTimeState;
    public string mTime;
    public string mDesp;
    public string mLinkText;
    public string mRewardIcon;

    public void SetItemData(string nameid, string timestate, string time, string level, string desp, string linktext, string reward, int state, string bossicon, int index, string timezone)
    {
        mNameId = nameid;
        mTimeState = timestate;
        mTime = time;
        mDesp = desp;
        mLinkText = linktext;
        mRewardIcon = reward;
        // States 2 and 3 mark boss rows and use bossicon when it is non-empty; every other case
        // uses nameid.
        mHdNameSP.spriteName = (state == 2 || state == 3) && !string.IsNullOrEmpty(bossicon) ? bossicon : nameid;
        mLevelLab.text = level;
        mBossStateLab.gameObject.SetActive(state == 2 || state == 3);
    }

    //BOSS 刷新状态：1 已刷新，否则未刷新
    public void SetBossTime(int bossid, int state)
    {
        // The bracketed hex codes are NGUI colour tags, green for state 1 and red for any other
        // value.
        mBossStateLab.text = state == 1 ? "[00ff00]已刷新[-]" : "[ff0000]未刷新[-]";
    }
}
