// Stand-in for UnityEngine's audio types: nothing is heard; playing a clip prints "sound: <clip name>" (the speaker's stand-in).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip(string name) { this.name = name; }

        /// <summary>
        /// Always 0 here, unlike Unity's clip duration, so a non-looping source never reports
        /// isPlaying true.
        /// </summary>
        public float length => 0f;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        private bool m_playing;
        private float m_startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying =>
            m_playing && clip != null && (loop || Time.time - m_startTime < clip.length);

        public void Play()
        {
            m_playing = false;
            if (clip == null || !isActiveAndEnabled)
                return;
            m_playing = true;
            m_startTime = Time.time;
            if (AudioListener.volume > 0f && volume > 0f)
                EngineHost.Print("sound: " + clip.name);
        }

        public void Stop() { m_playing = false; }
    }
}
