/*
 * Equipment upgrade panel: enabling it asks the server for upgrade data with event "100", SetData
 * stores the item and costs from the reply, and QiangHuaClick sends back the event string that
 * reply carried.
 */
using UnityEngine;
using System.Collections.Generic;

//装备强化
public class QiangHua : MonoBehaviour
{
    public class Target
    {
        public InterMsg.InterItem Item;//要强化的装备
    }

    public Target It = new Target();
    public List<UITexture> BlackStoneTex = new List<UITexture>();//强化石格
    public List<UITexture> EightStoneTex = new List<UITexture>();//可选的强化石
    public GameObject mStonePanel;
    public UISprite mQianghuaButtonBg;
    public int GuildTipsPos;//指引选中的强化石 (1 起)
    public int NeededLevel;
    public long NeededGold;
    public string mEvent;//强化请求 (随数据下发)

    void OnEnable()
    {
        Global.mInterClient.IconTalk("UpgradeSystem", string.Empty, "100");
    }

    //强化数据 "装备位置_需要等级_需要金币_强化请求"
    public void SetData(string msg)
    {
        // Anything after the first '?' is dropped; e.g. "5_40_20000_up?x" gives the item at key 5,
        // level 40, gold 20000 and event "up".
        string[] data = msg.Split('?')[0].Split('_');
        It.Item = Global.mInterClient.mMainCharacter.mItems[int.Parse(data[0])];
        NeededLevel = int.Parse(data[1]);
        NeededGold = long.Parse(data[2]);
        // A string with fewer than four parts throws here before mEvent is set.
        mEvent = data[3];
    }

    public void ShowStoneClick(int show)
    {
        mStonePanel.SetActive(show == 1);
    }

    public void QiangHuaClick()
    {
        Global.mInterClient.IconTalk("UpgradeSystem", string.Empty, mEvent);
    }
}
