/*
 * Adapts a DOTween Tween to IControllableAnimation. Assigning Tween moves an internal completion
 * handler from the old tween to the new one, so when the tween ends on its own, state becomes
 * Complete and listeners run. Play restarts the tween from the start, delay included. SetPaused
 * maps to the tween's Pause and Play and throws when not playing. Kill can force completion,
 * rewind, and then kill the tween. A tween with infinite loops counts as infinite, and waits on it
 * return at once.
 */
using DG.Tweening;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;

namespace MinoLor
{
    public class ControllableAnimationDoTween : IControllableAnimation
    {
        protected Tween tween;
        public Tween Tween 
        { 
            get 
            {
                return tween;
            }
            set
            {
                // Assigning the same tween again is skipped, so its handler is never subscribed
                // twice; the old tween is unhooked so only the current one can change state.
                if (value != tween)
                {
                    if (tween != null)
                        tween.onComplete -= onCompleteInternal;

                    tween = value;

                    // Added with += to DOTween's onComplete field, so other code that assigns that
                    // field with = drops this handler.
                    tween.onComplete += onCompleteInternal;
                }
            }
        }

        protected ControllableAnimation.State state = ControllableAnimation.State.Killed;

        /// <summary>
        /// Called when the animation is finished (play until the end).
        /// </summary>
        protected System.Action onComplete;

        protected bool isPaused;

        public ControllableAnimationDoTween(Tween tween)
        {
            Tween = tween;
        }

        /// <summary>
        /// Runs only when the tween finishes naturally; it marks Complete and invokes listeners. A
        /// tween with infinite loops never gets here.
        /// </summary>
        protected void onCompleteInternal()
        {
            state = ControllableAnimation.State.Complete;

            onComplete?.Invoke();
        }

        public virtual void Play()
        {
            state = ControllableAnimation.State.Playing;
            isPaused = false;

            // The tween is paused when used in TimeScale 0, this prevents it.
            Tween.Restart(includeDelay: true);
            Tween.Play();
        }

        public virtual void SetPaused(bool pause)
        {
            if (IsPlaying())
            {
                isPaused = pause;
                if (isPaused)
                    Tween.Pause();
                else
                    Tween.Play();
            }
            else
            {
                // Unlike the coroutine variant, this throws instead of ignoring the call; this
                // also applies after the tween has completed, since state is then Complete.
                throw new System.Exception("Can not change pause of an animation which is not playing.");
            }
        }

        public virtual void Kill(bool rewind = true, bool complete = false)
        {
            // Example: Kill(rewind: false, complete: true) sets Complete, runs listeners once,
            // detaches the handler and jumps the tween to its end values. The IsActive check below
            // then kills the tween only if Complete did not already do so.
            if (complete)
            {
                state = ControllableAnimation.State.Complete;
                onComplete?.Invoke();
                // The listeners ran above; the tween's own completion must not run them again.
                Tween.onComplete -= onCompleteInternal;
                Tween.Complete();
            }
            else
            {
                state = ControllableAnimation.State.Killed;
            }

            if (rewind)
                Rewind();

            if (Tween.IsActive())
                Tween.Kill();
        }

        public virtual void Rewind()
        {
            // Returns the targets to their start values, then kills the tween; state is left for
            // Kill to set.
            Tween.Rewind();
            Tween.Kill();
        }

        public virtual bool IsPlaying()
        {
            return state == ControllableAnimation.State.Playing;
        }

        public virtual bool IsPaused()
        {
            return IsPlaying() && isPaused;
        }

        public virtual bool IsComplete()
        {
            return state == ControllableAnimation.State.Complete;
        }

        public virtual bool IsCompleteOrKilled()
        {
            return state == ControllableAnimation.State.Complete || state == ControllableAnimation.State.Killed;
        }

        public virtual bool IsKilled()
        {
            return state == ControllableAnimation.State.Killed;
        }

        public bool IsInfinite()
        {
            // A Loops() value of -1 is DOTween's infinite loop count; for such tweens both
            // WaitToFinish overloads return without waiting.
            return Tween != null && Tween.hasLoops && Tween.Loops() == -1;
        }

        public void AddOnCompleteListener(System.Action onComplete)
        {
            // There is no remove first here, unlike the coroutine variant, so adding a handler
            // twice runs it twice per completion.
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

            // Checks once per Task.Yield until completion or Kill changes state. A cancelled token
            // also returns true.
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
    }
}
