/*
 * Controls the screen-layout settings: which hand the joystick sits on, and the zoom of the UI
 * camera and the game camera, each set by a slider. Start loads the stored values into the sliders
 * and the hand choice. Update then applies the slider values to the cameras every frame and saves
 * them to PlayerPrefs and DisplayMap. A hand change happens in two steps: ChangDirButton_Click
 * flips the static isLeftDir and tells GamePanelController at once, and the next Update writes the
 * pref and swaps the panels. comeback_Click recomputes default sizes and reloads the sliders,
 * which Update then applies.
 */
using UnityEngine;
using InterSource;

public class UISettingPanel : MonoBehaviour {
    public int SettingsPanelStatus;
    public UIToggle[] checkBox;
    /// <summary>
    /// Static, so it is shared across instances. A stored pref isLeftDir of 1 means the right hand,
    /// that is, isLeftDir false.
    /// </summary>
    public static bool isLeftDir = true;

    public GameObject[] ChangeDirPanel;

    public static bool isShowJoystick;
    public static bool isCheckJoystatic;

    /// <summary>
    /// Set by ChangDirButton_Click and cleared by Update once the panels and pref match isLeftDir.
    /// </summary>
    private bool isChangDir;

    private GamePanelController gameController;

    public UISlider GameSlider;
    public UISlider UISlider;
    private Recieve m_recieve;

    /// <summary>
    /// 左右手状态
    /// </summary>
    public UISprite mLeftOrRightSP;

    private UIMsgReceive _uiMsgRec;
	// Use this for initialization
    private void Awake()
    {
        m_recieve = GameObject.Find("AF_Recieve").GetComponent<Recieve>();
    }
	void Start () 
    {
        _uiMsgRec = Global.mUIReceive.GetComponent<UIMsgReceive>();
        gameController = FindObjectOfType(typeof(GamePanelController)) as GamePanelController;
        isChangDir = false;
        isShowJoystick = true;
        isCheckJoystatic = false;

        //initslider
        InitSlider();
        if (PlayerPrefs.GetInt("isLeftDir") == 1)
        {
            isLeftDir = false;
            ChangeDirPanel[0].SetActive(true);
            ChangeDirPanel[1].SetActive(false);
            mLeftOrRightSP.spriteName = "you";

        }
        else
        {
            isLeftDir = true;
            ChangeDirPanel[1].SetActive(true);
            ChangeDirPanel[0].SetActive(false);
            mLeftOrRightSP.spriteName = "zuo";
        }
	}

