/*
 * Rotates a target around z in steps: each cycle turns RotationPerCycle degrees over
 * RotationDuration and then holds for IntervalDuration. The angle is computed from one accumulated
 * timer on the game timescale, so the timer alone fully defines the pose. Rewinding stores only
 * that timer.
 */
using UnityEngine;
using MinoLor;
using Zenvelin.Rewind;

namespace Zenvelin.SBR2
{
    public class RotateInLevel : MonoBehaviour, IRewindable
    {
        /// <summary>
        /// Rewind snapshot holding just the timer, from which Update rebuilds the angle.
        /// </summary>
        public class RewindableRotateInLevel
        {
            public float Timer;

            public RewindableRotateInLevel(float Timer)
            {
                this.Timer = Timer;
            }

            public override string ToString()
            {
                return " * RewindableRotateInLevel\n"
                    + "    - Timer: " + Timer + "\n"
                    ;
            }
        }

        public GameTimeReference GameTimescale;
        public Transform Target;

        [SerializeField]
        protected float RotationPerCycle = 90f;
        [SerializeField]
        protected float RotationDuration = 2f;
        [SerializeField]
        protected float IntervalDuration = 2f;

        /// <summary>
        /// Elapsed game time since the last reset, from which cycle count and phase are derived.
        /// </summary>
        protected float timer;
        protected float initialRotation;

        protected bool paused = false;

        public void Awake()
        {
            if (Target == null)
            {
                Target = transform;
            }
            // Every angle is an offset from this z angle, read once in Awake.
            initialRotation = Target.localRotation.eulerAngles.z;
        }

        public void Update()
        {
            if (!paused)
            {
                timer += GameTimescale.deltaTime;

                // Example: rotation 2 s, interval 2 s, 90 degrees per cycle. At timer 5,
                // timeInCycle is 1 and cycleCount is 1, giving initial plus 135. At timer 3, the
                // hold branch gives initial plus 90.
                float timeInCycle = timer % (RotationDuration + IntervalDuration);
                int cycleCount = Mathf.FloorToInt(timer / (RotationDuration + IntervalDuration));

                if (timeInCycle <= RotationDuration)
                {
                    float newRotation = initialRotation + (cycleCount * RotationPerCycle) + RotationPerCycle * (timeInCycle / RotationDuration);
                    Target.SetLocalEulerAngleZ(newRotation);
                }
                else
                {
                    // During the hold the target stays at the end angle of the current cycle.
                    float newRotation = initialRotation + (cycleCount + 1) * RotationPerCycle;
                    Target.SetLocalEulerAngleZ(newRotation);
                }
            }
        }

        public void SetPaused(bool paused)
        {
            this.paused = paused;
        }

        public void SetRotationPerCycle(float rotation)
        {
            // Each setter restarts the timer, so the next Update snaps the target back near
            // initialRotation and the cycle starts over with the new value.
            timer = 0f;
            this.RotationPerCycle = rotation;
        }

        public void SetRotationDuration(float duration)
        {
            timer = 0f;
            this.RotationDuration = duration;
        }

        public void SetIntervalDuration(float duration)
        {
            timer = 0f;
            this.IntervalDuration = duration;
        }

        /// <summary>
        /// Clears the timer and sets the angle directly, so the pose is right even while paused.
        /// </summary>
        public void Reset()
        {
            timer = 0f;
            if (Target != null)
            {
                Target.SetLocalEulerAngleZ(initialRotation);
            }
        }

        public void RewindSetState(object state)
        {
            RewindableRotateInLevel rewindState = state as RewindableRotateInLevel;
            this.timer = rewindState.Timer;

            // Update applies the restored angle at once; when not paused, it also adds one frame
            // of deltaTime to the restored timer.
            this.Update();
        }

        public object RewindGetState()
        {
            return new RewindableRotateInLevel(timer);
        }
    }
}
