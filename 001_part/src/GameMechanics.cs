using System;
using System.Collections.Generic;
using UnityEngine;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;

/// <summary>
/// The game's rules over the entity trees. A shop entry Store/&lt;path&gt; carries its price
/// (IConsumable on a global stat), its level (IRequirement) and its reward (IReward) itself; the item
/// it sells is Items/&lt;path&gt;. Owned items are counted at inventoryEntity/&lt;path&gt;, and an unlocked
/// entry is recorded at Stats/Unlocked/&lt;path&gt;.
/// </summary>
public class GameMechanics : MonoBehaviour
{
	public string inventoryEntity = "Stats/Inventory";
	public int unlockLevelCostMultiplier = 2;

	private const string unlockedEntity = "Stats/Unlocked";

	/// <summary>
	/// The value of the reward child of the container whose stat path ends in the given stat, or 0.
	/// </summary>
	public static int FindRewardValueByStat(IEntity rewardContainer, string stat)
	{
		foreach(IEntity rewardEntity in rewardContainer.FindChild<IReward>())
		{
			IReward reward = rewardEntity.Get<IReward>();
			if(reward.Stat.Substring(reward.Stat.LastIndexOf('/') + 1) == stat)
				return reward.Value;
		}
		return 0;
	}

	/// <summary>
	/// The coloured copies bought in the fitting room are kept in the save by their inventory entry,
	/// which holds their pattern; they come back beside their item in Items.
	/// </summary>
	void Awake()
	{
		restoreColoredCopy(EntitySystem.FindEntity(inventoryEntity));
	}

	private void restoreColoredCopy(IEntity owned)
	{
		foreach(IEntity child in owned.Childs)
			restoreColoredCopy(child);
		string itemPath = "Items" + getEntityPath(owned).Substring(inventoryEntity.Length);
		if(owned.Contains<IColoredPattern>() && EntitySystem.FindEntity(itemPath) == null)
			CopyColoredPattern(owned, findOrCreate(itemPath));
	}

	/// <summary>
	/// The full path of the entity, from its root: "Items/Closet/Hats".
	/// </summary>
	public string getEntityPath(IEntity entity)
	{
		return entity.Parent == null ? entity.Name : getEntityPath(entity.Parent) + "/" + entity.Name;
	}

	/// <summary>
	/// The path of the entity below its root, one name a segment: Items/Closet/Hats gives {Closet, Hats}.
	/// </summary>
	public IList<string> getEntityPathInList(IEntity entity)
	{
		List<string> path = new List<string>(getEntityPath(entity).Split('/'));
		path.RemoveAt(0);
		return path;
	}

	/// <summary>
	/// The entity's path with its root replaced: Store/Closet/Hats/Hat1 to "Items" gives Items/Closet/Hats/Hat1.
	/// </summary>
	public string clonePathTo(IEntity entity, string rootName)
	{
		return rootName + "/" + string.Join("/", getEntityPathInList(entity));
	}

	/// <summary>
	/// The level requirement of a shop entry, none once the entry has been unlocked.
	/// </summary>
	public ICollection<IEntityComponent> getRequirements(IEntity storeEntity)
	{
		List<IEntityComponent> requirements = new List<IEntityComponent>();
		if(storeEntity.Contains<IRequirement>() && EntitySystem.FindEntity(clonePathTo(storeEntity, unlockedEntity)) == null)
			requirements.Add(storeEntity.Get<IRequirement>());
		return requirements;
	}

	/// <summary>
	/// A new item beside the given one holding its pattern coloured with the given colours, named
	/// "&lt;item&gt;-&lt;n&gt;" so each coloured copy is owned on its own. An item that already has fixed colours
	/// keeps them and its name.
	/// </summary>
	public IEntity createColoredPattern(IEntity itemEntity, byte[] baseColor, byte[] secondaryColor, byte[] tertiaryColor)
	{
		IColoredPattern colored = itemEntity.Get<IColoredPattern>();
		IEntity clone = EntitySystem.CreateEntity(colored != null ? itemEntity.Name : itemEntity.Name + "-" + DateTime.Now.Ticks);
		if(colored != null)
			clone.Add<IColoredPattern>(new ColoredPattern(colored.BaseColor, colored.SecondaryColor, colored.TertiaryColor, colored));
		else
			clone.Add<IColoredPattern>(new ColoredPattern(baseColor, secondaryColor, tertiaryColor, itemEntity.Get<IPattern>()));
		clone.Parent = itemEntity.Parent;
		return clone;
	}

