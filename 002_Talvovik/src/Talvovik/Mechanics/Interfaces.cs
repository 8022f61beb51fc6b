using System;
using Talvovik.EntitySystem;

namespace Talvovik.Mechanics
{
	/// <summary>
	/// Rules of a requirement; RequirementSystem indexes its checks by these values.
	/// </summary>
	public enum RuleType
	{
		PRESENT = 0,
		RANGE = 1,
		ATLEAST = 2
	}

	/// <summary>
	/// FIXED sets the stat; any other type adds to it.
	/// </summary>
	public enum RewardType
	{
		FIXED,
		EQUIPMENT,
		buff
	}

	public interface IStat : IEntityComponent
	{
		int Value { get; set; }
	}

	public interface IRequirement : IEntityComponent
	{
		string Stat { get; set; }
		RuleType Rule { get; set; }
		int MinValue { get; set; }
		int MaxValue { get; set; }
	}

	public interface IReward : IEntityComponent
	{
		string Stat { get; set; }
		RewardType RewardType { get; set; }
		int Value { get; set; }
	}

	/// <summary>
	/// Something paid from a stat: an ATLEAST requirement on it whose MinValue is the price.
	/// </summary>
	public interface IConsumable : IEntityComponent
	{
		string Stat { get; }
		int MinValue { get; }
		IRequirement AsRequirement();
	}

	public class AchievementEventArgs : EventArgs
	{
		private float progress;
		private IEntity baseStats;

		public AchievementEventArgs(float progress, IEntity baseStats)
		{
			this.progress = progress;
			this.baseStats = baseStats;
		}

		public float Progress { get { return progress; } }

		public IEntity BaseStats { get { return baseStats; } }
	}
}
