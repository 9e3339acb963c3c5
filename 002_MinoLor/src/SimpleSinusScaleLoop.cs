/*
 * Pulses Target's local scale by adding LocalScaleDelta times a sine value plus AmplitudeOffset to
 * a remembered base scale each frame. OnEnable can memorize the current scale as the base, and
 * OnDisable can restore it.
 */
using UnityEngine;

namespace MinoLor
{
    public class SimpleSinusScaleLoop : MonoBehaviour
    {
        public float LoopDurationInSec = 1f;
        public float Amplitude = 1f;
        public float AmplitudeOffset;
        public Transform Target;
        public Vector3 LocalScaleDelta = new Vector3(0.2f, 0.2f, 0.2f);
        protected Vector3 localBaseScale = Vector3.one;
        public bool MemorizeScaleOnEnable = true;
        public bool ResetOnDisable = true;

        protected float angleInRad;

        public void OnEnable()
        {
            if (MemorizeScaleOnEnable)
            {
                localBaseScale = Target.localScale;
            }
        }

        public void Update()
        {
            // Unlike the other loops there is no Speed factor, so the phase reaches PI after
            // LoopDurationInSec. With the default of 1, a full sine cycle takes 2 s.
            angleInRad += Mathf.PI * Time.deltaTime / LoopDurationInSec;

            // Scale is base plus delta times (sin * Amplitude + AmplitudeOffset). With base 1,
            // delta 0.2, Amplitude 1 and offset 0, the scale ranges from 0.8 to 1.2.
            Target.localScale =
                localBaseScale
                + LocalScaleDelta * ((Mathf.Sin(angleInRad) * Amplitude) + AmplitudeOffset);
        }

        public void OnDisable()
        {
            if (ResetOnDisable)
            {
                Target.localScale = localBaseScale;
            }
        }

    }
}
