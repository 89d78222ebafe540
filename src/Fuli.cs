using UnityEngine;

//福利大厅: 0 等级礼包, 1 激活码兑换, 2 在线奖励
public class Fuli : MonoBehaviour
{
    public bool GetData;//已收到礼包数据
    public Item HasCouldLQ { get; set; }//可领取的礼包, null: 没有
    public int mPage;

    public class Item : MonoBehaviour
    {
        public UISprite LQButtonBG;
        public string mWindow, mEvent;//领取请求 (随数据下发)

        public void LingQu()
        {
            Global.mInterClient.IconTalk(mWindow, string.Empty, mEvent);
        }

        public void OnLineLinQu()
        {
            LingQu();
        }
    }
}
