/*
 * Runs the settings window as four tabs, numbered by the SettingState constants. Each Click_
 * handler swaps the tab background sprites and sets which extra buttons and divider line are
 * shown. It then hides the current tab's panel through ClosePanel, and only after that records the
 * new state and shows the new panel. comeback_Click forwards to the reset handler of the current
 * sub-panel. The remaining handlers send role or account switch messages, or open the account
 * manager on the Recieve component found in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using InterSource;

public class SettingState  
{
    public const int HOOK = 0;
    public const int UI = 1;
    public const int EFFECT = 2;
    public const int MUSIC = 3;
}

public class SettingPanelController : MonoBehaviour {

    /// <summary>
    /// Current tab, one of the SettingState values. Start sets it to UI, and ClosePanel uses it to
    /// pick which panel to hide.
    /// </summary>
    private int mState;

    private Recieve m_recieve;

    /// <summary>
    /// Four tab backgrounds in SettingState order. The selected tab gets "biapqian_a" and the
    /// others "biapqian_b".
    /// </summary>
    public List<UISprite> mBgList;

    public List<GameObject> mButtonList;

    public GameObject mLine;

    private UIMsgReceive _uiMsgRec;

    public GameObject EffectSettingPanel;
    public GameObject MusicSettingPanel;
    public GameObject UISettingPanel;
    public GameObject HookPanel;

    private HookPanel _hookPanel;
    
    public UISprite uisprite1_;
    public UISprite uisprite2_;
    // Use this for initialization
    
    private void Awake()
    {
        // GameObject.Find returns null when no object has that name, so this line throws if the
        // scene lacks it.
        m_recieve = GameObject.Find("AF_Recieve").GetComponent<Recieve>();
    }
    
	void Start () 
    {
        // The UI tab is shown at start, so mState is set to match and the other panels are hidden.
        _hookPanel = HookPanel.GetComponent<HookPanel>();
        UISettingPanel.SetActive(true);
        mState = SettingState.UI;
        HookPanel.SetActive(false);
        EffectSettingPanel.SetActive(false);
        MusicSettingPanel.SetActive(false);
        _uiMsgRec = Global.mUIReceive.GetComponent<UIMsgReceive>();
	}

    void Update()
    {
    }

    public void Click_Hook()
    {
        // The hook tab hides every extra button and the line, and unlike the other tabs it does
        // not call BackSetting.
        mBgList[0].spriteName = "biapqian_a";
        mBgList[1].spriteName = "biapqian_b";
        mBgList[2].spriteName = "biapqian_b";
        mBgList[3].spriteName = "biapqian_b";
        foreach (UISprite us in mBgList)
        {
            us.MakePixelPerfect();
        }

        foreach (GameObject button in mButtonList)
        {
            button.SetActive(false);
        }
        mLine.SetActive(false);
        // ClosePanel must run while mState still holds the old tab. Setting mState first would
        // leave the old panel visible and could hide the new one instead.
        ClosePanel();
        mState = SettingState.HOOK;
        HookPanel.SetActive(true);
    }

    public void Click_UI()
    {
        // _hookPanel is only set in Start, so this check skips BackSetting when it is still null.
        if (_hookPanel != null)
        {
            _hookPanel.BackSetting();
        }
        mBgList[0].spriteName = "biapqian_b";
        mBgList[1].spriteName = "biapqian_a";
        mBgList[2].spriteName = "biapqian_b";
        mBgList[3].spriteName = "biapqian_b";
        foreach (UISprite us in mBgList)
        {
            us.MakePixelPerfect();
        }
        for (int i = 0; i < mButtonList.Count; i++)
        {
            mButtonList[i].SetActive(true);
        }
        mLine.SetActive(true);
        ClosePanel();
        mState = SettingState.UI;
        UISettingPanel.SetActive(true);
    }

    public void Click_Effect()
    {
        if (_hookPanel != null)
        {
            _hookPanel.BackSetting();
        }
        mBgList[0].spriteName = "biapqian_b";
        mBgList[1].spriteName = "biapqian_b";
        mBgList[2].spriteName = "biapqian_a";
        mBgList[3].spriteName = "biapqian_b";
        foreach (UISprite us in mBgList)
        {
            us.MakePixelPerfect();
        }
        // Buttons 0 and 1 are hidden and 2 and 3 shown; any entries past index 3 keep their
        // current state.
        for (int i = 0; i < mButtonList.Count; i++)
        {
            switch (i)
            {
                case 0:
                case 1:
                    mButtonList[i].SetActive(false);
                    break;
                case 2:
                case 3:
                    mButtonList[i].SetActive(true);
                    break;
            }
        }
        mLine.SetActive(true);
        ClosePanel();
        mState = SettingState.EFFECT;
        EffectSettingPanel.SetActive(true);
    }

    public void Click_Music()
    {
        if (_hookPanel != null)
        {
            _hookPanel.BackSetting();
        }
        mBgList[0].spriteName = "biapqian_b";
        mBgList[1].spriteName = "biapqian_b";
        mBgList[2].spriteName = "biapqian_b";
        mBgList[3].spriteName = "biapqian_a";
        foreach (UISprite us in mBgList)
        {
            us.MakePixelPerfect();
        }
        for (int i = 0; i < mButtonList.Count; i++)
        {
            switch (i)
            {
                case 0:
                case 1:
                    mButtonList[i].SetActive(false);
                    break;
                case 2:
                case 3:
                    mButtonList[i].SetActive(true);
                    break;
            }
        }
        mLine.SetActive(true);
        ClosePanel();
        mState = SettingState.MUSIC;
        MusicSettingPanel.SetActive(true);
    }

    public void ClosePanel()
    {
        // A state outside the four constants hides nothing.
        switch (mState)
        {
            case SettingState.HOOK:
                HookPanel.SetActive(false);
                break;
            case SettingState.UI:
                UISettingPanel.SetActive(false);
                break;
            case SettingState.EFFECT:
                EffectSettingPanel.SetActive(false);
                break;
            case SettingState.MUSIC:
                MusicSettingPanel.SetActive(false);
                break;
            
        }
    }

    /// <summary>
    /// 切换角色
    /// </summary>
    public void ChangeRoleButton_Click()
    {
        // Unity's SendMessage calls a method named "uiToui" on the Global.mUIReceive object,
        // passing the message type; auto login is then turned off.
        Msgparam msgPara = new Msgparam();
        msgPara.msgType = 5633;
        Global.mUIReceive.SendMessage("uiToui", msgPara);
        DisplayMap.mIsAutoLogin = false;
    }

    /// <summary>
    /// 切换账户
    /// </summary>
    public void ChangeAccoutButton_Click()
    {
        Msgparam msgPara = new Msgparam();
        msgPara.msgType = 5632;
        Global.mUIReceive.SendMessage("uiToui", msgPara);
        DisplayMap.mIsAutoLogin = false;
    }

    public void comeback_Click()
    {
        // Only UI, EFFECT and MUSIC have a reset, and only when that sub-panel is active; in HOOK
        // nothing happens.
        switch (mState)
        {
            case SettingState.UI:
                if (UISettingPanel.activeSelf)
                {
                    UISettingPanel uiPanelSet = this.UISettingPanel.GetComponent<UISettingPanel>();
                    uiPanelSet.comeback_Click();
                }
                break;
            case SettingState.EFFECT:
                if (EffectSettingPanel.activeSelf)
                {
                    EffectSettingPanel effectPanelSet = this.EffectSettingPanel.GetComponent<EffectSettingPanel>();
                    effectPanelSet.comeback_Click();
                }
                break;
            case SettingState.MUSIC:
                if (MusicSettingPanel.activeSelf)
                {
                    MusicSettingPanel musicPanelSet = this.MusicSettingPanel.GetComponent<MusicSettingPanel>();
                    musicPanelSet.comeback_Click();
                }
                break;
            
        }
    }

    /// <summary>
    /// 个人中心
    /// </summary>
    public void PersonalCentreButton_Click()
    {
        this.m_recieve.OpenAccountsManager();
    }

    public void ButtonSound()
    {
        Global.OpenCloseSound();
    }
}
