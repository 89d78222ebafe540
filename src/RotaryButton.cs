/*
 * Runs one shortcut slot of a rotary skill and item bar. On rotary slots, a press and release
 * either asks the owning RotaryContrillers to rotate, when the finger moved far enough diagonally,
 * or runs ClickHander. Holding for a second lets the icon be dragged off, and on release the slot
 * is emptied and its old binding is handed to the controller. SetButton binds an ID, type and
 * position, loads the icon and calls CheckActive, which keeps a ring effect in step with the
 * matching skill and with the controller's mButtonRingList. ClickHander picks a target and either
 * calls UseSkill now or, during auto fight, stores the skill in DisplayMap fields.
 */
using UnityEngine;
using System;
using System.Collections;
using AFEngine;

public class RotaryButton : MonoBehaviour
{
    /// <summary>
    /// Icon widget whose material carries the icon and mask textures; Drag moves it under the
    /// finger, and several paths put it back at local zero.
    /// </summary>
    public UITexture Maskbg;
    public RotaryContrillers _RotaryContrillers;
    public int Type;
    /// <summary>
    /// Screen position recorded when the press starts; on release it is compared with the release
    /// position to tell a swipe from a click.
    /// </summary>
    private float touch_x;
    private float touch_y;
    /// <summary>
    /// Minimum travel on each axis for a swipe. Start recomputes it from the screen size and the UI
    /// camera's orthographic size; for example, a width of 1150 with size 1 gives 1150 / 11.5 * (2
    /// - 1) = 100 pixels.
    /// </summary>
    private float restrictionX = 128f;
    private float restrictionY = 128f;
    public int ButtonType;
    public int ButtonID;
    public int ButtonPos;
    public int ButtonIcon;
    /// <summary>
    /// Distinguishes slots bound to the same ID. When SetButton gets flag -1, it picks one more
    /// than the highest flag among ButtonTrans entries with that ID.
    /// </summary>
    public int ButtonFlag;
    private Material mat;
    private string ImageFormat = ".jpg";
    public bool iSpecialButton;
    /// <summary>
    /// Unscaled seconds the current press has been held; reaching 1 switches the press into drag
    /// mode.
    /// </summary>
    private float _time = 0.0f;
    private float radius;
    /// <summary>
    /// Set once a hold passes one second, so the release is handled as dropping the dragged icon
    /// rather than as a click or swipe.
    /// </summary>
    private bool isDesIcon = false;
    /// <summary>
    /// Picks between the rotary layout and the other layout: it gates press handling and the
    /// cooldown display, and chooses icon, mask, ready-effect and ring sizes.
    /// </summary>
    public bool isRotateContriller = true;
    private bool DownMode;
    public GameObject ringEffect;
    /// <summary>
    /// Ring created from ringEffect by CheckActive; it is also registered in the controller's
    /// mButtonRingList, so creation and removal update both together.
    /// </summary>
    private GameObject ActiveRingEffect;
    //CD
    public bool mCDBegin = false;
    public float mCurCDTime;
    public float mCDTime = 10.0f;
    public UISlider mCDMask;
    /// <summary>
    /// True only between an accepted press and its release; a press rejected by the cooldown check
    /// leaves it false, so the matching release is ignored.
    /// </summary>
    public bool Downing;
    public bool ButtonSelecting;
    /// <summary>
    /// Read by SetRotaryButtonIcon to decide whether to start fade_in, and cleared by fade_in when
    /// the scale reaches one.
    /// </summary>
    private bool mFadeIn = false;

    private UIMsgReceive _uiMsgRec;
    void Start()
    {
        // Both swipe thresholds shrink as the UI camera's orthographic size grows toward 2 and
        // reach zero at 2.
        restrictionX = Screen.width / 11.5f * (2 - UICamera.mainCamera.orthographicSize);
        restrictionY = Screen.height / 7f * (2 - UICamera.mainCamera.orthographicSize);
        // Cached here because the item branch of ClickHander plays its use sound through this
        // receiver.
        _uiMsgRec = Global.mUIReceive.GetComponent<UIMsgReceive>();
    }

