/*
 * Tests a Shop that works on the Main object's save game, covering four areas: store purchases
 * with real money, purchases paid in gems, the starter pack offer rules, and restoring refreshing
 * shop data from JSON. The constructor starts the servers, creates Main, a ServerAPI object and an
 * inactive loading screen, runs one frame, and then loads a newly made player's anchor; every test
 * shares that player's single SaveGame through `save`. Persistence is checked by loading a second
 * SaveGame from Main's save file, and uploads by counting completions in Main's upload log.
 * StandInStore.PayForTests(true) lets store purchases go through; tests that turn it on turn it
 * off in a finally block, and Dispose turns it off again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Zenvelin.SBR2;
using Zenvelin.SBR2.server;

namespace Tests.Game
{
    /// <summary>Jobs Z5-Z7: the shop on the save game of the game's Main, an account on the servers' stand-in.</summary>
    public class ShopTests : GameTest
    {
        /// <summary>
        /// Every Shop buy call receives this provider, and the test then checks that call's effects
        /// on persistence and upload.
        /// </summary>
        readonly SaveGameProvider provider;
        readonly SaveGame save;
        /// <summary>
        /// Created inactive; Buy and the unpaid-purchase test assert that it shows while a store
        /// purchase runs and hides before any result or dialog appears.
        /// </summary>
        readonly CanvasLoadingScreen loadingScreen;

        public ShopTests()
        {
            StartServers();
            new GameObject("Main").AddComponent<Main>();
            new GameObject("Server") { tag = "server" }.AddComponent<ServerAPI>();
            loadingScreen = Make<CanvasLoadingScreen>("LoadingScreen", active: false);
            EngineLoop.Frame(0.02f);
            // `provider` and `save` are read only after the new player's anchor is loaded, so they
            // belong to that fresh account.
            Main.Instance.UserAnchorProvider.UserAnchor.FromString(NewPlayer("Rider"));
            provider = Main.Instance.SaveGameProvider;
            save = provider.SaveGame;
        }

        public override void Dispose()
        {
            // Payments are reset to declined before the loop is cleared, so a test that fails
            // mid-purchase leaves no paying store for the next test.
            StandInStore.PayForTests(false);
            EngineLoop.Clear();
            base.Dispose();
        }

        /// <summary>
        /// Both lists are null, and the Z7 test shows that a null item list becomes an empty one,
        /// so each new shop starts with no refreshing items.
        /// </summary>
        Shop NewShop() => new Shop(new RefreshingShopData(null, null), save);

        /// <summary>
        /// Reads the save file into a separate instance, so asserts on it check what was written to
        /// disk rather than the in-memory save.
        /// </summary>
        SaveGame Reloaded()
        {
            var reloaded = ScriptableObject.CreateInstance<SaveGame>();
            reloaded.Load(Main.SaveGameFileName);
            return reloaded;
        }

        /// <summary>
        /// Splitting on the marker gives one more piece than there are matches, so a log with two
        /// completions splits into three pieces and counts 2, while an empty log counts 0.
        /// </summary>
        int Uploads => Main.Instance.SaveGameUploadLog.ToString().Split("Upload complete.").Length - 1;

        /// <summary>
        /// Uploads finish over later frames, so tests wait for an exact count; a test that expects
        /// no upload checks the count directly instead.
        /// </summary>
        void RunUntilUploads(int count) => RunUntil(() => Uploads == count);

        int AbilityPointsTotal() => save.Abilities.Sum(a => a.Points);

        /// <summary>
        /// Runs one frame before starting the purchase, then requires the loading screen to appear
        /// at once and to be gone when the task completes; reading Result is non-blocking because
        /// the task has already completed.
        /// </summary>
        Shop.InAppPurchaseResult Buy(Shop shop, InAppPurchase iap)
        {
            EngineLoop.Frame(0.02f);
            var task = shop.BuyIAP(iap, loadingScreen, provider, CancellationToken.None);
            Assert.True(loadingScreen.gameObject.activeSelf);
            RunUntil(() => task.IsCompleted);
            Assert.False(loadingScreen.gameObject.activeSelf);
            return task.Result;
        }

        // Z5
        [Fact]
        public void PaidGemPurchaseIsGrantedPersistedAndUploaded()
        {
            // Only while this is on does the store accept the purchase; the finally block turns it
            // off even when an assert throws.
            StandInStore.PayForTests(true);
            try
            {
                var result = Buy(NewShop(), InAppPurchase.Gems02);
                Assert.True(result.Success);
                // The same 5000 gems must appear in the result, in the live save, and in the
                // reloaded file, with exactly one upload.
                Assert.Equal(5000, result.Resources.Amounts.Single(a => a.Resource == Resource.Gem).Amount);
                Assert.Equal(5000, save.GetResource(Resource.Gem));
                Assert.True(save.HasPurchased(InAppPurchase.Gems02));
                Assert.Equal(5000, Reloaded().GetResource(Resource.Gem));
                Assert.Equal(1, Uploads);
            }
            finally { StandInStore.PayForTests(false); }
        }

        [Fact]
        public void UnpaidPurchaseShowsTheReasonAndGrantsNothing()
        {
            // Payments are declined here because the constructor never turns them on.
            EngineLoop.Frame(0.02f);
            var task = NewShop().BuyIAP(InAppPurchase.Gems00, loadingScreen, provider, CancellationToken.None);
            Assert.True(loadingScreen.gameObject.activeSelf);
            RunUntil(() => UnityEngine.Object.FindObjectOfType<DialogAlert>() != null);
            var dialog = UnityEngine.Object.FindObjectOfType<DialogAlert>();
            Assert.False(loadingScreen.gameObject.activeSelf);
            Assert.Equal("Payment declined.", dialog.Message);
            // The purchase task stays pending for as long as the alert is open; only closing it
            // lets the task finish with Success false.
            Run(0.2f);
            Assert.False(task.IsCompleted);
            dialog.Close();
            RunUntil(() => task.IsCompleted);
            Assert.False(task.Result.Success);
            Assert.Equal(0, save.GetResource(Resource.Gem));
            Assert.Empty(save.Purchases);
            Assert.Equal(0, Uploads);
        }

        [Fact]
        public void PaidStarterPacksGrantTheirContentAndUploadUnlessOffline()
        {
            var shop = NewShop();
            StandInStore.PayForTests(true);
            try
            {
                // Counts the uploads expected so far; it grows only for packs bought while online.
                int n = 0;
                foreach (var iap in new[] { InAppPurchase.Start1, InAppPurchase.Start2, InAppPurchase.Start3 })
                {
                    var pack = shop.getStarterPack(iap);
                    // These are the balances before this pack, so each assert checks only what
                    // this pack added.
                    int coins = save.GetResource(Resource.Coin), shards = save.GetResource(Resource.Shard), points = AbilityPointsTotal();
                    // Only Start3 is bought offline, so the expected uploads run 1, 2, 2 across
                    // the three packs.
                    ServerAPI.OfflineMode = iap == InAppPurchase.Start3;
                    var result = Buy(shop, iap);
                    Assert.True(result.Success);
                    // The result must hand back the very object the pack held before the purchase,
                    // not a copy.
                    Assert.Same(pack.Abilities, result.AbilityPoints);
                    Assert.Equal(coins + pack.PackConfig.ResourcePacks[Resource.Coin], save.GetResource(Resource.Coin));
                    Assert.Equal(shards + pack.PackConfig.ResourcePacks[Resource.Shard], save.GetResource(Resource.Shard));
                    Assert.Equal(points + pack.AbilityPoints, AbilityPointsTotal());
                    // A pack's points go into the abilities, never into the CapabilityPoint
                    // resource.
                    Assert.Equal(0, save.GetResource(Resource.CapabilityPoint));
                    Assert.True(save.HasPurchased(iap));
                    Assert.Equal(save.GetResource(Resource.Coin), Reloaded().GetResource(Resource.Coin));
                    Assert.Equal(ServerAPI.OfflineMode ? n : ++n, Uploads);
                }
                // With all three packs bought, the shop offers no special deals.
                Assert.False(shop.HasSpecialDeals(save));
            }
            finally { StandInStore.PayForTests(false); }
        }

        [Fact]
        public void BuyPaintPaysAddsTheItemAndUploads()
        {
            var price = Config.GetShopPaintConfig(Mechanic.Boost).Price;
            // The save holds exactly the price, so a successful buy leaves the balance at 0.
            save.AddResource(price.Resource, price.Amount);
            var shop = NewShop();
            Assert.True(shop.BuyPaint(Mechanic.Boost, provider));
            Assert.Equal(0, save.GetResource(price.Resource));
            Assert.True(save.Inventory.HasMechanic(Mechanic.Boost));
            RunUntilUploads(1);

            // A second buy with an empty balance and the paint already owned fails, keeps a single
            // item and charges nothing.
            Assert.False(shop.BuyPaint(Mechanic.Boost, provider));
            Assert.Single(save.Inventory.Items);
            Assert.Equal(0, save.GetResource(price.Resource));
        }

        [Fact]
        public void BuyResourceForGemsPaysTheExchangeOrTheOverride()
        {
            var shop = NewShop();
            save.AddResource(Resource.Gem, 10000);
            Assert.True(shop.BuyResourceForGems(new ResourceAmount(Resource.Key, 5), provider));
            // The price is read back from the spent gems; for example, if 5 keys cost 300, the
            // balance falls to 9700 and price is 300.
            int price = 10000 - save.GetResource(Resource.Gem);
            Assert.Equal(5, save.GetResource(Resource.Key));
            Assert.Equal(5, Reloaded().GetResource(Resource.Key));
            RunUntilUploads(1);

            // Leaves exactly price - 1 gems (299 in that example), one short of the same buy.
            save.RemoveResource(Resource.Gem, save.GetResource(Resource.Gem) - (price - 1));
            Assert.False(shop.BuyResourceForGems(new ResourceAmount(Resource.Key, 5), provider));
            Assert.Equal(price - 1, save.GetResource(Resource.Gem));
            Assert.Equal(5, save.GetResource(Resource.Key));

            // An override replaces the cost, so 1000 coins take every remaining gem; with upload
            // false the change is still saved but not sent.
            Assert.True(shop.BuyResourceForGems(new ResourceAmount(Resource.Coin, 1000), provider, costOverride: price - 1, upload: false));
            Assert.Equal(0, save.GetResource(Resource.Gem));
            Assert.Equal(1000, save.GetResource(Resource.Coin));
            // At a balance of 0, even an override of 1 fails.
            Assert.False(shop.BuyResourceForGems(new ResourceAmount(Resource.Coin, 1000), provider, costOverride: 1, upload: false));
            Assert.Equal(1000, Reloaded().GetResource(Resource.Coin));
            Run(0.2f);
            // After 0.2 s the count is still 1, which shows the upload: false buy sent nothing.
            Assert.Equal(1, Uploads);
        }

        [Fact]
        public void BuyAbilityPointsSpreadsThePointsWhenPaid()
        {
            var shop = NewShop();
            save.AddResource(Resource.Gem, 100);
            // 100 gems minus an override of 60 leaves 40, and the 40 points are spread as the
            // returned list of amounts.
            var bought = shop.BuyAbilityPoints(new ResourceAmount(Resource.CapabilityPoint, 40), provider, costOverride: 60);
            Assert.Equal(40, bought.Sum(a => a.Amount));
            Assert.Equal(40, AbilityPointsTotal());
            Assert.Equal(40, save.GetResource(Resource.Gem));
            Assert.Equal(40, Reloaded().Abilities.Sum(a => a.Points));
            RunUntilUploads(1);

            // A failed buy returns an empty list: 60 is more than the 40 gems left, and 100000
            // points at the configured price is more than the balance.
            Assert.Empty(shop.BuyAbilityPoints(new ResourceAmount(Resource.CapabilityPoint, 40), provider, costOverride: 60));
            Assert.Empty(shop.BuyAbilityPoints(new ResourceAmount(Resource.CapabilityPoint, 100000), provider));
            Assert.Equal(40, AbilityPointsTotal());
            Assert.Equal(40, save.GetResource(Resource.Gem));

            save.AddResource(Resource.Gem, 10000);
            var paid = shop.BuyAbilityPoints(new ResourceAmount(Resource.CapabilityPoint, 20), provider, upload: false);
            Assert.Equal(60, AbilityPointsTotal());
            // Without an override the configured price applies; the balance falls below 10040, so
            // something was paid.
            Assert.True(save.GetResource(Resource.Gem) < 10040);
            Assert.Equal(20, paid.Sum(a => a.Amount));
        }

        [Fact]
        public void BuyConsumeableAddsTheAmountForItsPrice()
        {
            var shop = NewShop();
            var config = Config.GetShopConsumeableConfig(Mechanic.Boost);
            // A balance of twice the price minus one pays for one buy and leaves price - 1, too
            // little for a second.
            save.AddResource(Resource.Gem, config.Price.Amount * 2 - 1);
            int added = shop.BuyConsumeable(Mechanic.Boost, provider);
            Assert.True(added > 0);
            Assert.Equal(added, save.Consumeables.Single(c => c.Mechanic == Mechanic.Boost).Amount);
            Assert.Equal(config.Price.Amount - 1, save.GetResource(Resource.Gem));
            Assert.Equal(added, Reloaded().Consumeables.Single().Amount);
            RunUntilUploads(1);

            Assert.Equal(0, shop.BuyConsumeable(Mechanic.Boost, provider));
            // The Magnet buy also returns 0 and adds no second consumable entry.
            Assert.Equal(0, shop.BuyConsumeable(Mechanic.Magnet, provider));
            Assert.Equal(added, save.Consumeables.Single().Amount);
            Assert.Equal(config.Price.Amount - 1, save.GetResource(Resource.Gem));
        }

        // Z6
        [Fact]
        public void NewPlayersShopOffersTheThreeStarterPacks()
        {
            var shop = NewShop();
            // The packs come in the order Start1, Start2, Start3, and each keeps its config's
            // ability points.
            Assert.Equal(new[] { InAppPurchase.Start1, InAppPurchase.Start2, InAppPurchase.Start3 }, shop.StarterPacks.Select(p => p.PackConfig.InAppPurchase));
            Assert.All(shop.StarterPacks, p => Assert.Equal(p.PackConfig.AbilityPoints, p.AbilityPoints));
            Assert.True(shop.HasSpecialDeals(save));
        }

        /// <summary>
        /// Each row is days played, whether Start2 was bought, and whether packs show; for example,
        /// (23, true, true) expects the two unbought packs, and (9, true, false) expects none and
        /// no deals.
        /// </summary>
        [Theory]
        [InlineData(9, false, true)] [InlineData(9, true, false)] [InlineData(10, false, false)] [InlineData(22, false, false)]
        [InlineData(23, true, true)] [InlineData(27, false, false)] [InlineData(40, false, true)] [InlineData(60, false, true)]
        [InlineData(89, false, true)] [InlineData(94, false, true)] [InlineData(109, false, true)] [InlineData(110, false, false)] [InlineData(123, false, true)]
        public void StarterPacksShowInTheFirstDaysAndOnTheCyclesDays(int daysPlayed, bool bought, bool shown)
        {
            save.DaysPlayed = daysPlayed;
            if (bought) save.AddPurchase(InAppPurchase.Start2);
            var shop = NewShop();
            Assert.Equal(shown, shop.ShouldShowStarterPacks(save));
            // Shown packs number 3, or 2 when Start2 is owned; hidden packs number 0.
            Assert.Equal(shown ? (bought ? 2 : 3) : 0, shop.StarterPacks.Count);
            Assert.Equal(shown, shop.HasSpecialDeals(save));
        }

        [Fact]
        public void PurchasedPacksAreRemovedAndDealsEndWithTheDays()
        {
            var shop = NewShop();
            save.AddPurchase(InAppPurchase.Start2);
            // Removal keeps the remaining packs in their order.
            shop.RemovePurchasedStarterPacks(save);
            Assert.Equal(new[] { InAppPurchase.Start1, InAppPurchase.Start3 }, shop.StarterPacks.Select(p => p.PackConfig.InAppPurchase));
            save.DaysPlayed = 20;
            Assert.False(shop.HasSpecialDeals(save));
            save.DaysPlayed = 23;
            Assert.True(shop.HasSpecialDeals(save));
            save.AddPurchase(InAppPurchase.Start1);
            save.AddPurchase(InAppPurchase.Start3);
            shop.RemovePurchasedStarterPacks(save);
            Assert.Empty(shop.StarterPacks);
            // Once every pack is bought, day 23 brings no deals either.
            Assert.False(shop.HasSpecialDeals(save));
        }

        [Fact]
        public void AbilityPointsSpreadInChunksOverUpgradeableAbilities()
        {
            // The checks run 20 times, so they must hold for every split returned, not just one.
            for (int i = 0; i < 20; i++)
            {
                var amounts = Shop.ExpandAbilityPoints(save, 100);
                Assert.Equal(100, amounts.Sum(a => a.Amount));
                // Every chunk except the last is 15 to 29 points; the last takes the remainder of
                // 1 to 29, and at most five abilities receive points.
                Assert.All(amounts.SkipLast(1), a => Assert.InRange(a.Amount, 15, 29));
                Assert.InRange(amounts.Last().Amount, 1, 29);
                Assert.InRange(amounts.Select(a => a.Mechanic).Distinct().Count(), 1, 5);
            }
            var upgradeable = Config.GetUpgradeableAbilityMechanics(save);
            save.AddAbilityPoints(upgradeable[0], 1000);
            // An ability given 1000 points receives nothing, and no error is logged for it.
            Assert.DoesNotContain(Shop.ExpandAbilityPoints(save, 300, 20), a => a.Mechanic == upgradeable[0]);
            Assert.Empty(Errors);

            foreach (var mechanic in upgradeable.Skip(1)) save.AddAbilityPoints(mechanic, 1000);
            // With every upgradeable ability given 1000 points, nothing is returned, an error is
            // logged, and a new shop lists no starter packs.
            Assert.Empty(Shop.ExpandAbilityPoints(save, 50));
            Assert.Contains("No ability found to add the points too!", Errors);
            Assert.Empty(NewShop().StarterPacks);
        }

        // Z7
        [Fact]
        public void RefreshingShopDataKeepsItemsAndMapPacks()
        {
            var item = ItemFactory.Instance.CreateItem(Mechanic.Magnet, ItemQuality.Epic, 4, 2, 1, true, "gl_r1");
            var price = new ResourceAmount(Resource.Gem, 1500);
            var pack = new RefreshingShopMapPack(Config.RefreshingShopMapPackConfigs[1], new ResourceAmount(Resource.Coin, 9000));
            var data = new RefreshingShopData(new List<RefreshingShopItem> { new RefreshingShopItem(item, price) }, new List<RefreshingShopMapPack> { pack });

            // The data goes through a JSON round trip before the shop reads it, so the asserts
            // check what survives serialization.
            var restored = JsonUtility.FromJson<RefreshingShopData>(JsonUtility.ToJson(data));
            var shop = new Shop(restored, save).RefreshingShop;
            var shopItem = shop.Items.Single();
            Assert.Equal((Mechanic.Magnet, ItemQuality.Epic, 4, 2), (shopItem.Item.Mechanic, shopItem.Item.Quality, shopItem.Item.Level, shopItem.Item.Upgrades));
            // The item's id survives the round trip and can be read through its serializable data.
            Assert.Equal("gl_r1", shopItem.GetSerializableData().Item.ItemId);
            Assert.Equal((Resource.Gem, 1500), (shopItem.Price.Resource, shopItem.Price.Amount));
            var shopPack = shop.MapPacks.Single();
            // Config entry 1 has difficulty 1 and region 4, and the pack keeps its price of 9000.
            Assert.Equal((1, 4, 9000), (shopPack.MapPackConfig.Difficulty, shopPack.MapPackConfig.Region, shopPack.Price.Amount));

            // Clear sets both lists to null.
            data.Clear();
            Assert.Null(data.Items);
            Assert.Null(data.MapPacks);
            // A null item list becomes empty, and an empty map pack list stays empty.
            var empty = new RefreshingShopData(null, new List<RefreshingShopMapPack>());
            Assert.Empty(empty.Items);
            Assert.Empty(empty.MapPacks);
        }
    }
}
