/*
 * Gem inlay panel: InlayTask holds the chosen gem type per hole, Hole_Click opens the gem popup at
 * the clicked hole, and Update polls NetLoadData each frame for queued icon URLs, attaching each
 * as a new material once its bytes arrive.
 */
using UnityEngine;
using System.Collections.Generic;

//宝石镶嵌
public class XiangQian : MonoBehaviour
{
    public class Target
    {
        public InterMsg.InterItemDef ItemDef;//要镶嵌的装备
    }

    public Target XQTarget = new Target();
    public int[] InlayTask = new int[4];//各孔待镶嵌的宝石 typeID, 0 为空
    public Shader mShader;
    public GemsPopup mGemsPopup;//宝石选择
    private List<KeyValuePair<UITexture, string>> mTextureTasks = new List<KeyValuePair<UITexture, string>>();

    public void SelectGemToHole(int hole, int typeID)
    {
        InlayTask[hole] = typeID;
    }

    //点中一个孔 (名为 "孔序号_宝石类型", 类型 0-5 或 100 按装备属性): 弹出合适的宝石
    void Hole_Click(GameObject hole)
    {
        // A hole named "2_100" gives index 2 and type 100; the index must be 0 to 3 to fit
        // InlayTask.
        string[] s = hole.name.Split('_');
        BSXQHole h = new BSXQHole();
        h.HoleIndex = int.Parse(s[0]);
        h.type = int.Parse(s[1]);
        h.gemID = InlayTask[h.HoleIndex];
        if (mGemsPopup.gameObject.activeSelf) mGemsPopup.ClosePopup();//开着的先关掉, 清掉上一个孔的宝石
        mGemsPopup.Init(h, hole.transform.localPosition.x, hole.transform.localPosition.y, false, false);
    }

    //图标还没下载好, 等下好再贴
    public void AddTextureTask(UITexture texture, string url)
    {
        mTextureTasks.Add(new KeyValuePair<UITexture, string>(texture, url));
    }

    void Update()
    {
        // Going backwards lets RemoveAt drop a finished task without skipping the next one.
        for (int i = mTextureTasks.Count - 1; i >= 0; i--)
        {
            // For an uncached URL this starts a download whose completion is sent as uiToui
            // message 288; polling continues either way until the bytes are cached.
            byte[] data = Global.netload.LoadData(mTextureTasks[i].Value, 288);
            if (data == null) continue;
            Material material = new Material(mShader);
            material.mainTexture = Global.byte2texture(data);
            mTextureTasks[i].Key.material = material;
            mTextureTasks.RemoveAt(i);
        }
    }
}
