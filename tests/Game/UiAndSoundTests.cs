/*
 * Tests four components built in code, with their fields wired by assignment or reflection: the
 * UiKey glyph choice, the level challenges panel, the legal text paragraph and EngineSound.
 * EngineLoop.Frame advances one 0.02 s frame and Run advances a span of time, so frame counts
 * translate into seconds (50 frames make 1 s). The EngineSound tests share one `sound` field:
 * MakeSound builds it with clips of known length, Step hands it the bike's state after each frame,
 * and Engine waits out a crossfade before returning the single engine source still holding a clip.
 */
using System.Collections.Generic;
using System.Linq;
using MinoLor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenvelin.SBR2;
using K = UnityEngine.KeyCode;
using C = MinoLor.ControllerKeyCode;

namespace Tests.Game
{
    // Z13 UiKey, Z23 level challenges UI, Z24 UiLegalTextParagraph, Z12 EngineSound.
    public class UiAndSoundTests : EngineTest
    {
        // The glyph objects; a label field "XTf" sits on the glyph "X".
        static UiKey MakeKey()
        {
            // Reflection fills every public GameObject field, naming each new object after its
            // field so Shows can match glyphs by name.
            var key = Make<UiKey>();
            var fields = typeof(UiKey).GetFields();
            foreach (var f in fields.Where(f => f.FieldType == typeof(GameObject))) f.SetValue(key, new GameObject(f.Name));
            // The label's host is found by dropping the last two characters of the field name; for
            // example, "KeyWideTextTf" becomes "KeyWideText".
            foreach (var f in fields.Where(f => f.FieldType == typeof(TextMeshProUGUI)))
                f.SetValue(key, ((GameObject)typeof(UiKey).GetField(f.Name[..^2]).GetValue(key)).AddComponent<TextMeshProUGUI>());
            return key;
        }

