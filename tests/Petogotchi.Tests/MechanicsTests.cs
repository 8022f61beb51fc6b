/*
 * Tests GameMechanics buying, coloured copies, unlocking and consuming against the game's own JSON
 * item, store and purchaseable data. Each test clears the entity store, loads those files through
 * a LoaderSystem and adds Coins 1000 and Level 1 under Stats/Attributes. It also makes a fresh
 * GameMechanics component, so every test starts from the same coins and inventory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;
using UnityEngine;
using Xunit;

namespace Petogotchi.Tests
{
	public class MechanicsTests
	{
		readonly GameMechanics gm;
		readonly IStat coins;

		public MechanicsTests()
		{
			EntitySystem.Clear();
			string dir = AppContext.BaseDirectory;
			// Walks up from the test binary folder to the one holding 001_part; if no folder has
			// it, GetDirectoryName ends at null and Path.Combine throws.
			while (!Directory.Exists(Path.Combine(dir, "001_part")))
				dir = Path.GetDirectoryName(dir);
			// Each descriptor is split at the colon into an interface name and the class the
			// loader makes for components of that interface.
			LoaderSystem loader = new LoaderSystem(Array.ConvertAll(new[] { "IStat:BaseStat", "IRequirement:BaseRequirement", "IReward:BaseReward",
				"IConsumable:BaseConsumable", "IDescription:Description", "IPattern:Pattern", "IColoredPattern:ColoredPattern", "IPurchaseable:Purchaseable" },
				d => new ComponentDescriptor { interfaceName = d.Split(':')[0], implementationName = d.Split(':')[1] }));
			foreach (string file in new[] { "Items", "Store", "PurchaseableItems" })
				loader.LoadMultipleEntity((IDictionary<string, object>[])JsonFx.Json.JsonReader.Deserialize(File.ReadAllText(Path.Combine(dir, "001_part/Resources/Data", file + ".json"))), null);
			IEntity attributes = EntitySystem.CreateEntity("Attributes");
			attributes.Parent = EntitySystem.FindEntity("Stats");
			coins = Stat(attributes, "Coins", 1000);
			Stat(attributes, "Level", 1);
			gm = new GameObject("GameMechanics").AddComponent<GameMechanics>();
		}

		static IStat Stat(IEntity parent, string name, int value)
		{
			IEntity e = EntitySystem.CreateEntity(name);
			e.Parent = parent;
			return e.Add<IStat>(new BaseStat(value));
		}

		static IEntity Find(string path)
		{
			return EntitySystem.FindEntity(path);
		}

		[Fact]
		public void BuyingPaysAndCountsTheItemOnlyWithEnoughCoins()
		{
			IEntity store = Find("Store/Kitchen/Food/Apple");
			IEntity item = Find("Items/Kitchen/Food/Apple");
			Assert.True(gm.doBuy(store, item));
			Assert.True(gm.doBuy(store, item));
			// Two buys took 20 coins from 1000, so the apple costs 10 each time.
			Assert.Equal(980, coins.Value);
			Assert.Equal(2, Find("Stats/Inventory/Kitchen/Food/Apple").Get<IStat>().Value);

			coins.Value = 5;
			// With 5 coins the purchase fails, and neither the coins nor the inventory count
			// change.
			Assert.False(gm.doBuy(store, item));
			Assert.Equal(5, coins.Value);
			Assert.Equal(2, Find("Stats/Inventory/Kitchen/Food/Apple").Get<IStat>().Value);
		}

		[Fact]
		public void ColouredCopyIsBoughtAndEquippedWithItsSpritesAndColours()
		{
			byte[] red = { 255, 0, 0 }, green = { 0, 255, 0 }, blue = { 0, 0, 255 };
			IEntity clone = gm.createColoredPattern(Find("Items/Closet/Hats/Cap1"), red, green, blue);
			// The copy gets a new name made of the original's name and a dash, and the path from
			// getEntityPath finds it.
			Assert.StartsWith("Cap1-", clone.Name);
			Assert.Same(clone, Find(gm.getEntityPath(clone)));
			Assert.True(gm.doBuy(Find("Store/Closet/Hats/Cap1"), clone));
			// The inventory entry sits at the clone's path moved under Stats/Inventory.
			Assert.Equal(1, Find(gm.clonePathTo(clone, "Stats/Inventory")).Get<IStat>().Value);

			IEntity slot = Find("Stats/Equipment/Closet/Hats");
			gm.CopyColoredPattern(clone, slot);
			IColoredPattern worn = slot.Get<IColoredPattern>();
			Assert.Equal("Cap1", worn.BasePartSprite);
			Assert.Equal("HatSprite", worn.BasePartObject);
			Assert.Equal(new[] { red, green, blue }, new[] { worn.BaseColor, worn.SecondaryColor, worn.TertiaryColor });

			IEntity glasses = gm.createColoredPattern(Find("Items/Closet/CentralAccessories/Glasses1"), red, green, blue);
			Assert.Equal("Glasses1", glasses.Name);
			// For Glasses1 the copy keeps the bare name, and its base colour is 220, 40, 40 rather
			// than the red passed in.
			Assert.Equal(new byte[] { 220, 40, 40 }, glasses.Get<IColoredPattern>().BaseColor);
		}

		[Fact]
		public void UnlockPaysTheMultipliedPriceAndLiftsTheLevelRequirement()
		{
			IEntity wig = Find("Store/Closet/Wigs/Wig1");
			Assert.Single(gm.getRequirements(wig));
			// One coin short of 250 times the multiplier: the unlock fails and the level
			// requirement stays.
			coins.Value = 250 * gm.unlockLevelCostMultiplier - 1;
			Assert.False(gm.doUnlock(wig));
			Assert.Single(gm.getRequirements(wig));

			coins.Value = 250 * gm.unlockLevelCostMultiplier;
			Assert.True(gm.doUnlock(wig));
			// The exact price empties the coins and removes the requirement.
			Assert.Equal(0, coins.Value);
			Assert.Empty(gm.getRequirements(wig));
		}

		[Fact]
		public void ConsumingLowersTheCountAndRemovesTheLastOne()
		{
			IEntity store = Find("Store/Kitchen/Food/Apple");
			IEntity apple = Find("Items/Kitchen/Food/Apple");
			gm.doBuy(store, apple);
			gm.doBuy(store, apple);
			IEntity slot = Find("Stats/Equipment/Kitchen/Food");
			gm.CopyColoredPattern(apple, slot);
			slot.Add<IDescription>(new Description("Apple"));

			// The first consume returns the item and lowers the inventory count from 2 to 1.
			Assert.Same(apple, gm.ConsumeObject(slot));
			Assert.Equal(1, Find("Stats/Inventory/Kitchen/Food/Apple").Get<IStat>().Value);
			// The second consume returns an entity under Food and takes the last apple: the
			// inventory entry is removed, and the slot loses its text and its coloured pattern.
			Assert.Equal("Food", gm.ConsumeObject(slot).Parent.Name);
			Assert.Null(Find("Stats/Inventory/Kitchen/Food/Apple"));
			Assert.Equal("", slot.Get<IDescription>().Text);
			Assert.False(slot.Contains<IColoredPattern>());
			// With nothing left, a third consume gives null.
			Assert.Null(gm.ConsumeObject(slot));
		}
	}
}
