/*
 * Shows a preview of the next feature a character will unlock, gated by level: a skill picture, an
 * animated mount or wing sprite, or a medal. A single scene instance does the work and is reached
 * through static methods. CheckLevel maps the character's level and job to one of four type codes,
 * and Show fills the labels and starts either a picture load or a sprite animation for that type.
 * Skill pictures come from Global.netload, either at once or later through UpdateLoadPic, and end
 * in SetPicture. Mount and wing animations are requested and stepped by drawMount on every Update.
 * Close stops that animation loop and hides the panel, and clicking the background alerts the
 * unlock level.
 */
using UnityEngine;
using System.Collections.Generic;

public class FunPreNotice : MonoBehaviour {
    /// <summary>
    /// Type code being shown (Skill, Mount, Wing or Medal), or -1 when none, in which case a
    /// background click raises no alert.
    /// </summary>
    private int currentType = -1;
    public UITexture uiTexture;
    public UILabel tipBottom;
    public UILabel tipTop;
    public GameObject whole;
    public GameObject bg;
    public Shader mat;
    public Shader transparent;
    public Texture mask;
    public UIPanel parentPanel;

    public GameObject medal;

    private int wingIconId = 310001;
    private int xunzhangId = 800001;

    /// <summary>
    /// Material built in SetPicture; the previous one is destroyed before each replacement, so this
    /// component owns at most one.
    /// </summary>
    private Material mat2;
    /// <summary>
    /// Path of the skill picture set by Show; UpdateLoadPicture accepts only a load whose path
    /// equals it.
    /// </summary>
    private string picstr;
    
    private float loadingTime;
   
    //场景显示信息
    public const int Skill = 0;
    public const int Mount = 1;
    public const int Wing = 2;
    public const int Medal = 3;

    bool mLoadMount = false;
    bool mReLoadMount = false;
    /// <summary>
    /// Unscaled seconds accumulated by drawMount; mTick trails it in mGap steps.
    /// </summary>
    float mSp_time = 0;
    float mTick = 0;
    int mMountFrame = 1;
    float mTime = 0;
    /// <summary>
    /// Seconds per animation step, so frames advance about 8.3 times per second.
    /// </summary>
    float mGap = 0.12f;
    public tk2dSprite TargetMount = null;
    float mLoadingTime = 0;
    bool mMountLoading = false;
    int mMountID;
    InterSource.DisplayAnim mMountAnim;
    public InterSource.NetLoaderAnimation mLoader;
    tk2dSpriteCollectionData tk2dSpriteDefault;
    public List<UISprite> mItemSprite = new List<UISprite>();
    public GameObject loading;
    void Awake()
    {
        // The last component to wake is the one the static methods act on; they return early while
        // none exists.
        instance = this;
    }
	// Use this for initialization
	void Start () {
        UIEventListener.Get(bg).onClick = OnBgClick;
        mLoader = DisplayMap.mAnimLoader;
        foreach (var item in mItemSprite)
        {
            if (item != null)
            {
                item.atlas = Global.ItemAtlas;
            }
        }

        // TargetMount must be assigned here or GetComponent throws. Example: a parent panel
        // starting at queue 3000 puts the sprite at 3002.
        SortingLayerController lSortingLayerController = TargetMount.GetComponent<SortingLayerController>();
        if (lSortingLayerController != null && parentPanel != null)
        {
            int _sortingOrder = parentPanel.GetComponent<UIPanel>().startingRenderQueue + 2;
            lSortingLayerController.SetRenderQueue(_sortingOrder);
        }
	}
    string url;
    // Update is called once per frame
    void Update () {
        drawMount();
        // The spinner turns 8 degrees at most once per frame because the timer resets after each
        // turn, so below 100 fps it turns every frame.
        if (loading.activeSelf)
        {
            loadingTime += Time.deltaTime;
            if (loadingTime >= 0.01f)
            {
                loadingTime = 0f;
                loading.transform.Rotate(new Vector3(0, 0, -8f));
            }
        }
    }

    void OnBgClick(GameObject obj)
    {
        // Skill tips use the job's unlock level, e.g. 7 for job 102; with no type shown the tip
        // stays null and nothing is alerted.
        int level = SkillHaveLevel();
        string tip = null;
        if (currentType== Skill)
        {
            tip = level.ToString() + "级可获得该技能";
        }
        else if (currentType == Mount)
        {
            tip = "28级可获得坐骑雪豹";
        }
        else if (currentType == Wing)
        {
            tip = "42级可获得恶魔之翼翅膀";
        }
        else if (currentType == Medal)
        {
            tip = "44级可获得一级勋章";
        }
        if (tip != null)
        {
            Global.Alert(tip);
        }
    }

