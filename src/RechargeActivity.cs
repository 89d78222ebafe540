using UnityEngine;

//充值活动面板
public class RechargeActivity : MonoBehaviour
{
}
