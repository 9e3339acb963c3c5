using System.Linq;
using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// The tuning of one ability: the points each of its levels costs, and its mechanic's value per level.
    /// </summary>
    public class AbilityConfig
    {
        public Mechanic Mechanic;

        /// <summary>
        /// Points needed for level 1, 2, 3 and 4 (each on top of the ones before).
        /// </summary>
        public int[] UgradePoints = { 10, 20, 40, 80 };

        /// <summary>
        /// The mechanic's value at ability level 0 to UgradePoints.Length (from the mechanic's item values,
        /// Config.AbilityLevelToMechanicValue; -1 at level 0). Read on use because Config's tables are not
        /// filled yet when the abilities are created.
        /// </summary>
        public float[] UgradeValues => ugradeValues ??= Enumerable.Range(0, UgradePoints.Length + 1)
            .Select(level => Config.AbilityLevelToMechanicValue(level, Mechanic)).ToArray();
        float[] ugradeValues;

        public AbilityConfig(Mechanic mechanic, bool debugLogging)
        {
            Mechanic = mechanic;
            if (debugLogging)
                Debug.Log("AbilityConfig(" + mechanic + "): upgrade points " + string.Join(", ", UgradePoints));
        }
    }

    /// <summary>
    /// A mechanic's value per item level (Values[itemLevel - 1], item levels 1 to 8) and its flags.
    /// </summary>
    public class MechanicConfig
    {
        public Mechanic Mechanic;
        public MechanicCategory Category;

        /// <summary>
        /// 1 at item level 1, growing by Config.UpgradePercentagePerItemLevel per level.
        /// </summary>
        public float[] Values = Enumerable.Range(0, 8).Select(i => 1f + Config.UpgradePercentagePerItemLevel * i).ToArray();

        public bool DifficultyIncreasePerItemLevel = true;
        public bool AchievementPoints = true;
        public bool PercentageValue;

        public MechanicConfig(Mechanic mechanic)
        {
            Mechanic = mechanic;
            Category = mechanic.ToString().StartsWith("Bikestripe") ? MechanicCategory.Pattern : MechanicCategory.Default;
        }

        public MechanicConfig NoDifficultyIncreasePerItemLevel()
        {
            DifficultyIncreasePerItemLevel = false;
            return this;
        }

        public MechanicConfig NoAchievementPoints()
        {
            AchievementPoints = false;
            return this;
        }

        public MechanicConfig IsPercentageValue()
        {
            PercentageValue = true;
            return this;
        }
    }
}
