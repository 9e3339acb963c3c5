/*
 * Moves Target back and forth along LocalAxis around LocalBasePosition by adding a sine-shaped
 * offset to its local position every frame. OnEnable can capture the current position as the base,
 * and OnDisable can restore it. Target has no fallback, so it must be assigned.
 */
using UnityEngine;

namespace MinoLor
{
    public class SimpleSinusLoop : MonoBehaviour
    {
        public float Speed = 1f;
        public float LoopDurationInSec = 10f;
        public float Amplitude = 1f;
        public Transform Target;
        public Vector3 LocalAxis = Vector3.up;
        public Vector3 LocalBasePosition;
        public bool UpdateBasePositionOnEnable = true;
        public bool ResetToBasePositionOnDisable = true;

        protected float angleInRad;

        public void OnEnable()
        {
            if (UpdateBasePositionOnEnable)
            {
                LocalBasePosition = Target.localPosition;
            }
        }

        public void Update()
        {
            // The phase grows by Speed * PI per LoopDurationInSec seconds. With Speed 1 and a
            // duration of 10, the phase is PI after 10 s, and a full sine cycle takes 20 s.
            angleInRad += Speed * Mathf.PI * Time.deltaTime / LoopDurationInSec;

            // The offset is recomputed from the base each frame rather than added to the current
            // position, so it does not build up over time.
            Target.localPosition =
                LocalBasePosition
                + LocalAxis * (Mathf.Sin(angleInRad) * Amplitude);
        }

        public void OnDisable()
        {
            if (ResetToBasePositionOnDisable)
            {
                Target.localPosition = LocalBasePosition; ;
            }
        }

    }
}
