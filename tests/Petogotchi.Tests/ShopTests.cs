/*
 * Drives the shop, the unlock pop-up, the fitting room, the inventory and the fridge with player
 * commands, and reads the results from stats, equipment and the text each command prints. Console
 * output goes to a StringWriter for the whole test, and Run returns only what its own commands
 * added. Every test shares one folder, and Restart starts the game again in it so that the saved
 * state can be checked. The constructor closes the tutorial offer of the first start, so each test
 * begins in the first room with the starting coins.
 */
using System;
using System.IO;
using Petogotchi.Example;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;
using UnityEngine;
using Xunit;

using static Petogotchi.Tests.SceneTests;

namespace Petogotchi.Tests
{
	/// <summary>The shop, the unlock pop-up, the fitting room, the inventory and the fridge, driven as the player's input.</summary>
	public class ShopTests : IDisposable
	{
		readonly string folder = Directory.CreateTempSubdirectory().FullName;
		readonly TextWriter console = Console.Out;
		readonly StringWriter log = new StringWriter();
		Player player;

		public ShopTests()
		{
			EntitySystem.Clear();
			// The output is redirected before the first start so that startup texts are captured
			// too, though Run only returns what comes after.
			Console.SetOut(log);
			Restart();
			// The pop-up closed here is the tutorial offer of a first install in the new folder.
			Run("press PopUpContainer(Clone)/ButtonClose");
		}

		public void Dispose()
		{
			Console.SetOut(console);
		}

		void Restart()
		{
			// The same folder is reused, so a restart loads whatever the earlier steps saved.
			player = Started(folder);
		}

		/// <summary>Runs the commands and returns what they printed.</summary>
		string Run(params string[] commands)
		{
			// The builder's length marks where this call's output begins, so earlier output is
			// left out of the returned text.
			int start = log.GetStringBuilder().Length;
			foreach (string c in commands)
				player.Execute(c);
			// There is a single wait after the whole batch, so commands inside one call run back
			// to back.
			player.Wait(0.1f);
			return log.ToString().Substring(start);
		}

		/// <summary>
		/// The path must exist; FindEntity is followed straight by Get, so an unknown path does not
		/// give a default.
		/// </summary>
		static int Stat(string path) => EntitySystem.FindEntity(path).Get<IStat>().Value;

		static string Equiped(string slot) => EntitySystem.FindEntity("Stats/Equipment/" + slot).Get<IDescription>().Text;

		static bool Shown(string path) => GameObject.Find(path) != null;

		[Fact]
		public void BuyingTakesTheCoinsAndFillsTheRoomWithoutCoinsTheDialogLeadsToTheCoinStore()
		{
			// IncreaseRoom moves to the kitchen room, and the first two taps pick a section and
			// then the food list.
			string shown = Run("press IncreaseRoom", "press LaunchShopScroller", "tap StoreScroller 4", "tap StoreScroller 0");
			Assert.Contains("ShopScrollItem(Clone)/TitleText: Apple", shown);
			Assert.Contains("LevelItem(Clone)/LevelText: 2", shown);
			shown = Run("tap StoreScroller 0");
			// From the 600 starting coins, one apple costs 10, leaving 590, and the apple count
			// rises to 4.
			Assert.Equal(new[] { 590, 4 }, new[] { Stat("Stats/Attributes/Coins"), Stat("Stats/Inventory/Kitchen/Food/Apple") });
			Assert.Equal("Apple", Equiped("Kitchen/Food"));
			Assert.Contains("Scenario/ObjectNameText: Apple", shown);

			// Coins are set to 5, below the apple's 10, to reach the not-enough-coins dialog.
			EntitySystem.FindEntity("Stats/Attributes/Coins").Get<IStat>().Value = 5;
			Assert.Contains("You do not have enough coins.", Run("tap StoreScroller 0"));
			Assert.Equal(new[] { 5, 4 }, new[] { Stat("Stats/Attributes/Coins"), Stat("Stats/Inventory/Kitchen/Food/Apple") });
			Run("press DialogContentTypeA(Clone)/ButtonYes");
			// Yes in that dialog opens the coin store.
			Assert.True(Shown("GUI/VirtualGoodsScroller"));
		}

