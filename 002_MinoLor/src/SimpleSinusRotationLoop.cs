/*
 * Swings Target's local rotation around LocalBaseAngle by adding a sine-weighted multiple of
 * LocalAxis to the Euler angles every frame. Awake falls back to this object's transform and seeds
 * the phase from TimeOffset. OnEnable can capture the current rotation as the base, and OnDisable
 * can restore it.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace MinoLor
{
    /// <summary>
    /// This just rotates a RectTransform or a Transform
    /// if no transform is assigned this script uses the transform it is attached to.
    /// </summary>
    public class SimpleSinusRotationLoop : MonoBehaviour
    {
        public float Speed = 1f;
        public float LoopDurationInSec = 10f;
        public float Amplitude = 90f;
        public float TimeOffset;
        public Transform Target;
        public Vector3 LocalAxis = Vector3.up;
        public Vector3 LocalBaseAngle;
        public bool UpdateBaseAngleOnEnable = true;
        public bool ResetToBaseAngleOnDisable = true;

        protected float angleInRad;

        public void Awake()
        {
            if (Target == null)
                Target = transform;

            // Applies the same formula as Update to TimeOffset seconds, so several instances can
            // start at different points of the swing. Speed 1, duration 10 and offset 5 give PI/2,
            // which starts at full Amplitude.
            angleInRad = Speed * Mathf.PI * TimeOffset / LoopDurationInSec;
        }

        public void OnEnable()
        {
            if (UpdateBaseAngleOnEnable)
            {
                LocalBaseAngle = Target.localRotation.eulerAngles;
            }
        }

        public void Update()
        {
            angleInRad += Speed * Mathf.PI * Time.deltaTime / LoopDurationInSec;

            // Amplitude is in degrees and scales LocalAxis. With axis (0,1,0), Amplitude 90 and a
            // phase of PI/2, the rotation is the base plus 90 degrees around Y.
            Target.localRotation = Quaternion.Euler(
                LocalBaseAngle 
                + LocalAxis * (Mathf.Sin(angleInRad) * Amplitude)
            );
        }

        public void OnDisable()
        {
            if (ResetToBaseAngleOnDisable)
            {
                Target.localRotation = Quaternion.Euler(LocalBaseAngle);
            }
        }

    }
}
