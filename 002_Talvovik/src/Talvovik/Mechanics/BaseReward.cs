using System;
using Talvovik.EntitySystem;

namespace Talvovik.Mechanics
{
	/// <summary>
	/// A Base implementation for a reward where Stat is the object who will receive the reward.
	/// </summary>
	public class BaseReward : EntityComponent, IReward 
	{
		public static readonly string STAT = "Stat";

		/// <summary>
		/// If RewardType.FIXED the reward have to give a fixed ammount,
		/// otherwise the reward value is added to the current value.
		/// </summary>
		public static readonly string REWARD_TYPE = "RewardType";

		/// <summary>
		///  A value that depends on the mode RewardType.X.
		/// 	We can have a FIXED value where we will set the value to this, 
		/// 	or a value that will be added to the current value.
		/// </summary>
		public static readonly string VALUE = "Value";
		
		/// <summary>
		/// The maximum value of the reward.
		/// </summary>
		public static readonly string MAX_VALUE = "MaxValue";
		
		/// <summary>
		/// This is a value between 0 and 1 that represents the chance the reward has to be given.
		/// </summary>
		public static readonly string CHANCE = "Chance";

		#region IReward members

		public string Stat{
			get { return Get<string>(STAT); }
			set { Set<string>(STAT, value); }	
		}

		public RewardType RewardType {
			get { return Get<RewardType>(REWARD_TYPE); }
			set { Set<RewardType>(REWARD_TYPE, value); }	
		}

		public int Value{
			get { return Get<int>(VALUE); }
			set { Set<int>(VALUE, value); }	
		}

		public int MaxValue{
			get { return Get<int>(MAX_VALUE); }
			set { Set<int>(MAX_VALUE, value); }	
		}

		/// <summary>
		/// When the stored value cannot be read as float, 0 is stored and returned, so the reward
		/// then has no chance.
		/// </summary>
		public float Chance{
			get { 
				try{
					return Get<float>(CHANCE); 
				}catch (Exception){
					Chance = 0f;
					return 0f; 
				}
			}
			set { Set<float>(CHANCE, value); }	
		}
		#endregion

		/// <summary>
		/// Stat starts as null.
		/// </summary>
		public BaseReward():this(null){}
		public BaseReward(string stat)
		{
			this.Stat = stat;
		}

	}
}
