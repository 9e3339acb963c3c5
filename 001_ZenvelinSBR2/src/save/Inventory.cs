using System.Collections.Generic;

namespace Zenvelin.SBR2
{
	/// <summary>
	/// The player's items in their serialisable form; an item's slot is kept on its data.
	/// </summary>
	[System.Serializable]
	public class Inventory
	{
		public List<ItemData> Items = new List<ItemData>();

		public bool HasMechanic(Mechanic mechanic)
		{
			return Items.Exists(i => i.Mechanic == mechanic);
		}

		public void AddNewItem(Item item)
		{
			Items.Add(item.GetSerializableData());
		}

		/// <summary>
		/// Null if there is no item with that mechanic.
		/// </summary>
		public Item GetFirstItemWithMechanic(Mechanic mechanic)
		{
			var data = Items.Find(i => i.Mechanic == mechanic);
			return data == null ? null : new Item(data);
		}

		/// <summary>
		/// Puts an item of this inventory into the slot, taking out the one there before; null empties the slot.
		/// </summary>
		public void SetItemInSlot(SlotCategory slot, Item item)
		{
			foreach (var data in Items)
			{
				if (data.Slot == (int)slot)
					data.Slot = ItemData.NoSlot;
			}
			if (item != null && Items.Contains(item.GetSerializableData()))
				item.GetSerializableData().Slot = (int)slot;
		}
	}
}
