/*
 * Fills the item's labels from a SkillDetail given to init, showing the level only for an active
 * skill and "未激活" otherwise, and on a click passes that same detail with this item's transform to
 * skill.ClickSkill.
 */
using UnityEngine;

/// <summary>
/// 技能面板中的一个技能项：图标、名称、等级，布局锁标记；点击后在技能面板显示详情。
/// </summary>
public class skillItem : MonoBehaviour
{
    public UITexture spr;
    public UILabel mName;
    public UILabel mLevel;
    //已布局到技能轮盘的标记
    public GameObject mOtherButton;

    public Skill skill;
    public RotaryContrillers _RotaryContrillers;
    public SkillDetail mSkillDetail;

    public void init(SkillDetail skillDetail, Transform panel)
    {
        mSkillDetail = skillDetail;
        mName.text = skillDetail.mSkillName;
        mLevel.text = skillDetail.mIsActive ? skillDetail.mSkillLevel.ToString() : "未激活";
    }

    public void SetOtherButton(int state)
    {
        // Only state 1 shows the marker; any other value hides it.
        mOtherButton.SetActive(state == 1);
    }

    public void OnClick()
    {
        // Until init has run, mSkillDetail is still unset when it is passed on.
        skill.ClickSkill(transform, mSkillDetail);
    }
}
