/*
 * Turns stored shop data into runtime offers: each item entry becomes a RefreshingShopItem from
 * its item and price, and map packs are copied as they are. Null data or a null list leaves that
 * list empty.
 */
using System.Collections.Generic;

namespace Zenvelin.SBR2
{
	/// <summary>
	/// The shop's current offers, built from their serialisable data.
	/// </summary>
	public class RefreshingShop
	{
		public List<RefreshingShopItem> Items = new List<RefreshingShopItem>();
		public List<RefreshingShopMapPack> MapPacks = new List<RefreshingShopMapPack>();

		public RefreshingShop(RefreshingShopData data)
		{
			if (data?.Items != null)
			{
				foreach (var item in data.Items)
					Items.Add(new RefreshingShopItem(item.Item, item.Price));
			}
			if (data?.MapPacks != null)
				MapPacks.AddRange(data.MapPacks);
		}
	}
}
