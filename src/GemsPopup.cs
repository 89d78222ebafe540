/*
 * Builds the pop-up list of gems that can go into one inlay hole of the item edited in the
 * XiangQian panel. Init positions the popup and runs three steps in order: FindFitGem totals
 * matching gems in the main character's items and subtracts those already queued for inlay,
 * sortGems turns the totals into a list ordered by descending type ID, and GenerateGems sizes the
 * frame, clones one GemToBeSeclect cell per entry and animates the popup open. A cell click comes
 * back through SelectGem, which spends one gem, forwards the choice to the panel and closes;
 * ClosePopup destroys every generated cell except the template.
 */
using UnityEngine;
using System.Collections.Generic;

public class GemsPopup : MonoBehaviour 
{
    public XiangQian XiangQianPanel;
	
	BSXQHole hole;
	int type;
	/// <summary>
	/// Maps type ID to available count; rebuilt on every Init and decremented as gems are chosen.
	/// </summary>
	Dictionary<int, int> GemsTypeAndNum;
	public GemToBeSeclect origin;
	public UIScrollView gemParent;
    public UISprite BG;
    public UISprite Kuang;
	
	List<ItemPair> itemPairs;
	
	class ItemPair : System.IComparable
	{
		public int typeID;
		public int num;
		public ItemPair(int itemTypeID, int num)
		{
			typeID = itemTypeID;
			this.num = num;
		}
		
		int System.IComparable.CompareTo(object obj)
		{
			// Subtracts this ID from the other's, so List.Sort orders by descending type ID:
			// comparing 5 with 3 gives 3 - 5 = -2, so 5 comes first.
			return (obj as ItemPair).typeID - typeID;
		}
	}
	
	public void Init(BSXQHole targetHole, float x, float y, bool flipX,bool flipY)
	{
		hole = targetHole;
		type = targetHole.type;
		gameObject.SetActive(true);
		transform.localPosition = new Vector3(x,y,0.0f);
		FindFitGem();
		sortGems();
		GenerateGems(flipX,flipY);
	}
	
	void GenerateGems(bool flipX, bool flipY)
	{
		int cnt = itemPairs.Count;
		// With nothing to show, the popup closes at once and an alert is raised whose text depends
		// on the hole type, with types 0 to 5 each having their own message.
		if(cnt == 0)
        {
            ClosePopup();
            string info = string.Empty;
            switch (type)
            {
                case 0:
                    info = "您没有合适的紫色生命宝石！";
                    break;
                case 1:
                    info = "您没有合适的橙红色物防宝石！";
                    break;
                case 2:
                    info = "您没有合适的绿色魔防宝石！";
                    break;
                case 3:
                    info = "您没有合适的红色物攻宝石！";
                    break;
                case 4:
                    info = "您没有合适的蓝色魔攻宝石！";
                    break;
                case 5:
                    info = "您没有合适的黄色道攻宝石！";
                    break;
                default:
                    info = "您没有与本装备基础属性相符的宝石！";
                    break;
            }
            Global.Alert(info);
            return;
        }
		
        // Cells are 110 units square in rows of four: up to four fill one row (3 gems give 330 ×
        // 110), five to eight fill a fixed 440 × 220 box, and more make a 455 × 220 box with the
        // scroll view and its bar enabled.
        if (cnt <= 4)
        {
            Kuang.width = 110*cnt;
            BG.width = 110*cnt;
            Kuang.height = 110;
            BG.height = 110;
            gemParent.verticalScrollBar.gameObject.SetActive(false);
            gemParent.enabled = false;
        }
        else if (cnt <= 8)
        {
            Kuang.width = 440;
            BG.width = 440;
            Kuang.height = 220;
            BG.height = 220;
            gemParent.verticalScrollBar.gameObject.SetActive(false);
            gemParent.enabled = false;
        }
        else
        {
            Kuang.width = 455;
            BG.width = 455;
            Kuang.height = 220;
            BG.height = 220;
            gemParent.verticalScrollBar.gameObject.SetActive(true);
            gemParent.enabled = true;
            gemParent.Press(true);
        }

        
		
		for(int i = 0; i < cnt;++ i)
		{
			GenerateOneGem(itemPairs[i], i);
		}
		
		// The position set in Init is the anchor; flipX moves the popup left by its width, flipY
		// moves it up by its height, and it then grows from a tenth of its size to full over 0.3
		// seconds.
		Vector3 targetPos = transform.localPosition;
		
		if(flipX)
		{
			targetPos.x -= BG.width;
		}
		
		
		if(flipY)
		{
			targetPos.y += BG.height;
		}
		
		TweenPosition.Begin(this.gameObject, 0.3f, targetPos);
		
		transform.localScale = new Vector3(0.1f,0.1f,0.1f);
		TweenScale.Begin(this.gameObject, 0.3f, Vector3.one);
		
	}
	
