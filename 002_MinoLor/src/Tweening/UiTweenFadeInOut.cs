/*
 * Fades the alpha of a CanvasGroup, or of an Image when no CanvasGroup is assigned, between two
 * configured levels. In first snaps the alpha to the out level and then fades to the in level; Out
 * fades from whatever alpha is current. Both directions set state to Playing and start the base
 * and wrapped animations. On completion the matching handler raises the UnityEvent, then calls
 * onComplete, then either starts Out (after In) or deactivates the object (after Out). OnEnable
 * can start In automatically, and OnDisable stops any running tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

namespace MinoLor.Tweening
{
    /// <summary>
    /// Simple animation controller for UI elements.
    /// </summary>
    public class UiTweenFadeInOut : UiTweenDoTween
    {
        [Header("In")]
        public float FadeInAlpha = 1.0f;
        public float FadeInDuration = 0.2f;
        public Ease FadeInEase = Ease.OutQuad;
        [Tooltip("Start fading in automatically OnEnable()?")]
        public bool FadeInOnEnable = true;

        [Header("Out")]
        public float FadeOutAlpha = 0;
        public float FadeOutDuration = 0.1f;
        public Ease FadeOutEase = Ease.InQuad;
        [Tooltip("Disable this game object after fade out completed?")]
        public bool DisableAfterOut = false;
        [Tooltip("Fade Out right after In. Use this for effects.")]
        public bool AutoFadeOutAfterIn = false;

        [Header("Target (Image or Canvas Group)")]
        public Image Image;
        public CanvasGroup CanvasGroup;

        [Header("Events")]
        public UnityEvent InCompleteEvent;
        public UnityEvent OutCompleteEvent;

        /// <summary>
        /// With FadeInOnEnable set, every activation replays the fade, including reactivation after
        /// DisableAfterOut has hidden the object.
        /// </summary>
        public void OnEnable()
        {
            if (FadeInOnEnable)
                In();
        }

        public void OnDisable()
        {
            UtilsDoTween.KillIfActive(inTween, outTween);
        }

        /// <summary>
        /// When neither target is assigned the call does nothing and state is left as it was.
        /// Example with the defaults: alpha jumps to 0, then fades to 1 over 0.2 s with OutQuad. A
        /// durationOverride of 0.5 makes it 0.5 s, while -1 keeps 0.2.
        /// </summary>
        public override void In(float durationOverride = -1)
        {
            if (CanvasGroup != null)
            {
                // Earlier tweens are stopped before the alpha is reset, so an unfinished Out
                // cannot keep changing the alpha that is about to be set.
                UtilsDoTween.KillIfActive(inTween, outTween);

                // Jump to OutAlpha
                CanvasGroup.alpha = FadeOutAlpha;

                // Actual Fade
                inTween = CanvasGroup.DOFade(FadeInAlpha, durationOverride < 0 ? FadeInDuration : durationOverride);
                inAnimation.Tween = inTween;
                inTween.SetEase(FadeInEase);

                state = State.Playing;
                inTween.onComplete += () =>
                {
                    state = State.Complete;
                    onInComplete();
                };

                Play();
                inAnimation.Play();
            }
            else if (Image != null)
            {
                UtilsDoTween.KillIfActive(inTween, outTween);

                // Jump to OutAlpha
                Image.SetColorAlpha(FadeOutAlpha);

                // Actual Fade
                inTween = Image.DOFade(FadeInAlpha, durationOverride < 0 ? FadeInDuration : durationOverride);
                inAnimation.Tween = inTween;
                inTween.SetEase(FadeInEase);

                state = State.Playing;
                inTween.onComplete = () =>
                {
                    state = State.Complete;
                    onInComplete();
                };

                Play();
                inAnimation.Play();
            }
        }

        /// <summary>
        /// Listeners and onComplete run before any automatic Out, so they see the finished In
        /// before the fade-out begins.
        /// </summary>
        protected void onInComplete()
        {
            if (InCompleteEvent != null)
                InCompleteEvent.Invoke();

            if (onComplete != null)
                onComplete();

            if (AutoFadeOutAfterIn)
            {
                Out();
            }
        }

        /// <summary>
        /// There is no snap here: the fade starts from the current alpha. An Out called midway
        /// through In continues from that point to FadeOutAlpha, which by default is 0, reached
        /// over 0.1 s with InQuad.
        /// </summary>
        public override void Out(float durationOverride = -1)
        {
            if (CanvasGroup != null)
            {
                UtilsDoTween.KillIfActive(inTween, outTween);

                outTween = CanvasGroup.DOFade(FadeOutAlpha, durationOverride < 0 ? FadeOutDuration : durationOverride);
                outAnimation.Tween = outTween;
                outTween.SetEase(FadeOutEase);

                state = State.Playing;
                outTween.onComplete = () =>
                {
                    state = State.Complete;
                    onOutComplete();
                };

                Play();
                outAnimation.Play();
            }
            else if (Image != null)
            {
                UtilsDoTween.KillIfActive(inTween, outTween);

                outTween = Image.DOFade(FadeOutAlpha, durationOverride < 0 ? FadeOutDuration : durationOverride);
                outAnimation.Tween = outTween;
                outTween.SetEase(FadeOutEase);

                state = State.Playing;
                outTween.onComplete = () =>
                {
                    state = State.Complete;
                    onOutComplete();
                };

                Play();
                outAnimation.Play();
            }
        }

        protected void onOutComplete()
        {
            if (OutCompleteEvent != null)
                OutCompleteEvent.Invoke();

            if (onComplete != null)
                onComplete();

            // Deactivating triggers OnDisable, which stops the tweens. The object fades in again
            // only when it is re-enabled with FadeInOnEnable set.
            if (DisableAfterOut)
                gameObject.SetActive(false);
        }
    }
}
