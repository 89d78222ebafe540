// Stand-in for UnityEngine's audio: sources, the listener and clips hold their values and play nothing.
namespace UnityEngine
{
    public class AudioBehaviour : Behaviour { }

    public class AudioSource : AudioBehaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float spatialBlend;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioListener : AudioBehaviour
    {
        public static float volume = 1f;
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }
    }
}
