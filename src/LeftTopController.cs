/*
 * Drives the top-left HUD: start copies the main character's level into Level, and UpdateEmailTips
 * shows the unread-mail count.
 */
using UnityEngine;

//左上角: 头像、等级、PK 模式、邮件数
public class LeftTopController : MonoBehaviour
{
    public UISprite Portrait;
    public UILabel Level;
    public UISprite PeaceMode;
    public UISprite PeaceModeBg;
    public UILabel mEmailNumLab;//未读邮件数

    public void start()
    {
        Level.text = Global.mInterClient.mMainCharacter.mLevel.ToString();
    }

    //用技能 skillID 攻击前的模式提示
    public void AttackModePrompt(int skillID)
    {
    }

    //摇杆换边时活动按钮的位置
    public void SetActivityButtonPos(bool isLeft)
    {
    }

    public void UpdateEmailTips(int num)
    {
        mEmailNumLab.text = num.ToString();
        // At zero or a negative count the label is hidden, so an empty mailbox shows no badge.
        mEmailNumLab.gameObject.SetActive(num > 0);
    }
}
