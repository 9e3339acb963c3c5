/*
 * Checks Config's static lookups and formulas against the game's tables: ability points to levels,
 * costs and progress, item level, difficulty and quality, level ids and their order, challenges,
 * item and map drops, audio ids, event rewards and text formatting. Most assertions push a row of
 * inputs through one method with Select and compare the sequence with an expected array or tuple,
 * so one wrong element fails the whole row. Each test starts from the engine that EngineTest
 * empties, and SaveGame objects come from ScriptableObject.CreateInstance.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenvelin.SBR2;
using static Zenvelin.SBR2.Config;

namespace Tests.Game
{
    public class ConfigTests : EngineTest
    {
        /// <summary>
        /// Boost's per-level costs: P[i] points earn level i + 1, so P[0] reaches level 1 and P[0]
        /// + P[1] level 2; the Glider cases below are written with P too.
        /// </summary>
        static readonly int[] P = GetAbilityConfig(Mechanic.Boost).UgradePoints;
        const Mechanic G = Mechanic.Glider, None = Mechanic.Magnet; // None has no ability config

        [Fact]
        public void Z8_SavedAbilityPointsUnlockTheLevelTheyReach()
        {
            var save = ScriptableObject.CreateInstance<SaveGame>();
            save.AddAbilityPoints(Mechanic.Boost, P[0] + P[1]);
            var ability = save.Abilities.Single();
            Assert.Equal(2, GetPossibleAbilityLevelForPoints(ability.Mechanic, ability.Points));
            Assert.True(CanUnlockNewAbilityLevel(ability));
            // Ability level 2 maps to item level 5, and Values is read at item level minus one,
            // giving index 4.
            Assert.Equal(GetMechanicConfig(Mechanic.Boost).Values[4], GetMechanicValueForAbility(Mechanic.Boost, ability.Points));
        }

        [Fact]
        public void Z9_AbilityIsUnlockedFromLevelOne()
        {
            // Both sentinel levels count as locked; LEVEL_UNLOCKED and a higher level such as 4
            // count as unlocked.
            Assert.Equal(new[] { false, false, true, true }, new[] { AbilityData.LEVEL_UNDEFINED, AbilityData.LEVEL_LOCKED, AbilityData.LEVEL_UNLOCKED, 4 }
                .Select(l => new AbilityData(Mechanic.Boost, 50, l).IsUnlocked()));
        }

        [Fact]
        public void AbilityPoints_GiveLevelCostProgressAndMaxLevel()
        {
            int total = P.Sum(), half = P[0] + P[1] / 2;
            // P[0] - 1 points still give level 0, exactly P[0] gives 1, and total + 9 stays at
            // P.Length, the top level.
            Assert.Equal(new[] { 0, 0, 1, 1, 2, P.Length, P.Length }, new[] { 0, P[0] - 1, P[0], P[0] + P[1] - 1, P[0] + P[1], total, total + 9 }.Select(p => GetPossibleAbilityLevelForPoints(G, p)));
            // the cost of the level being earned; a level just reached still counts
            Assert.Equal(new[] { P[0], P[0], P[1], P[^1] }, new[] { 0, P[0], P[0] + 1, total + 1 }.Select(p => GetAbilityLevelUpgradePoints(G, p)));
            // progress rolls over to 1, or 0 when asked, on the level-up itself
            Assert.Equal(new[] { 0f, 0.5f, 1f }, new[] { 0, half, P[0] }.Select(p => GetAbilityLevelProgress(G, p)));
            // With returnOneOnLevelUp false the same P[0] points give 0, where the default gives
            // 1.
            Assert.Equal(0f, GetAbilityLevelProgress(G, P[0], returnOneOnLevelUp: false));
            // Points counted into the level being earned: P[0] is 0 in, half is P[1] / 2 in, and
            // total shows the whole last cost P[^1].
            Assert.Equal(new[] { 0, 0, P[1] / 2, P[^1] }, new[] { 0, P[0], half, total }.Select(p => GetAbilityLevelProgressInPoints(G, p)));
            Assert.Equal((0, int.MaxValue, 0f, 0), (GetPossibleAbilityLevelForPoints(None, 999), GetAbilityLevelUpgradePoints(None, 5), GetAbilityLevelProgress(None, 5), GetAbilityLevelProgressInPoints(None, 5)));

            Assert.Equal((false, true), (AreAbilityPointsAtMaxLevel(G, total - 1), AreAbilityPointsAtMaxLevel(G, total)));
            Assert.Equal((false, true), (IsAbilityAtMaxLevel(G, P.Length - 1), IsAbilityAtMaxLevel(new AbilityData(G, 0, P.Length))));
            // xUnit's Assert.Throws<Exception> passes only for exactly System.Exception, so a
            // derived exception type would fail these two checks.
            Assert.Throws<Exception>(() => AreAbilityPointsAtMaxLevel(None, 0));
            Assert.Throws<Exception>(() => IsAbilityAtMaxLevel(None, 0));
        }

        [Fact]
        public void AbilityUnlocks_UpgradeableAbilitiesAndLevelValues()
        {
            var save = ScriptableObject.CreateInstance<SaveGame>();
            // A fresh save lists every mechanic of Abilities as upgradeable, in table order; once
            // Boost holds all its points it drops out and the rest keep that order.
            Assert.Equal(Abilities.Select(a => a.Mechanic), GetUpgradeableAbilityMechanics(save));
            save.AddAbilityPoints(Mechanic.Boost, P.Sum());
            Assert.Equal(Abilities.Select(a => a.Mechanic).Where(m => m != Mechanic.Boost), GetUpgradeableAbilityMechanics(save));
            Assert.True(HasUpgradeableAbilities(save));

            // Cases as (current level, points): below P[0] nothing unlocks, P[0] unlocks from
            // level 0, the same points with level 1 already set unlock nothing, and at P.Length
            // even double points unlock nothing.
            Assert.Equal(new[] { false, true, false, false }, new[] { (0, P[0] - 1), (0, P[0]), (1, P[0]), (P.Length, P.Sum() * 2) }
                .Select(c => CanUnlockNewAbilityLevel(Mechanic.Boost, c.Item1, c.Item2)));

            Assert.Equal(new[] { 0, 0, 3, 5, 7, 8 }, new[] { -1, 0, 1, 2, 3, 4 }.Select(AbilityLevelToItemLevel));
            var values = GetMechanicConfig(Mechanic.MoreScore).Values;
            // Values is indexed by item level minus one: ability level 1 is item level 3 and index
            // 2, level 4 is item level 8 and index 7, and level 0 gives -1f.
            Assert.Equal(new[] { -1f, values[2], values[7] }, new[] { 0, 1, 4 }.Select(l => AbilityLevelToMechanicValue(l, Mechanic.MoreScore)));
            Assert.Equal(-1f, GetMechanicValueForAbility(Mechanic.MoreScore, 1000));
        }

        [Fact]
        public void ItemLevelDifficultyAndQuality()
        {
            ItemQuality C = ItemQuality.Common, R = ItemQuality.Rare, E = ItemQuality.Epic, L = ItemQuality.Legendary;
            // Row d - 1 lists item levels for difficulty d and qualities cast from 0, 1 and 2:
            // level = 2d - 1 + quality, so difficulty 2 with quality 1 is level 4, and
            // CalcItemDifficulty must invert it.
            var levels = new[] { new[] { 1, 2, 3 }, new[] { 3, 4, 5 }, new[] { 5, 6, 7 } };
            for (int d = 1; d <= 3; d++)
                for (int i = 0; i < 3; i++)
                {
                    Assert.Equal(levels[d - 1][i], CalcItemLevel(d, (ItemQuality)i));
                    Assert.Equal(d, CalcItemDifficulty(levels[d - 1][i], (ItemQuality)i));
                }
            // Difficulty 0 and -1 still give level 1, Legendary gives 8 from difficulty 1 through
            // 5, and Epic at difficulty 5 gives 7.
            Assert.Equal(new[] { 1, 8, 8, 7, 1 }, new[] { (0, L), (1, L), (5, L), (5, E), (-1, C) }.Select(c => CalcItemLevel(c.Item1, c.Item2)));
            Assert.Equal((3, -1), (CalcItemDifficulty(8, L), CalcItemDifficulty(2, C)));

            var lv = Enumerable.Range(0, 10).ToArray();
            // Passing false turns the Epic at levels 3 and 5 into Common but keeps level 7 Epic;
            // level 9 is Common from CalcItemQuality yet Legendary from ItemLevelToItemQuality.
            Assert.Equal(new[] { C, C, R, E, R, E, R, E, L, C }, lv.Select(l => CalcItemQuality(l, true)));
            Assert.Equal(new[] { C, C, R, C, R, C, R, E, L, C }, lv.Select(l => CalcItemQuality(l, false)));
            Assert.Equal(new[] { C, C, R, E, R, E, R, E, L, L }, lv.Select(l => ItemLevelToItemQuality(l)));
            Assert.Equal(new[] { C, C, R, C, R, C, R, E, L, L }, lv.Select(l => ItemLevelToItemQuality(l, false)));

            Assert.Equal(new[] { "Common", "Rare", "Epic", "Legendary" }, new[] { C, R, E, L }.Select(GetItemQualityAsString));
            Assert.Equal("Epic", ItemQualityToLocalizedString(E));
        }

        [Fact]
        public void LevelIds_TableLookupsOrderAndLoopedDifficulty()
        {
            Assert.Equal("lvl_2_3_4_1", CreateLevelId(2, 3, 4, 1));
            Assert.Equal("lvl_2_3_4_1_5", CreateLevelIdForEvent(2, 3, 4, 1, 5));
            const int M = int.MinValue;
            // Parsing returns only the first three numbers, so the event id parses like the plain
            // one; a non-number part or too few parts give false and int.MinValue in all three
            // outputs.
            foreach (var (id, parsed) in new[] { ("lvl_2_3_4_1", (true, 2, 3, 4)), ("lvl_2_3_4_1_5", (true, 2, 3, 4)), ("lvl_2_x_4_1", (false, M, M, M)), ("lvl_2", (false, M, M, M)) })
                Assert.Equal(parsed, (ExtractLevelInfoFromLevelId(id, out int d, out int r, out int l), d, r, l));

            var level = GetLevelConfig(2, 3, 4);
            Assert.Equal((2, 3, 4), (level.Difficulty, level.Region, level.Level));
            // Both lookups must return the very same table entry, while a missing level or an
            // unparsable id gives null.
            Assert.Same(level, GetLevelConfig("lvl_2_3_4_1"));
            Assert.Null(GetLevelConfig(2, 3, 99));
            Assert.Null(GetLevelConfig("lvl_x"));
            Assert.Equal("lvl_2_3_4_1", GetLevelId(level));
            Assert.Equal("lvl_2_3_4_1", GetLevelId(new LevelData() { Difficulty = 2, Region = 3, Level = 4 }));

            // same, lower / higher difficulty, lower / higher region, then the table's order of the levels
            Assert.Equal(new[] { false, false, true, false, true, true, false }, new[] { (2, 3, 4, 2, 3, 4), (1, 5, 9, 2, 1, 1), (3, 1, 1, 2, 5, 9),
                (2, 2, 9, 2, 3, 1), (2, 4, 1, 2, 3, 9), (2, 3, 5, 2, 3, 4), (2, 3, 4, 2, 3, 5) }
                .Select(c => IsLevelAbove(c.Item1, c.Item2, c.Item3, c.Item4, c.Item5, c.Item6)));

            Assert.Equal(new[] { 1, 2, 3, 1, 2, 3, 1 }, Enumerable.Range(1, 7).Select(d => CalcLoopedDifficulty(d)));
            Assert.Equal(1, CalcLoopedDifficulty(3, 2));
        }

        [Fact]
        public void Challenges_ForRaceLevelsOnly_AndOnlineEventLevelsBySeed()
        {
            var challenges = GetChallenges(1, 2, 3);
            Assert.Equal(new[] { (ChallengeType.Balls1, -1), (ChallengeType.Balls2, 180), (ChallengeType.Balls3, 300) }, challenges.Select(c => (c.ChallengeType, c.Value)));
            Assert.All(challenges, c => Assert.Equal((1, 2, 3), (c.Difficulty, c.Region, c.Level)));
            Assert.Equal(3, GetChallengeCount(challenges[0]));
            Assert.Equal(0, GetChallengeCount(1, 2, 8)); // coin level
            Assert.Empty(GetChallenges(GetLevelConfig(1, 2, 9))); // shard level

            // The same seed must give the same 12 levels in the same order, as the second call is
            // compared element by element.
            var levels = GetLevelsForOnlineEvent(new OnlineEventBase() { Seed = 42 }, 12);
            Assert.Equal(12, levels.Count);
            Assert.Equal(levels, GetLevelsForOnlineEvent(new OnlineEventBase() { Seed = 42 }, 12));
            // between 1-1-1 and 1-1-6, both left out
            Assert.All(levels, l => Assert.True(l.Difficulty == 1 && l.Region == 1 && l.Level >= 2 && l.Level <= 5));
        }

        [Fact]
        public void ItemDropsAndMapDrops_MatchTheirLevels()
        {
            Assert.Same(ItemDrops[0], GetItemDropsForLevel(GetLevelConfig(3, 5, 7)).Single()); // 3-5, any level type, not 100 %
            Assert.Single(GetItemDropsForLevel(3, 5, 1, ignoreFixed: true));
            Assert.Equal(0, GetItemDropsForLevel(3, 5, 8).Count + GetItemDropsForLevel(4, 5, 7).Count + GetItemDropsForLevel(3, 4, 7).Count);
            Assert.False(HasFixedItems(3, 5));

            var race = StarterPackConfigs[0].ItemDrops[0];  // race level 1-3-2
            var shard = StarterPackConfigs[0].ItemDrops[4]; // shard drop of 2-4
            var above = new ItemDropConfig() { Difficulty = 1, Region = 2, LevelType = LevelType.Coin, OrAboveDifficulty = true, OrAboveRegion = true };
            var anyRegion = new ItemDropConfig() { Difficulty = 3, Region = 5, LevelType = LevelType.Coin, RegionType = LevelType.All };
            // The race drop fits only its own level; the 2-4 shard drop fits level 9 but not 8;
            // the OrAbove flags let 3-4 match a 1-2 drop while region 1 still fails; RegionType
            // All accepts region 1.
            Assert.Equal(new[] { true, false, false, true, false, true, false, true },
                new[] { (1, 3, 2, race), (1, 3, 3, race), (2, 3, 2, race), (2, 4, 9, shard), (2, 4, 8, shard), (3, 4, 8, above), (3, 1, 8, above), (3, 1, 8, anyRegion) }
                .Select(c => LevelMatchesItemDropConfig(c.Item1, c.Item2, c.Item3, c.Item4)));
            above.IsDisabled = true;
            Assert.False(LevelConfigMatchesItemDropConfig(GetLevelConfig(3, 4, 8), above));

            // In map drops -2 stands for any value, and BelowEqualAbove -1 and 1 for at most and
            // at least: map takes difficulty 2 with level up to 3, above2 difficulty from 2,
            // region up to 3 and level from 5.
            var map = new MapDropConfig() { Difficulty = 2, Region = -2, Level = 3, LevelBelowEqualAbove = -1 };
            var above2 = new MapDropConfig() { Difficulty = 2, DifficultyBelowEqualAbove = 1, Region = 3, RegionBelowEqualAbove = -1, Level = 5, LevelBelowEqualAbove = 1 };
            var any = new MapDropConfig() { Difficulty = -2, Region = -2, Level = -2 };
            Assert.Equal(new[] { true, false, false, true, false, false, false, true, false },
                new[] { (2, 5, 1, map), (2, 5, 4, map), (1, 5, 1, map), (2, 1, 7, above2), (1, 1, 7, above2), (2, 4, 7, above2), (2, 1, 4, above2), (4, 5, 7, any), (4, 5, 8, any) }
                .Select(c => LevelMatchesMatchesMapDropConfig(c.Item1, c.Item2, c.Item3, c.Item4)));
            // Region 3 and level 5 sit exactly on above2's bounds, so those bounds include the
            // equal value.
            Assert.True(LevelMatchesMapDropConfig(GetLevelConfig(4, 3, 5), above2));
        }

        [Fact]
        public void AudioIds_EventsSlotsAndTexts()
        {
            Assert.Equal(new[] { "ResourceGems", "ResourceCoins", "ResourceTickets", "ResourceShards", "ResourceAbilityPoints", null, null },
                new[] { Resource.Gem, Resource.Coin, Resource.Key, Resource.Shard, Resource.CapabilityPoint, Resource.XP, Resource.Bones }.Select(GetAudioResourceId));
            Assert.Equal(("MaleGrunt", "FemaleAlert", "FemaleAlert"), (GetAudioVocalId(AudioEffectFemaleGrunt), GetAudioVocalId(AudioEffectMaleAlert, false), GetAudioVocalId(AudioEffectFemaleAlert, false)));

            Assert.Same(Events[4], GetEventConfig(EventType.Race, EventTimingType.Recurring));
            Assert.Throws<InvalidOperationException>(() => GetEventConfig(EventType.Rare, EventTimingType.Recurring));
            // Reads the first amount of a resource's entry in a realtime event reward at a rank;
            // First throws if that resource has no entry.
            int Amount(EventType type, int rank, Resource resource) => GetEventReward(type, EventTimingType.Realtime, rank).Entries.First(e => e.Resource == resource).Amounts[0];
            Assert.Equal((20, 5, 3), (Amount(EventType.Race, 1, Resource.Coin), Amount(EventType.Race, 3, Resource.Coin), Amount(EventType.Shard, 1, Resource.Shard)));
            Assert.Empty(GetEventReward(EventType.Coin, EventTimingType.Realtime, 4).Entries);

            Assert.Equal((Recording.RecordingType.Score, Recording.RecordingType.Time), (EventContentTypeToRecordingType(EventContentType.Score), EventContentTypeToRecordingType(EventContentType.Time)));
            Assert.Equal(new[] { true, true, true, false, false, false }, Enum.GetValues<SlotCategory>().Select(IsInventorySlotInitiallyUnlocked));

            // withSign puts + before positive powers and the separator sits between icon and
            // number; by default there is no separator, and a negative keeps its minus.
            Assert.Equal(TextPower + " +1,500", ItemPowerToStringWithIcon(1500, " ", withSign: true));
            Assert.Equal(TextPower + "-3", ItemPowerToStringWithIcon(-3));
            var best = ItemFactory.Instance.CreateItem(Mechanic.Boost, ItemQuality.Legendary, 8, ItemMaxNumOfUpgrades, 3, false);
            Assert.Equal(TextPower + MaxItemPower, ItemPowerToStringWithIcon(best));
            // Progress is rounded to the nearest whole count: 1.6 shows 2 of 3 and 0.4 shows 0.
            Assert.Equal(("2 / 3", "0 / 3"), (FormatChallengeProgress(1.6f, 3), FormatChallengeProgress(0.4f, 3)));
        }
    }
}
