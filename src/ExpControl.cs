/*
 * Drives the main character's experience bar and HP/MP sliders from Global.mInterClient. ExpUpdate
 * animates the bar sprite's x scale with iTween. Within a level it tweens to the new fraction.
 * After a level change it first fills the bar to 1, and then onAnimationHalf restarts it from 0.01
 * to the new fraction. _DisplayGround.mExpNext and ExpSave hold the last values drawn, so a repeat
 * call within a level with unchanged experience starts no tween.
 */
using UnityEngine;
using System.Collections;
using InterSource;

public class ExpControl : MonoBehaviour {
	public UISprite ExpSprite;                 //exp当前数值

	public UILabel ExpPoint;                   //exp数字
	public Transform TexturePanel;            
	public UISlider Lift;
	public UISlider Magic;
	public UILabel Label_Lift;
	public UILabel Label_Magic;
	
	private float Exppercent;                  //exp val 0-1;
	private float scale_x;                     //exp scale x;
	public DisplayGround _DisplayGround;
	public void ExpUpdate() {
		if (_DisplayGround.isingame){
			
			if (DisplayMap.mTarget != null && Global.mInterClient.mMainCharacter.mExperienceNext > 0)
			{				
				// Equal mExpNext means the level has not changed since the last draw.
				if (_DisplayGround.mExpNext == Global.mInterClient.mMainCharacter.mExperienceNext){
					if (_DisplayGround.ExpSave != Global.mInterClient.mMainCharacter.mExperience)
					{
						_DisplayGround.ExpSave = Global.mInterClient.mMainCharacter.mExperience;
						// Example: 300 of 1000 gives 0.3; the clamps keep the scale between 0.01
						// and 1.
						Exppercent = (float)(Global.mInterClient.mMainCharacter.mExperience) / (float)Global.mInterClient.mMainCharacter.mExperienceNext;
						Exppercent = Exppercent < 0.01f ? 0.01f : Exppercent;
						Exppercent = Exppercent > 1 ? 1: Exppercent;
						scale_x = 950 * (Exppercent);
						Hashtable para = new Hashtable();	
						ExpPoint.text = Global.mInterClient.mMainCharacter.mExperience + "/" + Global.mInterClient.mMainCharacter.mExperienceNext;
						
						para.Add("time",1f);
						para.Add("scale", new Vector3(scale_x / 950, 1f, 1));
						para.Add("oncompleteTarget", gameObject);
						para.Add("easeType", iTween.EaseType.linear);
						iTween.ScaleTo(ExpSprite.gameObject, para);
					}
				}
				else{
					Exppercent = (float)(Global.mInterClient.mMainCharacter.mExperience) / (float)Global.mInterClient.mMainCharacter.mExperienceNext;
					Exppercent = Exppercent < 0.01f ? 0.01f : Exppercent;
					Exppercent = Exppercent > 1 ? 1: Exppercent;
					scale_x = 950 * (Exppercent);
					Hashtable para = new Hashtable();	
					ExpPoint.text = Global.mInterClient.mMainCharacter.mExperience + "/" + Global.mInterClient.mMainCharacter.mExperienceNext;
					
					// The fill time is the remaining fraction, so the two tweens together take
					// about one second: at 0.3 the fill takes 0.7 s and the regrow in
					// onAnimationHalf takes 0.3 s.
					para.Add("time",1 - Exppercent);
					para.Add("scale", new Vector3(1, 1f, 1));
					para.Add("oncompleteTarget", gameObject);
					para.Add("oncomplete", "onAnimationHalf");
					para.Add("easeType", iTween.EaseType.linear);
					iTween.ScaleTo(ExpSprite.gameObject, para);
				}
			}
			else
			{
				
				ExpPoint.text = string.Empty;
			}		
		}

		
	}
	
	public void HP_MP_Update()
	{
		if(Global.mInterClient == null || Global.mInterClient.mMainCharacter == null)
		return;
		Label_Lift.text = Global.mInterClient.mMainCharacter.mHp + "/" + Global.mInterClient.mMainCharacter.mMaxHp;
		// Sliders take current over max as a 0..1 fraction; the float casts avoid integer
		// division, which would give 0 for anything below full.
		Lift.sliderValue = (float)Global.mInterClient.mMainCharacter.mHp / (float)Global.mInterClient.mMainCharacter.mMaxHp;
		Label_Magic.text = Global.mInterClient.mMainCharacter.mMp + "/" + Global.mInterClient.mMainCharacter.mMaxMp;
		Magic.sliderValue = (float)Global.mInterClient.mMainCharacter.mMp / (float)Global.mInterClient.mMainCharacter.mMaxMp;
	}
	
	/// <summary>
	/// Runs as the iTween oncomplete of the fill tween. Storing mExpNext here switches later
	/// ExpUpdate calls to the same-level branch. It reuses Exppercent and scale_x from the call
	/// that started the fill.
	/// </summary>
	void onAnimationHalf()
	{
				_DisplayGround.mExpNext = Global.mInterClient.mMainCharacter.mExperienceNext;
				ExpSprite.transform.localScale = new Vector3(0.01f, 1f, 1);
				Hashtable para = new Hashtable();	
				para.Add("time",Exppercent);
				para.Add("scale", new Vector3(scale_x / 950, 1f, 1));
				para.Add("oncompleteTarget", gameObject);
				para.Add("easeType", iTween.EaseType.linear);
				iTween.ScaleTo(ExpSprite.gameObject, para);
		
	}
}
