using UnityEngine;

//新日常面板
public class NewRiChang : MonoBehaviour
{
}
