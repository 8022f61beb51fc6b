/*
 * Unit tests for the entity tree and the mechanics built on it: lookup by path and by component,
 * property conversion and change events, requirements, rewards, consumables, unlocking, text
 * lookup and word wrap. EntitySystem is one static store, so every test clears it first and
 * parallel runs are turned off for the assembly. Entities are built by hand with the Child and
 * Stat helpers. In the word-wrap check at width 10, "ccccccc dddd" would be 12 characters, so the
 * break falls before dddd, and "dddd eeee" fits at 9.
 */
using System;
using System.Collections.Generic;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Petogotchi.Tests
{
	public class FrameworkTests
	{
		public FrameworkTests()
		{
			// xUnit makes a new instance for each test, so this clears the entities left by the
			// previous test.
			EntitySystem.Clear();
		}

		static IEntity Child(IEntity parent, string name)
		{
			IEntity e = EntitySystem.CreateEntity(name);
			e.Parent = parent;
			return e;
		}

		static IEntity Stat(IEntity parent, string name, int value)
		{
			IEntity e = Child(parent, name);
			e.Add<IStat>(new BaseStat(value));
			return e;
		}

		[Fact]
		public void EntitiesAreFoundByNamePathAndComponent()
		{
			IEntity stats = EntitySystem.CreateEntity("Stats");
			IEntity attributes = Child(stats, "Attributes");
			IEntity coins = Stat(attributes, "Coins", 5);

			// A leading slash from the root and a relative path from an ancestor both reach the
			// same entity.
			Assert.Same(coins, EntitySystem.FindEntity("/Stats/Attributes/Coins"));
			Assert.Same(coins, stats.FindChild("Attributes/Coins"));

			IEntity other = EntitySystem.CreateEntity("Other");
			// Re-parenting moves the entity: the old parent no longer finds it by name or by
			// component, and the new one does.
			coins.Parent = other;
			Assert.Null(attributes.FindChild("Coins"));
			Assert.Empty(attributes.FindChild<IStat>());
			Assert.Same(coins, other.FindChild("Coins"));
			Assert.Contains(coins, other.FindChild<IStat>());

			// Of two entities of one name, a component finds both, and removing the later one
			// leaves the first found by path.
			IEntity spare = Stat(EntitySystem.CreateEntity("Spare"), "Coins", 1);
			Assert.Contains(coins, EntitySystem.FindAllEntities<IStat>());
			Assert.Contains(spare, EntitySystem.FindAllEntities<IStat>());
			EntitySystem.RemoveEntity(EntitySystem.CreateEntity("Stats"));
			// A path with no leading slash is also taken from the root.
			Assert.Same(attributes, EntitySystem.FindEntity("Stats/Attributes"));
		}

		[Fact]
		public void ComponentPropertiesConvertAndRaiseChanges()
		{
			BaseRequirement req = new BaseRequirement();
			// The string indexer converts the text to the enum type of the Rule property.
			req["Rule"] = "ATLEAST";
			Assert.Equal(RuleType.ATLEAST, req.Rule);

			BaseStat stat = new BaseStat(1);
			stat.Set("Colors", new int[] { 1, 255 });
			stat.Set("Mixed", new object[] { 1, 2.5 });
			stat.Set("Whole", 2);
			// Get converts arrays element by element: ints to bytes, and mixed int and double
			// values to float or byte, where 2.5 becomes 2.
			Assert.Equal(new byte[] { 1, 255 }, stat.Get<byte[]>("Colors"));
			Assert.Equal(new float[] { 1f, 2.5f }, stat.Get<float[]>("Mixed"));
			Assert.Equal(new byte[] { 1, 2 }, stat.Get<byte[]>("Mixed"));
			Assert.Equal(2.0, stat.Get<double>("Whole"));

			// A component with no entity yet takes handlers for any change too.
			int changes = 0, anyChanges = 0;
			stat.PropertyChanged["Value"].OnChange += (s, e) => changes++;
			stat.PropertyChanged.Any += (s, e) => anyChanges++;
			stat.Value = 3;
			Assert.Equal(1, changes);
			Assert.Equal(1, anyChanges);
			// A name that was never set throws rather than giving a default.
			Assert.Throws<MissingFieldException>(() => stat.Get<int>("Missing"));
		}

		[Fact]
		public void RequirementsRewardsConsumablesAndUnlock()
		{
			IEntity stats = EntitySystem.CreateEntity("Stats");
			IEntity level = Stat(stats, "Level", 3);
			IStat levelStat = level.Get<IStat>();
			float progress;
			Assert.True(RequirementSystem.check(new BaseRequirement("Level", RuleType.PRESENT, 0, 0), levelStat));
			Assert.True(RequirementSystem.check(new BaseRequirement("Level", RuleType.RANGE, 1, 5), levelStat));
			Assert.False(RequirementSystem.check(new BaseRequirement("Level", RuleType.ATLEAST, 6, 0), levelStat, out progress));
			// Progress here is 0.5: the value 3 over the 6 asked.
			Assert.Equal(0.5f, progress);

			IEntity reward = EntitySystem.CreateEntity("Reward");
			BaseReward add = new BaseReward("Level") { RewardType = RewardType.buff, Value = 2 };
			// buff adds the reward's Value, 3 + 2 = 5; FIXED below sets the value outright to 1.
			RewardSystem.applyReward(add, stats);
			Assert.Equal(5, levelStat.Value);
			RewardSystem.applyReward(new BaseReward("Level") { RewardType = RewardType.FIXED, Value = 1 }, stats);
			Assert.Equal(1, levelStat.Value);
			// Given a base entity, "/Level" still reaches the Level stat under stats: 1 + 1 = 2.
			RewardSystem.applyReward(new BaseReward("/Level") { RewardType = RewardType.buff, Value = 1 }, stats);
			Assert.Equal(2, levelStat.Value);
			// A global path may name a root stat; one whose root is missing gives nothing.
			IStat gems = EntitySystem.CreateEntity("Gems").Add<IStat>(new BaseStat(1));
			RewardSystem.applyReward(new BaseReward("Gems") { RewardType = RewardType.buff, Value = 2 });
			Assert.Equal(3, gems.Value);
			RewardSystem.applyReward(new BaseReward("Nowhere/Gems") { RewardType = RewardType.buff, Value = 2 });
			Assert.Null(EntitySystem.FindEntity("Nowhere"));
			// A missing relative path under the given entity is created, and the new stat holds
			// the buff of 2.
			RewardSystem.applyReward(new BaseReward("Bag/Apples") { RewardType = RewardType.buff, Value = 2 }, stats);
			Assert.Equal(2, stats.FindChild("Bag/Apples").Get<IStat>().Value);

			IEntity coins = Stat(stats, "Coins", 10);
			IEntity item = EntitySystem.CreateEntity("Item");
			Child(item, "Price").Add<IConsumable>(new BaseConsumable("Coins", RuleType.ATLEAST, 4, 0));
			Child(item, "Gift").Add<IReward>(new BaseReward("Hats") { RewardType = RewardType.buff, Value = 1 });
			ICollection<IConsumable> unpaid;
			// unlock pays the Price consumable (10 - 4 = 6 coins) and applies the Gift reward
			// (Hats 1).
			Assert.True(UnlockSystem.unlock(item, stats, out unpaid));
			Assert.Equal(6, coins.Get<IStat>().Value);
			Assert.Equal(1, stats.FindChild("Hats").Get<IStat>().Value);
			Assert.True(UnlockSystem.purchase(item, stats, out unpaid));
			// The second purchase finds 2 coins, below the 4 asked, so it fails, charges nothing,
			// lists the one unmet cost in unpaid and gives no hat.
			Assert.False(UnlockSystem.purchase(item, stats, out unpaid));
			Assert.Equal(2, coins.Get<IStat>().Value);
			Assert.Single(unpaid);
			Assert.Equal(2, stats.FindChild("Hats").Get<IStat>().Value);

			// The helpers put the cost or the stat they make under the given entity.
			IEntity fee = EntitySystem.CreateEntity("Fee");
			IConsumable cost;
			ConsumableSystem.Add(fee, out cost, "Coins", 1);
			// fee's single cost of 1 coin is paid: 2 - 1 = 1.
			Assert.True(ConsumableSystem.Do(fee, stats, out unpaid));
			Assert.Equal(1, coins.Get<IStat>().Value);
			IStat gold;
			StatSystem.Add(stats, out gold, "Gold", 3);
			Assert.Same(gold, stats.FindChild("Gold").Get<IStat>());
		}

		[Fact]
		public void TextManagerTranslatesAndFallsBack()
		{
			IEntity texts = EntitySystem.CreateEntity("Texts");
			Child(Child(texts, "Hello"), "EN").Add<IDescription>(new Description("Hello!"));
			Assert.Equal("Hello!", TextManager.GetTranslatedText("Hello"));
			// A key with a dash suffix finds the same text as the bare key.
			Assert.Equal("Hello!", TextManager.GetTranslatedText("Hello-3"));
			Assert.Equal("", TextManager.GetTranslatedText("Unknown"));

			// A line break already in the text starts the next line's count.
			Assert.Equal("aaaaa bb\nccccccc\ndddd eeee", TextManager.WordWrap("aaaaa bb\nccccccc dddd eeee", 10));
		}
	}
}
