using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenvelin.SBR2
{
    public static partial class Config
    {
        /// <summary>
        /// Largest power an item can show (DenormalizePower of 1).
        /// </summary>
        public const int MaxItemPower = 100;

        /// <summary>
        /// A starter pack: resources (ability points among them as CapabilityPoint) and items, sold as InAppPurchase.
        /// </summary>
        public class StarterPackConfig
        {
            public InAppPurchase InAppPurchase;
            public Dictionary<Resource, int> ResourcePacks;
            public List<ItemDropConfig> ItemDrops;

            /// <summary>
            /// The ability points, which are spread over abilities rather than added as a resource.
            /// </summary>
            public int AbilityPoints => ResourcePacks.TryGetValue(Resource.CapabilityPoint, out int points) ? points : 0;

            /// <summary>
            /// The resources other than the ability points.
            /// </summary>
            public ResourceBundle Resources => new ResourceBundle(ResourcePacks
                .Where(p => p.Key != Resource.CapabilityPoint)
                .Select(p => new ResourceAmount(p.Key, p.Value)).ToArray());

            public override string ToString()
            {
                return string.Join(", ", ResourcePacks.Select(p => p.Value + " " + p.Key)) + ", " + ItemDrops.Count + " items";
            }
        }

        /// <summary>
        /// A map pack of the refreshing shop: every level up to difficulty and region, its price times priceMultiplier.
        /// </summary>
        [Serializable]
        public class MapPackConfig
        {
            public int Difficulty;
            public int Region;
            public float PriceMultiplier;

            public MapPackConfig(int difficulty, int region, float priceMultiplier)
            {
                Difficulty = difficulty;
                Region = region;
                PriceMultiplier = priceMultiplier;
            }
        }

        /// <summary>
        /// Fills the level table and points the shop's product names at the products of the table.
        /// </summary>
        static Config()
        {
            // Levels: every difficulty has the same regions, every region the levels of LevelConfig.RegionLevelTypes,
            // in the order difficulty, region, level (IsLevelAbove relies on it).
            MaxDifficulty = 4;
            MaxRegion = 5;
            var levels = new List<LevelConfig>();
            for (int d = 1; d <= MaxDifficulty; d++)
                for (int r = 1; r <= MaxRegion; r++)
                    for (int l = 1; l <= LevelConfig.RegionLevelTypes.Length; l++)
                        levels.Add(new LevelConfig(d, r, l));
            Levels = levels.ToArray();
            LevelBtnDecoConfigs = new LevelBtnDecoConfig[0];

            // The gems of the gem packs, as their titles say.
            InAppPurchases[InAppPurchase.SBR_2_Gems_1].ValueInGems = 1500;
            InAppPurchases[InAppPurchase.SBR_2_Gems_2].ValueInGems = 5000;
            InAppPurchases[InAppPurchase.SBR_2_Gems_3].ValueInGems = 15000;

            // The shop's names of the same products.
            var sameProducts = new Dictionary<InAppPurchase, InAppPurchase>()
            {
                { InAppPurchase.Start1, InAppPurchase.SBR_2_Starter },
                { InAppPurchase.Start2, InAppPurchase.SBR_2_Starter },
                { InAppPurchase.Start3, InAppPurchase.SBR_2_Starter },
                { InAppPurchase.Gems00, InAppPurchase.SBR_2_Gems_1 },
                { InAppPurchase.Gems01, InAppPurchase.SBR_2_Gems_1 },
                { InAppPurchase.Gems02, InAppPurchase.SBR_2_Gems_2 },
                { InAppPurchase.Gems03, InAppPurchase.SBR_2_Gems_2 },
                { InAppPurchase.Gems04, InAppPurchase.SBR_2_Gems_3 },
                { InAppPurchase.Gems05, InAppPurchase.SBR_2_Gems_3 },
            };
            foreach (var product in sameProducts)
            {
                InAppPurchases[product.Key] = InAppPurchases[product.Value];
                var pack = GetStarterPackConfig(product.Value);
                if (pack != null)
                    StarterPackConfigs.Add(new StarterPackConfig() { InAppPurchase = product.Key, ResourcePacks = pack.ResourcePacks, ItemDrops = pack.ItemDrops });
            }
        }

        /// <summary>
        /// The app's version (Application.version).
        /// </summary>
        public static string GetGameVersion()
        {
            return Application.version;
        }

        /// <summary>
        /// The mechanic's config from Mechanics, else a config with the default values.
        /// </summary>
        public static MechanicConfig GetMechanicConfig(Mechanic mechanic)
        {
            return Mechanics.TryGetValue(mechanic, out var config) ? config : new MechanicConfig(mechanic);
        }

        /// <summary>
        /// The name under which the mechanic's art is stored.
        /// </summary>
        public static string MechanicToString(Mechanic mechanic)
        {
            return mechanic.ToString();
        }

        /// <summary>
        /// The name under which the resource's art is stored (singular; the icons' names for ability points and XP).
        /// </summary>
        public static string ResourceToString(Resource resource)
        {
            switch (resource)
            {
                case Resource.CapabilityPoint:
                    return "AbilityPoint";
                case Resource.XP:
                    return "Xp";
                default:
                    return resource.ToString();
            }
        }

        /// <summary>
        /// Null when the purchase is no starter pack.
        /// </summary>
        public static StarterPackConfig GetStarterPackConfig(InAppPurchase inAppPurchase)
        {
            return StarterPackConfigs.FirstOrDefault(p => p.InAppPurchase == inAppPurchase);
        }

        /// <summary>
        /// Null when the shop sells no paint of that mechanic.
        /// </summary>
        public static ShopPaintConfig GetShopPaintConfig(Mechanic mechanic)
        {
            return ShopPaintConfigs.FirstOrDefault(p => p.Mechanic == mechanic);
        }

        /// <summary>
        /// The consumeable named like the mechanic; null when the shop sells none.
        /// </summary>
        public static ShopConsumeableConfig GetShopConsumeableConfig(Mechanic mechanic)
        {
            return ShopConsumeables.FirstOrDefault(c => c.Type.ToString() == mechanic.ToString());
        }

        /// <summary>
        /// The levels of the table from the first to the second (both included, in table order), without those two when omitFirstAndLast.
        /// </summary>
        public static List<LevelConfig> GetDefaultLevelConfigsBetween(int difficulty1, int region1, int level1, int difficulty2, int region2, int level2, bool omitFirstAndLast)
        {
            int first = Array.IndexOf(Levels, GetLevelConfig(difficulty1, region1, level1));
            int last = Array.IndexOf(Levels, GetLevelConfig(difficulty2, region2, level2));
            if (omitFirstAndLast)
            {
                first++;
                last--;
            }
            return Levels.Skip(first).Take(last - first + 1).ToList();
        }

        /// <summary>
        /// An item's power from 0 to 1: its upgrade steps (ItemMaxNumOfUpgrades per item level above 1) plus one,
        /// out of all steps up to the highest item level plus one.
        /// </summary>
        public static float CalcItemPower(Item item)
        {
            int steps = (item.Level - 1) * ItemMaxNumOfUpgrades + item.Upgrades;
            return Mathf.Clamp01((steps + 1) / (float)(GetTotalNumOfUpgrades() + 1));
        }

        /// <summary>
        /// A power from 0 to 1 as the shown number (0 to MaxItemPower).
        /// </summary>
        public static int DenormalizePower(float power)
        {
            return Mathf.RoundToInt(power * MaxItemPower);
        }
    }
}
