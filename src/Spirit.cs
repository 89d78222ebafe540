using UnityEngine;

//精灵塔面板
public class Spirit : MonoBehaviour
{
}
