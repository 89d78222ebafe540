/*
 * Settings panel for HookController: it copies the controller's thresholds into editable labels,
 * shows a tick mark for each option, and writes both back on save. The controller is looked up on
 * the object named Game whenever it is unassigned. Tick state lives in mSelectedSpriteList,
 * indexed in step with the controller's mHookSelectedList. SeletedController keeps the equipment
 * group (indices 15–20) and index 1 consistent when a box is toggled, and HandLabelNum clamps
 * typed numbers.
 */
using System.Collections.Generic;
using UnityEngine;

public class HookPanel : MonoBehaviour {
    public HookController _hookController;

    //普通修炼
    public UILabel mNormalAutoHPLabel;
    public UILabel mNormalAutoMPLabel;
    public UILabel mNormalAutoHPTimeLabel;
    public UILabel mNormalAutoMPTimeLabel;

    //特别修炼
    public UILabel mSpecialAutoHPLabel;
    public UILabel mSpecialAutoMPLabel;
    public UILabel mSpecialAutoHPTimeLabel;
    public UILabel mSpecialAutoMPTimeLabel;

    //吃药
    public UILabel mRandomProHPLabel;
    public UILabel mRandomProHPTimeLabel;
    public UILabel mEscapeHPLabel;
    public UILabel mEscapeHPTimeLabel;

    //技能
    public GameObject mSkill_AutoFire;
    public GameObject mSkill_AutoShield;
    public GameObject mSkill_AutoZhaoHuan;

    public int mRandomProHPLowTime = 2000;
    public int mRandomProHPHighTick;
    public int mEscapeHPLowTime = 2000;
    public int mEscapeProHPHighTick;

    /// <summary>
    /// Tick-mark objects, where active means ticked; this list needs at least as many entries as
    /// the controller's list, and at least 21 for SeletedController.
    /// </summary>
    public List<GameObject> mSelectedSpriteList = new List<GameObject>();

    void Start()
    {
        if (_hookController == null)
        {
            _hookController = GameObject.Find("Game").GetComponent<HookController>();
        }

        // Ticks are set twice: GetSettingData reads PlayerPrefs, then SetSelected overrides them
        // from the controller's list for every index that list holds.
        GetSettingData();
        SetSelected();

        // Only the toggle matching the character's job code is activated.
        if (Global.mInterClient.mMainCharacter.mJob == 100)
        {
            mSkill_AutoFire.SetActive(true);
        }
        else if (Global.mInterClient.mMainCharacter.mJob == 101)
        {
            mSkill_AutoShield.SetActive(true);
        }
        else if (Global.mInterClient.mMainCharacter.mJob == 102)
        {
            mSkill_AutoZhaoHuan.SetActive(true);
        }
    }

    public void CloseHook()
    {
        if (_hookController == null)
        {
            _hookController = GameObject.Find("Game").GetComponent<HookController>();
        }
        _hookController.CloseHookUI();
    }

    public void SetSelected()
    {
        if (_hookController == null)
        {
            _hookController = GameObject.Find("Game").GetComponent<HookController>();
        }
        // Indexes the sprite list by the controller's count, so a shorter sprite list throws.
        for (int i = 0; i < _hookController.mHookSelectedList.Count; i++)
        {
            if (_hookController.mHookSelectedList[i] == 0)
            {
                mSelectedSpriteList[i].SetActive(false);
            }
            else
            {
                mSelectedSpriteList[i].SetActive(true);
            }
        }
    }

    public void GetSettingData()
    {
        if (_hookController == null)
        {
            _hookController = GameObject.Find("Game").GetComponent<HookController>();
        }
        //普通修炼
        mNormalAutoHPLabel.text = _hookController.mNormalAutoHPHighBP.ToString();
        mNormalAutoHPTimeLabel.text = _hookController.mNormalAutoHPHighGP.ToString();

        mNormalAutoMPLabel.text = _hookController.mNormalAutoMPHighBP.ToString();
        mNormalAutoMPTimeLabel.text = _hookController.mNormalAutoMPHighGP.ToString();

        //特别修炼
        mSpecialAutoHPLabel.text = _hookController.mSpecialAutoHPLowBP.ToString();
        mSpecialAutoHPTimeLabel.text = _hookController.mSpecialAutoHPLowGP.ToString();

        mSpecialAutoMPLabel.text = _hookController.mSpecialAutoMPLowBP.ToString();
        mSpecialAutoMPTimeLabel.text = _hookController.mSpecialAutoMPLowGP.ToString();

        //吃药
        mRandomProHPLabel.text = _hookController.mRandomLowHPBP.ToString();
        mRandomProHPTimeLabel.text = _hookController.mRandomProHPLowTime.ToString();

        mEscapeHPLabel.text = _hookController.mEscapeLowHPBP.ToString();
        mEscapeHPTimeLabel.text = _hookController.mEscapeHPLowTime.ToString();

        //勾选
        for (int i = 0; i < mSelectedSpriteList.Count; i++)
        {
            string key = "hook" + i.ToString();
            // GetInt returns 0 for a missing key, so options never saved start unticked.
            if (PlayerPrefs.GetInt(key) == 0)//未打勾
            {
                mSelectedSpriteList[i].SetActive(false);
            }
            else
            {
                mSelectedSpriteList[i].SetActive(true);
            }
        }
    }

