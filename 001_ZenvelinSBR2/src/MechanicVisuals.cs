/*
 * Maps game mechanics, resources and item qualities to the sprites, textures and colors the UI
 * shows for them. Each icon getter turns a mechanic or resource into a string through Config,
 * builds a Resources path from it, and loads the asset only once, keeping it in a static
 * dictionary that later calls read. Pattern lookups first check the mechanic's configured category
 * and return null for anything that is not a pattern, without touching a cache. Quality and
 * resource getters pick fixed colors through a switch and fall back to a default for unlisted
 * values. All caches and color fields are static and shared by every caller.
 */
using MinoLor;
using System.Collections.Generic;
using UnityEngine;

namespace Zenvelin.SBR2
{
    public class MechanicVisuals
    {
        /// <summary>
        /// Shared by every getter; each getter's key carries its own prefix or suffix, so item,
        /// consumable and ability icons of one mechanic stay apart. A failed load stores null, and
        /// later calls return that cached null without loading again.
        /// </summary>
        protected static Dictionary<string, Sprite> spriteCache = new Dictionary<string, Sprite>();
        /// <summary>
        /// Channels are written as 0–255 values divided by 255 to fit Unity's 0–1 range; for
        /// example, 124f / 255f is about 0.486. These background tints per quality are read through
        /// GetItemBgColor.
        /// </summary>
        public static Color CommonItemBgColor = new Color(124f / 255f, 180f / 255f, 181f / 255f);
        public static Color RareItemBgColor = new Color(110f / 255f, 162f / 255f, 246f / 255f);
        public static Color EpicItemBgColor = new Color(202f / 255f, 124f / 255f, 1f);
        public static Color LegendaryItemBgColor = new Color(1f, 172f / 255f, 47f / 255f);

        /// <summary>
        /// Foreground tints per quality, returned by GetItemFgColor; they are public, static and
        /// writable, so a change here affects every later lookup.
        /// </summary>
        public static Color CommonItemFgColor = new Color(0f / 255f, 168f / 255f, 171f / 255f);
        public static Color RareItemFgColor = new Color(71f / 255f, 136f / 255f, 239f / 255f);
        public static Color EpicItemFgColor = new Color(152f / 255f, 0f / 255f, 1f);
        public static Color LegendaryItemFgColor = new Color(1f, 154f / 255f, 0f / 255f);

        /// <summary>
        /// Loads from "Items/Item" plus the mapped name and caches it under the bare mapped name,
        /// with no prefix.
        /// </summary>
        public static Sprite GetItemIcon(Mechanic itemMechanic)
        {
            string mechanicStr = Config.MechanicToString(itemMechanic);

            if (spriteCache.ContainsKey(mechanicStr) == false)
            {
                spriteCache.Add(mechanicStr, Resources.Load<Sprite>("Items/Item" + mechanicStr));
            }

            return spriteCache[mechanicStr];
        }

        /// <summary>
        /// The key is "Deco" plus the mapped name, so the asset path becomes "Items/ItemDeco" plus
        /// that name.
        /// </summary>
        public static Sprite GetItemPatternIcon(Mechanic patternMechanic)
        {
            string mechanicStr = "Deco" + Config.MechanicToString(patternMechanic);

            // Skip non-patterns
            if (Config.GetMechanicConfig(patternMechanic).Category != MechanicCategory.Pattern)
            {
                // Returning before the cache check means a non-pattern never gets a cache entry,
                // so its category is looked up again on every call.
                return null;
            }

            if (spriteCache.ContainsKey(mechanicStr) == false)
            {
                spriteCache.Add(mechanicStr, Resources.Load<Sprite>("Items/Item" + mechanicStr));
            }

            return spriteCache[mechanicStr];
        }

        /// <summary>
        /// The key carries a "Color" suffix, and the path is "Items/Item" + name + "Color".
        /// </summary>
        public static Sprite GetItemColorIcon(Mechanic itemMechanic)
        {
            string mechanicStr = Config.MechanicToString(itemMechanic) + "Color";
            
            if (spriteCache.ContainsKey(mechanicStr) == false)
            {
                spriteCache.Add(mechanicStr, Resources.Load<Sprite>("Items/Item" + mechanicStr));
            }

            return spriteCache[mechanicStr];
        }

        /// <summary>
        /// The key and the file name are both "Consumeable" plus the mapped name, loaded from the
        /// Consumeables folder.
        /// </summary>
        public static Sprite GetConsumeableIcon(Mechanic mechanic)
        {
            string mechanicStr = "Consumeable" + Config.MechanicToString(mechanic);

            if (spriteCache.ContainsKey(mechanicStr) == false)
            {
                spriteCache.Add(mechanicStr, Resources.Load<Sprite>("Consumeables/" + mechanicStr));
            }

            return spriteCache[mechanicStr];
        }

        /// <summary>
        /// The key and the file name are both "Ability" plus the mapped name, loaded from the
        /// Abilities folder.
        /// </summary>
        public static Sprite GetAbilityIcon(Mechanic abilityMechanic)
        {
            string mechanicStr = "Ability" + Config.MechanicToString(abilityMechanic);

            if (spriteCache.ContainsKey(mechanicStr) == false)
            {
                spriteCache.Add(mechanicStr, Resources.Load<Sprite>("Abilities/" + mechanicStr));
            }

            return spriteCache[mechanicStr];
        }

