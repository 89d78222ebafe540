/*
 * Fills one bulletin entry from its data and keeps the target and data so that a click can hand
 * the entry back to the target; an image entry fetches its picture from a URL in a coroutine.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 公告列表中的一项：文本公告显示标题，图片公告显示图片；点击后打开详情。
/// </summary>
public class BullebtinPrefab : MonoBehaviour
{
    public UISprite BG;
    public UITexture mTexture;
    public UILabel mTitle;

    GameObject mTarget;
    BullentinData mData;

    public void SetData(GameObject target, BullentinData data)
    {
        mTarget = target;
        mData = data;
        mTitle.text = data.title;
        // Type "22" picks the image layout, which hides the background and shows the texture; any
        // other type does the reverse.
        bool isImage = data.Type == "22";
        BG.gameObject.SetActive(!isImage);
        mTexture.gameObject.SetActive(isImage);
        if (isImage && !string.IsNullOrEmpty(data.textureUrl))
        {
            StartCoroutine(LoadTexture(data.textureUrl));
        }
    }

    IEnumerator LoadTexture(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // On a download error the texture is left as it was.
        if (string.IsNullOrEmpty(www.error))
        {
            mTexture.mainTexture = Global.byte2texture(www.bytes);
        }
        www.Dispose();
    }

    void OnClick()
    {
        mTarget.SendMessage("ShowDetail_Click", mData);
    }
}