		[Fact]
		public void ALockedItemShowsLevelAndPriceAndUnlocksForCoinsBackReturnsOneLevel()
		{
			// Locked items show the level they need and a price to unlock them early.
			string shown = Run("press LaunchShopScroller", "tap StoreScroller 3", "tap StoreScroller 1");
			Assert.Contains("PopUpContentTypeA(Clone)/LevelText: 2", shown);
			Assert.Contains("PopUpContentTypeA(Clone)/PriceText: 160", shown);
			shown = Run("press PopUpContentTypeA(Clone)/ButtonTry");
			// Unlocking Palette2 for 160 leaves 600 - 160 = 440 coins and sets its unlocked stat
			// to 1.
			Assert.Equal(new[] { 440, 1 }, new[] { Stat("Stats/Attributes/Coins"), Stat("Stats/Unlocked/Colors/Palette2") });
			Assert.Contains("ShopScrollItem(Clone)/TitleText: Cold palette", shown);

			// Back to the top, then the locked Stars cost more than the coins left.
			Assert.Contains("ShopScrollHeader(Clone)/TitleText: Special", Run("press BackSectionShopScroller"));
			// The locked Stars item costs more than the 440 left, so the unlock is refused and no
			// unlocked entity is created.
			shown = Run("tap StoreScroller 0", "tap StoreScroller 1", "press PopUpContentTypeA(Clone)/ButtonTry");
			Assert.Contains("You do not have enough coins.", shown);
			Assert.Equal(440, Stat("Stats/Attributes/Coins"));
			Assert.Null(EntitySystem.FindEntity("Stats/Unlocked/Special/StarsEffect"));
		}

		[Fact]
		public void TheFittingRoomTriesRecoloursAndBuysWhatThePetWearsAfterARestart()
		{
			Run("press LaunchShopScroller", "tap StoreScroller 2", "tap StoreScroller 0", "tap StoreScroller 0", "tap StoreScroller 1");
			// TryNextObject moves the fitting room to the next item, shown by its price changing
			// to 150.
			Assert.Contains("ButtonBuy/PriceText: 150", Run("press TryNextObject"));
			Assert.Contains("ButtonBuy/PriceText: 100", Run("press CloseFittingRoom", "press LaunchShopScroller", "tap StoreScroller 2",
				"tap StoreScroller 0", "tap StoreScroller 0", "tap StoreScroller 1"));
			// Trying items on costs nothing; the coins are still 600.
			Assert.Equal(600, Stat("Stats/Attributes/Coins"));
			Assert.Contains("ButtonBuy/PriceText: 150", Run("press TryPreviousObject"));
			Run("slide Intensity slider1 0.5", "slide Intensity slider2 0.25", "slide Intensity slider3 0.75",
				"press LaunchPaletteScroller", "tap PalettesScroller 0", "press BuyFittedObject");
			Assert.Equal(450, Stat("Stats/Attributes/Coins"));
			Assert.False(Shown("GUI/FittingRoom"));

			Restart();
			IColoredPattern worn = EntitySystem.FindEntity("Stats/Equipment/Closet/Clothes").Get<IColoredPattern>();
			Assert.Equal(new[] { "TShirt1", "TShirt1Sleeves", "TShirt1Collar" }, new[] { worn.BasePartSprite, worn.SecondaryPartSprite, worn.TertiaryPartSprite });
			// After the restart the saved colour is expected to be black in both the equipment
			// data and the sprite.
			Assert.Equal(new byte[] { 0, 0, 0 }, worn.BaseColor);
			tk2dSprite clothes = GameObject.Find("ClothesSprite").GetComponent<tk2dSprite>();
			Assert.Equal(clothes.GetSpriteIdByName("TShirt1"), clothes.spriteId);
			Assert.Equal(new Color(0, 0, 0, 1), clothes.color);
			// The worn T-shirt is expected in the inventory after the restart.
			Assert.Contains("T-shirt", Run("press LaunchInventoryScroller", "tap InventoryScroller 0", "tap InventoryScroller 0", "tap InventoryScroller 0"));
		}

