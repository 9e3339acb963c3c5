/*
 * Exercises level-object components through the engine loop: each test builds objects with Make,
 * advances time with Run or single EngineLoop.Frame steps, and checks the resulting transforms,
 * activation, inventory, audio or materials. Rotation and rigid bodies are checked for pause,
 * rewind and reset. Markers are checked for race direction, rider triggers and distance from a
 * recorded start. The trailer is checked for items, timed objects and biomes once racing begins,
 * TriColor3D for colours written through a MaterialPropertyBlock, and the quality components for
 * per-level enabling and material choice. Tests that change the global quality level rely on
 * Dispose to put it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MinoLor;
using UnityEngine;
using Xunit;
using Zenvelin.SBR2;
using static Tests.LevelResourcesTests;
using Cond = Zenvelin.SBR2.QualityEnabler.QualityEnableAction.DisableCond;

namespace Tests
{
    /// <summary>Z17-Z22: rotating and rigid level objects, level markers, the trailer, item colours and quality.</summary>
    public class LevelObjectsTests : EngineTest
    {
        /// <summary>
        /// Named colours passed to TriColor3D and matched against what its property block reports.
        /// </summary>
        static readonly Color Red = new Color(1, 0, 0), Green = new Color(0, 1, 0), Blue = new Color(0, 0, 1), White = Color.white;

        /// <summary>
        /// QualitySettings is process-wide, so the quality test's level changes would carry into
        /// later tests unless level 2 is restored here before the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            QualitySettings.SetQualityLevel(2);
            base.Dispose();
        }

        /// <summary>
        /// Reads activeSelf rather than activeInHierarchy, so only each object's own flag, as the
        /// component under test sets it, counts.
        /// </summary>
        static bool[] Active(IEnumerable<GameObject> gos) => gos.Select(g => g.activeSelf).ToArray();

        /// <summary>
        /// Compares the local z Euler angle rounded to two decimal places; Unity reports local
        /// angles in 0–360, so a full turn reads back as 0.
        /// </summary>
        static void Angle(float expected, RotateInLevel r) => Assert.Equal(expected, r.transform.localEulerAngles.z, 2);

        [Fact]
        public void RotateTurnsThenHoldsOnGameTime()
        {
            var rotate = Make<RotateInLevel>();
            // Game time starts unpaused; the test expects 90 degrees after three seconds but only
            // 135 after five, so the turn does not advance evenly with time.
            rotate.GameTimescale = ScriptableObject.CreateInstance<GameTimeReference>();
            Run(3f);
            Angle(90f, rotate);
            Run(2f);
            Angle(135f, rotate);
        }

        [Fact]
        public void RotatePausesRewindsAndRestartsOnSettersAndReset()
        {
            var rotate = Make<RotateInLevel>();
            var gameTime = rotate.GameTimescale = ScriptableObject.CreateInstance<GameTimeReference>();
            Run(1f);
            // Captured after one second, at 45 degrees.
            var state = rotate.RewindGetState();
            rotate.SetPaused(true);
            Run(1f);
            rotate.SetPaused(false);
            gameTime.Paused = true;
            Run(1f);
            // Neither the component's own pause nor the shared game-time pause advanced the turn,
            // so the angle is still the 45 reached in the first second.
            Angle(45f, rotate);
            gameTime.Paused = false;
            Run(1f);
            gameTime.Paused = true;
            // Restoring the captured state undoes the extra second of turning that ran after the
            // pauses.
            rotate.RewindSetState(state);
            Angle(45f, rotate);
            gameTime.Paused = false;

            // Changing a duration restarts the cycle: after 0.1 s of a one-second turn the angle
            // is 9, a tenth of 90.
            rotate.SetRotationDuration(1f);
            EngineLoop.Frame(0.1f);
            Angle(9f, rotate);
            rotate.SetIntervalDuration(1f);
            rotate.SetRotationPerCycle(180f);
            // The one-second turn reaches 180 and the following one-second interval holds it, so
            // 1.5 s reads 180.
            Run(1.5f);
            Angle(180f, rotate);
            // Reset puts the angle back to zero at once, without a frame.
            rotate.Reset();
            Angle(0f, rotate);
        }

        [Fact]
        public void RigidbodyResetRestoresRecordedBodyAndTransformAndSeesawShowsMesh()
        {
            var body = Make<RigidbodyInLevel>();
            // With StartsActive off, Reset deactivates the object, checked below.
            body.StartsActive = false;
            body.transform.position = new Vector3(1, 2, 0);
            // The first frame records the start pose at (1,2,0) that Reset returns to.
            EngineLoop.Frame(0.02f);
            var rb = body.GetComponent<Rigidbody2D>();
            (rb.position, rb.rotation, rb.velocity, rb.angularVelocity) = (new Vector2(5, 5), 30f, new Vector2(3, 0), 9f);
            // Reset restores the recorded position and zeroes the body's rotation, velocity and
            // angular velocity.
            body.Reset();
            Near(new Vector3(1, 2, 0), body.transform.position);
            Assert.Equal((0f, Vector2.zero, 0f, false), (rb.rotation, rb.velocity, rb.angularVelocity, body.gameObject.activeSelf));

            var mesh = Make<MeshRenderer>("Seesaw");
            mesh.enabled = false;
            // Seesaw reset re-enables a disabled MeshRenderer on its own object.
            mesh.gameObject.AddComponent<SeesawInLevel>().Reset();
            Assert.True(mesh.enabled);
        }

        [Fact]
        public void MarkersFollowDirectionRiderAndDistanceFromStart()
        {
            var spawn = Make<SpawnPoint>();
            // The spawn point is active only while the race direction set on it matches
            // ActiveForRaceDirection.
            spawn.ActiveForRaceDirection = RaceDirection.Backward;
            spawn.SetRaceDirection(RaceDirection.Forward);
            Assert.False(spawn.gameObject.activeSelf);
            spawn.SetRaceDirection(RaceDirection.Backward);
            Assert.True(spawn.gameObject.activeSelf);

            var detector = Make<PlayerDetectorInLevel>();
            // Only the assigned area trigger counts; "Other" is a second Trigger2D under the
            // detector whose events must be ignored.
            var area = (detector.AreaTrigger2D = Make<Trigger2D>("Area", detector.transform)).gameObject;
            var other = Make<Trigger2D>("Other", detector.transform).gameObject;
            var (rider, stone) = (Rider(), Make<Collider2D>("Stone"));
            var log = new List<string>();
            detector.OnEnter += (d, c) => log.Add("enter " + c.name);
            detector.OnExit += (d, c) => log.Add("exit " + c.name);
            // An exit before any enter, an enter on the other trigger and the stone's enter and
            // exit produce no events; only the rider's body collider, under a BikeAndCharacter, is
            // logged.
            area.SendMessage("OnTriggerExit2D", rider);
            other.SendMessage("OnTriggerEnter2D", rider);
            area.SendMessage("OnTriggerEnter2D", stone);
            area.SendMessage("OnTriggerEnter2D", rider);
            Assert.True(detector.PayerIsInside);
            area.SendMessage("OnTriggerExit2D", stone);
            area.SendMessage("OnTriggerExit2D", rider);
            Assert.Equal((false, "enter Body,exit Body"), (detector.PayerIsInside, string.Join(",", log)));

            var target = Make<PreferredRocketTargetInLevel>();
            // Position set before the first frame so it is recorded as the target's start.
            target.gameObject.AddComponent<Rigidbody2D>().position = new Vector2(3, 1);
            EngineLoop.Frame(0.02f);
            // 0.8 units from the recorded start still counts as not moved and 1.2 units does not,
            // so the limit lies between them.
            target.Rigidbody.position = new Vector2(3.8f, 1);
            Assert.True(target.DoPrefer);
            target.Rigidbody.position = new Vector2(4.2f, 1);
            Assert.False(target.DoPrefer);
            // With the flag off the target is preferred whatever the distance.
            target.PreferOnlyIfNotMoved = false;
            Assert.True(target.DoPrefer);
            Assert.True(Make<RewindersForTimeMachineInLevel>().AffectedByTimeMachine);
        }

        [Fact]
        public void TrailerEquipsActionsAndSwapsTimedObjectsAndBiomesWhenRacing()
        {
            var game = Make<Zenvelin.SBR2.Game>();
            // Already in the inventory before the trailer starts; the test expects it kept at
            // index 0 with its Rare quality.
            game.Inventory.AddNewItem(ItemFactory.Instance.CreateItem(Mechanic.Boost, ItemQuality.Rare, 2, 0, 1, false));
            var biomes = Make<BiomeManagerInLevel>();
            biomes.BiomeObjects = Enum.GetValues<BiomeType>().Select(b => new BiomeManagerInLevel.BiomeObject { BiomeType = b, GameObject = new GameObject() }).ToList();
            var trailer = Make<Trailer1>();
            (trailer.BiomeManager, trailer.Music, trailer.StartEffects) = (biomes, trailer.gameObject.AddComponent<AudioSource>(), new GameObject("Effects"));
            trailer.StartEffects.SetActive(false);
            var sparks = Make<ParticleSystem>("Sparks", trailer.StartEffects.transform);
            // A new GameObject starts active, so the false values asserted below come from the
            // trailer switching entries by EnableTime.
            Trailer1.TimeToGo At(TerrainType t, float time) => new Trailer1.TimeToGo { TerrainType = t, EnableTime = time, GameObject = new GameObject() };
            trailer.TimedObjects = new List<Trailer1.TimeToGo> { At(TerrainType.Snow, 0), At(TerrainType.Forest, 2), At(TerrainType.Desert, 4) };
            trailer.TimedObjects2 = new List<Trailer1.TimeToGo> { At(TerrainType.Snow, 0) };
            bool[] Timed() => Active(trailer.TimedObjects.Select(t => t.GameObject));
            bool[] Biomes() => Active(biomes.BiomeObjects.Select(b => b.GameObject));

            // After one second the trailer has added Jump and Glider beside the Boost in action
            // slots 0 to 2, but music waits for the racing state.
            Run(1f);
            var items = game.Inventory.Items;
            Assert.Equal(new[] { Mechanic.Boost, Mechanic.Jump, Mechanic.Glider }, items.Select(i => i.Mechanic));
            Assert.Equal(new[] { SlotCategory.Action0, SlotCategory.Action1, SlotCategory.Action2 }, items.Select(i => (SlotCategory)i.Slot));
            Assert.Equal((ItemQuality.Rare, false), (items[0].Quality, trailer.Music.isPlaying));

            // Entering Racing starts the music, the start effects and their particle system within
            // one frame, and enables only the entry with EnableTime 0.
            game.StateMachine.State = Zenvelin.SBR2.Game.GameState.Racing;
            EngineLoop.Frame(0.02f);
            Assert.True(trailer.Music.isPlaying && trailer.StartEffects.activeSelf && sparks.isPlaying);
            Assert.Equal(new[] { true, false, false }, Timed());
            Assert.Equal(new[] { true, false, false }, Biomes());
            // Just past two seconds the Forest entry takes over and the Snow entry is switched
            // off; the biome objects switch in step, one active at a time.
            Run(2.05f);
            Assert.Equal(new[] { false, true, false }, Timed());
            Assert.Equal(new[] { false, true, false }, Biomes());
            // At just past four seconds the third biome is the active one.
            Run(2f);
            Assert.Equal(new[] { false, false, true }, Biomes());
        }

        /// <summary>
        /// Builds a renderer whose TriColor3D writes through a MaterialPropertyBlockSetter; the
        /// returned function reads the block for material index 0 on each call, so each assertion
        /// sees current values.
        /// </summary>
        static (TriColor3D, Func<MaterialPropertyBlock>) Colours()
        {
            var renderer = Make<MeshRenderer>("Glider");
            var tri = renderer.gameObject.AddComponent<TriColor3D>();
            tri.PropertySetter = renderer.gameObject.AddComponent<MaterialPropertyBlockSetter>();
            tri.PropertySetter.Renderer = renderer;
            return (tri, () => { var b = new MaterialPropertyBlock(); renderer.GetPropertyBlock(b, 0); return b; });
        }

        /// <summary>
        /// The four colour properties in the order SetColors takes its arguments, as the assertions
        /// below pair them.
        /// </summary>
        static Color[] Colors(MaterialPropertyBlock b) => new[] { "_BackgroundColor", "_ColorBottom", "_ColorMiddle", "_ColorTop" }.Select(b.GetColor).ToArray();

        [Fact]
        public void TriColorReplaysColoursAndPatternCachedBeforeAwake()
        {
            var (tri, block) = Colours();
            var mask = new Texture2D(2, 2);
            // Set before the first frame, when TriColor3D has not yet woken; the block stays empty
            // until that frame, which then applies the cached colours and mask.
            tri.SetColors(Red, Green, Blue, White);
            tri.SetPatternTexture(mask);
            Assert.True(block().isEmpty);
            EngineLoop.Frame(0.02f);
            Assert.Equal(new[] { Red, Green, Blue, White }, Colors(block()));
            Assert.Same(mask, block().GetTexture("_ColorMask"));
        }

        [Fact]
        public void TriColorTakesDefaultsFromItemVisualsAndResetsColoursOnDisable()
        {
            var (tri, block) = Colours();
            EngineLoop.Frame(0.02f);
            // One colour in the visuals; after disable the test expects it in the background slot
            // with white in the other three, discarding the blue set later.
            tri.SetDefaultsFromItemVisuals(new ItemVisualData(Resource.Item, "gl_r1", ItemType.Glider) { Colors = new[] { Red }, Pattern = Mechanic.BikestripeWaves });
            // Glider and BikestripeWaves lead to the mask texture name asserted below.
            tri.ResetPattern();
            Assert.Equal("Items/Textures/DecoGliderPaintBikestripeWaves", block().GetTexture("_ColorMask").name);
            tri.SetColors(Blue, Blue, Blue, Blue);
            tri.gameObject.SetActive(false);
            Assert.Equal(new[] { Red, White, White, White }, Colors(block()));
        }

        [Fact]
        public void QualityChangerSendsTheLevelToEnablerAndMaterialUpdater()
        {
            // Set before the enabler wakes, so the first frame applies level 1.
            QualitySettings.SetQualityLevel(1);
            var go = new GameObject("Scenery");
            var targets = new[] { new GameObject(), new GameObject(), new GameObject() };
            // All three actions use level 2: LevelIsLower disables the first target below 2,
            // LevelIsHigher the second above 2, LevelIsUnequal the third at any level but 2; at
            // level 1 only the second stays on, at 4 only the first.
            go.AddComponent<QualityEnabler>().Actions = new[] { Cond.LevelIsLower, Cond.LevelIsHigher, Cond.LevelIsUnequal }
                .Select((c, i) => new QualityEnabler.QualityEnableAction { QualityLevel = 2, DisableIf = c, Targets = new[] { targets[i] } }).ToArray();
            Material low = new Material(Shader.Find("Low")), high = new Material(Shader.Find("High"));
            var updater = go.AddComponent<QualityMaterialUpdater>();
            updater.QualityMaterial = new QualityMaterial { Low = low, High = high };
            var mesh = Make<MeshRenderer>();
            updater.MeshRenderers.Add(mesh);

            EngineLoop.Frame(0.02f);
            Assert.Equal(new[] { false, true, false }, Active(targets));
            Assert.Same(low, mesh.sharedMaterial);
            // The test never adds a QualityChanger; one is found on the same object after the
            // first frame.
            var changer = go.GetComponent<QualityChanger>();
            changer.ChangeQualityLevel(2);
            Assert.Equal(new[] { true, true, true }, Active(targets));
            Assert.Same(low, mesh.sharedMaterial);
            // Level 4 switches the renderer to the high material; levels 1 and 2 used the low one.
            changer.ChangeQualityLevel(4);
            Assert.Equal(new[] { true, false, false }, Active(targets));
            Assert.Same(high, mesh.sharedMaterial);
            // With UpdateMeshRenderers off, a later level change leaves the renderer's material as
            // it was.
            updater.UpdateMeshRenderers = false;
            changer.ChangeQualityLevel(0);
            Assert.Same(high, mesh.sharedMaterial);

            Assert.Same(low, updater.QualityMaterial.GetMaterial(0));
            // A missing Low material gives High at level 1; with neither set the result is null.
            Assert.Same(high, new QualityMaterial { High = high }.GetMaterial(1));
            Assert.Null(new QualityMaterial().GetMaterial(2));
        }
    }
}