    void Update()
    {
        if (isChangDir)
        {
            if (!isLeftDir)
            {
                PlayerPrefs.SetInt("isLeftDir",1);
                ChangeDirPanel[0].SetActive(true);
                ChangeDirPanel[1].SetActive(false);
                mLeftOrRightSP.spriteName = "you";
            }
            else
            {
                PlayerPrefs.SetInt("isLeftDir", 0);
                ChangeDirPanel[1].SetActive(true);
                ChangeDirPanel[0].SetActive(false);
                mLeftOrRightSP.spriteName = "zuo";
            }
            isChangDir = false;
        }

        //修改固定UI界面尺寸
        if (UICamera.mainCamera.orthographicSize != UISlider.sliderValue / 2 + UIMsgReceive.mUICameraMinSize)
        {
            _uiMsgRec.CenterAnchor.gameObject.SetActive(true);
            _uiMsgRec.leftAnchor.gameObject.SetActive(true);
            _uiMsgRec.rightAnchor.gameObject.SetActive(true);
            _uiMsgRec.TopAnchor.gameObject.SetActive(true);
            _uiMsgRec.DownAnchor.gameObject.SetActive(true);
            UICamera.mainCamera.orthographicSize = UISlider.sliderValue / 2 + UIMsgReceive.mUICameraMinSize;
            PlayerPrefs.SetFloat("UICameraSize", UISlider.sliderValue / 2 + UIMsgReceive.mUICameraMinSize);
            DisplayMap.ChangeCameraParam = PlayerPrefs.GetFloat("UICameraSize");
            DisplayMap.UICameraSize = DisplayMap.ChangeCameraParam;
        }
        else
        {
            _uiMsgRec.CenterAnchor.gameObject.SetActive(false);
            _uiMsgRec.leftAnchor.gameObject.SetActive(false);
            _uiMsgRec.rightAnchor.gameObject.SetActive(false);
            _uiMsgRec.TopAnchor.gameObject.SetActive(false);
            _uiMsgRec.DownAnchor.gameObject.SetActive(false);
        }

        //修改游戏人物
        Camera.main.orthographicSize = GameSlider.sliderValue * 10 * 0.05f + 0.2f;
        DisplayMap.GameCameraSize = Camera.main.orthographicSize;
        PlayerPrefs.SetFloat("GameCameraSize", GameSlider.sliderValue * 10 * 0.05f + 0.2f);


    }
    public void ChangDirButton_Click()
    {
        isChangDir = true;
        isLeftDir = !isLeftDir;
        gameController.SendMessage("ChangJoystaic", isLeftDir);
    }
    public void comeback_Click()
    {
        // Only a right-hand setting is flipped, so a reset always ends on the left hand.
        if (!isLeftDir)
        {
            ChangDirButton_Click();
        }
            #region"恢复"
            // The default game size is 280 / Screen.height, clamped to 0.3..0.7. A screen 640
            // pixels high gives 0.4375, while 1080 gives about 0.26, which is raised to 0.3.
            DisplayMap.GameCameraSize = 0.5f / (Screen.height / 7f / 80f);
            DisplayMap.GameCameraSize = (DisplayMap.GameCameraSize > 0.7f) ? 0.7f : DisplayMap.GameCameraSize;
            DisplayMap.GameCameraSize = (DisplayMap.GameCameraSize < 0.3f) ? 0.3f : DisplayMap.GameCameraSize;
            PlayerPrefs.SetFloat("GameCameraSize", DisplayMap.GameCameraSize);


            // Global.IsIpadScreen chooses a UI size of 1.3; otherwise it is 1.0.
            if (Global.IsIpadScreen())
            {
                DisplayMap.ChangeCameraParam = 1.3f;
                DisplayMap.UICameraSize = 1.3f;
                PlayerPrefs.SetFloat("UICameraSize", DisplayMap.ChangeCameraParam);
            }
            else
            {
                DisplayMap.ChangeCameraParam = 1.0f;
                DisplayMap.UICameraSize = 1.0f;
                PlayerPrefs.SetFloat("UICameraSize", DisplayMap.ChangeCameraParam);
            }
            // InitSlider turns the new sizes back into slider positions, and Update applies them
            // to the cameras on the next frame.
            InitSlider();
            #endregion

    }
    //----点击声音--------//
    public void ButtonSound()
    {
        Global.OpenCloseSound();
    }

    //----初始化UI-------//
    private void InitSlider()
    {

        // A stored game size outside 0.2..0.7 is replaced with DisplayMap.GameCameraSize; this
        // includes a missing key, which reads as 0. The slider position is (size - 0.2) * 2, the
        // inverse of Update's formula, so 0.5 gives 0.6.
        if (PlayerPrefs.GetFloat("GameCameraSize") > 0.7f || PlayerPrefs.GetFloat("GameCameraSize") < 0.2f)
        {
            PlayerPrefs.SetFloat("GameCameraSize", DisplayMap.GameCameraSize);
            GameSlider.sliderValue = (DisplayMap.GameCameraSize - 0.2f) / 0.05f / 10f;
        }
        else
        {
            GameSlider.sliderValue = (PlayerPrefs.GetFloat("GameCameraSize") - 0.2f) / 0.05f / 10f;
        }

        // The same check for the UI size against mUICameraMinSize and mUICameraMaxSize. The slider
        // position is (size - min) * 2, the inverse of Update's formula.
        if (PlayerPrefs.GetFloat("UICameraSize") > UIMsgReceive.mUICameraMaxSize || PlayerPrefs.GetFloat("UICameraSize") < UIMsgReceive.mUICameraMinSize)
        {
            PlayerPrefs.SetFloat("UICameraSize", DisplayMap.UICameraSize);
            UISlider.sliderValue = (DisplayMap.UICameraSize - UIMsgReceive.mUICameraMinSize) * 2;
        }
        else
        {
            UISlider.sliderValue = (PlayerPrefs.GetFloat("UICameraSize") - UIMsgReceive.mUICameraMinSize) * 2;
        }
    }
}