    void Init()
    {
        int type = CheckLevel();
        if (type != -1)
        {
            Show(type);
        }
        else
        {
            Close();
        }
    }


    private static FunPreNotice instance;
    /// <summary>
    /// Requests the job's skill picture ahead of time, then shows or closes; does nothing before
    /// Awake has set the instance.
    /// </summary>
    public static void Initialze()
    {
        if (instance==null)
        {
            return;
        }
        instance.PreLoad();
        instance.Init();
    }

    void PreLoad()
    {
        switch (Global.mInterClient.mMainCharacter.mJob)
        {
            // This preload passes the path as an argument and does not set the picstr field, so
            // UpdateLoadPicture ignores its arrival until Show sets the same path.
            case 100: LoadPicture("data/s/skill/103.jpg", true);
                break;
            case 102: LoadPicture("data/s/skill/401.jpg", true);
                break;
            case 101: LoadPicture("data/s/skill/504.jpg", true);
                break;
        }
    }

    /// <summary>
    /// Like Initialze but skips PreLoad.
    /// </summary>
    public static void Refresh()
    {
        if (instance == null)
        {
            return;
        }
        int type = instance.CheckLevel();
        if (type > -1)
        {
            instance.Show(type);
        }
        else
        {
            instance.Close();
        }
    }

    /// <summary>
    /// Unlock level of the job's previewed skill; -1 for a job code not listed here.
    /// </summary>
    int SkillHaveLevel()
    {
        int level = -1;
        switch (Global.mInterClient.mMainCharacter.mJob)
        {
            case 100: level = 8;
                break;
            case 102: level = 7;
                break;
            case 101: level = 7;
                break;
        }
        return level;
    }


    public static bool isWingNotice()
    {
        if (instance == null)
        {
            return false;
        }
        return instance.IsWingLevel();
    }

    /// <summary>
    /// True only while CheckLevel picks Wing, i.e. levels 28–41 for a character that is not reborn.
    /// </summary>
    public bool IsWingLevel()
    {
        int type = CheckLevel();
        if (type ==Wing)
        {
           return true;
        }
        return false;
    }

    /// <summary>
    /// For job 102 (skill level 7): level 6 gives Skill, 7–27 Mount, 28–41 Wing, 42–43 Medal, and
    /// 44 or above or below 6 gives -1. Any reborn character gets -1. For an unlisted job
    /// SkillHaveLevel is -1, so every level below 28 maps to Mount.
    /// </summary>
    int CheckLevel()
    {
        if (Global.mInterClient.mMainCharacter.mRebornLevel > 0)
        {
            return -1;
        }
        int level = Global.mInterClient.mMainCharacter.mLevel;
        if (level >= 6 && level < SkillHaveLevel())
        {
            return Skill;
        }
        else if (level >= SkillHaveLevel() && level < 28)
        {
            return Mount;
        }
        else if (level >= 28 && level < 42)
        {
            return Wing;
        }
        else if (level >= 42 && level < 44)
        {
            return Medal;
        }
        return -1;
    }