    public void BackSetting()
    {
        // Reloads the controller's stored settings, then reapplies ticks from its list.
        if (_hookController!=null)
        {
            _hookController.GetSettingData();
        }
        SetSelected();
    }

    public void SaveSetting()
    {
        if (_hookController == null)
        {
            _hookController = GameObject.Find("Game").GetComponent<HookController>();
        }
        //保存勾选
        for (int i = 0; i < mSelectedSpriteList.Count; i++)
        {
            // Writes by sprite index, so the controller's list must be at least as long; the label
            // texts are then passed to the controller as strings.
            if (mSelectedSpriteList[i].activeSelf)
            {
                _hookController.mHookSelectedList[i] = 1;
            }
            else
            {
                _hookController.mHookSelectedList[i] = 0;
            }
        }


        //保存设置
        _hookController.SaveSetting(
            mNormalAutoHPLabel.text, mNormalAutoHPTimeLabel.text,
        mNormalAutoMPLabel.text, mNormalAutoMPTimeLabel.text,
        mSpecialAutoHPLabel.text, mSpecialAutoHPTimeLabel.text,
        mSpecialAutoMPLabel.text, mSpecialAutoMPTimeLabel.text,
        mRandomProHPLabel.text, mRandomProHPTimeLabel.text,
        mEscapeHPLabel.text, mEscapeHPTimeLabel.text
        );
    }

    public void SeletedController(GameObject sender)
    {
        // The sender must have a child named Select, or select is null and the next line throws.
        Transform select = sender.transform.FindChild("Select");
        if (select.gameObject.activeSelf)
        {
            select.gameObject.SetActive(false);
            // The equipment master box also unticks its six sub-options at indices 15–20.
            if (sender.name == "1_Equip")
            {
                mSelectedSpriteList[15].SetActive(false);
                mSelectedSpriteList[16].SetActive(false);
                mSelectedSpriteList[17].SetActive(false);
                mSelectedSpriteList[18].SetActive(false);
                mSelectedSpriteList[19].SetActive(false);
                mSelectedSpriteList[20].SetActive(false);
            }


            // Index 1 is cleared once none of 15–20 remains ticked, e.g. after unticking the last
            // of them or the master box.
            if (!mSelectedSpriteList[15].activeSelf && !mSelectedSpriteList[16].activeSelf && !mSelectedSpriteList[17].activeSelf && !mSelectedSpriteList[18].activeSelf && !mSelectedSpriteList[19].activeSelf && !mSelectedSpriteList[20].activeSelf)
            {
                mSelectedSpriteList[1].SetActive(false);
            }
        }
        else
        {
            select.gameObject.SetActive(true);
            if (sender.name == "1_Equip")
            {
                mSelectedSpriteList[15].SetActive(true);
                mSelectedSpriteList[16].SetActive(true);
                mSelectedSpriteList[17].SetActive(true);
                mSelectedSpriteList[18].SetActive(true);
                mSelectedSpriteList[19].SetActive(true);
                mSelectedSpriteList[20].SetActive(true);
            }

            // Ticking any box whose name contains PickUp also ticks index 1.
            if (sender.name.Contains("PickUp"))
            {
                mSelectedSpriteList[1].SetActive(true);
            }
        }
    }

    public void HandLabelNum(UIInput input)
    {
        int lInt = 0;
        // TryParse leaves 0 on failure, so "abc" becomes "0" and "150" becomes "99", while a
        // negative such as "-5" passes through.
        int.TryParse(input.value, out lInt);
        input.value = lInt >= 100 ? "99" : lInt.ToString();
    }

    public void OtherClick()
    {
        InterSource.Msgparam msgParam = new InterSource.Msgparam();
        // Forwards a UI message of type 12288 carrying this panel to the UI receiver.
        msgParam.msgType = 12288;
        msgParam.param = this.gameObject;
        Global.mUIReceive.SendMessage("uiToui", msgParam);
    }

    public void PlaySound()
    {
        Global.OpenCloseSound();
    }
}
