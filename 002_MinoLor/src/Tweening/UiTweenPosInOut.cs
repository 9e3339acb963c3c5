/*
 * Slides a Transform between configured positions, using local position or, with
 * UseAnchorPosition, the RectTransform anchored position. In eases to InPosition and Out eases to
 * OutPostPosition. OutPrePosition is only a starting point, which In jumps to when the object
 * rests at either end. Completion sets state to Complete and calls onComplete; there are no
 * UnityEvents and no deactivation.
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
    public class UiTweenPosInOut : UiTweenDoTween
    {
        public bool InOnEnable = true;
        public float InDuration = 0.3f;
        public Vector3 InPosition;
        public float OutDuration = 0.2f;
        public Vector3 OutPrePosition;
        public Vector3 OutPostPosition;
        public bool UseAnchorPosition;
        public Transform Transform;

        public void OnEnable()
        {
            if (InOnEnable)
                In();
        }

        public void OnDisable()
        {
            UtilsDoTween.KillIfActive(inTween, outTween);
        }

        public override void In(float durationOverride = -1)
        {
            // Without a Transform the call does nothing.
            if (Transform != null)
            {
                UtilsDoTween.KillIfActive(inTween, outTween);

                // Move to Pre position.
                if (UseAnchorPosition)
                {
                    // UseAnchorPosition requires Transform to be a RectTransform. The jump happens
                    // only when the object is within 0.1 units of an end point; otherwise the move
                    // starts from where the object is. Example: with InPosition (0,0,0),
                    // OutPostPosition (0,-500,0) and the object at (0,-250,0) after an interrupted
                    // Out, there is no jump and the object moves from -250 to 0.
                    if (Vector3.Distance((Transform as RectTransform).anchoredPosition3D, OutPostPosition) < 0.1f ||
                        Vector3.Distance((Transform as RectTransform).anchoredPosition3D, InPosition) < 0.1f)
                    {
                        (Transform as RectTransform).anchoredPosition3D = OutPrePosition;
                    }
                }
                else
                {
                    if (Vector3.Distance(Transform.localPosition, OutPostPosition) < 0.1f ||
                        Vector3.Distance(Transform.localPosition, InPosition) < 0.1f)
                    {
                        Transform.localPosition = OutPrePosition;
                    }
                }

                // Actual Move
                if (UseAnchorPosition)
                    inTween = (Transform as RectTransform).DOAnchorPos3D(InPosition, durationOverride < 0 ? InDuration : durationOverride, false);
                else
                    inTween = Transform.DOLocalMove(InPosition, durationOverride < 0 ? InDuration : durationOverride, false);
                
                inAnimation.Tween = inTween;
                // In always uses InOutQuad and Out always uses InQuad; neither ease is exposed as
                // a field.
                inTween.SetEase(Ease.InOutQuad);

                state = State.Playing;
                inTween.onComplete = () =>
                {
                    state = State.Complete;

                    if (onComplete != null)
                        onComplete();
                };

                Play();
                inAnimation.Play();
            }
        }

        /// <summary>
        /// Out has no starting jump and always heads to OutPostPosition. The next In's 0.1-unit
        /// check then finds the object there and restarts it from OutPrePosition.
        /// </summary>
        public override void Out(float durationOverride = -1)
        {
            if (Transform != null)
            {
                UtilsDoTween.KillIfActive(inTween, outTween);

                if (UseAnchorPosition)
                    outTween = (Transform as RectTransform).DOAnchorPos3D(OutPostPosition, durationOverride < 0 ? OutDuration : durationOverride, false);
                else
                    outTween = Transform.DOLocalMove(OutPostPosition, durationOverride < 0 ? OutDuration : durationOverride, false);

                outAnimation.Tween = outTween;
                outTween.SetEase(Ease.InQuad);

                state = State.Playing;
                outTween.onComplete = () =>
                {
                    state = State.Complete;

                    if (onComplete != null)
                        onComplete();
                };

                Play();
                outAnimation.Play();
            }
        }
    }
}
