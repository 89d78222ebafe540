using UnityEngine;

//熔炉提示音效
public class SmelterTipsSound : MonoBehaviour
{
}
