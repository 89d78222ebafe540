using UnityEngine;

//交易所
public class Transaction : MonoBehaviour
{
    /// <summary>
    /// Defaults to false; nothing in this class sets it.
    /// </summary>
    public bool mDragAddPanelSlider;//正在拖动上架面板的滚动条

    //上架面板的滚动条 (面板本身不在这些文件里)
    public void AddPanelSlider()
    {
    }
}
