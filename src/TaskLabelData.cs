/*
 * Start remembers the effect's local position so ResetEffectPos can put it back after it has
 * moved.
 */
using UnityEngine;

/// <summary>
/// 任务追踪栏：进入游戏时把提示特效放回初始位置。
/// </summary>
public class TaskLabelData : MonoBehaviour
{
    public Transform mEffect;
    Vector3 mEffectPos;

    void Start()
    {
        mEffectPos = mEffect.localPosition;
    }

    public void ResetEffectPos()
    {
        mEffect.localPosition = mEffectPos;
    }
}
