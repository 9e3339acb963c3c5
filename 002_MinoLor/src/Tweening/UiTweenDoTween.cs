/*
 * Keeps separate wrapped DOTween tweens for the in and out directions and routes the base
 * animation controls to whichever of them is running. The inTween and outTween properties read and
 * write straight through to the two ControllableAnimationDoTween wrappers. A tween a subclass
 * assigns therefore becomes the one that pause, kill, rewind and the infinity check act on.
 */
using UnityEngine;
using DG.Tweening;

namespace MinoLor.Tweening
{
    /// <summary>
    /// Simple animation controller for UI elements.
    /// </summary>
    public class UiTweenDoTween : UiTween
    {
        /// <summary>
        /// Both wrappers are created empty, so they exist before any tween is assigned and the
        /// control overrides can call them without null checks.
        /// </summary>
        protected ControllableAnimationDoTween inAnimation = new ControllableAnimationDoTween(null);
        protected ControllableAnimationDoTween outAnimation = new ControllableAnimationDoTween(null);

        protected DG.Tweening.Tween inTween
        {
            get => inAnimation.Tween;
            set => inAnimation.Tween = value;
        }
        protected DG.Tweening.Tween outTween
        {
            get => outAnimation.Tween;
            set => outAnimation.Tween = value;
        }

        public override void Play()
        {
            base.Play();
        }

        public override void SetPaused(bool pause)
        {
            base.SetPaused(pause);

            if (inAnimation.IsPlaying())
                inAnimation.SetPaused(pause);
            if (outAnimation.IsPlaying())
                outAnimation.SetPaused(pause);
        }

        /// <summary>
        /// Each wrapped tween is killed only while it is playing, and before the base Kill, with
        /// the same rewind and complete flags.
        /// </summary>
        public override void Kill(bool rewind = true, bool complete = false)
        {
            if (inAnimation.IsPlaying())
                inAnimation.Kill(rewind, complete);
            if (outAnimation.IsPlaying())
                outAnimation.Kill(rewind, complete);

            base.Kill(rewind, complete);
        }

        public override void Rewind()
        {
            base.Rewind();

            inAnimation.Rewind();
            outAnimation.Rewind();
        }

        /// <summary>
        /// The in tween is checked first; the base answer is used only when neither wrapped tween
        /// is playing.
        /// </summary>
        public override bool IsInfinite()
        {
            if (inAnimation.IsPlaying())
                return inAnimation.IsInfinite();
            if (outAnimation.IsPlaying())
                return outAnimation.IsInfinite();

            return base.IsInfinite();
        }
    }
}
