/*
 * Holds the login music clip; RequireComponent adds an AudioSource to play it.
 */
using UnityEngine;

//登录音乐
[RequireComponent(typeof(AudioSource))]
public class DengLuSound : MonoBehaviour
{
    public AudioClip _10300;
}
