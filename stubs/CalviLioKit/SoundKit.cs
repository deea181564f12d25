// Small working replacement of the maker's kit, which is not served: the sound service.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalviLioKit
{
    /// <summary>
    /// Plays each clip on a source of its own, on a child object named after the clip, removed once
    /// it has stopped playing (stopped, or a non-looping clip's length over). While the music
    /// preference is off, the music channel's sources are muted.
    /// </summary>
    public class SoundKit : MonoBehaviour
    {
        readonly List<(AudioSource source, SoundKitChannel channel)> sources =
            new List<(AudioSource source, SoundKitChannel channel)>();
        bool isMusicOn = true;

        /// <summary>
        /// Raised by ToggleMusicPreference with the new preference.
        /// </summary>
        public event Action<bool> onMusicPreferenceChanged;

        /// <summary>
        /// Returns the new source, already playing, so the caller may loop, fade or stop it.
        /// </summary>
        public AudioSource PlayClip(AudioClip clip, SoundKitChannel channel = SoundKitChannel.SFX_CHANNEL)
        {
            GameObject holder = new GameObject(clip != null ? clip.name : "Sound");
            holder.transform.SetParent(transform);
            AudioSource source = holder.AddComponent<AudioSource>();
            source.mute = channel == SoundKitChannel.MUSIC_CHANNEL && !isMusicOn;
            PlayClip(clip, source);
            sources.Add((source, channel));
            return source;
        }

        public void PlayClip(AudioClip clip, AudioSource source)
        {
            source.clip = clip;
            source.Play();
        }

        /// <summary>
        /// On by default.
        /// </summary>
        public bool GetMusicPreference()
        {
            return isMusicOn;
        }

        public void ToggleMusicPreference()
        {
            isMusicOn = !isMusicOn;
            foreach (var entry in sources)
            {
                if (entry.channel == SoundKitChannel.MUSIC_CHANNEL && entry.source != null)
                {
                    entry.source.mute = !isMusicOn;
                }
            }
            onMusicPreferenceChanged?.Invoke(isMusicOn);
        }

        void Update()
        {
            for (int i = sources.Count - 1; i >= 0; i--)
            {
                AudioSource source = sources[i].source;
                if (source == null || !source.isPlaying)
                {
                    if (source != null)
                    {
                        Destroy(source.gameObject);
                    }
                    sources.RemoveAt(i);
                }
            }
        }
    }
}
