// Stand-in for the engine's audio: AudioSource keeps its settings and whether it plays; no sound is made.
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;

        public void Play() { }

        public void Stop() { }
    }
}
