/*
 * Drives a coroutine made by a factory on an owning MonoBehaviour and tracks its Playing, Killed
 * or Complete state. The factory receives this instance, so the routine can call Complete when it
 * is done and register child animations with PushAnimation and PopAnimation. Registered children
 * are killed on Play, paused with SetPaused, and get the same Kill and Rewind calls as this
 * animation. State becomes Complete only through Complete or Kill with complete true; the
 * coroutine ending on its own does not change it. Both WaitToFinish overloads poll IsPlaying until
 * it turns false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace MinoLor
{
    public class ControllableAnimationCoroutine : IControllableAnimation
    {
        public enum State
        {
            Playing, Killed, Complete
        }

        /// <summary>
        /// Handle used to stop the routine; null before the first Play and after Kill or Rewind.
        /// </summary>
        protected UnityEngine.Coroutine coroutine;
        /// <summary>
        /// Called on each Play with this instance, so the routine it returns can call Complete,
        /// PushAnimation or PopAnimation on the animation driving it.
        /// </summary>
        protected System.Func<ControllableAnimationCoroutine, IEnumerator> coroutineFunc;
        protected System.Action onStart;
        protected System.Action onComplete;
        protected MonoBehaviour owningBehaviour;
        /// <summary>
        /// Runs last in Rewind, after children are rewound and the coroutine is stopped.
        /// </summary>
        protected System.Action rewind;
        protected bool isPaused;

        /// <summary>
        /// Starts as Killed, so before the first Play IsCompleteOrKilled is true and both
        /// WaitToFinish overloads return at once.
        /// </summary>
        protected State state = State.Killed;

        /// <summary>
        /// An optional list of other controllable animations currently playing.
        /// </summary>
        protected List<IControllableAnimation> currentAnimations = new List<IControllableAnimation>(1);

        /// <summary>
        /// Example call:
        /// <code>
        /// new ControllableAnimationCoroutine(
        ///     coroutineFunc: (animation) => MoveAnimation(transform, new Vector3(x, y, z), duration),
        ///     rewind: () => rectTransform.localPosition = defaultPosition,
        ///     onStart: () => isTranslating = true,
        ///     onComplete: () => isTranslating = false,
        ///     owningBehaviour: this
        /// );
        /// </code>
        /// </summary>
        public ControllableAnimationCoroutine(System.Func<ControllableAnimationCoroutine, IEnumerator> coroutineFunc, MonoBehaviour owningBehaviour, System.Action rewind = null, System.Action onStart = null, System.Action onComplete = null)
        {
            this.coroutineFunc = coroutineFunc;
            this.owningBehaviour = owningBehaviour;
            this.rewind = rewind;
            this.onStart = onStart;
            this.onComplete = onComplete;
        }

        /// <summary>
        /// Children registered here are killed on the next Play and get this animation's SetPaused,
        /// Kill and Rewind calls until removed with PopAnimation.
        /// </summary>
        public void PushAnimation(IControllableAnimation animation)
        {
            currentAnimations.AddIfNotContained(animation);
        }

        public void PopAnimation(IControllableAnimation animation)
        {
            currentAnimations.Remove(animation);
        }

        /// <summary>
        /// Does not stop the coroutine: when called from inside the routine, the routine keeps
        /// running until its next yield or its end.
        /// </summary>
        public void Complete()
        {
            state = State.Complete;
            onComplete?.Invoke();
        }

        public virtual void Play()
        {
            state = State.Playing;
            isPaused = false;

            // Children from an earlier run are killed with default arguments (rewind true, not
            // complete), so they reset before the new routine starts; the list itself is kept.
            if (currentAnimations.Count > 0)
            {
                foreach (var animation in currentAnimations)
                {
                    animation.Kill();
                }
            }

            // Stop any previous version of this animation to make sure onComplete is not called too early (when last coroutine gets killed).
            if (coroutine != null)
                owningBehaviour.StopCoroutine(coroutine);

            onStart?.Invoke();
            
            // Unity runs the new routine up to its first yield inside StartCoroutine, so onStart
            // has already run and state is already Playing when that code executes.
            coroutine = owningBehaviour.StartCoroutine(coroutineFunc(this));
        }

        public virtual void SetPaused(bool pause)
        {
            // Calls made while not Playing are ignored and children are left as they are. Nothing
            // here halts the coroutine itself; isPaused only changes what IsPaused returns.
            if (IsPlaying())
            {
                isPaused = pause;
                if (currentAnimations.Count > 0)
                {
                    foreach (var animation in currentAnimations)
                    {
                        animation.SetPaused(pause);
                    }
                }
            }
        }

        public virtual void Kill(bool rewind = true, bool complete = false)
        {
            // Example: Kill(rewind: false, complete: true) completes every child, stops the
            // routine so it cannot call Complete again, sets state to Complete, runs onComplete
            // once and skips Rewind.
            if (currentAnimations.Count > 0)
            {
                foreach (var animation in currentAnimations)
                {
                    animation.Kill(rewind, complete);
                }
            }

            if (coroutine != null)
            {
                owningBehaviour.StopCoroutine(coroutine);
                coroutine = null;
            }

            if (complete)
            {
                state = State.Complete;
                onComplete?.Invoke();
            }
            else
            {
                state = State.Killed;
            }

            // With rewind true, children already got Kill with rewind true above and now get
            // Rewind once more through this call.
            if (rewind)
                Rewind();
        }

        public virtual void Rewind()
        {
            if (currentAnimations.Count > 0)
            {
                foreach (var animation in currentAnimations)
                {
                    animation.Rewind();
                }
            }

            // Rewind leaves state as it is; only Play, Complete and Kill change it.
            if (coroutine != null)
            {
                owningBehaviour.StopCoroutine(coroutine);
                coroutine = null;
            }

            rewind?.Invoke();
        }

        public virtual bool IsPlaying()
        {
            return state == State.Playing;
        }

        public virtual bool IsPaused()
        {
            return IsPlaying() && isPaused;
        }

        public virtual bool IsCompleteOrKilled()
        {
            return state == State.Complete || state == State.Killed;
        }

        public virtual bool IsComplete()
        {
            return state == State.Complete;
        }

        public virtual bool IsKilled()
        {
            return state == State.Killed;
        }

        public virtual bool IsInfinite()
        {
            // For base implementation we simply assume the Animation is NOT infinite. This simplistic logic is however not true for all cases.
            return false;
        }

        /// <summary>
        /// Removing first keeps one subscription per delegate, so adding the same handler twice
        /// still runs it once per completion.
        /// </summary>
        public void AddOnCompleteListener(System.Action onComplete)
        {
            this.onComplete -= onComplete;
            this.onComplete += onComplete;
        }

        public void RemoveOnCompleteListener(System.Action onComplete)
        {
            this.onComplete -= onComplete;
        }

        public async Task<bool> WaitToFinish(CancellationToken ct)
        {
            if (IsInfinite())
            {
                return true;
            }

            // Checks once per Task.Yield. A cancelled token also returns true, so the result does
            // not tell cancellation apart from finishing.
            while (IsPlaying())
            {
                if (ct.IsCancellationRequested)
                {
                    return true;
                }
                await Task.Yield();
            }
            return true;
        }

        public IEnumerator WaitToFinish()
        {
            if (IsInfinite())
            {
                yield break;
            }

            while (IsPlaying())
            {
                yield return null;
            }
        }

        /// <summary>
        /// Builds a ControllableAnimationWaitForSecondsRealtime bound to this animation and the
        /// given time, which a routine can yield on.
        /// </summary>
        public CustomYieldInstruction WaitForSecondsRealtime(float time)
        {
            return new ControllableAnimationWaitForSecondsRealtime(this, time);
        }
    }
}
