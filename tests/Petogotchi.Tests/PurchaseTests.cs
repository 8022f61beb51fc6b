/*
 * Checks in-app purchases against the game's billing store: coin packs, the coins multiplier,
 * premium fitting-room items, purchasable items, and the ad and event lines. Each test builds one
 * player in a fresh folder, then sends Console output to a StringWriter so that the store's and
 * analytics' printed lines can be asserted. BillingStore.PayNextPurchases chooses whether the next
 * purchases succeed. It is set to unpaid before each start and again on dispose, so that a paid
 * setting never carries into another test.
 */
using System;
using System.IO;
using System.Reflection;
using Petogotchi.Example;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;
using UnityEngine;
using Xunit;

using static Petogotchi.Tests.SceneTests;

namespace Petogotchi.Tests
{
	public class PurchaseTests : IDisposable
	{
		/// <summary>
		/// The original console writer is kept so that Dispose can restore it.
		/// </summary>
		readonly TextWriter console = Console.Out;
		readonly StringWriter log = new StringWriter();
		readonly string folder = Directory.CreateTempSubdirectory().FullName;
		readonly Player player;

		public PurchaseTests()
		{
			EntitySystem.Clear();
			// Earlier players' PurchasesHandlers stay subscribed to the one PurchaseManager.
			typeof(PurchaseManager).GetField("purchaseEventHandler", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(PurchaseManager.Instance, null);
			BillingStore.PayNextPurchases(false);
			player = Started(folder);
			// The output is redirected only after the start, so the log holds just what the test's
			// own commands print.
			Console.SetOut(log);
		}

		public void Dispose()
		{
			Console.SetOut(console);
			// Resetting to unpaid keeps a paid setting from leaking into the next test's
			// constructor or start.
			BillingStore.PayNextPurchases(false);
		}

		static int Coins { get { return TalvovikManager.Instance.attributes["Coins"].Value; } }

		void Run(params string[] lines)
		{
			foreach (string line in lines)
			{
				player.Execute(line);
				// Each command gets 0.2 seconds so that store callbacks and pop-ups finish before
				// the next line or assertion.
				player.Wait(0.2f);
			}
		}

		[Fact]
		public void CoinStoreRowsShowStorePricesAndOnlyAPaidPackGrantsItsCoinsAndSaves()
		{
			int coins = Coins;
			Run("press LaunchVirtualGoodsPopUp", "tap VirtualGoodsScroller 1 ButtonTry");
			// The price texts come from the store's prices and reach the log, so they are checked
			// there and not on scene objects.
			Assert.Contains("CoinsScrollItem(Clone)/PriceText: 0.99$", log.ToString());
			Assert.Contains("CoinsScrollItem(Clone)/PriceText: 49.99$", log.ToString());
			// Unpaid, row 1 (tier01v1) is expected to end cancelled and leave the coins unchanged.
			Assert.Contains("Event business.store.item.cancelled:productid=tier01v1", log.ToString());
			Assert.Equal(coins, Coins);

			BillingStore.PayNextPurchases(true);
			Run("press LaunchVirtualGoodsPopUp", "tap VirtualGoodsScroller 1 ButtonTry");
			Assert.Equal(coins + 10000, Coins);
			Assert.Contains("Event business.store.item.successful:productid=tier01v1", log.ToString());
			// The new total is expected in the save string, which shows that a paid pack also
			// saves.
			Assert.Contains((coins + 10000).ToString(), PlayerPrefs.GetString(TalvovikManager.SAVE_KEY));
		}

		[Fact]
		public void APaidCoinsX2FromItsDialogDoublesLaterCoinRewards()
		{
			BillingStore.PayNextPurchases(true);
			// Row 0 opens a dialog first, and its ButtonTry is what starts the 1.99$ purchase.
			Run("press LaunchVirtualGoodsPopUp", "tap VirtualGoodsScroller 0 ButtonTry", "press PopUpContainer(Clone)/DialogContentTypeC(Clone)/ButtonTry");
			Assert.Contains("TextYes: 1.99$", log.ToString());
			Assert.Equal(2, TalvovikManager.Instance.attributes["CoinsRewardMultiplier"].Value);
			int coins = Coins;
			GameObject.Find("Pet").GetComponent<PetogotchiAttributesManager>().GiveExtraCoins(10);
			Assert.Equal(coins + 10, Coins);
		}

		[Fact]
		public void APremiumItemInTheFittingRoomIsParkedThenWornOnlyWhenPaid()
		{
			IEntity pending = EntitySystem.FindEntity("Stats/Attributes/PendingPurchases");
			string[] buyCrown = { "press LaunchShopScroller", "tap StoreScroller 2", "tap StoreScroller 1", "tap StoreScroller 1", "press BuyFittedObject" };
			Run(buyCrown[0], buyCrown[1], buyCrown[2], buyCrown[3]);
			// The command runs without a wait so the crown can be seen parked in PendingPurchases
			// while the store has not yet answered.
			player.Execute(buyCrown[4]);
			Assert.Equal("crown1", pending.GetChild(0).Name);
			player.Wait(0.2f);
			// Unpaid, the pending entry is dropped and Hats keeps its single starting child.
			Assert.Equal(0, pending.childCount);
			Assert.Equal(1, EntitySystem.FindEntity("Stats/Inventory/Closet/Hats").childCount);

			BillingStore.PayNextPurchases(true);
			Run(buyCrown);
			Assert.Equal(0, pending.childCount);
			// Paid, the crown becomes the second child of Hats and the worn hat at once.
			Assert.StartsWith("Crown1", EntitySystem.FindEntity("Stats/Inventory/Closet/Hats").GetChild(1).Name);
			Assert.StartsWith("Crown1", EntitySystem.FindEntity("Stats/Equipment/Closet/Hats").Get<IDescription>().Text);

			// After a restart the paid crown is listed, worn, and equipped again after another hat.
			player.Quit();
			// Started in the same folder reloads the save, so the crown must come back from
			// storage.
			Player restarted = Started(folder);
			foreach (string line in new[] { "press LaunchInventoryScroller", "tap InventoryScroller 0", "tap InventoryScroller 1" })
				restarted.Execute(line);
			IEntity worn = EntitySystem.FindEntity("Stats/Equipment/Closet/Hats");
			string crown = worn.Get<IDescription>().Text;
			UIScrollList hats = GameObject.Find("InventoryScroller").GetComponent<UIScrollList>();
			// Row data names the items, the starting Hats0 first and then the saved crown.
			Assert.Equal(new object[] { "Hats0", crown }, new[] { hats.GetItem(0).Data, hats.GetItem(1).Data });
			restarted.Execute("tap InventoryScroller 0");
			Assert.Equal("Hats0", worn.Get<IDescription>().Text);
			restarted.Execute("tap InventoryScroller 1");
			Assert.Equal(crown, worn.Get<IDescription>().Text);
		}

		[Fact]
		public void APaidPurchaseableItemAppliesItsRewardAndShowsTheReceivedPopUp()
		{
			BillingStore.PayNextPurchases(true);
			// IncreaseRoom moves to the next room before the shop opens, so the shop row indices
			// refer to that room's sections.
			Run("press IncreaseRoom", "press LaunchShopScroller", "tap StoreScroller 4", "tap StoreScroller 0", "tap StoreScroller 2");
			Assert.Equal(1, EntitySystem.FindEntity("Stats/Inventory/Kitchen/Food/GoldenApple").Get<IStat>().Value);
			Assert.Contains("PopUpContentTypeA(Clone)/TitleText: Golden apple", log.ToString());
			// A selected event for goldenapple is logged along with the received pop-up.
			Assert.Contains("Event business.store.item.selected:productid=goldenapple", log.ToString());
		}

		[Fact]
		public void AdsShowWhereTheGameAsksAndMoreGamesOpens()
		{
			// Ads are only checked through the lines logged when they show; opening the games menu
			// is expected to log the minigames scene event.
			Run("press LaunchMoreGames", "press LaunchGamesMenu");
			Assert.Contains("[ads] Chartboost more apps shown", log.ToString());
			Assert.Contains("[ads] Chartboost interstitial shown at LoadingMiniGamesList", log.ToString());
			Assert.Contains("Event game.scene:name=minigames", log.ToString());
		}
	}
}