        public static Sprite GetResourceIcon(Resource resource, int amount = 2)
        {
            string resourceStr = Config.ResourceToString(resource);
            // The default amount of 2 selects the plural sprite: any amount above 1 appends "s" to
            // the mapped name, while 1, 0 or a negative amount keeps the singular name. Singular
            // and plural sprites are cached under separate keys.
            if (amount > 1)
            {
                resourceStr += "s";
            }

            if (spriteCache.ContainsKey(resourceStr) == false)
            {
                spriteCache.Add(resourceStr, Resources.Load<Sprite>("Res/" + resourceStr));
            }

            return spriteCache[resourceStr];
        }

        public static Color GetItemBgColor(ItemQuality itemQuality)
        {
            switch (itemQuality)
            {
                case ItemQuality.Common:
                    return CommonItemBgColor;
                case ItemQuality.Rare:
                    return RareItemBgColor;
                case ItemQuality.Epic:
                    return EpicItemBgColor;
                case ItemQuality.Legendary:
                    return LegendaryItemBgColor;
            }

            // Any quality not listed in the switch falls back to the Common background.
            return CommonItemBgColor;
        }

        public static Color GetItemFgColor(ItemQuality itemQuality)
        {
            switch (itemQuality)
            {
                case ItemQuality.Common:
                    return CommonItemFgColor;
                case ItemQuality.Rare:
                    return RareItemFgColor;
                case ItemQuality.Epic:
                    return EpicItemFgColor;
                case ItemQuality.Legendary:
                    return LegendaryItemFgColor;
            }

            return CommonItemFgColor;
        }

        public static string GetItemFgColorHex(ItemQuality quality, bool addHash = true)
        {
            string hash = addHash ? "#" : "";
            switch (quality)
            {
                case ItemQuality.Common:
                    return hash + "8C8C8C";
                case ItemQuality.Rare:
                    return hash + "4788EF";
                case ItemQuality.Epic:
                    return hash + "9800FF";
                case ItemQuality.Legendary:
                    return hash + "EEA900";
            }

            // Returns a six-digit hex string with no alpha, for example "#4788EF" for Rare, or
            // "4788EF" when addHash is false. Unlisted qualities get the Common value.
            return hash + "8C8C8C";
        }

        /// <summary>
        /// Every resource except Coin, including the default branch, returns the same blue-gray;
        /// only Coin gets its own tint. A new Color is built on each call.
        /// </summary>
        public static Color GetResourceBgColor(Resource resource)
        {
            switch (resource)
            {
                case Resource.Gem:
                    return new Color(0.384f, 0.534f, 0.613f);
                case Resource.XP:
                    return new Color(0.384f, 0.534f, 0.613f);
                case Resource.Coin:
                    return new Color(156f / 255f, 145f / 255f, 98f / 255f);
                case Resource.Key:
                    return new Color(0.384f, 0.534f, 0.613f);
                case Resource.Shard:
                    return new Color(0.384f, 0.534f, 0.613f);
                case Resource.Token:
                    return new Color(0.384f, 0.534f, 0.613f);
                case Resource.Chip:
                    return new Color(0.384f, 0.534f, 0.613f);
                case Resource.CapabilityPoint:
                    return new Color(0.384f, 0.534f, 0.613f);
                default:
                    return new Color(0.384f, 0.534f, 0.613f);
            }
        }
        
        /// <summary>
        /// Kept apart from spriteCache, so texture keys never meet sprite keys. Only this cache is
        /// emptied by ClearTextureCache.
        /// </summary>
        protected static Dictionary<string, Texture> textureCache = new Dictionary<string, Texture>();
        
        public static Texture GetItemPatternTexture(Mechanic itemMechanic, Mechanic patternMechanic)
        {
            // Skip non-patterns
            if (Config.GetMechanicConfig(patternMechanic).Category != MechanicCategory.Pattern)
            {
                return null;
            }

            // The texture key joins the mapped names of the item and the pattern.
            string itemMechanicStr = Config.MechanicToString(itemMechanic);
            // Returns null for a null or empty item name before any key is built or cached.
            if (itemMechanicStr.IsNullOrEmpty())
            {
                return null;
            }
            
            // Example: item name "A" and pattern name "B" give the key "AB" and the path
            // "Items/Textures/AB".
            string patternMechanicStr = itemMechanicStr + Config.MechanicToString(patternMechanic);

            if (textureCache.ContainsKey(patternMechanicStr) == false)
            {
                textureCache.Add(patternMechanicStr, Resources.Load<Texture>("Items/Textures/" + patternMechanicStr));
            }

            return textureCache[patternMechanicStr];
        }

        /// <summary>
        /// Although this is an instance method, calling it through any instance empties the one
        /// shared static texture cache. Cached sprites stay.
        /// </summary>
        public void ClearTextureCache()
        {
            textureCache.Clear();
        }
    }
}
