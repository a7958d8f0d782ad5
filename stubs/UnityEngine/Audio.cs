// Stand-in for the Unity engine (not Unity's code): audio keeps state only; there is no sound device.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
        public float length { get { return 1f; } }
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;
        double m_StartTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        /// <summary>From Play until Stop, or until the clip's length has passed when not looping.</summary>
        public bool isPlaying
        {
            get { return m_Playing && clip != null && (loop || Engine.time < m_StartTime + clip.length - 1e-6); }
        }

        public void Play() { m_Playing = clip != null; m_StartTime = Engine.time; }
        public void Stop() { m_Playing = false; }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() { m_Playing = false; }
    }
}
