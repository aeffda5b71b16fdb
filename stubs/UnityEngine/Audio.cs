// Stand-in for the engine's audio: AudioSource keeps the settings it is given; Play and Stop do nothing, as no sound is made.
namespace UnityEngine
{
    public enum AudioRolloffMode { Linear }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float maxDistance { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }

        public void Play() { }

        public void Stop() { }
    }
}
