/*
 * Checks the small MinoLor behaviours and helpers by running time forward and reading transforms
 * or return values. It covers movers and loops that change position, rotation, scale or renderer
 * visibility, and a follower tied to the physics step. It also covers a pseudo-random pool, a
 * queue that remembers its last item, a frame-count wait and the ShowIf attribute's stored
 * condition.
 */
using System.Collections;
using System.Linq;
using MinoLor;
using UnityEngine;
using Xunit;

namespace Tests.MinoLor
{
    public class SimpleComponentsTests : EngineTest
    {
        /// <summary>
        /// Tolerant float and vector checks, since time-stepped motion lands near rather than
        /// exactly on the expected values.
        /// </summary>
        static void Near(float expected, float actual, float tolerance = 0.02f) => Assert.InRange(actual, expected - tolerance, expected + tolerance);
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.02f) => Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");

        [Fact]
        public void SimpleMove_PingPongsBetweenStartAndDelta()
        {
            var move = Make<SimpleMove>();
            move.transform.position = new Vector3(1, 0, 0);
            move.DeltaPos = new Vector3(0, 2, 0);
            move.Move = true;
            // From (1,0,0) with DeltaPos (0,2,0), after 2 s the object is at the far end (1,2,0),
            // and one more second brings it halfway back.
            Run(2f);
            Near(new Vector3(1, 2, 0), move.transform.position);
            Run(1f);
            Near(new Vector3(1, 1, 0), move.transform.position, 0.05f);

            var looping = Make<SimpleMove>();
            looping.DeltaPos = new Vector3(0, 2, 0);
            // Without PingPong, just past 2 s the position has jumped back near the start instead
            // of heading back down.
            looping.PingPong = false;
            looping.Move = true;
            Run(2.1f);
            Assert.True(looping.transform.position.y < 0.5f, "without PingPong the move restarts from StartPos");
        }

        [Fact]
        public void SimpleRotateLoop_TurnsOncePerLoopDuration()
        {
            var loop = Make<SimpleRotateLoop>();
            loop.Target = loop.transform;
            loop.LocalAxis = Vector3.forward;
            loop.LoopDurationInSec = 4f;
            // A 4 s loop turns 90° per second, so 90° after 1 s; with Direction -1, two seconds
            // take it back 180° to -90°, read as 270°.
            Run(1f);
            Near(90f, loop.transform.localEulerAngles.z, 0.5f);
            loop.Direction = -1;
            Run(2f);
            Near(270f, loop.transform.localEulerAngles.z, 0.5f);
        }

        [Fact]
        public void SimpleSinusLoop_MovesOnSineAndResetsOnDisable()
        {
            var loop = Make<SimpleSinusLoop>();
            loop.Target = loop.transform;
            loop.transform.localPosition = new Vector3(0, 5, 0);
            loop.LoopDurationInSec = 2f;
            loop.Amplitude = 3f;
            // With base y 5, amplitude 3 and a 2 s loop, the test expects y 8, base plus
            // amplitude, after 1 s; disabling puts it back at exactly 5.
            Run(1f);
            Near(new Vector3(0, 8, 0), loop.transform.localPosition);
            loop.enabled = false;
            Near(new Vector3(0, 5, 0), loop.transform.localPosition, 0.0001f);
        }

        [Fact]
        public void SimpleSinusRotationLoop_StartsAtTimeOffsetPhase()
        {
            var loop = Make<SimpleSinusRotationLoop>();
            loop.LocalAxis = Vector3.forward;
            loop.Amplitude = 30f;
            loop.TimeOffset = 5f;
            loop.LoopDurationInSec = 10f;
            // With TimeOffset 5 and a 10 s loop, a near-zero frame already shows 30°, the
            // amplitude; after one whole loop the angle is about -30°, read as 330°.
            EngineLoop.Frame(0.0001f);
            Near(30f, loop.transform.localEulerAngles.z, 0.1f);
            Run(10f);
            Near(330f, loop.transform.localEulerAngles.z, 0.5f);
        }

        [Fact]
        public void SimpleSinusScaleLoop_PulsesAroundBaseScale()
        {
            var loop = Make<SimpleSinusScaleLoop>();
            loop.Target = loop.transform;
            loop.transform.localScale = new Vector3(2, 2, 2);
            // With default settings, a base scale of 2 is expected to reach 2.2 on every axis
            // after 0.5 s; disabling restores exactly 2.
            Run(0.5f);
            Near(new Vector3(2.2f, 2.2f, 2.2f), loop.transform.localScale);
            loop.enabled = false;
            Near(new Vector3(2, 2, 2), loop.transform.localScale, 0.0001f);
        }

        [Fact]
        public void SimpleRotationProgress_InterpolatesBetweenMinAndMax()
        {
            var progress = Make<SimpleRotationProgress>();
            progress.MinAngle = 10f;
            progress.MaxAngle = 50f;
            // Progress 0.5 between 10° and 50° gives 30° on z after one frame.
            progress.Progress = 0.5f;
            EngineLoop.Frame(0.02f);
            Near(30f, progress.transform.localEulerAngles.z, 0.1f);
        }

