using UnityEngine;

//游戏面板: 摇杆在左或右
public class GamePanelController : MonoBehaviour
{
    //isLeft: 摇杆在左边 (技能转盘在右边)
    void ChangJoystaic(bool isLeft)
    {
        if ((RotaryContrillers.JoyDir == RotaryContrillers.Dir.Left) != isLeft)
            Global.uiMsgReceive.Rotary.ChangeJoyDir();
    }
}
