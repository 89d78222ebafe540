/*
 * A click plays the open/close sound, then calls PanelOut(true).
 */
using UnityEngine;

//专属面板的外框, 点击关闭当前面板
public class GamePanelOut : MonoBehaviour
{
    void OnClick()
    {
        Global.OpenCloseSound();
        Global.uiMsgReceive.PanelOut(true);
    }
}
