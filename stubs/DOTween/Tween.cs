// Tween library replacement: a tween moves its target from the value at start to the end value over its duration.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InQuad, OutQuad, InOutQuad }

    public enum RotateMode { LocalAxisAdd }

    public class Tween
    {
        /// <summary>Called once when the last loop ends (or on Complete); the tween is killed right after.</summary>
        public TweenCallback onComplete;

        readonly float duration;
        readonly Action captureStart;
        readonly Action<float> apply;
        Ease ease = Ease.OutQuad;
        int loops = 1, completedLoops;
        float elapsed;
        bool started, playing = true, active = true;

        /// <summary>Tweens play on creation; the start value is taken on their first update.</summary>
        internal Tween(float duration, Action captureStart, Action<float> apply)
        {
            this.duration = duration;
            this.captureStart = captureStart;
            this.apply = apply;
            TweenDriver.Add(this);
        }

        public bool hasLoops => loops == -1 || loops > 1;
        internal int LoopCount => loops;
        internal bool Active => active;

        internal void SetEaseNow(Ease value) => ease = value;
        internal void SetLoopsNow(int value) => loops = value;
        internal void SetPlaying(bool value) { if (active) playing = value; }

        internal void RestartNow()
        {
            if (!active) return;
            Begin();
            GoToStart();
            playing = true;
        }

        internal void RewindNow()
        {
            if (!active) return;
            playing = false;
            if (started) GoToStart();
        }

        internal void CompleteNow()
        {
            if (!active) return;
            Begin();
            elapsed = duration;
            apply(1);
            if (loops >= 0) Finish();
        }

        internal void KillNow(bool complete)
        {
            if (complete) CompleteNow();
            active = playing = false;
        }

        internal void Update(float deltaTime)
        {
            if (!active || !playing) return;
            Begin();
            elapsed += deltaTime;
            while (duration > 0 && elapsed >= duration && (loops < 0 || completedLoops + 1 < loops))
            {
                elapsed -= duration;
                completedLoops++;
            }
            apply(elapsed >= duration ? 1 : Evaluate(elapsed / duration));
            if (elapsed >= duration && loops >= 0) Finish();
        }

        void Begin()
        {
            if (started) return;
            started = true;
            captureStart();
        }

        void GoToStart()
        {
            elapsed = 0;
            completedLoops = 0;
            apply(0);
        }

        void Finish()
        {
            playing = false;
            onComplete?.Invoke();
            active = false;
        }

        float Evaluate(float t) => ease switch
        {
            Ease.InQuad => t * t,
            Ease.OutQuad => t * (2 - t),
            Ease.InOutQuad => t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t),
            _ => t
        };
    }
}

namespace DG.Tweening
{
    /// <summary>The controls, as extension methods so that a call on a null tween does nothing.</summary>
    public static class TweenExtensions
    {
        public static int Loops(this Tween t) => t == null ? 0 : t.LoopCount;
        public static bool IsActive(this Tween t) => t != null && t.Active;
        public static Tween SetEase(this Tween t, Ease ease) { t?.SetEaseNow(ease); return t; }
        /// <summary>-1 loops forever; every loop restarts from the start value.</summary>
        public static Tween SetLoops(this Tween t, int loops) { t?.SetLoopsNow(loops); return t; }
        public static Tween OnComplete(this Tween t, TweenCallback action) { if (t != null) t.onComplete = action; return t; }
        public static void Play(this Tween t) => t?.SetPlaying(true);
        public static void PlayForward(this Tween t) => t?.SetPlaying(true);
        public static void Pause(this Tween t) => t?.SetPlaying(false);
        public static void Restart(this Tween t, bool includeDelay = true) => t?.RestartNow();
        /// <summary>Back to the start value, paused.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true) => t?.RewindNow();
        /// <summary>Jumps to the end and completes; an endless tween only jumps to the end of its loop.</summary>
        public static void Complete(this Tween t) => t?.CompleteNow();
        public static void Kill(this Tween t, bool complete = false) => t?.KillNow(complete);
    }
}
