/*
 * Shows another player's profile: equipment, level and rank labels, status badges, enhancement
 * levels and mount stats, taken from the map's ghost table by TargetID. SetDate does the refresh.
 * Under a lock it copies the target into a private InterGhost snapshot. It then resets the slot
 * buttons and loads each item's images, recording the result in ItemArr and ItemItArr.
 * Update_PropertyIcon and ShowPanel later look up items in those two collections by equipment
 * position. Update advances the wing and mount animations on fixed time steps and closes the badge
 * explanation popup. The role, soul and mount tab methods switch views, and the first two rerun
 * SetDate after setting IsRolePanel.
 */
using System.Collections.Generic;
using InterMsg;
using UnityEngine;

/// <summary>
/// 玩家属性类
/// </summary>
public class OtherPlayerProperty : MonoBehaviour
{
	/// <summary>
	/// SetDate hands this receiver to every button in EquipItem each time it refreshes.
	/// </summary>
	public UIMsgReceive _UiMsgReceive;

	public ItemTipPanel itemTipPanel;

	/// <summary>
	/// Key into mMiniGhosts, and, cast to int, into mTargetEquipWindow.
	/// </summary>
	public uint TargetID;

	public string TargetName = string.Empty;

	/// <summary>
	/// The fourteen small slot buttons, filled once by AddEquipButton. The large Clothing, Weapon,
	/// Hat and WingButton figures are not in this list, so SetDate's reset loop leaves them alone.
	/// </summary>
	private List<AttributeButton> EquipItem = new List<AttributeButton>();

	public List<UISprite> mItemSprite = new List<UISprite>();

	/// <summary>
	/// Chooses which set of item positions SetDate maps onto the slots. Role positions run from -4
	/// to -62 and soul positions from -30 to -48.
	/// </summary>
	public bool IsRolePanel = true;

	public UILabel Label_Name;

	public UILabel Label_Level;

	public UILabel Label_Rebornlevel;

	public UILabel Label_Power;

	public GameObject Power_Title;

	public UILabel Label_GuildName;

	public UILabel Label_YuanShenLevel;

	public UISprite Sprite_YuanShenLevel;

	public UILabel Label_RoleYuanShen;

	public UISprite Sprite_YuanShen;

	public UISprite mJob;

	public Transform mItemTip;

	public AttributeButton LeftEarring;

	public AttributeButton LeftGem;

	public AttributeButton LeftGloves;

	public AttributeButton RightEarring;

	public AttributeButton RightGem;

	public AttributeButton RightGloves;

	public AttributeButton Medal;

	public AttributeButton Necklace;

	public AttributeButton Shoes;

	public AttributeButton Waistband;

	public AttributeButton Clothing;

	public AttributeButton ClothingIcon;

	public AttributeButton Weapon;

	public AttributeButton WeaponIcon;

	public AttributeButton Hat;

	public AttributeButton HatIcon;

	public AttributeButton WingButton;

	public AttributeButton WingIcon;

	public tk2dSprite Wing;

	public UILabel Label_LeftEarring;

	public UILabel Label_RightGem;

	public UILabel Label_LeftGloves;

	public UILabel Label_RightEarring;

	public UILabel Label_RightGloves;

	public UILabel Label_Medal;

	public UILabel Label_Necklace;

	public UILabel Label_Shoes;

	public UILabel Label_Waistband;

	public UILabel Label_Clothing;

	public UILabel Label_Weapon;

	public UILabel Label_Hat;

	public UILabel Label_Wing;

	public GameObject obj_LeftEarring;

	public GameObject obj_RightEarring;

	public GameObject obj_LeftGloves;

	public GameObject obj_RightGloves;

	public GameObject obj_Shoes;

	public GameObject obj_Necklace;

	public GameObject obj_Waistband;

	public Texture2D Clothing_Man;

	public Texture2D Clothing_Woman;

	public GameObject YuanShenBG;

	public UISprite RoleButton;

	public UISprite SoulButton;

	public UISprite MountButton;

	public GameObject mMountButton;

	public GameObject StatPanel;

	public GameObject StatExPanel;

	public ExplanationBG StatExBG;

	public UILabel StatLabel;

	public Shader Item_Shader;

	/// <summary>
	/// Arming flag for closing StatExPanel. Stat_Click clears it and Update sets it on a mouse
	/// release.
	/// </summary>
	private bool ShowPanelOver2;

	private Transform myTransform;

	private bool isClickPanel;

	/// <summary>
	/// Badge components made by CreateStat. loadStat destroys and rebuilds them on each refresh.
	/// </summary>
	private List<AttributeStatItem> statArr = new List<AttributeStatItem>();

	/// <summary>
	/// Equipment position to the texture that shows it. SetDate rebuilds it, and
	/// Update_PropertyIcon and ShowPanel read it.
	/// </summary>
	private Dictionary<int, UITexture> ItemArr = new Dictionary<int, UITexture>();

	/// <summary>
	/// Items shown by the last SetDate, in the order they were handled. Entries are matched to
	/// ItemArr through mPosition.
	/// </summary>
	private List<InterItem> ItemItArr = new List<InterItem>();

	/// <summary>
	/// Equipment position to enhancement level. Intensify rebuilds it from the target's equip
	/// window data.
	/// </summary>
	private Dictionary<int, int> IntensifyData = new Dictionary<int, int>();

	public GameObject RoleItemBg;

	public GameObject SoulItemBg;

	public InterSource.NetLoaderAnimation mLoader;

	/// <summary>
	/// Wing animation returned by the loader; its sprite collection may not be ready yet.
	/// </summary>
	private InterSource.DisplayAnim WingAnim;

	private bool LoadWing;

	private bool ReLoadWing;

	/// <summary>
	/// Frame index used as the sprite name. It runs 1, 2, 3, 0, 1, … because it wraps to 0 after 3.
	/// </summary>
	private int WingmFrame = 1;

	private int WingIconID;

	/// <summary>
	/// Seconds per wing animation step. It is 0.11 at start, 0.06 after the role or soul tab opens,
	/// and 0.4 on the mount tab.
	/// </summary>
	private float mGap = 0.11f;

	/// <summary>
	/// Time accumulated while the wing animation is active; mTick is the time of the next due step.
	/// </summary>
	private float Sp_time;

	private float mTick;

	private string ImageFormat = ".png";

	/// <summary>
	/// Guard that makes AddEquipButton run its body once.
	/// </summary>
	private bool AddButton;

	private InterGhost interGhost;

	/// <summary>
	/// Cache of the target's equip window entries keyed by mPosition. SetDate sets it to null so
	/// the next Intensify call rebuilds it.
	/// </summary>
	private Dictionary<int, InterEquipWindow> interEquipWindow;

	/// <summary>
	/// Stored by loadStat when it adds the upgrade badge, and read back by Stat_Click for id 10.
	/// </summary>
	private int mUpgradeCount;

	public GameObject mRolePanel;

	public GameObject mMountPanel;

	public UISprite mMountTitle;

	public UISprite mMountPhase;

	public UISprite mMountPhase2;

	public List<UISprite> mMountStar = new List<UISprite>();

	public UILabel mNowLife;

	public UILabel mNowDC;

	public UILabel mNowAC;

	public UILabel mNowMC;

	public UILabel mNowPower;

	public tk2dSprite mMountTK2DSprite;

	/// <summary>
	/// Resource id from the mount definition; drawMount loads "mount/" plus this id.
	/// </summary>
	private int mMountID = 1;

	private int mMountFrame = 1;

	/// <summary>
	/// Seconds per mount animation step; mMountSp_time and mMountTick drive a fixed step loop, as
	/// in drawWing.
	/// </summary>
	private float mMountGap = 0.12f;

	private float mMountSp_time;

	private float mMountTick;

	public Transform mTargetMountLoading;

	/// <summary>
	/// Time since the last spinner rotation. The spinner turns while mMountLoading is true.
	/// </summary>
	private float mLoadingTime;

	private bool mMountLoading;

	private InterSource.DisplayAnim mMountAnim;

	/// <summary>
	/// mLoadMount enables drawMount at all; mReLoadMount asks it to load the current mMountID on
	/// its next step.
	/// </summary>
	private bool mLoadMount;

	private bool mReLoadMount;

	/// <summary>
	/// Placeholder sprite collection. drawMount does nothing while this is null.
	/// </summary>
	private tk2dSpriteCollectionData tk2dSpriteDefault;

	private void Start()
	{
		// Caches the transform and builds the slot list so SetDate can reset the buttons. It then
		// takes the shared animation loader used by drawWing and drawMount.
		this.myTransform = base.transform;
		this.AddEquipButton();
		this.mLoader = DisplayMap.mAnimLoader;
		// Gives the wing sprite a flat 2.2 by 1 collider, with zero depth, centred on it.
		BoxCollider boxCollider = this.Wing.gameObject.AddComponent<BoxCollider>();
		boxCollider.center = Vector3.zero;
		boxCollider.size = new Vector3(2.2f, 1f, 0f);
		// Set so the first drawMount step after a mount is chosen loads its animation.
		this.mReLoadMount = true;
		foreach (UISprite current in this.mItemSprite)
		{
			if (current != null)
			{
				current.atlas = Global.ItemAtlas;
			}
		}
		this.tk2dSpriteDefault = DisplayMap.GameItem;
	}

