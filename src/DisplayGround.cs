using UnityEngine;

//游戏内 HUD: 经验条与左上角头像
public class DisplayGround : MonoBehaviour
{
    public ExpControl EXP;
    public LeftTopController _LeftTopController;
    public bool isingame;//已进入游戏
    public long mExpNext;//经验条当前的升级经验
    public long ExpSave;//经验条当前的经验

    //经验条: 经验变了才重画
    void Update()
    {
        // Called every frame, so EXP must be assigned before the HUD is active.
        EXP.ExpUpdate();
    }

    //PK 模式已变 (图标由调用者换好)
    public void ChangeAttackMode()
    {
    }
}
