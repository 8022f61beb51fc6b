/*
 * Requirement component whose four values live under the STAT, RULE, MIN_VALUE and MAX_VALUE keys
 * of the entity component storage, read by RequirementSystem's rule checks.
 */
using System;
using Talvovik.EntitySystem;

namespace Talvovik.Mechanics
{
	public class BaseRequirement : EntityComponent, IRequirement 
	{
        public static readonly string STAT = "Stat";
        public static readonly string RULE = "Rule";
        public static readonly string MIN_VALUE = "MinValue";
        public static readonly string MAX_VALUE = "MaxValue";

		#region IRequirement members

		public string Stat
		{
            get { return Get<string>(STAT); }
            set { Set<string>(STAT, value); }
		}

		public RuleType Rule
		{
			get { return Get<RuleType>(RULE); }
			set { Set<RuleType>(RULE, value); }
		}

		public int MinValue
		{
			get { return Get<int>(MIN_VALUE); }
			set { Set<int>(MIN_VALUE, value); }
		}

		public int MaxValue
		{
			get { return Get<int>(MAX_VALUE); }
			set { Set<int>(MAX_VALUE, value); }
		}

		#endregion // IRequirement members

		/// <summary>
		/// The defaults form a RANGE rule from 0 to Int32.MaxValue, which RequirementSystem passes
		/// for any non-negative value of a present stat; Stat starts as null.
		/// </summary>
		public BaseRequirement ()
		{
			this.Stat = null;
			this.Rule = RuleType.RANGE;
			this.MinValue = 0;
			this.MaxValue = Int32.MaxValue;
		}
		
		public BaseRequirement (string stat, RuleType rule, int min, int max)
		{
			this.Stat = stat;
			this.Rule = rule;
			this.MinValue = min;
			this.MaxValue = max;
		}
	}
}
