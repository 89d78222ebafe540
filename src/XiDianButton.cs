/*
 * A cost button on the wash panel, set up by XiDian in one of two ways. One Init stores an event
 * and the wash flag. The other also sets a currency icon and base cost. On click it checks the
 * required level and, for the wash button, the item count, then sends its event string through
 * IconTalk.
 */
using UnityEngine;

public class XiDianButton : MonoBehaviour
{
    /// <summary>
    /// Cost type codes come from the reply string. The bound variants show the lock icon.
    /// </summary>
    private const string TYPE_GOLD = "0";
    private const string TYPE_BIND_GOLD = "3";
    private const string TYPE_YB = "1";
    private const string TYPE_BIND_YB = "2";
    private const string TYPE_ITEM = "4";

	public enum Position
	{
		LEFT,
		MIDDLE,
		RIGHT
	}

    public UISprite spriteCostType;
    public UILabel labelCost;
    public GameObject objLock;
    private string strEvent;
    private int baseCost;
    private bool isWashButton;
    private XiDian xidianPanel;

    /// <summary>
    /// This form leaves the cost display and baseCost untouched.
    /// </summary>
    public void Init(string strEvent, bool isWashButton, XiDian xidianPanel)
    {
        this.strEvent = strEvent;
        this.isWashButton = isWashButton;
        this.xidianPanel = xidianPanel;
    }

    /// <summary>
    /// baseCost is kept so later surcharges are added to the original price rather than piled up.
    /// </summary>
    public void Init(string strEvent, string costType, string baseCost, XiDian xidianPanel)
    {
        this.strEvent = strEvent;
        this.baseCost = int.Parse(baseCost);
        this.xidianPanel = xidianPanel;
        SetCostType(costType);
        SetCost(this.baseCost);
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void AddAddCost(int addCost)
    {
        // Each call replaces the shown cost. For example, base 50 then AddAddCost(20) shows 70,
        // and a second AddAddCost(10) shows 60.
        SetCost(baseCost + addCost);
    }

    private void SetCost(int cost)
    {
        labelCost.text = cost.ToString();
        // A label whose colour is not pure white gets an " x" prefix, for example " x70".
        if (labelCost.color != Color.white)
        {
            labelCost.text = " x" + cost.ToString();
        }
    }

    private void SetCostType(string costType)
    {
        // An unknown type leaves the icon and lock as they were.
        switch (costType)
        {
            case XiDianButton.TYPE_GOLD:
                spriteCostType.spriteName = "jinbi";
                objLock.SetActive(false);
                break;
            case XiDianButton.TYPE_BIND_GOLD:
                spriteCostType.spriteName = "jinbi";
                objLock.SetActive(true);
                break;
            case XiDianButton.TYPE_YB:
                spriteCostType.spriteName = "yuanbao";
                spriteCostType.MakePixelPerfect();
                objLock.SetActive(false);
                break;
            case XiDianButton.TYPE_BIND_YB:
                spriteCostType.spriteName = "yuanbao";
                spriteCostType.MakePixelPerfect();
                objLock.SetActive(true);
                break;
            case XiDianButton.TYPE_ITEM:
                spriteCostType.spriteName = "xiliandan";
                spriteCostType.MakePixelPerfect();
                objLock.SetActive(false);
                break;
        }
    }
    
    public void OnBtnClick()
    {
        //获取人物的转生等级与玩家等级
        int target_rebornLevel = Global.mInterClient.mMainCharacter.mRebornLevel;
        int target_level = Global.mInterClient.mMainCharacter.mLevel;
        //需要判断转生等级或者玩家等级
        //如果玩家转生等级为0，且玩家等级未到xidianPanel.needLevel,则提示xidianPanel.needLevel级才开放，并且return
        if (target_rebornLevel == 0 && target_level < xidianPanel.needLevel)
        {
            Global.Alert("洗点功能" + xidianPanel.needLevel + "级才开放喔!");
            return;
        }
        //数量不足的动作，弹出购买面板
        if (isWashButton && !xidianPanel.IsCostItemEnough())
        {
            xidianPanel.ShowBuyPanel();
            return;
        }
        Global.mInterClient.IconTalk("washpoint", string.Empty, strEvent); 
    }
}
