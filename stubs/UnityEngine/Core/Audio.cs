// Engine stand-in: AudioSource as plain state; playback time advances with frames.
namespace UnityEngine
{
    public partial class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; time = 0; }
        public void Stop() { isPlaying = false; time = 0; }
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = clip != null;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }
}
