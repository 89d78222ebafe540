/*
 * Runs a step-by-step tutorial overlay: a pulsing frame (Kuang), a fixed arrow with a caption and
 * a bobbing arrow are placed over one UI element at a time, and the player moves on by clicking
 * the frame. Start picks the flow from mType and either highlights a first target at once or sends
 * a message and arms a StartCheck flag. Update polls each armed flag until the matching panel
 * exists (and, for most, reports its data ready), clears the flag, increments the shared
 * GuildSteps counter and highlights the next target through StartAnim or the delayed ShowAnim.
 * Kuang_Click hides the highlight and, by mType and GuildSteps, re-arms a flag, opens the next
 * panel or ends the flow, so Update and Kuang_Click alternate to move GuildSteps forward.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using InterMsg;
using InterSource;
using AssemblyCSharp;

public class GuildTips : MonoBehaviour {

    /// <summary>
    /// Selects which flow Start and Kuang_Click run; OneKeySell, OpenGuild and OpenSkill all begin
    /// on the portrait, and only LeaveFB lowers the overlay depth and turns off the full-screen
    /// collider.
    /// </summary>
    public enum GuildType
    {
        SignInGuild, //签到新手指引
        QiangHuaGuild,//强化新手指引
        OneKeySell,//一键出售新手指引
        LevelGift,//等级礼包指引
        OnLineGift,//在线礼包指引
        LeaveFB,//离开副本指引
        OpenGuild,//打开公会界面指引
        OpenSkill,//打开技能界面指引
    }
    /// <summary>
    /// Full-screen collider sized in Start to 1.5 times the anchor span; it is disabled only for
    /// LeaveFB.
    /// </summary>
    public BoxCollider BG;
    public UILabel TipsLabel;
    public GameObject StaticArrow;
    /// <summary>
    /// Bobbing arrow: Update raises it by ArrowMoveSpeed and fades it by ArrowAlphaSpeed each
    /// frame, restarting at the origin with full alpha once its local y passes 40.
    /// </summary>
    public UITexture MovedArrow;
    /// <summary>
    /// Kuang is the frame that is shown and resized; mKuang and mRound only supply the textures
    /// copied into it when Kuang has none.
    /// </summary>
    public UITexture Kuang;
    public UITexture mKuang;
    public UITexture mRound;
    /// <summary>
    /// Pixels added to or taken from the frame width on each frame while it pulses.
    /// </summary>
    public int KuangChangeSpeed = 3;
    /// <summary>
    /// Either "Kuang" (rectangular frame whose height follows its width) or "Round" (square frame);
    /// with any other value Update neither sets the texture nor resizes the frame.
    /// </summary>
    public string mKuangType = "Kuang";
    public UITexture TipsFontBG;
    /// <summary>
    /// Pulse bounds for the frame width; StartAnim sets both for the Kuang and Round shapes on
    /// every target.
    /// </summary>
    public int maxKuangSize = 260;
    public int minKuangSize = 194;
    public float ArrowMoveSpeed = 1.5f;
    public float ArrowAlphaSpeed = 0.02f;
    public XmlDataParse _XmlDataParse;
    public UIMsgReceive _UIMsgReceive;

    /// <summary>
    /// Must be set before Start runs; nothing here changes it, so it fixes the flow for the life of
    /// this component.
    /// </summary>
    public GuildType mType = GuildType.SignInGuild;

    private int QiangHuaCount = 0;
    /// <summary>
    /// Step counter of the active flow; Update and Kuang_Click both read and increment it, and the
    /// skip branches jump it ahead so the next click lands on the closing step.
    /// </summary>
    private int GuildSteps = 0;

    /// <summary>
    /// Frame height at minKuangSize width; height is computed as width * KuangHeight /
    /// minKuangSize, keeping that aspect while the frame pulses.
    /// </summary>
    private int KuangHeight = 0;
    /// <summary>
    /// Pulse direction; Update turns one off as it turns the other on, and StartAnim always starts
    /// by shrinking.
    /// </summary>
    private bool KuangSizeup = false, KuangSizedown = false;
    void Start()
    {
        // Raise the overlay to depth 55; ShowAnim restores this same value after its delay.
        _UIMsgReceive.SetDepth(gameObject, 55);

        // Collider spans 1.5 times the distance between the left/right and top/bottom anchors,
        // e.g. anchors at x -640 and 640 give a width of 1920, so it covers the screen with
        // margin.
        BG.size = new Vector3((_UIMsgReceive.rightAnchor.transform.localPosition.x - _UIMsgReceive.leftAnchor.transform.localPosition.x) * 1.5f,
           (_UIMsgReceive.TopAnchor.transform.localPosition.y - _UIMsgReceive.DownAnchor.transform.localPosition.y) * 1.5f, 1);
        // Clear positions left from any earlier target before the first highlight is placed.
        StaticArrow.transform.position = TipsFontBG.transform.position = Kuang.gameObject.transform.position = Vector3.zero;
        GuildSteps = 0;
        // One message object per call; each case sets only the fields it needs and leaves the rest
        // at their defaults.
        Msgparam MUp = new Msgparam();

        // Flows whose first target lives in another panel send a message to open it and arm a
        // StartCheck flag for Update to wait on; flows whose first target is already on screen
        // call StartAnim at once with GuildSteps still 0.
        switch (mType)
        {
            case GuildType.SignInGuild:
                StartCheckSignPanel = true;
                MUp.msgDirection = 1;
                //先打开签到面板
                MUp.msgType = 13572;
                _UIMsgReceive.uiToui(MUp);
                break;
            case GuildType.QiangHuaGuild:
                StartCheckQiangHuaPanel = true;
                MUp.msgType = 1792;
                MUp.param = 1;
                //先打开装备里的强化面板
                _UIMsgReceive.uiToui(MUp);
                break;
            case GuildType.OneKeySell:
                // OneKeySell, OpenGuild and OpenSkill start identically and diverge only in
                // Kuang_Click at step 0.
                StartAnim(_UIMsgReceive._DisplayGround._LeftTopController.Portrait.transform, "Down", "点击头像", "Round");
                break;
            case GuildType.LevelGift:
                StartCheckLevelGift = true;
                MUp.msgType = 13576;
                // LevelGift and OnLineGift send the same message type, differing only in param,
                // and both are then watched through fuliPanel.
                MUp.param = 0;
                _UIMsgReceive.uiToui(MUp);
                break;
            case GuildType.OnLineGift:
                StartCheckOnLineGift = true;
                MUp.msgType = 13576;
                MUp.param = 2;
                _UIMsgReceive.uiToui(MUp);
                break;
            case GuildType.LeaveFB:
                // LeaveFB turns off the full-screen collider and lowers depth to 5, and it is the
                // only flow that points the arrow from the left.
                BG.enabled = false;
                _UIMsgReceive.SetDepth(gameObject, 5);
                StartAnim(_UIMsgReceive.littleMap.mLeaveButton.transform, "Left", "点击离开", "Round");
                break;
            case GuildType.OpenGuild:
                StartAnim(_UIMsgReceive._DisplayGround._LeftTopController.Portrait.transform, "Down", "点击头像", "Round");
                break;
            case GuildType.OpenSkill:
                StartAnim(_UIMsgReceive._DisplayGround._LeftTopController.Portrait.transform, "Down", "点击头像", "Round");
                break;
        }
    }
    /// <summary>
    /// Gate the arrow bob and frame pulse in Update; StartAnim sets both and Kuang_Click clears
    /// both.
    /// </summary>
    bool StartChangeArrow = false, StartChangeKuangSize = false;
    /// <summary>
    /// Each StartCheck flag is a one-shot wait: Update clears it on the first frame its panel is
    /// ready, and Kuang_Click sets it again to wait for the next step.
    /// </summary>
    bool StartCheckSignPanel = false;//签到新手指引
    bool StartCheckQiangHuaPanel = false;//强化新手指引
    bool StartCheckEquipPanel = false;//一键出售新手指引
    bool StartCheckPortableShop = false;
    bool StartCheckLevelGift = false;//等级礼包
    bool StartCheckOnLineGift = false;//在线礼包
    bool StartCheckSkillPanel = false;//技能面板
    void Update()
    {

        //箭头
        if (StartChangeArrow)
        {
            // Re-show the arrow and caption that Kuang_Click hid.
            if (!StaticArrow.activeSelf)
                StaticArrow.SetActive(true);
            if (!TipsFontBG.gameObject.activeSelf)
                TipsFontBG.gameObject.SetActive(true);
            // At 1.5 per frame the arrow passes 40 after 27 frames (40.5); by then alpha has
            // dropped by 0.54, so it restarts from about 0.46 rather than fully faded.
            if (MovedArrow.transform.localPosition.y > 40)
            {
                MovedArrow.transform.localPosition = Vector3.zero;
                MovedArrow.alpha = 1;
            }
            else
            {
                MovedArrow.transform.localPosition = new Vector3(MovedArrow.transform.localPosition.x,
                    MovedArrow.transform.localPosition.y + ArrowMoveSpeed, MovedArrow.transform.localPosition.z);
                if (MovedArrow.alpha < 0)
                    MovedArrow.alpha = 0;
                else
                    MovedArrow.alpha -= ArrowAlphaSpeed;
            }
        }

        //框
        if (StartChangeKuangSize)
        {
            // Kuang_Click clears the texture, so the first pulsing frame after each StartAnim
            // picks the texture for the current shape.
            if (Kuang.mainTexture == null)
            {
                switch (mKuangType)
                {
                    case "Kuang":
                        Kuang.mainTexture = mKuang.mainTexture;
                        break;
                    case "Round":
                        Kuang.mainTexture = mRound.mainTexture;
                        break;
                }
            }
            // With the Kuang defaults (min 194, KuangHeight 81) a width of 260 gives height
            // 260*81/194 = 108 in integer division, and a width of 194 gives 81.
            if (KuangSizeup)
            {
                switch (mKuangType)
                {
                    case "Kuang":
                        Kuang.width += KuangChangeSpeed;
                        Kuang.height = Kuang.width * KuangHeight / minKuangSize;
                        break;
                    case "Round":
                        // The round frame stays square by copying the new height into width.
                        Kuang.width = Kuang.height += KuangChangeSpeed;
                        break;
                }
                // The bound is checked after the step, so the width can pass it by less than one
                // step: the round frame shrinks 192, 189, ... 129, 126 and turns at 126, below
                // 127.
                if (Kuang.width >= maxKuangSize)
                {
                    KuangSizeup = false;
                    KuangSizedown = true;
                }
            }
            else if (KuangSizedown)
            {
                switch (mKuangType)
                {
                    case "Kuang":
                        Kuang.width -= KuangChangeSpeed;
                        Kuang.height = Kuang.width * KuangHeight / minKuangSize;
                        break;
                    case "Round":
                        Kuang.width = Kuang.height -= KuangChangeSpeed;
                        break;
                }
                if (Kuang.width <= minKuangSize)
                {
                    KuangSizedown = false;
                    KuangSizeup = true;
                }
            }
        }
        // Each frame the frame is pinned to the target's world x and y so it follows the target if
        // it moves; z keeps the frame's own value and local z is then forced to 0.
        if (StartSetPos && mTarget != null)
        {
            Kuang.gameObject.transform.position = new Vector3(mTarget.position.x, mTarget.position.y, Kuang.gameObject.transform.position.z);
            // A target named "10-Close" gets its frame moved left and down by half the width and
            // height of the sprite on _GamePanelOut.
            if (mTarget.name == "10-Close")
            {
                UISprite temp = _UIMsgReceive._GamePanelOut.GetComponent<UISprite>();
                Kuang.gameObject.transform.localPosition = new Vector3(Kuang.gameObject.transform.localPosition.x - temp.width / 2, Kuang.gameObject.transform.localPosition.y - temp.height / 2, 0);
            }
            else
            {
                Kuang.gameObject.transform.localPosition = new Vector3(Kuang.gameObject.transform.localPosition.x, Kuang.gameObject.transform.localPosition.y, 0);
            }
        }

        // Sign-in flow: wait until everydayPanel exists and its data has arrived.
        if (StartCheckSignPanel)
            if (_UIMsgReceive.everydayPanel != null)
            {
                EveryDay temp = _UIMsgReceive.everydayPanel.GetComponent<EveryDay>();
                if (temp.GetData)
                {
                    StartCheckSignPanel = false;
                    GuildSteps++;
                    switch (GuildSteps)
                    {
                        // Step 1 points at the claim button when something can be claimed;
                        // otherwise it alerts and adds 2 so GuildSteps is 3 and the next click
                        // takes the closing branch of Kuang_Click.
                        case 1:
                            if (temp.HasCouldLQ != null)
                                StartAnim(temp.LingQuButtonBG.transform.parent, "Top", "点击领取", "Kuang");
                            else
                            {
                                Global.Alert("您今日已经签到过啦！");
                                GuildSteps = GuildSteps + 2;
                                StartAnim(_UIMsgReceive._GamePanelOut.transform, "Down", "点击关闭", "Round");
                            }
                            break;
                        // Step 2 claims for the player after they click the highlighted button,
                        // then moves straight to step 3 and points at close.
                        case 2:
                            if (temp.HasCouldLQ != null)
                            {
                                temp.LingQu_Click();
                            }
                            GuildSteps++;
                            StartAnim(_UIMsgReceive._GamePanelOut.transform, "Down", "点击关闭", "Round");
                            break;
                    }
                }
            }
        // Strengthen flow: each step waits for the smelter panel, its strengthen sub-panel and a
        // selected item.
        if (StartCheckQiangHuaPanel)
            if (_UIMsgReceive.smelterPanel != null)
            {
                Smelter temp = _UIMsgReceive.smelterPanel.GetComponent<Smelter>();
                //装备里的强化面板
                if (temp.ZBQHPanel != null)
                {
                    QiangHua qianghua = temp.ZBQHPanel.GetComponent<QiangHua>();
                    if (qianghua != null)
                    {
                        if (qianghua.It != null)
                        {
                            if (qianghua.It.Item != null)
                            {
                                StartCheckQiangHuaPanel = false;
                                GuildSteps++;
                                switch (GuildSteps)
                                {
                                    case 1:
                                        // Step 1 points at the first black-stone slot.
                                        StartAnim(qianghua.BlackStoneTex[0].transform, "Down", "点击强化石", "Round");
                                        break;
                                    case 2:
                                        // Step 2 opens the stone chooser and points at the stone
                                        // at GuildTipsPos, which is 1-based; 0 or less falls back
                                        // to index 0, and the highlight appears 0.3 s later
                                        // through ShowAnim.
                                        qianghua.ShowStoneClick(1);
                                        int stoneIndex = 0;
                                        if (qianghua.GuildTipsPos > 0)
                                            stoneIndex = (qianghua.GuildTipsPos - 1);
                                        StartCoroutine(ShowAnim(qianghua.EightStoneTex[stoneIndex].transform, "Top", 0.3f, "选择强化石", "Round"));
                                        break;
                                    case 3:
                                        // Step 3 closes the chooser and points at the strengthen
                                        // button.
                                        qianghua.ShowStoneClick(0);
                                        StartCoroutine(ShowAnim(qianghua.mQianghuaButtonBg.transform, "Top", 0.3f, "点击强化"));
                                        break;
                                    case 4:
                                    // Steps 4 to 6 each press strengthen for the player, up to
                                    // three presses; step 6 then points at close instead of the
                                    // button again.
                                    case 5:
                                    case 6:
                                        // Level blocks only while the level is below NeededLevel
                                        // and the rebirth level is 0 or less; gold is checked
                                        // against normal plus bound money. Either failure alerts,
                                        // destroys the object in guildTipsPanel and clears
                                        // GuildTipsFlag, ending the flow.
                                        if (Global.mInterClient.mMainCharacter.mLevel < qianghua.NeededLevel && Global.mInterClient.mMainCharacter.mRebornLevel <= 0)
                                        {
                                            Global.Alert("等级不足,无法强化!");
                                            Destroy(_UIMsgReceive.guildTipsPanel);
                                            _UIMsgReceive.guildTipsPanel = null;
                                            _UIMsgReceive.GuildTipsFlag = false;
                                        }
                                        else if (Global.mInterClient.mMainCharacter.mGameMoney + Global.mInterClient.mMainCharacter.mGameMoneyBind < qianghua.NeededGold)
                                        {
                                            Global.Alert("金币不足,无法强化!");
                                            Destroy(_UIMsgReceive.guildTipsPanel);
                                            _UIMsgReceive.guildTipsPanel = null;
                                            _UIMsgReceive.GuildTipsFlag = false;
                                        }
                                        else
                                        {
                                            qianghua.QiangHuaClick();
                                            if (GuildSteps == 6)
                                            {
                                                StartCoroutine(ShowAnim(_UIMsgReceive._GamePanelOut.transform, "Down", 1.5f, "点击关闭", "Round"));
                                            }
                                            else
                                            {
                                                StartCoroutine(ShowAnim(qianghua.mQianghuaButtonBg.transform, "Top", 1.5f, "点击强化"));
                                            }
                                        }

                                        // Runs on every step from 4 to 6, whether or not the
                                        // strengthen went through.
                                        Global.mInterClient.IconTalk("UpgradeSystem", "", "guide200");
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        // One-key-sell flow, step 2: the equip panel only has to exist; no data-ready flag is
        // checked.
        if (StartCheckEquipPanel)
            if (_UIMsgReceive.equipPanel != null)
            {
                Equip temp = _UIMsgReceive.equipPanel.GetComponent<Equip>();
                StartCheckEquipPanel = false;
                GuildSteps++;
                switch (GuildSteps)
                {
                    case 2:
                        StartAnim(temp.PortableButton.transform, "Top", "点击随身商店");
                        break;
                }
            }
        // Step 3 points at the one-key-sell button; after the player clicks, step 4 calls Sell
        // itself and points at close.
        if (StartCheckPortableShop)
            if (_UIMsgReceive.mPortableShop != null)
            {
                PortableShop temp = _UIMsgReceive.mPortableShop.GetComponent<PortableShop>();
                StartCheckPortableShop = false;
                GuildSteps++;
                switch (GuildSteps)
                {
                    case 3:
                        StartAnim(temp.OneKeySellButton.transform, "Top", "点击一键出售");
                        break;
                    case 4:
                        temp.Sell();
                        StartAnim(_UIMsgReceive._GamePanelOut.transform, "Down", "点击关闭", "Round");
                        break;
                }
            }
        // Level gift flow mirrors the sign-in flow on fuliPanel: jump to step 3 when nothing can
        // be claimed, otherwise claim at step 2.
        if (StartCheckLevelGift)
            if (_UIMsgReceive.fuliPanel != null)
            {
                Fuli temp = _UIMsgReceive.fuliPanel.GetComponent<Fuli>();
                if (temp.GetData)
                {
                    StartCheckLevelGift = false;
                    GuildSteps++;
                    switch (GuildSteps)
                    {
                        case 1:
                            if (temp.HasCouldLQ != null)
                                StartAnim(temp.HasCouldLQ.LQButtonBG.transform.parent, "Top", "点击领取", "Kuang");
                            else
                            {
                                Global.Alert("没有可领取的等级礼包！");
                                GuildSteps = GuildSteps + 2;
                                StartAnim(_UIMsgReceive._GamePanelOut.transform, "Down", "点击关闭", "Round");
                            }
                            break;
                        case 2:
                            if (temp.HasCouldLQ != null)
                            {
                                temp.HasCouldLQ.LingQu();
                            }
                            GuildSteps++;
                            StartAnim(_UIMsgReceive._GamePanelOut.transform, "Down", "点击关闭", "Round");
                            break;
                    }
                }
            }
        // Online gift flow matches the level gift flow except for the claim call and alert text.
        if (StartCheckOnLineGift)
            if (_UIMsgReceive.fuliPanel != null)
            {
                Fuli temp = _UIMsgReceive.fuliPanel.GetComponent<Fuli>();
                if (temp.GetData)
                {
                    StartCheckOnLineGift = false;
                    GuildSteps++;
                    switch (GuildSteps)
                    {
                        case 1:
                            if (temp.HasCouldLQ != null)
                                StartAnim(temp.HasCouldLQ.LQButtonBG.transform.parent, "Top", "点击领取", "Kuang");
                            else
                            {
                                Global.Alert("没有可领取的在线礼包！");
                                GuildSteps = GuildSteps + 2;
                                StartAnim(_UIMsgReceive._GamePanelOut.transform, "Down", "点击关闭", "Round");
                            }
                            break;
                        case 2:
                            if (temp.HasCouldLQ != null)
                            {
                                temp.HasCouldLQ.OnLineLinQu();
                            }
                            GuildSteps++;
                            StartAnim(_UIMsgReceive._GamePanelOut.transform, "Down", "点击关闭", "Round");
                            break;
                    }
                }
            }

        // Skill flow: waits for skillPanel and its data; Kuang_Click re-arms this check for steps
        // 2 to 4.
        if (StartCheckSkillPanel)
            if (_UIMsgReceive.skillPanel != null)
            {
                Skill sk = _UIMsgReceive.skillPanel.GetComponent<Skill>();
                if (sk.GetData)
                {
                    StartCheckSkillPanel = false;
                    GuildSteps++;
                    switch (GuildSteps)
                    {
                        case 2:
                            // Picks the first skill with type 0, an ID other than 100 and 800, and
                            // active; the break inside the innermost block ends the loop at the
                            // first match.
                            for (int i = 0; i < sk.ItemArr.Count; i++)
                                if (sk.ItemArr[i].mSkillDetail.mSkillType == 0)//找一个主动技能
                                    if (sk.ItemArr[i].mSkillDetail.mSkillID != 100 && sk.ItemArr[i].mSkillDetail.mSkillID != 800)
                                        if (sk.ItemArr[i].mSkillDetail.mIsActive)//找到一个激活的
                                        {
                                            mSkill = sk.ItemArr[i];
                                            int position = 1;
                                            // The list position is the number before the first '_'
                                            // in the item name; TryParse writes 0 if it fails,
                                            // replacing the initial 1.
                                            int.TryParse(mSkill.name.Split('_')[0], out position);
                                            // Scrolls so the skill shows, as if five rows fit:
                                            // with 10 items, position 3 gives (1/5)*2 = 0.4,
                                            // position 6 or higher gives 1, and position 1 or
                                            // fewer than 6 items gives 0.
                                            if (position == 1 || sk.ItemArr.Count < 6)
                                                sk.mScroll.value = 0;
                                            else if (position > (sk.ItemArr.Count - 5))
                                                sk.mScroll.value = 1;
                                            else
                                                sk.mScroll.value = (1.0f / (sk.ItemArr.Count - 5)) * (position - 1);
                                            // The default Kuang shape at GuildSteps 2 in this flow
                                            // makes StartAnim use the wide frame (594/528, height
                                            // 106, border 22).
                                            StartCoroutine(ShowAnim(sk.ItemArr[i].transform, "Top", 0.25f, "选择主动技能"));
                                            break;
                                        }
                            // With no matching skill, adding 3 sets GuildSteps to 5 so the next
                            // click ends the flow.
                            if (mSkill == null)
                            {
                                Global.Alert("没有可装备的技能！");
                                GuildSteps = GuildSteps + 3;
                                StartAnim(_UIMsgReceive._GamePanelOut.transform, "Down", "点击关闭", "Round");
                            }
                            break;
                        case 3:
                            // Step 3 selects the chosen skill for the player and points at the
                            // equip button.
                            sk.ClickSkill(mSkill.transform, mSkill.mSkillDetail);
                            StartAnim(sk.mCurSkillOtherButtonSprite.transform, "Top", "点击装备");
                            break;
                        case 4:
                            // Step 4 turns the rotary "Up" from status 2 or "Down" from status 3
                            // before equipping, then points at its first button.
                            switch (_UIMsgReceive.Rotary.RotaryStatus)
                            {
                                case 2:
                                    _UIMsgReceive.Rotary.rotary("Up");
                                    break;
                                case 3:
                                    _UIMsgReceive.Rotary.rotary("Down");
                                    break;
                            }
                            sk.FitOutSkill();
                            StartAnim(_UIMsgReceive.Rotary.ButtonTrans[0].transform, "Top", "装备技能", "Round");
                            break;
                        case 5:
                            // Step 5 presses that rotary button, calls enterSkillSelect and points
                            // at close.
                            RotaryButton but = _UIMsgReceive.Rotary.ButtonTrans[0].GetComponent<RotaryButton>();
                            but.OnClick();
                            sk.enterSkillSelect();
                            StartAnim(_UIMsgReceive._GamePanelOut.transform, "Down", "点击关闭", "Round");
                            break;
                    }
                }
            }
    }
    /// <summary>
    /// StartSetPos and mTarget make Update keep the frame on the current target until Kuang_Click
    /// clears StartSetPos.
    /// </summary>
    bool StartSetPos = false;
    Transform mTarget;
    /// <summary>
    /// Skill chosen at step 2 of the skill flow and used again at step 3; nothing here resets it.
    /// </summary>
    skillItem mSkill = null;
    /// <summary>
    /// Shows the highlight on mTran: resets the bobbing arrow, sets the frame shape and starting
    /// size, places the fixed arrow and caption for the given direction and turns on the pulse and
    /// tracking in Update. The frame starts at its largest size and shrinks first.
    /// </summary>
    void StartAnim(Transform mTran, string ArrowDirect, string Desp = "", string KuangType = "Kuang")
    {
        MovedArrow.transform.localPosition = Vector3.zero;
        MovedArrow.alpha = 1;
        mTarget = mTran;
        StartSetPos = true;
        mKuangType = KuangType;
        switch (KuangType)
        {
            case "Kuang":
                // Only the skill item at step 2 of the skill flow gets the wide bordered frame;
                // every other Kuang target gets the 260/194 frame with height 81 and no border.
                if (mType == GuildType.OpenSkill && GuildSteps == 2)
                {
                    maxKuangSize = 594;
                    minKuangSize = 528;
                    KuangHeight = 106;
                    Kuang.border = new Vector4(22, 22, 22, 22);
                }
                else
                {
                    maxKuangSize = 260;
                    minKuangSize = 194;
                    KuangHeight = 81;
                    Kuang.border = Vector4.zero;
                }
                Kuang.width = maxKuangSize;
                Kuang.height = Kuang.width * KuangHeight / minKuangSize;
                // For the Kuang shape only "Top" and "Down" move the arrow; any other direction
                // leaves the arrow and caption where the previous target put them.
                switch (ArrowDirect)
                {
                    case "Top":
                        // "Top" sets the arrow at local y 125 turned 180 degrees with the caption
                        // at -80; "Down" mirrors both.
                        StaticArrow.transform.localPosition = new Vector3(0, 125, 0);
                        StaticArrow.transform.eulerAngles = new Vector3(0, 0, 180);
                        TipsFontBG.transform.localPosition = new Vector3(0, -80, 0);
                        break;
                    case "Down":
                        StaticArrow.transform.localPosition = new Vector3(0, -125, 0);
                        StaticArrow.transform.eulerAngles = new Vector3(0, 0, 0);
                        TipsFontBG.transform.localPosition = new Vector3(0, 80, 0);
                        break;
                }
                break;
            case "Round":
                maxKuangSize = 192;
                minKuangSize = 127;
                // The round frame is square and pulses between 192 and 127.
                Kuang.height = Kuang.width = maxKuangSize;
                switch (ArrowDirect)
                {
                    case "Top":
                        StaticArrow.transform.localPosition = new Vector3(0, 145, 0);
                        StaticArrow.transform.eulerAngles = new Vector3(0, 0, 180);
                        TipsFontBG.transform.localPosition = new Vector3(0, -100, 0);
                        break;
                    case "Down":
                        StaticArrow.transform.localPosition = new Vector3(0, -145, 0);
                        StaticArrow.transform.eulerAngles = new Vector3(0, 0, 0);
                        TipsFontBG.transform.localPosition = new Vector3(0, 100, 0);
                        break;
                    case "Left":
                        // "Left" sets the arrow at local x -130 turned -90 degrees; only the round
                        // shape handles it, and LeaveFB uses it.
                        StaticArrow.transform.localPosition = new Vector3(-130, 0, 0);
                        StaticArrow.transform.eulerAngles = new Vector3(0, 0, -90);
                        TipsFontBG.transform.localPosition = new Vector3(0, 100, 0);
                        break;
                }
                break;
        }
        StartChangeArrow = StartChangeKuangSize = true;
        KuangSizeup = false;
        KuangSizedown = true;
        // An empty Desp keeps the previous caption.
        if (!string.IsNullOrEmpty(Desp))
            TipsLabel.text = Desp;
    }
    /// <summary>
    /// Delayed StartAnim: holds the overlay at depth 0 for the wait, then restores 55 and shows the
    /// highlight; callers use delays of 0.25 to 1.5 s after steps where the code has just acted on
    /// a panel.
    /// </summary>
    IEnumerator ShowAnim(Transform mTran, string ArrowDirect, float time, string Desp = "", string KuangType = "Kuang")
    {
        _UIMsgReceive.SetDepth(gameObject, 0);
        yield return new WaitForSeconds(time);
        _UIMsgReceive.SetDepth(gameObject, 55);
        StartAnim(mTran, ArrowDirect, Desp, KuangType);
    }
    /// <summary>
    /// Click on the frame: hides the highlight, stops the pulse and tracking, calls
    /// Global.OpenCloseSound, then acts on the current GuildSteps for mType; steps not listed for a
    /// flow do nothing.
    /// </summary>
    public void Kuang_Click()
    {
        KuangSizedown = KuangSizeup = StartChangeKuangSize = StartChangeArrow = false;
        // Clearing the texture makes Update set the right shape's texture after the next
        // StartAnim.
        Kuang.mainTexture = null;
        StaticArrow.SetActive(false);
        TipsFontBG.gameObject.SetActive(false);
        StartSetPos = false;
        Kuang.gameObject.transform.position = TipsFontBG.transform.position = Vector3.zero;
        Global.OpenCloseSound();
        Msgparam MUp = new Msgparam();
        switch (mType)
        {
            // In every flow but LeaveFB the final click sends message type 13063; LeaveFB instead
            // confirms leaving.
            case GuildType.SignInGuild:
                switch (GuildSteps)
                {
                    // Steps 1 and 2 only re-arm the sign-in check; Update performs the step.
                    case 1:
                    case 2:
                        StartCheckSignPanel = true;
                        break;
                    case 3:
                        MUp.msgType = 13063;
                        _UIMsgReceive.uiToui(MUp);
                        break;
                }
                break;
            case GuildType.QiangHuaGuild:
                switch (GuildSteps)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        // Re-arm for steps 1 to 5; the click at step 6 sends the closing message.
                        StartCheckQiangHuaPanel = true;
                        break;
                    case 6:
                        MUp.msgType = 13063;
                        _UIMsgReceive.uiToui(MUp);
                        break;
                }
                break;
            case GuildType.OneKeySell:
                switch (GuildSteps)
                {
                    // Step 0 is handled here because the portrait is already on screen: if
                    // ShortcutBarController.PanelStatus is 0, a message with type 1 and direction
                    // 0 is sent first, then shortcut button 1 is highlighted.
                    case 0:
                        if (ShortcutBarController.PanelStatus == 0)
                        {
                            MUp.msgType = 1;
                            MUp.msgDirection = 0;
                            _UIMsgReceive.uiToui(MUp);
                        }
                        GuildSteps++;
                        StartAnim(_UIMsgReceive.mShortcutBar.ItemButton[1].transform, "Top", "点击背包", "Round");
                        break;
                    case 1:
                        // Step 1 opens the equip panel by message and waits for it in Update.
                        StartCheckEquipPanel = true;
                        MUp.msgType = 1024;
                        _UIMsgReceive.uiToui(MUp);
                        break;
                    case 2:
                        StartCheckPortableShop = true;
                        MUp.msgType = 16128;
                        // This step sends through Global.mUIReceive.SendMessage rather than
                        // _UIMsgReceive.uiToui.
                        Global.mUIReceive.SendMessage("uiToui", MUp);
                        break;
                    case 3:
                        // Step 3 only re-arms; Update performs the sale at step 4.
                        StartCheckPortableShop = true;
                        break;
                    case 4:
                        MUp.msgType = 13063;
                        _UIMsgReceive.uiToui(MUp);
                        break;
                }
                break;
            case GuildType.LevelGift:
                switch (GuildSteps)
                {
                    case 1:
                    case 2:
                        StartCheckLevelGift = true;
                        break;
                    case 3:
                        MUp.msgType = 13063;
                        _UIMsgReceive.uiToui(MUp);
                        break;
                }
                break;
            case GuildType.OnLineGift:
                switch (GuildSteps)
                {
                    case 1:
                    case 2:
                        StartCheckOnLineGift = true;
                        break;
                    case 3:
                        MUp.msgType = 13063;
                        _UIMsgReceive.uiToui(MUp);
                        break;
                }
                break;
            case GuildType.LeaveFB:
                switch (GuildSteps)
                {
                    // Click on the leave button: show the leave-tips dialog, move this panel to
                    // sorting layer "Layer 3" and point at its "2_Commit" child with the default
                    // Kuang shape.
                    case 0:
                        GuildSteps++;
                        _UIMsgReceive.littleMap.mLeaveTips.SetActive(true);
                        //显示离开副本对话框
                        this.transform.GetComponent<UIPanel>().sortingLayerName = "Layer 3";
                        StartAnim(_UIMsgReceive.littleMap.mLeaveTips.transform.FindChild("2_Commit"), "Down", "点击确定");
                        break;
                    case 1:
                        // The second click confirms leaving through SureLeaveFB; GuildSteps stays
                        // 1.
                        _UIMsgReceive.littleMap.SureLeaveFB();
                        break;
                }
                break;
            case GuildType.OpenGuild:
                switch (GuildSteps)
                {
                    // Same step 0 as the other portrait flows, pointing at shortcut button 4.
                    case 0:
                        if (ShortcutBarController.PanelStatus == 0)
                        {
                            MUp.msgType = 1;
                            MUp.msgDirection = 0;
                            _UIMsgReceive.uiToui(MUp);
                            
                        }
                        GuildSteps++;
                        StartAnim(_UIMsgReceive.mShortcutBar.ItemButton[4].transform, "Top", "点击公会", "Round");
                        break;
                    case 1:
                        // Step 1 sends the closing type and then 1536 on the same object, changing
                        // only msgType.
                        MUp.msgType = 13063;
                        _UIMsgReceive.uiToui(MUp);
                        MUp.msgType = 1536;
                        _UIMsgReceive.uiToui(MUp);
                        break;
                }
                break;
            case GuildType.OpenSkill:
                switch (GuildSteps)
                {
                    // Step 0 points at shortcut button 2; step 1 opens the skill panel and arms
                    // the check.
                    case 0:
                        if (ShortcutBarController.PanelStatus == 0)
                        {
                            MUp.msgType = 1;
                            MUp.msgDirection = 0;
                            _UIMsgReceive.uiToui(MUp);
                        }
                        GuildSteps++;
                        StartAnim(_UIMsgReceive.mShortcutBar.ItemButton[2].transform, "Top", "点击技能", "Round");
                        break;
                    case 1:
                        StartCheckSkillPanel = true;
                        MUp.msgType = 1280;
                        _UIMsgReceive.uiToui(MUp);
                        break;
                    case 2:
                    // Steps 2 to 4 only re-arm; Update performs them.
                    case 3:
                    case 4:
                        StartCheckSkillPanel = true;
                        break;
                    case 5:
                        MUp.msgType = 13063;
                        _UIMsgReceive.uiToui(MUp);
                        break;
                }
                break;
        }
    }
}
