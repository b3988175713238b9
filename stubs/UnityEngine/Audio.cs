// Stand-in for the Unity engine (UnityEngine): audio sources, clips and listeners. No sound is made; play state follows game time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Length in seconds (0 for a blank clip).</summary>
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, ignoreListenerVolume;
        public float spatialBlend, minDistance = 1f, maxDistance = 500f;

        bool m_Playing;
        float m_Start, m_PausedAt = -1f;

        /// <summary>True from Play until Stop/Pause, or until a non-looping clip has run its length.</summary>
        public bool isPlaying =>
            m_Playing && clip != null && (loop || (Time.time - m_Start) * pitch < clip.length);

        public void Play() { m_Playing = true; m_Start = Time.time; m_PausedAt = -1f; }
        public void Stop() { m_Playing = false; m_PausedAt = -1f; }
        public void Pause() { if (isPlaying) { m_PausedAt = Time.time - m_Start; m_Playing = false; } }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioReverbFilter : Behaviour { }
}
