using UnityEngine;

//开服活动面板
public class KaifuActivityPanel : MonoBehaviour
{
}
