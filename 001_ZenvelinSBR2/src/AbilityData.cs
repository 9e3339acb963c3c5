/*
 * Holds a mechanic's point count and level as serializable data; a level of one or higher counts
 * as unlocked, zero as locked.
 */
using UnityEngine;

namespace Zenvelin.SBR2
{
	[System.Serializable]
	public class AbilityData
	{
		public const int LEVEL_UNDEFINED = -1;
		public const int LEVEL_LOCKED = 0;
		public const int LEVEL_UNLOCKED = 1;

		public Mechanic Mechanic;
		public int Points;
		public int Level;

		public AbilityData(Mechanic mechanic, int points, int level)
		{
			this.Mechanic = mechanic;
			Points = points;
			Level = level;
		}

		public bool IsUnlocked()
		{
			return Level >= AbilityData.LEVEL_UNLOCKED;
		}
	}
}
