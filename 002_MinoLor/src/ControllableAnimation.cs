using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using System;
using System.Threading;

namespace MinoLor
{
    /// <summary>
    /// This is a base class used for animations (like DoTween or Sprite Animation)
    /// and it provides info about current play state and some other functions.
    /// This allows easier knowledge about the state of an animation which makes it
    /// easier to work with asynchronousity.
    /// </summary>
    public class ControllableAnimation : MonoBehaviour, IControllableAnimation
    {
        public enum State
        {
            Playing, Killed, Complete
        }

        /// <summary>
        /// Starts as Killed, so a new instance is not playing and IsCompleteOrKilled is true until
        /// Play is called.
        /// </summary>
        protected State state = State.Killed;

        /// <summary>
        /// Called when the animation is finished (play until the end).
        /// </summary>
        protected System.Action onComplete;

        protected bool isPaused;

        public virtual void Play()
        {
            state = State.Playing;
            isPaused = false;
        }

        public virtual void SetPaused(bool pause)
        {
            // Pausing only takes effect while playing. Calls in other states are ignored, and Play
            // clears the flag.
            if (IsPlaying())
                isPaused = pause;
        }

        public virtual void Kill(bool rewind = true, bool complete = false)
        {
            if (complete)
            {
                state = State.Complete;
                // State is set before the listeners run, so they already see IsComplete. The
                // rewind runs after them.
                onComplete?.Invoke();
            }
            else
            {
                state = State.Killed;
            }

            if (rewind)
                Rewind();
        }

        public virtual void Rewind()
        {
            // Do nothing. Implement on your own in subclass.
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

        public void AddOnCompleteListener(Action onComplete)
        {
            // Removing first stops the same handler from being added twice, so it fires once per
            // completion however often it is added.
            this.onComplete -= onComplete;
            this.onComplete += onComplete;
        }

        public void RemoveOnCompleteListener(Action onComplete)
        {
            this.onComplete -= onComplete;
        }

        public void ClearOnCompleteListeners()
        {
            this.onComplete = null;
        }

        public async Task<bool> WaitToFinish(CancellationToken ct)
        {
            // Infinite animations return at once, because IsPlaying would never turn false for
            // them.
            if (IsInfinite())
            {
                return true;
            }

            // Polls once per Task.Yield. Cancellation also returns true, so the result never tells
            // a cancelled wait from a finished one.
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

            // Polls once per frame and has no way to cancel. Stop the enclosing coroutine to
            // abandon the wait.
            while (IsPlaying())
            {
                yield return null;
            }
        }
    }
}