    public void Show(int type)
    {
        currentType = type;
        int id = 0;
        // Every view is reset to hidden with the spinner showing before the type decides which
        // parts to reveal.
        uiTexture.gameObject.SetActive(false);
        uiTexture.transform.localPosition = new Vector3(0,5,0);
        loading.SetActive(true);
        TargetMount.gameObject.SetActive(false);
        medal.SetActive(false);
        switch (type)
        {
            case Skill:
                switch (Global.mInterClient.mMainCharacter.mJob)
                {
                    case 100: if (config.SongShen){ tipBottom.text = "斩月刺击"; }else {tipBottom.text = "斩月刺杀"; }; tipTop.text = "8级可获得"; id = 103; 
                        break;
                    case 102: tipBottom.text = "乾坤火符"; tipTop.text = "7级可获得"; id = 401;
                        break;
                    case 101: id = 504; tipBottom.text = "小炎球术"; tipTop.text = "7级可获得";
                        break;
                } 
                // An unlisted job leaves id at 0, giving the path data/s/skill/0.jpg.
                picstr = "data/s/skill/" + id.ToString() + ".jpg";
                LoadPicture(picstr);
                break;
            case Mount:
                TargetMount.gameObject.SetActive(true);
                TargetMount.gameObject.transform.localPosition = new Vector3(7f, 0f, -1f);
                TargetMount.gameObject.transform.localEulerAngles = new Vector3(0f, 180f, 0);
                TargetMount.transform.localScale = new Vector3(50f, 50f, 1f);
                tipBottom.text = "雪豹";
                tipTop.text = "28级获得";
                // Both flags hand the work to drawMount, whose first step loads url and opens the
                // panel.
                mReLoadMount = true;
                mLoadMount = true;
                url = "mount/1";
                break;
            case Wing:
                TargetMount.gameObject.SetActive(true);
                tipBottom.text = "恶魔之翼";
                tipTop.text = "42级获得";
                TargetMount.gameObject.transform.localPosition = new Vector3(0, 20, -1);
                TargetMount.gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 0);
                TargetMount.transform.localScale = new Vector3(140f, 140f, 1f);
                url = "in/310001";
                mReLoadMount = true;
                mLoadMount = true;
                break;
            case Medal:
                tipTop.text = "44级获得";
                tipBottom.text = "一级勋章";
                medal.SetActive(true);
                // The medal needs no load, so the spinner is hidden at once.
                loading.SetActive(false);
                break;
        }

    }

    /// <summary>
    /// With nocallback the request is made and any returned data is dropped. Otherwise data already
    /// available is shown now; when it is null nothing is shown here, and only UpdateLoadPic with a
    /// matching path can show it.
    /// </summary>
    void LoadPicture(string picstr, bool nocallback = false)
    {
        byte[] data = null;
        if (nocallback)
        {
            Global.netload.LoadData(picstr, 17410);
            return;
        }
        data = Global.netload.LoadData(picstr,17409);
        if (data != null)
        {
            Texture texture = Global.byte2texture(data);
            if (texture!=null)
            {
                SetPicture(texture);
            }
        }
        else
        {

        }
    }

    public static void UpdateLoadPic(string str)
    {
        if (instance == null)
        {
            return;
        }
        instance.UpdateLoadPicture(str);
    }

    void UpdateLoadPicture(string str)
    {
        // Loads for any other path are ignored, so a stale request cannot replace the current
        // picture.
        if (str == picstr)
        {
            byte[] data = null;
            data = Global.netload.LoadData(picstr, 17409);
            if (data != null)
            {
                Texture texture = Global.byte2texture(data);
                if (texture != null)
                {
                    SetPicture(texture);
                }
            }
        }
    }

    void SetPicture(Texture main)
    {
        if (mat2 != null)
            Destroy(mat2);
        // Builds a fresh material from the shader in mat with the picture and mask textures, then
        // swaps the spinner for the picture.
        mat2 = new Material(mat);
        mat2.SetTexture("_MainTex", main);
        mat2.SetTexture("_Mask", mask);
        uiTexture.material = mat2;
        uiTexture.gameObject.SetActive(true);
        loading.SetActive(false);
    }

    /// <summary>
    /// Closes only if the given type is the one shown, so a caller can dismiss one preview without
    /// hiding another.
    /// </summary>
    public void Close(int type)
    {
        if (currentType == type)
        {
            currentType = -1;
            Close();
        }
    }

    public void Close()
    {
        whole.SetActive(false);
        // Clearing both flags makes drawMount return before its timing loop.
        mReLoadMount = false;
        mLoadMount = false;
    }

    public static void Hide()
    {
        if (instance == null)
        {
            return;
        }
        instance.Close();
    }

    public void Open()
    {
        whole.SetActive(true);
    }

    /// <summary>
    /// Steps the animation in fixed mGap slices of unscaled time; after a long frame the while loop
    /// runs several steps to catch up, e.g. 0.3 s of backlog gives two or three steps.
    /// </summary>
    private void drawMount()
    {
        if (!mLoadMount)
        {
            return;
        }
        mSp_time += Time.unscaledDeltaTime;
        while (mTick < mSp_time)
        {
            // Runs once per Show: sets a placeholder, requests the animation for url and opens the
            // panel.
            if (mReLoadMount)
            {
                TargetMount.SetSprite(DisplayMap.GameItem, "default");
                mMountLoading = true;
                mMountAnim = null;
                mReLoadMount = false;
                mMountAnim = DisplayMap.mAnimLoader.LoadAnim(url, false);
                Open();
            }
            if (mMountAnim != null)
            {

                // Null until the animation's sprite collection is available; the placeholder and
                // spinner stay until then.
                tk2dSpriteCollectionData gameObj = mMountAnim.GetGameObject();
                if (gameObj != null)
                {
                    mMountLoading = false;
                    TargetMount.SetSprite(gameObj, mMountFrame.ToString());
                    loading.SetActive(false);
                    // Frame names cycle 1, 2, 3, 0 and then repeat.
                    mMountFrame++;
                    if (mMountFrame > 3)
                    {
                        mMountFrame = 0;
                    }
                }
                gameObj = null;
            }
            mTick += mGap;
        }
    }
}