        static void Shows(UiKey key, object code, string glyph, string label = null)
        {
            // The code arrives boxed so that one helper takes both key kinds; anything that is not
            // a KeyCode is cast to ControllerKeyCode.
            if (code is K k) key.SetKey(k); else key.SetKey((C)code);
            // Every active glyph is gathered, so the assert requires exactly the expected glyph to
            // be active, or none when glyph is null.
            var shown = typeof(UiKey).GetFields().Select(f => f.GetValue(key)).OfType<GameObject>().Where(g => g.activeSelf).ToArray();
            Assert.Equal(glyph == null ? new string[0] : new[] { glyph }, shown.Select(g => g.name));
            // The label is read from the only active glyph.
            if (label != null) Assert.Equal(label, shown[0].GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void KeyShowsTheGlyphOfItsKey() => Shows(MakeKey(), K.LeftControl, "KeyWideText", "Ctrl");

        [Fact]
        public void EachKeyboardAndControllerBranchShowsOneGlyphWithItsLabel()
        {
            var key = MakeKey();
            Shows(key, K.LeftArrow, "ArrowLeft"); Shows(key, K.RightArrow, "ArrowRight"); Shows(key, K.UpArrow, "ArrowUp"); Shows(key, K.DownArrow, "ArrowDown");
            Shows(key, K.Backspace, "KeyWideBackSpace"); Shows(key, K.RightShift, "KeyWideShift"); Shows(key, K.Space, "KeyWideSpace"); Shows(key, K.None, null);
            Shows(key, K.RightCommand, "KeyWideCmd", "Cmd"); Shows(key, K.RightAlt, "KeyWideText", "Alt"); Shows(key, K.Return, "KeyWideText", "Enter");
            Shows(key, K.Alpha7, "KeyText", "7"); Shows(key, K.Hash, "KeyText", "#"); Shows(key, K.Period, "KeyText", "."); Shows(key, K.At, "KeyText", "@");
            Shows(key, K.Escape, "KeyText", "Esc");
            Shows(key, K.Tab, "KeyWideText", "Tab"); Shows(key, K.LeftWindows, "KeyWideText", "Win"); Shows(key, K.JoystickButton12, "KeyWideText", "Joy12");
            Shows(key, K.F5, "KeyText", "F5"); Shows(key, K.Insert, "KeyWideText", "INSERT");

            Shows(key, C.A, "GenericAction", "A"); Shows(key, C.Y, "GenericAction", "Y"); Shows(key, C.Start, "GenericAction", "START");
            Shows(key, C.DpadLeft, "GenericDPadLeft"); Shows(key, C.DpadRight, "GenericDPadRight"); Shows(key, C.DpadUp, "GenericDPadUp"); Shows(key, C.DpadDown, "GenericDPadDown");
            Shows(key, C.RightStickButton, "GenericStick"); Shows(key, C.LeftStickLeft, "GenericStickLeft");
            Shows(key, C.RightStickRight, "GenericStickRight"); Shows(key, C.RightStickUp, "GenericStickUp"); Shows(key, C.LeftStickDown, "GenericStickDown");
            Shows(key, C.LeftTrigger, "GenericLeftTrigger", "LT"); Shows(key, C.LeftBumper, "GenericLeftTrigger", "LB");
            Shows(key, C.RightTrigger, "GenericRightTrigger", "RT"); Shows(key, C.RightBumper, "GenericRightTrigger", "RB");
            // The key keeps the last keyboard key and the last controller key separately, so the
            // controller calls leave Insert in place.
            Assert.Equal((K.Insert, C.RightBumper), (key.Key, key.ControllerKey));
        }

        static UiLevelDetailsChallenges MakeChallenges(out UiLevelChallengeEntry[] entries)
        {
            var panel = Make<UiLevelDetailsChallenges>();
            panel.RuntimeDataProvider = ScriptableObject.CreateInstance<RuntimeDataProvider>();
            (panel.TitleTf, panel.CompletedChallengesTf, panel.MedalImg) = (Make<TextMeshProUGUI>(), Make<TextMeshProUGUI>(), Make<Image>());
            panel.ContentSizeFitter = panel.gameObject.AddComponent<ContentSizeFitterForChildren>();
            // Four entries are made for levels with three challenges, so the fourth shows whether
            // surplus entries are hidden.
            entries = Enumerable.Range(0, 4).Select(i =>
            {
                var e = Make<UiLevelChallengeEntry>(parent: panel.transform);
                e.Button = e.gameObject.AddComponent<Button>();
                e.Checkbox = Make<UiCheckbox>();
                e.Checkbox.CheckMark = new GameObject();
                e.Text = Make<TextMeshProUGUI>(parent: e.transform);
                e.CheckMarkAnimation = e.gameObject.AddComponent<Animation>();
                e.CheckMarkAnimation.clip = new AnimationClip();
                // Each entry maps ChallengeType values 0, 1 and 2 to their own objects; the second
                // test expects entry i to show only deco i.
                e.ChallengeDeco = Enumerable.Range(0, 3).Select(t => new UiGameChallengesEnd.ChallengeTypeToGameObject { ChallengeType = (ChallengeType)t, GameObject = new GameObject() }).ToList();
                return e;
            }).ToArray();
            // One frame runs only after every field is wired.
            EngineLoop.Frame(0.02f);
            return panel;
        }

        [Fact]
        public void LevelDetailsListTheChallengesAndAClickOnOneStartsIt()
        {
            var panel = MakeChallenges(out var entries);
            var level = new LevelConfig(1, 2, 3);
            var started = new List<(ChallengeConfig, LevelConfig)>();
            // Only Balls1 is completed, so one box is checked, the count reads 1 of 3, and the
            // medal stays hidden.
            panel.SetData((c, l) => started.Add((c, l)), level, new LevelData { Difficulty = 1, Region = 2, Level = 3, Unlocked = true, CompletedChallenges = { ChallengeType.Balls1 } });

            Assert.Equal(new[] { "Collect all balls", "Collect all balls in 3:00", "Collect all balls in 5:00" }, entries.Take(3).Select(e => e.Text.text));
            Assert.Equal(new[] { true, true, true, false }, entries.Select(e => e.gameObject.activeSelf));
            Assert.Equal(new[] { true, false, false }, entries.Take(3).Select(e => e.Checkbox.Checked));
            Assert.Equal(("Challenges", "Completed 1 of 3", false), (panel.TitleTf.text, panel.CompletedChallengesTf.text, panel.MedalImg.gameObject.activeSelf));
            Assert.True(entries.Take(3).All(e => e.Button.interactable && !e.CheckMarkAnimation.isPlaying));

            // A click counts only on an entry object of this panel: a click on an entry's child
            // text fails, and so does a click on an entry outside the panel.
            Assert.False(panel.OnPointerClick(entries[1].Text.gameObject));
            Assert.False(panel.OnPointerClick(Make<UiLevelChallengeEntry>().gameObject));
            Assert.True(panel.OnPointerClick(entries[1].gameObject));
            // The started challenge carries the value 180, matching the 3:00 in its text, together
            // with the level that was passed in.
            Assert.Equal((ChallengeType.Balls2, 180, level), (started.Single().Item1.ChallengeType, started.Single().Item1.Value, started.Single().Item2));
        }

        [Fact]
        public void EntriesShowDecoLockMedalAndTheCheckMarkOfTheChallengeJustCompleted()
        {
            var panel = MakeChallenges(out var entries);
            var level = new LevelConfig(1, 1, 2);
            var data = new LevelData { Difficulty = 1, Region = 1, Level = 2, CompletedChallenges = { ChallengeType.Balls1, ChallengeType.Balls2, ChallengeType.Balls3 } };
            var runtime = panel.RuntimeDataProvider.Data;
            runtime.NeedsToShowChallengeCompletedInLevelDetails = true;
            // Only the level's third challenge is marked as just completed, so only the third
            // entry plays the check mark.
            runtime.RaceResult.CompletedNewChallenge = Config.GetChallenges(level)[2];
            panel.SetData(null, level, data);
            Assert.Equal(new[] { false, false, true }, entries.Take(3).Select(e => e.CheckMarkAnimation.isPlaying));
            // With all three challenges done, every entry is checked and no longer clickable, and
            // the medal shows.
            Assert.True(entries.Take(3).All(e => e.Checkbox.Checked && !e.Button.interactable) && panel.MedalImg.gameObject.activeSelf);
            for (int i = 0; i < 3; i++)
                Assert.Equal(new[] { i == 0, i == 1, i == 2 }, entries[i].ChallengeDeco.Select(d => d.GameObject.activeSelf));

            // The same challenge of another level, or one no longer to be shown: no animation.
            Run(1.1f);
            // This is the same index on level (1, 1, 3), which does not match the shown level (1,
            // 1, 2).
            runtime.RaceResult.CompletedNewChallenge = Config.GetChallenges(new LevelConfig(1, 1, 3))[2];
            panel.SetData(null, level, data);
            // This one matches the level, but the flag below turns showing it off, so no entry
            // plays.
            runtime.RaceResult.CompletedNewChallenge = Config.GetChallenges(level)[0];
            runtime.NeedsToShowChallengeCompletedInLevelDetails = false;
            panel.SetData(null, level, data);
            Assert.DoesNotContain(entries, e => e.CheckMarkAnimation.isPlaying);

            // A coin level has no challenges.
            panel.SetData(null, new LevelConfig(1, 1, 8), new LevelData { Difficulty = 1, Region = 1, Level = 8 });
            // The coin level has no challenges, so every entry hides.
            Assert.DoesNotContain(entries, e => e.gameObject.activeSelf);
            Assert.Equal(("Completed 0 of 0", false), (panel.CompletedChallengesTf.text, panel.MedalImg.gameObject.activeSelf));
            // Refilled for a level with challenges, the hidden entries show again.
            panel.SetData(null, level, data);
            // Refilling reactivates exactly the three needed entries.
            Assert.Equal(new[] { true, true, true, false }, entries.Select(e => e.gameObject.activeSelf));

        }

        static (string, string, Vector2, Vector4) Paragraph(params string[] texts)
        {
            var p = Make<UiLegalTextParagraph>();
            (p.TextTf, p.ShortTextTf) = (Make<TextMeshProUGUI>(), Make<TextMeshProUGUI>());
            // The right margin of 300 and the stale short text "old" show what SetData changes.
            p.TextTf.margin = new Vector4(10, 5, 300, 8);
            p.ShortTextTf.text = "old";
            p.SetData(texts[0], texts.ElementAtOrDefault(1));
            // Returns the texts, the text's size and its margin, so each test compares the whole
            // result in one assert.
            return (p.TextTf.text, p.ShortTextTf.text, ((RectTransform)p.TextTf.transform).sizeDelta, p.TextTf.margin);
        }

        [Fact]
        public void LegalParagraphShowsTextAndShortText()
            => Assert.Equal(("Terms", "§1", new Vector2(100, 100), new Vector4(10, 5, 300, 8)), Paragraph("Terms", "§1"));

        [Fact]
        public void LegalParagraphWithoutShortTextWidensTheTextAndDropsItsRightMargin()
            => Assert.Equal(("Terms", "", new Vector2(1100, 100), new Vector4(10, 5, 0, 8)), Paragraph("Terms"));

        EngineSound sound;

        /// <summary>
        /// Length is set directly; ramps last 1 s, so 50 frames of 0.02 s reach a ramp's end, while
        /// Idle lasts 2 s and Roar 0.5 s.
        /// </summary>
        static AudioClip Clip(string name, float length = 1) => new AudioClip { name = name, length = length };

        void MakeSound()
        {
            sound = Make<EngineSound>();
            (sound.AudioA, sound.AudioB, sound.AudioRoar0, sound.AudioRoar1) = (Make<AudioSource>(), Make<AudioSource>(), Make<AudioSource>(), Make<AudioSource>());
            (sound.IdleLoopClip, sound.RampDownClip, sound.Roars) = (Clip("Idle", 2), Clip("RampDown"), new[] { Clip("Roar", 0.5f) });
            // Five ramps, each with its own loop; the asserts identify them by the names Ramp0 to
            // Ramp4 and Loop0 to Loop4.
            sound.Ramps = Enumerable.Range(0, 5).Select(i => new EngineSound.Ramp { RampClip = Clip("Ramp" + i), RampLoopClip = Clip("Loop" + i) }).ToArray();
        }

        // Frames with the bike's state handed to the sound after each, as the bike does.
        void Step(bool gas, float speed, bool ground = true, Vector2 velocity = default, bool turned = false, int frames = 1, bool muted = false)
        {
            for (int i = 0; i < frames; i++)
            {
                EngineLoop.Frame(0.02f);
                // Speed goes in as the x of the fourth argument, which is the value
                // CalcBikeLocalVelocityChange tracks; the optional velocity goes in third.
                sound.UpdateState(ground, gas, velocity, new Vector2(speed, 0), turned, muted, true);
            }
        }

        // The one engine source left with a clip once a fade-out is over.
        AudioSource Engine()
        {
            // The 0.12 s wait lets a crossfade finish, so Single also checks that the old source's
            // clip was cleared.
            Run(0.12f);
            return Assert.Single(new[] { sound.AudioA, sound.AudioB }, s => s.clip != null);
        }

        (bool, bool) Roars() => (sound.AudioRoar0.isPlaying, sound.AudioRoar1.isPlaying);

        [Fact]
        public void GasRevsUpThroughTheRampsAndReleaseFallsBackToIdle()
        {
            MakeSound();
            Step(false, 0);
            // Gas at speed 0 starts Ramp0.
            Step(true, 0);
            Assert.Equal("Ramp0", Engine().clip.name);
            // 50 frames are 1 s, the length of Ramp0, so it moves on to Ramp1.
            Step(true, 7, frames: 50);
            Assert.Equal("Ramp1", Engine().clip.name);
            Step(false, 7);
            var idle = Engine();
            Assert.Equal(("Idle", true, true), (idle.clip.name, idle.loop, idle.isPlaying));
        }

        [Fact]
        public void TransitionsPickIdleTheRampOfTheSpeedBandRampDownOrARoar()
        {
            MakeSound();
            Step(false, 0);
            int presses = 0;
            // 5.9 and 6 sit either side of the edge between Ramp0 and Ramp1; the other speeds pick
            // Ramp2 to Ramp4.
            foreach (var (speed, ramp) in new[] { (5.9f, "Ramp0"), (6f, "Ramp1"), (10f, "Ramp2"), (16f, "Ramp3"), (24f, "Ramp4") })
            {
                Step(false, speed);
                Step(true, speed);
                // Each press plays one roar, alternating between the two sources: press 1 expects
                // (false, true), and press 2 expects (true, false).
                Assert.Equal((++presses % 2 == 0, presses % 2 == 1), Roars());
                Assert.Equal(ramp, Engine().clip.name);
            }
            // Landing after more than 0.2 s in the air: on the gas the ramp of the band.
            Step(true, 20, ground: false, frames: 15);
            Step(true, 8);
            Assert.Equal("Ramp1", Engine().clip.name);
            // Without gas a ramp-down after a ramp above index 2, else idle; a short hop changes nothing.
            foreach (var (speed, clip) in new[] { (20f, "RampDown"), (5f, "Idle") })
            {
                Step(false, speed);
                Step(true, speed);
                sound.ResetState();
                // 5 frames are 0.1 s, too short a hop to pick any clip; the 12 frames below (0.24
                // s) are long enough.
                Step(false, speed, ground: false, frames: 5);
                Step(false, speed);
                Assert.DoesNotContain(new[] { sound.AudioA, sound.AudioB }, s => s.clip != null);
                Step(false, speed, ground: false, frames: 12);
                Step(false, speed);
                Assert.Equal(clip, Engine().clip.name);
            }
            // A sharp reversal (a change above 4) picks the ramp again only on the gas.
            Step(true, 10);
            // y goes from -3 to 2, a change of 5, which is above 4, so on the gas the ramp is
            // picked again.
            Step(true, 6, velocity: new Vector2(0, -3));
            Step(true, 6, velocity: new Vector2(0, 2));
            Assert.Equal("Ramp1", Engine().clip.name);
            Step(false, 6);
            var idle = Engine();
            // The same change of 5 without gas keeps the idle source.
            Step(false, 6, velocity: new Vector2(3, 0));
            Step(false, 6, velocity: new Vector2(-2, 0));
            Assert.Same(idle, Engine());
            // A flip on the gas roars and picks the ramp again.
            Step(true, 6);
            var ramp1 = Engine();
            // Half a second passes before the flip.
            Run(0.5f);
            Step(true, 6, turned: true);
            Assert.NotEqual((false, false), Roars());
            Assert.NotSame(ramp1, Engine());
        }

        [Fact]
        public void RampsMoveOnAtTheirEndToTheNextOrToTheirLoopInTheAirOrWhenSlow()
        {
            MakeSound();
            // After 1 s of gas, Ramp2 on the ground moves to Ramp3, in the air it moves to Loop2,
            // at speed 2 Ramp0 moves to Loop0, and Ramp4, having no next ramp, moves to Loop4.
            foreach (var (speed, ground, clip) in new[] { (10f, true, "Ramp3"), (10f, false, "Loop2"), (2f, true, "Loop0"), (30f, true, "Loop4") })
            {
                Step(false, speed);
                Step(true, speed);
                Step(true, speed, ground, frames: 50);
                var source = Engine();
                Assert.Equal((clip, clip.StartsWith("Loop")), (source.clip.name, source.loop));
            }
            // A loop moves on to the next ramp once grounded and faster than 3.
            Step(false, 2);
            Step(true, 2);
            Step(true, 2, frames: 50);
            // Grounded and faster than 3, Loop0 moves on to Ramp1.
            Step(true, 5);
            Assert.Equal("Ramp1", Engine().clip.name);
        }

        [Fact]
        public void AirPitchRaisesTheRevsButNotTheIdle()
        {
            MakeSound();
            sound.MasterPitch = 1.5f;
            Step(false, 10);
            Step(true, 10);
            Step(true, 10, ground: false, frames: 3);
            var ramp = Engine();
            // 1.8 is the master pitch 1.5 raised by 1.2 while in the air.
            Assert.Equal(1.8f, ramp.pitch, 4);
            Step(false, 10, ground: false);
            // The idle source keeps the master pitch even in the air.
            Assert.Equal(1.5f, (ramp == sound.AudioA ? sound.AudioB : sound.AudioA).pitch);
            Assert.Equal(1.8f, sound.AudioRoar0.pitch, 4);
            Step(true, 10);
            // On landing with gas the roar plays at 1.5 times 1.18, and 10 frames later its pitch
            // is back to 1.5.
            Assert.Equal(1.5f * 1.18f, sound.AudioRoar0.pitch, 4);
            Step(true, 10, frames: 10);
            Assert.Equal(1.5f, sound.AudioRoar0.pitch, 4);
        }

        [Fact]
        public void CrossfadeClearsTheOldSourceAndPauseMuteAndResetHoldTheSound()
        {
            MakeSound();
            Step(false, 0);
            Step(true, 0);
            var ramp = Engine();
            Step(false, 0);
            var idle = sound.AudioA == ramp ? sound.AudioB : sound.AudioA;
            // Two frames into the crossfade, the old ramp is still fading with its clip while idle
            // plays.
            EngineLoop.Frames(2, 0.02f);
            Assert.True(ramp.volume > 0 && ramp.volume < 1 && ramp.clip != null && idle.isPlaying);
            Assert.Same(idle, Engine());
            Assert.Equal(0, ramp.volume);

            sound.SetPaused(true);
            float time = idle.time;
            // While paused, muted steps neither move idle's time nor raise its volume, and no new
            // source is picked.
            Step(true, 10, frames: 5, muted: true);
            Assert.Equal((false, time, 0f), (idle.isPlaying, idle.time, idle.volume));
            Assert.Same(idle, Engine());
            sound.SetPaused(false);
            // Unpausing resumes idle at the same time.
            Assert.Equal((true, time), (idle.isPlaying, idle.time));

            sound.ResetState();
            // Reset stops and clears both sources, and the next gas at speed 10 starts from Ramp2.
            Assert.DoesNotContain(new[] { sound.AudioA, sound.AudioB }, s => s.clip != null || s.isPlaying);
            Step(false, 10);
            Step(true, 10);
            Assert.Equal("Ramp2", Engine().clip.name);
        }

        [Fact]
        public void VelocityChangeSpansTheLastFiveSamples()
        {
            MakeSound();
            Assert.Equal(Vector2.zero, sound.CalcBikeLocalVelocityChange());
            Step(true, 3);
            Assert.Equal(new Vector2(3, 0), sound.CalcBikeLocalVelocityChange());
            // The samples are 3 to 9; the last five, 5 to 9, span a change of 4.
            for (int v = 4; v <= 9; v++) Step(true, v);
            Assert.Equal(new Vector2(4, 0), sound.CalcBikeLocalVelocityChange());
            sound.ResetState();
            Assert.Equal(Vector2.zero, sound.CalcBikeLocalVelocityChange());
        }
    }
}
