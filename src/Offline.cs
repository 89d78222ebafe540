using UnityEngine;

//离线挂机面板
public class Offline : MonoBehaviour
{
}
