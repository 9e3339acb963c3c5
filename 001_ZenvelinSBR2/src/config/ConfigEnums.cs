namespace Zenvelin.SBR2
{
    /// <summary>
    /// Everything an item, paint, pattern or ability can do. Saved and recorded as its int, so new members go at the end.
    /// </summary>
    public enum Mechanic
    {
        Color1, Color2, Color3,
        PowerupEnergy, PowerupHook, Boost, Glider, ForceField, SizeSmall, GravityDown, GravityUp, Jump, Magnet, SmartPlanting,
        MoreLives, BrakeInAir, MoreHealth, MoreTCoins, MoreShards, MoreItems, MoreLevelCheckpoints, MoreScore,
        DecoGliderPaint,
        BikestripeDontets, BikestripePixels, BikestripeTriangles, BikestripeWaves, BikestripeStripes, BikestripeDoubleDots, BikestripeSquiggles, BikestripeCandyDots,
        SkisColor, GlovesColor, PantsColor, BootsColor,
        CoatsColorPurpleOrange, CoatsColorOrangePurple, CoatsColorMintPink,
        GogglesColorGreen, GogglesColorOrange, GogglesColorPurple, GogglesColorWhiteBlack, GogglesColorBlackWhite, GogglesColorCamoBlueWhite, GogglesColorWhitePurple,
        RibbonColorOrange, RibbonColorPurple, RibbonColorGreen,
        HelmetColorBlack_orange, HelmetColorWinter_mint, HelmetColorWhite_black,
        DeskriderColorWhite,
    }

    /// <summary>
    /// Patterns (the Bikestripe mechanics) are drawn over a paint; every other mechanic is Default.
    /// </summary>
    public enum MechanicCategory { Default, Pattern }

    /// <summary>
    /// CapabilityPoint is what the game shows as ability points.
    /// </summary>
    public enum Resource { Gem, Coin, Shard, Key, Token, XP, CapabilityPoint, Chip, Item, Consumeable, Time, Bones, Wheels }

    /// <summary>
    /// Ascending: the int order is the quality order.
    /// </summary>
    public enum ItemQuality { Common, Rare, Epic, Legendary }

    /// <summary>
    /// Boards is the same type as Board under the name the start outfits use.
    /// </summary>
    public enum ItemType { Coats, Booster, Gloves, Pants, Glider, Material, Sticks, Board, Boards = Board, Decal, Ribbon, Skis, Bones, Wheels }

    /// <summary>
    /// All matches every level type; it is not the default so that an unset LevelType/RegionType matches only itself.
    /// </summary>
    public enum LevelType { Race, Coin, Shard, Item, All }

    public enum ChallengeType { Balls1, Balls2, Balls3 }

    public enum EventType { Race, Coin, Shard, Rare }

    public enum EventTimingType { Realtime, Recurring }

    /// <summary>
    /// What an event ranks by.
    /// </summary>
    public enum EventContentType { Time, Score }

    /// <summary>
    /// The products. The SBR_2_ names are Config.InAppPurchases' table, Start1–3 and Gems00–05 the shop's names;
    /// Config points each shop name at a table product. Saved as its int, so new members go at the end.
    /// </summary>
    public enum InAppPurchase
    {
        SBR_2_Starter, SBR_2_Premium, SBR_2_Gems_1, SBR_2_Gems_2, SBR_2_Gems_3,
        Start1, Start2, Start3,
        Gems00, Gems01, Gems02, Gems03, Gems04, Gems05,
    }

    public enum InAppPurchaseCategory { Consumable, FeatureUnlock }

    public enum ShopType { StarterPack, Feature, Gems }

    public enum ShopResourcePack { Coins, Keys, Shards }

    /// <summary>
    /// Consumeables bear the names of the mechanics they trigger.
    /// </summary>
    public enum Consumeable { PowerupEnergy, PowerupHook, Boost, Glider, ForceField, SizeSmall, GravityDown }

    public enum SlotCategory { Action0, Action1, Action2, Bike3, Bike4, Bike5 }

    public enum UnlockType { Unlock }

    public enum GoalType { Ability }
}
