/*
 * Wraps a single Action as an IControllableAnimation that finishes instantly. Play runs Callback
 * once and marks it complete, and Rewind clears that mark so the next Play runs it again. It never
 * reports playing, paused or killed, listener and pause calls do nothing, and WaitToFinish with a
 * token returns an already finished task holding true.
 */
using System.Collections;
using System.Threading;
using System.Threading.Tasks;

namespace MinoLor
{
    public class ControllableAnimationCallback : IControllableAnimation
    {
        public System.Action Callback;

        protected bool isComplete;

        public ControllableAnimationCallback(System.Action callback)
        {
            this.Callback = callback;
        }

        public void AddOnCompleteListener(System.Action onComplete)
        {
            // do nothing
        }

        public bool IsComplete()
        {
            return isComplete;
        }

        public bool IsCompleteOrKilled()
        {
            return isComplete;
        }

        public bool IsInfinite()
        {
            return false;
        }

        public bool IsKilled()
        {
            return false;
        }

        public bool IsPaused()
        {
            return false;
        }

        public bool IsPlaying()
        {
            return false;
        }

        public void Kill(bool rewind = true, bool complete = false)
        {
            // do nothing
        }

        public void Play()
        {
            // Without a Rewind in between, repeated Play calls skip Callback, so it runs at most
            // once per Rewind.
            if (isComplete)
            {
                return;
            }
            Callback?.Invoke();
            // Set after the call, so if Callback throws, isComplete stays false and a later Play
            // tries again.
            isComplete = true;
        }

        public void RemoveOnCompleteListener(System.Action onComplete)
        {
            // do nothing
        }

        public void Rewind()
        {
            isComplete = false;
        }

        public void SetPaused(bool pause)
        {
            // do nothing
        }

        public Task<bool> WaitToFinish(CancellationToken ct)
        {
            return Task.FromResult(true);
        }

        public IEnumerator WaitToFinish()
        {
            return null;
        }
    }
}