    void Update()
    {
        // While a press is held outside selection mode, unscaled time is accumulated so pausing or
        // changing time scale does not delay drag mode; once past one second, Drag runs every
        // frame.
        if (DownMode)
        {
            if (!ButtonSelecting)
            {
                _time += Time.unscaledDeltaTime;
                if (_time >= 1.0f)
                {
                    isDesIcon = true;
                    Drag();
                }
            }
        }

        //CD判断
        if (isRotateContriller && mCDBegin)
        {
            // Slider shows the remaining fraction: with mCDTime 10 and 4 seconds elapsed it is (10
            // - 4) / 10 = 0.6. Once it reaches zero or below it is clamped to 0 and the cooldown
            // ends.
            mCurCDTime += Time.unscaledDeltaTime;
            mCDMask.sliderValue = (mCDTime - mCurCDTime) / mCDTime;
            if (mCDMask.sliderValue <= 0)
            {
                mCDMask.sliderValue = 0;
                mCDBegin = false;
            }
        }
    }

    /// <summary>
    /// Called by NGUI on click. In selection mode it offers this slot to the controller.
    /// Separately, whenever ShortcutBarController.PanelStatus is nonzero, it sends a uiToui message
    /// with type 1 and direction 1 to the UI receiver.
    /// </summary>
    public void OnClick()
    { 
        if (ButtonSelecting)
        {
            _RotaryContrillers.ReadyButtonSelect(this);
        }

        if (ShortcutBarController.PanelStatus != 0)
        {
            InterSource.Msgparam param = new InterSource.Msgparam();
            param.msgType = 1;
            param.msgDirection = 1; 
            Global.mUIReceive.SendMessage("uiToui", param);
        }
    }

    /// <summary>
    /// Called by NGUI on press and release. Presses on non-rotary slots or during cooldown are
    /// dropped; a press with more than one touch sets Downing but does not reset the start point or
    /// the hold timer.
    /// </summary>
    void OnPress(bool isDown)
    {
        if (isDown)
        {
            if (!isRotateContriller)
                return;

            if (mCDBegin)
            {
                Global.Alert("技能冷却中");
                return;
            }
            Downing = true;
            // Uses the first touch, or the origin when there is no touch.
            Vector3 touchPosition = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Vector3.zero;
            if (Input.touchCount <= 1)
            {
                touch_x = touchPosition.x;
                touch_y = touchPosition.y;

                DownMode = true;
                _time = 0;
            }
        }
        else
        {
            if (!isRotateContriller || !Downing)
                return;
            Downing = false;
            // When no touch is reported at release, the recorded press position is reused, so the
            // movement is zero and the release falls through to ClickHander.
            Vector3 touchPosition_up = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : new Vector3(touch_x, touch_y, 0);
            DownMode = false;
            if (isDesIcon)
            {

                // ID, type, position and world position are copied first, because SetButton below
                // clears the fields before checkTrans needs the old binding; saveSet then stores
                // the new layout.
                int idBak = ButtonID;
                int typeBak = ButtonType;
                int posBak = ButtonPos;
                Vector3 srcPos = Maskbg.transform.position;
                SetButton(0, 0, 0, 0, -1, false);
                _RotaryContrillers.checkTrans(srcPos, idBak, typeBak, posBak);
                _RotaryContrillers.saveSet();
                Maskbg.transform.localPosition = Vector3.zero;
                isDesIcon = false;
            }
            else
            {
                // Swipe direction depends on JoyDir. In the Left layout, down-left rotates "Down"
                // and up-right rotates "Up"; otherwise up-left is "Down" and down-right is "Up".
                // Both axes must exceed their thresholds and fewer than two touches must be
                // present: with thresholds of 100, a press at (500,500) and a release at (380,390)
                // rotates "Down" in the Left layout.
                if (RotaryContrillers.JoyDir == RotaryContrillers.Dir.Left)
                {
                    if (touchPosition_up.x < touch_x - restrictionX && touchPosition_up.y < touch_y - restrictionY && Input.touchCount < 2)
                    {
                        if (isRotateContriller)
                            _RotaryContrillers.rotary("Down");
                    }
                    else if (touchPosition_up.x > touch_x + restrictionX && touchPosition_up.y > touch_y + restrictionY && Input.touchCount < 2)
                    {
                        if (isRotateContriller)
                            _RotaryContrillers.rotary("Up");
                    }
                    else
                    {
                        // Any release that is not a full diagonal swipe counts as a click.
                        ClickHander();
                    }
                }
                else
                {
                    if (touchPosition_up.x < touch_x - restrictionX && touchPosition_up.y > touch_y + restrictionY && Input.touchCount < 2)
                    {
                        if (isRotateContriller)
                            _RotaryContrillers.rotary("Down");
                    }
                    else if (touchPosition_up.x > touch_x + restrictionX && touchPosition_up.y < touch_y - restrictionY && Input.touchCount < 2)
                    {
                        if (isRotateContriller)
                            _RotaryContrillers.rotary("Up");
                    }
                    else
                    {
                        ClickHander();
                    }
                }
                isDesIcon = false;
                _time = 0;
                // After a click or swipe, CheckActive runs again half a second later so the ring
                // can follow a change in the skill's state.
                StartCoroutine(WaitCheckActive());
            }
        }
    }

