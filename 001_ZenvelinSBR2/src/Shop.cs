/*
 * Sells goods to the player: gem and starter-pack in-app purchases through the store or a
 * simulated one, plus gem-priced paint, resources, ability points and consumables. Each purchase
 * changes the SaveGame held by the SaveGameProvider. It then persists the save and uploads it when
 * asked, or, for in-app purchases, whenever the server API is not offline. Starter packs are built
 * once in the constructor from the save's day count and purchase history. BuyIAP looks them up
 * again by IAP, so it grants exactly the rewards that were rolled. Ability-point rewards go
 * through ExpandAbilityPoints, which splits a point total into random chunks over randomly picked
 * upgradeable abilities.
 */
using UnityEngine;
using Zenvelin.SBR2;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zenvelin.InputSystem;
using Zenvelin.Localization;

using MinoLor;
using EasyButtons;

namespace Zenvelin.SBR2
{
	public class Shop
	{
		public RefreshingShop RefreshingShop;
		/// <summary>
		/// Holds only unpurchased packs whose ability split succeeded; it is filled once at
		/// construction, so it reflects the day at that moment, and is trimmed by
		/// RemovePurchasedStarterPacks.
		/// </summary>
		public List<StarterPack> StarterPacks;

		protected int startPeriod = 10; // shows the starter packs for the first 10 days then on a few days in every 100 day cycle

		public Shop(RefreshingShopData refreshingShopData, SaveGame saveGame)
		{
			this.RefreshingShop = new RefreshingShop(refreshingShopData);
			// Pack selection depends on the save's current day and purchases, so building a Shop
			// on a different day can yield a different list.
			this.StarterPacks = createStarterPacks(saveGame);
		}

		public void RemovePurchasedStarterPacks(SaveGame saveGame)
		{
			if(StarterPacks != null && StarterPacks.Count > 0)
			{
				// Walks backwards so that RemoveAt does not shift entries that are still to be
				// checked.
				for(int i = StarterPacks.Count-1; i >= 0; i--)
				{
					if(saveGame.HasPurchased(StarterPacks[i].PackConfig.InAppPurchase))
					{
						StarterPacks.RemoveAt(i);
					}
				}
			}
		}

		public bool HasSpecialDeals(SaveGame saveGame)
		{
			// Re-checks the day window because the list was fixed at construction and may still
			// hold packs on a day outside the window.
			return StarterPacks != null && StarterPacks.Count > 0 && ShouldShowStarterPacks(saveGame);
		}

		protected List<StarterPack> createStarterPacks(SaveGame saveGame)
		{
			var packs = new List<StarterPack>();
			// Each of Start1 to Start3 is added only if not yet bought and valid; a pack with
			// ability points but no upgradeable ability is left out.
			if(ShouldShowStarterPacks(saveGame))
			{
				if(!saveGame.HasPurchased(InAppPurchase.Start1))
				{
					var pack = new StarterPack(Config.GetStarterPackConfig(InAppPurchase.Start1), saveGame);
					if(pack.IsValid)
					{
						packs.Add(pack);
					}
				}

				if(!saveGame.HasPurchased(InAppPurchase.Start2))
				{
					var pack = new StarterPack(Config.GetStarterPackConfig(InAppPurchase.Start2), saveGame);
					if(pack.IsValid)
					{
						packs.Add(pack);
					}
				}

				if(!saveGame.HasPurchased(InAppPurchase.Start3))
				{
					var pack = new StarterPack(Config.GetStarterPackConfig(InAppPurchase.Start3), saveGame);
					if(pack.IsValid)
					{
						packs.Add(pack);
					}
				}
			}
			return packs;
		}

		protected bool inStartPeriod(SaveGame saveGame)
		{
			return saveGame.DaysPlayed < startPeriod;
		}

