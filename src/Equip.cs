using UnityEngine;

//内甲 (装备) 面板; 也用作仓库、首次奖励仓库、交易所
public class Equip : MonoBehaviour
{
    public UIPanel mGrayPanel;//选择快捷键位置时的灰底
    public GameObject PortableButton;//随身商店按钮
    public UILabel mPowerLabel;//战力

    //物品已放上转盘, 结束选择
    public void enterEquipSelect()
    {
        Global.uiMsgReceive.Rotary.EnterButtonSelect();
    }

    public void ResetEquipPowerTitle()
    {
        mPowerLabel.text = Global.mInterClient.mMainCharacter.mAllce.ToString();
    }
}
