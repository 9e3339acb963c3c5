using System.Collections.Generic;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// A product of the store: its store id, texts, price (in euros) and, for gem packs, the gems it gives.
    /// </summary>
    public class InAppPurchaseConfig
    {
        public string Id;
        public ShopType ShopType;
        public string Title;
        public string Description;
        public float Price;
        public InAppPurchaseCategory Category;
        public List<string> ContentPhraseLocalizationIds;
        public int ValueInGems;
    }

    public class ShopResourcePackConfig
    {
        public ShopResourcePack Type;
        public Dictionary<Resource, int> ResourcePacks;
    }

    /// <summary>
    /// An item the refreshing shop may offer; -1 for level and fixed gem price means none (any level, computed price).
    /// </summary>
    public class RefreshingShopItemConfig
    {
        public int Difficulty;
        public int Region;
        public ItemQuality ItemQuality;
        public ItemType ItemType;
        public int Level;
        public bool IsExcluded;
        public string ItemId;
        public int WeightOffset;
        public int FixedGemPrice;
        public bool AddToMainMenu;
        public Price UnlockCost;

        public RefreshingShopItemConfig(int difficulty, int region, ItemQuality itemQuality, ItemType itemType, int level = -1, bool isExcluded = false,
            string itemId = null, int weightOffset = 0, int fixedGemPrice = -1, bool addToMainMenu = false, Price unlockCost = null)
        {
            Difficulty = difficulty;
            Region = region;
            ItemQuality = itemQuality;
            ItemType = itemType;
            Level = level;
            IsExcluded = isExcluded;
            ItemId = itemId;
            WeightOffset = weightOffset;
            FixedGemPrice = fixedGemPrice;
            AddToMainMenu = addToMainMenu;
            UnlockCost = unlockCost;
        }
    }

    /// <summary>
    /// A cost to unlock something: an amount of a resource, towards a goal (e.g. a mechanic's ability).
    /// </summary>
    public class Price
    {
        public UnlockType Type;
        public int Amount;
        public Resource Resource;
        public GoalType GoalType;
        public Mechanic Mechanic;

        public Price(UnlockType type, int amount, Resource resource, GoalType goalType, Mechanic mechanic)
        {
            Type = type;
            Amount = amount;
            Resource = resource;
            GoalType = goalType;
            Mechanic = mechanic;
        }
    }

    /// <summary>
    /// A paint sold in the shop; it costs as many gems as its quality is worth (Config.ItemQualities).
    /// </summary>
    public class ShopPaintConfig
    {
        public ItemQuality ItemQuality;
        public Mechanic Mechanic;
        public int ColorIndex;

        public ResourceAmount Price => new ResourceAmount(Resource.Gem, Config.ItemQualities[ItemQuality]);

        public ShopPaintConfig(ItemQuality itemQuality, Mechanic mechanic, int colorIndex)
        {
            ItemQuality = itemQuality;
            Mechanic = mechanic;
            ColorIndex = colorIndex;
        }
    }

    /// <summary>
    /// A consumeable sold in the shop: Amount of it for GemPrice gems.
    /// </summary>
    public class ShopConsumeableConfig
    {
        public Consumeable Type;
        public int GemPrice;
        public int Amount = 1;

        public ResourceAmount Price => new ResourceAmount(Resource.Gem, GemPrice);
    }

    /// <summary>
    /// A chest of the shop; the table has none yet.
    /// </summary>
    public class ShopChestConfig
    {
    }

    /// <summary>
    /// A free offer of the shop; the table has none yet.
    /// </summary>
    public class ShopFreebieConfig
    {
    }

    /// <summary>
    /// The cost of an inventory slot; the table has none yet.
    /// </summary>
    public class ShopSlotConfig
    {
    }
}
