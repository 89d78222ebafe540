/*
 * Only holds map music clips as inspector fields, each named by a number.
 */
using UnityEngine;

//地图背景音乐 (循环播放)
[RequireComponent(typeof(AudioSource))]
public class TenLoopSound : MonoBehaviour
{
    public AudioClip _8102, _8901, _10301, _10302, _10303, _10304, _10305, _10306, _10307, _10308;
}
