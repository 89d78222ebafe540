/*
 * Runs the character-select screen: Start loads the background, character, weapon and sound
 * assets, then shows the first entry of Global.mInterClient.mCharList through init, or asks for
 * the create-character screen if the list is empty, and finally places widgets against anchors.
 * FixedUpdate cycles two animated sprites. Deleting goes ShowDeleteTips, then DeleteCharacter,
 * then SuccessDelete or FailedDelete as callbacks. Entering the game is a timed Invoke chain:
 * StartGame, then PlayHuoYan, then EnterGame, which hands the name to the Login object.
 * SetCollider brackets that chain so the buttons are toggled off while it runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using InterMsg;
using Cross;
using InterMsg.TLV;
using InterSource;


/// <summary>
/// Only chars[0] is ever displayed, so the screen acts on a single character at a time.
/// </summary>
public class SelectCharacter : MonoBehaviour {

	/// <summary>
	/// Holds the full server name, zone tag included; init strips the tag only from the label. The
	/// same value is sent when deleting and entering the game. It stays empty if init found no
	/// character.
	/// </summary>
	private string mCharacterName = string.Empty;
    public GameObject mDelTips;
    public GameObject mStartGameButton;
    public GameObject mDeleteButton;
    public UILabel CharLevelJob;
    public UILabel CharName;
    public UITexture BG;
    public UITexture mCharacterTexture;
    public UITexture mWuQiTexture;
    public UISprite JobWeapen;
    public UISprite gg;
    public UISprite fh;


    /// <summary>
    /// init reads indices 0 to 5, and Start writes them by index, so the inspector list must
    /// already hold six slots. Male warrior, mage and taoist use 0, 1 and 2; the female forms use
    /// 3, 4 and 5.
    /// </summary>
    public List<Texture> AllCharTexture;
    /// <summary>
    /// Start assigns indices 0 to 2 by indexer, which throws on a shorter list, so serialized data
    /// must give it at least three entries.
    /// </summary>
    public List<Texture> AllWuQi = new List<Texture>();
    public List<GameObject> CharWuQiTeXiao;

    public List<GameObject> WuQiTeXiao;  //武器特效

    public BoxCollider mGonggaoBox;

    public AudioSource EnterGameSound;   //进入游戏音效
    public AudioSource mCharSound;       //角色音效
    public AudioSource HuoYanSound;      //火焰音效

    public List<AudioClip> JobSound = new List<AudioClip>();      //角色音效

    public List<GameObject> HuoTeXiao = new List<GameObject>();   //火焰特效

    public List<BoxCollider> AllButtons = new List<BoxCollider>();  //所有按钮碰撞框

    public List<Transform> ALLAnchors = new List<Transform>();   //用到的所有锚点

    public ParticleRenderQ mRenderQ;
    private GameObject mTarget;
    UIMsgReceive _uiMsgRec;
    LoginController _loginController;
    /// <summary>
    /// Accumulates unscaled time between sprite frame steps.
    /// </summary>
    float mTime = 0f;
    /// <summary>
    /// Current frame index for the gg/fh sprites, always kept in 0..7.
    /// </summary>
    int ShinePicState = 0;

    UIAtlas ggfh;

    void Awake()
    {
        // One atlas is loaded and shared by both sprites, so the frame names set in FixedUpdate
        // must exist in it.
        ggfh = Resources.Load("GGFHAtlas/ggfhAtlas", typeof(UIAtlas)) as UIAtlas;
        gg.atlas = fh.atlas = ggfh;

        mRenderQ.SetRenderQ(GetComponent<UIPanel>().startingRenderQueue + 7, false);
    }

	void Start () 
	{
        mTarget = GameObject.Find("Login");
        _uiMsgRec = Global.mUIReceive.GetComponent<UIMsgReceive>();
        _uiMsgRec.DengLuMusicDown = true;
        
        // Sizes the delete-tips collider to the full span between the left/right and top/bottom
        // anchors, so the dialog's collider covers that whole area. Depth is 0.
        mDelTips.GetComponent<BoxCollider>().size = new Vector3((_uiMsgRec.rightAnchor.transform.localPosition.x - _uiMsgRec.leftAnchor.transform.localPosition.x), ( _uiMsgRec.TopAnchor.transform.localPosition.y - _uiMsgRec.DownAnchor.transform.localPosition.y), 0);
        _loginController = GameObject.Find("Login").GetComponent<LoginController>();

        BG.mainTexture = Global.TextAssetToTexture("Login/CreatCharBG");

        //所有性别及职业的贴图
        AllCharTexture[0] = Global.TextAssetToTexture("Login/RoleTexture/nanzhanshi_s");
        AllCharTexture[1] = Global.TextAssetToTexture("Login/RoleTexture/nanfashi_s");
        AllCharTexture[2] = Global.TextAssetToTexture("Login/RoleTexture/nandaoshi_s");
        AllCharTexture[3] = Global.TextAssetToTexture("Login/RoleTexture/nvzhanshi_s");
        AllCharTexture[4] = Global.TextAssetToTexture("Login/RoleTexture/nvfashi_s");
        AllCharTexture[5] = Global.TextAssetToTexture("Login/RoleTexture/nvdaoshi_s");

        //所有武器贴图
        AllWuQi[0] = Global.TextAssetToTexture("Login/RoleTexture/dao");
        AllWuQi[1] = Global.TextAssetToTexture("Login/RoleTexture/fazhang");
        AllWuQi[2] = Global.TextAssetToTexture("Login/RoleTexture/jian");  
        
        //加载角色音效
        JobSound[0] = Resources.Load("Audio/JobSound/nan_zhan", typeof(AudioClip)) as AudioClip;
        JobSound[1] = Resources.Load("Audio/JobSound/nan_fa", typeof(AudioClip)) as AudioClip;
        JobSound[2] = Resources.Load("Audio/JobSound/nan_dao", typeof(AudioClip)) as AudioClip;
        JobSound[3] = Resources.Load("Audio/JobSound/nv_zhan", typeof(AudioClip)) as AudioClip;
        JobSound[4] = Resources.Load("Audio/JobSound/nv_fa", typeof(AudioClip)) as AudioClip;
        JobSound[5] = Resources.Load("Audio/JobSound/nv_dao", typeof(AudioClip)) as AudioClip;
        //加载进入游戏及火焰音效
        EnterGameSound.clip = Resources.Load("Audio/DengLu/EnterGame", typeof(AudioClip)) as AudioClip;
        HuoYanSound.clip = Resources.Load("Audio/DengLu/HuoYan", typeof(AudioClip)) as AudioClip;


        // With an empty list, init returns after requesting the create-character screen and sets
        // no visuals.
        init(Global.mInterClient.mCharList);

        PosAdaptation();
	}

    void FixedUpdate()
    {
        // Every 0.15 s the frame advances and wraps after 7, giving names "gg0".."gg7" and one
        // full cycle in 1.2 s.
        mTime += Time.unscaledDeltaTime;
        if (mTime >= 0.15f)
        {
            mTime = 0;
            ShinePicState++;
            if (ShinePicState > 7) ShinePicState = 0;

            // The null check lets the timer keep running even if either sprite is gone.
            if (gg != null && fh != null)
            {
                gg.spriteName = "gg" + ShinePicState;
                fh.spriteName = "fh" + ShinePicState;
            }
        }

        
    }
    #region 显示角色信息

    void init(List<InterChar> chars)
    {
        if (chars.Count == 0)
        {
            AddCharater();
            return;
        }
        // Non-greedy, so only the first bracketed zone tag is matched. Match is never null, and
        // when nothing matches, Value is empty and the name is shown unchanged.
        Regex reg = new Regex(@"【(.*?)区】");

        mCharacterName = chars[0].mName;

        Match zoneTag = reg.Match(mCharacterName);

        if (zoneTag != null && !string.IsNullOrEmpty(zoneTag.Value))
        {
            CharName.text = mCharacterName.Replace(zoneTag.Value, string.Empty);
        }
        else
        {
            CharName.text = mCharacterName;
        }

        // mLevel packs the rebirth count in its upper 16 bits and the level in its lower 16.
        // Example: 0x20032 gives count 2 and level 50, shown as "[2转]" and "Lv.50".
        int _ZhuanShu = chars[0].mLevel >> 16;
        // 转生显示
        if (_ZhuanShu > 0)
        {
            // Counts above 3 switch to the "飞" form, numbered from 1. A count of 5 shows "[飞2]".
            if (_ZhuanShu > 3)
            {
                CharName.text = CharName.text + "[飞" + (_ZhuanShu - 3) + "]";
            }
            else
            {
                CharName.text = CharName.text + "[" + (chars[0].mLevel >> 16) + "转]";
            }
        }

        // With no rebirth bits, mLevel is printed whole. This matches masking, since the upper
        // bits are zero.
        if (_ZhuanShu <=0)
        {
           CharLevelJob.text = chars[0].mLevel.ToString(); //当前等级
        }
        else
        {
           CharLevelJob.text =( chars[0].mLevel&0xFFFF).ToString();           //当前等级

        }

        // Each case enables one weapon effect, sets the weapon sprite and texture, the label
        // colour and "Lv." prefix, then chooses the texture, offsets and voice by gender. A job
        // outside the three cases leaves the label as the bare number and changes no visuals.
        switch (chars[0].mJob) // 当前职业
        {
            case Job.ZHANSHI_INDEX://战士
                WuQiTeXiao[0].SetActive(true);
                WuQiTeXiao[1].SetActive(false);
                WuQiTeXiao[2].SetActive(false);
                JobWeapen.spriteName = "jian_a";
                mWuQiTexture.mainTexture = AllWuQi[0];
                CharLevelJob.color = new Color(255/255f, 108/255f, 0/255f);
                CharLevelJob.text = "Lv." + CharLevelJob.text + "   战士";
                if (chars[0].mGender == Sex.NAN)  //男
                {
                    mCharacterTexture.mainTexture = AllCharTexture[0];
                    mWuQiTexture.gameObject.transform.localPosition = new Vector3(-140.3f, 138.1f, -1);
                    CharWuQiTeXiao[0].transform.localPosition = new Vector3(-0.3260732f, 0.3371682f, 0);
                    mCharSound.clip = JobSound[0];
                    WaitPlayCharSound();
                }
                else//女
                {
                    mCharacterTexture.mainTexture = AllCharTexture[3];
                    mWuQiTexture.gameObject.transform.localPosition = new Vector3(-141.9f, 147.5f, -1);
                    CharWuQiTeXiao[0].transform.localPosition = new Vector3(-0.3220334f, 0.328279f, 0);
                    mCharSound.clip = JobSound[3];
                    // Female warrior and taoist skip scheduling when config.SongShen is set.
                    // PlayCharSound checks the same flag, so no voice plays under it for any job.
                    if (!config.SongShen)
                        WaitPlayCharSound();
                }
                CharWuQiTeXiao[0].SetActive(true);
                CharWuQiTeXiao[1].SetActive(false);
                CharWuQiTeXiao[2].SetActive(false);
                break;
            case Job.FASHI_INDEX://法师
                WuQiTeXiao[0].SetActive(false);
                WuQiTeXiao[1].SetActive(true);
                WuQiTeXiao[2].SetActive(false);
                JobWeapen.spriteName = "shu_a";
                mWuQiTexture.mainTexture = AllWuQi[1];
                CharLevelJob.color = new Color(0, 204/255f, 255/255f);
                CharLevelJob.text = "Lv." + CharLevelJob.text + "   法师";
                if (chars[0].mGender == Sex.NAN)  //男
                {
                    mCharacterTexture.mainTexture = AllCharTexture[1];
                    mWuQiTexture.gameObject.transform.localPosition = new Vector3(-151.5f, 83.78f, -1);
                    CharWuQiTeXiao[1].transform.localPosition = new Vector3(-0.4134033f, 0.4340332f, 0);
                    mCharSound.clip = JobSound[1];
                    WaitPlayCharSound();
                }
                else//女
                {
                    mCharacterTexture.mainTexture = AllCharTexture[4];
                    mWuQiTexture.gameObject.transform.localPosition = new Vector3(-153f, 93.9f, -1);
                    CharWuQiTeXiao[1].transform.localPosition = new Vector3(-0.4174431f, 0.466352f, 0);
                    mCharSound.clip = JobSound[4];
                    WaitPlayCharSound();
                }
                CharWuQiTeXiao[0].SetActive(false);
                CharWuQiTeXiao[1].SetActive(true);
                CharWuQiTeXiao[2].SetActive(false);
                break;
            case Job.DAOSHI_INDEX://道士
                WuQiTeXiao[0].SetActive(false);
                WuQiTeXiao[1].SetActive(false);
                WuQiTeXiao[2].SetActive(true);
                JobWeapen.spriteName = "fo_a";
                mWuQiTexture.mainTexture = AllWuQi[2];
                CharLevelJob.color = new Color(38/255f, 204/255f, 0/255f);
                CharLevelJob.text = "Lv." + CharLevelJob.text + "   道士";
                if (chars[0].mGender == Sex.NAN)  //男
                {
                    mCharacterTexture.mainTexture = AllCharTexture[2];
                    mWuQiTexture.gameObject.transform.localPosition = new Vector3(-171.7f, 149.4f, -1);
                    CharWuQiTeXiao[2].transform.localPosition = new Vector3(-0.3405468f, 0.3083346f, 0);
                    mCharSound.clip = JobSound[2];
                    WaitPlayCharSound();
                }
                else//女
                {
                    mCharacterTexture.mainTexture = AllCharTexture[5];
                    mWuQiTexture.gameObject.transform.localPosition = new Vector3(-173.8f, 160.8f, -1);
                    CharWuQiTeXiao[2].transform.localPosition = new Vector3(-0.3526663f, 0.3325737f, 0);
                    mCharSound.clip = JobSound[5];
                    if (!config.SongShen)
                        WaitPlayCharSound();
                }
                CharWuQiTeXiao[0].SetActive(false);
                CharWuQiTeXiao[1].SetActive(false);
                CharWuQiTeXiao[2].SetActive(true);
            	break;
        }
        // Resizes the weapon texture to its new image's native size after the swap above.
        mWuQiTexture.MakePixelPerfect();
    }

    #endregion

    #region 播放角色音效

    void WaitPlayCharSound()
    {
        // While the loading panel is visible, the voice is delayed until loading should have
        // finished plus 0.3 s. CancelInvoke first keeps repeated calls from stacking plays.
        if (_uiMsgRec.loadingPanel != null && _uiMsgRec.loadingPanel.activeSelf)
        {
            CancelInvoke("PlayCharSound");
            Invoke("PlayCharSound", _uiMsgRec.LoginLoadingTime + 0.3f);
        }
        else
            PlayCharSound();
    }

    void PlayCharSound()
    {
        if(!config.SongShen)
        mCharSound.Play();
    }

    #endregion

    #region 删除角色按钮

    /// <summary>
    /// Second half of the press animation: it returns the button the 4 units it moved, then
    /// re-enables its collider after another 0.2 s.
    /// </summary>
    void DeleteButtonBack()
    {
        TweenPosition.Begin(mDeleteButton, 0.2f, new Vector3(mDeleteButton.transform.localPosition.x - 4, mDeleteButton.transform.localPosition.y + 4, 0)).method = UITweener.Method.EaseInOut;
        Invoke("DeleteButtonEnabled", 0.2f);
    }

    void DeleteButtonEnabled()
    {
        mDeleteButton.GetComponent<Collider>().enabled = true;
    }

    public void ShowDeleteTips()
    {
        // Pushes the button 4 right and 4 down and disables its collider, so it cannot be pressed
        // again for about 0.4 s.
        TweenPosition.Begin(mDeleteButton, 0.2f, new Vector3(mDeleteButton.transform.localPosition.x + 4, mDeleteButton.transform.localPosition.y - 4, 0)).method = UITweener.Method.EaseInOut;
        Invoke("DeleteButtonBack", 0.2f);
        mDeleteButton.GetComponent<Collider>().enabled = false;
        
        Global.OpenCloseSound();
        mDelTips.SetActive(true);
    }

    public void DeleteCharacter()
    {
        Global.OpenCloseSound();
		// Nothing is sent when the list is empty. The request carries the full name, zone tag
		// included, and the loading overlay stays on until a result callback hides it.
		if (Global.mInterClient.mCharList.Count > 0)
        {
            mDelTips.SetActive(false);
            _uiMsgRec.JiaZai.SetActive(true);
			Global.mInterClient.DeleteCharacter(mCharacterName);
		}
    }

    public void Cancel()
    {
        Global.OpenCloseSound();
        mDelTips.SetActive(false);
    }

    public void SuccessDelete()
    {
        if (_loginController != null)
            _loginController.DelectChar();
        
        // Removes the first entry with the matching name. The break is required, because
        // continuing a foreach after Remove throws on the next iteration.
        foreach (InterChar _Char in Global.mInterClient.mCharList)
        {
			if (_Char.mName == mCharacterName)
            {
				Global.mInterClient.mCharList.Remove(_Char);
				break;
			}
		}
        _uiMsgRec.JiaZai.SetActive(false);
        Global.Alert("角色已删除");
        // After any successful deletion the screen requests the create-character view, whether or
        // not other characters remain in the list.
        AddCharater();
    }

    /// <summary>
    /// Only hides the loading overlay and alerts. The list and the displayed character stay as they
    /// were.
    /// </summary>
    public void FailedDelete()
    {
        _uiMsgRec.JiaZai.SetActive(false);
        Global.Alert("角色删除失败");
    }

    #endregion

    #region 开始游戏按钮

    void StartGameButtonBack()
    {
        TweenPosition.Begin(mStartGameButton, 0.2f, new Vector3(mStartGameButton.transform.localPosition.x - 4f, mStartGameButton.transform.localPosition.y + 4, 0)).method = UITweener.Method.EaseInOut;
    }

    public void StartGame()
    {
        // The first SetCollider call flips every button off. EnterGame flips them back about 2.1 s
        // later: sound at 0, flames at 0.6, entry at 2.1.
        SetCollider();
        TweenPosition.Begin(mStartGameButton, 0.2f, new Vector3(mStartGameButton.transform.localPosition.x + 4, mStartGameButton.transform.localPosition.y - 4, 0)).method = UITweener.Method.EaseInOut;
        Invoke("StartGameButtonBack", 0.2f);

        EnterGameSound.Play();

        Invoke("PlayHuoYan", 0.6f);
    }

    void PlayHuoYan()
    {
        // Switching both effects off before on makes each activation start fresh, even if they
        // were still active from an earlier run.
        HuoTeXiao[0].SetActive(false);
        HuoTeXiao[1].SetActive(false);
        HuoTeXiao[0].SetActive(true);
        HuoTeXiao[1].SetActive(true);
        HuoYanSound.Play();
        Invoke("EnterGame", 1.5f);
    }

    void EnterGame()
    {
        HuoTeXiao[0].SetActive(false);
        HuoTeXiao[1].SetActive(false);
        // The connect state is set before the UI message and the Login calls. SetCharacterName
        // must reach the Login object before StartGame, so the game starts with the chosen name.
        DisplayMap.mConnectState = AutoConnectState.ENTERGAME;
        Msgparam msg = new Msgparam();
        msg.msgType = 5123;
        Global.mUIReceive.SendMessage("uiToui", msg);

        mTarget.SendMessage("SetCharacterName", mCharacterName);
        mTarget.SendMessage("StartGame");

        // Flips the button colliders back, undoing the call made in StartGame.
        SetCollider();
    }

    #endregion



    public void ShowLogin()
    {
        Global.OpenCloseSound();

        Msgparam msg = new Msgparam();
        // Asks the UI receiver to return to the login connect view. No parameter is attached.
        msg.msgType = (int)EMSG_UI.MSG_LOGIN_CONNECT;
        msg.param = null;
        Global.mUIReceive.SendMessage("uiToui", msg);
    }
    /// <summary>
    /// 创建角色按钮
    /// </summary>
    public void AddCharater()
    {
        // Same UI route as the other buttons. init also calls this when there are no characters,
        // and SuccessDelete calls it after a removal.
        Msgparam msg = new Msgparam();
        msg.msgType = 5124;
        msg.param = null;
        Global.mUIReceive.SendMessage("uiToui", msg);
    }
    public void ShowNotice()
    {
        Global.OpenCloseSound();
        // The notice collider is disabled for 2 s so repeated taps cannot fire overlapping
        // bulletin requests.
        mGonggaoBox.enabled = false;
        Invoke("ResetGonggaoBox", 2);
        _loginController.GetBullentin(false);
    }

    /// <summary>
    /// Each collider is inverted rather than set, so calls must come in pairs to restore the
    /// original state. A collider already off when the first call runs would end up on during the
    /// sequence.
    /// </summary>
    void SetCollider()
    {
        foreach (BoxCollider _box in AllButtons)
        {
            if (_box.enabled)
            {
                _box.enabled = false;
            }
            else
            {
                _box.enabled = true;
            }
        }
    }

    void ResetGonggaoBox()
    {
        mGonggaoBox.enabled = true;
    }

    /// <summary>
    /// Positions widgets from ALLAnchors indices 2, 5, 6, 7 and 8, so the list needs at least nine
    /// entries. The gg and fh groups sit 70 units inward from their anchors and are lowered by half
    /// the sprite height. The object carrying EnterGameSound is the one placed at anchor 8.
    /// </summary>
    void PosAdaptation()
    {
        //公告
        gg.transform.parent.localPosition = new Vector3(ALLAnchors[5].localPosition.x + 70,ALLAnchors[5].localPosition.y - gg.height/2,0);
        //防骗
        fh.transform.parent.localPosition = new Vector3(ALLAnchors[6].localPosition.x - 70, ALLAnchors[6].localPosition.y - fh.height / 2, 0);
        //删除
        mDeleteButton.transform.localPosition = new Vector3(ALLAnchors[7].localPosition.x + 20, ALLAnchors[7].localPosition.y + 70, 0);
        //进入游戏
        EnterGameSound.gameObject.transform.localPosition = new Vector3(ALLAnchors[8].localPosition.x - 20, ALLAnchors[8].localPosition.y + 70, 0);
        //职业展示
        WuQiTeXiao[0].transform.parent.parent.localPosition = new Vector3(ALLAnchors[2].localPosition.x - 60, ALLAnchors[2].localPosition.y + 110, 0);
    }

}
