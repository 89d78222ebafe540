using UnityEngine;

/// <summary>
/// 八卦礼包中的一件奖励：物品编号、图标路径与图标、名称及加载状态。
/// </summary>
public class EightDiagramGift
{
    /// <summary>
    /// Each flag is set on its own; nothing here keeps them consistent.
    /// </summary>
    public int debug_id;
    public string path;
    public string name;
    public Texture2D icon;
    //物品描述已取得
    public bool isContains;
    //图标已取得
    public bool geticon;
    //图标在后台加载
    public bool bgLoad;
    //图标加载失败，放弃
    public bool abandoned;
}
