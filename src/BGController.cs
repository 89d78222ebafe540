using UnityEngine;

//背景
public class BGController : MonoBehaviour
{
}
