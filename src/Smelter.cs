using UnityEngine;

//熔炉面板
public class Smelter : MonoBehaviour
{
    public GameObject ZBQHPanel;//装备强化页
}
