/*
 * Tests that recording steps store time in whole milliseconds and positions in thousandths,
 * survive a JsonUtility round trip, and add each mechanic event at most once per list. They also
 * check that a copy shares its event arrays with the original until an add, that the visuals class
 * builds icon and texture paths from mechanic and resource names and caches what it loads, and
 * that item qualities and resources map to fixed colours. A nested subclass reaches the static
 * sprite and texture caches so the constructor can empty them before each test.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zenvelin.SBR2;
using MV = Zenvelin.SBR2.MechanicVisuals;

namespace Tests.Game
{
    public class RecordingAndVisualsTests : EngineTest
    {
        /// <summary>
        /// Derives from the visuals class only so its static sprite and texture caches can be
        /// cleared from test code.
        /// </summary>
        class Visuals : MV
        {
            public static void ClearCaches() { spriteCache.Clear(); textureCache.Clear(); }
        }

        /// <summary>
        /// xUnit builds a fresh instance for each test, so this constructor runs before every test,
        /// and an Assert.Same or Assert.NotSame sees only sprites loaded within that test.
        /// </summary>
        public RecordingAndVisualsTests() => Visuals.ClearCaches(); // the caches outlive a test

        /// <summary>
        /// Only time and started events vary; the position, rotation and the ended and executed
        /// lists are fixed, with the latter two empty.
        /// </summary>
        static RecordingStep Step(float time, params Mechanic[] started) => new RecordingStep(time, 1f, 2f, 3f, 45f, started, new Mechanic[0], new Mechanic[0]);

        [Fact]
        public void Z10_RecordingStepSurvivesAJsonRoundTrip()
        {
            // Each value has a fourth decimal so rounding shows after the trip: 12.3456 s becomes
            // 12346 ms, -1.0004 becomes -1 and 90.0004 becomes 90. The executed events go in as a
            // List, the others as arrays.
            var step = new RecordingStep(12.3456f, -1.0004f, 2.5f, 0f, 90.0004f, new[] { Mechanic.Boost }, new[] { Mechanic.Glider }, new List<Mechanic> { Mechanic.Jump });
            // JsonUtility writes only serialized fields, so this passes only if those fields carry
            // the time, position and all three event lists.
            var back = JsonUtility.FromJson<RecordingStep>(JsonUtility.ToJson(step));
            Assert.Equal((12346, -1f, 2.5f, 0f, 90f), (back.TimeInMilliSec, back.X, back.Y, back.Z, back.Rotation));
            Assert.Equal(new[] { Mechanic.Boost, Mechanic.Glider, Mechanic.Jump }, new[] { back.GetStartMechanicEvents()[0], back.GetEndMechanicEvents()[0], back.GetExecuteMechanicEvents()[0] });
        }

        [Fact]
        public void RecordingStep_StoresThousandthsAndAddsEventsOnce()
        {
            // 2.0004 s gives 2000 ms and 2.0006 s gives 2001 ms, so the conversion rounds to the
            // nearest millisecond rather than truncating.
            var step = Step(2.0004f);
            Assert.Equal(2000, step.TimeInMilliSec);
            step.TimeInSec = 2.0006f;
            Assert.Equal(2001, step.TimeInMilliSec);
            // Writing milliseconds directly reads back as 1.5 s. Coordinates keep three decimals:
            // 1.2346 becomes 1.235 and -0.0006 becomes -0.001.
            step.TimeInMilliSec = 1500;
            step.X = 1.2346f;
            step.Y = -0.0006f;
            Assert.Equal((1.5f, 1.235f, -0.001f), (step.TimeInSec, step.X, step.Y));

            Assert.False(step.HasMechanicEvents());
            // An add returns true only when the mechanic is new to that list; the second Boost
            // returns false and is not stored again.
            Assert.Equal(new[] { true, false, true }, new[] { step.AddStartMechanicEvent(Mechanic.Boost), step.AddStartMechanicEvent(Mechanic.Boost), step.AddStartMechanicEvent(Mechanic.Glider) });
            Assert.Equal((true, false), (step.AddExecuteMechanicEvent(Mechanic.Jump), step.AddExecuteMechanicEvent(Mechanic.Jump)));
            Assert.Equal(new[] { Mechanic.Boost, Mechanic.Glider }, step.GetStartMechanicEvents());
            Assert.Equal(new[] { (int)Mechanic.Jump }, step.MechanicExecutedEventsAsInt);
            Assert.True(step.HasMechanicEvents() && step.HasStartMechanicEvents() && step.HasStartMechanicEvent(Mechanic.Glider) && step.HasExecuteMechanicEvent(Mechanic.Jump));
            // The lists are separate: Boost is only a started event, so neither the end check nor
            // the execute check finds it.
            Assert.False(step.HasEndMechanicEvents() || step.HasEndMechanicEvent(Mechanic.Boost) || step.HasExecuteMechanicEvent(Mechanic.Boost));
        }

        [Fact]
        public void RecordingStep_CopySharesArraysUntilAnAdd_TimeEqualsByMilliseconds()
        {
            var step = Step(1.0001f, Mechanic.Boost);
            var copy = step.Copy();
            // The copy holds the very same array instance, so the add below must give the copy a
            // new array; otherwise the original would gain Glider as well.
            Assert.Same(step.StartedMechanicEventsAsInt, copy.StartedMechanicEventsAsInt);
            Assert.Equal((step.TimeInMilliSec, step.X, step.Y, step.Z, step.Rotation), (copy.TimeInMilliSec, copy.X, copy.Y, copy.Z, copy.Rotation));
            copy.AddStartMechanicEvent(Mechanic.Glider);
            Assert.Equal(new[] { Mechanic.Boost }, step.GetStartMechanicEvents());
            Assert.Equal(new[] { Mechanic.Boost, Mechanic.Glider }, copy.GetStartMechanicEvents());
            // TimeEquals compares whole milliseconds: 1.0001 s and 1.0004 s both give 1000, while
            // 1.0006 s gives 1001.
            Assert.Equal((true, false), (step.TimeEquals(Step(1.0004f)), step.TimeEquals(Step(1.0006f))));
        }

        [Fact]
        public void Z11_ItemIconIsLoadedOnceAndCached()
        {
            var icon = MV.GetItemIcon(Mechanic.Boost);
            // The path is a folder, a prefix and the mechanic name; Boost gives "Items/ItemBoost".
            Assert.Equal("Items/ItemBoost", icon.name);
            // The second call returns the cached sprite instead of loading again.
            Assert.Same(icon, MV.GetItemIcon(Mechanic.Boost));
        }

        [Fact]
        public void Icons_PathsSharedKeysAndPatternsOnly()
        {
            // item, consumeable and ability icons of one mechanic are kept apart
            Assert.Equal("Abilities/AbilityGlider", MV.GetAbilityIcon(Mechanic.Glider).name);
            Assert.Equal(("Items/ItemGlider", "Consumeables/ConsumeableGlider"), (MV.GetItemIcon(Mechanic.Glider).name, MV.GetConsumeableIcon(Mechanic.Glider).name));
            Assert.Equal("Consumeables/ConsumeableSizeSmall", MV.GetConsumeableIcon(Mechanic.SizeSmall).name);
            Assert.Equal("Items/ItemColor2Color", MV.GetItemColorIcon(Mechanic.Color2).name);
            // The colour icon has its own path and cache entry, so it is a different sprite from
            // the plain item icon of the same mechanic.
            Assert.NotSame(MV.GetItemIcon(Mechanic.Color2), MV.GetItemColorIcon(Mechanic.Color2));

            var pattern = MV.GetItemPatternIcon(Mechanic.BikestripeWaves);
            Assert.Equal("Items/ItemDecoBikestripeWaves", pattern.name);
            Assert.Same(pattern, MV.GetItemPatternIcon(Mechanic.BikestripeWaves));
            // A colour mechanic has no pattern icon, so the lookup gives null.
            Assert.Null(MV.GetItemPatternIcon(Mechanic.Color1));

            // Without an amount, Coin loads "Res/Coins"; with amount 1 it loads "Res/Coin"; Gem at
            // amount 0 still loads "Res/Gem".
            Assert.Equal(("Res/Coins", "Res/Coin", "Res/Gem"), (MV.GetResourceIcon(Resource.Coin).name, MV.GetResourceIcon(Resource.Coin, 1).name, MV.GetResourceIcon(Resource.Gem, 0).name));

            // The texture path joins the colour name and the pattern name; two colours give null.
            var texture = MV.GetItemPatternTexture(Mechanic.Color1, Mechanic.BikestripePixels);
            Assert.Equal("Items/Textures/Color1BikestripePixels", texture.name);
            Assert.Same(texture, MV.GetItemPatternTexture(Mechanic.Color1, Mechanic.BikestripePixels));
            Assert.Null(MV.GetItemPatternTexture(Mechanic.Color1, Mechanic.Color2));
            // ClearTextureCache is an instance method, so a throwaway instance is made; the next
            // request loads a new texture object.
            new MV().ClearTextureCache();
            Assert.NotSame(texture, MV.GetItemPatternTexture(Mechanic.Color1, Mechanic.BikestripePixels));
        }

        [Fact]
        public void Colours_PerQualityAndResource()
        {
            // Channels are written as 0–255 values divided by 255.
            Assert.Equal(new Color(110f / 255f, 162f / 255f, 246f / 255f), MV.GetItemBgColor(ItemQuality.Rare));
            Assert.Equal(new Color(152f / 255f, 0f, 1f), MV.GetItemFgColor(ItemQuality.Epic));
            Assert.Equal((MV.LegendaryItemBgColor, MV.CommonItemFgColor), (MV.GetItemBgColor(ItemQuality.Legendary), MV.GetItemFgColor(ItemQuality.Common)));
            // addHash decides whether the hex string starts with "#".
            Assert.Equal(("#EEA900", "4788EF"), (MV.GetItemFgColorHex(ItemQuality.Legendary), MV.GetItemFgColorHex(ItemQuality.Rare, addHash: false)));
            Assert.Equal(new Color(156f / 255f, 145f / 255f, 98f / 255f), MV.GetResourceBgColor(Resource.Coin));
            // Gem and Wheels share one background colour.
            Assert.Equal((new Color(0.384f, 0.534f, 0.613f), new Color(0.384f, 0.534f, 0.613f)), (MV.GetResourceBgColor(Resource.Gem), MV.GetResourceBgColor(Resource.Wheels)));
        }
    }
}