	void sortGems()
	{
		itemPairs = new List<ItemPair>();
		foreach(var itemNum in GemsTypeAndNum)
		{
			itemPairs.Add(new ItemPair(itemNum.Key, itemNum.Value));
		}
		
		itemPairs.Sort();
	}
	
	void FindFitGem()
	{
		GemsTypeAndNum = new Dictionary<int, int>();
        
		// Stacks of the same type are summed by mZipNum.
		foreach(KeyValuePair<object, object> kvp in Global.mInterClient.mMainCharacter.mItems)
		{
            InterMsg.InterItem it = kvp.Value as InterMsg.InterItem;
            if (it != null && isFit(it))
            {
                if (GemsTypeAndNum.ContainsKey(it.mTypeID))
                {
                    GemsTypeAndNum[it.mTypeID] = GemsTypeAndNum[it.mTypeID] + it.mZipNum;
                }
                else
                {
                    GemsTypeAndNum.Add(it.mTypeID, it.mZipNum);
                }
            }
		}
		
		
		MinusUsedGems();
	}
	
	bool isFit(InterMsg.InterItem it)
	{
		// Only items with a position from 0 to 49 count; negative or larger positions are skipped.
		if(it.mPosition < 0 || it.mPosition >= 50)
		{
			return false;
		}
		
		if(!InterMsg.InterItemDef.IsGemStone(it.mTypeID) || it.mSubType == 0)
		{
			return false;
		}

        // A gem fits when its subtype minus 100 equals the hole type, so hole type 2 takes subtype
        // 102.
        if (it.mSubType - 100 == type)
        {
            return true;
        }

        // Hole type 100 accepts any of subtypes 100 to 105, as long as the target item's
        // definition has a positive value for the matching stat.
        if (type == 100)
        {
            switch (it.mSubType)
            {
                case 100:
                    if (XiangQianPanel.XQTarget.ItemDef.mMaxHp > 0)
                    {
                        return true;
                    }
                    return false;
                case 101:
                    if (XiangQianPanel.XQTarget.ItemDef.mACMax > 0)
                    {
                        return true;
                    }
                    return false;
                case 102:
                    if (XiangQianPanel.XQTarget.ItemDef.mMACMax > 0)
                    {
                        return true;
                    }
                    return false;
                case 103:
                    if (XiangQianPanel.XQTarget.ItemDef.mDCMax > 0)
                    {
                        return true;
                    }
                    return false;
                case 104:
                    if (XiangQianPanel.XQTarget.ItemDef.mMCMax > 0)
                    {
                        return true;
                    }
                    return false;
                case 105:
                    if (XiangQianPanel.XQTarget.ItemDef.mSCMax > 0)
                    {
                        return true;
                    }
                    return false;
                default:
                    break;
            }
        }

		return false;
	}
	
	public void SelectGem(int GemTypeID)
	{
		// Picking the gem already in the hole only closes the popup.
		if(GemTypeID == hole.gemID)
		{
			ClosePopup();
			return;
		}
		
		if(GemsTypeAndNum[GemTypeID] > 0)
		{
			GemsTypeAndNum[GemTypeID] = GemsTypeAndNum[GemTypeID] - 1;
			XiangQianPanel.SelectGemToHole(hole.HoleIndex, GemTypeID);
		}
		
		ClosePopup();
	}
	
	public void ClosePopup()
	{
		// Resets the scroll position and removes generated cells; origin is compared by instance
		// ID so the template stays behind to be cloned next time.
		gemParent.verticalScrollBar.value = 0;
		gameObject.SetActive(false);
		foreach (Transform child in gemParent.transform)
		{
			if (child.gameObject.GetInstanceID() != origin.gameObject.GetInstanceID())
			{
				GameObject.Destroy(child.gameObject);
			}
		}
		
	}
	
	void GenerateOneGem(ItemPair itemPair, int i)
	{
		// Index i maps to row i/4 and column i%4, so i = 5 lands at (110, -110).
		int row = i/4;
		int col = i - row*4;
		GameObject cell = NGUITools.AddChild(gemParent.gameObject, origin.gameObject);
		cell.GetComponent<GemToBeSeclect>().Init(hole.HoleIndex, itemPair.typeID, itemPair.num);
		cell.transform.localPosition = new Vector3(col*110,-row*110,0.0f);
		cell.SetActive(true);
	}
	
	void MinusUsedGems()
	{
		// Each of the four queued inlay slots takes one gem of its type off the count; a type that
		// drops to zero is removed unless it is the gem already in this hole, which keeps it
		// listed.
		for(int i = 0; i < 4; ++ i)
		{
			int typeID =  XiangQianPanel.InlayTask[i];
			if (GemsTypeAndNum.ContainsKey(typeID))
			{
				GemsTypeAndNum[typeID] = GemsTypeAndNum[typeID] - 1;
				if (GemsTypeAndNum[typeID] <= 0 && typeID != hole.gemID)
				{
					GemsTypeAndNum.Remove(typeID);
				}
			}
		}
	}
}
