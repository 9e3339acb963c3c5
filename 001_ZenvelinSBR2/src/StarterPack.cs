/*
 * Wraps a starter-pack config with the ability points it grants, rolled once at construction
 * through Shop.ExpandAbilityPoints. A pack is valid when it grants no ability points or when the
 * roll produced at least one entry, and Shop offers only valid packs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MinoLor;

namespace Zenvelin.SBR2
{
	public class StarterPack
	{
		public bool IsValid = false;
		public Config.StarterPackConfig PackConfig;
		public List<AbilityAmount> Abilities;
		public ResourceBundle Resources { get => PackConfig.Resources; }

		public int AbilityPoints
		{
			get
			{
				if(Abilities == null || Abilities.Count == 0)
				{
					return 0;
				}
				else
				{
					return Abilities.Sum(a => a.Amount);
				}
			}
		}

		public StarterPack(Config.StarterPackConfig config, SaveGame saveGame)
		{
			this.PackConfig = config;

			if(PackConfig.AbilityPoints > 0)
			{
				Abilities = Shop.ExpandAbilityPoints(saveGame, config.AbilityPoints);
				IsValid = Abilities.Count > 0;
			}
			else
			{
				IsValid = true;
			}
		}

		public override string ToString()
		{
			return "StarterPack("+PackConfig.InAppPurchase+"): "+ PackConfig.ToString();
		}
	}
}
