using UnityEngine;

//提示指引气泡
public class PubGuideTip : MonoBehaviour
{
}
