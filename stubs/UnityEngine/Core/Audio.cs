// Engine stand-in: AudioSource as plain state; playback time advances with frames.
using System;

namespace UnityEngine
{
    public partial class AudioSource : Behaviour
    {
        AudioClip current;
        /// <summary>Another clip stops the playing one.</summary>
        public AudioClip clip { get => current; set { if (value != current) { playing = paused = false; time = 0; } current = value; } }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        bool playing, paused;
        float oneShotLeft;
        /// <summary>The clip or a one-shot is playing.</summary>
        public bool isPlaying => playing || oneShotLeft > 0;
        /// <summary>Resumes a paused source, otherwise starts the clip from its beginning.</summary>
        public void Play() { if (!paused) time = 0; paused = false; playing = true; }
        public void Stop() { playing = paused = false; time = 0; oneShotLeft = 0; }
        public void Pause() { paused = playing; playing = false; }
        public void UnPause() { if (paused) Play(); }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null) oneShotLeft = Math.Max(oneShotLeft, clip.length); }
    }
}
