/*
 * Shows an equipment tip string passed in as an object and, 30 s after each call, sends
 * REMOVE_EQUIP_TIPS with param true to the global UI receiver through uiToui.
 */
using UnityEngine;

public class EquipTips : MonoBehaviour {
    public UILabel EquipTipLabel;

    void Start () 
    {

    }
	
	void Update () 
    {
	
	}

    public void ShowEquipTips(object msg)
    {
        EquipTipLabel.text = (string)msg;
        Invoke("CloseShowEquipTips", 30);
    }

    public void CloseShowEquipTips() 
    {
        InterSource.Msgparam mp = new InterSource.Msgparam();
        mp.msgType = (int)EnumUItoUI.REMOVE_EQUIP_TIPS;
        mp.param = true;
        Global.mUIReceive.SendMessage("uiToui", mp);
        mp = null;
    }
}
