using UnityEngine;

//使用物品音效
public class UseItemSound : MonoBehaviour
{
    void Awake()
    {
        if (GetComponent<AudioSource>() == null) gameObject.AddComponent<AudioSource>();
    }

    //播放 Resources 的 Audio/<id>
    public void PlaySound(int id)
    {
        AudioSource audio = GetComponent<AudioSource>();
        audio.clip = Resources.Load("Audio/" + id, typeof(AudioClip)) as AudioClip;
        audio.Play();
    }
}
