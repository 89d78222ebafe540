/*
 * Base display component for a map object. It keeps logic tile coordinates and the pixel
 * coordinates derived from them, sprites for clothing, weapon, wing and mount, and a UILabel name.
 * set_position converts tiles to pixels and places the transform, and render repeats that
 * placement. For human objects, SetName adds a reborn tag and level from the shared ghost table,
 * then colours the label from a packed RGB int. Most other members are virtual hooks that return
 * defaults here.
 */
using UnityEngine;

public class DisplayPixesObject : MonoBehaviour
{
	public int quickdressid = 0;

	public int quickWeaponId = 0;

	public int quickWingId = 0;

	public int quickMountId = 0;

	public bool HideObj = false;

	public DisplayLayer mLayer;

	public string mName = string.Empty;

	public UILabel mTextName;

	public int mMonsterNameColor;

	public bool mTextNameShow;

	public Texture2D mTextNameBitmapData;

	public bool mNeedUpdate;

	public bool mNeedPostRender = false;

	public bool mMouseFocus = false;

	public bool mGreenColor;

	public bool mRedColor;

	public bool mBlueColor;

	public bool mAlphaColor;

	public bool mGrayColor;

	public bool mMountClose = true;

	public bool mMofadun;

	public bool mMofadunbegin;

	public bool mPetrifaction;

	public bool mMountReady;

	public bool mSpecialMonster;

	public bool mHide;

	public uint mParam;

	public int mLogicPositionX;

	public int mLogicPositionY;

	public int mAlpha;

	public int mPixelPositionX = 0;

	public int mPixelPositionY = 0;

	public int mHitTestPrior = 1;

	public int mEquipEffect = 0;

	public int mIsMain = 0;

	public int mIsMainSlave = 0;

	public int mObjectType = 0;

	public bool mWalkThrow;

	public int mNewUpdateTick;

	public int mMoveTick;

	/// <summary>
	/// Step by which TheNewUpdate advances mNewUpdateTick.
	/// </summary>
	public int mNewUpdateGap = 48;

	public int mMoveGap = 48;

	public tk2dSprite mEffect;

	public tk2dSprite Clothing_sprite;

	public tk2dSprite Weapon_sprite;

	public tk2dSprite Wing_sprite;

	public tk2dSprite Mount_sprite;

	public GameObject MoFaDunEffect;

	public tk2dSprite VipSprite;

	public tk2dSprite MedalSprite;

	public tk2dSprite ParalysisStat;

	public tk2dSprite mPlayerDirSprite;

	public Transform mPlayerDir;

	public Vector2 mPt = new Vector2 (0, 0);

	public bool mSetectMount = true;

	public virtual void TheNewUpdate (int tick)
	{
		// A zero counter is seeded with the first tick. After that it advances in steps of
		// mNewUpdateGap until it reaches or passes tick: 100 with tick 200 and gap 48 becomes 244.
		if (mNewUpdateTick == 0) {
			mNewUpdateTick = tick;
		}
		while (mNewUpdateTick < tick) {
			mNewUpdateTick += mNewUpdateGap;
		}
	} 
	
	public void SetName (string name, int color, bool Vip)
	{
		// The Vip argument is overwritten, so this overload always passes false, along with zero
		// icon and group leader values.
		Vip = false;
		SetName (name, color, 0, 0, Vip);
	} 
	
