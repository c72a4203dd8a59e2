// Stand-in of the Unity engine (AudioClip, AudioSource, AudioRolloffMode): written for this project's headless build, not the engine itself.
// No sound: a source keeps its values, and Play starts nothing (isPlaying stays false).
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public float time;
        public float spread;
        public AudioRolloffMode rolloffMode;

        public bool isPlaying { get { return false; } }

        public void Play() { time = 0f; }
        public void Stop() { time = 0f; }
        public void Pause() { }
    }
}