	/// <summary>
	/// Puts a copy of the item's pattern, with its colours, on the target (an equipment slot).
	/// </summary>
	public void CopyColoredPattern(IEntity from, IEntity to)
	{
		IPattern pattern = from.Contains<IColoredPattern>() ? from.Get<IColoredPattern>() : from.Get<IPattern>();
		to.Remove<IColoredPattern>();
		to.Add<IColoredPattern>(new ColoredPattern(pattern.BaseColor, pattern.SecondaryColor, pattern.TertiaryColor, pattern));
	}

	/// <summary>
	/// Pays the shop entry's price and gives its reward to the bought item's count in the inventory.
	/// False, with nothing changed, when the price can't be paid.
	/// </summary>
	public bool doBuy(IEntity storeEntity, IEntity itemEntity)
	{
		if(!ConsumableSystem.Do(storeEntity.Get<IConsumable>()))
			return false;
		IReward reward = storeEntity.Get<IReward>();
		if(reward != null)
			RewardSystem.applyReward(reward, findOrCreateStat(clonePathTo(itemEntity, inventoryEntity)));
		// A coloured copy (named apart from its shop entry) keeps its pattern in the inventory.
		if(itemEntity.Name != storeEntity.Name)
			CopyColoredPattern(itemEntity, findOrCreate(clonePathTo(itemEntity, inventoryEntity)));
		return true;
	}

	/// <summary>
	/// Pays the entry's price times unlockLevelCostMultiplier and records it as unlocked, so its level
	/// requirement no longer holds it back.
	/// </summary>
	public bool doUnlock(IEntity storeEntity)
	{
		IConsumable price = storeEntity.Get<IConsumable>();
		if(!ConsumableSystem.Do(new BaseConsumable(price.Stat, RuleType.ATLEAST, price.MinValue * unlockLevelCostMultiplier, 0)))
			return false;
		findOrCreateStat(clonePathTo(storeEntity, unlockedEntity)).Value = 1;
		return true;
	}

	/// <summary>
	/// Uses one of the items an equipment slot shows: lowers its inventory count, and after the last
	/// one removes it and empties the slot. Returns the item used (Items/...), or null when none is left.
	/// </summary>
	public IEntity ConsumeObject(IEntity equipedEntity)
	{
		IList<string> slotPath = getEntityPathInList(equipedEntity);
		slotPath.RemoveAt(0);
		string itemPath = string.Join("/", slotPath) + "/" + equipedEntity.Get<IDescription>().Text;
		IEntity owned = EntitySystem.FindEntity(inventoryEntity + "/" + itemPath);
		if(owned == null || !ConsumableSystem.Do(new BaseConsumable(owned.Name, RuleType.ATLEAST, 1, 0), owned))
			return null;
		if(owned.Get<IStat>().Value <= 0)
		{
			owned.Parent.Deatach(owned);
			EntitySystem.RemoveEntity(owned);
			equipedEntity.Get<IDescription>().Text = string.Empty;
			equipedEntity.Remove<IColoredPattern>();
		}
		return EntitySystem.FindEntity("Items/" + itemPath);
	}

	private static IStat findOrCreateStat(string path)
	{
		IEntity entity = findOrCreate(path);
		return entity.Contains<IStat>() ? entity.Get<IStat>() : entity.Add<IStat>(new BaseStat(0));
	}

	private static IEntity findOrCreate(string path)
	{
		IEntity entity = EntitySystem.FindEntity(path);
		if(entity == null)
		{
			int last = path.LastIndexOf('/');
			entity = EntitySystem.CreateEntity(path.Substring(last + 1));
			entity.Parent = findOrCreate(path.Substring(0, last));
		}
		return entity;
	}
}
