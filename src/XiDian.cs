/*
 * Drives the attribute wash panel, with five attribute rows, lock checkboxes, costs and buttons.
 * On enable it registers for talk replies and bag updates, and sends the "100" washpoint request.
 * ReceiveTalkWindow routes replies by talkid. Each reply is a string that the Handle methods split
 * on '?', ':', '#' and '_'. The full parameter reply (talkid 0) must come first, because later
 * replies reuse maxParam, nowAttributeNumberList, checkEntryList and costAndButtonParam, which it
 * fills. Lock toggles and the child buttons send event strings back through IconTalk. CountCost
 * then adds the cost of each locked row to the replace button's price.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AFEngine;

public class XiDian : MonoBehaviour
{
    private const string GREEN_ARROW = "jiantou";
    private const string RED_ARROW = "hongjiantou";

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened panel.
    /// </summary>
    public static XiDian Instance;
    public UILabel labelWashChangePower;
    public UISprite spriteWashChanePowerArrow;
    public XiDianBuyPanel buyPanel;
    public RewardItem itemCost1;
    public RewardItem itemCost2;
    public UILabel labelCostTip1;
    public UILabel labelCostTip2;
    public UILabel labelLockCost;
    public GameObject contentPanel;
    public GameObject loading;

    public List<GameObject> objCheckList;
    public List<UILabel> attributeNameList;
    public List<UILabel> nowAttributeList;
    public List<UILabel> newAttributeList;
    public List<UISprite> barAttributeList;
    public List<UISprite> changeSpriteList;
    public List<UILabel> changeAttributeList;

    public XiDianButton btnCommon;
    public XiDianButton btnHigh;
    public XiDianButton btnReplace;

    /// <summary>
    /// Kept from the last full parameter reply, because replace replies carry current values only.
    /// </summary>
    private string maxParam;
    /// <summary>
    /// The last wash's total power change, used after a replace to show old and new power.
    /// </summary>
    private int saveAddPower;
    private int itemTypeID;
    private int itemNeedNumber;
    /// <summary>
    /// Raw cost segment cached so bag updates can rebuild the cost labels locally.
    /// </summary>
    private string costAndButtonParam;
    private List<int> nowAttributeNumberList = new List<int>();
    private List<CheckEntry> checkEntryList = new List<CheckEntry>();
    [HideInInspector]
    public int needLevel;

    /// <summary>
    /// One per lock row: the event string sent when it is toggled, a cost type, and the cost added
    /// while the row is locked.
    /// </summary>
    class CheckEntry
    {
        public string checkEvent;
        public string checkCostType;
        public int checkCostNumber;
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Content stays hidden until the first full parameter reply arrives.
        contentPanel.SetActive(false);
    }

    void OnEnable()
    {
        // Listeners live only while enabled, so a hidden panel ignores replies. The IconTalk
        // request is the one whose talkid 0 reply shows the content.
        MsgDispatch.AddListener((int)InterMsg.InterMessage.Wn_talk, ReceiveTalkWindow);
        MsgDispatch.AddListener((int)WorldData.MSG.Item2BAG_update, OnItemChange);
        Global.mInterClient.IconTalk("washpoint", string.Empty, "100");
    }

    void OnDisable()
    {
        MsgDispatch.RemoveListener((int)InterMsg.InterMessage.Wn_talk, ReceiveTalkWindow);
        MsgDispatch.RemoveListener((int)WorldData.MSG.Item2BAG_update, OnItemChange);
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }

    private void OnItemChange(object param)
    {
        // Does nothing before the first parameter reply has cached the cost segment.
        if (!string.IsNullOrEmpty(costAndButtonParam))
        {
            HandleCostAndButton(costAndButtonParam);
            CountCost();
        }
    }

    public void ReceiveTalkWindow(object param)
    {
        Dictionary<object, object> Dict = (Dictionary<object, object>)param;
        int windowid = (int)Dict["windowid"];
        // Talk replies for other windows share this message, so they are filtered out here.
        if (windowid != (int)WorldData.Window.WindowWashPoint)
        {
            return;
        }
        int talkid = (int)Dict["talkid"];
        string msg = (string)Dict["msg"];
        switch (talkid)
        {
            case 0:
                ReceiveParam(msg);
                break;
            case 1:
                ReceiveCheck(msg);
                break;
            case 2:
                ReceiveWash(msg);
                break;
            case 3:
                ReceiveReplace(msg);
                break;
        }
    }

    private void ReceiveParam(string msg)
    {
        // Only the text before the first '?' is used. Its ':' fields are: 0 lock mask, 1 names, 2
        // current values, 3 max values, 4 pending changes, 5 lock events, 6 costs and buttons, 7
        // lock cost text, 8 required level. The order matters: HandleNowAttribute fills the
        // numbers that HandleAddAttribute reads, and CountCost needs both the mask and
        // checkEntryList.
        string[] data1 = msg.Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries);
        string[] data = data1[0].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
        HandleCheck(data[0]);
        HandleAttributeName(data[1]);
        HandleNowAttribute(data[2], data[3]);
        HandleAddAttribute(data[4]);
        HandleCheckEvent(data[5]);
        HandleCostAndButton(data[6]);
        HandleLockCost(data[7]);
        needLevel = int.Parse(data[8]);
        CountCost();
        contentPanel.SetActive(true);
    }

    private void ReceiveCheck(string msg)
    {
        string[] data1 = msg.Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries);
        // A check reply holds the new lock mask and the lock cost text, separated by '#'.
        string[] data = Global.SplitString(data1[0], '#');
        HandleCheck(data[0]);
        HandleLockCost(data[1]);
        CountCost();

    }

    private void ReceiveWash(string msg)
    {
        string[] data1 = msg.Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries);
        // A wash reply holds only change values; the new column is computed from the stored
        // current numbers.
        HandleAddAttribute(data1[0]);
    }

    private void ReceiveReplace(string msg)
    {
        string[] data = Global.SplitString(msg, '?');
        // The max values are reused from the last full reply, because this reply has only current
        // values.
        HandleNowAttribute(data[0], maxParam);
        // After a replace, the new column equals the current values.
        for (int i = 0; i < 5; i++)
        {
            newAttributeList[i].text = nowAttributeNumberList[i].ToString();
        }
        // The old power is rebuilt from the saved change. For example, mAllce 5200 with
        // saveAddPower 200 shows 5000 to 5200.
        if (saveAddPower != 0)
        {
            Dictionary<object, object> mDic = new Dictionary<object, object>();
            mDic["newAllce"] = Global.mInterClient.mMainCharacter.mAllce;
            mDic["oldAllce"] = Global.mInterClient.mMainCharacter.mAllce - saveAddPower;
            Global.mUIReceive.GetComponent<UIMsgReceive>().ShowMainPower(mDic);
        }
    }

    private void HandleCheck(string param)
    {
        // The mask is left-padded to five digits, and character i controls row 4-i. For example,
        // "101" becomes "00101", which shows rows 0 and 2 and hides the rest. Any character other
        // than '0' counts as locked.
        while (param.Length < 5)
        {
            param = "0" + param;
        }
        for (int i = 0; i < 5; i++)
        {
            if (param[i].Equals('0'))
            {
                objCheckList[4-i].SetActive(false);
            }
            else
            {
                objCheckList[4-i].SetActive(true);
            }
        }
    }

    private void HandleAttributeName(string param)
    {
        // Empty segments are dropped, so an empty name would shift later names into the wrong
        // rows.
        String[] nameArray = param.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < 5; i++)
        {
            attributeNameList[i].text = nameArray[i];
        }
    }

    private void HandleNowAttribute(string param, string maxParam)
    {
        this.maxParam = maxParam;
        nowAttributeNumberList.Clear();
        String[] nowArray = param.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < 5; i++)
        {
            nowAttributeList[i].text = nowArray[i];
            nowAttributeNumberList.Add(int.Parse(nowArray[i]));
        }
        String[] maxArray = maxParam.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < 5; i++)
        {
            // The ratio is parsed back from the label just set. For example, now 30 and max 120
            // gives a fill of 0.25 and the label "30/120".
            float now = float.Parse(nowAttributeList[i].text);
            float max = float.Parse(maxArray[i]);
            barAttributeList[i].fillAmount = now / max;
            nowAttributeList[i].text = nowAttributeList[i].text + "/" + maxArray[i];
        }
    }

    private void HandleAddAttribute(string param)
    {
        // Fields 0 to 4 are per-row changes and field 6 is the total power change; field 5 is not
        // read.
        String[] addArray = param.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < 5; i++)
        {
            int add = int.Parse(addArray[i]);
            if (add > 0)
            {
                // NGUI colour tags: green for a gain and red for a loss, each showing the absolute
                // value with an arrow.
                changeAttributeList[i].text = "[00FF00]" + Math.Abs(add) + "[-]";
                changeSpriteList[i].spriteName = GREEN_ARROW;
                changeSpriteList[i].gameObject.SetActive(true);
            }
            else if (add < 0)
            {
                changeAttributeList[i].text = "[FF0000]" + Math.Abs(add) + "[-]";
                changeSpriteList[i].spriteName = RED_ARROW;
                changeSpriteList[i].gameObject.SetActive(true);
            }
            else
            {
                changeAttributeList[i].text = "[E6C263]--[-]";
                changeSpriteList[i].gameObject.SetActive(false);
            }
            int nowAttribute = nowAttributeNumberList[i];
            int newAttribute = nowAttribute + add;
            // The shown value is clamped at zero. For example, current 3 with change -5 shows 0.
            if (newAttribute < 0)
            {
                newAttribute = 0;
            }
            newAttributeList[i].text = newAttribute.ToString();
        }
        int addPower = int.Parse(addArray[6]);
        if (addPower > 0)
        {
            labelWashChangePower.text = "[00FF00]" + addPower + "[-]";
            spriteWashChanePowerArrow.spriteName = GREEN_ARROW;
            spriteWashChanePowerArrow.gameObject.SetActive(true);
        }
        else if (addPower < 0)
        {
            labelWashChangePower.text = "[FF0000]" + Math.Abs(addPower) + "[-]";
            spriteWashChanePowerArrow.spriteName = RED_ARROW;
            spriteWashChanePowerArrow.gameObject.SetActive(true);
        }
        else
        {
            labelWashChangePower.text = "[E6C263]--[-]";
            spriteWashChanePowerArrow.gameObject.SetActive(false);
            // A zero change resets saveAddPower and a nonzero one is stored below, so it always
            // holds the latest wash's power change.
            saveAddPower = 0;
        }
        if (addPower != 0)
        {
            saveAddPower = addPower;
        }
    }

    private void HandleCheckEvent(string param)
    {
        checkEntryList.Clear();
        String[] checkEventArray = param.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
        // Fifteen '_' fields are read as five groups of event, cost type and cost number.
        for (int i = 0; i < 5; i++)
        {
            CheckEntry entry = new CheckEntry();
            entry.checkEvent = checkEventArray[i * 3];
            entry.checkCostType = checkEventArray[i * 3 + 1];
            entry.checkCostNumber = int.Parse(checkEventArray[i * 3 + 2]);
            checkEntryList.Add(entry);
        }
    }

    private void HandleCostAndButton(string param)
    {
        costAndButtonParam = param;
        // Fields read: 1 wash event, 2 money icon type, 3 money needed, 4 wash item type, 5 item
        // count needed, and 7 to 9 the replace event, cost type and base cost.
        String[] array = param.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
        itemTypeID = int.Parse(array[4]);
        itemNeedNumber = int.Parse(array[5]);
        itemCost1.AutoSetData(int.Parse(array[2]), "0");
        itemCost2.AutoSetData(itemTypeID, "0");
        XiDianUtil util = new XiDianUtil();
        labelCostTip1.text = util.MakeUILabelCostText(Global.mInterClient.mMainCharacter.mGameMoney, int.Parse(array[3]));
        labelCostTip2.text = util.MakeUILabelCostText(ItemUtil.CountItemNumber(itemTypeID), itemNeedNumber);
        btnCommon.Init(array[1], true, this);
        btnReplace.Init(array[7], array[8], array[9], this);
    }

    private void HandleLockCost(string param)
    {
        labelLockCost.text = param;
    }

    private void CountCost()
    {
        // Sums the lock cost of each row whose checkbox is visible. For example, rows 0 and 2
        // locked at 10 each on a base cost of 50 gives a replace price of 70.
        int totalAddCost = 0;
        for (int i = 0; i < 5; i++)
        {
            if (objCheckList[i].activeSelf)
            {
                totalAddCost += checkEntryList[i].checkCostNumber;
            }
        }
        btnReplace.AddAddCost(totalAddCost);
    }

    public bool IsCostItemEnough()
    {
        return ItemUtil.CountItemNumber(itemTypeID) >= itemNeedNumber;
    }

    public void ShowBuyPanel()
    {
        buyPanel.Open(itemTypeID);
    }

    public void OnHelp()
    {
        PublicHelpPanel.Instance.ShowHelp("洗点说明:\n1.洗点需要消耗金币和洗髓丹，每次替换属性需支付一定元宝\n2.洗到满意的属性增长值，可勾选锁定该洗点属性保证其不会发生变化\n3.每勾选一条属性需额外花费少量元宝，且在勾选后点击洗点才会被扣除\n4.属性上限随玩家转生/飞升等级变化而变化");
    }

    public void ClickSound()
    {
        Global.OpenCloseSound();
    }

    public void OnSelect(GameObject obj)
    {
        // The toggle's GameObject name must be its row number from 1 to 5; "3" sends the event of
        // entry 2.
        int index = int.Parse(obj.name);
        string checkEvent = checkEntryList[index - 1].checkEvent;
        Global.mInterClient.IconTalk("washpoint", string.Empty, checkEvent);
    }
}
