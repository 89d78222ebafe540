/*
 * A pooled projectile. Fly places it at the source, and Update moves it toward the target over
 * mTime seconds, then removes it from the effect layer and returns it to the pool. Init resets it
 * to an inactive state.
 */
using UnityEngine;

// 飞行的技能特效: 从施法者飞到目标, 到达后回到对象池
public class DisplayEffectMapFly : MonoBehaviour
{
	public Vector3 mFrom;

	public Vector3 mTo;

	public float mTime = 0.3f;

	private float mElapsed;

	private bool mFlying;

	public void Init ()
	{
		mFlying = false;
		mElapsed = 0;
		gameObject.SetActive (false);
	}

	public void Fly (Vector3 from, Vector3 to)
	{
		mFrom = from;
		mTo = to;
		mElapsed = 0;
		mFlying = true;
		transform.localPosition = from;
	}

	void Update ()
	{
		if (!mFlying) {
			return;
		}
		mElapsed += Time.deltaTime;
		// Lerp clamps the fraction, so with mTime 0.3 a frame that brings the elapsed time to 0.4
		// s lands exactly on mTo.
		transform.localPosition = Vector3.Lerp (mFrom, mTo, mElapsed / mTime);
		if (mElapsed >= mTime) {
			DisplayMap.mLayerEffect.Remove (this);
			GameMsgReceive.AttackEffetAddPoor (gameObject);
		}
	}
}