		public bool ShouldShowStarterPacks(SaveGame saveGame)
		{
			// During days 0 to 9 packs show until any starter pack is bought; afterwards purchases
			// no longer hide them here, and only the cycle window decides.
			if(inStartPeriod(saveGame))
			{
				return !saveGame.HasPurchasedStarterPack();
		    }
			
			// Maps later days into a 100-day cycle: DaysPlayed 123 gives (123-10)%100 = 13, inside
			// the 13 to 16 window, so it returns true; DaysPlayed 60 gives 50 and is shown; 61
			// gives 51 and is not.
			int day = (saveGame.DaysPlayed - startPeriod) % 100;

			if(day > 12 && day <= 16) // 13 - 16
			    return true;
			if(day > 29 && day <= 30) // 30
			    return true;
			if(day > 49 && day <= 50) // 50
			    return true;
			
			if(day > 75 && day <= 79) // 76 - 79
			    return true;
			if(day > 83 && day <= 84) // 84 - 84
			    return true;
			
			if(day > 97 && day <= 99) // 98 - 99
			    return true;

			return false; 
		}

		public StarterPack getStarterPack(InAppPurchase iap)
		{
			// Returns null when the pack is not in the list, e.g. because it was bought or never
			// offered.
			return StarterPacks.FirstOrDefault(p => p.PackConfig.InAppPurchase == iap);
		}

		public class InAppPurchaseResult
		{
			/// <summary>
			///	Tells you if the purchase went trough.
			/// </summary>
			public bool Success;
			
			/// <summary>
			///	The resources to gain (e.g. from starter packs) as result of the purchase.
			/// </summary>
			public ResourceBundle Resources;
			
			/// <summary>
			///	The items to gain (e.g. from starter packs) as result of the purchase.
			/// </summary>
			public List<Item> Items;
			
			/// <summary>
			///	The abilities to gain (e.g. from starter packs) as result of the purchase. 
			/// </summary>
			public List<AbilityAmount> AbilityPoints;

			public InAppPurchaseResult(bool success, ResourceBundle resources, List<Item> items, List<AbilityAmount> abilityPoints)
			{
				this.Success = success;
				// A null bundle becomes an empty one so Resources can be read without a null
				// check; Items and AbilityPoints stay as given and may be null.
				this.Resources = resources == null ? new ResourceBundle() : resources;
				this.Items = items;
				this.AbilityPoints = abilityPoints;
			}
		}

