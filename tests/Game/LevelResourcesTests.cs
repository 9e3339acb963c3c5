/*
 * Tests ResourceInLevel pickups and the ResourcesInLevel counter that spreads an amount over them,
 * sending trigger messages the way physics delivers them. Each pickup gets a Rewinder, a child
 * trigger named "Trigger" that collects, a proximity trigger and hidden proximity visuals; the
 * rider is a "Body" collider under a BikeAndCharacter. Collection sounds are read back from the
 * AudioSources on Main as clip name and pitch. Rider and Near are shared with the level-object
 * tests.
 */
using System;
using System.Linq;
using MinoLor;
using UnityEngine;
using Xunit;
using Zenvelin.Rewind;
using Zenvelin.SBR2;

namespace Tests
{
    /// <summary>Z16: pickups and resources in a level, collected through their triggers as the engine delivers them.</summary>
    public class LevelResourcesTests : EngineTest
    {
        /// <summary>
        /// Only this collider under a BikeAndCharacter is treated as the rider; a bare collider
        /// such as "Stone" is not.
        /// </summary>
        internal static Collider2D Rider() => Make<Collider2D>("Body", Make<BikeAndCharacter>("Rider").transform);

        /// <summary>
        /// Distance check with a 0.001 tolerance, for positions reached through movement over
        /// frames.
        /// </summary>
        internal static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, $"{expected} != {actual}");

        static ResourceInLevel Pickup(string name)
        {
            var p = Make<ResourceInLevel>(name);
            p.gameObject.AddComponent<Rewinder>();
            // Collect finds this child by the name "Trigger", so the name must stay.
            Make<TriggerInLevel>("Trigger", p.transform);
            p.ProximityTrigger = Make<Trigger2D>("Proximity", p.transform);
            p.ProximityVisuals = new GameObject("ProximityVisuals");
            p.ProximityVisuals.transform.SetParent(p.transform);
            // Starts hidden so that showing it can only come from the proximity trigger.
            p.ProximityVisuals.SetActive(false);
            return p;
        }

        static ResourceInLevel[] Pickups(int n) => Enumerable.Range(0, n).Select(i => Pickup("P" + i)).ToArray();

        static void Collect(ResourceInLevel p, Collider2D other) => p.transform.Find("Trigger").gameObject.SendMessage("OnTriggerEnter2D", other);

        /// <summary>
        /// Sorted "clip@pitch" strings, so the order of the AudioSources does not matter; pitch is
        /// shown to two decimals.
        /// </summary>
        static string[] Playing() => Main.Instance.GetComponents<AudioSource>().Where(s => s.isPlaying)
            .Select(s => s.clip.name + "@" + s.pitch.ToString("0.00")).OrderBy(s => s).ToArray();

        [Fact]
        public void CoinsSpreadOverThePickupsAreCollectedByTheRiderUntilAll()
        {
            Make<Main>();
            var level = Make<ResourcesInLevel>();
            var ps = Pickups(2);
            var rider = Rider();
            Run(1.1f);
            // Three coins over two pickups gives amounts 1 and 2.
            level.Init(Resource.Coin, 3, 30f);
            Assert.Equal(new[] { 1, 2 }, ps.Select(p => p.ResourceAmount).OrderBy(n => n));
            foreach (var p in ps) Collect(p, rider);
            // Collecting every pickup finishes with CollectedAll and the full count; the second
            // quick collection plays at pitch 1.05.
            Assert.Equal((true, ResourcesInLevel.FinishReason.CollectedAll, 3), (level.Finished, level.Reason, level.ResourcesCollected));
            Assert.Equal(new[] { "Audio/CollectCoin@1.00", "Audio/CollectCoin@1.05" }, Playing());
            Assert.Empty(Errors);
        }

        [Fact]
        public void InitSpreadsEvenlyWithTheRemainderOnOneOrGivesOneEachAndMovesTheRestAway()
        {
            var level = Make<ResourcesInLevel>();
            var ps = Pickups(4);
            // Eleven shards over four pickups: amounts 2, 2, 3 and 4, summing to 11.
            level.Init(Resource.Shard, 11, 30f);
            Assert.Equal(new[] { 2, 2, 3, 4 }, ps.Select(p => p.ResourceAmount).OrderBy(n => n));
            // Init runs again on the same pickups; with two shards for four, the two pickups left
            // at zero are moved to local y -400, and collecting them adds nothing.
            level.Init(Resource.Shard, 2, 30f);
            var empty = ps.Where(p => p.ResourceAmount == 0).ToArray();
            Assert.Equal(new[] { -400f, -400f }, empty.Select(p => p.transform.localPosition.y));
            var rider = Rider();
            foreach (var p in empty) Collect(p, rider);
            Assert.Equal(0, level.ResourcesCollected);
        }

        [Fact]
        public void APickupReportsOnceForTheRiderAndQuickCollectionsRaiseThePitch()
        {
            Make<Main>();
            var level = Make<ResourcesInLevel>();
            var ps = Pickups(4);
            var rider = Rider();
            Run(1.1f);
            level.Init(Resource.Shard, 8, 30f);
            int reports = 0;
            ps[0].OnCollected += (r, n) => reports++;
            // A non-rider collider leaves the pickup active and uncollected.
            Collect(ps[0], Make<Collider2D>("Stone"));
            Assert.True(ps[0].gameObject.activeSelf);
            for (int i = 0; i < 3; i++) { Collect(ps[i], rider); EngineLoop.Frame(0.1f); }
            // A second trigger on a collected pickup does not report again, so reports stays 1
            // while three rider collections of 2 each make 6.
            ps[0].TriggerExecuted(null);
            Assert.Equal((1, 6), (reports, level.ResourcesCollected));
            Assert.Equal(new[] { "Audio/CollectShard@1.00", "Audio/CollectShard@1.05", "Audio/CollectShard@1.10" }, Playing());
            // After a 1.2-second gap the pitch falls back to 1.00.
            Run(1.2f);
            Collect(ps[3], rider);
            Assert.Equal(new[] { "Audio/CollectShard@1.00" }, Playing());
        }

