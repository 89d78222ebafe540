/*
 * Chat manager built on ChatEventHandler. AddTips stacks floating tip labels. AddChat sends
 * horn-channel lines to the trumpet and stacks all other lines as ChatText rows. HadleLink opens
 * the show panel for a clicked link, and Update closes that panel once its close flag is set.
 * ShowItemChangePanel shows a tip for one pending better item, guarded by the static isChangItem
 * flag.
 */
using UnityEngine;
using System.Collections.Generic;

//聊天管理: 飘字提示与更好装备提示
public class ChatMessage : ChatEventHandler
{
    public static bool isChangItem = false;//装备提示面板打开中
    public Dictionary<int, int> ItemList = new Dictionary<int, int>();//背包位置 → typeID, 待提示的更好装备
    public List<TipsLabel> TipLabelArr = new List<TipsLabel>();
    public const int HORN = 6;//喇叭频道
    public const string VIPMark = "[ff9900] [VIP][-]";//服务器在 VIP 玩家的话前加的标记
    public GameObject mChatTextPrefab;//一行聊天 (ChatMessageChatText)
    public Trumpet mTrumpet;//喇叭
    public ShowPanel mShowPanel;//聊天里展示的物品

    //打开下一个更好装备的提示
    public void ShowItemChangePanel()
    {
        // Returns while a tip panel is already open or nothing is pending; each call shows the tip
        // for only one entry.
        if (isChangItem || ItemList.Count == 0) return;
        ChangItemTips tips = Global.uiMsgReceive.Renew(UIMsgReceive.CITIPS, ref Global.uiMsgReceive.mChangItemTips);
        foreach (KeyValuePair<int, int> item in ItemList)
        {
            isChangItem = true;
            tips.gameObject.SetActive(true);
            // The first entry in enumeration order goes out with its bag slot as param and its
            // typeID as msgDirection; this method does not remove it from ItemList.
            tips.AddChangItemTip(new InterSource.Msgparam() { param = item.Key, msgDirection = item.Value });
            break;
        }
    }

    //飘字: 淡入, 停 3 秒, 淡出后自行移除; 来了新的, 旧的上移退出
    public void AddTips(string text)
    {
        GameObject go = new GameObject("TipsLabel");
        go.transform.SetParent(transform, false);
        // Every existing tip is switched to MoveOut and re-initialised before the new tip is
        // created, so the new tip never starts out leaving.
        foreach (TipsLabel old in TipLabelArr)//旧的飘字上移退出
        {
            old.mStatus = TipsLabel.LabelStat.MoveOut;
            old.Init();
        }
        TipsLabel tip = go.AddComponent<TipsLabel>();
        tip.LabelBg = go.AddComponent<UISprite>();
        GameObject label = new GameObject("Label");
        label.transform.SetParent(go.transform, false);
        tip.Label = label.AddComponent<UILabel>();
        tip.Label.text = text;
        tip._ChatMessage = this;
        TipLabelArr.Add(tip);
    }

    //一行聊天 {channel,name,text}: 喇叭频道走 Trumpet, 其余加一行 (表情, VIP, 链接)
    public void AddChat(Dictionary<object, object> chat)
    {
        string name = (string)chat["name"], text = (string)chat["text"];
        if ((int)chat["channel"] == HORN)
        {
            // The VIP mark is stripped from the shown text and passed on as a separate flag.
            mTrumpet.Init(name, text.Replace(VIPMark, string.Empty), text.Contains(VIPMark));
            return;
        }
        GameObject go = NGUITools.AddChild(gameObject, mChatTextPrefab);
        // childCount already includes the new row, so if three rows existed before it the new row
        // is named ChatText4.
        go.name = "ChatText" + transform.childCount;
        go.GetComponent<ChatText>().init(this, 24, 435, (int)chat["channel"], name + ":" + text, true);
        ChatText below = go.GetComponent<ChatText>();//新的一行在最下, 旧的依次叠在上面
        // Works upward from the child just above the new row, attaching each row on top of the one
        // below it; children without a ChatText are skipped and do not break the chain.
        for (int i = transform.childCount - 2; i >= 0; i--)
        {
            ChatText line = transform.GetChild(i).GetComponent<ChatText>();
            if (line == null) continue;
            line.AttachChatTextTop(below);
            below = line;
        }
    }

    void Update()
    {
        if (mShowPanel.isClosePanel)//展示的关闭按钮
        {
            mShowPanel.isClosePanel = false;
            mShowPanel.gameObject.SetActive(false);
        }
    }

    //点了聊天里的链接: 展示链接的物品
    public override void HadleLink(string url, ChatText chatText)
    {
        mShowPanel.gameObject.SetActive(true);
        mShowPanel.label.text = url;
        mShowPanel.SetEffect(url);
    }
}