    /// <summary>
    /// 没冷却时判断符合技能释放条件则去释放技能
    /// </summary>
    public void ClickHander()
    {
        // Skill slots do nothing while the attack target's object type is 507 or while collecting,
        // and no slot acts in selection mode.
        if (DisplayMap.mTarget.AttackTarget != null)
        {
            if (DisplayMap.mTarget.AttackTarget.mObjectType == 507 && ButtonType == 1283)
            {
                return;
            }
        }

        if(DisplayMap.mIsCollecting && ButtonType == 1283)
        {
            return;
        }

        if (ButtonSelecting)
            return;
        XmlDataParse.PointerStatus = false;

        //释放技能魔法数量不正确
        if (ButtonType == 1283 && ButtonID != 800 && Global.mInterClient.mSkillDesp.ContainsKey(ButtonID) && Global.mInterClient.mMainCharacter.mSkills.ContainsKey(ButtonID))
        {
            // Mana cost is spell_def + spell * (level + 1) / 4: with spell_def 10, spell 8 and
            // level 2 that is 10 + 24 / 4 = 16, so 15 mana is refused. IDs 103 and 104 skip this
            // check, and it applies only when the skill appears in both tables.
            InterMsg.InterSkillDef skill_def = (InterMsg.InterSkillDef)Global.mInterClient.mSkillDesp[ButtonID];
            InterMsg.InterSkill skill = (InterMsg.InterSkill)Global.mInterClient.mMainCharacter.mSkills[ButtonID];
            if (ButtonID != 103 && ButtonID != 104 && Global.mInterClient.mMainCharacter.mMp < skill_def.spell_def + skill_def.spell * (skill.mLevel + 1) / 4)
            {
                Global.Alert("您的魔法值不足。");
                isDesIcon = false;
                _time = 0;
                return;
            }
        }

        // Every skill use first stops any running loading display and clears BeginPickUp, which
        // cancels a pickup in progress.
        if (ButtonType == 1283)
        {
            //拾取道具取消
            if (DisplayMap.mPlantLoading != null && DisplayMap.mPlantLoading.mShowLoading)
            {
                DisplayMap.mPlantLoading.StopLoading();
            }
            XmlDataParse.BeginPickUp = false;
            int mx;
            int my;
            UInt32 id;
            if (ButtonID == 800)//拾取道具技能
            {
                // Counts items in bag positions under the item lock; only when the bag has a free
                // slot does it stop moving, drop the attack target and last-found target, and
                // start pickup.
                int iCount = 0;
                lock (Global.mInterClient.mMainCharacter.mItems)
                {
                    foreach (InterMsg.InterItem item in Global.mInterClient.mMainCharacter.mItems.Values)
                    {
                        if (InterMsg.InterItemDef.IsPosInBag(item.mPosition))
                        {
                            iCount++;
                        }
                    }
                }
                if(iCount < InterMsg.InterItemDef.BagSize())
                {
                    DisplayMap.mTarget.StopMove();
                    DisplayMap.mTarget.AttackTarget = null;

                    DisplayMap.mLastFindTargetID = 0;
                    DisplayMap.mLastFindTargetName = string.Empty;

                    XmlDataParse.BeginPickUp = true;

                    DisplayMap.mIsPickUpItem = 0;
                }
                else
                {
                    Global.Alert("包裹已满，不能拾取");
                }

            }
            else
            {
                // With an attack target, 105 and 503 aim at it; 105 sends skill 106 immediately
                // before itself.
                if ((ButtonID == 105 || ButtonID == 503) && DisplayMap.mTarget.AttackTarget != null)//近战物理攻击或远程物理攻击
                {
                    mx = DisplayMap.mTarget.AttackTarget.mLogicPositionX;
                    my = DisplayMap.mTarget.AttackTarget.mLogicPositionY;
                    id = DisplayMap.mTarget.AttackTarget.mParam;
                    // Pattern repeated below: during auto fight the skill is only stored in
                    // mOneSkill with mSkillState, here 1 for the attack target and 2 for the
                    // player's own position. Otherwise AttackModePrompt is called and then
                    // UseSkill is sent right away.
                    if (DisplayMap.mStartAutoFight)
                    {
                        DisplayMap.mOneSkill = ButtonID;
                        DisplayMap.mSkillState = 1;
                    }
                    else
                    {
                        _RotaryContrillers._LeftTopController.AttackModePrompt(ButtonID);//防止连续点击
                        if (ButtonID == 105)
                        {
                            Global.mInterClient.UseSkill(106, mx, my, id, 0);
                            Global.mInterClient.UseSkill(ButtonID, mx, my, id, 0);
                        }
                        else
                        {
                            Global.mInterClient.UseSkill(ButtonID, mx, my, id, 0);
                        }
                    }
                }
                else if (ButtonID == 505 || ButtonID == 412 || ButtonID == 411 || ButtonID == 406 || ButtonID == 402 || ButtonID == 101 || ButtonID == 105 || ButtonID == 506 || ButtonID == 501 || ButtonID == 503)
                {
                    //药剂师技能区分敌友ID
                    if (ButtonID == 501)
                    {
                        // 501 aims at the attack target only when it is of object type 501; any
                        // other target, or none, makes it aim at the player's own position. IDs
                        // 105 and 503 reach this list only when there is no attack target.
                        if (DisplayMap.mTarget.AttackTarget != null)
                        {
                            DisplayObjectPlayer target = (DisplayObjectPlayer)DisplayMap.mTarget.AttackTarget;
                            if (target != null && target.mObjectType == 501)
                            {
                                mx = DisplayMap.mTarget.AttackTarget.mLogicPositionX;
                                my = DisplayMap.mTarget.AttackTarget.mLogicPositionY;
                                id = DisplayMap.mTarget.AttackTarget.mParam;
                                if (DisplayMap.mStartAutoFight)
                                {
                                    DisplayMap.mOneSkill = ButtonID;
                                    DisplayMap.mSkillState = 1;
                                }
                                else
                                {
                                    _RotaryContrillers._LeftTopController.AttackModePrompt(ButtonID);
                                    Global.mInterClient.UseSkill(ButtonID, mx, my, id, 0);
                                }
                            }
                            else
                            {
                                mx = DisplayMap.mTarget.mLogicPositionX;
                                my = DisplayMap.mTarget.mLogicPositionY;
                                id = DisplayMap.mTarget.mParam;
                                if (DisplayMap.mStartAutoFight)
                                {
                                    DisplayMap.mOneSkill = ButtonID;
                                    DisplayMap.mSkillState = 2;
                                }
                                else
                                {
                                    _RotaryContrillers._LeftTopController.AttackModePrompt(ButtonID);
                                    Global.mInterClient.UseSkill(ButtonID, mx, my, id, 0);
                                }
                            }
                        }
                        else
                        {
                            mx = DisplayMap.mTarget.mLogicPositionX;
                            my = DisplayMap.mTarget.mLogicPositionY;
                            id = DisplayMap.mTarget.mParam;
                            if (DisplayMap.mStartAutoFight)
                            {
                                DisplayMap.mOneSkill = ButtonID;
                                DisplayMap.mSkillState = 2;
                            }
                            else
                            {
                                _RotaryContrillers._LeftTopController.AttackModePrompt(ButtonID);
                                Global.mInterClient.UseSkill(ButtonID, mx, my, id, 0);
                            }
                        }
                    }
                    else
                    {
                        // The remaining listed IDs always aim at the player's own position.
                        mx = DisplayMap.mTarget.mLogicPositionX;
                        my = DisplayMap.mTarget.mLogicPositionY;
                        id = DisplayMap.mTarget.mParam;
                        if (DisplayMap.mStartAutoFight)
                        {
                            DisplayMap.mOneSkill = ButtonID;
                            DisplayMap.mSkillState = 2;
                        }
                        else
                        {
                            _RotaryContrillers._LeftTopController.AttackModePrompt(ButtonID);//防止连续点击
                            Global.mInterClient.UseSkill(ButtonID, mx, my, id, 0);
                        }
                    }
                }
                //药剂师自身技能特殊处理
                else if (Global.mInterClient.mMainCharacter != null && Global.mInterClient.mMainCharacter.mJob == 100 && ButtonID != 100)
                {
                    // Reached only by IDs outside the lists above, when the character's job is 100
                    // and the ID is not 100. 103 and 104 aim at self; the others aim at the attack
                    // target if there is one, else at self.
                    if (ButtonID == 104 || ButtonID == 103)
                    {
                        mx = DisplayMap.mTarget.mLogicPositionX;
                        my = DisplayMap.mTarget.mLogicPositionY;
                        id = DisplayMap.mTarget.mParam;
                        if (DisplayMap.mStartAutoFight)
                        {
                            DisplayMap.mOneSkill = ButtonID;
                            DisplayMap.mSkillState = 2;
                        }
                        else
                        {
                            _RotaryContrillers._LeftTopController.AttackModePrompt(ButtonID);
                            Global.mInterClient.UseSkill(ButtonID, mx, my, id, 0);
                        }
                    }
                    else
                    {
                        if (DisplayMap.mTarget.AttackTarget != null)
                        {
                            mx = DisplayMap.mTarget.AttackTarget.mLogicPositionX;
                            my = DisplayMap.mTarget.AttackTarget.mLogicPositionY;
                            id = DisplayMap.mTarget.AttackTarget.mParam;
                            if (DisplayMap.mStartAutoFight)
                            {
                                DisplayMap.mOneSkill = ButtonID;
                                DisplayMap.mSkillState = 1;
                            }
                            else
                            {
                                _RotaryContrillers._LeftTopController.AttackModePrompt(ButtonID);
                                Global.mInterClient.UseSkill(ButtonID, mx, my, id, 0);
                            }
                        }
                        else
                        {
                            mx = DisplayMap.mTarget.mLogicPositionX;
                            my = DisplayMap.mTarget.mLogicPositionY;
                            id = DisplayMap.mTarget.mParam;
                            if (DisplayMap.mStartAutoFight)
                            {
                                DisplayMap.mOneSkill = ButtonID;
                                DisplayMap.mSkillState = 2;
                            }
                            else
                            {
                                _RotaryContrillers._LeftTopController.AttackModePrompt(ButtonID);
                                Global.mInterClient.UseSkill(ButtonID, mx, my, id, 0);
                            }
                        }
                    }
                }
                else if (DisplayMap.mTarget.AttackTarget != null && ButtonID != 507 && ButtonID != 508 && ButtonID != 509 && ButtonID != 512)// skill need target
                {
                    // 409 always aims at the attack target; CheckMapSet only changes the
                    // auto-fight state, 1 when it passes and 0 when it fails.
                    if (ButtonID == 409)
                    {
                        mx = DisplayMap.mTarget.AttackTarget.mLogicPositionX;
                        my = DisplayMap.mTarget.AttackTarget.mLogicPositionY;
                        id = DisplayMap.mTarget.AttackTarget.mParam;
                        if (CheckMapSet())
                        {
                            if (DisplayMap.mStartAutoFight)
                            {
                                DisplayMap.mOneSkill = ButtonID;
                                DisplayMap.mSkillState = 1;
                            }
                            else
                            {
                                _RotaryContrillers._LeftTopController.AttackModePrompt(ButtonID);
                                Global.mInterClient.UseSkill(ButtonID, mx, my, id, 0);
                            }
                        }
                        else
                        {
                            if (DisplayMap.mStartAutoFight)
                            {
                                DisplayMap.mOneSkill = ButtonID;
                                DisplayMap.mSkillState = 0;
                            }
                            else
                            {
                                _RotaryContrillers._LeftTopController.AttackModePrompt(ButtonID);
                                Global.mInterClient.UseSkill(ButtonID, mx, my, id, 0);
                            }
                        }
                    }
                    else
                    {
                        // Other targeted skills go through autoAttack on the current target
                        // instead of sending UseSkill here.
                        DisplayMap.mOneSkill = ButtonID;
                        DisplayMap.mOneAttack = true;
             
                        DisplayMap.mTarget.autoAttack(ButtonID, false);
                    }
                }
                else if (!AllTarget())
                {
                    // A skill that is not all-target and has no attack target selects the nearest
                    // target and starts a search. When none exists, it is cast at the player's own
                    // position.
                    if (DisplayMap.mTarget != null)
                    {
                        DisplayObjectPlayer NearTarget = DisplayMap.mTarget.FindNearestTarget();

                        if (NearTarget != null)
                        {
                            DisplayMap.mTarget.AttackTarget = DisplayMap.mLayerMid.find_object(NearTarget.mParam);
                            DisplayMap.mOneSkill = ButtonID;
                            DisplayMap.mOneAttack = true;
                            DisplayMap.mStartFindTarget = true;
                        }
                        else
                        {
                            mx = DisplayMap.mTarget.mLogicPositionX;
                            my = DisplayMap.mTarget.mLogicPositionY;
                            id = DisplayMap.mTarget.mParam;
                            DisplayMap.mOneAttack = true;
                            if (DisplayMap.mStartAutoFight)
                            {
                                DisplayMap.mOneSkill = ButtonID;
                                DisplayMap.mSkillState = 2;
                            }
                            else
                            {
                                _RotaryContrillers._LeftTopController.AttackModePrompt(ButtonID);//防止连续点击
                                Global.mInterClient.UseSkill(ButtonID, mx, my, id, 0);
                            }
                        }

                    }
                }
                else
                {
                    // All-target skills are not cast here. The shared ready effect moves onto this
                    // slot and ReadyButtonID records the skill; 408 gets here only when there is
                    // no attack target. The effect is sized 89 or 101 for rotary slots and 167
                    // otherwise.
                    RotaryContrillers.isAllTargetReady = true;
                    _RotaryContrillers.ReadyEffect.transform.parent = gameObject.transform;
                    _RotaryContrillers.ReadyButtonID = ButtonID;


                    if (isRotateContriller)
                    {
                        if (iSpecialButton)
                        {
                            _RotaryContrillers.ReadyEffectSprite.width = 89;
                            _RotaryContrillers.ReadyEffectSprite.height = 89;
                        }
                        else
                        {
                            _RotaryContrillers.ReadyEffectSprite.width = 101;
                            _RotaryContrillers.ReadyEffectSprite.height = 101;
                        }
                    }
                    else
                    {
                        _RotaryContrillers.ReadyEffectSprite.width = 167;
                        _RotaryContrillers.ReadyEffectSprite.height = 167;
                    }

                    _RotaryContrillers.ReadyEffect.transform.localPosition = new Vector3(0, 0, -2f);
                    _RotaryContrillers.ReadyEffect.transform.localScale = Vector3.one;
                    _RotaryContrillers.ReadyEffect.SetActive(true);
                }
            }
        }
        //物品操作在这
        else if (ButtonType == 1027)
        {
            // Under the item lock, it first looks for the exact bag position and type ID saved in
            // the slot, then for any position from 0 to 99 holding that type ID, in which case
            // ButtonPos is updated. Listed subtypes play sound 1003 before use.
            lock (Global.mInterClient.mMainCharacter.mItems)
            {
                foreach (InterMsg.InterItem item in Global.mInterClient.mMainCharacter.mItems.Values)
                {
                    if (item.mPosition >= 0 && item.mPosition < 100 && item.mPosition == ButtonPos && item.mTypeID == ButtonID)
                    {
                        if (item.mSubType == 1 ||
                            item.mSubType == 2 ||
                            item.mSubType == 4 ||
                            item.mSubType == 5 ||
                            item.mSubType == 7 ||
                            item.mSubType == 8)
                        {
                            _uiMsgRec._UseItemSound.PlaySound(1003);
                        }
                        Global.mInterClient.BagUseItem(ButtonPos, ButtonID, 1);
                        return;
                    }
                }
                foreach (InterMsg.InterItem item in Global.mInterClient.mMainCharacter.mItems.Values)
                {
                    if (item.mPosition >= 0 && item.mPosition < 100 && item.mTypeID == ButtonID)
                    {
                        ButtonPos = item.mPosition;
                        if (item.mSubType == 1 ||
                            item.mSubType == 2 ||
                            item.mSubType == 4 ||
                            item.mSubType == 5 ||
                            item.mSubType == 7 ||
                            item.mSubType == 8)
                        {
                            _uiMsgRec._UseItemSound.PlaySound(1003);
                        }
                        Global.mInterClient.BagUseItem(ButtonPos, ButtonID, 1);
                        return;
                    }
                }
                // No matching item remains, so the slot is emptied and the layout saved.
                SetButton(0, 0, 0, 0, -1, false);
                _RotaryContrillers.saveSet();
                Maskbg.transform.localPosition = Vector3.zero;
            }
        }
    }

