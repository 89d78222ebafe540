using UnityEngine;

//翅膀面板
public class Wing : MonoBehaviour
{
}
