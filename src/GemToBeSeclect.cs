/*
 * Shows one selectable gem cell in the gem picker: a name coloured by quality, an optional quality
 * glow, an icon and a count. GemsPopup clones a template cell and calls Init, whose GemTypeID
 * setter looks up the item definition, styles the cell and loads the icon. When the icon bytes are
 * not available, a rotating loading sprite is shown and a texture task is queued on the XiangQian
 * panel. Update hides the spinner once a material is present, OnDestroy frees the per-cell
 * material and texture, and a click reports the type ID back to the popup.
 */
using UnityEngine;
using System;

public class GemToBeSeclect : MonoBehaviour 
{
    /// <summary>
    /// Shared by every cell and looked up only by the first cell to start; it supplies the atlas
    /// for the glow sprite.
    /// </summary>
    public static UIMsgReceive _UIreceiver = null;
    public GemsPopup GemsPanel;
    int gemTypeID;
    int HoleIndex;
    public UITexture texture;
    public UISprite Loading;
    public UISprite Effect;
    public UILabel name;
    public Shader shader;
    int num;
    public UILabel NumLabel;

    // Use this for initialization
    void Start()
    {
        if (_UIreceiver == null)
        {
            _UIreceiver = Global.mUIReceive.GetComponent<UIMsgReceive>();
        }

        Effect.atlas = _UIreceiver.Res_ItemEffect;
    }

    public int GemTypeID
    {
        get { return gemTypeID;}
        set
        {
            // Reloading is skipped when the ID is unchanged; because the field starts at 0,
            // setting 0 on a fresh cell loads nothing, but the spinner check below still runs.
            if (gemTypeID != value)
            {
                gemTypeID = value;
                InterMsg.InterItemDef itemDef = Global.mInterClient.mItemDesp2[value];

                Effect.gameObject.SetActive(true);

                // Qualities 1 to 5 each pick a name colour and, if the matching DisplayMap flag is
                // on, a glow sprite; an off flag leaves the glow object active with an empty
                // sprite name, while any other quality hides the glow and uses white text.
                switch(itemDef.mQuality)
                {
                    case 1:
                        if(DisplayMap.mBlueEffectFlag)
                        {
                            Effect.spriteName = "Blue";
                        }
                        else
                        {
                            Effect.spriteName = string.Empty;
                        }
                        
                        name.color = new Color(0.0f,177.0f/255.0f,1.0f);
                        break;

                    case 2:
                         if(DisplayMap.mPurpleEffectFlag)
                        {
                            Effect.spriteName = "Purple";
                        }
                        else
                        {
                            Effect.spriteName = string.Empty;
                        }
                        
                        name.color = new Color(241.0f/255.0f,0.0f,1.0f);
                        break;

                    case 3:
                        if(DisplayMap.mGoldenEffectFlag)
                        {
                            Effect.spriteName = "Yellow";
                        }
                        else
                        {
                            Effect.spriteName = string.Empty;
                        }
                        
                        name.color = new Color(1.0f,250.0f/255.0f,0.0f);
                        break;

                    case 4:
                        if(DisplayMap.mOrangeEffectFlag)
                        {
                            Effect.spriteName = "Orange";
                        }
                        else
                        {
                            Effect.spriteName = string.Empty;
                        }
                        
                        name.color = new Color(1.0f,132.0f/255.0f,0.0f);
                        break;

                    case 5:
                        if(DisplayMap.mRedEffectFlag)
                        {
                            Effect.spriteName = "Red";
                        }
                        else
                        {
                            Effect.spriteName = string.Empty;
                        }
                        
                        name.color = new Color(1.0f,0.0f,0.0f);
                        break;

                    default:
                        Effect.gameObject.SetActive(false);
                        name.color = Color.white;
                        break;
                }

                // The displayed name is the definition name with every occurrence of that
                // substring removed.
                name.text = itemDef.mName.Replace("宝石", string.Empty);


                string icoPath = ToolsID2String.tran(Global.mInterClient.mItemDesp2[value].mIconID);
                string res = "data/i/" + icoPath + ".png";

                // When bytes come back, the icon gets its own material built from the serialized
                // shader, which OnDestroy later destroys together with its texture.
                byte[] data = Global.netload.LoadData(res, 288);
                if (data != null)
                {
                    Texture2D newtex = Global.byte2texture(data);
                    if (newtex != null)
                    {
                        Material material = new Material(shader);
                        material.mainTexture = newtex;
                        texture.material = material;

                        newtex = null;
                        material = null;
                    }

                    data = null;

                }
                else
                {
                    // Clearing the material marks the icon as pending, so the spinner below starts
                    // and the XiangQian panel is handed the cell and path to fill in later.
                    texture.material = null;
                    GemsPanel.XiangQianPanel.AddTextureTask(texture, res);
                }
            }

            if (texture.material == null)
            {
                Loading.gameObject.SetActive(true);
                float numT = 800.0f;

                // The tween runs for 100000 seconds toward 100000 × 800 degrees, a steady 800
                // degrees per second, so it keeps spinning until the spinner is hidden.
                TweenRotation rotation = UITweener.Begin<TweenRotation>(Loading.gameObject, 100000.0f);
                rotation.from = new Vector3(0.0f, 0.0f, 0.0f);
                rotation.to = new Vector3(0.0f, 0.0f, 100000.0f * numT);

            }
            else
            {
                Loading.gameObject.SetActive(false);
            }
        }
    }

    public int Num
    {
        get { return num; }
        set
        {
            num = value;
            NumLabel.text = Convert.ToString(num);
        }

    }

    /// <summary>
    /// The hole index is stored before the type is applied, and Num then writes the count label.
    /// </summary>
    public void Init(int HoleIndex,int GemTypeID, int num)
    {
        this.HoleIndex = HoleIndex;
        this.GemTypeID = GemTypeID;
        this.Num = num;
    }

    void Update()
    {
        // Hides the spinner whenever a material has been assigned after the setter left it
        // pending.
        if (texture.material != null)
        {
            Loading.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if (texture != null && texture.material != null)
        {
            Destroy(texture.material.mainTexture);
            Destroy(texture.material);
        }
    }

    public void BeClick()
    {
        // Hands the type ID to the owning popup, which decides whether to inlay it and then closes
        // itself.
        GemsPanel.SelectGem(GemTypeID);
    }


}
