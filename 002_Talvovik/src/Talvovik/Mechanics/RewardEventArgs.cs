/*
 * Read-only pair of a reward and the stat it just changed, passed to RewardSystem.OnReward
 * subscribers.
 */
using System;
namespace Talvovik.Mechanics
{
	public class RewardEventArgs: EventArgs
	{
		private IReward reward;
		private IStat stat;
		public RewardEventArgs(IReward reward, IStat stat)
		{
			this.reward = reward;
			this.stat = stat;
		}
		
		public IReward Reward {
			get {
				return reward;
			}
		}

		public IStat Stat {
			get {
				return stat;
			}
		}
	}
}
