// Part of the plain stand-in of the Unity engine (a host program, not rebuilt): audio (nothing is heard).
namespace UnityEngine
{
    /// <summary>A sound asset: a name and a length in seconds (1 unless the host says otherwise).</summary>
    public sealed class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }

        public float length { get; set; } = 1f;
    }

    /// <summary>
    /// Holds its state. isPlaying is true from Play until Stop, or until the clip's length has passed
    /// (scaled by pitch) when not looping; disabling or deactivating it stops it.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        bool playing;
        float startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null)
                    return false;
                return loop || pitch == 0f || Time.time - startTime < clip.length / Mathf.Abs(pitch);
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
                return;
            playing = true;
            startTime = Time.time;
        }

        public void Stop() { playing = false; }

        internal override void OnEngineDisable() { playing = false; }
    }
}