	public virtual void SetName (string _name, int color, int iconadd, int groupleader, bool Vip)
	{
		mTextName.text = _name;
		if (mObjectType == (int)PlayerType.OBJ_TYPE_HUMAN || mObjectType == 999) {
			int rebornLevel = 0;
			// Ghost entries are keyed by mParam as a decimal string, and the table is locked while
			// it is read.
			lock (Global.mInterClient.mMap.mGhosts) {
				if (Global.mInterClient.mMap.mGhosts.ContainsKey(mParam.ToString())) {
					rebornLevel = Global.mInterClient.mMap.mGhosts [mParam.ToString()].mRebornLevel;
				}
			}
			if (rebornLevel > 0) {
				// Levels above 3 show as 飞 with the level minus 3, so 5 gives [飞2]. Levels 1 to 3
				// show as [n转]. The label copy is wrapped in NGUI colour tags.
				if (rebornLevel > 3) {
					_name += " [飞" + (rebornLevel - 3) + "]";
					mTextName.text = mTextName.text + " [f1cc00][飞" + (rebornLevel - 3) + "][-]";
				} else {
					_name += " [" + rebornLevel + "转]";
					mTextName.text = mTextName.text + " [f1cc00][" + rebornLevel + "转][-]";
				}
			}
			// Level text is added only while DisplayMap.mLevelFlag is false. Reborn levels 1 to 5
			// each get a colour, and any other level is uncoloured.
			if (!DisplayMap.mLevelFlag) {
				lock (Global.mInterClient.mMap.mGhosts) if (Global.mInterClient.mMap.mGhosts.ContainsKey(mParam.ToString())) {
					switch (Global.mInterClient.mMap.mGhosts [mParam.ToString()].mRebornLevel) {
					case 1:
						mTextName.text = mTextName.text + "[00b1ff] Lv." + Global.mInterClient.mMap.mGhosts [mParam.ToString()].mLevel + "[-]";
						break;
					case 2:
						mTextName.text = mTextName.text + "[f100ff] Lv." + Global.mInterClient.mMap.mGhosts [mParam.ToString()].mLevel + "[-]";
						break;
					case 3:
						mTextName.text = mTextName.text + "[fffa00] Lv." + Global.mInterClient.mMap.mGhosts [mParam.ToString()].mLevel + "[-]";
						break;
					case 4:
						mTextName.text = mTextName.text + "[ff8400] Lv." + Global.mInterClient.mMap.mGhosts [mParam.ToString()].mLevel + "[-]";
						break;
					case 5:
						mTextName.text = mTextName.text + "[ff0000] Lv." + Global.mInterClient.mMap.mGhosts [mParam.ToString()].mLevel + "[-]";
						break;
					default:
						mTextName.text = mTextName.text + " Lv." + Global.mInterClient.mMap.mGhosts [mParam.ToString()].mLevel;
						break;
					}
				}
			}
		}

		// color is packed as 0xRRGGBB, so 0xff9922 gives r 255, g 153 and b 34.
		float r = (color >> 16) & 0xff;
		float g = (color >> 8) & 0xff;
		float b = (color >> 0) & 0xff;
		mTextName.color = new Color (r / 255.0f, g / 255.0f, b / 255.0f);
		if (mObjectType == (int)PlayerType.OBJ_TYPE_MONSTER) {
			// Monster labels are switched on unless the colour is exactly 0xff9922, in which case
			// their active state is left unchanged.
			if (color != 0xff9922) {
				mTextName.gameObject.SetActive (true);
			}
		}
		if (VipSprite != null) {
			if (Vip) {
				if (_name != null) {
					// The VIP icon sits half the scaled label width to the right of the label's x,
					// slightly in front of it. The other branch uses a fixed offset of 70.
					VipSprite.transform.localPosition = new Vector3 ((mTextName.width * 0.5f) * mTextName.transform.localScale.x + mTextName.transform.localPosition.x, mTextName.transform.localPosition.y, mTextName.transform.localPosition.z - 0.001f);
				} else {
					VipSprite.transform.localPosition = new Vector3 (mTextName.transform.localPosition.x + 60 + 10, mTextName.transform.localPosition.y, mTextName.transform.localPosition.z - 0.001f);
				}
				VipSprite.gameObject.SetActive (true);
			} else {
				VipSprite.gameObject.SetActive (false);
			}
		}
	} 
	
	public virtual void DestroyTheEnd (bool _destroy)
	{
		mTextName = null;
		if (mTextNameBitmapData != null) {
			mTextNameBitmapData = null;
		}
		mLayer = null;
		// Destroys the whole GameObject after dropping its references.
		GameObject.Destroy (this.gameObject);
	} 
	
	public virtual void set_owner (DisplayLayer pixesLayer)
	{
		mLayer = pixesLayer;
	} 
	
	public virtual bool MyHitTest (int x, int y)
	{
		return false;
	} 
	
	public virtual void TheUpdate ()
	{}

	public virtual void render (Texture2D des)
	{}

	public virtual void render ()
	{
		// Hidden objects get a fixed depth of -0.5. Visible ones use -y/100, so an object further
		// down the map gets a smaller z.
		if (HideObj) {
			this.transform.localPosition = new Vector3 (mPixelPositionX, -mPixelPositionY, -0.5f);
		} else {
			this.transform.localPosition = new Vector3 (mPixelPositionX, -mPixelPositionY, -mPixelPositionY / 100.0f);
		}
	} 
	
	public virtual bool Block (bool renmonster, bool runplayer)
	{
		return false;
	} 
	
	public int TitleNameHeight ()
	{
		return 0;
	} 
	
	public void postRender ()
	{
		this.postRender (0);
	} 
	
	public virtual void postRender (int fix)
	{}
	
	public virtual int MoveX ()
	{
		return mLogicPositionX;
	} 
	
	public virtual int MoveY ()
	{
		return mLogicPositionY;
	} 
	
	public virtual int MoveX2 ()
	{
		return mLogicPositionX;
	} 
	
	public virtual int MoveY2 ()
	{
		return mLogicPositionY;
	}
	
	public virtual void set_position (int x, int y)
	{
		mLogicPositionX = x;
		mLogicPositionY = y;
		// Pixel position is the tile index times the tile size. y is negated for the transform
		// and, divided by -100, also serves as depth.
		mPixelPositionX = mLogicPositionX * GameMap.TileWidth;
		mPixelPositionY = mLogicPositionY * GameMap.TileHeight;
		this.transform.localPosition = new Vector3 (mPixelPositionX, -mPixelPositionY, -mPixelPositionY / 100.0f);
	}
}
