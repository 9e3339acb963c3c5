using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// An item that drops in the levels it matches (Config.LevelMatchesItemDropConfig).
    /// </summary>
    public class ItemDropConfig
    {
        public int Difficulty;
        public int Region;
        public int Level;
        public LevelType LevelType;
        public LevelType RegionType;
        public bool OrAboveDifficulty;
        public bool OrAboveRegion;
        public bool IsDisabled;
        public bool IsRatio100Percent;

        public int ItemSetId;
        public int ItemSetSlotId;
        public ItemType ItemType;
        public ItemQuality ItemQuality;
        public int ItemQualityVariation;
    }

    /// <summary>
    /// How an item looks: its colours per colour slot and its pattern, if any.
    /// </summary>
    public class ItemVisualData
    {
        public Resource Resource;
        public string Id;
        public ItemType ItemType;
        public Color[] Colors = new Color[0];
        public Mechanic? Pattern;

        public ItemVisualData(Resource resource, string id, ItemType itemType)
        {
            Resource = resource;
            Id = id;
            ItemType = itemType;
        }

        /// <summary>
        /// The fallback for a slot the item has no colour for.
        /// </summary>
        public Color GetColor(int index, Color fallback)
        {
            return index >= 0 && index < Colors.Length ? Colors[index] : fallback;
        }

        public bool HasPattern()
        {
            return Pattern.HasValue;
        }

        public Mechanic GetPattern()
        {
            return Pattern.Value;
        }
    }

    public class PlayerLevelConfig
    {
        public int XPRequired;
        public int MaxDifficulty;
    }

    public class ResourceConfig
    {
        public Resource Type;
        public bool IsInfinite;
        public string iconImageText;
        public string unit;
        /// <summary>
        /// The most one can hold; 0 for no limit.
        /// </summary>
        public int hasMax;
    }
}
