using UnityEngine;

// 主角受伤/死亡音效: PlaySound(id) 播放 Audio/id
public class mHeroSound : MonoBehaviour
{
	void Awake ()
	{
		if (GetComponent<AudioSource> () == null) {
			gameObject.AddComponent<AudioSource> ();
		}
	}

	public void PlaySound (int id)
	{
		AudioSource audio = GetComponent<AudioSource> ();
		audio.clip = Resources.Load ("Audio/" + id, typeof(AudioClip)) as AudioClip;
		audio.Play ();
	}
}
