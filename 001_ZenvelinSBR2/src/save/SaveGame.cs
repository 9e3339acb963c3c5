using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Zenvelin.SBR2
{
	/// <summary>
	/// The player's progress: resources, purchases, ability points, consumables, regions, inventory.
	/// Its state lives in serialisable fields, so JsonUtility writes it to disk and to the server.
	/// </summary>
	public class SaveGame : ScriptableObject
	{
		public static class UnlockBalance
		{
			/// <summary>
			/// The region numbers of a difficulty in unlock order (Regions[4] is region 5).
			/// </summary>
			public static readonly int[] Regions = new int[] { 1, 2, 3, 4, 5 };
		}

		public string GameVersion;
		/// <summary>
		/// Counts the uploads; the server refuses a save whose increment is below the stored one.
		/// </summary>
		public int Increment;
		/// <summary>
		/// Days on which the game was played after the first one (0 on the first day).
		/// </summary>
		public int DaysPlayed;
		public int LastDayPlayed;
		public List<ResourceAmount> Resources;
		public List<InAppPurchase> Purchases;
		public List<AbilityData> Abilities;
		public List<AbilityAmount> Consumeables;
		/// <summary>
		/// Unlocked regions as "difficulty_region".
		/// </summary>
		public List<string> UnlockedRegions;
		public Inventory Inventory;

		/// <summary>
		/// The file this save was loaded from and is saved to (in Application.persistentDataPath).
		/// </summary>
		[NonSerialized]
		public string FileName;

		protected void Awake()
		{
			Reset(false);
		}

		/// <summary>
		/// Makes this a new save of the current game version. keepIncrement keeps the upload count
		/// (used before a downloaded save overwrites this one).
		/// </summary>
		public void Reset(bool keepIncrement)
		{
			GameVersion = Config.GetGameVersion();
			if (!keepIncrement)
				Increment = 0;
			DaysPlayed = 0;
			LastDayPlayed = 0;
			Resources = new List<ResourceAmount>();
			Purchases = new List<InAppPurchase>();
			Abilities = new List<AbilityData>();
			Consumeables = new List<AbilityAmount>();
			UnlockedRegions = new List<string>();
			Inventory = new Inventory();
		}

		/// <summary>
		/// Counts a new day played since the last one.
		/// </summary>
		public void Init()
		{
			int today = (int)(DateTime.Now.Ticks / TimeSpan.TicksPerDay);
			if (today > LastDayPlayed)
			{
				if (LastDayPlayed > 0)
					DaysPlayed++;
				LastDayPlayed = today;
			}
		}

		public void AddToIncrement(int amount)
		{
			Increment += amount;
		}

		protected static string getPath(string fileName)
		{
			return Application.persistentDataPath + "/" + fileName;
		}

		/// <summary>
		/// Reads the file, or starts a new save when there is none (or it cannot be read).
		/// </summary>
		public void Load(string fileName)
		{
			FileName = fileName;
			Reset(false);
			try
			{
				string path = getPath(fileName);
				if (File.Exists(path))
					JsonUtility.FromJsonOverwrite(File.ReadAllText(path), this);
			}
			catch (Exception e)
			{
				Debug.LogError("SaveGame.Load() failed, starting a new save: " + e.Message);
				Reset(false);
			}
			Init();
		}

		/// <summary>
		/// Writes the save to its file. Without loadFromDisk the save is an asset and nothing is written.
		/// </summary>
		public bool Save(bool loadFromDisk)
		{
			if (!loadFromDisk)
				return true;

			try
			{
				File.WriteAllText(getPath(FileName), JsonUtility.ToJson(this));
				return true;
			}
			catch (Exception e)
			{
				Debug.LogError("SaveGame.Save() failed: " + e.Message);
				return false;
			}
		}

		/// <summary>
		/// True if a file was deleted.
		/// </summary>
		public bool DeleteFromDisk(string fileName)
		{
			try
			{
				string path = getPath(fileName);
				if (!File.Exists(path))
					return false;
				File.Delete(path);
				return true;
			}
			catch (Exception e)
			{
				Debug.LogError("SaveGame.DeleteFromDisk() failed: " + e.Message);
				return false;
			}
		}

		#region Resources
		public int GetResource(Resource resource)
		{
			var entry = Resources.Find(r => r.Resource == resource);
			return entry == null ? 0 : entry.Amount;
		}

		public void AddResource(Resource resource, int amount)
		{
			var entry = Resources.Find(r => r.Resource == resource);
			if (entry == null)
				Resources.Add(new ResourceAmount(resource, amount));
			else
				entry.Amount += amount;
		}

		public void AddResources(ResourceBundle bundle)
		{
			foreach (var amount in bundle.Amounts)
				AddResource(amount.Resource, amount.Amount);
		}

		public bool HasResource(Resource resource, int amount)
		{
			return GetResource(resource) >= amount;
		}

		public bool HasResource(ResourceAmount amount)
		{
			return HasResource(amount.Resource, amount.Amount);
		}

		/// <summary>
		/// Returns the amount removed, 0 if there is not enough (then nothing is removed).
		/// </summary>
		public int RemoveResource(Resource resource, int amount)
		{
			if (amount < 0 || !HasResource(resource, amount))
				return 0;
			AddResource(resource, -amount);
			return amount;
		}

		public int RemoveResource(ResourceAmount amount)
		{
			return RemoveResource(amount.Resource, amount.Amount);
		}

		/// <summary>
		/// Buys the wanted amount with another resource (gems). Returns the price paid, or -1 when
		/// it cannot be paid (then nothing changes). Ability points (CapabilityPoint) are only paid
		/// for here: they are not held as a resource, the caller spreads them over the abilities.
		/// </summary>
		public int ExchangeResource(ResourceAmount wanted, Resource payWith)
		{
			if (wanted.Amount < 0 || wanted.Resource == payWith)
				return -1;

			int price = (int)Math.Ceiling(gemWorth(wanted.Resource, wanted.Amount) / gemWorth(payWith, 1));
			if (!HasResource(payWith, price))
				return -1;

			RemoveResource(payWith, price);
			if (wanted.Resource != Resource.CapabilityPoint)
				AddResource(wanted.Resource, wanted.Amount);
			return price;
		}

		/// <summary>
		/// What an amount of a resource is worth in gems. A video pays Config.GemsPerVideo gems or
		/// Config.KeysPerVideo keys, which prices the key; the shop's resource packs
		/// (Config.ShopResourcePacks) are of equal worth, which prices coins and shards from the key
		/// pack; any other resource (ability points, XP) is worth 5 coins, its ratio beside the coins
		/// in the race reward (Config.Level_Race_1_1: Coin 5/10/20, XP and CapabilityPoint 1/2/4).
		/// </summary>
		protected static double gemWorth(Resource resource, int amount)
		{
			if (resource == Resource.Gem)
				return amount;

			int packWorth = Config.GemsPerVideo / Config.KeysPerVideo * Config.ShopResourcePacks[ShopResourcePack.Keys].ResourcePacks[Resource.Key];
			foreach (var pack in Config.ShopResourcePacks.Values)
			{
				if (pack.ResourcePacks.TryGetValue(resource, out int packSize))
					return (double)amount * packWorth / packSize;
			}
			return gemWorth(Resource.Coin, amount * 5);
		}
		#endregion

		#region Purchases
		public void AddPurchase(InAppPurchase iap)
		{
			Purchases.Add(iap);
		}

		public bool HasPurchased(InAppPurchase iap)
		{
			return Purchases.Contains(iap);
		}

		public bool HasPurchasedStarterPack()
		{
			return HasPurchased(InAppPurchase.Start1) || HasPurchased(InAppPurchase.Start2) || HasPurchased(InAppPurchase.Start3);
		}
		#endregion

		#region Abilities and consumables
		public int GetAbilityPoints(Mechanic mechanic)
		{
			var ability = Abilities.Find(a => a.Mechanic == mechanic);
			return ability == null ? 0 : ability.Points;
		}

		/// <summary>
		/// The unlocked level; levels are unlocked apart from the points (see Config.CanUnlockNewAbilityLevel).
		/// </summary>
		public int GetAbilityLevel(Mechanic mechanic)
		{
			var ability = Abilities.Find(a => a.Mechanic == mechanic);
			return ability == null ? AbilityData.LEVEL_LOCKED : ability.Level;
		}

		public void AddAbilityPoints(Mechanic mechanic, int points)
		{
			var ability = Abilities.Find(a => a.Mechanic == mechanic);
			if (ability == null)
				Abilities.Add(new AbilityData(mechanic, points, AbilityData.LEVEL_LOCKED));
			else
				ability.Points += points;
		}

		public void AddToConsumeable(Mechanic mechanic, int amount)
		{
			var consumeable = Consumeables.Find(c => c.Mechanic == mechanic);
			if (consumeable == null)
				Consumeables.Add(new AbilityAmount(mechanic, amount));
			else
				consumeable.Amount += amount;
		}
		#endregion

		public bool IsRegionUnlocked(int difficulty, int region)
		{
			return UnlockedRegions.Contains(difficulty + "_" + region);
		}
	}
}
