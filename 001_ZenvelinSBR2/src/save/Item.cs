namespace Zenvelin.SBR2
{
	/// <summary>
	/// Serialisable form of an Item.
	/// </summary>
	[System.Serializable]
	public class ItemData
	{
		public const int NoSlot = -1;

		public Mechanic Mechanic;
		public ItemQuality Quality;
		public int Level;
		public int Upgrades;
		public int Difficulty;
		public bool IsNew;
		public string ItemId;
		/// <summary>
		/// The SlotCategory (as int) the item is put in, NoSlot when none.
		/// </summary>
		public int Slot = NoSlot;
	}

	/// <summary>
	/// Runtime item over its data; items made from the same data are the same item.
	/// </summary>
	public class Item
	{
		protected ItemData data;

		public Mechanic Mechanic => data.Mechanic;
		public ItemQuality Quality => data.Quality;
		public int Level => data.Level;
		public int Upgrades => data.Upgrades;

		public Item(ItemData data)
		{
			this.data = data;
		}

		public ItemData GetSerializableData()
		{
			return data;
		}
	}

	public class ItemFactory
	{
		public static readonly ItemFactory Instance = new ItemFactory();

		/// <param name="level">item level 1-8 (see Config.CalcItemLevel)</param>
		/// <param name="upgrades">upgrades done, up to Config.ItemMaxNumOfUpgrades</param>
		/// <param name="difficulty">difficulty the item belongs to</param>
		/// <param name="isNew">not yet seen by the player</param>
		/// <param name="itemId">visual id of the item (e.g. "gl_r1"), null for none</param>
		public Item CreateItem(Mechanic mechanic, ItemQuality quality, int level, int upgrades, int difficulty, bool isNew, string itemId = null)
		{
			return new Item(new ItemData()
			{
				Mechanic = mechanic,
				Quality = quality,
				Level = level,
				Upgrades = upgrades,
				Difficulty = difficulty,
				IsNew = isNew,
				ItemId = itemId,
			});
		}
	}
}
