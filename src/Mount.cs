using UnityEngine;

//坐骑面板
public class Mount : MonoBehaviour
{
}
