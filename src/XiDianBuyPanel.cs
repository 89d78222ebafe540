/*
 * Purchase popup for the wash item. Open resets the quantity, shows the item, loads its name
 * asynchronously and asks for the shop list. SetData takes the shop data, finds the goods whose
 * type matches, and records the shop id, position, goods id and price. The quantity moves between
 * 1 and 99 through buttons or the slider. OnBuy sends the purchase with these values. The price
 * stays 0 until a match is found, and buying is blocked while it is 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using InterMsg;

public class XiDianBuyPanel : MonoBehaviour
{
    /// <summary>
    /// Upper bound for the quantity, also the slider's full scale.
    /// </summary>
    private const int MAX_NUMBER = 99;

    public static XiDianBuyPanel Instance;
    public GameObject objContent;
    public RewardItem item1;
    public UISlider slider;
    public UILabel labelName;
    public UILabel labelNumber;
    public UILabel labelPrice;
    public UILabel labelAllPrice;
    private int typeID;
    private int price;
    private int selectNumber;
    //添加CP 所需变量
    private UInt32 ShopID;
    private int mPos;
    private int mGoodID;

    private void Awake()
    {
        Instance = this;
    }

    //点击到这个商城之后默认的回调
    public void SetData(object msg)
    {
        Dictionary<object, object> mDic = (Dictionary<object, object>)msg;

        if (mDic == null)
        {
            return;
        }
        // The boxed value must be a UInt32, or the unboxing cast throws.
        ShopID = (UInt32)mDic["srcid"];
        List<InterGoods> mGoods = (List<InterGoods>)mDic["data"];
        foreach (InterGoods mGood in mGoods)
        {
            if (mGood.type_id != typeID)
                continue;

            //商店中所要的id的商品的编号
            mPos = mGood.pos;
            //最关键的参数
            mGoodID = mGood.good_id;
            //商店中的价格
            SetPrice(mGood.price);
            break;
        }
    }

    private void SetPrice(int price)
    {
        this.price = price;
        labelPrice.text = price.ToString();
        Refresh();
    }

    public void Open(int typeID)
    {
        // Init runs before the new typeID and price are set, and its "--" labels stay until
        // SetPrice runs.
        Init();
        this.typeID = typeID;
        item1.AutoSetData(typeID, "0");
        objContent.SetActive(true);
        price = 0;
        EquipUtil.GetDesp(typeID, LoadDespDone, null);
        Global.mInterClient.VcoinShopList((int)Npc2Client_reqbuy_flg.ACTIVITY, 0);
    }

    private void Init()
    {
        selectNumber = 1;
        Refresh();
        labelPrice.text = "--";
        labelAllPrice.text = "--";
    }

    private void LoadDespDone(InterItemDef itemDef, object param)
    {
        labelName.text = itemDef.mName;
    }

    private void Refresh()
    {
        labelNumber.text = selectNumber.ToString();
        // The total is quantity times price. For example, 3 × 20 shows 60.
        labelAllPrice.text = (selectNumber * price).ToString();
        // The slider position is quantity / 99, so a quantity of 1 sits near 0.0101.
        slider.value = (float)selectNumber / (float)MAX_NUMBER;
    }

    public void OnAdd()
    {
        if (selectNumber < MAX_NUMBER)
        {
            selectNumber++;
        }
        Refresh();
    }

    public void OnCut()
    {
        if (selectNumber > 1)
        {
            selectNumber--;
        }
        Refresh();
    }

    public void OnBuy()
    {
        // No purchase until the shop data has supplied a price.
        if (price == 0)
        {
            return;
        }
        Global.mInterClient.NpcBuy(ShopID, Global.mInterClient.mVcoinShopNpc.mNpcGoodPage, mPos, mGoodID,typeID, selectNumber);
        OnClose();
    }

    public void OnSliderChange()
    {
        float ratio = slider.value;
        // The slider maps back to a quantity. For example, 0.25 gives 24.75, which rounds to 25; 0
        // rounds to 0 and is raised to 1.
        selectNumber = Mathf.RoundToInt((float)MAX_NUMBER * ratio);

        if (selectNumber < 1)
        {
            selectNumber = 1;
        }

        if (selectNumber > MAX_NUMBER)
        {
            selectNumber = MAX_NUMBER;
        }
        Refresh();
    }

    public void OnClose()
    {
        objContent.SetActive(false);
    }
}
