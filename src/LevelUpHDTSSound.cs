/*
 * Each call loads a numbered clip from Resources and plays it on the AudioSource that
 * RequireComponent keeps attached.
 */
using UnityEngine;

//升级与活动推送音效
[RequireComponent(typeof(AudioSource))]
public class LevelUpHDTSSound : MonoBehaviour
{

    //播放 Resources 的 Audio/<id>
    public void PlaySound(int id)
    {
        AudioSource audio = GetComponent<AudioSource>();
        audio.clip = Resources.Load("Audio/" + id, typeof(AudioClip)) as AudioClip;
        audio.Play();
    }
}
