/*
 * Serialisable pairs of a resource or a mechanic with an amount, and a bundle of resource amounts.
 */
using System.Collections.Generic;

namespace Zenvelin.SBR2
{
	[System.Serializable]
	public class ResourceAmount
	{
		public Resource Resource;
		public int Amount;

		public ResourceAmount(Resource resource, int amount)
		{
			Resource = resource;
			Amount = amount;
		}
	}

	[System.Serializable]
	public class ResourceBundle
	{
		public List<ResourceAmount> Amounts;

		/// <summary>
		/// The list is a copy of the given array, so later changes to the array don't reach the
		/// bundle; no arguments give an empty list.
		/// </summary>
		public ResourceBundle(params ResourceAmount[] amounts)
		{
			Amounts = new List<ResourceAmount>(amounts);
		}
	}

	/// <summary>
	/// An amount per mechanic: ability points, or the count of a consumable.
	/// </summary>
	[System.Serializable]
	public class AbilityAmount
	{
		public Mechanic Mechanic;
		public int Amount;

		public AbilityAmount(Mechanic mechanic, int amount)
		{
			Mechanic = mechanic;
			Amount = amount;
		}
	}
}
