/*
 * Loops a paralysis sprite animation. Start loads "m/0/0" through the shared loader, and Update
 * steps mParalysisEffect through frames 1 to 9 once per 0.08 s of unscaled time.
 */
using UnityEngine;
using InterSource;

public class DisplayParalysis : MonoBehaviour
{
	public NetLoaderAnimation mLoader;

	public tk2dSprite mParalysisEffect;

	private DisplayAnim ParalysisAnim;

	private float Sp_time;

	private float mTick = 0;

	private int ParalysisFrame = 1;

	private float mGap = 0.08f;

	private void Start ()
	{
		mLoader = DisplayMap.mAnimLoader;
		Init ();
	} 
	
	private void Init ()
	{
		ParalysisAnim = null;
		ParalysisAnim = mLoader.LoadAnim ("m/0/0", false);
	} 
	
	private void Update ()
	{
		Sp_time += Time.unscaledDeltaTime;
		
		// Catches up on slow frames: with mTick at 0 and 0.2 s elapsed, it steps three frames, at
		// ticks 0, 0.08 and 0.16.
		while (mTick < Sp_time) {
		
			if (ParalysisAnim != null) {
				tk2dSpriteCollectionData _data = ParalysisAnim.GetGameObject ();
				if (_data != null) {
					mParalysisEffect.SetSprite (_data, ParalysisFrame);
					ParalysisFrame++;
					if (ParalysisFrame > 9) {
						ParalysisFrame = 1;
					}
				}
				_data = null;
			}
			mTick += mGap;
		}
	}
}
