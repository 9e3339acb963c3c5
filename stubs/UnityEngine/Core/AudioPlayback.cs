// Engine stand-in: AudioSource playback that advances with frames (delayed start, clip time at its pitch, loop or end, one-shots).
namespace UnityEngine
{
    public partial class AudioSource
    {
        float delayLeft;

        public void PlayDelayed(float delay) { Play(); delayLeft = delay; }

        /// <summary>Called once per frame by EngineLoop: playing sources of active objects advance; a clip that ends without loop stops at its end.</summary>
        internal static void AdvancePlayback(float deltaTime)
        {
            foreach (var source in FindObjectsOfType<AudioSource>())
            {
                if (source.enabled) source.oneShotLeft -= deltaTime;
                if (!source.playing || !source.enabled || source.clip == null) continue;
                float dt = deltaTime;
                if (source.delayLeft > 0) { float used = System.Math.Min(dt, source.delayLeft); source.delayLeft -= used; dt -= used; }
                source.time += dt * System.Math.Abs(source.pitch);
                if (source.time < source.clip.length) continue;
                if (source.loop && source.clip.length > 0) source.time %= source.clip.length;
                else { source.time = source.clip.length; source.playing = false; }
            }
        }
    }
}
