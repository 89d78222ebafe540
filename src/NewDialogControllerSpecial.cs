using UnityEngine;

//特殊 NPC 对话框
public class NewDialogControllerSpecial : MonoBehaviour
{
}