		/// <summary>
		///	Tries to buy an IAP.<br />
		/// If it succeeds then the reward is processed and the returned value.Success is true.<br />
		/// If it fails then a dialog will show and the returned value.Success is false.
		/// </summary>
		public async Task<InAppPurchaseResult> BuyIAP(InAppPurchase iap, CanvasLoadingScreen loadingScreen, SaveGameProvider saveGameProvider, CancellationToken ct)
		{
			// Starts as a failure with empty resources; the branches below overwrite Success and
			// the rewards.
			var result = new InAppPurchaseResult(success:false, resources:null, items:null, abilityPoints:null);

			PurchasingForUnity.Transaction purchaseTask = null;
			
			loadingScreen.Show();
			loadingScreen.SetText(Localize.Term("Purchasing.."), "", false);

			// Simulated purchase: waits 160 frames, then takes its outcome from
			// Config.FakeIAPSucceeds, with no store transaction.
			if(Config.FakeIAPEnabled)
			{
				for(int i = 0; i < 16*10; i++) // 10 s
				{
					await global::Awaiters.NextFrame;
					if(ct.IsCancellationRequested)
					{
						result.Success = false;
					}
					Debug.Log("Utils.Async.WaitForIAP() - real time: "+Time.realtimeSinceStartup);
				}
				result.Success = Config.FakeIAPSucceeds;
			}
			else
			{
				// Real store purchase by the product Id configured for this IAP, with a timeOut of
				// 120 passed through; Succeeded decides whether rewards are granted.
				purchaseTask = await Main.Instance.Purchasing.BuyProductAsync(ct, id:Config.InAppPurchases[iap].Id, timeOut:120);
				result.Success = purchaseTask.Succeeded;
			}

			if(result.Success)
			{
				// Rewards are added to the save and the purchase is recorded; Success is then
				// replaced by whether persisting and, when online, uploading worked.
				switch(iap)
				{
					case InAppPurchase.Gems00:
					case InAppPurchase.Gems01:
					case InAppPurchase.Gems02:
					case InAppPurchase.Gems03:
					case InAppPurchase.Gems04:
					case InAppPurchase.Gems05:
						saveGameProvider.SaveGame.AddResource(Resource.Gem, Config.InAppPurchases[iap].ValueInGems);
						saveGameProvider.SaveGame.AddPurchase(iap);
						result.Success = saveGameProvider.Persist();
						// Uploads only if the local save worked and the server API is not offline;
						// offline, a successful persist is enough.
						if(result.Success && !server.ServerAPI.OfflineMode)
						{
							result.Success = await saveGameProvider.Upload(ct, false, "Gems purchased");
						}
						result.Resources = new ResourceBundle(new ResourceAmount(Resource.Gem, Config.InAppPurchases[iap].ValueInGems));
						result.Items = null;
						break;
					case InAppPurchase.Start1:
					case InAppPurchase.Start2:
					case InAppPurchase.Start3:
						// Uses the pack rolled when the Shop was built, so the granted ability
						// split matches the pack's Abilities list.
						var starterPack = getStarterPack(iap);

						saveGameProvider.SaveGame.AddResources(starterPack.Resources);
						if(starterPack.AbilityPoints > 0)
						{
							foreach(var amount in starterPack.Abilities)
							{
								saveGameProvider.SaveGame.AddAbilityPoints(amount.Mechanic, amount.Amount);
							}
						}
						saveGameProvider.SaveGame.AddPurchase(iap);
						result.Success = saveGameProvider.Persist();
						if(result.Success && !server.ServerAPI.OfflineMode)
						{
							result.Success = await saveGameProvider.Upload(ct, false, "Starter pack purchased");
						}
						result.Resources = starterPack.Resources;
						result.Items = new List<Item>(); // nothing yet
						result.AbilityPoints = starterPack.Abilities;
						break;
					default:
						result.Success = false;
						// Any other IAP value is not handled here and throws instead of returning.
						throw new System.Exception("IAP return value unhandled for item '"+iap+"'!");
				}

				// Reached when the store billed the purchase but persisting or uploading failed;
				// the exception message includes the receipt and the player's unique id.
				if(!result.Success)
				{
					var receipt = purchaseTask.Product.receipt;
					throw new System.Exception("Purchase billed but it could not be handled by the game or sync to the server failed.\n"+
													"Please contact SUPPORT immediately (red button below), reference: '"+receipt+", playerUniqueId: "+Main.Instance.UserAnchorProvider.UserAnchor.UniqueId+"'!\n");
				}
				else
				{
					// The loading screen is hidden here only on full success; on the throw path
					// above it is not hidden.
					loadingScreen.Hide();
				}
			}
			else
			{
				string message = "Undefined Error";

				// A timeout takes precedence over any failure reason; reasons not listed keep
				// "Undefined Error".
				if(purchaseTask.TimedOut)
				{
					message = "Purchase timed out.";
				}
				else
				{
					switch(purchaseTask.FailureReason.Value)
					{
						case UnityEngine.Purchasing.PurchaseFailureReason.PurchasingUnavailable:
							message = "Purchasing system unavailable.";
							break;
						case UnityEngine.Purchasing.PurchaseFailureReason.ExistingPurchasePending:
							message = "Another purchase is still pending.";
							break;
						case UnityEngine.Purchasing.PurchaseFailureReason.ProductUnavailable:
							message = "The product is not available for purchase.";
							break;
						case UnityEngine.Purchasing.PurchaseFailureReason.SignatureInvalid:
							message = "Invalid signature.";
							break;
						case UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled:
							message = "Purchase cancelled.";
							break;
						case UnityEngine.Purchasing.PurchaseFailureReason.PaymentDeclined:
							message = "Payment declined.";
							break;
						case UnityEngine.Purchasing.PurchaseFailureReason.DuplicateTransaction:
							message = "Duplicate transaction.";
							break;
						case UnityEngine.Purchasing.PurchaseFailureReason.Unknown:
							message = "Unknown error.";
							break;
						default:
							// Do nothing.
							break;
					}
				}

				// Hides the loading screen before the alert and awaits the alert's task before
				// returning the failed result.
				loadingScreen.Hide();
				await DialogAlert.Spawn(ct, message);
			}

			return result;
		}

