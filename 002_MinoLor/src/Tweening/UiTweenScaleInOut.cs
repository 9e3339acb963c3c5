/*
 * Scales a target Transform between an in scale and an out scale, applying any assigned Data
 * object each time the component is enabled. In and Out each stop running tweens first. Each then
 * starts a scale tween when the target is not already at the goal, or finishes immediately when it
 * is. On completion the matching handler raises the UnityEvent, then calls onComplete, then starts
 * Out after In or deactivates the object after Out.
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
    public class UiTweenScaleInOut : UiTweenDoTween
    {
        [Header("In")]
        public Vector3 InScale = Vector3.one;
        public float InDuration = 0.1f;
        public Ease InEase = Ease.OutQuad;
        [Tooltip("Start fading in automatically OnEnable()?")]
        public bool InOnEnable = false;

        [Header("Out")]
        public Vector3 OutScale = Vector3.one;
        public float OutDuration = 0.05f;
        public Ease OutEase = Ease.InQuad;
        [Tooltip("Disable this game object after fade out completed?")]
        public bool DisableAfterOut = false;
        [Tooltip("Fade Out right after In. Use this for effects.")]
        public bool AutoOutAfterIn = false;

        [Header("Target ")]
        public Transform Target;

        [Header("Events")]
        public UnityEvent InCompleteEvent;
        public UnityEvent OutCompleteEvent;

        public UiTweenScaleInOutData Data;

        public void OnEnable()
        {
            // Data is applied before In, so whatever it changes on this component is in place when
            // In reads the fields.
            ApplyData();

            if (InOnEnable)
                In();
        }

        public void ApplyData()
        {
            if (Data != null)
            {
                Data.ApplyTo(this);
            }
        }

        public void OnDisable()
        {
            UtilsDoTween.KillIfActive(inTween, outTween);
        }

        /// <summary>
        /// A null Target makes this call do nothing.
        /// </summary>
        public override void In(float durationOverride = -1)
        {
            if (Target != null)
            {
                UtilsDoTween.KillIfActive(inTween, outTween);

                // The squared distance is compared, so the 0.000001 threshold equals a distance of
                // 0.001. Example: a localScale of (1,1,1) and the default InScale of (1,1,1) give
                // 0. No tween runs, and the completion handlers fire at once, within this same
                // call.
                if (Vector3.SqrMagnitude(Target.localScale - InScale) > 0.000001f)
                {
                    inTween = Target.DOScale(InScale, durationOverride < 0 ? InDuration : durationOverride);
                    inAnimation.Tween = inTween;
                    inTween.SetEase(InEase);

                    state = State.Playing;
                    inTween.onComplete = () =>
                    {
                        state = State.Complete;
                        onInComplete();
                    };

                    Play();
                    inAnimation.Play();
                }
                else
                {
                    state = State.Complete;
                    onInComplete();
                }
            }
        }

        /// <summary>
        /// The handlers can fire synchronously from In or Out. With AutoOutAfterIn set and the
        /// default InScale and OutScale both (1,1,1), a target already at that scale completes In
        /// and Out in one call chain.
        /// </summary>
        protected void onInComplete()
        {
            if (InCompleteEvent != null)
                InCompleteEvent.Invoke();

            if (onComplete != null)
                onComplete();

            if (AutoOutAfterIn)
            {
                Out();
            }
        }

        /// <summary>
        /// Follows the same steps as In: stop, compare against the 0.001 threshold, then tween or
        /// complete at once. With the defaults it scales to OutScale over 0.05 s with InQuad.
        /// </summary>
        public override void Out(float durationOverride = -1)
        {
            if (Target != null)
            {
                // As in In, running tweens are stopped even when no new scale tween is needed.
                UtilsDoTween.KillIfActive(inTween, outTween);

                // Only Scale if the target is not close to the target scale.
                if (Vector3.SqrMagnitude(Target.localScale - OutScale) > 0.000001f)
                {
                    outTween = Target.DOScale(OutScale, durationOverride < 0 ? OutDuration : durationOverride);
                    outAnimation.Tween = outTween;
                    outTween.SetEase(OutEase);

                    state = State.Playing;
                    outTween.onComplete = () =>
                    {
                        state = State.Complete;
                        onOutComplete();
                    };

                    Play();
                    outAnimation.Play();
                }
                else
                {
                    state = State.Complete;
                    onOutComplete();
                }
            }
        }

        protected void onOutComplete()
        {
            if (OutCompleteEvent != null)
                OutCompleteEvent.Invoke();

            if (onComplete != null)
                onComplete();

            // Deactivating calls OnDisable, which stops the tweens. On the next enable, OnEnable
            // reapplies Data and scales in again only when InOnEnable is set.
            if (DisableAfterOut)
                gameObject.SetActive(false);
        }
    }
}
