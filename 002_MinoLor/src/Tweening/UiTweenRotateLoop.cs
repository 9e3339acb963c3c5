/*
 * Spins a Transform endlessly around its local z axis while the component is enabled, and pauses
 * the spin when it is disabled. The looping tween is built on first access and kept, so later In
 * calls resume that same tween.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace MinoLor.Tweening
{
    /// <summary>
    /// Simple animation controller for UI elements.
    /// </summary>
    public class UiTweenRotateLoop : UiTween
    {
        public float LoopDurationInSec = 10f;

        [Range(-1, 1)]
        public int Direction = 1;

        public Transform Transform;

        protected Tween loopTween;
        public Tween LoopTween
        {
            get
            {
                if (loopTween == null)
                {
                    // Each loop adds 360 * Direction degrees over LoopDurationInSec, so with the
                    // defaults a full turn takes 10 s. A Direction of -1 reverses the spin, and 0
                    // gives no rotation.
                    loopTween = Transform.DOLocalRotate(new Vector3(0, 0, 360 * Direction), LoopDurationInSec, RotateMode.LocalAxisAdd);
                    loopTween.SetEase(Ease.Linear).SetLoops(-1);
                }
                return loopTween;
            }
        }

        public void OnEnable()
        {
            In();
        }

        public void OnDisable()
        {
            Out();
        }

        public override void In(float durationOverride = -1)
        {
            LoopTween.PlayForward();

            Play();
            // The loop never ends, so In reports completion at once.
            state = State.Complete;

            if (onComplete != null)
                onComplete();
        }

        public override void Out(float durationOverride = -1)
        {
            LoopTween.Pause();
            Kill(false, false);
        }
    }
}
