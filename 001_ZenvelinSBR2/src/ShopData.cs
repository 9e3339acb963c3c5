/*
 * Defines priced shop entries in two forms: a runtime form holding a live Item and serializable
 * forms holding ItemData. RefreshingShopData builds a snapshot by turning each RefreshingShopItem
 * into its data form and wrapping each map pack anew. The ItemData constructor of
 * RefreshingShopItem goes the other way and rebuilds an Item.
 */
using System.Collections.Generic;

namespace Zenvelin.SBR2
{
	[System.Serializable]
	public class RefreshingShopItemData
	{
		public ItemData Item;
		public ResourceAmount Price;

		public RefreshingShopItemData(ItemData item, ResourceAmount price)
		{
			Item = item;
			Price = price;
		}
	}

	[System.Serializable]
	public class RefreshingShopData
	{
		public List<RefreshingShopItemData> Items;
		public List<RefreshingShopMapPack> MapPacks;

		/// <summary>
		/// A null or empty input list yields an empty list, never a null one.
		/// </summary>
		public RefreshingShopData(List<RefreshingShopItem> items, List<RefreshingShopMapPack> mapPacks)
		{
			Items = new List<RefreshingShopItemData>();
			if(items != null && items.Count > 0)
			{
				foreach(var item in items)
				{
					Items.Add(item.GetSerializableData());
				}
			}

			MapPacks = new List<RefreshingShopMapPack>();
			if(mapPacks != null && mapPacks.Count > 0)
			{
				foreach(var data in mapPacks)
				{
					// A new wrapper is built per entry, so the snapshot's list is separate from
					// the caller's list.
					MapPacks.Add(new RefreshingShopMapPack(data.MapPackConfig, data.Price));
				}
			}
		}

		/// <summary>
		/// After Clear both fields are null, so code that reads Items or MapPacks afterwards must
		/// check for null.
		/// </summary>
		public void Clear()
		{
			if (Items != null)
				Items.Clear();
			Items = null;

			if (MapPacks != null)
				MapPacks.Clear();
			MapPacks = null;
		}
	}

	/// <summary>
	/// Has no Serializable attribute; it is stored through GetSerializableData and restored through
	/// the ItemData constructor.
	/// </summary>
	public class RefreshingShopItem
	{
		public Item Item;
		public ResourceAmount Price;

		public RefreshingShopItem(Item item, ResourceAmount price)
		{
			Item = item;
			Price = price;
		}

		// Used during deserialization.
		public RefreshingShopItem(ItemData itemData, ResourceAmount price)
		{
			SetSerializableData(itemData, price);
		}

		public RefreshingShopItemData GetSerializableData()
		{
			return new RefreshingShopItemData(Item.GetSerializableData(), Price);
		}

		public void SetSerializableData(ItemData itemData, ResourceAmount price)
		{
			// Always replaces Item with a fresh instance built from the data.
			Item = new Item(itemData);
			Price = price;
		}
	}

	[System.Serializable]
	public class RefreshingShopMapPack
	{
		public Config.MapPackConfig MapPackConfig;
		public ResourceAmount Price;

		public RefreshingShopMapPack(Config.MapPackConfig mapPackConfig, ResourceAmount price)
		{
			MapPackConfig = mapPackConfig;
			Price = price;
		}
	}
}
