using UnityEngine;

//七天签到面板
public class EveryDay : MonoBehaviour
{
    public bool GetData;//已收到签到数据
    public GameObject HasCouldLQ { get; set; }//今日可领的格子, null: 今日已签到
    public UISprite LingQuButtonBG;
    public string mWindow, mEvent;//领取请求 (随数据下发)

    public void LingQu_Click()
    {
        Global.mInterClient.IconTalk(mWindow, string.Empty, mEvent);
    }
}
