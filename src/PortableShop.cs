/*
 * Sends the one-key-sell request by handing the server-supplied window and event strings to
 * IconTalk.
 */
using UnityEngine;

//随身商店
public class PortableShop : MonoBehaviour
{
    public GameObject OneKeySellButton;
    public string mWindow, mSellEvent;//一键出售请求 (随数据下发)

    public void Sell()
    {
        Global.mInterClient.IconTalk(mWindow, string.Empty, mSellEvent);
    }
}
