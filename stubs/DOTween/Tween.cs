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
        public int Loops() => loops;
        public bool IsActive() => active;

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        /// <summary>-1 loops forever; every loop restarts from the start value.</summary>
        public Tween SetLoops(int loops) { this.loops = loops; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        public void Play() { if (active) playing = true; }
        public void PlayForward() => Play();
        public void Pause() { if (active) playing = false; }

        public void Restart(bool includeDelay = true)
        {
            if (!active) return;
            Begin();
            GoToStart();
            playing = true;
        }

        /// <summary>Back to the start value, paused.</summary>
        public void Rewind(bool includeDelay = true)
        {
            if (!active) return;
            playing = false;
            if (started) GoToStart();
        }

        /// <summary>Jumps to the end and completes; an endless tween only jumps to the end of its loop.</summary>
        public void Complete()
        {
            if (!active) return;
            Begin();
            elapsed = duration;
            apply(1);
            if (loops >= 0) Finish();
        }

        public void Kill(bool complete = false)
        {
            if (complete) Complete();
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
