using UnityEngine;

//登录音乐
public class DengLuSound : MonoBehaviour
{
    public AudioClip _10300;

    void Awake()
    {
        if (GetComponent<AudioSource>() == null) gameObject.AddComponent<AudioSource>();
    }
}