        [Fact]
        public void TimeRunsOutAndResetFromCheckpointOrStartRestoresCountTimeAndPickups()
        {
            Make<Main>();
            var level = Make<ResourcesInLevel>();
            var ps = Pickups(3);
            var (a, b) = (ps[0], ps[1]);
            var rider = Rider();
            Run(0.1f);
            level.Init(Resource.Coin, 3, 60f);
            Collect(a, rider);
            // Five seconds used before the checkpoint, so a checkpoint reset leaves 55 of 60.
            level.UpdateRaceTime(5f);
            level.OnCheckpointReached(); a.OnCheckpointReached(); b.OnCheckpointReached();
            Collect(b, rider);
            // Passing the 60-second limit finishes with TimeIsUp and holds TimeLeft at zero.
            level.UpdateRaceTime(61f);
            Assert.Equal((true, ResourcesInLevel.FinishReason.TimeIsUp, 0f), (level.Finished, level.Reason, level.TimeLeft));

            // Resetting to the checkpoint keeps a collected, as it was before the checkpoint, and
            // brings back b along with the count of 1.
            level.ResetEverything(true); a.ResetEverything(true); b.ResetEverything(true);
            Assert.Equal((false, 1, 55f), (level.Finished, level.ResourcesCollected, level.TimeLeft));
            Assert.Equal((false, true, true, false), (a.gameObject.activeSelf, a.Collected, b.gameObject.activeSelf, b.Collected));
            level.ResetEverything(false); a.ResetEverything(false);
            Assert.Equal((0, 60f, true, false), (level.ResourcesCollected, level.TimeLeft, a.gameObject.activeSelf, a.Collected));
            // After a reset from the start, a checkpoint reset also gives start values; the
            // earlier checkpoint no longer applies.
            level.ResetEverything(true);
            Assert.Equal((0, 60f), (level.ResourcesCollected, level.TimeLeft));
        }

        [Fact]
        public void ResetAppliesActivateOnResetAfterTheRewindersAndHidesProximityVisuals()
        {
            // One pickup per ActivateOnResetBehaviour value, in enum order.
            var ps = Enum.GetValues<ActivateOnResetBehaviour>().Select(v => { var p = Pickup(v.ToString()); p.ActivateOnReset = v; return p; }).ToArray();
            var rider = Rider();
            EngineLoop.Frame(0.02f);
            var proximity = ps[0].ProximityTrigger.gameObject;
            proximity.SendMessage("OnTriggerEnter2D", rider);
            Assert.True(ps[0].ProximityVisuals.activeSelf);
            proximity.SendMessage("OnTriggerExit2D", rider);
            Assert.False(ps[0].ProximityVisuals.activeSelf);
            // The rider is inside the proximity again before the resets, showing that a reset
            // hides the visuals even then.
            proximity.SendMessage("OnTriggerEnter2D", rider);

            // Collecting deactivates each pickup, then the reset applies ActivateOnReset:
            // DoNothing and ForceEnable end active, RetainCurrentState stays inactive,
            // ForceDisable is forced inactive.
            foreach (var p in ps) { Collect(p, rider); p.ResetEverything(false); }
            // DoNothing, RetainCurrentState, ForceEnable, ForceDisable
            Assert.Equal(new[] { true, false, true, false }, ps.Select(p => p.gameObject.activeSelf));
            Assert.False(ps[0].ProximityVisuals.activeSelf);
        }

        [Fact]
        public void MagnetizePullsToTheCentreInOneSecondStopsPathMovementAndRewinds()
        {
            var p = Pickup("P");
            var move = Make<MovementOnPathInLevel>("MovementInLevel", p.transform);
            // A single path point four units up; after half a second the pickup is at y 0.5 on its
            // way there.
            move.Path = new[] { new Vector3(0, 4, 0) };
            var moveTrigger = new GameObject("MovementTriggerInLevel");
            moveTrigger.transform.SetParent(move.transform);
            var centre = new GameObject("Centre").transform;
            centre.position = new Vector3(10, 0, 0);
            Run(0.5f);
            Near(new Vector3(0, 0.5f, 0), p.transform.position);

            // Magnetizing switches off the path movement and its trigger child so they stop moving
            // the pickup.
            p.Magnetize(centre);
            Assert.False(move.gameObject.activeSelf || moveTrigger.activeSelf);
            Run(0.5f);
            // The pull is linear over one second from where it began: halfway from (0,0.5,0) to
            // (10,0,0) is (5,0.25,0).
            Near(new Vector3(5, 0.25f, 0), p.transform.position);
            var halfway = p.RewindGetState();
            // 0.6 s more passes the remaining half second and the pickup stops at the centre.
            Run(0.6f);
            Near(centre.position, p.transform.position);

            Collect(p, Rider());
            Assert.False(p.IsMagnetized || p.gameObject.activeSelf);
            // Rewinding to the halfway state reactivates and re-magnetizes it; one 0.02 s frame
            // adds 2% of the (10,-0.5) offset, giving (5.2,0.24).
            p.RewindSetState(halfway);
            EngineLoop.Frame(0.02f);
            Assert.True(p.IsMagnetized && p.gameObject.activeSelf);
            Near(new Vector3(5.2f, 0.24f, 0), p.transform.position);
        }
    }
}