		public bool BuyPaint(Mechanic mechanic, SaveGameProvider saveGameProvider, bool upload=true)
		{
			var save = saveGameProvider.SaveGame;
			var config = Config.GetShopPaintConfig(mechanic);

			// The price is checked before removal, so a player without enough resources is charged
			// nothing and gets false.
			if(save.HasResource(config.Price))
			{
				save.RemoveResource(config.Price);

				// One Common paint item for the configured mechanic is created and added to the
				// inventory.
				var newItem = ItemFactory.Instance.CreateItem(config.Mechanic, ItemQuality.Common, 1, 1, 1, false, null);
				save.Inventory.AddNewItem(newItem);
	
				if(upload)
				{
					saveGameProvider.Upload("Paint purchased in the shop.");
				}
				return true;
			}
			else
			{
				Debug.LogWarning("BuyPaint() Not enough resources to buy the paint!");
				return false;
			}
		}

		/// <summary>
		/// Returns true if the purchase succeeds.
		///	Returns false if it fails (e.g. not enough gems).
		/// The costOverride can be used to set a special price.
		/// </summary>
		/// <param name="resourceAmount"></param>
		/// <param name="saveGameProvider"></param>
		/// <param name="costOverride"></param>
		/// <param name="upload"></param>
		/// <returns></returns>
		public bool BuyResourceForGems(ResourceAmount resourceAmount, SaveGameProvider saveGameProvider, int costOverride = -1, bool upload=true)
		{
			var saveGame = saveGameProvider.SaveGame;

			bool succeeded;

			// Normal buy
			if(costOverride < 0)
			{
				succeeded = saveGame.ExchangeResource(resourceAmount, Resource.Gem) >= 0;
			}
			// Custom cost
			else
			{
				// With an override, exactly costOverride gems are taken and the full
				// resourceAmount is added.
				if(saveGame.HasResource(Resource.Gem, costOverride))
				{
					saveGame.RemoveResource(Resource.Gem, costOverride);
					saveGame.AddResource(resourceAmount.Resource, resourceAmount.Amount);
					succeeded = true;
				}
				else
				{
					succeeded = false;
				}
			}
			
			// On failure nothing is persisted or uploaded.
			if(succeeded)
			{
				saveGameProvider.Persist();

				if(upload)
				{
					saveGameProvider.Upload(false, null, "Resource purchased in shop.");
				}
			}

			return succeeded;
		}

		/// <summary>
		/// Returns the list of abilities points consumed. Empty if no points could be given.
		/// Returns an empty list if the purchase has failed (e.g. too expensive).
		/// The costOverride can be used to set a special price.
		/// </summary>
		/// <param name="resourceAmount"></param>
		/// <param name="saveGameProvider"></param>
		/// <param name="costOverride"></param>
		/// <param name="upload"></param>
		/// <returns></returns>
		public List<AbilityAmount> BuyAbilityPoints(ResourceAmount resourceAmount, SaveGameProvider saveGameProvider, int costOverride = -1, bool upload=true)
		{
			var saveGame = saveGameProvider.SaveGame;

			// Points are split before any charge, so if no upgradeable ability exists the list is
			// empty and the player pays nothing.
			var abilityAmounts = ExpandAbilityPoints(saveGame, resourceAmount.Amount);
			if(abilityAmounts.Count > 0)
			{
				bool succeeded;

				// Normal buy
				if(costOverride < 0)
				{
					succeeded = saveGame.ExchangeResource(resourceAmount, Resource.Gem) >= 0;
				}
				// Custom cost
				else
				{
					if(saveGame.HasResource(Resource.Gem, costOverride))
					{
						saveGame.RemoveResource(Resource.Gem, costOverride);
						succeeded = true;
					}
					else
					{
						succeeded = false;
					}
				}

				if(succeeded)
				{
					foreach(var amount in abilityAmounts)
					{
						saveGame.AddAbilityPoints(amount.Mechanic, amount.Amount);
					}
					saveGameProvider.Persist();

					if(upload)
					{
						saveGameProvider.Upload(false, null, "Ability points purchased in shop.");
					}
				}
				else
				{
					// Failure is reported by clearing the list: an empty list means nothing was
					// bought.
					abilityAmounts.Clear();
				}
			}

			return abilityAmounts;
		}

