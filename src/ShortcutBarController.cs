/*
 * Bottom shortcut bar: Init records which functions the main character's level already unlocks and
 * collapses the bar, ConfirmNewFunction queues a tip on NewFunctionTip the first time a function
 * name arrives, and ShowBar opens or closes the bar while keeping the static PanelStatus in step.
 */
using UnityEngine;
using System.Collections.Generic;

//下方快捷功能栏 (背包、技能、公会、排行...)
public class ShortcutBarController : MonoBehaviour
{
    public static RotaryContrillers.Dir PanelStatus = RotaryContrillers.Dir.Left;//Left: 收起, Right: 展开
    public List<GameObject> ItemButton = new List<GameObject>();//功能按钮: 1 背包, 2 技能, 4 公会
    public GameObject mBar;//按钮栏
    public NewFunctionTipsSpecial NewFunctionTip;//新功能开启提示
    private List<string> mOpenedFunction = new List<string>();

    //进入游戏: 按等级记下已开启的功能, 栏收起
    public void Init()
    {
        mOpenedFunction.Clear();
        // Level 14 or any rebirth unlocks the guild, level 30 or any rebirth the ranking; e.g.
        // level 20 without rebirth records only 公会系统.
        if (Global.mInterClient.mMainCharacter.mLevel > 13 || Global.mInterClient.mMainCharacter.mRebornLevel > 0)
            mOpenedFunction.Add("公会系统");
        if (Global.mInterClient.mMainCharacter.mLevel > 29 || Global.mInterClient.mMainCharacter.mRebornLevel > 0)
            mOpenedFunction.Add("排行系统");
        ShowBar(false);
    }

    //升级开启新功能: 第一次时提示
    public void ConfirmNewFunction(string name)
    {
        // Names already recorded, including those Init added, raise no tip.
        if (mOpenedFunction.Contains(name)) return;
        mOpenedFunction.Add(name);
        NewFunctionTip.buffer.Add(name);
    }

    //技能按钮: 打开技能面板
    void Skill_Click()
    {
        InterSource.Msgparam msg = new InterSource.Msgparam();
        msg.msgType = 1280;
        Global.mUIReceive.SendMessage("uiToui", msg);
    }

    public void ShowBar(bool open)
    {
        PanelStatus = open ? RotaryContrillers.Dir.Right : RotaryContrillers.Dir.Left;
        mBar.SetActive(open);
    }
}
