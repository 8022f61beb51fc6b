namespace Talvovik.Mechanics
{
	/// <summary>
	/// Consumable kept as a requirement on its stat: paying it subtracts MinValue.
	/// </summary>
	public class BaseConsumable : BaseRequirement, IConsumable
	{
		public BaseConsumable ()
		{
			this.Rule = RuleType.ATLEAST;
		}

		public BaseConsumable (string stat, RuleType rule, int min, int max) : base(stat, rule, min, max)
		{
		}

		public IRequirement AsRequirement ()
		{
			return this;
		}
	}
}
