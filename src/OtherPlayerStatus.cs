using UnityEngine;

//选中目标的头像面板
public class OtherPlayerStatus : MonoBehaviour
{
    public static int OtherPlayerStat = 0;//0: 关闭, 1: 打开
    public uint mTargetID;

    public void loadMsg(uint id)
    {
        mTargetID = id;
    }

    public void OpenOtherPlayer(bool open, bool keepTarget)
    {
        OtherPlayerStat = open ? 1 : 0;
        gameObject.SetActive(open);
    }
}
