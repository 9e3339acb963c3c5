using System;
using System.Collections.Generic;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// One level of the level table (Config.Levels): difficulty, region and level number, all from 1.
    /// </summary>
    public class LevelConfig
    {
        /// <summary>
        /// The levels of every region by level number: race levels 1–7, then the region's one coin,
        /// one shard and one item level.
        /// </summary>
        public static readonly LevelType[] RegionLevelTypes =
        {
            LevelType.Race, LevelType.Race, LevelType.Race, LevelType.Race, LevelType.Race, LevelType.Race, LevelType.Race,
            LevelType.Coin, LevelType.Shard, LevelType.Item,
        };

        public int Difficulty;
        public int Region;
        public int Level;
        public int Version = 1;

        public LevelConfig(int difficulty, int region, int level)
        {
            Difficulty = difficulty;
            Region = region;
            Level = level;
        }

        public string GetLevelId()
        {
            return Config.CreateLevelId(Difficulty, Region, Level, Version);
        }

        public static LevelType GetLevelType(LevelConfig levelConfig)
        {
            return GetLevelType(levelConfig.Level);
        }

        /// <summary>
        /// A number outside the region's levels counts as a race level.
        /// </summary>
        public static LevelType GetLevelType(int level)
        {
            return level >= 1 && level <= RegionLevelTypes.Length ? RegionLevelTypes[level - 1] : LevelType.Race;
        }
    }

    /// <summary>
    /// Decoration of a level button; the table has none yet.
    /// </summary>
    public class LevelBtnDecoConfig
    {
    }

    /// <summary>
    /// A player's progress on one level.
    /// </summary>
    [Serializable]
    public class LevelData
    {
        public int Difficulty;
        public int Region;
        public int Level;
        public bool Unlocked;
        public List<ChallengeType> CompletedChallenges = new List<ChallengeType>();

        public bool HasCompletetedChallenge(ChallengeType challengeType)
        {
            return CompletedChallenges.Contains(challengeType);
        }

        public int NumOfCompletedChallenges()
        {
            return CompletedChallenges.Count;
        }

        /// <summary>
        /// False for a level without challenges.
        /// </summary>
        public bool HasCompletetedAllChallenges()
        {
            int count = Config.GetChallengeCount(Difficulty, Region, Level);
            return count > 0 && NumOfCompletedChallenges() >= count;
        }
    }

    /// <summary>
    /// One challenge of a level; Value is its limit (e.g. seconds), -1 for none.
    /// </summary>
    public class ChallengeConfig
    {
        public ChallengeType ChallengeType;
        public int Value;
        public int Difficulty;
        public int Region;
        public int Level;

        public ChallengeConfig(LevelConfig levelConfig, ChallengeType challengeType, int value)
        {
            ChallengeType = challengeType;
            Value = value;
            Difficulty = levelConfig.Difficulty;
            Region = levelConfig.Region;
            Level = levelConfig.Level;
        }
    }

    /// <summary>
    /// What every online event has: the seed that picks its levels.
    /// </summary>
    [Serializable]
    public class OnlineEventBase
    {
        public int Seed;
    }

    /// <summary>
    /// Which race levels drop a map: each number matches exactly (BelowEqualAbove 0), up to it (less than 0)
    /// or from it on (greater than 0); -2 matches any.
    /// </summary>
    public class MapDropConfig
    {
        public int Difficulty;
        public int DifficultyBelowEqualAbove;
        public int Region;
        public int RegionBelowEqualAbove;
        public int Level;
        public int LevelBelowEqualAbove;
    }
}
