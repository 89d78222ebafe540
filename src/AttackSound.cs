using UnityEngine;

// 攻击音效
public class AttackSound : MonoBehaviour
{
}
