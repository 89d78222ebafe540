/*
 * Drives a panel of eight cells set around a centre and fed by server updates. UpdateState splits
 * a period-based time value into how many cells are lit, restarts the countdown to the next one
 * and names the next cell. UpdateUI asks the server for fresh state and shows a spinning loading
 * tip until UpdateState hides it. Gift reveal and fade sequences walk the lit cells one at a time,
 * starting just after lastState.lastDiagramLoc and wrapping modulo 8, and each step is chained
 * through a completion callback. The shared indexShowing cursor is -1 when idle, and GiftShowEnd
 * resets it and clears EightDiagramsMsg.isProcessing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using InterMsg;

/// <summary> 八卦引导状态类。 </summary>
public class EightDiagramsState
{
    /// <summary>
    /// Holds the server values UpdateState reads: an energy value for the centre, the location
    /// index just before the first lit cell, and a time value that UpdateState splits by period.
    /// </summary>
    public int gouyuEnergyPoint;
    public int lastDiagramLoc;
    public int leftTimeSec;
}

public class EightDiagrams : MonoBehaviour
{
    /// <summary>
    /// Length of one period in seconds, so 2700 is 45 minutes. UpdateState divides the state's time
    /// value by it to count lit cells and uses the remainder for the countdown.
    /// </summary>
    public const int period = 2700;

    /// <summary>
    /// Start replaces the atlas of each of these sprites with Global.ItemAtlas and skips null
    /// entries.
    /// </summary>
    public List<UISprite> mItemSprite = new List<UISprite>();
    private GameObject helpTipPanel;
    private GameObject helpBtn;
    private GameObject getBtn;
    private EightDiagramsCenter diagramCenter;
    private GameObject leftTime;
    private UILabel leftMin;//活动倒计时分钟
    private UILabel leftSec;//秒
    private GameObject tip;
    /// <summary>
    /// Seconds left until the next countdown tick. It starts at 0, so the first Update ticks at
    /// once.
    /// </summary>
    float time = 0f;
    float timeRequest;
    /// <summary>
    /// Countdown shown in the Min and Sec labels, in seconds. UpdateState overwrites it, and
    /// UpdateLeftTime lowers it by one each real second.
    /// </summary>
    private int leftTimeSec = 60;
    /// <summary>
    /// Cursor into EightDiagramsMsg.textureList shared by the reveal, fade and image-refresh
    /// methods. A value of -1 means no sequence is running.
    /// </summary>
    private int indexShowing = -1;
    /// <summary>
    /// Number of lit cells, capped at 8 by UpdateState. At 8 the countdown stops and the time
    /// display is hidden.
    /// </summary>
    private int alreadyDiagramsNum;
    public GameObject upDiagram;
    public GameObject downDiagram;
    public GameObject leftDiagram;
    public GameObject rightDiagram;
    public GameObject upleftDiagram;
    public GameObject uprightDiagram;
    public GameObject downleftDiagram;
    public GameObject downrightDiagram;
    public GameObject loadingTip;
    public GameObject diagramName;

    //对方来自的编号
    public int mFromID = -1;

    //物品小贴士
    public ItemTipPanel mItemTipPanel;

    private List<Texture2D> diagramsGifts = new List<Texture2D>();
    /// <summary>
    /// Starts with lastDiagramLoc 7 so that, before any server state arrives, the first cell used
    /// is (7 + 1) % 8 = 0.
    /// </summary>
    private EightDiagramsState lastState = new EightDiagramsState { lastDiagramLoc = 7 };

    private bool isLoading = false;
    private float loadingTipTime = 0;
    private int diaGiftsBgLoadCount = 0;

    void Start()
    {
        // Looks up child objects by name and wires the click handlers. GetChild yields null for a
        // missing child.
        foreach (var sprite in mItemSprite)
        {
            if (sprite != null)
            {
                sprite.atlas = Global.ItemAtlas;
            }
        }
        helpTipPanel = GetChild("HelpTipPanel");
        helpBtn = GetChild("Help");
        getBtn = GetChild("Get");
        diagramCenter = GetChild("DiagramCenter").GetComponent<EightDiagramsCenter>();
        leftTime = GetChild("LeftTime");
        leftMin = GetChild("Min", leftTime).GetComponent<UILabel>();
        leftSec = GetChild("Sec", leftTime).GetComponent<UILabel>();
        tip = GetChild("Tip");
        GameObject bg = GetChild("Bg");
        UIEventListener.Get(helpTipPanel).onClick = OnHelpTipPanelClick;
        UIEventListener.Get(helpBtn).onClick = OnHelpClick;
        UIEventListener.Get(diagramCenter.gameObject).onClick = OnDiagramCenterClick;
        UIEventListener.Get(getBtn).onClick = OnGetButtonClick;
        UIEventListener.Get(bg).onClick = OnBgClick;

    }

    void Update()
    {
        // Spins the loading tip 8 degrees clockwise at most once per frame, and only once at least
        // 0.01 s has built up.
        if (loadingTip.activeSelf)
        {
            loadingTipTime += Time.deltaTime;
            if (loadingTipTime >= 0.01f)
            {
                loadingTipTime = 0;
                loadingTip.transform.Rotate(new Vector3(0, 0, -8f));
            }
        }
        UpdateLeftTime();
    }

    /// <summary> 刷新左侧时间。 </summary>
    private void UpdateLeftTime()
    {
        // With all eight cells lit there is nothing left to count down to.
        if (alreadyDiagramsNum >= 8)
            return;

        // Uses unscaled time so the countdown keeps running when Time.timeScale changes. Each time
        // the accumulator drops below zero, one second comes off leftTimeSec and the accumulator
        // is reset to 1.
        time -= Time.unscaledDeltaTime;
        if (time < 0f)
        {
            leftTimeSec--;
            SetLeftTime(leftTimeSec);
            time = 1f;
        }
    }

    /// <summary> 背景点击回调。 </summary>
    private void OnBgClick(GameObject obj)
    {
        helpTipPanel.SetActive(false);
    }

    /// <summary> 点击八卦回调。 </summary>
    private void OnDiagramCenterClick(GameObject obj)
    {
        // Sends one IconTalk request through Global.mInterClient, then plays the button sound.
        Global.mInterClient.IconTalk("bagua", String.Empty, "gouyulibao");
        PlayButtonSound();
    }

    /// <summary> 点击一键领取按钮回调。 </summary>
    private void OnGetButtonClick(GameObject obj)
    {
        PlayButtonSound();
        // Sends the same request as the centre click plus a second one, then closes the help
        // panel.
        Global.mInterClient.IconTalk("bagua", string.Empty, "bagualibao");
        Global.mInterClient.IconTalk("bagua", string.Empty, "gouyulibao");
        helpTipPanel.SetActive(false);
    }

    /// <summary> 点击帮助按钮回调。 </summary>
    private void OnHelpClick(GameObject obj)
    {
        // Toggles the help panel, whereas background and panel clicks only close it.
        if (helpTipPanel.activeSelf)
        {
            helpTipPanel.SetActive(false);
        }
        else
        {
            helpTipPanel.SetActive(true);
        }
    }

    /// <summary> 点击帮助Tip面板回调。 </summary>
    private void OnHelpTipPanelClick(GameObject obj)
    {
        helpTipPanel.SetActive(false);
    }

    /// <summary> 获取GameObject。 </summary>
    private GameObject GetChild(string name, GameObject parent = null)
    {
        // Searches the children of parent by name, using this object when no parent is given. It
        // returns null when nothing matches.
        if (parent == null)
        {
            parent = this.gameObject;
        }
        GameObject result = null;
        Transform tf = parent.transform.FindChild(name);
        if (tf != null)
        {
            result = tf.gameObject;
        }
        return result;
    }

    /// <summary> 八卦图标出现。 </summary>
    private void DiagramGiftShow(EightDiagramsCell.Location diagramtype, Texture2D gift, string name, System.Action playCompleted)
    {
        // Forwards to the cell for the given location, with one serialized GameObject per
        // location. A location that matches no case does nothing.
        switch (diagramtype)
        {
            case EightDiagramsCell.Location.Top:
                upDiagram.GetComponent<EightDiagramsCell>().PlayGiftEmergy(gift, name, playCompleted);
                break;
            case EightDiagramsCell.Location.Bottom:
                downDiagram.GetComponent<EightDiagramsCell>().PlayGiftEmergy(gift, name, playCompleted);
                break;
            case EightDiagramsCell.Location.Left:
                leftDiagram.GetComponent<EightDiagramsCell>().PlayGiftEmergy(gift, name, playCompleted);
                break;
            case EightDiagramsCell.Location.Right:
                rightDiagram.GetComponent<EightDiagramsCell>().PlayGiftEmergy(gift, name, playCompleted);
                break;
            case EightDiagramsCell.Location.TopLeft:
                upleftDiagram.GetComponent<EightDiagramsCell>().PlayGiftEmergy(gift, name, playCompleted);
                break;
            case EightDiagramsCell.Location.TopRight:
                uprightDiagram.GetComponent<EightDiagramsCell>().PlayGiftEmergy(gift, name, playCompleted);
                break;
            case EightDiagramsCell.Location.BottomLeft:
                downleftDiagram.GetComponent<EightDiagramsCell>().PlayGiftEmergy(gift, name, playCompleted);
                break;
            case EightDiagramsCell.Location.BottomRight:
                downrightDiagram.GetComponent<EightDiagramsCell>().PlayGiftEmergy(gift, name, playCompleted);
                break;
        }
    }

    /// <summary> 更新图标显示。 </summary>
    private void UpdateDiagramGiftShow(EightDiagramsCell.Location diagramtype, Texture2D gift)
    {
        // Uses the same location-to-cell mapping as DiagramGiftShow to swap the icon of a cell
        // whose reveal is under way.
        switch (diagramtype)
        {
            case EightDiagramsCell.Location.Top:
                upDiagram.GetComponent<EightDiagramsCell>().UpdateGift(gift);
                break;
            case EightDiagramsCell.Location.Bottom:
                downDiagram.GetComponent<EightDiagramsCell>().UpdateGift(gift);
                break;
            case EightDiagramsCell.Location.Left:
                leftDiagram.GetComponent<EightDiagramsCell>().UpdateGift(gift);
                break;
            case EightDiagramsCell.Location.Right:
                rightDiagram.GetComponent<EightDiagramsCell>().UpdateGift(gift);
                break;
            case EightDiagramsCell.Location.TopLeft:
                upleftDiagram.GetComponent<EightDiagramsCell>().UpdateGift(gift);
                break;
            case EightDiagramsCell.Location.TopRight:
                uprightDiagram.GetComponent<EightDiagramsCell>().UpdateGift(gift);
                break;
            case EightDiagramsCell.Location.BottomLeft:
                downleftDiagram.GetComponent<EightDiagramsCell>().UpdateGift(gift);
                break;
            case EightDiagramsCell.Location.BottomRight:
                downrightDiagram.GetComponent<EightDiagramsCell>().UpdateGift(gift);
                break;
        }
    }

    /// <summary> 设置八卦状态。 </summary>
    private void SetDiagramState(EightDiagramsCell.Location diagramtype, int state)
    {
        // Only state 1 marks a cell as claimable. CloseDiagramsState passes 0 to clear all eight.
        bool couldGet = state == 1;
        switch (diagramtype)
        {
            case EightDiagramsCell.Location.Top:
                upDiagram.GetComponent<EightDiagramsCell>().SetState(couldGet);
                break;
            case EightDiagramsCell.Location.Bottom:
                downDiagram.GetComponent<EightDiagramsCell>().SetState(couldGet);
                break;
            case EightDiagramsCell.Location.Left:
                leftDiagram.GetComponent<EightDiagramsCell>().SetState(couldGet);
                break;
            case EightDiagramsCell.Location.Right:
                rightDiagram.GetComponent<EightDiagramsCell>().SetState(couldGet);
                break;
            case EightDiagramsCell.Location.TopLeft:
                upleftDiagram.GetComponent<EightDiagramsCell>().SetState(couldGet);
                break;
            case EightDiagramsCell.Location.TopRight:
                uprightDiagram.GetComponent<EightDiagramsCell>().SetState(couldGet);
                break;
            case EightDiagramsCell.Location.BottomLeft:
                downleftDiagram.GetComponent<EightDiagramsCell>().SetState(couldGet);
                break;
            case EightDiagramsCell.Location.BottomRight:
                downrightDiagram.GetComponent<EightDiagramsCell>().SetState(couldGet);
                break;

        }
    }

    /// <summary> 可以领取的图标显示。 </summary>
    private void DiaCouldGetGift(EightDiagramsCell.Location diagramtype, int typeID)
    {
        switch (diagramtype)
        {
            case EightDiagramsCell.Location.Top:
                upDiagram.GetComponent<EightDiagramsCell>().SetCouldHaveGift(typeID);
                break;
            case EightDiagramsCell.Location.Bottom:
                downDiagram.GetComponent<EightDiagramsCell>().SetCouldHaveGift(typeID);
                break;
            case EightDiagramsCell.Location.Left:
                leftDiagram.GetComponent<EightDiagramsCell>().SetCouldHaveGift(typeID);
                break;
            case EightDiagramsCell.Location.Right:
                rightDiagram.GetComponent<EightDiagramsCell>().SetCouldHaveGift(typeID);
                break;
            case EightDiagramsCell.Location.TopLeft:
                upleftDiagram.GetComponent<EightDiagramsCell>().SetCouldHaveGift(typeID);
                break;
            case EightDiagramsCell.Location.TopRight:
                uprightDiagram.GetComponent<EightDiagramsCell>().SetCouldHaveGift(typeID);
                break;
            case EightDiagramsCell.Location.BottomLeft:
                downleftDiagram.GetComponent<EightDiagramsCell>().SetCouldHaveGift(typeID);
                break;
            case EightDiagramsCell.Location.BottomRight:
                downrightDiagram.GetComponent<EightDiagramsCell>().SetCouldHaveGift(typeID);
                break;
        }
    }

    /// <summary> 获取八卦控制类。 </summary>
    private EightDiagramsCell GetEightDiagramsCell(EightDiagramsCell.Location diagramtype)
    {
        // Returns null for a location that matches none of the cases.
        EightDiagramsCell result = null;
        switch (diagramtype)
        {
            case EightDiagramsCell.Location.Top:
                result = upDiagram.GetComponent<EightDiagramsCell>();
                break;
            case EightDiagramsCell.Location.Bottom:
                result = downDiagram.GetComponent<EightDiagramsCell>();
                break;
            case EightDiagramsCell.Location.Left:
                result = leftDiagram.GetComponent<EightDiagramsCell>();
                break;
            case EightDiagramsCell.Location.Right:
                result = rightDiagram.GetComponent<EightDiagramsCell>();
                break;
            case EightDiagramsCell.Location.TopLeft:
                result = upleftDiagram.GetComponent<EightDiagramsCell>();
                break;
            case EightDiagramsCell.Location.TopRight:
                result = uprightDiagram.GetComponent<EightDiagramsCell>();
                break;
            case EightDiagramsCell.Location.BottomLeft:
                result = downleftDiagram.GetComponent<EightDiagramsCell>();
                break;
            case EightDiagramsCell.Location.BottomRight:
                result = downrightDiagram.GetComponent<EightDiagramsCell>();
                break;
        }
        return result;
    }

    /// <summary> 左侧时间。 </summary>
    void SetLeftTime(int timesec)
    {
        // Once eight cells are lit, the labels are left untouched.
        if (alreadyDiagramsNum == 8)
            return;
        // A negative value means the countdown has run out. The display is clamped to 0 and
        // UpdateUI asks the server for fresh state.
        if (timesec < 0)
        {
            timesec = 0;
            UpdateUI();
        }
        // There is no zero padding, so 125 seconds shows as 2 and 5.
        int minutes = timesec / 60;
        int seconds = timesec % 60;
        leftMin.text = minutes.ToString();
        leftSec.text = seconds.ToString();
    }

    /// <summary> 单次活动达到上限。 </summary>
    private void AlreadyOverEight()
    {
        leftTime.SetActive(false);
    }

    /// <summary> 更新当前存储切状态。 </summary>
    public void UpdateState(EightDiagramsState state)
    {
        diagramCenter.SetEnergyPoint(state.gouyuEnergyPoint);

        //计算时间
        int litCount = state.leftTimeSec / period;
        int periodElapsed = state.leftTimeSec % period;
        leftTimeSec = period - periodElapsed;

        int len = litCount;
        // More than eight whole periods still lights only the eight cells there are.
        if (len > 8)
        {//超过已有
            len = 8;
        }

        // All cells are cleared before relighting, so cells lit by an earlier state do not stay
        // lit.
        CloseDiagramsState();
        // 更新已经可以领取的图标背景状态
        int curLoc;
        // Cells light in order after lastDiagramLoc and wrap around. With lastDiagramLoc 7 and len
        // 2, cells 0 and 1 light.
        for (int i = 0; i < len; ++i)
        {
            curLoc = (state.lastDiagramLoc + i + 1) % 8;
            SetDiagramState((EightDiagramsCell.Location)curLoc, 1);
        }

        alreadyDiagramsNum = len;
        if (alreadyDiagramsNum == 8)
        {
            leftTime.SetActive(false);
        }
        else
        {
            leftTime.SetActive(true);
            SetLeftTime(leftTimeSec);
        }
        // Stored so that SetCouldGetGift and the reveal and fade sequences start from the same
        // location.
        lastState = state;
        // Names the first unlit cell. Continuing the example, (7 + 2 + 1) % 8 = 2 picks "kangua".
        // When all eight are lit, this wraps to the cell right after lastDiagramLoc.
        int nextLoc = (state.lastDiagramLoc + len + 1) % 8;
        diagramName.GetComponent<UISprite>().spriteName = GetDiaStr(nextLoc);
        // Hides the tip that UpdateUI showed, now that state has arrived.
        loadingTip.SetActive(false);
    }

    /// <summary> 设置可以领取的奖励列表。 </summary>
    public void SetCouldGetGift(int[] typeIDs)
    {
        // Gives typeIDs[i] to the i-th cell after lastState.lastDiagramLoc. Entries past the
        // eighth wrap onto cells that were already given one.
        int loc = 0;
        for (int i = 0; i < typeIDs.Length; ++i)
        {
            loc = (lastState.lastDiagramLoc + i + 1) % 8;
            DiaCouldGetGift((EightDiagramsCell.Location)loc, typeIDs[i]);
        }
    }

    /// <summary> 更新图标显示。 </summary>
    public void UpdateGiftShow(string url)
    {
        // Passes the same url to each of the eight cells, in location order 0 to 7.
        for (int i = 0; i < 8; ++i)
        {
            EightDiagramsCell cell = GetEightDiagramsCell((EightDiagramsCell.Location)i);
            cell.UpdateGiftShow(url);
        }
    }

    /// <summary> 获取所应位置索引。 </summary>
    private string GetDiaStr(int index)
    {
        // Maps a location index from 0 to 7 to a sprite name. Any other index yields null.
        string result = null;
        switch (index)
        {
            case 0:
                result = "qiangua";
                break;
            case 1:
                result = "xungua";
                break;
            case 2:
                result = "kangua";
                break;
            case 3:
                result = "gengua";
                break;
            case 4:
                result = "kungua";
                break;
            case 5:
                result = "zhengua";
                break;
            case 6:
                result = "ligua";
                break;
            case 7:
                result = "duigua";
                break;
        }
        return result;
    }

    /// <summary> 立即刷新UI。 </summary>
    public void UpdateUI()
    {
        // Asks the server for fresh state and shows the loading tip, which UpdateState later
        // hides.
        Global.mInterClient.IconTalk("bagua", String.Empty, "100");
        loadingTip.SetActive(true);
    }

    /// <summary> 播放Loading提示。 </summary>
    private void PlayLoadingTip()
    {
        loadingTip.SetActive(true);
    }

    /// <summary> 播放按钮点击音效。 </summary>
    private void PlayButtonSound()
    {
        Global.OpenCloseSound();
    }

    /// <summary> 播放八卦礼品显示，Server发送完毕后播放。 </summary>
    public void DiagramGiftsShow()
    {
        // Each call shows one gift and passes itself as the completion callback, so the sequence
        // advances one cell per finished animation. With lastDiagramLoc 6, startLoc is 7, so index
        // 0 goes to cell 7 and index 1 to (7 + 1) % 8 = 0.
        int startLoc = lastState.lastDiagramLoc + 1;
        if (indexShowing < 0)
        {
            indexShowing = 0;
        }
        else
        {
            indexShowing += 1;
        }

        List<EightDiagramGift> giftList = this.GetComponent<EightDiagramsMsg>().textureList;
        // Stops after eight gifts or when the list runs out, whichever comes first.
        if (indexShowing >= 8 || indexShowing >= giftList.Count)
        {//显示结束

            GiftShowEnd();
            return;
        }
        int curLoc = (startLoc + indexShowing) % 8;

        DiagramGiftShow((EightDiagramsCell.Location)curLoc, giftList[indexShowing].icon, giftList[indexShowing].name, DiagramGiftsShow);
    }

    /// <summary> 对所有可领取的进行渐隐操作。 </summary>
    public void DiagramsGiftFade()
    {
        // Fades the lit cells one after another, with each PlayDisappear calling back here to move
        // on. The run ends when the cursor equals alreadyDiagramsNum.
        int startLoc = lastState.lastDiagramLoc + 1;
        if (indexShowing < 0)
        {
            indexShowing = 0;
        }
        else
        {
            indexShowing += 1;
        }
        if (alreadyDiagramsNum == indexShowing)
        {//显示结束;
            GiftShowEnd();
            return;
        }
        int curLoc = (startLoc + indexShowing) % 8;
        EightDiagramsCell cell = GetEightDiagramsCell((EightDiagramsCell.Location)curLoc);
        cell.PlayDisappear(DiagramsGiftFade);
    }

    /// <summary> 对所有已有数量的进行渐隐操作。 </summary>
    public void DiagramsGiftFade2()
    {
        int startLoc = lastState.lastDiagramLoc + 1;
        int curLoc = 0;
        // Starts every fade at once, staggered 0.3 s apart with 0.44 s each. With three cells, the
        // last fade ends at 2 × 0.3 + 0.44 = 1.04 s, and GiftShowEnd runs 0.1 s later.
        for (int i = 0; i < alreadyDiagramsNum; ++i)
        {
            curLoc = (startLoc + i) % 8;
            EightDiagramsCell cell = GetEightDiagramsCell((EightDiagramsCell.Location)curLoc);
            cell.PlayDisappear(i * 0.3f, 0.44f);

        }
        if (alreadyDiagramsNum > 0)
        {
            // Invoke finds the method by its name string, so renaming GiftShowEnd breaks this
            // call. With no lit cells it is not scheduled, and the cursor and isProcessing are
            // left as they were.
            Invoke("GiftShowEnd", (alreadyDiagramsNum - 1) * 0.3f + 0.44f + 0.1f);
        }
    }

    /// <summary> 更新八卦图标。 </summary>
    public void UpdateDiaGiftImage()
    {
        // Refreshes the icon of the cell being revealed, using the same cursor and location
        // arithmetic as DiagramGiftsShow. It does nothing when no reveal is running or the cursor
        // is past the list.
        if (indexShowing < 0)
        {
            return;
        }
        List<EightDiagramGift> giftList = this.GetComponent<EightDiagramsMsg>().textureList;
        if (indexShowing >= 8 || indexShowing >= giftList.Count)
        {
            return;
        }
        int startLoc = lastState.lastDiagramLoc + 1;
        int curLoc = (startLoc + indexShowing) % 8;
        UpdateDiagramGiftShow((EightDiagramsCell.Location)curLoc, giftList[indexShowing].icon);
    }

    /// <summary> 却予种子礼包显示。 </summary>
    public void GouyuGiftShow()
    {
        // Shows the list's gifts one after another on the centre rather than on the cells,
        // chaining through its own completion callback. Unlike the cell reveal, it has no cap of
        // eight.
        if (indexShowing < 0)
        {
            indexShowing = 0;
        }
        else
        {
            indexShowing += 1;
        }

        List<EightDiagramGift> giftList = this.GetComponent<EightDiagramsMsg>().textureList;
        if (indexShowing >= giftList.Count)
        {//显示结束
            // Re-enables the centre's collider only when the whole sequence has finished.
            diagramCenter.OpenCollider();
            GiftShowEnd();
            return;
        }
        diagramCenter.ShowGift(giftList[indexShowing].icon, giftList[indexShowing].name, GouyuGiftShow);
    }

    /// <summary> 刷新却予种子显示。 </summary>
    public void UpdateGouyuGiftImage()
    {
        // Mirrors UpdateDiaGiftImage for the centre by swapping the icon of the gift at the
        // cursor, if there is one.
        if (indexShowing < 0)
        {
            return;
        }
        List<EightDiagramGift> giftList = this.GetComponent<EightDiagramsMsg>().textureList;
        if (indexShowing >= giftList.Count)
        {
            return;
        }
        diagramCenter.UpdateGift(giftList[indexShowing].icon);
    }

    private void CloseDiagramsState()
    {
        // Puts all eight cells into the not-claimable state.
        for (int i = 0; i < 8; ++i)
        {
            SetDiagramState((EightDiagramsCell.Location)i, 0);
        }

    }

    /// <summary> 礼包显示结束。 </summary>
    private void GiftShowEnd()
    {
        // Returns the cursor to idle and clears the busy flag on the EightDiagramsMsg component.
        indexShowing = -1;
        this.GetComponent<EightDiagramsMsg>().isProcessing = false;
    }

    delegate void AnimationCompleted();
}