    //目标判断
    bool CheckMapSet()
    {
        // Passes when the client or map is missing, or when the controller's MapData has the
        // current map name.
        if (Global.mInterClient == null || Global.mInterClient.mMap == null)
            return true;

        if (_RotaryContrillers.MapData.ContainsKey(Global.mInterClient.mMap.mName))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Waits 0.3 seconds before sending the skill, then turns auto fight back on if mAutoFightState
    /// is nonzero.
    /// </summary>
    IEnumerator SkillWait(int _SkillID, int paramX, int paramY, UInt32 paramID, int auto)
    {
        yield return new WaitForSeconds(0.3f);
        Global.mInterClient.UseSkill(_SkillID, paramX, paramY, paramID, auto);
        if (DisplayMap.mAutoFightState != 0)
        {
            DisplayMap.mStartAutoFight = true;
        }
    }

    /// <summary>
    /// The five IDs that ClickHander treats as all-target skills and routes to ready mode instead
    /// of casting.
    /// </summary>
    public bool AllTarget()
    {
        switch (ButtonID)
        {
            case 507:
            case 508:
            case 509:
            case 512:
            case 408:
                return true;
            default:
                return false;
        }
    }

    //设置快捷键
    public void SetButton(int _id, int type, int pos, int IconID, int flag = -1, bool fadeIn = false)
    {


        // Set before the icon loads because SetRotaryButtonIcon reads it. The material is created
        // once from the controller's shader and then reused.
        mFadeIn = fadeIn;
        if (mat == null)
        {
            mat = new Material(_RotaryContrillers.button_shader);
        }
        // Compared with the old ButtonID before it is overwritten: if this slot held the armed
        // all-target skill, ready mode is cancelled.
        if (_RotaryContrillers.ReadyButtonID == ButtonID)
        {
            RotaryContrillers.isAllTargetReady = false;
            _RotaryContrillers.ReadyEffect.SetActive(false);
        }
        // An ID, type and position of all zeros marks an empty slot, which only hides the icon;
        // otherwise the icon loads from the new arguments before the fields change.
        if (_id == 0 && type == 0 && pos == 0)
        {
            Maskbg.gameObject.SetActive(false);
        }
        else
        {
            SetRotaryButtonIcon(type, _id, IconID);
            if (isRotateContriller)
            {
                Maskbg.width = 104;
                Maskbg.height = 104;
                if (iSpecialButton)
                {
                    Maskbg.transform.localScale = new Vector3(78f, 78f, 0f);
                }
            }
            else
            {
                Maskbg.width = 135;
                Maskbg.height = 135;
            }
        }
        // Rebinding clears any cooldown display and re-enables the collider.
        mCDMask.sliderValue = 0;
        mCDBegin = false;
        GetComponent<Collider>().enabled = true;

        Maskbg.transform.localPosition = Vector3.zero;
        ButtonType = type;
        ButtonID = _id;
        ButtonPos = pos;
        ButtonIcon = IconID;
        // For example, if ButtonTrans holds two slots with ID 402 and flags 0 and 2, the new flag
        // becomes 3. An empty slot keeps -1.
        if (flag == -1 && _id != 0)
        {
            flag = 0;
            for (int i = 0; i < _RotaryContrillers.ButtonTrans.Count; i++)
            {
                if (_RotaryContrillers.ButtonTrans[i].ButtonID == _id)
                {
                    if (flag <= _RotaryContrillers.ButtonTrans[i].ButtonFlag)
                    {
                        flag = _RotaryContrillers.ButtonTrans[i].ButtonFlag +1;
                    }
                }
            }
        }
        ButtonFlag = flag;
        CheckActive();

        // Binding 103 or 104 whose skill has mParam1 0 casts it on the player's own position at
        // once, or queues it with state 2 when auto fight runs without mIsCrossAuto.
        if (ButtonID == 103 || ButtonID == 104)
        {
            if (DisplayMap.mTarget != null)
            {
                lock (Global.mInterClient.mMainCharacter.mSkills)
                {
                    if (Global.mInterClient.mMainCharacter.mSkills.ContainsKey(ButtonID))
                    {
                        InterMsg.InterSkill skill = (InterMsg.InterSkill)Global.mInterClient.mMainCharacter.mSkills[ButtonID];
                        if (skill != null && skill.mParam1 == 0)
                        {
                            int mx = DisplayMap.mTarget.mLogicPositionX;
                            int my = DisplayMap.mTarget.mLogicPositionY;
                            UInt32 id = DisplayMap.mTarget.mParam;
                            if (DisplayMap.mStartAutoFight && !DisplayMap.mIsCrossAuto)
                            {
                                DisplayMap.mOneAttack = true;
                                DisplayMap.mOneSkill = ButtonID;
                                DisplayMap.mSkillState = 2;
                            }
                            else
                            {
                                Global.mInterClient.UseSkill(ButtonID, mx, my, id, 0);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Grows the icon from zero by 0.08 per frame; after 13 frames the scale passes 1 (13 * 0.08 =
    /// 1.04) and snaps to exactly one.
    /// </summary>
    IEnumerator fade_in()
    {
        Maskbg.transform.localScale = Vector3.zero;
        bool fade = true;
        Vector3 v3 = new Vector3(0.08f, 0.08f, 0.08f);
        while (fade)
        {
            Maskbg.transform.localScale += v3;
            if (Maskbg.transform.localScale.x >= 1f)
            {
                Maskbg.transform.localScale = Vector3.one;
                fade = false;
                mFadeIn = false;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Only types 1283 and 1027 load an icon. When loading yields no data, it returns early and
    /// leaves the previous material in place.
    /// </summary>
    public void SetRotaryButtonIcon(int type, int _id, int IconID)
    {
        Texture2D tex;
        string path = string.Empty;
        switch (type)
        {
            case 1283:
                path = "data/s/skill" + _id + ImageFormat;

                byte[] iconData = Global.netload.LoadData(path, 3330);
                if (iconData != null)
                {
                    tex = Global.byte2texture(iconData);
                }
                else
                {
                    return;
                }
                if (tex != null)
                {
                    mat.SetTexture("_MainTex", tex);
                    if (isRotateContriller)
                    {
                        mat.SetTexture("_Mask", _RotaryContrillers.MinMask);
                    }
                    else
                    {
                        mat.SetTexture("_Mask", _RotaryContrillers.MaxMask);
                    }
                    Maskbg.material = mat;
                    Maskbg.gameObject.SetActive(true);
                    if (mFadeIn)
                    {
                        // Stopping by name first keeps overlapping rebinds from running two growth
                        // loops together.
                        StopCoroutine("fade_in");
                        StartCoroutine("fade_in");
                    }
                }
                break;
            case 1027:
                path = "data/i/" + ToolsID2String.tran(IconID) + ".png";
                iconData = Global.netload.LoadData(path, 3330);

                if (iconData != null)
                {
                    tex = Global.byte2texture(iconData);
                }
                else
                    return;
                if (tex != null)
                {
                    mat.SetTexture("_MainTex", tex);
                    if (isRotateContriller)
                    {
                        mat.SetTexture("_Mask", _RotaryContrillers.MinMask);
                    }
                    else
                    {
                        mat.SetTexture("_Mask", _RotaryContrillers.MaxMask);
                    }
                    Maskbg.material = mat;
                    // Item icons are deactivated and reactivated here and never get the fade_in
                    // animation.
                    Maskbg.gameObject.SetActive(false);
                    Maskbg.gameObject.SetActive(true);
                }
                break;
        }
    }

    void Drag()
    {
        // Projects touch 0 through the current UI camera and places the icon at the ray origin,
        // with depth fixed at -1.
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.GetTouch(0).pos);

        Vector3 v = ray.origin;
        v.z = -1f;
        Maskbg.gameObject.transform.position = v;
    }

    IEnumerator WaitCheckActive()
    {
        yield return new WaitForSeconds(0.5f);
        CheckActive();
    }

    /// <summary>
    /// Finds the skill whose type ID equals ButtonID. mParam1 0 removes the ring; any other value
    /// creates one if none exists, scaled by layout.
    /// </summary>
    public void CheckActive()
    {
        lock (Global.mInterClient.mMainCharacter.mSkills)
        {
            foreach (InterMsg.InterSkill skill in Global.mInterClient.mMainCharacter.mSkills.Values)
            {
                if (skill.mTypeID == ButtonID)
                {

                    if (skill.mParam1 == 0)
                    {
                        if (ActiveRingEffect != null)
                        {
                            _RotaryContrillers.mButtonRingList.Remove(ActiveRingEffect.GetComponent<RotaryButtonRing>());
                            Destroy(ActiveRingEffect);
                        }
                    }
                    else
                    {
                        if (ActiveRingEffect == null)
                        {
                            ActiveRingEffect = Instantiate(ringEffect) as GameObject;
                            ActiveRingEffect.transform.parent = gameObject.transform;
                            _RotaryContrillers.mButtonRingList.Add(ActiveRingEffect.GetComponent<RotaryButtonRing>());
                            if (isRotateContriller)
                            {
                                if (iSpecialButton)
                                {
                                    ActiveRingEffect.transform.localScale = new Vector3(18.5f, 18.5f, 18.5f);
                                }
                                else
                                {
                                    ActiveRingEffect.transform.localScale = new Vector3(22, 22, 22);
                                }

                                ActiveRingEffect.transform.localPosition = new Vector3(0f, 0f, -10f);
                            }
                            else
                            {
                                ActiveRingEffect.transform.localScale = new Vector3(34.5f, 34.5f, 34.5f);
                                ActiveRingEffect.transform.localPosition = new Vector3(0f, 0f, -30f);
                            }
                        }
                    }
                    // Returning here skips the removal below, which runs only when no skill
                    // matches this slot, as for item slots.
                    return;
                }
            }
            //技能取消
            if (ActiveRingEffect != null)
            {
                _RotaryContrillers.mButtonRingList.Remove(ActiveRingEffect.GetComponent<RotaryButtonRing>());
                Destroy(ActiveRingEffect);
            }
        }
    }
}
