using UnityEngine;

//场景音效
public class SceneSound : MonoBehaviour
{
}
