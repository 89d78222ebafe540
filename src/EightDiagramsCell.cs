/*
 * Drives one cell of an eight-position ring. SetState toggles the highlight. SetCouldHaveGift
 * stores an item id and restarts LoadGift, which waits for the item's definition, builds the icon
 * path into mGiftPath and passes it to UpdateGiftShow. UpdateGiftShow ignores any path other than
 * the current mGiftPath. PlayGiftEmergy and both PlayDisappear overloads run Fade, which changes
 * the icon alpha linearly and turns the highlight off when fading to zero.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 八卦的一格：可领取状态、可得奖励的图标，奖励出现与消失的渐变。
/// </summary>
public class EightDiagramsCell : MonoBehaviour
{
    //八个方位，顺时针
    public enum Location
    {
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        BottomLeft,
        Left,
        TopLeft,
    }

    public UITexture mGift;
    public UILabel mName;
    //可领取时的高亮
    public GameObject mLight;

    string mGiftPath;
    int mGiftID;

    public void SetState(bool couldGet)
    {
        mLight.SetActive(couldGet);
    }

    //本格可得的奖励（物品编号），取图标显示
    public void SetCouldHaveGift(int typeID)
    {
        mGiftID = typeID;
        // Both calls use the string form because the string StopCoroutine only stops coroutines
        // started by name, so only the latest id keeps polling.
        StopCoroutine("LoadGift");
        StartCoroutine("LoadGift");
    }

    IEnumerator LoadGift()
    {
        // The request goes out on the first pass only; 20 passes of 0.2 s give up after about 4 s.
        for (int i = 0; i < 20 && !Global.mInterClient.mItemDesp2.ContainsKey(mGiftID); i++)
        {
            if (i == 0)
                Global.mInterClient.GetItemDesp(mGiftID, string.Empty);
            yield return new WaitForSeconds(0.2f);
        }
        if (!Global.mInterClient.mItemDesp2.ContainsKey(mGiftID))
            yield break;
        mGiftPath = "data/i/" + ToolsID2String.tran(Global.mInterClient.mItemDesp2[mGiftID].mIconID) + ".png";
        UpdateGiftShow(mGiftPath);
    }

    //网络图标加载完成
    public void UpdateGiftShow(string url)
    {
        // A load that finishes for an earlier gift path is dropped here.
        if (url != mGiftPath)
            return;
        byte[] buf = Global.netload.LoadData(url, (int)LoadNetData.ID.ID_ICON2);
        if (buf != null)
        {
            UpdateGift(Global.byte2texture(buf));
            mGift.alpha = 1f;
        }
    }

    public void UpdateGift(Texture2D gift)
    {
        mGift.mainTexture = gift;
    }

    //奖励出现
    public void PlayGiftEmergy(Texture2D gift, string name, System.Action playCompleted)
    {
        UpdateGift(gift);
        mName.text = name;
        StartCoroutine(Fade(0f, 1f, 0f, 0.44f, playCompleted));
    }

    //奖励消失
    public void PlayDisappear(System.Action playCompleted)
    {
        StartCoroutine(Fade(1f, 0f, 0f, 0.44f, playCompleted));
    }

    public void PlayDisappear(float delay, float duration)
    {
        StartCoroutine(Fade(1f, 0f, delay, duration, null));
    }

    IEnumerator Fade(float from, float to, float delay, float duration, System.Action completed)
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            // Fading from 1 to 0 over 0.44 s gives alpha 0.75 at t = 0.11.
            mGift.alpha = from + (to - from) * t / duration;
            yield return null;
        }
        // The loop stops before t reaches duration, so the exact end value is set here; a duration
        // of zero or less skips straight to it.
        mGift.alpha = to;
        if (to == 0f)
            mLight.SetActive(false);
        if (completed != null)
            completed();
    }
}
