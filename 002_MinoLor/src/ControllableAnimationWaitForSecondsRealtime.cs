/*
 * A coroutine wait that counts real time only while the given animation is not paused. The engine
 * polls keepWaiting every frame, and the wait ends once the summed unpaused time reaches the
 * duration.
 */
using UnityEngine;

namespace MinoLor
{
    /// <summary>
    /// Waits the given real (unscaled) seconds, not counting the time while the animation is paused.
    /// </summary>
    public class ControllableAnimationWaitForSecondsRealtime : CustomYieldInstruction
    {
        protected ControllableAnimationCoroutine animation;
        protected float duration;
        protected float elapsed;
        /// <summary>
        /// A value of -1 means there has been no poll yet, so the first poll only records the time
        /// and adds nothing to elapsed.
        /// </summary>
        protected float lastRealtime = -1;

        public ControllableAnimationWaitForSecondsRealtime(ControllableAnimationCoroutine animation, float time)
        {
            this.animation = animation;
            duration = time;
        }

        public override bool keepWaiting
        {
            get
            {
                float now = Time.realtimeSinceStartup;
                if (lastRealtime >= 0 && !animation.IsPaused())
                    elapsed += now - lastRealtime;
                lastRealtime = now;
                return elapsed < duration;
            }
        }
    }
}
