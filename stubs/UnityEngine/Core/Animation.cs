// Engine stand-in: legacy Animation with named clips; a clip plays for its length in frame time (nothing is animated).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public partial class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        AnimationClip playing;
        float playStart;

        /// <summary>The default clip, played by Play().</summary>
        public AnimationClip clip { get; set; }
        public bool isPlaying => playing != null && Time.time - playStart < playing.length;

        public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip;
        public AnimationClip GetClip(string name) => clips.TryGetValue(name, out var c) ? c : null;

        public bool Play() => Start(clip);
        public bool Play(string animation) => Start(GetClip(animation));
        public void Stop() => playing = null;

        bool Start(AnimationClip c)
        {
            if (c == null) return false;
            playing = c;
            playStart = Time.time;
            return true;
        }
    }
}
