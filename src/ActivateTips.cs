/*
 * Shows a popup for a newly active skill and then shrinks it away. GetSkillActive finds the main
 * character's skill with the given type ID, fills the name and icon, and starts a 2.5 second
 * timer. Update counts that time and calls StartAnim, whose tween completion calls CloseActivate.
 * CloseActivate may post a skill tip message, then always posts a close message. Update_SkillIcon
 * fills in the icon later if its bytes were not loaded yet.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivateTips : MonoBehaviour {
	public UILabel NameLabel;
	
	public UITexture SkillTex;
	private int skillIconID;
	
	private float time;
	private bool isopen;
	private InterMsg.InterSkill mInterSkill;
	private int mSkilltype;
	/// <summary>
	/// Unscaled time lets the 2.5 second display run even while Time.timeScale is 0. Clearing
	/// isopen before StartAnim keeps the shrink tween from starting again on later frames.
	/// </summary>
	void Update () {
		if(isopen)
		{
			time +=Time.unscaledDeltaTime;
			if(time>2.5f)
			{
				isopen=false;
				StartAnim();
			}
		}
	}

	/// <summary>
	/// msg must box an int skill type ID. The loop holds the mSkills lock and breaks only once a
	/// texture is set, so a skill whose icon is not loaded yet still sets the label and fields.
	/// </summary>
	public void GetSkillActive(object msg)
	{
		isopen=true;
		int skilltype = (int)msg;
		lock(Global.mInterClient.mMainCharacter.mSkills){
			foreach(object skillID in Global.mInterClient.mMainCharacter.mSkills.Keys)
			{
				InterMsg.InterSkill skill = (InterMsg.InterSkill)Global.mInterClient.mMainCharacter.mSkills[skillID];
				if(skill.mTypeID == skilltype)
				{
					byte[] mArray = null;
					// Update_SkillIcon uses this to recognise the icon URL when it finishes
					// loading.
					skillIconID = skill.mTypeID;
					string skillUrl = "data/s/skill"+skill.mTypeID.ToString()+".jpg";
					mArray=Global.netload.LoadData(skillUrl,1033);
					NameLabel.text=SkillParam.SkillName[skill.mTypeID.ToString()];
					// For these three type IDs the skill also becomes the map's default skill.
					if(skill.mTypeID==401||skill.mTypeID==504||skill.mTypeID==405)
					{
						DisplayMap.mTarget.SetDefaultSkill(skill.mTypeID);
						DisplayMap.mOneSkill = skill.mTypeID;
					}
					
					mInterSkill = skill;
					mSkilltype = skilltype;
					
					if(mArray!=null)
					{
						Texture2D mark = new Texture2D(4, 4, Global.TextureFormatMode, false);
						mark = Global.byte2texture(mArray);
						if(mark!=null)
						{
							SkillTex.mainTexture=mark;
							break;
						}
					}
				}
			}
		}
	}
	
	void StartAnim()
	{
		// The tween shrinks over 0.4 seconds, then calls CloseActivate with true as gc_clean.
		iTween.ScaleTo (gameObject, iTween.Hash ("scale", new Vector3 (0.001f,0.001f,1), "time", 0.4f, "easeType", iTween.EaseType.linear, "islocal", true, "oncomplete", "CloseActivate", "oncompleteparams",true, "oncompletetarget", gameObject));
	}
	
	public void Update_SkillIcon(string url)
	{
		string skillUrl = "data/s/skill"+skillIconID.ToString()+".jpg";
		// For example, skillIconID 401 matches only "data/s/skill401.jpg".
		if(url == skillUrl)
		{
			byte[] mArray=Global.netload.LoadData(url,1033);
			if(mArray!=null)
			{
				Texture2D mark = new Texture2D(4, 4, Global.TextureFormatMode, false);
				mark = Global.byte2texture(mArray);
				if(mark!=null)
				{
					SkillTex.mainTexture=mark;
				}
			}
		}
	}
	
	/// <summary>
	/// Needs mInterSkill set by GetSkillActive. Only the first row of SkillParam.data whose first
	/// column matches the type and whose second column is 0 posts a tip.
	/// </summary>
	public void CloseActivate(bool gc_clean = true)
	{
		for(int i = 0;i<SkillParam.data.GetLength(0);i++)
	    {
			if(SkillParam.data[i,0]==mInterSkill.mTypeID)
			{
				if(SkillParam.data[i,1]==0)
				{
					InterSource.Msgparam msg=new InterSource.Msgparam();
					// The first-learn branch runs when "mSkillTips" is not saved, or when the
					// saved name differs from the main character's name and the type is 103, 401
					// or 504.
					if(!PlayerPrefs.HasKey("mSkillTips")||(PlayerPrefs.GetString("mSkillTips")!=((InterMsg.InterGhost)Global.mInterClient.mMainCharacter).mName&&(mSkilltype==103 || mSkilltype==401 || mSkilltype==504)))
					{
						//第一次习得主动技能
						msg.msgType = 13062;
						msg.param = "OpenSkill";
					}
					else
					{
						msg.msgType=3331;
						Dictionary<string, object> mDic = new Dictionary<string, object> ();
						mDic ["SkillID"] = mSkilltype;
						mDic ["Pos"] = SkillTex.transform.position;
						msg.param=mDic;
					}
					Global.mUIReceive.SendMessage("uiToui",msg);
					break;
				}
			}
	    }
		
		// Posted whether or not a tip was sent.
		InterSource.Msgparam msg1=new InterSource.Msgparam();
		msg1.msgType=4865;
		msg1.param = gc_clean;
		Global.mUIReceive.SendMessage("uiToui",msg1);
	}
}
