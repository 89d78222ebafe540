/*
 * ChangJoystaic flips the rotary joystick only when its current side differs from the requested
 * one. Setting_Click sends message type 2816 as uiToui.
 */
using UnityEngine;

//游戏面板: 摇杆在左或右, 设置按钮
public class GamePanelController : MonoBehaviour
{
    //isLeft: 摇杆在左边 (技能转盘在右边)
    void ChangJoystaic(bool isLeft)
    {
        if ((RotaryContrillers.JoyDir == RotaryContrillers.Dir.Left) != isLeft)
            Global.uiMsgReceive.Rotary.ChangeJoyDir();
    }

    //设置按钮: 打开设置窗口
    void Setting_Click()
    {
        InterSource.Msgparam msg = new InterSource.Msgparam();
        msg.msgType = 2816;
        Global.mUIReceive.SendMessage("uiToui", msg);
    }
}