	/// <summary>
	/// Per-frame driver for the popup, the two animations and the mount loading spinner.
	/// </summary>
	private void Update()
	{
		// While the popup is open, the first mouse release only arms ShowPanelOver2 and the second
		// release closes it. The release that ends the opening click therefore does not close the
		// popup.
		if (this.StatExPanel.activeSelf)
		{
			if (Input.GetMouseButtonUp(0) && this.ShowPanelOver2)
			{
				this.StatExPanel.SetActive(false);
				this.ShowPanelOver2 = false;
			}
			else if (!this.ShowPanelOver2)
			{
				// Equivalent to setting the flag to whether the left button was released this
				// frame.
				this.ShowPanelOver2 = ((!Input.GetMouseButtonUp(0)) ? false : true);
			}
		}
		this.drawWing();
		this.drawMount();
		if (this.mMountLoading)
		{
			this.mLoadingTime += Time.deltaTime;
			// Every 0.01 s or more, the spinner is shown and turned 8 degrees clockwise about z.
			// Resetting the timer to 0 drops any extra time, so turns never stack up in one frame.
			if (this.mLoadingTime >= 0.01f)
			{
				if (!this.mTargetMountLoading.gameObject.activeSelf)
				{
					this.mTargetMountLoading.gameObject.SetActive(true);
				}
				this.mLoadingTime = 0f;
				this.mTargetMountLoading.Rotate(new Vector3(0f, 0f, -8f));
			}
			
		}
		else if (this.mTargetMountLoading.gameObject.activeSelf)
		{
			this.mTargetMountLoading.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Idempotent through AddButton. Both Start and SetDate call it, so the list exists whichever
	/// runs first.
	/// </summary>
	private void AddEquipButton()
	{
		if (this.AddButton)
		{
			return;
		}
		this.EquipItem.Add(this.LeftEarring);
		this.EquipItem.Add(this.LeftGem);
		this.EquipItem.Add(this.LeftGloves);
		this.EquipItem.Add(this.RightEarring);
		this.EquipItem.Add(this.RightGem);
		this.EquipItem.Add(this.RightGloves);
		this.EquipItem.Add(this.Medal);
		this.EquipItem.Add(this.Necklace);
		this.EquipItem.Add(this.Shoes);
		this.EquipItem.Add(this.Waistband);
		this.EquipItem.Add(this.ClothingIcon);
		this.EquipItem.Add(this.WeaponIcon);
		this.EquipItem.Add(this.HatIcon);
		this.EquipItem.Add(this.WingIcon);
		this.AddButton = true;
	}

	/// <summary>
	/// Plays the wing animation on a fixed step. Time is added only while a wing is loaded or the
	/// mount tab is open. Each loop pass consumes one mGap. For example, with mGap 0.06, mTick 0
	/// and a 0.15 s frame, steps run at 0, 0.06 and 0.12, leaving mTick at 0.18.
	/// </summary>
	private void drawWing()
	{
		if (!this.LoadWing && !this.mMountPanel.activeSelf)
		{
			return;
		}
		this.Sp_time += Time.deltaTime;
		// mTick moves on even while the role panel is hidden. Returning to the panel therefore
		// does not replay a burst of missed frames.
		while (this.mTick < this.Sp_time)
		{
			if (this.mRolePanel.activeSelf)
			{
				// The animation is reloaded only when SetDate saw a different wing icon id. The
				// same wing is not fetched again.
				if (this.ReLoadWing)
				{
					string name = "in/" + this.WingIconID;
					this.ReLoadWing = false;
					this.WingAnim = this.mLoader.LoadAnim(name, false);
					// The display scale depends on the icon id: 310001–310002 use 140,
					// 310003–310006 use 130, and every other id uses 120.
					switch (this.WingIconID)
					{
					case 310001:
					case 310002:
						this.Wing.transform.localScale = new Vector3(140f, 140f, 1f);
						break;
					case 310003:
					case 310004:
					case 310005:
					case 310006:
						this.Wing.transform.localScale = new Vector3(130f, 130f, 1f);
						break;
					default:
						this.Wing.transform.localScale = new Vector3(120f, 120f, 1f);
						break;
					}
				}
				// While the loader has not produced a collection, this step draws nothing but
				// still uses up its time slot.
				if (this.WingAnim != null)
				{
					tk2dSpriteCollectionData collection = this.WingAnim.GetGameObject();
					if (collection != null)
					{
						// The sorting layer is set only when the sprite is about to switch to a
						// new collection.
						if (this.Wing.Collection != collection)
						{
							this.Wing.GetComponent<Renderer>().sortingLayerName = "Layer 1";
						}
						this.Wing.SetSprite(collection, this.WingmFrame.ToString());
						this.WingmFrame++;
						if (this.WingmFrame > 3)
						{
							this.WingmFrame = 0;
						}
					}
				}
			}
			this.mTick += this.mGap;
		}
	}

	/// <summary>
	/// Applies an image whose path equals url to the item slots recorded by the last SetDate. It
	/// first reruns CheckSpecialEquip. Positions -4, -6 and -8 get their small icon reloaded on
	/// every call. Their large figure path, data/in/&lt;innerID&gt;.png, is what gets compared with
	/// url. Other items compare their data/i icon path.
	/// </summary>
	public void Update_PropertyIcon(string url)
	{
		this.CheckSpecialEquip();
		// Placeholder texture; a decoded image replaces it whenever one loads.
		Texture2D texture2D = new Texture2D(4, 4, Global.TextureFormatMode, false);
		bool isModelItem = false;
		for (int i = 0; i < this.ItemItArr.Count; i++)
		{
			isModelItem = false;
			string iconName = ToolsID2String.tran(Global.mInterClient.mItemDesp2[this.ItemItArr[i].mTypeID].mIconID);
			string iconUrl = "data/i/" + iconName + this.ImageFormat;
			if (this.ItemItArr[i].mPosition == -4 || this.ItemItArr[i].mPosition == -6 || this.ItemItArr[i].mPosition == -8)
			{
				// Placeholder only; the switch below picks the small icon texture for the slot.
				UITexture uITexture = new UITexture();
				switch (this.ItemItArr[i].mPosition)
				{
				case -4:
					uITexture = this.WeaponIcon.gameObject.GetComponent<UITexture>();
					break;
				case -6:
					uITexture = this.ClothingIcon.gameObject.GetComponent<UITexture>();
					break;
				case -8:
					uITexture = this.HatIcon.gameObject.GetComponent<UITexture>();
					break;
				}
				byte[] array = Global.netload.LoadData(iconUrl, 3842);
				if (array != null)
				{
					texture2D = Global.byte2texture(array);
					if (texture2D != null)
					{
						uITexture.material = new Material(this.Item_Shader)
						{
							mainTexture = texture2D
						};
						uITexture.gameObject.transform.localScale = Vector3.one;
						texture2D = null;
					}
				}
				iconUrl = "data/in/" + Global.mInterClient.mItemDesp2[this.ItemItArr[i].mTypeID].mInnerID + ".png";
				isModelItem = true;
			}
			// Items whose position was never recorded in ItemArr are skipped even if the url
			// matches.
			if (iconUrl == url && this.ItemArr.ContainsKey(this.ItemItArr[i].mPosition))
			{
				byte[] array2 = Global.netload.LoadData(iconUrl, 3842);
				if (array2 != null)
				{
					texture2D = Global.byte2texture(array2);
					if (texture2D != null)
					{
						// Figure images take their native pixel size. RoleCWHPos then puts the
						// clothing, hat and weapon figures back at their fixed positions.
						if (isModelItem)
						{
							this.ItemArr[this.ItemItArr[i].mPosition].transform.localScale = Vector3.one;
							this.ItemArr[this.ItemItArr[i].mPosition].width = texture2D.width;
							this.ItemArr[this.ItemItArr[i].mPosition].height = texture2D.height;
							this.RoleCWHPos();
							this.ItemArr[this.ItemItArr[i].mPosition].mainTexture = null;
						}
						this.ItemArr[this.ItemItArr[i].mPosition].material = new Material(this.Item_Shader)
						{
							mainTexture = texture2D
						};
						texture2D = null;
					}
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the whole role or soul view for TargetID. If the map or ghost table is missing,
	/// nothing changes. If the target is not in the table, the default male figure is shown and the
	/// labels keep their old values.
	/// </summary>
	public void SetDate()
	{
        if (Global.mInterClient.mMap == null || Global.mInterClient.mMap.mMiniGhosts == null)
		{
			return;
		}
		this.AddEquipButton();
        // Everything needed is copied into interGhost while the lock is held, so the rest of the
        // method works from this snapshot, apart from loadStat.
        lock (Global.mInterClient.mMap.mMiniGhosts)
		{
            if (!Global.mInterClient.mMap.mMiniGhosts.ContainsKey(this.TargetID))
			{
				this.Clothing.BuiTexture.mainTexture = this.Clothing_Man;
				this.Clothing.transform.localScale = Vector3.one;
				if (this.IsRolePanel)
				{
					this.Clothing.gameObject.SetActive(true);
					this.Weapon.gameObject.SetActive(true);
					this.Hat.gameObject.SetActive(true);
				}
				return;
			}
			if (this.interGhost == null)
			{
				this.interGhost = new InterGhost();
			}
			this.interGhost.mInfoItems.Clear();
            this.interGhost.mLevel = Global.mInterClient.mMap.mMiniGhosts[this.TargetID].mLevel;
            this.interGhost.mRebornLevel = Global.mInterClient.mMap.mMiniGhosts[this.TargetID].mRebornLevel;
            this.interGhost.mName = Global.mInterClient.mMap.mMiniGhosts[this.TargetID].mName;
            this.interGhost.yuanshenlevel = Global.mInterClient.mMap.mMiniGhosts[this.TargetID].yuanshenlevel;
            this.interGhost.mAllce = Global.mInterClient.mMap.mMiniGhosts[this.TargetID].mAllce;
            this.interGhost.mGhostJob = Global.mInterClient.mMap.mMiniGhosts[this.TargetID].mGhostJob;
            this.interGhost.mInfoMounts = Global.mInterClient.mMap.mMiniGhosts[this.TargetID].mInfoMounts;
            this.interGhost.mGhostGender = Global.mInterClient.mMap.mMiniGhosts[this.TargetID].mGhostGender;
            this.interGhost.mGemStone = Global.mInterClient.mMap.mMiniGhosts[this.TargetID].mGemStone;
            this.interGhost.mUpgradeCount = Global.mInterClient.mMap.mMiniGhosts[this.TargetID].mUpgradeCount;
            // Items are re-keyed by their own mPosition; a later item with the same position
            // replaces the earlier one.
            foreach (object interGhostV in Global.mInterClient.mMap.mMiniGhosts[this.TargetID].mInfoItems.Values)
			{
				InterItem interItem = (InterItem)interGhostV;
				this.interGhost.mInfoItems[interItem.mPosition] = interItem;
			}
		}
		Texture2D texture2D;
		byte[] array;
		Material material;
		bool hasItem = false;
		bool isModelItem = false;
		UITexture uITexture = null;
		bool hasClothing = false;
		AttributeButton attributeButton = new AttributeButton();
		// interEquipWindow is reset so Intensify rebuilds its cache from this target's current
		// data.
		this.ItemArr.Clear();
		this.ItemItArr.Clear();
		this.interEquipWindow = null;
		// Each small slot starts hidden, at position 0, with no texture, effect, loading state or
		// upgrade count. Only slots that match an item are turned back on below.
		foreach (AttributeButton current in this.EquipItem)
		{
			current._UiMsgReceive = this._UiMsgReceive;
			current.OpenEffect = false;
			current.ItemEffect.gameObject.SetActive(false);
			current.gameObject.SetActive(false);
			current.buttonPos = 0;
			current.BuiTexture.mainTexture = null;
			current.StartLoading = false;
			current.Loading.SetActive(false);
			current.Init();
			current.SetUpgradeCount(0);
		}
		// The wing and the large weapon and hat figures are hidden. The clothing figure stays,
		// since it also shows the bare body.
		this.Wing.gameObject.SetActive(false);
		this.Weapon.gameObject.SetActive(false);
		this.Hat.gameObject.SetActive(false);
		this.Clothing.transform.localScale = Vector3.one;
		// A level of 0 or less leaves the previous text in place.
		if (this.interGhost.mLevel > 0)
		{
            this.Label_Level.text = this.interGhost.mLevel.ToString();
		}
        int mRebornLevel = this.interGhost.mRebornLevel;
		// Above 3 the label shows "[飞" plus level minus 3 plus "]", so 5 gives "[飞2]". Levels 1 to
		// 3 give "[n转]", so 2 gives "[2转]". Zero or less gives empty text.
		if (mRebornLevel > 0)
		{
			if (mRebornLevel > 3)
			{
                this.Label_Rebornlevel.text = string.Concat(new object[]
				{
					"[飞",
					mRebornLevel - 3,
					"]"
				});
			}
			else
			{
                this.Label_Rebornlevel.text = "[" + mRebornLevel + "转]";
			}
		}
		else
		{
			this.Label_Rebornlevel.text = string.Empty;
		}
        this.Label_Name.text = this.interGhost.mName;
        this.Label_Power.text = this.interGhost.mAllce.ToString();
        this.Label_GuildName.text = string.Empty;
		// When the level is positive only the label changes, and Sprite_YuanShenLevel keeps its
		// current sprite.
		if (this.interGhost.yuanshenlevel > 0)
		{
            this.Label_RoleYuanShen.text = this.interGhost.yuanshenlevel.ToString();
		}
		else
		{
            this.Sprite_YuanShenLevel.spriteName = "default";
            this.Label_RoleYuanShen.text = "0";
		}
        // Job codes 100, 101 and 102 each pick a sprite; any other code leaves the previous
        // sprite. SetectMount uses the same codes to choose which attack range to show.
        switch (this.interGhost.mGhostJob)
		{
        case 100:
            this.mJob.spriteName = "zhanshi";
            break;
        case 101:
            this.mJob.spriteName = "fashi";
            break;
        case 102:
            this.mJob.spriteName = "daoshi";
            break;
		}
        // loadStat reads the live ghost table again instead of the snapshot.
        this.loadStat();
        foreach (object interGhostV in this.interGhost.mInfoItems.Values)
		{
			string url;
            InterItem tempItem = (InterItem)interGhostV;
            hasItem = false;
            isModelItem = false;
			// Each case below points uITexture at the texture that shows the item, sets buttonPos
			// to the item's position, and picks the button that gets quality effects. Positions
			// with no case leave hasItem false and are skipped.
			if (this.IsRolePanel)
			{
                switch (tempItem.mPosition)
				{
				// The wing also updates the wing animation state. WingIconID changes only when the
				// icon differs, which avoids a reload for the same wing.
				case -62:
					hasItem = true;
                    uITexture = this.WingIcon.BuiTexture;
                    this.WingIcon.buttonPos = tempItem.mPosition;
					this.LoadWing = true;
                    if (this.WingIconID != Global.mInterClient.mItemDesp2[tempItem.mTypeID].mIconID)
					{
						this.ReLoadWing = true;
                        this.WingIconID = Global.mInterClient.mItemDesp2[tempItem.mTypeID].mIconID;
					}
					this.Wing.gameObject.SetActive(true);
					this.WingIcon.gameObject.SetActive(true);
                    ItemItArr.Add(tempItem);
                    ItemArr[tempItem.mPosition] = uITexture;
                    WingButton.buttonPos = tempItem.mPosition;
                    attributeButton = WingIcon;
					break;
				case -4:
					isModelItem = true;
					hasItem = true;
                    uITexture = this.Weapon.gameObject.GetComponent<UITexture>();
                    this.Weapon.buttonPos = tempItem.mPosition;
                    this.WeaponIcon.buttonPos = tempItem.mPosition;
                    attributeButton = WeaponIcon;
					break;
				case -6:
					// Chained assignment sets hasClothing, isModelItem and hasItem all to true;
					// the later check for missing clothing depends on hasClothing.
					hasClothing = (isModelItem = (hasItem = true));
                    uITexture = this.Clothing.gameObject.GetComponent<UITexture>();
                    this.Clothing.buttonPos = tempItem.mPosition;
                    this.ClothingIcon.buttonPos = tempItem.mPosition;
                    attributeButton = ClothingIcon;
					break;
				case -8:
					isModelItem = true;
					hasItem = true;
                    uITexture = this.Hat.gameObject.GetComponent<UITexture>();
                    this.Hat.buttonPos = tempItem.mPosition;
                    this.HatIcon.buttonPos = tempItem.mPosition;
                    attributeButton = HatIcon;
					break;
				case -10:
					hasItem = true;
                    uITexture = this.LeftEarring.BuiTexture;
                    this.LeftEarring.buttonPos = tempItem.mPosition;
                    attributeButton = LeftEarring;
					break;
				case -11:
					hasItem = true;
                    uITexture = this.RightEarring.BuiTexture;
                    this.RightEarring.buttonPos = tempItem.mPosition;
                    attributeButton = RightEarring;
					break;
				case -12:
					hasItem = true;
                    uITexture = this.LeftGloves.BuiTexture;
                    this.LeftGloves.buttonPos = tempItem.mPosition;
                    attributeButton = LeftGloves;
					break;
				case -13:
					hasItem = true;
                    uITexture = this.RightGloves.BuiTexture;
                    this.RightGloves.buttonPos = tempItem.mPosition;
                    attributeButton = RightGloves;
					break;
				case -14:
					hasItem = true;
                    uITexture = this.Necklace.BuiTexture;
                    this.Necklace.buttonPos = tempItem.mPosition;
                    attributeButton = Necklace;
					break;
				case -16:
					hasItem = true;
                    uITexture = this.Medal.BuiTexture;
                    this.Medal.buttonPos = tempItem.mPosition;
                    attributeButton = Medal;
					break;
				case -18:
					hasItem = true;
                    uITexture = this.Waistband.BuiTexture;
                    this.Waistband.buttonPos = tempItem.mPosition;
                    attributeButton = Waistband;
					break;
				case -20:
					hasItem = true;
                    uITexture = this.Shoes.BuiTexture;
                    this.Shoes.buttonPos = tempItem.mPosition;
                    attributeButton = Shoes;
					break;
				case -24:
					hasItem = true;
                    uITexture = this.LeftGem.BuiTexture;
                    this.LeftGem.buttonPos = tempItem.mPosition;
                    attributeButton = LeftGem;
					break;
				case -22:
					hasItem = true;
                    uITexture = this.RightGem.BuiTexture;
                    this.RightGem.buttonPos = tempItem.mPosition;
                    attributeButton = RightGem;
					break;
				}
			}
			else
			{
                // The soul view shows no enhancement levels, so all labels are cleared. This
                // repeats once per item.
                this.Label_Wing.text = string.Empty;
                this.Label_Weapon.text = string.Empty;
                this.Label_Clothing.text = string.Empty;
                this.Label_Hat.text = string.Empty;
                this.Label_LeftEarring.text = string.Empty;
                this.Label_RightEarring.text = string.Empty;
                this.Label_LeftGloves.text = string.Empty;
                this.Label_RightGloves.text = string.Empty;
                this.Label_Necklace.text = string.Empty;
                this.Label_Medal.text = string.Empty;
                this.Label_Waistband.text = string.Empty;
                this.Label_Shoes.text = string.Empty;
                this.Label_RightGem.text = string.Empty;
                switch (tempItem.mPosition)
				{
				// Soul positions never set isModelItem. The weapon, clothing and hat figures
				// therefore receive the small data/i icon image instead of a full figure.
				case -30:
					hasItem = true;
                    uITexture = this.Weapon.gameObject.GetComponent<UITexture>();
                    this.Weapon.buttonPos = tempItem.mPosition;
                    this.WeaponIcon.buttonPos = tempItem.mPosition;
					attributeButton = WeaponIcon;
					break;
				case -32:
					hasItem = true;
                    uITexture = this.Clothing.gameObject.GetComponent<UITexture>();
                    this.Clothing.buttonPos = tempItem.mPosition;
                    this.ClothingIcon.buttonPos = tempItem.mPosition;
					attributeButton = ClothingIcon;
					break;
				case -36:
					hasItem = true;
                    uITexture = this.Hat.gameObject.GetComponent<UITexture>();
                    this.Hat.buttonPos = tempItem.mPosition;
                    this.HatIcon.buttonPos = tempItem.mPosition;
					attributeButton = HatIcon;
					break;
				case -40:
					hasItem = true;
                    uITexture = this.LeftEarring.BuiTexture;
                    this.LeftEarring.buttonPos = tempItem.mPosition;
					attributeButton = LeftEarring;
					break;
				case -41:
					hasItem = true;
                    uITexture = this.RightEarring.BuiTexture;
                    this.RightEarring.buttonPos = tempItem.mPosition;
					attributeButton = RightEarring;
					break;
				case -38:
					hasItem = true;
                    uITexture = this.LeftGloves.BuiTexture;
                    this.LeftGloves.buttonPos = tempItem.mPosition;
					attributeButton = LeftGloves;
					break;
				case -39:
					hasItem = true;
                    uITexture = this.RightGloves.BuiTexture;
                    this.RightGloves.buttonPos = tempItem.mPosition;
					attributeButton = RightGloves;
					break;
				case -48:
					hasItem = true;
                    uITexture = this.Necklace.BuiTexture;
                    this.Necklace.buttonPos = tempItem.mPosition;
					attributeButton = Necklace;
					break;
				case -42:
					hasItem = true;
                    uITexture = this.Waistband.BuiTexture;
                    this.Waistband.buttonPos = tempItem.mPosition;
					attributeButton = Waistband;
					break;
				case -44:
					hasItem = true;
                    uITexture = this.Shoes.BuiTexture;
                    this.Shoes.buttonPos = tempItem.mPosition;
					attributeButton = Shoes;
					break;
				case -46:
					hasItem = true;
                    uITexture = this.LeftGem.BuiTexture;
                    this.LeftGem.buttonPos = tempItem.mPosition;
					attributeButton = LeftGem;
					break;
				}
			}
			if (hasItem)
			{
				// Quality 1 to 5 picks an effect colour, each gated by its own DisplayMap flag. If
				// the flag is off, OpenEffect stays true with an empty colour. Any other quality
				// turns the effect off. mEffectID is 0 to 3, since the integer Random.Range
				// excludes its upper bound.
				lock (Global.mInterClient.mItemDesp2)
				{
                    string iconName = ToolsID2String.tran(Global.mInterClient.mItemDesp2[tempItem.mTypeID].mIconID);
					url = "data/i/" + iconName + this.ImageFormat;
					attributeButton.OpenEffect = true;
					attributeButton.StartLoading = true;
					attributeButton.mEffectID = Random.Range(0, 4);
                    switch (Global.mInterClient.mItemDesp2[tempItem.mTypeID].mQuality)
					{
					case 1:
						if (DisplayMap.mBlueEffectFlag)
						{
							attributeButton.EffectColor = "Blue";
						}
						else
						{
							attributeButton.EffectColor = string.Empty;
						}
						break;
					case 2:
						if (DisplayMap.mPurpleEffectFlag)
						{
							attributeButton.EffectColor = "Purple";
						}
						else
						{
							attributeButton.EffectColor = string.Empty;
						}
						break;
					case 3:
						if (DisplayMap.mGoldenEffectFlag)
						{
							attributeButton.EffectColor = "Yellow";
						}
						else
						{
							attributeButton.EffectColor = string.Empty;
						}
						break;
					case 4:
						if (DisplayMap.mOrangeEffectFlag)
						{
							attributeButton.EffectColor = "Orange";
						}
						else
						{
							attributeButton.EffectColor = string.Empty;
						}
						break;
					case 5:
						if (DisplayMap.mRedEffectFlag)
						{
							attributeButton.EffectColor = "Red";
						}
						else
						{
							attributeButton.EffectColor = string.Empty;
						}
						break;
					default:
						attributeButton.OpenEffect = false;
						break;
					}
				}
				attributeButton.SetUpgradeCount(tempItem.mUpgradeCount);
				// Model items show their small icon on the matching icon button. The path then
				// switches to the full figure image, which goes onto the large texture below.
				if (isModelItem)
				{
					UITexture tempUITe = new UITexture();
					switch (tempItem.mPosition)
					{
					case -4:
						tempUITe = this.WeaponIcon.BuiTexture;
						break;
					case -6:
						tempUITe = this.ClothingIcon.BuiTexture;
						break;
					case -8:
						tempUITe = this.HatIcon.BuiTexture;
						break;
					}
					byte[] array2 = Global.netload.LoadData(url, 3842);
					if (array2 != null)
					{
						texture2D = Global.byte2texture(array2);
						if (texture2D != null)
						{
							material = new Material(this.Item_Shader)
							{
								mainTexture = texture2D
							};
							tempUITe.material = material;
							tempUITe.gameObject.transform.localScale = Vector3.one;
							texture2D = null;
						}
					}
					tempUITe.gameObject.SetActive(true);
                    url = "data/in/" + Global.mInterClient.mItemDesp2[tempItem.mTypeID].mInnerID + ".png";
				}
				// If the data is not available yet, the slot is still shown and recorded.
				// Update_PropertyIcon can then fill it in when the url arrives.
				array = Global.netload.LoadData(url, 3842);
				if (array != null)
				{
					texture2D = Global.byte2texture(array);
					if (texture2D != null)
					{
						// Figure textures are resized to the image's native pixels; icon slots
						// keep their layout size and only have their scale reset.
						if (isModelItem)
						{
							uITexture.mainTexture = null;
							uITexture.transform.localScale = Vector3.one;
							uITexture.width = texture2D.width;
							uITexture.height = texture2D.height;
						}
						else
						{
							uITexture.transform.localScale = Vector3.one;
						}
						material = new Material(this.Item_Shader)
						{
							mainTexture = texture2D
						};
						uITexture.material = material;
						texture2D = null;
					}
				}
				uITexture.gameObject.SetActive(true);
                ItemItArr.Add(tempItem);
                ItemArr[tempItem.mPosition] = uITexture;
			}
		}
		// With no clothing item, gender 201 shows Clothing_Woman and 200 shows Clothing_Man. Any
		// other value keeps the current texture.
		if (!hasClothing)
		{
            if (this.interGhost.mGhostGender == 201)
			{
				this.Clothing.BuiTexture.mainTexture = this.Clothing_Woman;
			}
			else
			{
                if (this.interGhost.mGhostGender == 200)
				{
					this.Clothing.BuiTexture.mainTexture = this.Clothing_Man;
				}
			}
		}
		// CheckSpecialEquip runs after the slot loop, so its clothing and weapon images replace
		// the ones set above. RoleCWHPos then places the figures.
		this.CheckSpecialEquip();
		this.RoleCWHPos();
		if (this.IsRolePanel)
		{
			this.Intensify();
		}
        // The mount tab button appears only for targets at level 39 or higher that have mount
        // data.
        if (this.interGhost.mLevel >= 39 && this.interGhost.mInfoMounts != null)
		{
			this.mMountButton.SetActive(true);
			this.SetectMount();
		}
		else
		{
			this.mMountButton.SetActive(false);
		}
	}

	/// <summary>
	/// Fills the mount tab from the target's mount. If its type has no definition, the method
	/// returns before any flag changes, and the previous mount stays shown.
	/// </summary>
	private void SetectMount()
	{
        InterMount mount = this.interGhost.mInfoMounts;
        InterMountDef mountDef;
		lock (Global.mInterClient.mMountDesp)
		{
			if (!Global.mInterClient.mMountDesp.ContainsKey(mount.mTypeId))
			{
				return;
			}
			mountDef = Global.mInterClient.mMountDesp[mount.mTypeId];
		}
		// Both flags are set so drawMount loads this mount's animation on its next step.
		this.mLoadMount = true;
		this.mReLoadMount = true;
		this.mMountID = mountDef.mResource_id;
		// Each shown value is the definition's base plus the target mount's own bonus, so 500 and
		// 120 give "620".
		this.mNowLife.text = (mountDef.mAdd_hp + mount.mAdd_hp).ToString();
		// The two integers are added before " - " is appended, so ac 10+2 and acmax 20+3 give "12
		// - 23".
		this.mNowDC.text = mountDef.mAdd_ac + mount.mAdd_ac + " - " + (mountDef.mAdd_acmax + mount.mAdd_acmax);
		// Job 100 shows the dc range, 101 the mc range and 102 the sc range. Other jobs leave
		// mNowAC unchanged.
		switch (this.interGhost.mGhostJob)
		{
		case 100:
			this.mNowAC.text = mountDef.mAdd_dc + mount.mAdd_dc + " - " + (mountDef.mAdd_dcmax + mount.mAdd_dcmax);
			break;
		case 101:
			this.mNowAC.text = mountDef.mAdd_mc + mount.mAdd_mc + " - " + (mountDef.mAdd_mcmax + mount.mAdd_mcmax);
			break;
		case 102:
			this.mNowAC.text = mountDef.mAdd_sc + mount.mAdd_sc + " - " + (mountDef.mAdd_sc_max + mount.mAdd_sc_max);
			break;
		}
		this.mNowMC.text = mountDef.mAdd_mac + mount.mAdd_mac + " - " + (mountDef.mAdd_macmax + mount.mAdd_macmax);
		this.mNowPower.text = (mountDef.mAdd_comat_effectiveness + mount.mAdd_comat_effectiveness).ToString();
		this.SelectMountPhase(mountDef);
		this.SelectStarLevel(mountDef);
		this.SelectMountTitle(mountDef);
	}

	/// <summary>
	/// mMountPhase2 is hidden first, so phases 1 to 10 show one sprite. Phase 11 shows "shi"
	/// followed by "yi" on the second sprite. Any other phase keeps the previous sprite name.
	/// </summary>
	private void SelectMountPhase(InterMountDef interMountDef)
	{
		this.mMountPhase2.gameObject.SetActive(false);
		int phase = InterMountDef.GetPhase(interMountDef.mType_id);
		switch (phase)
		{
		case 1:
			this.mMountPhase.spriteName = "yi";
			break;
		case 2:
			this.mMountPhase.spriteName = "er";
			break;
		case 3:
			this.mMountPhase.spriteName = "san";
			break;
		case 4:
			this.mMountPhase.spriteName = "si";
			break;
		case 5:
			this.mMountPhase.spriteName = "wu";
			break;
		case 6:
			this.mMountPhase.spriteName = "liu";
			break;
		case 7:
			this.mMountPhase.spriteName = "qi";
			break;
		case 8:
			this.mMountPhase.spriteName = "ba";
			break;
		case 9:
			this.mMountPhase.spriteName = "jiu";
			break;
		case 10:
			this.mMountPhase.spriteName = "shi";
			break;
		case 11:
			this.mMountPhase.spriteName = "shi";
			this.mMountPhase2.gameObject.SetActive(true);
			this.mMountPhase2.spriteName = "yi";
			this.mMountPhase2.MakePixelPerfect();
			break;
		}
		this.mMountPhase.MakePixelPerfect();
	}

	/// <summary>
	/// The first mGrade stars are white and the rest dark grey. With grade 3 and five stars, that
	/// gives three white and two grey. A grade of 0 or less makes them all grey.
	/// </summary>
	private void SelectStarLevel(InterMountDef interMountDef)
	{
		int stars = interMountDef.mGrade;
		for (int i = 0; i < this.mMountStar.Count; i++)
		{
			if (stars > 0)
			{
				this.mMountStar[i].color = Color.white;
			}
			else
			{
				this.mMountStar[i].color = new Color(0.1764706f, 0.1764706f, 0.1764706f);
			}
			stars--;
		}
	}

	private void SelectMountTitle(InterMountDef interMountDef)
	{
		// Integer division by ten million gives the title kind, so type 30000005 gives kind 3.
		// Kinds 1 to 11 each choose a sprite.
		int titleKind = interMountDef.mType_id / 10000000;
		switch (titleKind)
		{
		case 1:
			this.mMountTitle.spriteName = "yingju";
			break;
		case 2:
			this.mMountTitle.spriteName = "zhanxiang";
			break;
		case 3:
			this.mMountTitle.spriteName = "jueshen";
			break;
		case 4:
			this.mMountTitle.spriteName = "shixi";
			break;
		case 5:
			this.mMountTitle.spriteName = "qiling";
			break;
		case 6:
			this.mMountTitle.spriteName = "baize";
			break;
		case 7:
			this.mMountTitle.spriteName = "qilin";
			break;
		case 8:
			this.mMountTitle.spriteName = "zhanlang";
			break;
		case 9:
			this.mMountTitle.spriteName = "molang";
			break;
		case 10:
			this.mMountTitle.spriteName = "kuanglong";
			break;
		case 11:
			this.mMountTitle.spriteName = "linshou";
			break;
		}
		this.mMountTitle.MakePixelPerfect();
		// Kinds below 7, including kinds with no sprite case, are scaled to 1.1 after
		// MakePixelPerfect. Higher kinds keep the scale it leaves.
		if (titleKind < 7)
		{
			this.mMountTitle.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
		}
	}

	/// <summary>
	/// Plays the mount animation on the same fixed step scheme as drawWing, using mMountGap. It
	/// runs whenever a mount is loaded, whichever tab is showing.
	/// </summary>
	private void drawMount()
	{
		if (!this.mLoadMount || this.tk2dSpriteDefault == null)
		{
			return;
		}
		this.mMountSp_time += Time.deltaTime;
		while (this.mMountTick < this.mMountSp_time)
		{
			// A reload shows the "default" placeholder frame and raises mMountLoading so Update
			// spins the loader. It then requests "mount/<id>" and scales by id: 1, 3, 6 and 7 use
			// 100; 2 uses 80; 4 and 8–11 use 90; 5 uses 95. Other ids keep the previous scale.
			if (this.mReLoadMount)
			{
				this.mMountTK2DSprite.SetSprite(this.tk2dSpriteDefault, "default");
				this.mMountLoading = true;
				this.mMountAnim = null;
				string name = "mount/" + this.mMountID.ToString();
				this.mReLoadMount = false;
				this.mMountAnim = this.mLoader.LoadAnim(name, false);
				switch (this.mMountID)
				{
				case 1:
				case 3:
				case 6:
				case 7:
					this.mMountTK2DSprite.transform.localScale = new Vector3(100f, 100f, 1f);
					break;
				case 2:
					this.mMountTK2DSprite.transform.localScale = new Vector3(80f, 80f, 1f);
					break;
				case 4:
				case 8:
				case 9:
				case 10:
				case 11:
					this.mMountTK2DSprite.transform.localScale = new Vector3(90f, 90f, 1f);
					break;
				case 5:
					this.mMountTK2DSprite.transform.localScale = new Vector3(95f, 95f, 1f);
					break;
				}
			}
			if (this.mMountAnim != null)
			{
				tk2dSpriteCollectionData collection = this.mMountAnim.GetGameObject();
				if (collection != null)
				{
					// The first step with a ready collection ends the spinner.
					this.mMountLoading = false;
					if (this.mMountTK2DSprite.Collection != collection)
					{
						this.mMountTK2DSprite.Collection = collection;
					}
					this.mMountTK2DSprite.SetSprite(this.mMountFrame.ToString());
					int px = this.mMountAnim.mVDD.getPX(this.mMountFrame);
					int py = this.mMountAnim.mVDD.getPy(this.mMountFrame);
					// Both expressions simplify to the raw per-frame offsets. With px 5 and py -3,
					// the sprite goes to x 105, y -133 (100 + 5 and -130 - 3).
					int offsetX = 24 - (24 - px);
					int offsetY = 16 - (16 - py);
					this.mMountTK2DSprite.gameObject.transform.localPosition = new Vector3(100f + offsetX, 2f - 132f + offsetY, -0.002f);
					this.mMountFrame++;
					if (this.mMountFrame > 3)
					{
						this.mMountFrame = 0;
					}
				}
			}
			this.mMountTick += this.mMountGap;
		}
	}

	/// <summary>
	/// Shows "+level" enhancement labels for the target's slots. It also rebuilds IntensifyData. If
	/// the equip window table has no entry for the target, nothing changes.
	/// </summary>
	public void Intensify()
	{
        lock (Global.mInterClient.mTargetEquipWindow)
		{
            if (!Global.mInterClient.mTargetEquipWindow.ContainsKey((int)this.TargetID))
			{
				return;
			}
			// The cache is built once after each SetDate. It is keyed by mPosition, so Add needs
			// each window position to occur once.
			if (this.interEquipWindow == null)
			{
				this.interEquipWindow = new Dictionary<int, InterEquipWindow>();
				foreach (object entry in Global.mInterClient.mTargetEquipWindow[(int)this.TargetID].Values)
				{
					InterEquipWindow window = (InterEquipWindow)entry;
					this.interEquipWindow.Add(window.mPosition, window);
				}
			}
			// Clearing, nulling and reallocating leaves a fresh empty map.
			this.IntensifyData.Clear();
			this.IntensifyData = null;
			this.IntensifyData = new Dictionary<int, int>();
			using (Dictionary<int, InterEquipWindow>.ValueCollection.Enumerator enumerator = this.interEquipWindow.Values.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					InterEquipWindow current = enumerator.Current;
					// Each slot has three window codes, such as 100, 200 and 300 for position -4.
					// IntensifyData.Add needs one entry per slot, so two codes for the same slot
					// make it throw. A label is written only when that slot's button is active,
					// meaning SetDate showed an item there. Code 311 and unlisted codes are
					// ignored.
					switch (current.mPosition)
					{
					case 100:
					case 200:
					case 300:
						this.IntensifyData.Add(-4, current.mLevel);
						if (this.WeaponIcon.gameObject.activeSelf)
						{
							this.Label_Weapon.text = "+" + current.mLevel.ToString();
						}
						break;
					case 101:
					case 201:
					case 301:
						this.IntensifyData.Add(-14, current.mLevel);
						if (this.Necklace.gameObject.activeSelf)
						{
							this.Label_Necklace.text = "+" + current.mLevel.ToString();
						}
						break;
					case 102:
					case 202:
					case 302:
						this.IntensifyData.Add(-6, current.mLevel);
						if (this.ClothingIcon.gameObject.activeSelf)
						{
							this.Label_Clothing.text = "+" + current.mLevel.ToString();
						}
						break;
					case 103:
					case 203:
					case 303:
						this.IntensifyData.Add(-10, current.mLevel);
						if (this.LeftEarring.gameObject.activeSelf)
						{
							this.Label_LeftEarring.text = "+" + current.mLevel.ToString();
						}
						break;
					case 104:
					case 204:
					case 304:
						this.IntensifyData.Add(-11, current.mLevel);
						if (this.RightEarring.gameObject.activeSelf)
						{
							this.Label_RightEarring.text = "+" + current.mLevel.ToString();
						}
						break;
					case 105:
					case 205:
					case 305:
						this.IntensifyData.Add(-12, current.mLevel);
						if (this.LeftGloves.gameObject.activeSelf)
						{
							this.Label_LeftGloves.text = "+" + current.mLevel.ToString();
						}
						break;
					case 106:
					case 206:
					case 306:
						this.IntensifyData.Add(-13, current.mLevel);
						if (this.RightGloves.gameObject.activeSelf)
						{
							this.Label_RightGloves.text = "+" + current.mLevel.ToString();
						}
						break;
					case 107:
					case 207:
					case 307:
						this.IntensifyData.Add(-16, current.mLevel);
						if (this.Medal.gameObject.activeSelf)
						{
							this.Label_Medal.text = "+" + current.mLevel.ToString();
						}
						break;
					case 108:
					case 208:
					case 308:
						this.IntensifyData.Add(-18, current.mLevel);
						if (this.Waistband.gameObject.activeSelf)
						{
							this.Label_Waistband.text = "+" + current.mLevel.ToString();
						}
						break;
					case 109:
					case 209:
					case 309:
						this.IntensifyData.Add(-20, current.mLevel);
						if (this.Shoes.gameObject.activeSelf)
						{
							this.Label_Shoes.text = "+" + current.mLevel.ToString();
						}
						break;
					case 110:
					case 210:
					case 310:
						this.IntensifyData.Add(-22, current.mLevel);
						if (this.RightGem.gameObject.activeSelf)
						{
							this.Label_RightGem.text = "+" + current.mLevel.ToString();
						}
						break;
					case 112:
					case 212:
					case 312:
						this.IntensifyData.Add(-8, current.mLevel);
						if (this.HatIcon.gameObject.activeSelf)
						{
							this.Label_Hat.text = "+" + current.mLevel.ToString();
						}
						break;
					case 311:
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Opens the item tip for the first recorded item at position key, passing TargetID to the tip
	/// panel. If nothing matches, nothing happens.
	/// </summary>
	private void ShowPanel(int key)
	{
		for (int i = 0; i < this.ItemItArr.Count; i++)
		{
			if (this.ItemItArr[i].mPosition == key)
			{
				this.itemTipPanel.Init(this.ItemItArr[i], 0, string.Empty, true, true, (int)this.TargetID);
				// The panel takes the slot's world x and y at a fixed depth of -0.6. The marker
				// mItemTip is moved under the slot's parent. For the model slots it sits on the
				// small icon rather than the large figure.
				this.itemTipPanel.transform.position = new Vector3(this.ItemArr[this.ItemItArr[i].mPosition].gameObject.transform.position.x, this.ItemArr[this.ItemItArr[i].mPosition].gameObject.transform.position.y, -0.6f);
				this.mItemTip.parent = this.ItemArr[this.ItemItArr[i].mPosition].gameObject.transform.parent;
				switch (this.ItemItArr[i].mPosition)
				{
				case -4:
					this.mItemTip.localPosition = this.WeaponIcon.BuiTexture.gameObject.transform.localPosition;
					break;
				case -6:
					this.mItemTip.localPosition = this.ClothingIcon.BuiTexture.gameObject.transform.localPosition;
					break;
				case -8:
					this.mItemTip.localPosition = this.HatIcon.BuiTexture.gameObject.transform.localPosition;
					break;
				default:
					this.mItemTip.localPosition = this.ItemArr[this.ItemItArr[i].mPosition].gameObject.transform.localPosition;
					break;
				}
				this.itemTipPanel.mTargetTip = this.mItemTip.gameObject;
				this.mItemTip.gameObject.SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// Rebuilds the status badges from the live ghost entry. The order of CreateStat calls sets the
	/// layout order, and the id passed is what Stat_Click later receives.
	/// </summary>
	private void loadStat()
	{
		lock (Global.mInterClient.mMap.mMiniGhosts)
		{
			if (!Global.mInterClient.mMap.mMiniGhosts.ContainsKey(this.TargetID))
			{
				return;
			}
		}
		// Old badge objects are destroyed before new ones are made, so repeated refreshes do not
		// stack badges.
		for (int i = this.statArr.Count - 1; i >= 0; i--)
		{
			Object.Destroy(this.statArr[i].gameObject);
		}
		this.statArr.Clear();
		InterGhost interGhost;
		lock (Global.mInterClient.mMap.mMiniGhosts)
		{
			interGhost = Global.mInterClient.mMap.mMiniGhosts[this.TargetID];
		}
		if (interGhost.yuanshenlevel > 0)
		{
			this.CreateStat("yuanshenb", 1);
		}
		if (interGhost.mVip > 0)
		{
			this.CreateStat("huangguan", 2);
		}
		if (interGhost.mGuildTitle == 1000)
		{
			this.CreateStat("maozi", 3);
		}
		// Exactly one money badge is chosen: 100000–999999, 1000000–9999999, or 10000000 and
		// above. Amounts below 100000 get none.
		if (interGhost.mGameMoney >= 100000 && interGhost.mGameMoney < 1000000)
		{
			this.CreateStat("yuanbao3", 4);
		}
		else if (interGhost.mGameMoney >= 1000000 && interGhost.mGameMoney < 10000000)
		{
			this.CreateStat("yuanbao2", 5);
		}
		else if (interGhost.mGameMoney >= 10000000)
		{
			this.CreateStat("yuanbao1", 6);
		}
		switch (interGhost.mGemStone)
		{
		case 5:
			this.CreateStat("5", 7);
			break;
		case 6:
			this.CreateStat("6", 8);
			break;
		case 7:
			this.CreateStat("7", 9);
			break;
		}
		InterItem interItem = null;
        // Ring badges appear only for the listed ring type ids, and the type id doubles as the
        // badge id.
        if (interGhost.mInfoItems.ContainsKey(-10))
		{
            interItem = (InterItem)interGhost.mInfoItems[-10];
			switch (interItem.mTypeID)
			{
			case 50103:
			case 50104:
			case 50105:
			case 50107:
			case 50108:
			case 50109:
			case 50110:
			case 50111:
				this.CreateStat(interItem.mTypeID.ToString(), interItem.mTypeID);
				break;
			}
		}
        // The right ring is skipped when its type equals the left ring's type, so a matching pair
        // yields at most one badge.
        if (interGhost.mInfoItems.ContainsKey(-11) && (interItem == null || interItem.mTypeID != ((InterItem)interGhost.mInfoItems[-11]).mTypeID))
		{
            interItem = (InterItem)interGhost.mInfoItems[-11];
			switch (interItem.mTypeID)
			{
			case 50103:
			case 50104:
			case 50105:
			case 50107:
			case 50108:
			case 50109:
			case 50110:
			case 50111:
				this.CreateStat(interItem.mTypeID.ToString(), interItem.mTypeID);
				break;
			}
		}
		// mUpgradeCount is updated only here, so Stat_Click id 10 reads the value saved with this
		// badge.
		if (interGhost.mUpgradeCount >= 5)
		{
			this.mUpgradeCount = interGhost.mUpgradeCount;
			this.CreateStat("8", 10);
		}
		// Badges 0 to 6 form a row from x -218.86 in steps of 70.75; badge 3, for example, sits at
		// x -6.61. Badges 7 and 8 go to fixed points on a higher row.
		float startX = -218.86f;
		float spacing = 70.75f;
		for (int i = 0; i < this.statArr.Count; i++)
		{
			this.statArr[i].transform.localPosition = new Vector3(startX + i * spacing, -182.5f, -2f);
			if (i == 6)
			{
				break;
			}
		}
		if (this.statArr.Count > 7)
		{
			this.statArr[7].transform.localPosition = new Vector3(-219f, -116f, 0f);
			if (this.statArr.Count > 8)
			{
				this.statArr[8].transform.localPosition = new Vector3(205f, -116f, 0f);
			}
		}
	}

	/// <summary>
	/// Reads the client's own main character, not TargetID, and returns 0 when there is none.
	/// </summary>
	public int CheckStarLevel()
	{
		if (Global.mInterClient.mMainCharacter == null)
		{
			return 0;
		}
		return Global.mInterClient.mMainCharacter.mGemStone;
	}

	/// <summary>
	/// Returns 5, 6 or 7, with isStarLevel true, when all four stones are at least 130000 and their
	/// last digits are all at least 4, 5 or 6. For example, 130005, 130006, 130005 and 130007 give
	/// 6. One stone below 130000 gives 0 and false.
	/// </summary>
	public int CheckGemInEquip(InterItem it, out bool isStarLevel)
	{
		int stone1 = it.mStone1;
		int stone2 = it.mStone2;
		int stone3 = it.mStone3;
		int stone4 = it.mStone4;
		int result = 0;
		isStarLevel = false;
		if (stone1 >= 130000 && stone2 >= 130000 && stone3 >= 130000 && stone4 >= 130000 && this.GetLastInt(stone1) >= 4 && this.GetLastInt(stone2) >= 4 && this.GetLastInt(stone3) >= 4 && this.GetLastInt(stone4) >= 4)
		{
			result = 5;
			isStarLevel = true;
			if (this.GetLastInt(stone1) >= 5 && this.GetLastInt(stone2) >= 5 && this.GetLastInt(stone3) >= 5 && this.GetLastInt(stone4) >= 5)
			{
				result = 6;
				if (this.GetLastInt(stone1) >= 6 && this.GetLastInt(stone2) >= 6 && this.GetLastInt(stone3) >= 6 && this.GetLastInt(stone4) >= 6)
				{
					result = 7;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the last decimal digit, using the last character of the string. 130004 gives 4, and
	/// -7 gives 7 because the sign is not the last character.
	/// </summary>
	public int GetLastInt(int num)
	{
		string text = num.ToString();
		text = text.Substring(text.Length - 1);
		int result;
		int.TryParse(text, out result);
		return result;
	}

	/// <summary>
	/// Instantiates the badge prefab under StatPanel at scale 43.2. It stores str as its sprite and
	/// id as ButtonId for Stat_Click to match.
	/// </summary>
	private void CreateStat(string str, int id)
	{
		GameObject statItem = (GameObject)Object.Instantiate(Resources.Load("OtherPlayerStatus/Prefab/PropertyStatItem"));
		statItem.transform.parent = this.StatPanel.transform;
		statItem.transform.localScale = new Vector3(43.2f, 43.2f, 1f);
		AttributeStatItem component = statItem.GetComponent<AttributeStatItem>();
		component._Target = base.gameObject;
		component.ItemBg.spriteName = str;
		component.ButtonId = id;
		this.statArr.Add(component);
	}

	/// <summary>
	/// Sets the popup text for a badge id, wrapped in NGUI colour markup; an unknown id keeps the
	/// old text. Id 1 reads the live level, and id 10 uses mUpgradeCount from loadStat.
	/// </summary>
	public void Stat_Click(int id)
	{
		switch (id)
		{
		case 1:
			lock (Global.mInterClient.mMap.mMiniGhosts)
			{
				if (Global.mInterClient.mMap.mMiniGhosts.ContainsKey(this.TargetID))
				{
					InterGhost interGhost = Global.mInterClient.mMap.mMiniGhosts[this.TargetID];
					this.StatLabel.text = "[f29e0c]元神" + interGhost.yuanshenlevel + "级[-]";
				}
			}
			break;
		case 2:
			this.StatLabel.text = "[f29e0c]VIP会员[-]";
			break;
		case 3:
			this.StatLabel.text = "[f29e0c]行会老大[-]";
			break;
		case 4:
			this.StatLabel.text = "[f29e0c]大富翁[-]";
			break;
		case 5:
			this.StatLabel.text = "[f29e0c]大财神[-]";
			break;
		case 6:
			this.StatLabel.text = "[f29e0c]富甲天下[-]";
			break;
		case 7:
			this.StatLabel.text = "[f29e0c]五芒星耀[-]";
			break;
		case 8:
			this.StatLabel.text = "[f29e0c]六合凤翼[-]";
			break;
		case 9:
			this.StatLabel.text = "[f29e0c]七曜龙焰[-]";
			break;
		case 10:
			this.StatLabel.text = "[f29e0e]全身强化" + this.mUpgradeCount + "级[-]";
			break;
		case 50103:
			this.StatLabel.text = "[f29e0c]麻痹神戒[-]";
			break;
		case 50104:
			this.StatLabel.text = "[f29e0c]护身神戒[-]";
			break;
		case 50105:
			this.StatLabel.text = "[f29e0c]复活神戒[-]";
			break;
		case 50107:
			this.StatLabel.text = "[f29e0c]反击神戒[-]";
			break;
		case 50108:
			this.StatLabel.text = "[f29e0c]隐身神戒[-]";
			break;
		case 50109:
			this.StatLabel.text = "[f29e0c]嗜血神戒[-]";
			break;
		case 50110:
			this.StatLabel.text = "[f29e0c]幸运神戒[-]";
			break;
		case 50111:
			this.StatLabel.text = "[f29e0c]七伤神戒[-]";
			break;
		}
		// The popup goes 90 units to the right of the badge with this id. If several match, the
		// last one wins; if none match, the old position stays.
		for (int i = 0; i < this.statArr.Count; i++)
		{
			if (this.statArr[i].ButtonId == id)
			{
				this.StatExPanel.transform.localPosition = new Vector3(this.statArr[i].transform.localPosition.x + 90f, -200f, -1f);
			}
		}
		// Resets the arming flag so Update needs two fresh mouse releases to close the popup.
		this.ShowPanelOver2 = false;
		this.StatExPanel.SetActive(true);
		this.StatExBG.Init();
	}

	/// <summary>
	/// The active tab gets sprite "biapqian_a" at height 50 and the other tabs height 39. The slot
	/// containers return to the zero offsets that ShowSoulPanel moves.
	/// </summary>
	public void ShowRolePanel()
	{
		this.RoleButton.spriteName = "biapqian_a";
		this.SoulButton.spriteName = "biapqian_b";
		this.MountButton.spriteName = "biapqian_b";
		this.RoleButton.height = 50;
		this.SoulButton.height = (this.MountButton.height = 39);
		this.IsRolePanel = true;
		this.Sprite_YuanShenLevel.gameObject.SetActive(false);
		this.Label_Power.gameObject.SetActive(true);
		this.Label_RoleYuanShen.gameObject.SetActive(true);
		this.Sprite_YuanShen.gameObject.SetActive(true);
		this.Clothing.gameObject.SetActive(true);
		this.YuanShenBG.SetActive(false);
		this.Power_Title.SetActive(true);
		this.SoulItemBg.SetActive(false);
		this.RoleItemBg.SetActive(true);
		this.obj_LeftEarring.transform.localPosition = Vector3.zero;
		this.obj_RightEarring.transform.localPosition = Vector3.zero;
		this.obj_LeftGloves.transform.localPosition = Vector3.zero;
		this.obj_RightGloves.transform.localPosition = Vector3.zero;
		this.obj_Shoes.transform.localPosition = Vector3.zero;
		this.obj_Necklace.transform.localPosition = Vector3.zero;
		this.obj_Waistband.transform.localPosition = Vector3.zero;
		// IsRolePanel must be true before SetDate so it maps role positions.
		this.SetDate();
		this.mRolePanel.SetActive(true);
		this.mMountPanel.SetActive(false);
		this.mGap = 0.06f;
	}

	public void ShowSoulPanel()
	{
		this.SoulButton.spriteName = "biapqian_a";
		this.RoleButton.spriteName = "biapqian_b";
		this.MountButton.spriteName = "biapqian_b";
		this.SoulButton.height = 50;
		this.RoleButton.height = (this.MountButton.height = 39);
		this.IsRolePanel = false;
		// SetDate runs first so it maps soul positions. The figure and wing hiding below comes
		// after it, overriding anything SetDate or CheckSpecialEquip switched on.
		this.SetDate();
		this.Sprite_YuanShenLevel.gameObject.SetActive(true);
		this.Label_Power.gameObject.SetActive(true);
		this.Power_Title.SetActive(true);
		this.Label_RoleYuanShen.gameObject.SetActive(true);
		this.Sprite_YuanShen.gameObject.SetActive(true);
		this.Clothing.gameObject.SetActive(false);
		this.Weapon.gameObject.SetActive(false);
		this.Hat.gameObject.SetActive(false);
		this.Wing.gameObject.SetActive(false);
		this.WingIcon.gameObject.SetActive(false);
		this.RoleItemBg.SetActive(false);
		this.SoulItemBg.SetActive(true);
		this.YuanShenBG.SetActive(true);
		// These offsets move the slot containers into the soul layout; ShowRolePanel resets them
		// to zero.
		this.obj_LeftEarring.transform.localPosition = new Vector3(0f, 43f, 0f);
		this.obj_RightEarring.transform.localPosition = new Vector3(0f, 43f, 0f);
		this.obj_LeftGloves.transform.localPosition = new Vector3(0f, 94f, 0f);
		this.obj_RightGloves.transform.localPosition = new Vector3(0f, 94f, 0f);
		this.obj_Shoes.transform.localPosition = new Vector3(-84.7f, 0f, 0f);
		this.obj_Necklace.transform.localPosition = new Vector3(0f, -430f, 0f);
		this.obj_Waistband.transform.localPosition = new Vector3(-42.2f, 0f, 0f);
		this.Label_Weapon.text = string.Empty;
		this.Label_Necklace.text = string.Empty;
		this.Label_Clothing.text = string.Empty;
		this.Label_LeftEarring.text = string.Empty;
		this.Label_RightEarring.text = string.Empty;
		this.Label_LeftGloves.text = string.Empty;
		this.Label_RightGloves.text = string.Empty;
		this.Label_Medal.text = string.Empty;
		this.Label_Waistband.text = string.Empty;
		this.Label_Shoes.text = string.Empty;
		this.Label_RightGem.text = string.Empty;
		this.Label_Hat.text = string.Empty;
		this.mRolePanel.SetActive(true);
		this.mMountPanel.SetActive(false);
		this.mGap = 0.06f;
	}

	/// <summary>
	/// Shows the data SetDate last loaded and does not refresh it. The 0.4 s mGap only slows the
	/// wing ticks, which draw nothing while the role panel is hidden.
	/// </summary>
	public void ShowMountPanel()
	{
		this.MountButton.spriteName = "biapqian_a";
		this.RoleButton.spriteName = "biapqian_b";
		this.SoulButton.spriteName = "biapqian_b";
		this.MountButton.height = 50;
		this.RoleButton.height = (this.SoulButton.height = 39);
		this.mMountPanel.SetActive(true);
		this.mRolePanel.SetActive(false);
		this.mGap = 0.4f;
	}

	/// <summary>
	/// Puts the clothing, hat and weapon figures at fixed points; gender 201 uses one set for hat
	/// and weapon, and every other value uses the other.
	/// </summary>
	private void RoleCWHPos()
	{
		this.Clothing.transform.localPosition = new Vector3(-9f, -36f, -2f);
		if (this.interGhost.mGhostGender == 201)
		{
			this.Hat.transform.localPosition = new Vector3(-9f, 34f, -3f);
			this.Weapon.transform.localPosition = new Vector3(-92f, 7f, -4f);
		}
		else
		{
			this.Hat.transform.localPosition = new Vector3(-9f, 35f, -3f);
            this.Weapon.transform.localPosition = new Vector3(-102f, -5f, -4f);
		}
	}

	/// <summary>
	/// Shows large figure images for the snapshot's positions -100004 (clothing) and -100002 or
	/// -100000 (weapon). Each is loaded from data/in/&lt;innerID&gt;.png at native size, and
	/// -100002 wins over -100000. It does nothing before the first snapshot.
	/// </summary>
	private void CheckSpecialEquip()
	{
		if (this.interGhost == null || this.interGhost.mInfoItems == null)
		{
			return;
		}
		Texture2D texture2D = new Texture2D(4, 4, Global.TextureFormatMode, false);
        if (this.CheckSpecialPos(-100004))
		{
            InterItem interItem = (InterItem)this.interGhost.mInfoItems[-100004];
            string url = "data/in/" + Global.mInterClient.mItemDesp2[interItem.mTypeID].mInnerID + ".png";
			byte[] array = Global.netload.LoadData(url, 3842);
			if (array != null)
			{
				texture2D = Global.byte2texture(array);
				if (texture2D != null)
				{
					this.Clothing.gameObject.SetActive(true);
					UITexture component = this.Clothing.GetComponent<UITexture>();
					component.mainTexture = texture2D;
					component.width = texture2D.width;
					component.height = texture2D.height;
					texture2D = null;
				}
			}
		}
        if (this.CheckSpecialPos(-100002))
		{
            InterItem interItem = (InterItem)this.interGhost.mInfoItems[-100002];
			string url2 = "data/in/" + Global.mInterClient.mItemDesp2[interItem.mTypeID].mInnerID + ".png";
			byte[] array2 = Global.netload.LoadData(url2, 3842);
			if (array2 != null)
			{
				texture2D = Global.byte2texture(array2);
				if (texture2D != null)
				{
					this.Weapon.gameObject.SetActive(true);
					UITexture component2 = this.Weapon.GetComponent<UITexture>();
					component2.mainTexture = texture2D;
					component2.width = texture2D.width;
					component2.height = texture2D.height;
					texture2D = null;
				}
			}
		}
		else
		{
            if (this.CheckSpecialPos(-100000))
			{
                InterItem interItem = (InterItem)this.interGhost.mInfoItems[-100000];
				string url3 = "data/in/" + Global.mInterClient.mItemDesp2[interItem.mTypeID].mInnerID + ".png";
				byte[] array3 = Global.netload.LoadData(url3, 3842);
				if (array3 != null)
				{
					texture2D = Global.byte2texture(array3);
					if (texture2D != null)
					{
						this.Weapon.gameObject.SetActive(true);
						UITexture component3 = this.Weapon.GetComponent<UITexture>();
						component3.mainTexture = texture2D;
						component3.width = texture2D.width;
						component3.height = texture2D.height;
						texture2D = null;
					}
				}
			}
		}
	}

	/// <summary>
	/// True only when the snapshot exists and holds an item at pos.
	/// </summary>
	private bool CheckSpecialPos(int pos)
	{
        return this.interGhost != null && this.interGhost.mInfoItems != null && this.interGhost.mInfoItems.ContainsKey(pos);
	}

	public void ClickSound()
	{
		Global.OpenCloseSound();
	}
}
