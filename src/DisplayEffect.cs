/*
 * A skill effect with its caster and target. start launches a pooled flying effect from the
 * caster's local position to the target's.
 */
using UnityEngine;

// 一次技能/状态特效. 法术从施法者飞向目标.
public class DisplayEffect
{
	public Eff mEff;

	public DisplayPixesObject mOwner;

	public DisplayPixesObject mTarget;

	public DisplayEffect (Eff eff, DisplayPixesObject owner, DisplayPixesObject target)
	{
		mEff = eff;
		mOwner = owner;
		mTarget = target;
	}

	public void start ()
	{
		// Nothing flies if there is no target, if the target is the caster, if the skill type is
		// below 400, or if the attack-effect resource is not loaded.
		if (mTarget == null || mTarget == mOwner || mEff.skill_type < (int)SkillTypeConstant.SKILL_TYPE_400 || GameMsgReceive.Res_AttackEffect == null) {
			return;
		}
		GameObject obj = GameMsgReceive.AttackEffectGetPoor ();
		DisplayEffectMapFly fly = obj.GetComponent<DisplayEffectMapFly> ();
		if (fly != null) {
			// The projectile takes the caster's parent, so both local positions are in the same
			// space.
			obj.transform.parent = mOwner.transform.parent;
			fly.Fly (mOwner.transform.localPosition, mTarget.transform.localPosition);
		}
	}
}
