using Zenvelin.Rewind;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using TMPro;
using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// Good old static config in plain C#. No Monobehaviour or unity scriptables.
    /// Why? This way we can easily and safely parse our config and unit test it.
    /// </summary>
    public static partial class Config
    {
        #region AbilityConfig
        /// <summary>
        /// The list contains the mechanics triggered by bike paints in the order they're unlocked.
        /// E.g. the first one in the list would be the color for the flask powerup, the second one would be a different color for the boost.
        /// 
        /// Note: If you change the number of upgrades per ability then check step 2 of GoodPracticeOfAbilityConfigUpdate().
        /// 
        /// GoodPractice
        /// ============
        /// [Abilities]
        /// 1. Balance the unlock requirements in this code. 
        ///    See "AbilityPointsToMaterialsConfig class doc.
        /// 2. When adjusting the values of the abilities also adjust the value of each item using the item calculator.
        /// 3. Think about what levels to add to the ItemDrops, add the new ability drops via the item calculator.
        /// 
        /// [Materials & Goals]
        /// 4. Think about what levels to add to the GoalAbilityPointsToMaterials
        /// 5. Recalc the cost of the GoalAbilityPointsToMaterials and CharacterPointsToMaterials via the calculator from the point above.
        /// 6. GoalAbilityPointsConfigs
        ///     a. Add new GoalProvider for each goal level of each ability with its pos at the progress bar indicator.
        ///     b. Connect the provider to the CharacterView editor.
        ///     c. Reorder all GoalProviders to match the visual order during UI run time. Do NOT reorder the underlying GoalConfigs (challenge and prestige stuff relies on them).
        ///     d. Make sure new GoalConfigs are included to the challenge list or they won't show up during at times when they are needed.
        ///     e. Implement the localization and icons (upgraded_<x> & upgraded_<x>_highlighted)for the new goal-
        ///     f. Add the new goals to the realtime challenges if needed (e.g. a realtime tournament for a specific ability)
        /// 7. CharacterPointsConfigs
        ///     a. Add new CharacterProgressConfigs above (for each new ability level), adjust existing ones below (and ensure everything is ordered!)
        ///     b. Set the flags to UnlockedByDefault for all initially unlocked mechanics.
        /// 8. Match the amount of upgrades total to achievements and challenges.
        /// 
        /// [Reinsurance]
        /// 9. Adjust all the ZeroAbilityMechanicValues methods to reflect the fact that abilities are initially unlocked with their first level and not with zero.
        ///    a. Search the entire codebase: Config.GetAbilityConfig()
        ///    b. Search the entire codebase: ZeroAbilityMechanicValue, see usages and what code paths are called. Check that the replacements make sense / lead to the correct paths.
        /// </summary>
        public static readonly AbilityConfig[] Abilities = new AbilityConfig[] {
            new AbilityConfig(Mechanic.Color1,           debugLogging:false),
            new AbilityConfig(Mechanic.Color2,           debugLogging:false),
            new AbilityConfig(Mechanic.Color3,           debugLogging:false),
            new AbilityConfig(Mechanic.PowerupEnergy,    debugLogging:false),
            new AbilityConfig(Mechanic.PowerupHook,      debugLogging:false),
            new AbilityConfig(Mechanic.Boost,            debugLogging:false),
            new AbilityConfig(Mechanic.Glider,           debugLogging:false),
            new AbilityConfig(Mechanic.ForceField,       debugLogging:false),
            new AbilityConfig(Mechanic.SizeSmall,        debugLogging:false),
            new AbilityConfig(Mechanic.GravityDown,      debugLogging:false),
        };
        #endregion

        #region Analytics
        public static string AudioEffectsBusId = "Effects";
        public static string AudioMusicPlaylistControllerId = "Main";
        #endregion

        #region Audio
        public static string AudioMusicPlaylistId = "Game";
        public static string AudioMusicAmbientForestId = "Sample-Forest";
        public static string AudioMusicAmbientSpringId = "Sample-Spring";
        public static string AudioMusicAmbientFallId = "Sample-Fall";
        public static string AudioMusicAmbientWinterId = "Sample-Winter";
        public static string AudioMusicAmbientCloudsId = "Sample-Clouds";
        public static string AudioMusicAmbientBeachId = "Sample-Beach";
        public static string AudioMusicAmbientStormId = "Sample-Storm";

        //  _____ _____ _____ ______ _____ _______ _____ 
        // |  ___|  ___|  ___|  ____/ ____|__   __/ ____|
        // | |__ | |__ | |__ | |__ | |       | | | (___  
        // |  __||  __||  __||  __|| |       | |  \___ \ 
        // | |___| |___| |   | |___| |____   | |  ____) |
        // |_____|_____|_|   |______\_____|  |_| |_____/ 
        //                                               
        //                                               
        public static string AudioEffectButtonClick = "UIClick";
        public static string AudioEffectItemEquip = "ItemEquip";
        public static string AudioEffectItemUnequip = "ItemUnequip";
        public static string AudioEffectUpgrade = "Upgrade";
        public static string AudioEffectTake = "Take";
        public static string AudioEffectOpenMenu = "MenuOpen";
        public static string AudioEffectCloseMenu = "MenuClose";
        public static string AudioEffectOpenChest = "OpenChest2";
        public static string AudioEffectOpenGift = "OpenGift";
        public static string AudioEffectOpenDialog = "DialogOpen";
        public static string AudioEffectCloseDialog = "DialogClose";
        public static string AudioEffectPageFlip = "PageFlip";
        public static string AudioEffectLevelUp = "LevelUp";
        public static string AudioEffectWin = "Win";
        public static string AudioEffectUseTicket = "TicketUse";
        public static string AudioEffectTorchLoop = "PowerUpTorchLoop";
        public static string AudioEffectEnergyChargeUp = "PowerUpEnergyChargeUp";
        public static string AudioEffectBoostOn = "PowerUpBoostStart";
        public static string AudioEffectBoostLoop = "PowerUpBoostLoop";
        public static string AudioEffectGliderOn = "PowerUpGliderStart";
        public static string AudioEffectGliderLoop = "PowerUpGliderLoop";
        public static string AudioEffectGliderOff = "PowerUpGliderEnd";
        public static string AudioEffectBikeTurn = "BikeTurn";
        public static string AudioEffectForceFieldOn = "PowerUpForceFieldOn";
        public static string AudioEffectForceFieldLoop = "PowerUpForceFieldLoop";
        public static string AudioEffectForceFieldOff = "PowerUpForceFieldOff";
        public static string AudioEffectSizeOn = "SizeOn";
        public static string AudioEffectSizeOff = "SizeOff";
        public static string AudioEffectGravityOn = "PowerUpGravityOn";
        public static string AudioEffectGravityLoop = "PowerUpGravityLoop";
        public static string AudioEffectRocketStart = "RocketStart";
        public static string AudioEffectRocketExplosion = "RocketExplosion";
        public static string AudioEffectBikeGroundImpactGeneric = "BikeGroundImpactGeneric";
        public static string AudioEffectGroundImpactSnow = "BikeGroundImpactSnow";
        public static string AudioEffectBridgeHit = "BridgeHit";
        public static string AudioEffectBikeRollingOnGravel = "BikeRunningOnGravel";
        public static string AudioEffectBikeRollingOnSnow = "BikeRunningInSnow";

        // NOTE: Those sounds are just for the beginning of the "intro".
        //       See the startOnCountdownFirstInsteadOfOnGo flag.
        public static string AudioEffectBirdsChirping = "BirdsChirp";
        public static string AudioEffectBirdsTakingOff = "BirdsTakeOff";
        public static string AudioEffectPileOfLeaves = "PileOfLeaves";

        public static string AudioEffectBeachBallHit = "BeachBall";
        public static string AudioEffectRockHit = "Rock";
        public static string AudioEffectWoodHit = "Wood";
        public static string AudioEffectCollectCoin = "CollectCoin";
        public static string AudioEffectCollectShard = "CollectShard";
        public static string AudioEffectHelmetImpactGeneric = "HelmetImpact";
        public static string AudioEffectMaleGrunt = "MaleGrunt";
        public static string AudioEffectFemaleGrunt = "FemaleGrunt";
        public static string AudioEffectMaleAchievementSmall = "MaleAchievementSmall";
        public static string AudioEffectMaleAchievementBig = "MaleAchievementBig";
        public static string AudioEffectFemaleAchievementSmall = "FemaleAchievementSmall";
        public static string AudioEffectFemaleAchievementBig = "FemaleAchievementBig";

        public static string AudioEffectMaleAlert = "MaleAlert";
        public static string AudioEffectFemaleAlert = "FemaleAlert";

        public static string GetAudioVocalId(string id, bool male = true)
        {
            if (male)
            {
                return id.Replace("Female", "Male");
            }
            else
            {
                return id.Replace("Male", "Female");
            }
        }
        #endregion

        #region BonusConfig
        /// <summary>
        /// Bonus events are appended to the level node.
        /// 
        /// NOTE: This is a list of all bonus levels possible not of accessible ones at the moment.
        ///       Accessibility is determined by SaveGame.IsBonusEventUnlocked()
        /// </summary>
        public static readonly BonusConfig[] Bonuses = new BonusConfig[]
        {
        };
        #endregion

        #region EventConfig
        public static int EventTournamentTimePerLevelInSec = 60;

        public static readonly List<EventConfig> Events = new List<EventConfig>()
        {
            new EventConfig(EventType.Race,  EventTimingType.Realtime,  of:10, lease: 30),
            new EventConfig(EventType.Coin,  EventTimingType.Realtime,  of: 6, lease: 30),
            new EventConfig(EventType.Shard, EventTimingType.Realtime,  of: 6, lease: 30),
            new EventConfig(EventType.Rare,  EventTimingType.Realtime,  of: 6, lease: 30),
            new EventConfig(EventType.Race,  EventTimingType.Recurring, of:50, lease: 30),
            new EventConfig(EventType.Coin,  EventTimingType.Recurring, of:50, lease: 30),
            new EventConfig(EventType.Shard, EventTimingType.Recurring, of:50, lease: 30),
        };


        #endregion

        #region InventoryItemConfig
        public static readonly Dictionary<ItemQuality, int> ItemQualities = new Dictionary<ItemQuality, int>()
        {
            { ItemQuality.Legendary, 100 },
            { ItemQuality.Epic, 30 },
            { ItemQuality.Rare, 10 },
            { ItemQuality.Common, 4 },
        };

        public const int ItemMaxNumOfUpgrades = 3;

        public const float ItemLastButOneValueReductionMultiplier = 0.4f;

        /// <summary>
        /// Affects both the inverse progress added to difficulty lboards and the percentage upgrade.
        /// </summary>
        public const float UpgradePercentagePerItemLevel = 0.4f;

        /// <summary>
        /// Affects both the inverse progress added to difficulty lboards and the percentage upgrade.
        /// </summary>
        public const float DifficultyProgressPercentagePerItemLevel = 0.4f; // 0.35f in monogame version
                                                                            // NOTE: The idea is to keep this in line with achievement effort.

        public static readonly ItemDropConfig[] ItemDrops = new ItemDropConfig[]
        {
            // GoodPractice
            // ============
            // 0. ITEM_DROPS -----------------------------------------------------
            // 1. Balance the sell values with the upgrade costs ("Items").
            // 2. Balance the dificulty increase (difficultyPercenage) using the google doc.
            // 3. Define/add new ItemDropConfigs below 
            // 4. Balance the item drops using the item calculator ("Item Calculator").
            //    * Copy & paste the difficulty value from the calculator to the level drops in "ItemPropbabilitiesConfig.cs" 
            // -------------------------------------------------------------------

            // -------------------------------------------------------------------
            // DIFF: 3 REG: 5 - Fixed
            // -------------------------------------------------------------------
            new ItemDropConfig(){
                Difficulty                  = 3,
                Region                      = SaveGame.UnlockBalance.Regions[4],
                LevelType                   = LevelType.All,
                ItemQuality                 = ItemQuality.Epic,
                Level                       = 7,
                ItemType                    = ItemType.Coats,
            },
        };
        #endregion

        #region Legal

        public static LegalParagraph[] LegalDemoParagraphs = new LegalParagraph[]
        {
                new LegalParagraph(){
                    Title =            "", // LegalDemoDisclaimer
                    Text =             "", // LegalDemoDisclaimerText
                    PrivacyUrl =       null,
                    ShowLink =         false,
                    ShowEnvironmentStatement = false,
                },
                new LegalParagraph(){
                    Title =            "LegalAgeRestrictions",
                    Text =             null,
                    Entity =           "",
                    PrivacyUrl =       Zenvelin.SBR2.Links.PRIVACY_POLICY,
                    ShowLink =         true,
                    ShowEnvironmentStatement = false,
                },
                new LegalParagraph(){
                    Title =            "LegalPrivacy",
                    Text =             "LegalPrivacyText",
                    Entity =           Zenvelin.SBR2.Links.FE_PRIVACY_POLICY_OWNER,
                    PrivacyUrl =       Zenvelin.SBR2.Links.FE_PRIVACY_POLICY,
                    ShowLink =         true,
                    ShowEnvironmentStatement = true,
                },
        };

        public static LegalParagraph[] LegalParagraphs = new LegalParagraph[]
        {
                new LegalParagraph(){
                    Title =            null, // no title for first paragraph
                    Text =             LegalDemoParagraphs[0].Text,
                    PrivacyUrl =       null,
                    ShowLink =         false,
                    ShowEnvironmentStatement = false,
                },
                new LegalParagraph(){
                    Title =            "LegalAgeRestrictions",
                    Text =             null,
                    Entity =           "",
                    PrivacyUrl =       Zenvelin.SBR2.Links.PRIVACY_POLICY,
                    ShowLink =         true,
                    ShowEnvironmentStatement = false,
                },
                new LegalParagraph(){
                    Title =            "LegalPrivacy",
                    Text =             "LegalPrivacyText",
                    Entity =           Zenvelin.SBR2.Links.FE_PRIVACY_POLICY_OWNER,
                    PrivacyUrl =       Zenvelin.SBR2.Links.FE_PRIVACY_POLICY,
                    ShowLink =         true,
                    ShowEnvironmentStatement = true,
                },
        };

        #endregion

        #region LevelConfig
        public const int CoinLevelDurationInSec = 90;
        public const int ShardLevelDurationInSec = 90;

        public static LevelConfig[] Levels;
        public static LevelBtnDecoConfig[] LevelBtnDecoConfigs;
        #endregion

        #region MechanicConfig
        public static readonly Dictionary<Mechanic, MechanicConfig> Mechanics = new()
        {
            {
                Mechanic.Boost,             new MechanicConfig(Mechanic.Boost)
                    .NoDifficultyIncreasePerItemLevel()
                    .NoAchievementPoints()
            },
            {
                Mechanic.PowerupEnergy,     new MechanicConfig(Mechanic.PowerupEnergy)
                    .NoDifficultyIncreasePerItemLevel()
                    .NoAchievementPoints()
            },
            {
                Mechanic.PowerupHook,       new MechanicConfig(Mechanic.PowerupHook)
                    .NoDifficultyIncreasePerItemLevel()
                    .NoAchievementPoints()
            },
            {
                Mechanic.Glider,            new MechanicConfig(Mechanic.Glider)
                    .NoDifficultyIncreasePerItemLevel()
                    .NoAchievementPoints()
            },
            {
                Mechanic.ForceField,        new MechanicConfig(Mechanic.ForceField)
                    .NoDifficultyIncreasePerItemLevel()
                    .NoAchievementPoints()
            },
            {
                Mechanic.SizeSmall,            new MechanicConfig(Mechanic.SizeSmall)
                    .NoDifficultyIncreasePerItemLevel()
                    .NoAchievementPoints()
            },
            {
                Mechanic.GravityDown,       new MechanicConfig(Mechanic.GravityDown)
                    .NoDifficultyIncreasePerItemLevel()
                    .NoAchievementPoints()
            },
            {
                Mechanic.Color1,            new MechanicConfig(Mechanic.Color1)
             },
            {
                Mechanic.Color2,            new MechanicConfig(Mechanic.Color2)
             },
            {
                Mechanic.Color3,            new MechanicConfig(Mechanic.Color3)
             },
            {
                Mechanic.MoreTCoins,        new MechanicConfig(Mechanic.MoreTCoins)
                    .IsPercentageValue()
                    .NoDifficultyIncreasePerItemLevel()
            },
            {
                Mechanic.MoreShards,        new MechanicConfig(Mechanic.MoreShards)
                    .IsPercentageValue()
                    .NoDifficultyIncreasePerItemLevel()
            },
            {
                Mechanic.MoreItems,         new MechanicConfig(Mechanic.MoreItems)
                    .NoDifficultyIncreasePerItemLevel()
            },
            {
                Mechanic.MoreLevelCheckpoints,  new MechanicConfig(Mechanic.MoreLevelCheckpoints)
                    .IsPercentageValue()
                    .NoDifficultyIncreasePerItemLevel()
            },
            {
                Mechanic.MoreScore,         new MechanicConfig(Mechanic.MoreScore)
                    .IsPercentageValue()
                    .NoDifficultyIncreasePerItemLevel()
            },
        };
        #endregion

        #region PlayerLevelConfig
        public static readonly PlayerLevelConfig[] PlayerLevels = new PlayerLevelConfig[]
        {
            new PlayerLevelConfig(){ XPRequired = 0,   MaxDifficulty = 1 },
            new PlayerLevelConfig(){ XPRequired = 40,  MaxDifficulty = 1 },
            new PlayerLevelConfig(){ XPRequired = 90,  MaxDifficulty = 2 },
            new PlayerLevelConfig(){ XPRequired = 160, MaxDifficulty = 2 },
            new PlayerLevelConfig(){ XPRequired = 250, MaxDifficulty = 2 },
            new PlayerLevelConfig(){ XPRequired = 360, MaxDifficulty = 3 },
            new PlayerLevelConfig(){ XPRequired = 500, MaxDifficulty = 3 },
            new PlayerLevelConfig(){ XPRequired = 660, MaxDifficulty = 3 },
            new PlayerLevelConfig(){ XPRequired = 850, MaxDifficulty = 4 },
            new PlayerLevelConfig(){ XPRequired = 999, MaxDifficulty = 4 },
        };
        #endregion

        #region ResourceConfig
        public const int GemsPerEuro = 100;
        public const float ItemCoinSellMultiplier = 0.05f;
        public const float ItemUpgradePriceMultiplier = 1.75f;
        public const float ItemUpgradeShardMultiplier = 0.4f;
        public const int KeyRechargeDurationInSec = 1 * 60 * 60;
        public const int DailyChestRechargeDurationInSec = 12 * 60 * 60;
        public const int MaxRechargingKeys = 10;

        public static readonly ResourceConfig[] Resources = new ResourceConfig[]
        {
            new ResourceConfig()
            {
                Type = Resource.Gem,
                IsInfinite = false,
                iconImageText = "<sprite name=\"Gem\" tint=1>",
                unit = ""
            },
            new ResourceConfig()
            {
                Type = Resource.Coin,
                IsInfinite = false,
                iconImageText = "<sprite name=\"Coin\" tint=1>",
                unit = ""
            },
            new ResourceConfig()
            {
                Type = Resource.Shard,
                IsInfinite = false,
                iconImageText = "<sprite name=\"Shards\" tint=1>",
                unit = ""
            },
            new ResourceConfig()
            {
                Type = Resource.Key,
                IsInfinite = false,
                hasMax = MaxRechargingKeys,
                iconImageText = "<sprite name=\"Key\" tint=1>",
                unit = ""
            },
            new ResourceConfig()
            {
                Type = Resource.Token,
                IsInfinite = false,
                iconImageText = "<sprite name=\"Token\" tint=1>",
                unit = ""
            },
            new ResourceConfig()
            {
                Type = Resource.XP,
                IsInfinite = false,
                iconImageText = "<sprite name=\"Xp\" tint=1>",
                unit = ""
            },
            new ResourceConfig()
            {
                Type = Resource.CapabilityPoint,
                IsInfinite = false,
                iconImageText = "<sprite name=\"AbilityPoints\" tint=1>",
                unit = ""
            },
        };
        #endregion

        #region RewardConfig

        public static int ShardRewardVariance = 70;

        public static float CoinScaleBaseValue = 10;
        public static float NoKeyRewardMultiplier = 0.1f;
        public static int GemsPerVideo = 5 * GemsPerEuro;
        public static int KeysPerVideo = 1;
        public static int VideoEveryNthRace = 6;
        public static int VideoEveryNthMinute = 30;

        public const int DifficultiesLoopAfter = 3;
        public static int MaxDifficulty;
        public static int MaxRegion;

        public const string XpForLevelPlayed = "XpForLevelPlayed";
        public const string XpPer100CoinsCollected = "XpPer100CoinsCollected";
        public const string XpPer1ShardCollected = "XpPer1ShardCollected";
        public const string XpPerKmDriven = "XpPerKmDriven";
        public const string XpForChallenges = "XpForChallenges";
        public const string FreePlayMultiplier = "FreePlayMultiplier";

        // overall dificulty in terms of num of items and item qualities
        public static RewardConfig Level_Race_1_1 = new RewardConfig(1, 1, 1, baseValue: 70, scale: 1.083f, reward: new RewardBundle()
            .Add(Resource.Coin, 5, 10, 20)
            .Add(Resource.XP, 1, 2, 4)
            .Add(Resource.CapabilityPoint, 1, 2, 4));


        // Coins
        public static RewardConfig CoinLevel_1_1 = new RewardConfig(1, 1, 1, baseValue: 115, scale: 1.083f, reward: new RewardBundle()
            .Add(Resource.Coin, 5, 10, 20)
            .Add(Resource.XP, 1, 2, 4)
            .Add(Resource.CapabilityPoint, 1, 2, 4));

        // Shards
        public static RewardConfig ShardLevel_1_1 = new RewardConfig(1, 1, 2, baseValue: 28, scale: 1.081f, reward: new RewardBundle()
            .Add(Resource.Shard, 1, 2, 3)
            .Add(Resource.XP, 1, 2, 4, variation: 0.5f)
            .Add(Resource.CapabilityPoint, 1, 1, 3, variation: 0.5f));

        public static int KeysPerLevelRace = 1;
        public static int KeysPerLevelCoinOrShard = 1;

        public static int GemsPerMapLevelWithoutMapMin = 5;
        public static int GemsPerMapLevelWithoutMapMax = 10;

        public static int CoinsPerMapLevelWithoutMapMin = 1;
        public static int CoinsPerMapLevelWithoutMapMax = 3;

        public static readonly RewardConfig[] Rewards = new RewardConfig[]
        {
            Level_Race_1_1,
            CoinLevel_1_1,
            ShardLevel_1_1
        };
        #endregion

        #region ShopConfig
        public static readonly Dictionary<InAppPurchase, InAppPurchaseConfig> InAppPurchases = new Dictionary<InAppPurchase, InAppPurchaseConfig>()
        {
            // NOTE: New products must be added in PurchaseManger.RegisterInAppPurchases
            {
                InAppPurchase.SBR_2_Starter,
                new InAppPurchaseConfig()
                {
                    Id = "sbr_2_starter",
                    ShopType = ShopType.StarterPack,
                    Title = "Starter Pack",
                    Description = "A starter pack full of resources and items. Only for a limited number of Gamers. Only once per Gamer.",

                    Price = 0.10f,
                    Category = InAppPurchaseCategory.Consumable,

                    ContentPhraseLocalizationIds = new List<string>() { "IapShopNewPlayerPackContent1", "IapShopNewPlayerPackContent2", "IapShopNewPlayerPackContent3", "IapShopNewPlayerPackContent4" },
                }
            },
            {
                InAppPurchase.SBR_2_Premium,
                new InAppPurchaseConfig()
                {
                    Id = "sbr_2_premium",
                    ShopType = ShopType.Feature,
                    Title = "Skybound Racing Premium",
                    Description = "Unlocks new content, removes ads and saves thousands (resources) in a fraction of a second.",

                    Price = 39.99f,
                    Category = InAppPurchaseCategory.FeatureUnlock,

                    ContentPhraseLocalizationIds = new List<string>() { "IapShopUnlimitedContent1", "IapShopAdsRemoved1", "IapShopCloudSave" },
                }
            },
            {
                InAppPurchase.SBR_2_Gems_1,
                new InAppPurchaseConfig()
                {
                    Id = "sbr_2_gems_1",
                    ShopType = ShopType.Gems,
                    Title = "1500 Gems",
                    Description = "The basic gem pack. Masters of achievements, challenges and opponents might need more but this is the perfect start for Gamers of all levels.",

                    Price = 9.99f,
                    Category = InAppPurchaseCategory.Consumable,

                    ContentPhraseLocalizationIds = new List<string>() { "IapShopGemsBasic1" },
                }
            },
            {
                InAppPurchase.SBR_2_Gems_2,
                new InAppPurchaseConfig()
                {
                    Id = "sbr_2_gems_2",
                    ShopType = ShopType.Gems,
                    Title = "5000 Gems",
                    Description = "The Gamer pack, this is what a serious Gamer needs for dominating all aspects of the Sky.",

                    Price = 22.99f,
                    Category = InAppPurchaseCategory.Consumable,

                    ContentPhraseLocalizationIds = new List<string>() { "IapShopGemsStandard1" },
                }
            },
            {
                InAppPurchase.SBR_2_Gems_3,
                new InAppPurchaseConfig()
                {
                    Id = "sbr_2_gems_3",
                    ShopType = ShopType.Gems,
                    Title = "15000 Gems",
                    Description = "Enough gems to unlock all regions and all gear in Skybound Racing. Enough to grind for weeks in Hardcore Mode.",

                    Price = 49.99f,
                    Category = InAppPurchaseCategory.Consumable,

                    ContentPhraseLocalizationIds = new List<string>() { "IapShopGemsMega1" },
                }
            },
        };

        public static List<StarterPackConfig> StarterPackConfigs = new List<StarterPackConfig>()
        {
            new StarterPackConfig
            {
                ResourcePacks = new Dictionary<Resource, int>()
                {
                    { Resource.Coin, 60000 },
                    { Resource.Shard, 15000 },
                    { Resource.CapabilityPoint, 50 },
                },
                ItemDrops = new List<ItemDropConfig>
                {
                    // Set1 Common
                    new ItemDropConfig
                    {
                        ItemSetId                   = 1,
                        Difficulty                  = 1,
                        Region                      = 3,
                        Level                       = 2,
                        LevelType                   = LevelType.Race,
                        IsRatio100Percent           = true,

                        ItemType                    = ItemType.Coats,
                        ItemSetSlotId               = 1,
                        ItemQuality                 = ItemQuality.Common,
                    },
                    // Set1 Epic1
                    new ItemDropConfig
                    {
                        ItemSetId                   = 1,
                        Difficulty                  = 1,
                        Region                      = 3,
                        Level                       = 2,
                        LevelType                   = LevelType.Race,
                        IsRatio100Percent           = true,

                        ItemType                    = ItemType.Coats,
                        ItemSetSlotId               = 1,
                        ItemQuality                 = ItemQuality.Epic,
                    },
                    // Set1 Epic2
                    new ItemDropConfig
                    {
                        ItemSetId                   = 1,
                        Difficulty                  = 1,
                        Region                      = 3,
                        Level                       = 2,
                        LevelType                   = LevelType.Race,
                        IsRatio100Percent           = true,

                        ItemType                    = ItemType.Coats,
                        ItemSetSlotId               = 1,
                        ItemQuality                 = ItemQuality.Epic,
                        ItemQualityVariation        = 1,
                    },
                    // Set1 Rare
                    new ItemDropConfig
                    {
                        ItemSetId                   = 1,
                        Difficulty                  = 1,
                        Region                      = 3,
                        Level                       = 2,
                        LevelType                   = LevelType.Race,
                        IsRatio100Percent           = true,

                        ItemType                    = ItemType.Booster,
                        ItemSetSlotId               = 2,
                        ItemQuality                 = ItemQuality.Rare,
                    },
                    // Set2 Rare1
                    new ItemDropConfig
                    {
                        ItemSetId                   = 2,
                        Difficulty                  = 2,
                        Region                      = 4, 
                        Level                       = 2,
                        LevelType                   = LevelType.Shard,
                        IsRatio100Percent           = true,

                        ItemType                    = ItemType.Booster,
                        ItemSetSlotId               = 1,
                        ItemQuality                 = ItemQuality.Rare,
                    },
                    // Set2 Rare2
                    new ItemDropConfig
                    {
                        ItemSetId                   = 2,
                        Difficulty                  = 2,
                        Region                      = 4, 
                        Level                       = 2,
                        LevelType                   = LevelType.Shard,
                        IsRatio100Percent           = true,

                        ItemType                    = ItemType.Booster,
                        ItemSetSlotId               = 1,
                        ItemQuality                 = ItemQuality.Rare,
                        ItemQualityVariation        = 1,
                    },
                    // Set2 Epic
                    new ItemDropConfig
                    {
                        ItemSetId                   = 2,
                        Difficulty                  = 2,
                        Region                      = 4, 
                        Level                       = 2,
                        LevelType                   = LevelType.Shard,
                        IsRatio100Percent           = true,

                        ItemType                    = ItemType.Booster,
                        ItemSetSlotId               = 1,
                        ItemQuality                 = ItemQuality.Epic,
                    },
                },
            },
        };

        public static readonly Dictionary<ShopResourcePack, ShopResourcePackConfig> ShopResourcePacks = new Dictionary<ShopResourcePack, ShopResourcePackConfig>()
        {
            {
                ShopResourcePack.Coins,
                new ShopResourcePackConfig()
                {
                    Type = ShopResourcePack.Coins,
                    ResourcePacks = new Dictionary<Resource, int>()
                    {
                        { Resource.Coin, 5000 }
                    },
                }
            },
            {
                ShopResourcePack.Keys,
                new ShopResourcePackConfig()
                {
                    Type = ShopResourcePack.Keys,
                    ResourcePacks = new Dictionary<Resource, int>()
                    {
                        { Resource.Key, 5 }
                    }
                }
            },
            {
                ShopResourcePack.Shards,
                new ShopResourcePackConfig()
                {
                    Type = ShopResourcePack.Shards,
                    ResourcePacks = new Dictionary<Resource, int>()
                    {
                        { Resource.Shard, 1500 }
                    },
                }
            },
        };

        public const int RefreshingShopDelayInSeconds = 1 * 30 * 60; // 30mins

        public const float RefreshingShopMapPackPriceMultiplier = 0.95f;

        /// <summary>
        /// Balancing of the map packs.
        /// 
        /// The map pack prices are calculated automatically via the same formula with which the map price for
        /// the individual levels are calculated. But only for the regions coveres by the pack. Example:
        /// 
        /// If the pack difficulty is set to 2 and the region is set to 5 then the region with the lowest difficulty
        /// will be 1-1 and the highest will be 2-5. The formula for the base value will use the rewards from those map
        /// (the value of the last one is split over all levels in the region).For reference and deeper understanding check:
        /// 
        /// Core.Config.GetLevelMapPrices() -> invoked by SaveGame then cached. This cache is invalidated when an pack is bought.
        /// Core.Config.CalcMapPriceBaseValue()
        /// 
        /// The multiplier is used to reduce the total cost further. Users should feel happy buying the pack but half-sad about the price. If the item 
        /// packs are too cheap then why would they buy them individually?
        /// 
        /// This gets a little meta since we're balancing the calculation which balances the calculation afterwards but in the end
        /// it's just the multiplier and the difficulty/region combination that needs to be tweaked. I recommend just doing it
        /// and then checking in quick-actions the "ItemBought" flag, if true then the item would be cheaper when bought directly.
        /// </summary>
        public static readonly List<MapPackConfig> RefreshingShopMapPackConfigs = new List<MapPackConfig>()
        {
            new MapPackConfig(1, 3, 0.95f),
            new MapPackConfig(1, 4, 0.95f),
            new MapPackConfig(1, 5, 0.95f),
        };

        public static readonly List<RefreshingShopItemConfig> RefreshingShopItemConfigs = new List<RefreshingShopItemConfig>()
        {
            new RefreshingShopItemConfig( difficulty: 1, region: 3, itemQuality: ItemQuality.Rare    , itemType: ItemType.Gloves  , level: 3),
            new RefreshingShopItemConfig( difficulty: 1, region: 4, itemQuality: ItemQuality.Epic    , itemType: ItemType.Pants  , level: 4),
        };

        /// <summary>
        /// Note: Those weights ARE affected by the Balance.Weights.Region.gemsPerPage.
        ///       They wont add up to 100% because more is added for paid content in various ways like: main menu suggestions books, emails, chests etc.
        /// </summary>
        public static readonly List<RefreshingShopItemConfig> RefreshingShopExclusiveItemConfigs = new List<RefreshingShopItemConfig>()
        {
            new RefreshingShopItemConfig( difficulty: 1,  region: 99, itemQuality: ItemQuality.Rare     , itemType: ItemType.Glider   , isExcluded: false , itemId: "gl_r1"    , weightOffset: 8,  fixedGemPrice: 1500, addToMainMenu: true),
            new RefreshingShopItemConfig( difficulty: 2,  region: 99, itemQuality: ItemQuality.Epic     , itemType: ItemType.Coats    , isExcluded: false , itemId: "tu_ep2"   , weightOffset: 6,  fixedGemPrice: 2500, addToMainMenu: true),
            new RefreshingShopItemConfig( difficulty: 3,  region: 99, itemQuality: ItemQuality.Legendary, itemType: ItemType.Material , isExcluded: false , itemId: "mat_lepc"  , weightOffset: 4,  fixedGemPrice: 4000, addToMainMenu: true),
            new RefreshingShopItemConfig( difficulty: 10, region: 99, itemQuality: ItemQuality.Legendary, itemType: ItemType.Sticks   , isExcluded: false , itemId: "stck_l10"  , weightOffset: 2,  fixedGemPrice: 4000, addToMainMenu: true),
            new RefreshingShopItemConfig( difficulty: 2,  region: 99, itemQuality: ItemQuality.Epic     , itemType: ItemType.Coats    , isExcluded: false , itemId: "tu_ep2_2" , weightOffset: 12,  fixedGemPrice: 2500, addToMainMenu: true, unlockCost: new Price(UnlockType.Unlock, 4, Resource.CapabilityPoint, GoalType.Ability, Mechanic.MoreTCoins)),
            new RefreshingShopItemConfig( difficulty: 1,  region: 99, itemQuality: ItemQuality.Rare     , itemType: ItemType.Board    , isExcluded: false , itemId: "boa_r1_2" , weightOffset: 16,  fixedGemPrice: 1500, addToMainMenu: true, unlockCost: new Price(UnlockType.Unlock, 3, Resource.CapabilityPoint, GoalType.Ability, Mechanic.MoreScore)),
        };

        public static readonly List<RefreshingShopItemConfig> RefreshingShopExclusiveDecoConfigs = new List<RefreshingShopItemConfig>()
        {
            new RefreshingShopItemConfig( difficulty: 1, region: 99, itemQuality: ItemQuality.Common , itemType: ItemType.Decal  , isExcluded: false , itemId: "de_c1"   , weightOffset: 6,  fixedGemPrice: 1000, addToMainMenu: false),
        };

        /// <summary>
        /// Checkout step 4 of GoodPracticeOfAbilityConfigUpdate().
        /// </summary>
        public static readonly List<ShopPaintConfig> ShopPaintConfigs = new List<ShopPaintConfig>()
        {
            new ShopPaintConfig(itemQuality: ItemQuality.Rare     , mechanic: Mechanic.PowerupEnergy, colorIndex: 0), // Teal Dream
            new ShopPaintConfig(itemQuality: ItemQuality.Legendary, mechanic: Mechanic.Boost,         colorIndex: 8), // Princess Power
            new ShopPaintConfig(itemQuality: ItemQuality.Epic     , mechanic: Mechanic.ForceField,    colorIndex: 4), // Blossom Blue
            new ShopPaintConfig(itemQuality: ItemQuality.Epic     , mechanic: Mechanic.Glider,        colorIndex: 6), // Golden Twilight
            new ShopPaintConfig(itemQuality: ItemQuality.Epic     , mechanic: Mechanic.PowerupHook,   colorIndex: 1), // Green Glory
            new ShopPaintConfig(itemQuality: ItemQuality.Rare     , mechanic: Mechanic.GravityDown,   colorIndex: 11), // Mio Madness
            new ShopPaintConfig(itemQuality: ItemQuality.Epic     , mechanic: Mechanic.SmartPlanting, colorIndex: 17), // Pink Flamingo
            new ShopPaintConfig(itemQuality: ItemQuality.Epic     , mechanic: Mechanic.SizeSmall,     colorIndex: 14), // Purple Perfect
            new ShopPaintConfig(itemQuality: ItemQuality.Legendary, mechanic: Mechanic.Magnet,        colorIndex: 9), // Royal Reign
            new ShopPaintConfig(itemQuality: ItemQuality.Rare     , mechanic: Mechanic.GravityUp,     colorIndex: 15), // Sakura Spirit
            new ShopPaintConfig(itemQuality: ItemQuality.Legendary, mechanic: Mechanic.MoreLives,     colorIndex: 10), // Teal Tales
            new ShopPaintConfig(itemQuality: ItemQuality.Epic     , mechanic: Mechanic.BrakeInAir,    colorIndex: 13), // Yuri Yearning
            new ShopPaintConfig(itemQuality: ItemQuality.Epic     , mechanic: Mechanic.MoreHealth,    colorIndex: 12), // Emerald Coast
        };
        #endregion

        #region ShopChestConfig

        public static readonly List<ShopChestConfig> ShopChests = new List<ShopChestConfig>()
        {

        };

        #endregion

        #region ShopFreebieConfig
        public static readonly List<ShopFreebieConfig> ShopFreebies = new List<ShopFreebieConfig>()
        {

        };
        #endregion

        #region ShopSlotConfig
        public static readonly List<ShopSlotConfig> SlotUnlockCosts = new List<ShopSlotConfig>()
        {
        };
        #endregion

        #region ShopConsumeableConfig
        public static readonly List<ShopConsumeableConfig> ShopConsumeables = new List<ShopConsumeableConfig>()
        {
            new ShopConsumeableConfig()
            {
                Type = Consumeable.PowerupEnergy,
                GemPrice = 20,
            },
            new ShopConsumeableConfig()
            {
                Type = Consumeable.PowerupHook,
                GemPrice = 30,
            },
            new ShopConsumeableConfig()
            {
                Type = Consumeable.Boost,
                GemPrice = 50,
            },
            new ShopConsumeableConfig()
            {
                Type = Consumeable.Glider,
                GemPrice = 200,
            },
            new ShopConsumeableConfig()
            {
                Type = Consumeable.ForceField,
                GemPrice = 150,
            },
            new ShopConsumeableConfig()
            {
                Type = Consumeable.SizeSmall,
                GemPrice = 180,
            },
            new ShopConsumeableConfig()
            {
                Type = Consumeable.GravityDown,
                GemPrice = 80,
            }
        };
        #endregion

        #region CustomizingConfig
        public static Dictionary<Mechanic, Color> PaintColors = new Dictionary<Mechanic, Color>()
        {
            { Mechanic.Color1, UIDefaultColors.MainYellow },
            { Mechanic.Color2, UIDefaultColors.MainRed },
            { Mechanic.Color3, UIDefaultColors.MainBlue }
        };

        public static List<List<ItemVisualData>> StartOutfits = new List<List<ItemVisualData>>()
        {
            new List<ItemVisualData>()
            {
                new ItemVisualData(Resource.Item, "de_c1"   , ItemType.Decal  ),
                new ItemVisualData(Resource.Item, "bod_com3", ItemType.Ribbon ),
                new ItemVisualData(Resource.Item, "skis_c2" , ItemType.Skis   ),
                new ItemVisualData(Resource.Item, "tu_ra8"  , ItemType.Coats  ),
                new ItemVisualData(Resource.Item, "bo_c4"   , ItemType.Booster),
            },
            new List<ItemVisualData>()
            {
                new ItemVisualData(Resource.Bones, "1"      , ItemType.Bones  ),
                new ItemVisualData(Resource.Item, "bod_com1", ItemType.Ribbon ),
                new ItemVisualData(Resource.Item, "skis_r2" , ItemType.Skis   ),
                new ItemVisualData(Resource.Item, "tu_ra10" , ItemType.Coats  ),
                new ItemVisualData(Resource.Item, "bo_r1"   , ItemType.Booster),
            },
            new List<ItemVisualData>()
            {
                new ItemVisualData(Resource.Wheels, "none"  , ItemType.Wheels),
                new ItemVisualData(Resource.Item, "bod_com2", ItemType.Ribbon),
                new ItemVisualData(Resource.Item, "skis_r3" , ItemType.Skis  ),
                new ItemVisualData(Resource.Item, "tu_ra12" , ItemType.Coats ),
                new ItemVisualData(Resource.Item, "bor_ep4" , ItemType.Boards),
            }
        };

        /// <summary>
        /// Note: visual representations are displayed only for the bike paint outfits, not for the gear outfits
        /// </summary>
        public static List<List<Mechanic>> PaintAndPatternCombos = new List<List<Mechanic>>()
        {
            new List<Mechanic>() { Mechanic.Color1, Mechanic.BikestripeDontets , Mechanic.BikestripePixels , Mechanic.BikestripeTriangles , Mechanic.BikestripeWaves         , Mechanic.BikestripeStripes  },
            new List<Mechanic>() { Mechanic.Color2, Mechanic.BikestripeDontets , Mechanic.BikestripePixels , Mechanic.BikestripeTriangles , Mechanic.BikestripeWaves        , Mechanic.BikestripeDoubleDots },
            new List<Mechanic>() { Mechanic.Color3, Mechanic.BikestripeSquiggles, Mechanic.BikestripePixels , Mechanic.BikestripeTriangles , Mechanic.BikestripeCandyDots , Mechanic.BikestripeStripes  }
        };

        /// <summary>
        /// Note: visual representations are NOT displayed for the good color gear outfits, NOT for the bike paint outfits
        /// </summary>
        public static List<List<Mechanic>> PaintGoodColorCombos = new List<List<Mechanic>>()
        {
            new List<Mechanic>() { Mechanic.SkisColor              , Mechanic.GlovesColor            , Mechanic.PantsColor            , Mechanic.BootsColor            , Mechanic.CoatsColorPurpleOrange , Mechanic.GogglesColorGreen        },
            new List<Mechanic>() { Mechanic.RibbonColorOrange      , Mechanic.HelmetColorBlack_orange, Mechanic.GogglesColorOrange  , Mechanic.CoatsColorOrangePurple, Mechanic.GogglesColorPurple       , Mechanic.RibbonColorPurple       },
            new List<Mechanic>() { Mechanic.SkisColor              , Mechanic.RibbonColorGreen       , Mechanic.GogglesColorGreen     , Mechanic.CoatsColorMintPink    , Mechanic.GogglesColorPurple       , Mechanic.HelmetColorWinter_mint  },
            new List<Mechanic>() { Mechanic.GogglesColorWhiteBlack , Mechanic.HelmetColorWhite_black , Mechanic.DeskriderColorWhite, Mechanic.GogglesColorBlackWhite, Mechanic.GogglesColorCamoBlueWhite, Mechanic.GogglesColorWhitePurple },
        };

        /// <summary>
        /// Note: visual representations are displayed only for the bike paint outfits, NOT for the gear outfits
        /// </summary>
        public static List<List<Mechanic>> PaintColorCombos = new List<List<Mechanic>>()
        {
            new List<Mechanic>() { Mechanic.PantsColor               , Mechanic.CoatsColorPurpleOrange , Mechanic.Color1, Mechanic.Color2, Mechanic.Color3, Mechanic.HelmetColorBlack_orange, Mechanic.GogglesColorGreen, Mechanic.RibbonColorOrange  , Mechanic.BootsColor              },
            new List<Mechanic>() { Mechanic.BootsColor               , Mechanic.CoatsColorOrangePurple , Mechanic.GogglesColorOrange, Mechanic.Color1, Mechanic.Color2, Mechanic.Color3, Mechanic.RibbonColorOrange},
            new List<Mechanic>() { Mechanic.GlovesColor              , Mechanic.CoatsColorMintPink     , Mechanic.GogglesColorPurple  , Mechanic.Color1, Mechanic.Color2, Mechanic.Color3, Mechanic.GogglesColorGreen },
            new List<Mechanic>() { Mechanic.RibbonColorPurple        , Mechanic.HelmetColorWinter_mint , Mechanic.Color1, Mechanic.Color2, Mechanic.Color3, Mechanic.GogglesColorPurple},
            new List<Mechanic>() { Mechanic.SkisColor                , Mechanic.GogglesColorBlackWhite , Mechanic.GogglesColorWhitePurple   , Mechanic.Color1, Mechanic.Color2, Mechanic.Color3, Mechanic.GogglesColorWhiteBlack},
            new List<Mechanic>() { Mechanic.GogglesColorCamoBlueWhite, Mechanic.HelmetColorWhite_black, Mechanic.Color1, Mechanic.Color2, Mechanic.Color3, Mechanic.DeskriderColorWhite},
        };
        #endregion

        #region Debug

        /// <summary>
        /// Enables debug features in the UI and console. (e.g MainMenu.TextVersion gets the text "Debug Mode")
        /// </summary>
        #if UNITY_EDITOR
        public static bool Debug = true;
        public static bool FakeIAPEnabled = true;
        public static bool FakeIAPSucceeds = true;
        public static bool Log = true;
        public static bool OfflineMode = false;
        #else
        public static bool Debug = false;
        public static bool FakeIAPEnabled = false;
        public static bool FakeIAPSucceeds = false;
        public static bool Log = false;
        public static bool OfflineMode = false;
        #endif

        /// <summary>
        /// NOTE: This will only work if the token has been refreshed. To force that
        /// use the quick action from the context menu or the @see PlayerData.forceRefreshToken flag
        /// </summary>
        public static bool IsPremium;

        /// <summary>
        /// NOTE: This will only work if the token has been refreshed. To force that
        /// use the quick action from the context menu or the @see PlayerData.forceRefreshToken flag
        /// </summary>
        public static bool IsDemo;

        /// <summary>
        /// Store the last level the player has reached for the demo screen.
        /// </summary>
        public static LevelConfig DemoEndLevel;
        #endregion

        #region Server / Cloud

        public const string ServerApiKey = "YOUR_SERVER_API_KEY";

        public const string ServerUrl = "https://game-server.example/api/";


        public const string CloudSaveGameKey = "user";
        public static int TargetFPS = 90;

        public const int MaxItems = 100;
        public const int MaxItemsInSlots = 15;
        #endregion

        #region Analytics

        public const string GameTag = "game";

        public const string PurchasingTag = "purchasing";

        public static string _versionHash;

        #endregion

        #region UI

        // @colors #FFFFFF (label) #9D3F39  #CC9A72 #BCB0AE
        public static Color ColorWhiteText = new Color(1, 1, 1);
        // @color #FFD7DA for red highlight text
        public static Color ColorWhiteTextRed = new Color(1, 0.843f, 0.854f);
        public static Color ColorBrownBtn = new Color(0.615f, 0.438f, 0.3725f);
        public static Color ColorGreyBtn = new Color(0.7372776f, 0.69031894f, 0.68164927f);
        public static Color ColorYellowText = new Color(0.874f, 0.78f, 0.5f);
        public static Color ColorRedText = ColorWhiteTextRed;
        public static Color ColorBlackText = new Color(0.0f, 0.0f, 0.0f);

        public static string ColorGreenTextOnBlackHex = "34ff8b";
        public static string ColorRedTextOnBlackHex = "F87466";

        public static string TextGem = "<sprite name=\"Gem\" tint=1>";
        public static string TextCoin = "<sprite name=\"Coin\" tint=1>";
        public static string TextShard = "<sprite name=\"Shards\" tint=1>";
        public static string TextKey = "<sprite name=\"Key\" tint=1>";
        public static string TextMap = "<sprite name=\"Map\" tint=1>";
        public static string TextXP = "<sprite name=\"Xp\" tint=1>";
        public static string TextPower = "<sprite name=\"Power\" tint=1>";
        public static string TextChallengeMedal = "<sprite name=\"ChallengeMedal\" tint=1>";

        public static string TextArrowLeft = "<sprite name=\"Left\" tint=1>";
        public static string TextArrowRight = "<sprite name=\"Right\" tint=1>";

        public static string TextWatch = "<sprite name=\"Watch\" tint=1 /> ";

        #endregion

        #region Abilities
        public static AbilityConfig[] GetAbilities()
        {
            return Abilities;
        }

        public static AbilityConfig GetAbilityConfig(Mechanic mechanic)
        {
            return Abilities.FirstOrDefault(a => a.Mechanic == mechanic);
        }

        public static int GetPossibleAbilityLevelForPoints(Mechanic mechanic, int pointsTotal)
        {
            int foundLevel = 0;
            AbilityConfig config = GetAbilityConfig(mechanic);
            if (config != null)
            {
                int sum = 0;
                for (int i = 0; i < config.UgradePoints.Length; i++)
                {
                    sum += config.UgradePoints[i];
                    if (pointsTotal >= sum)
                    {
                        foundLevel = i + 1;
                    }
                }
            }

            return foundLevel;
        }

        public static int GetUnlockedAbilityLevel(SaveGame saveGame, Mechanic mechanic)
        {
            return saveGame.GetAbilityLevel(mechanic);
        }

        public static int GetAbilityLevelUpgradePoints(Mechanic mechanic, int pointsTotal)
        {
            int points = int.MaxValue;
            AbilityConfig config = GetAbilityConfig(mechanic);
            if (config != null)
            {
                points = config.UgradePoints[config.UgradePoints.Length - 1];
                int sum = 0;
                for (int i = 0; i < config.UgradePoints.Length; i++)
                {
                    sum += config.UgradePoints[i];
                    if (sum >= pointsTotal)
                    {
                        points = config.UgradePoints[i];
                        break;
                    }
                }
            }
            return points;
        }

        public static float GetAbilityLevelProgress(Mechanic mechanic, int pointsTotal, bool returnOneOnLevelUp = true)
        {
            float percent = 0;
            AbilityConfig config = GetAbilityConfig(mechanic);
            if (config != null)
            {
                int sum = 0;
                for (int i = 0; i < config.UgradePoints.Length; i++)
                {
                    sum += config.UgradePoints[i];
                    if (sum >= pointsTotal)
                    {
                        int progressInPoints = pointsTotal - sum + config.UgradePoints[i];
                        if (progressInPoints == config.UgradePoints[i])
                        {
                            // reools back to 0 on level up progress
                            return returnOneOnLevelUp ? 1f : 0f;
                        }
                        percent = (float)progressInPoints / (float)config.UgradePoints[i];
                        break;
                    }
                }
            }
            return percent;
        }

        public static int GetAbilityLevelProgressInPoints(Mechanic mechanic, int pointsTotal)
        {
            int progressInPoints = 0;
            AbilityConfig config = GetAbilityConfig(mechanic);
            if (config != null)
            {
                progressInPoints = config.UgradePoints[config.UgradePoints.Length - 1];
                int sum = 0;
                for (int i = 0; i < config.UgradePoints.Length; i++)
                {
                    sum += config.UgradePoints[i];
                    if (sum > pointsTotal)
                    {
                        progressInPoints = pointsTotal - sum + config.UgradePoints[i];
                        break;
                    }
                }
            }
            return progressInPoints;
        }

        public static bool AreAbilityPointsAtMaxLevel(Mechanic mechanic, int pointsTotal)
        {
            AbilityConfig config = GetAbilityConfig(mechanic);
            if (config != null)
            {
                return pointsTotal >= config.UgradePoints.Sum();
            }
            else
            {
                throw new Exception("Config.AreAbilityPointsAtMaxLevel(): Config.Abilities does not contain a config for '" + mechanic + "'.");
            }
        }

        public static List<MechanicConfig> GetMechanicConfigsForAbilities()
        {
            return Abilities.Select(a => Mechanics[a.Mechanic]).ToList();
        }

        public static float GetMechanicValueForAbility(Mechanic mechanic, int pointsTotal)
        {
            AbilityConfig config = GetAbilityConfig(mechanic);
            if (config != null)
            {
                int level = GetPossibleAbilityLevelForPoints(mechanic, pointsTotal);
                return config.UgradeValues[level];
            }
            return -1;
        }

        public static bool HasUpgradeableAbilities(SaveGame saveGame)
        {
            return GetUpgradeableAbilityMechanics(saveGame).Count > 0;
        }

        public static List<Mechanic> GetUpgradeableAbilityMechanics(SaveGame saveGame)
        {
            return GetMechanicConfigsForAbilities()
                .Where(a => !AreAbilityPointsAtMaxLevel(a.Mechanic, saveGame.GetAbilityPoints(a.Mechanic)))
                .Select(m => m.Mechanic)
                .ToList();
        }

        public static bool CanUnlockNewAbilityLevel(AbilityData abilityData)
        {
            return CanUnlockNewAbilityLevel(abilityData.Mechanic, abilityData.Level, abilityData.Points);
        }

        public static bool CanUnlockNewAbilityLevel(Mechanic mechanic, int level, int points)
        {
            return !IsAbilityAtMaxLevel(mechanic, level) && GetPossibleAbilityLevelForPoints(mechanic, points) > level;
        }

        public static bool IsAbilityAtMaxLevel(Mechanic mechanic, int level)
        {
            AbilityConfig config = GetAbilityConfig(mechanic);
            if (config != null)
            {
                return level >= config.UgradePoints.Length;
            }
            else
            {
                throw new Exception("IsAbilityAtMaxLevel(): Config.Abilities does not contain a config for '" + mechanic + "'.");
            }
        }

        public static bool IsAbilityAtMaxLevel(AbilityData abilityData)
        {
            return IsAbilityAtMaxLevel(abilityData.Mechanic, abilityData.Level);
        }

        public static int AbilityLevelToItemLevel(int abilityLevel)
        {
            int[] itemMatchingCounts = new int[]
            {
                0, 3, 5, 7, 8
            };
            if (abilityLevel > 0)
            {
                return itemMatchingCounts[abilityLevel];
            }
            else
            {
                return 0;
            }
        }

        public static float AbilityLevelToMechanicValue(int abilityLevel, Mechanic mechanic)
        {
            int itemCount = AbilityLevelToItemLevel(abilityLevel);

            if (itemCount > 0)
            {
                return GetMechanicConfig(mechanic).Values[itemCount - 1];
            }

            return -1;
        }
        #endregion

        #region Resources
        public static string GetAudioResourceId(Resource resource)
        {
            switch (resource)
            {
                case Resource.Gem:
                    {
                        return "ResourceGems";
                    }
                case Resource.XP:
                    {
                        return null;
                    }
                case Resource.Coin:
                    {
                        return "ResourceCoins";
                    }
                case Resource.Key:
                    {
                        return "ResourceTickets";
                    }
                case Resource.Shard:
                    {
                        return "ResourceShards";
                    }
                case Resource.Token:
                    {
                        return null;
                    }
                case Resource.Chip:
                    {
                        return null;
                    }
                case Resource.CapabilityPoint:
                    {
                        return "ResourceAbilityPoints";
                    }
                case Resource.Item:
                    {
                        return null;
                    }
                case Resource.Consumeable:
                    {
                        return null;
                    }
                case Resource.Time:
                    {
                        return null;
                    }
            }
            return null;
        }
        #endregion

        #region ChallengeConfig
        public static string ChallengeToLocalizedString(ChallengeType challenge)
        {
            return Localize.Term("Challenge" + challenge.ToString());
        }

        public static string FormatChallengeProgress(float progress, int total)
        {
            return Mathf.RoundToInt(progress) + " / " + total;
        }


        public static int GetChallengeCount(ChallengeConfig config)
        {
            return GetChallenges(config.Difficulty, config.Region, config.Level).Count;
        }

        public static int GetChallengeCount(int difficulty, int region, int level)
        {
            return GetChallenges(difficulty, region, level).Count;
        }

        /// <summary>
        /// This is not used for online events.
        /// </summary>
        public static List<ChallengeConfig> GetChallenges(int difficulty, int region, int level)
        {
            var levelConfig = GetLevelConfig(difficulty, region, level);
            return GetChallenges(levelConfig);
        }

        /// <summary>
        /// This is not used for online events.
        /// </summary>
        public static List<ChallengeConfig> GetChallenges(LevelConfig levelConfig)
        {
            var list = new List<ChallengeConfig>();
            if (LevelConfig.GetLevelType(levelConfig) == LevelType.Race)
            {
                list.Add(new ChallengeConfig(levelConfig, ChallengeType.Balls1, -1));
                list.Add(new ChallengeConfig(levelConfig, ChallengeType.Balls2, 180));
                list.Add(new ChallengeConfig(levelConfig, ChallengeType.Balls3, 300));
            }
            return list;
        }

        public static List<LevelConfig> GetLevelsForOnlineEvent(OnlineEventBase onlineEventBase, int numOfLevels)
        {
            var levels = new List<LevelConfig>();
            var eventLevels = GetDefaultLevelConfigsBetween(1, 1, 1, 1, 1, 6, omitFirstAndLast: true);

            var rand = new System.Random(onlineEventBase.Seed);

            for (int i = 0; i < numOfLevels; i++)
            {
                int index = rand.Next(0, eventLevels.Count);
                levels.Add(eventLevels[index]);
            }

            return levels;
        }
        #endregion

        #region EventConfig
        public static Recording.RecordingType EventContentTypeToRecordingType(EventContentType eventContentType)
        {
            switch (eventContentType)
            {
                case EventContentType.Score:
                    return Recording.RecordingType.Score;

                default:
                    return Recording.RecordingType.Time;
            }
        }
        #endregion

        #region EventConfig
        public static EventConfig GetEventConfig(EventType type, EventTimingType timing)
        {
            return Events.First(e => e.Type == type && e.Timing == timing);
        }

        public static RewardBundle GetEventReward(EventType type, EventTimingType timing, int rank)
        {
            return GetEventConfig(type, timing).GetReward(rank);
        }
        #endregion

        #region InventoryItemConfig
        public static bool IsInventorySlotInitiallyUnlocked(SlotCategory category)
        {
            if (category == SlotCategory.Bike3
                || category == SlotCategory.Bike4
                || category == SlotCategory.Bike5)
                return false;
            else
                return true;
        }
        #endregion

        #region ItemConfig
        public static int CalcItemLevel(int difficulty, ItemQuality itemQuality)
        {
            if (difficulty == 0)
            {
                return 1;
            }
            // Difficulty 1
            else if (difficulty == 1 && itemQuality == ItemQuality.Common)
            {
                return 1;
            }
            else if (difficulty == 1 && itemQuality == ItemQuality.Rare)
            {
                return 2;
            }
            else if (difficulty == 1 && itemQuality == ItemQuality.Epic)
            {
                return 3;
            }
            // Difficulty 2
            else if (difficulty == 2 && itemQuality == ItemQuality.Common)
            {
                return 3;
            }
            else if (difficulty == 2 && itemQuality == ItemQuality.Rare)
            {
                return 4;
            }
            else if (difficulty == 2 && itemQuality == ItemQuality.Epic)
            {
                return 5;
            }
            // Difficulty 3
            else if (difficulty >= 3 && itemQuality == ItemQuality.Common)
            {
                return 5;
            }
            else if (difficulty >= 3 && itemQuality == ItemQuality.Rare)
            {
                return 6;
            }
            else if (difficulty >= 3 && itemQuality == ItemQuality.Epic)
            {
                return 7;
            }
            // Legendary
            else if (itemQuality == ItemQuality.Legendary)
            {
                return 8;
            }
            // Difficulty 3+ (anything above 1)
            else if (difficulty == 1)
            {
                return 1;
            }
            // >= 2
            else if (difficulty == 2)
            {
                return 3;
            }
            else if (difficulty >= 3)
            {
                return 5;
            }

            return 1;
        }

        public static int CalcItemDifficulty(int itemLevel, ItemQuality itemQuality)
        {
            if (itemLevel == 1 && itemQuality == ItemQuality.Common)
            {
                return 1;
            }
            else if (itemLevel == 2 && itemQuality == ItemQuality.Rare)
            {
                return 1;
            }
            else if (itemLevel == 3 && itemQuality == ItemQuality.Epic)
            {
                return 1;
            }
            else if (itemLevel == 3 && itemQuality == ItemQuality.Common)
            {
                return 2;
            }
            else if (itemLevel == 4 && itemQuality == ItemQuality.Rare)
            {
                return 2;
            }
            else if (itemLevel == 5 && itemQuality == ItemQuality.Epic)
            {
                return 2;
            }
            else if (itemLevel == 5 && itemQuality == ItemQuality.Common)
            {
                return 3;
            }
            else if (itemLevel == 6 && itemQuality == ItemQuality.Rare)
            {
                return 3;
            }
            else if (itemLevel == 7 && itemQuality == ItemQuality.Epic)
            {
                return 3;
            }
            else if (itemLevel == 8 && itemQuality == ItemQuality.Legendary)
            {
                return 3;
            }

            return -1;
        }

        public static ItemQuality CalcItemQuality(int itemLevel, bool returnBetterQuality)
        {
            if (itemLevel == 1)
            {
                return ItemQuality.Common;
            }
            else if (itemLevel == 2)
            {
                return ItemQuality.Rare;
            }
            else if (itemLevel == 3 && returnBetterQuality)
            {
                return ItemQuality.Epic;
            }
            else if (itemLevel == 3 && !returnBetterQuality)
            {
                return ItemQuality.Common;
            }
            else if (itemLevel == 4)
            {
                return ItemQuality.Rare;
            }
            else if (itemLevel == 5 && returnBetterQuality)
            {
                return ItemQuality.Epic;
            }
            else if (itemLevel == 5 && !returnBetterQuality)
            {
                return ItemQuality.Common;
            }
            else if (itemLevel == 6)
            {
                return ItemQuality.Rare;
            }
            else if (itemLevel == 7)
            {
                return ItemQuality.Epic;
            }
            else if (itemLevel == 8)
            {
                return ItemQuality.Legendary;
            }

            return ItemQuality.Common;
        }

        public static string GetItemQualityAsString(ItemQuality quality)
        {
            switch (quality)
            {
                case ItemQuality.Legendary: return "Legendary";
                case ItemQuality.Epic: return "Epic";
                case ItemQuality.Rare: return "Rare";
                case ItemQuality.Common: return "Common";
            }
            return "Common";
        }

        public static string ItemQualityToLocalizedString(ItemQuality quality)
        {
            return Localize.Term(GetItemQualityAsString(quality));
        }

        public static int GetItemQualityAsInt(ItemQuality itemQuality)
        {
            return (int)itemQuality;
        }

        public static bool IsItemQualityBelow(ItemQuality itemQuality, ItemQuality compareQuality)
        {
            return GetItemQualityAsInt(itemQuality) < GetItemQualityAsInt(compareQuality);
        }

        public static ItemQuality ItemLevelToItemQuality(int itemLevel, bool preferBetterQuality = true)
        {
            if (itemLevel <= 1)
            {
                return ItemQuality.Common;
            }
            else if (itemLevel == 2)
            {
                return ItemQuality.Rare;
            }
            else if (itemLevel == 3)
            {
                if (preferBetterQuality)
                {
                    return ItemQuality.Epic;
                }
                else
                {
                    return ItemQuality.Common;
                }
            }
            else if (itemLevel == 4)
            {
                return ItemQuality.Rare;
            }
            else if (itemLevel == 5)
            {
                if (preferBetterQuality)
                {
                    return ItemQuality.Epic;
                }
                else
                {
                    return ItemQuality.Common;
                }
            }
            else if (itemLevel == 6)
            {
                return ItemQuality.Rare;
            }
            else if (itemLevel == 7)
            {
                return ItemQuality.Epic;
            }
            else
            {
                return ItemQuality.Legendary;
            }
        }

        public static string ItemPowerToStringWithIcon(Item item, string separator = "", bool withSign = false)
        {
            return ItemPowerToStringWithIcon(DenormalizePower(CalcItemPower(item)), separator, withSign);
        }

        public static string ItemPowerToStringWithIcon(int power, string separator = "", bool withSign = false)
        {
            return "<sprite name=\"Power\" tint=1>" + separator + UtilsGame.FormatNumber(power, withSign);
        }

        #endregion

        #region ItemDropConfig
        public static List<ItemDropConfig> GetItemDropsForLevel(LevelConfig levelConfig, SaveGame saveGame = null, bool ignoreFixed = false)
        {
            return GetItemDropsForLevel(levelConfig.Difficulty, levelConfig.Region, levelConfig.Level, saveGame, ignoreFixed);
        }

        public static List<ItemDropConfig> GetItemDropsForLevel(int difficulty, int region, int level, SaveGame saveGame = null, bool ignoreFixed = false)
        {
            var dropConfigs = new List<ItemDropConfig>();
            foreach (var itemDropConfig in ItemDrops)
            {
                if (LevelMatchesItemDropConfig(difficulty, region, level, itemDropConfig))
                {
                    if (ignoreFixed && itemDropConfig.IsDisabled == false && itemDropConfig.IsRatio100Percent == true)
                    {
                        continue;
                    }
                    dropConfigs.Add(itemDropConfig);
                }
            }

            return dropConfigs;
        }

        /// <summary>
        /// NOTE: The ones that don't show up are regions that containe mirror items only.
        ///       E.g. 2-1 is empty because 2-2 only contains mirror items which means
        ///       that there are no regular non-mirror items in 2-1 which means that
        ///       we can't let the player choose between two mirrors for 2-1.
        /// </summary>
        public static bool HasFixedItems(int difficulty, int region)
        {
            return ItemDrops.Where(i => i.IsDisabled == false && i.Difficulty == difficulty && i.Region == region && i.IsRatio100Percent == true).Count() > 0;
        }

        public static bool LevelConfigMatchesItemDropConfig(LevelConfig levelConfig, ItemDropConfig itemDropConfig)
        {
            return LevelMatchesItemDropConfig(levelConfig.Difficulty, levelConfig.Region, levelConfig.Level, itemDropConfig);
        }

        public static bool LevelMatchesItemDropConfig(int difficulty, int region, int level, ItemDropConfig itemDropConfig)
        {
            if (itemDropConfig.IsDisabled)
            {
                return false;
            }

            LevelType levelType = LevelConfig.GetLevelType(level);

            bool difficultyMatch = (difficulty == itemDropConfig.Difficulty) || (difficulty > itemDropConfig.Difficulty && itemDropConfig.OrAboveDifficulty);
            bool regionMatch = (region == itemDropConfig.Region) || (region > itemDropConfig.Region && itemDropConfig.OrAboveRegion) || (itemDropConfig.RegionType == LevelType.All);
            bool levelMatch = false;
            if (levelType == LevelType.Coin || levelType == LevelType.Shard || levelType == LevelType.Item) // note: there can be only one of each per region
            {
                if (levelType == itemDropConfig.LevelType)
                {
                    levelMatch = true;
                }
            }
            else if (levelType == LevelType.Race && level == itemDropConfig.Level || itemDropConfig.LevelType == LevelType.All)
            {
                levelMatch = true;
            }

            return difficultyMatch && regionMatch && levelMatch;
        }
        #endregion

        #region MapDropConfig
        public static bool LevelMatchesMapDropConfig(LevelConfig levelConfig, MapDropConfig mapDropConfig)
        {
            return LevelMatchesMatchesMapDropConfig(levelConfig.Difficulty, levelConfig.Region, levelConfig.Level, mapDropConfig);
        }

        public static bool LevelMatchesMatchesMapDropConfig(int difficulty, int region, int level, MapDropConfig mapDropConfig)
        {
            bool difficultyMatch = (
                                      mapDropConfig.Difficulty == -2
                                      || (difficulty == mapDropConfig.Difficulty && mapDropConfig.DifficultyBelowEqualAbove == 0)
                                      || (difficulty <= mapDropConfig.Difficulty && mapDropConfig.DifficultyBelowEqualAbove < 0)
                                      || (difficulty >= mapDropConfig.Difficulty && mapDropConfig.DifficultyBelowEqualAbove > 0)
                                   );

            bool regionMatch = (
                                      mapDropConfig.Region == -2
                                      || (region == mapDropConfig.Region && mapDropConfig.RegionBelowEqualAbove == 0)
                                      || (region <= mapDropConfig.Region && mapDropConfig.RegionBelowEqualAbove < 0)
                                      || (region >= mapDropConfig.Region && mapDropConfig.RegionBelowEqualAbove > 0)
                                   );

            bool levelMatch = false;

            if (LevelConfig.GetLevelType(level) == LevelType.Race)
            {
                levelMatch = (
                                    mapDropConfig.Level == -2
                                    || (level == mapDropConfig.Level && mapDropConfig.LevelBelowEqualAbove == 0)
                                    || (level <= mapDropConfig.Level && mapDropConfig.LevelBelowEqualAbove < 0)
                                    || (level >= mapDropConfig.Level && mapDropConfig.LevelBelowEqualAbove > 0)
                                   );
            }
            else
            {
                levelMatch = false;
            }

            return difficultyMatch && regionMatch && levelMatch;
        }
        #endregion

        #region LevelConfig
        public static int GetTotalNumOfUpgrades()
        {
            return ItemMaxNumOfUpgrades * (GetMechanicConfig(Mechanic.Boost).Values.Length - 1);
        }

        #region CalcLoopedDifficulty, DIFF LOOP
        /// <summary>
        /// Starting at difficulty 1: 1 => 1, 2 => 2, 3 => 3, 4 => 1, 5 => 2, 6 => 3, 7 => 1, ...
        /// </summary>
        public static int CalcLoopedDifficulty(int difficulty, int loopAfter = DifficultiesLoopAfter)
        {
            return (difficulty + (loopAfter - 1)) % loopAfter + 1;
        }
        #endregion

        public static LevelConfig GetLevelConfig(int difficulty, int region, int level)
        {
            foreach (var levelConfig in Levels)
            {
                if (difficulty == levelConfig.Difficulty
                        && region == levelConfig.Region
                        && level == levelConfig.Level
                   )
                {
                    return levelConfig;
                }
            }
            return null;
        }

        public static LevelConfig GetLevelConfig(string levelId)
        {
            int d, r, l;
            if (ExtractLevelInfoFromLevelId(levelId, out d, out r, out l))
            {
                return GetLevelConfig(d, r, l);
            }
            return null;
        }

        public static string CreateLevelId(int difficulty, int region, int level, int levelVersion)
        {
            return $"lvl_{difficulty}_{region}_{level}_{levelVersion}";
        }

        public static string CreateLevelIdForEvent(int difficulty, int region, int level, int levelVersion, int levelIndex)
        {
            return CreateLevelId(difficulty, region, level, levelVersion) + "_" + levelIndex;
        }

        // id format: lvl_1_1_1_1
        // eventId format: lvl_1_1_1_1_0
        public static bool ExtractLevelInfoFromLevelId(string levelId, out int difficulty, out int region, out int level)
        {
            var parts = levelId.Split('_');

            try
            {
                difficulty = int.Parse(parts[1]);
                region = int.Parse(parts[2]);
                level = int.Parse(parts[3]);
                return true;
            }
            catch (Exception)
            { }

            difficulty = int.MinValue;
            region = int.MinValue;
            level = int.MinValue;
            return false;
        }

        public static string GetLevelId(LevelConfig levelConfig)
        {
            return levelConfig.GetLevelId();
        }

        public static string GetLevelId(LevelData levelData)
        {
            return GetLevelConfig(levelData.Difficulty, levelData.Region, levelData.Level).GetLevelId();
        }

        public static bool IsLevelAbove(int difficulty, int region, int level, int difficultyLimit, int regionLimit, int levelLimit)
        {
            if (difficulty == difficultyLimit && region == regionLimit && level == levelLimit)
            {
                return false;
            }

            if (difficulty < difficultyLimit)
            {
                return false;
            }

            if (difficulty > difficultyLimit)
            {
                return true;
            }

            if (region < regionLimit)
            {
                return false;
            }

            if (region > regionLimit)
            {
                return true;
            }

            for (int i = 0; i < Levels.Length; i++)
            {
                if (Levels[i].Difficulty == difficultyLimit
                    && Levels[i].Region == regionLimit
                    && Levels[i].Level == levelLimit)
                {
                    return true;
                }

                // if we hit the level first we don't need to search any further
                if (Levels[i].Difficulty == difficulty
                        && Levels[i].Region == region
                        && Levels[i].Level == level
                   )
                {
                    return false;
                }
            }
            return false;
        }
        #endregion
    }
}
