using UnityEngine;

//坐标
public class coordinate : MonoBehaviour
{
}
