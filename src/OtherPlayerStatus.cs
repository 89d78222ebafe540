/*
 * Panel for the selected target: loadMsg looks up the target's name among the map's ghosts, and
 * Look sends that name as a uiToui message with code 3843.
 */
using UnityEngine;

//选中目标的头像面板
public class OtherPlayerStatus : MonoBehaviour
{
    public static int OtherPlayerStat = 0;//0: 关闭, 1: 打开
    public uint mTargetID;
    public UILabel mName;//目标的名字

    public void loadMsg(uint id)
    {
        mTargetID = id;
        InterMsg.InterGhost ghost;
        // The ghost table is keyed by the ID as a string and locked while read; an unknown ID
        // leaves the name blank.
        lock (Global.mInterClient.mMap.mGhosts)
            mName.text = Global.mInterClient.mMap.mGhosts.TryGetValue(id.ToString(), out ghost) ? ghost.mName : string.Empty;
    }

    public void OpenOtherPlayer(bool open, bool keepTarget)
    {
        OtherPlayerStat = open ? 1 : 0;
        gameObject.SetActive(open);
    }

    //[message]查看: 按名字要目标的资料
    void Look()
    {
        InterSource.Msgparam m = new InterSource.Msgparam();
        m.msgType = 3843;
        m.msgDirection = 1;
        m.param = mName.text;
        Global.mUIReceive.SendMessage("uiToui", m);
    }
}