		/// <summary>
		/// Returns the number of consumeables added. Zero if none added.
		/// </summary>
		/// <param name="mechanic"></param>
		/// <param name="saveGameProvider"></param>
		/// <param name="upload"></param>
		/// <returns></returns>
		public int BuyConsumeable(Mechanic mechanic, SaveGameProvider saveGameProvider, bool upload=true)
		{
			var config = Config.GetShopConsumeableConfig(mechanic);
			if(config == null)
			{
				return 0;
			}

			var save = saveGameProvider.SaveGame;

			// A RemoveResource result of zero or less is treated as a failed charge, and nothing
			// is added.
			int amountAdded = save.RemoveResource(config.Price);
			if(amountAdded <= 0)
			{
				return 0;
			}

			save.AddToConsumeable(mechanic, config.Amount);

			saveGameProvider.Persist();

			if(upload)
			{
				saveGameProvider.Upload(false, null, "Consumeable purchased in shop.");
			}

			// Returns the configured amount added, not the RemoveResource result.
			return config.Amount;
		}

		// This will take the given number of points and turn them into something sensible.
		public static List<AbilityAmount> ExpandAbilityPoints(SaveGame saveGame, int numOfPointsToSpread)
		{
			// 1 ability per 20 points.
			return ExpandAbilityPoints(saveGame: saveGame, numOfPointsToSpread: numOfPointsToSpread, numOfAbilities: Mathf.Max(1,  Mathf.FloorToInt(numOfPointsToSpread / 20f)));
		}

		// This will take the given number of points and split them between the given numOfAbilities.
		public static List<AbilityAmount> ExpandAbilityPoints(SaveGame saveGame, int numOfPointsToSpread, int numOfAbilities)
		{
			// A mechanic can appear more than once in the result, and zero or negative points give
			// an empty list.
			var result = new List<AbilityAmount>();

			var mechanics = Config.GetUpgradeableAbilityMechanics(saveGame);
			if(mechanics.Count > 0)
			{
				mechanics.Shuffle();
				// Takes at most numOfAbilities mechanics after shuffling; with the one-argument
				// overload that is max(1, floor(points/20)), so 50 points ask for 2 abilities and
				// 10 points for 1.
				mechanics = mechanics.Take(Mathf.Min(numOfAbilities, mechanics.Count)).ToList();

				int randomPoints;
				int i = 0;
				while(numOfPointsToSpread > 0)
				{
					// Each chunk is 15 to 29 points, since the int overload of Random.Range
					// excludes 30, capped by what is left; chunks go round-robin over the chosen
					// mechanics, so 50 points over 2 could become 17 to A, 17 to B, 16 to A.
					randomPoints = Mathf.Min(numOfPointsToSpread, Random.Range(15, 30));
					numOfPointsToSpread -= randomPoints;
					result.Add(new AbilityAmount(mechanics[i], randomPoints));

					i = ((i+1) % mechanics.Count);
				}
			}
			else
			{
				Debug.LogError("No ability found to add the points too!");
				result = new List<AbilityAmount>();
			}

			return result;
		}
	}
}
