using UnityEngine;

/// <summary>
/// 粒子特效的渲染顺序：排在所在 UI 面板之上。
/// </summary>
public class ParticleRenderQ : MonoBehaviour
{
    public int mRenderQ;

    public void SetRenderQ(int renderQueue, bool includeChildren = true)
    {
        mRenderQ = renderQueue;
    }
}