		[Fact]
		public void TheInventoryEquipsAndUnequipsRoomDecorBackAtTheTopCloses()
		{
			// Level 2 is set first so that Wall1 can be bought without unlocking it; it costs 200,
			// leaving 400.
			EntitySystem.FindEntity("Stats/Attributes/Level").Get<IStat>().Value = 2;
			Run("press LaunchShopScroller", "tap StoreScroller 4", "tap StoreScroller 1", "tap StoreScroller 0", "press BuyFittedObject");
			Assert.Equal(new[] { 400, 1 }, new[] { Stat("Stats/Attributes/Coins"), Stat("Stats/Inventory/PlayRoom/Wall/Wall1") });
			tk2dSprite wall = GameObject.Find("Scenario/PlayRoom/WallSprite").GetComponent<tk2dSprite>();

			Run("press LaunchInventoryScroller", "tap InventoryScroller 3", "tap InventoryScroller 1", "tap InventoryScroller 0");
			Assert.Equal("Wall0", Equiped("PlayRoom/Wall"));
			Assert.Equal(wall.GetSpriteIdByName("ScenarioSprites/Wall/Wall0"), wall.spriteId);
			// Tapping the row of the wall that is already worn takes it off again, so the test
			// expects Wall1 and then Wall0 back.
			Run("tap InventoryScroller 1");
			Assert.Equal("Wall1", Equiped("PlayRoom/Wall"));
			Assert.Equal(wall.GetSpriteIdByName("ScenarioSprites/Wall/Wall1"), wall.spriteId);
			Run("tap InventoryScroller 1");
			Assert.Equal("Wall0", Equiped("PlayRoom/Wall"));

			// Each back press goes up one level: from the walls to the section header, then to the
			// top list titled INVENTORY.
			Assert.Contains("InventoryScrollHeader(Clone)/TitleText: Wall", Run("press BackSectionInventoryScroller"));
			Assert.Contains("INVENTORY", Run("press BackSectionInventoryScroller"));
			Run("key Escape");
			Assert.False(Shown("GUI/InventoryScroller"));

			// An effect slot once cleared loads as no effect, and the rest still loads.
			EquipmentManager equipment = GameObject.Find("Pet").GetComponent<EquipmentManager>();
			// Saving an effect and loading it back puts one child under Effects.
			equipment.SaveEquipment(EntitySystem.FindEntity("Items/Special/SaiyanEffect"));
			equipment.LoadEquipment();
			Run("wait 0.1");
			Assert.Equal(1, GameObject.Find("Effects").transform.childCount);
			// Saving null with a slot path clears that slot, and loading it afterwards leaves no
			// effect.
			equipment.SaveEquipment(null, "Stats/Equipment/Special");
			equipment.LoadEquipment();
			Run("wait 0.1");
			Assert.Equal(0, GameObject.Find("Effects").transform.childCount);
		}

		[Fact]
		public void TheFridgeMakesAnOwnedFoodOrPotionTheRoomsItem()
		{
			// Two IncreaseRoom presses move two rooms along, and the food bought there becomes the
			// kitchen's item.
			Run("press IncreaseRoom", "press IncreaseRoom", "press LaunchShopScroller", "tap StoreScroller 4", "tap StoreScroller 0",
				"tap StoreScroller 0", "press CloseShopScroller");
			Run("press DecreaseRoom", "press LaunchShopScroller", "tap StoreScroller 4", "tap StoreScroller 0", "tap StoreScroller 0",
				"press CloseShopScroller", "press IncreaseRoom");
			Assert.Equal("Apple", Equiped("Kitchen/Food"));
			// The potion slot is cleared so that it can only be filled through the fridge.
			EntitySystem.FindEntity("Stats/Equipment/Bathroom/Potions").Get<IDescription>().Text = string.Empty;

			// Picking a potion in the fridge is expected to equip Potion1 in the bathroom slot.
			string shown = Run("press LaunchKitchenScroller", "tap KitchenScroller 1", "tap KitchenScroller 0");
			Assert.Equal("Potion1", Equiped("Bathroom/Potions"));
			Assert.Contains("Scenario/ObjectNameText: Green potion", shown);
			Assert.Contains("FRIDGE", Run("press BackSectionKitchenScroller"));
			Run("key Escape");
			Assert.False(Shown("GUI/KitchenScroller"));
		}

		[Fact]
		public void HelpPopUpsTellOfTheRoomAndOfCoins()
		{
			// The help texts are read from the printed output rather than from scene objects.
			Assert.Contains("DescriptionText: Throw the ball to play with your pet.", Run("press GetRoomInformation"));
			Run("press PopUpContainer(Clone)/ButtonClose", "press LaunchVirtualGoodsPopUp");
			Assert.Contains("DescriptionText: Buy coins to get more items for your pet.", Run("press GetCoinsInformation"));
		}
	}
}
