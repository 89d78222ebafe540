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
        string Mes = (string)msg;
        EquipTipLabel.text = Mes;
        Invoke("CloseShowEquipTips", 30);
    }

    public void CloseShowEquipTips(bool gc_clean = true) 
    {
        InterSource.Msgparam mp = new InterSource.Msgparam();
        mp.msgType = (int)EnumUItoUI.REMOVE_EQUIP_TIPS;
        mp.param = gc_clean;
        Global.mUIReceive.SendMessage("uiToui", mp);
        mp = null;
    }
}
