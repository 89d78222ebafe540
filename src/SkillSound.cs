/*
 * Each call swaps the clip on the one attached AudioSource, so a new sound cuts off a sound still
 * playing.
 */
using UnityEngine;

// 技能音效: PlaySound(id) 播放 Audio/id
[RequireComponent(typeof(AudioSource))]
public class SkillSound : MonoBehaviour
{
	public void PlaySound (int id)
	{
		AudioSource audio = GetComponent<AudioSource> ();
		audio.clip = Resources.Load ("Audio/" + id, typeof(AudioClip)) as AudioClip;
		audio.Play ();
	}
}