        [Fact]
        public void SimpleFlickerLoop_TogglesAndRestoresOnDisable()
        {
            var flicker = Make<SimpleFlickerLoop>();
            flicker.TargetRenderer = flicker.gameObject.AddComponent<MeshRenderer>();
            // With a 0.1 s loop the renderer is still on at 0.05 s and off by 0.11 s; disabling
            // the component turns it back on.
            flicker.LoopDurationInSec = 0.1f;
            EngineLoop.Frame(0.05f);
            Assert.True(flicker.TargetRenderer.enabled);
            EngineLoop.Frame(0.06f);
            Assert.False(flicker.TargetRenderer.enabled);
            flicker.enabled = false;
            Assert.True(flicker.TargetRenderer.enabled);
        }

        [Fact]
        public void MatchPosition_FollowsAtThePhysicsRate()
        {
            var target = new GameObject("target").transform;
            var follower = Make<MatchPosition>();
            follower.transformToMatch = target;
            follower.MatchRotation = true;
            target.position = new Vector3(3, 4, 5);
            target.rotation = Quaternion.Euler(0, 0, 45);
            // After a first 0.015 s frame the follower has not moved; after the second it has
            // taken the target's position and its 45° z rotation, as expected for a copy made on
            // the physics step.
            EngineLoop.Frame(0.015f);
            Near(Vector3.zero, follower.transform.position, 0.0001f);
            EngineLoop.Frame(0.015f);
            Near(target.position, follower.transform.position);
            Near(45f, follower.transform.eulerAngles.z, 0.1f);
        }

        [Fact]
        public void PseudoRandomPool_GivesRatiosPerPoolAndHonoursAllowedValues()
        {
            // Counts {2, 1} give a pool of three, in which value 0 is drawn twice and value 1
            // once. A fourth draw takes from a fresh pool of three, leaving two, so draw plus
            // remaining make 3.
            var pool = new PseudoRandomPool(new[] { 2, 1 });
            var drawn = new[] { pool.GetNext(), pool.GetNext(), pool.GetNext() }.OrderBy(v => v);
            Assert.Equal(new[] { 0, 0, 1 }, drawn);
            Assert.Equal(3, new[] { pool.GetNext() }.Length + pool.GetPoolSize());

            // The pool holds 7 twice and 9 once. Asking for 9 gets it and leaves two 7s, so the
            // next request finds no 9 and returns the fallback -1, with the size still 2.
            var options = new PseudoRandomPool(new[] { 2, 1 }, new[] { 7, 9 });
            Assert.Equal(9, options.GetNext(2, -1, 9));
            Assert.Equal(-1, options.GetNext(3, -1, 9));
            Assert.Equal(2, options.GetPoolSize());
            // One attempt still finds the allowed value when it is not the last in the pool.
            Assert.All(Enumerable.Range(0, 10), _ => Assert.Equal(9, new PseudoRandomPool(new[] { 9, 1 }, new[] { 7, 9 }).GetNext(1, -1, 9)));
        }

        [Fact]
        public void QueueLast_RemembersLastEnqueued()
        {
            // Last follows the most recent Enqueue: after "a" is dequeued it is still "b", and
            // once the queue is empty it is null.
            var queue = new QueueLast<string>(4);
            queue.Enqueue("a");
            queue.Enqueue("b");
            Assert.Equal("b", queue.Last());
            Assert.Equal("a", queue.Dequeue());
            Assert.Equal("b", queue.Last());
            queue.Dequeue();
            Assert.Null(queue.Last());
        }

        [Fact]
        public void WaitForFrames_ResumesAfterTheGivenFrames()
        {
            var host = Make<MonoBehaviour>();
            int resumedAt = -1;
            // WaitForFrames(3) resumes on frame 3 as counted by Time.frameCount; two frames are
            // not enough, and after four it has resumed.
            IEnumerator Routine() { yield return new WaitForFrames(3); resumedAt = Time.frameCount; }
            host.StartCoroutine(Routine());
            EngineLoop.Frames(2, 0.02f);
            Assert.Equal(-1, resumedAt);
            EngineLoop.Frames(2, 0.02f);
            Assert.Equal(3, resumedAt);
        }

        /// <summary>
        /// Field that exists only to carry the attribute read back by reflection in the next test.
        /// </summary>
        [ShowIf("Move", true, ShowIfAttribute.DisablingType.ReadOnly)]
        public int Shown;

        [Fact]
        public void ShowIfAttribute_KeepsItsCondition()
        {
            var attribute = (ShowIfAttribute)typeof(SimpleComponentsTests).GetField(nameof(Shown)).GetCustomAttributes(typeof(ShowIfAttribute), false).Single();
            Assert.Equal("Move", attribute.comparedPropertyName);
            Assert.Equal(true, attribute.comparedValue);
            Assert.Equal(ShowIfAttribute.DisablingType.ReadOnly, attribute.disablingType);
        }
    }
}
