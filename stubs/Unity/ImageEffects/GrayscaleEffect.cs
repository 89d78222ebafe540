// Stand-in for Unity Standard Assets' GrayscaleEffect: a camera image effect; nothing is rendered here, so it only exists.
public class GrayscaleEffect : UnityEngine.MonoBehaviour { }
