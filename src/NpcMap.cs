using UnityEngine;

// NPC 小地图
public class NpcMap : MonoBehaviour
{
}
