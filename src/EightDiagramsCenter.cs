/*
 * Shows the energy count and reveals gifts one at a time: ShowGift turns the collider off, sets
 * the texture and name, fades the icon in over 0.44 s, holds it for 0.5 s, then calls back. The
 * collider stays off until OpenCollider, which also hides the icon.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 八卦中心的勾玉：能量点数，勾玉礼包奖励的逐个显示（显示期间不可点击）。
/// </summary>
public class EightDiagramsCenter : MonoBehaviour
{
    public UILabel mEnergyPoint;
    public UITexture mGift;
    public UILabel mGiftName;
    public Collider mCollider;

    public void SetEnergyPoint(int point)
    {
        mEnergyPoint.text = point.ToString();
    }

    public void OpenCollider()
    {
        mCollider.enabled = true;
        mGift.gameObject.SetActive(false);
    }

    public void ShowGift(Texture2D gift, string name, System.Action playCompleted)
    {
        mCollider.enabled = false;
        UpdateGift(gift);
        mGiftName.text = name;
        mGift.gameObject.SetActive(true);
        StartCoroutine(Show(playCompleted));
    }

    IEnumerator Show(System.Action playCompleted)
    {
        for (float t = 0f; t < 0.44f; t += Time.deltaTime)
        {
            mGift.alpha = t / 0.44f;
            yield return null;
        }
        mGift.alpha = 1f;
        yield return new WaitForSeconds(0.5f);
        // Called without a null check, so ShowGift needs a real callback.
        playCompleted();
    }

    public void UpdateGift(Texture2D gift)
    {
        mGift.mainTexture = gift;
    }
}
