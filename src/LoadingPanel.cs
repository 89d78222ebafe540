using UnityEngine;

//加载面板
public class LoadingPanel : MonoBehaviour
{
}
