using UnityEngine;

//NPC 对话框
public class DialogController : MonoBehaviour
{
}
