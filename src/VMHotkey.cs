using UnityEngine;

//快捷按钮
public class VMHotkey : MonoBehaviour
{
    public bool OpenHotkey = true;//快捷按钮是否展开 (死亡时收起, 复活后展开)
}
