/*
 * Exercises the MinoLor animation wrappers through a simulated engine loop. It covers the base
 * ControllableAnimation via a logging subclass, the one-shot callback, the coroutine animation
 * that owns nested animations, and the DOTween wrapper. Each test advances frames or timed runs,
 * then checks play, pause, kill and complete states and the listener calls. It also checks that
 * the task and coroutine forms of WaitToFinish end exactly when the animation ends, or at once
 * when it can never end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using DG.Tweening;
using MinoLor;
using UnityEngine;
using Xunit;

namespace Tests.MinoLor
{
    public class ControllableAnimationTests : EngineTest
    {
        /// <summary>
        /// Float check with a tolerance, 0.02 by default, because time steps land motion near
        /// rather than on the computed value; Near(0.5f, x) passes for x from 0.48 to 0.52.
        /// </summary>
        static void Near(float expected, float actual, float tolerance = 0.02f) => Assert.InRange(actual, expected - tolerance, expected + tolerance);

        /// <summary>
        /// Wraps a wait routine so a flag can be set after it; started with StartCoroutine, done
        /// runs only once the inner wait has finished.
        /// </summary>
        static IEnumerator Then(IEnumerator wait, Action done) { yield return wait; done(); }

        /// <summary>Logs its rewinds beside what listeners log.</summary>
        class Logged : ControllableAnimation
        {
            public readonly List<string> Log = new List<string>();
            /// <summary>
            /// Rewind is logged in the same list as the listeners so the order can be checked:
            /// Kill(complete: true) in the first test must log "complete" before "rewind".
            /// </summary>
            public override void Rewind() => Log.Add("rewind");
        }

        [Fact]
        public void ControllableAnimation_PlayPauseKillAndWaits()
        {
            var anim = Make<Logged>();
            anim.Play();
            Assert.True(anim.IsPlaying() && !anim.IsPaused() && !anim.IsCompleteOrKilled());
            anim.SetPaused(true);
            Assert.True(anim.IsPaused());
            Action listener = () => anim.Log.Add(anim.IsComplete() ? "complete" : "not complete");
            // The same delegate is added twice, yet the expected log holds a single "complete", so
            // the test requires a repeated listener to run only once.
            anim.AddOnCompleteListener(listener);
            anim.AddOnCompleteListener(listener);

            EngineLoop.Frame(0.02f);
            // Both waits start while the animation is paused; three further frames must not end
            // them, since pausing does not finish it.
            var task = anim.WaitToFinish(CancellationToken.None);
            bool routineDone = false;
            anim.StartCoroutine(Then(anim.WaitToFinish(), () => routineDone = true));
            EngineLoop.Frames(3, 0.02f);
            Assert.False(task.IsCompleted || routineDone);

            // Kill with complete: true makes the listener see IsComplete() already true, then
            // rewind runs; after two frames both waits are done and the pause flag is cleared.
            anim.Kill(complete: true);
            EngineLoop.Frames(2, 0.02f);
            Assert.True(task.IsCompleted && routineDone);
            Assert.Equal(new[] { "complete", "rewind" }, anim.Log);
            Assert.True(anim.IsComplete() && !anim.IsPaused());
        }

        [Fact]
        public void ControllableAnimation_KillWithoutCompleteAndCancelledWait()
        {
            var anim = Make<Logged>();
            anim.AddOnCompleteListener(() => anim.Log.Add("complete"));
            anim.Play();
            EngineLoop.Frame(0.02f);
            var cts = new CancellationTokenSource();
            var task = anim.WaitToFinish(cts.Token);
            EngineLoop.Frame(0.02f);
            // Cancelling the token ends the task without touching the animation, which is still
            // playing afterwards.
            cts.Cancel();
            EngineLoop.Frame(0.02f);
            Assert.True(task.IsCompleted && anim.IsPlaying());

            // Kill(rewind: false) without complete runs neither listeners nor Rewind, so the log
            // stays empty while the animation counts as killed and complete-or-killed.
            anim.Kill(rewind: false);
            Assert.True(anim.IsKilled() && anim.IsCompleteOrKilled() && !anim.IsPlaying());
            Assert.Empty(anim.Log);
        }

        [Fact]
        public void Callback_RunsOnceUntilRewindAndWaitsEndAtOnce()
        {
            int calls = 0;
            // The callback runs synchronously on Play and is complete at once; a second Play
            // before Rewind does not call it again, and one after Rewind does.
            var anim = new ControllableAnimationCallback(() => calls++);
            anim.Play();
            anim.Play();
            Assert.Equal(1, calls);
            Assert.True(anim.IsComplete() && !anim.IsPlaying());
            anim.Rewind();
            Assert.False(anim.IsComplete());
            anim.Play();
            Assert.Equal(2, calls);

            // Already complete, so the task wait is done immediately and the coroutine wait ends
            // within one frame.
            Assert.True(anim.WaitToFinish(CancellationToken.None).IsCompleted);
            bool routineDone = false;
            Make<MonoBehaviour>().StartCoroutine(Then(anim.WaitToFinish(), () => routineDone = true));
            EngineLoop.Frame(0.02f);
            Assert.True(routineDone);
        }

        [Fact]
        public void Coroutine_RunsOnOwnerWaitsRealSecondsWhilePauseHolds()
        {
            var owner = Make<MonoBehaviour>();
            var log = new List<string>();
            ControllableAnimationDoTween move = null;
            // The routine starts a 4-second linear tween of x from 0 to 4 and pushes it onto the
            // coroutine animation, so pausing the parent pauses it too, then waits one real second
            // before completing.
            IEnumerator Routine(ControllableAnimationCoroutine a)
            {
                log.Add("routine");
                move = new ControllableAnimationDoTween(owner.transform.DOLocalMove(new Vector3(4, 0, 0), 4f).SetEase(Ease.Linear));
                a.PushAnimation(move);
                move.Play();
                yield return a.WaitForSecondsRealtime(1f);
                a.Complete();
            }
            var anim = new ControllableAnimationCoroutine(Routine, owner, onStart: () => log.Add("start"), onComplete: () => log.Add("complete"));
            anim.Play();
            Assert.Equal(new[] { "start", "routine" }, log);

            // After 0.5 s x is 0.5, one unit per second; a paused second keeps it there, showing
            // the pause holds both the tween and the realtime wait.
            Run(0.5f);
            anim.SetPaused(true);
            Assert.True(anim.IsPaused() && move.IsPaused());
            Run(1f);
            Near(0.5f, owner.transform.localPosition.x);
            anim.SetPaused(false);
            // Unpaused, 0.4 s more makes 0.9 s of counted wait, still playing; another 0.2 s
            // passes 1 s and "complete" is logged last.
            Run(0.4f);
            Assert.True(anim.IsPlaying());
            Run(0.2f);
            Assert.True(anim.IsComplete());
            Assert.Equal("complete", log[^1]);
        }

        [Fact]
        public void Coroutine_KillStopsRoutineAndRewindsNestedAnimations()
        {
            var owner = Make<MonoBehaviour>();
            var moves = new List<ControllableAnimationDoTween>();
            bool reachedEnd = false, rewound = false;
            IEnumerator Routine(ControllableAnimationCoroutine a)
            {
                var move = new ControllableAnimationDoTween(owner.transform.DOLocalMove(new Vector3(4, 0, 0), 4f).SetEase(Ease.Linear));
                moves.Add(move);
                a.PushAnimation(move);
                move.Play();
                yield return new WaitForSeconds(1f);
                reachedEnd = true;
            }
            var anim = new ControllableAnimationCoroutine(Routine, owner, rewind: () => rewound = true);
            anim.Play();
            Run(0.5f);
            // Playing again while running kills the first nested tween and restarts the routine,
            // which creates a second tween.
            anim.Play();
            Assert.True(moves[0].IsKilled());
            // x reads 0.5 only if the killed first tween was rewound to 0 before the second one
            // ran its 0.5 s.
            Run(0.5f);
            Near(0.5f, owner.transform.localPosition.x);

            // Kill stops the routine before its one-second wait ends, kills the second tween,
            // calls the rewind callback and leaves x back at 0.
            anim.Kill();
            Run(1f);
            Assert.False(reachedEnd);
            Assert.True(anim.IsKilled() && moves[1].IsKilled() && rewound);
            Near(0f, owner.transform.localPosition.x, 0.0001f);
        }

        [Fact]
        public void DoTween_PlayRestartsAndCompletionComesFromTheTween()
        {
            var target = new GameObject("target").transform;
            var anim = new ControllableAnimationDoTween(target.DOLocalMove(new Vector3(2, 0, 0), 1f).SetEase(Ease.Linear));
            int completions = 0;
            anim.AddOnCompleteListener(() => { if (anim.IsComplete()) completions++; });
            // Pausing before Play throws.
            Assert.Throws<Exception>(() => anim.SetPaused(true));

            Run(0.5f);
            // After 0.5 s and then Play, x is 0: Play starts the tween from its beginning.
            anim.Play();
            Near(0f, target.localPosition.x, 0.0001f);
            Run(0.5f);
            // At 0.5 s of a 2-unit, 1-second linear move x is 1, and a second of pause keeps it
            // there.
            anim.SetPaused(true);
            Run(1f);
            Assert.True(anim.IsPaused());
            Near(1f, target.localPosition.x);
            anim.SetPaused(false);
            // 0.6 s more passes the end, so the listener counts one completion with IsComplete()
            // true and x settles at 2.
            Run(0.6f);
            Assert.Equal(1, completions);
            Assert.True(anim.IsComplete() && !anim.IsPlaying());
            Near(2f, target.localPosition.x, 0.0001f);
        }

        [Fact]
        public void DoTween_KillRewindsAndEndlessLoopsDoNotWait()
        {
            var target = new GameObject("target").transform;
            var tween = target.DOLocalMove(new Vector3(2, 0, 0), 1f);
            var anim = new ControllableAnimationDoTween(tween);
            anim.Play();
            Run(0.5f);
            // Kill with its default rewind sends x back to 0 and leaves the DOTween tween
            // inactive.
            anim.Kill();
            Assert.True(anim.IsKilled() && !tween.IsActive());
            Near(0f, target.localPosition.x, 0.0001f);

            var kept = new ControllableAnimationDoTween(target.DOLocalMove(new Vector3(2, 0, 0), 1f).SetEase(Ease.Linear));
            kept.Play();
            Run(0.5f);
            // With rewind: false the tween stops where it is, so x stays at 1 even as time goes
            // on.
            kept.Kill(rewind: false);
            Run(0.5f);
            Near(1f, target.localPosition.x);

            int completions = 0;
            var completed = new ControllableAnimationDoTween(target.DOLocalMove(new Vector3(2, 0, 0), 1f));
            completed.AddOnCompleteListener(() => completions++);
            completed.Play();
            Run(0.5f);
            // complete: true calls the listener once and marks the animation complete, though only
            // half the time has passed.
            completed.Kill(rewind: false, complete: true);
            Assert.Equal((1, true), (completions, completed.IsComplete()));

            // SetLoops(-1) makes an endless loop; both waits on it end at once instead of never,
            // while the animation keeps playing.
            var loop = new ControllableAnimationDoTween(target.DOLocalRotate(new Vector3(0, 0, 360), 1f, RotateMode.LocalAxisAdd).SetLoops(-1));
            loop.Play();
            Assert.True(loop.IsInfinite() && loop.WaitToFinish(CancellationToken.None).IsCompleted);
            Assert.False(loop.WaitToFinish().MoveNext());
            Run(2.5f);
            Assert.True(loop.IsPlaying());
        }
    }
}
