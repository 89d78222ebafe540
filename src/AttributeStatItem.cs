/*
 * When clicked, sends Stat_Click with ButtonId to the target object.
 */
using UnityEngine;

/// <summary>
/// 属性面板上的一个状态图标，点击时通知目标 Stat_Click(ButtonId)。
/// </summary>
public class AttributeStatItem : MonoBehaviour
{
    public GameObject _Target;
    public UISprite ItemBg;
    public int ButtonId;

    void OnClick()
    {
        _Target.SendMessage("Stat_Click", ButtonId);
    }
}
