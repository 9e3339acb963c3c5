using System.Collections.Generic;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// A kind of online event: its type, its timing, the number of players it is held among (of) and its lease.
    /// </summary>
    public class EventConfig
    {
        public EventType Type;
        public EventTimingType Timing;
        public int Of;
        public int Lease;

        public EventConfig(EventType type, EventTimingType timing, int of, int lease)
        {
            Type = type;
            Timing = timing;
            Of = of;
            Lease = lease;
        }

        /// <summary>
        /// The event's level reward (race, coin or shard; a rare event rewards like a race) at the tier of the rank:
        /// rank 1 gets each resource's highest amount, rank 2 the middle and rank 3 the lowest; other ranks get nothing.
        /// </summary>
        public RewardBundle GetReward(int rank)
        {
            var levelReward = Type == EventType.Coin ? Config.CoinLevel_1_1 : Type == EventType.Shard ? Config.ShardLevel_1_1 : Config.Level_Race_1_1;
            var reward = new RewardBundle();
            if (rank >= 1 && rank <= 3)
            {
                foreach (var entry in levelReward.Reward.Entries)
                {
                    int amount = entry.Amounts[3 - rank];
                    reward.Add(entry.Resource, amount, amount, amount, entry.Variation);
                }
            }
            return reward;
        }
    }

    /// <summary>
    /// Resources rewarded in three tiers (lowest to highest result), with how much each amount may vary (a fraction).
    /// </summary>
    public class RewardBundle
    {
        public class Entry
        {
            public Resource Resource;
            public int[] Amounts;
            public float Variation;
        }

        public readonly List<Entry> Entries = new List<Entry>();

        public RewardBundle Add(Resource resource, int low, int middle, int high, float variation = 0f)
        {
            Entries.Add(new Entry() { Resource = resource, Amounts = new[] { low, middle, high }, Variation = variation });
            return this;
        }
    }

    /// <summary>
    /// The reward of a level from difficulty/region/level on: a base value growing by scale, and the resources.
    /// </summary>
    public class RewardConfig
    {
        public int Difficulty;
        public int Region;
        public int Level;
        public float BaseValue;
        public float Scale;
        public RewardBundle Reward;

        public RewardConfig(int difficulty, int region, int level, float baseValue, float scale, RewardBundle reward)
        {
            Difficulty = difficulty;
            Region = region;
            Level = level;
            BaseValue = baseValue;
            Scale = scale;
            Reward = reward;
        }
    }

    /// <summary>
    /// A bonus level appended to a level node; the table has none yet.
    /// </summary>
    public class BonusConfig
    {
    }
}
