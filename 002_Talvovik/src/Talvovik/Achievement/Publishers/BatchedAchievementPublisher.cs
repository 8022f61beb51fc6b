/*
 * Collects achievement progress and granted rewards in memory so they can be read back together
 * later. Its single static instance subscribes to RewardSystem.OnReward when created, so every
 * reward raised after the class is first touched is recorded. Progress is kept per badge name as
 * the highest value seen. Completions and rewards are plain lists that Clear empties.
 */
using System;
using System.Collections.Generic;

using Talvovik.EntitySystem;
using Talvovik.Mechanics;

namespace Talvovik.Achievement.Publishers
{
	public class BatchedAchievementPublisher : IAchievementPublisher
	{
		public class BadgeProgress
		{
			private IEntity badge;
			private double progress;
			
			public IEntity Badge {get{return badge;} set{badge = value;}}
			public double Progress {get{return progress;} set{progress = value;}}
		}
		
		private Dictionary<string, BadgeProgress> 	badges;
		private List<IEntity> 						completedAchievements;
		private List<RewardEventArgs>				obtainedRewards;
		
		public BadgeProgress [] Achievements {
			get{
				BadgeProgress [] achievements;
				achievements = new BadgeProgress[badges.Count];
				badges.Values.CopyTo( achievements, 0);
				return achievements;
			}
		}
		
		public IEntity[] CompletedAchievements {
			get{ return completedAchievements.ToArray(); }
		}
		
		public RewardEventArgs[] ObtainedRewards {
			get{ return obtainedRewards.ToArray(); }
		}
		
		static private BatchedAchievementPublisher singleton = new BatchedAchievementPublisher();
		static public BatchedAchievementPublisher Instance{ get{ return singleton; } }
				
		public BatchedAchievementPublisher ()
		{
			badges					= new Dictionary<string, BadgeProgress>();
			completedAchievements 	= new List<IEntity>();
			obtainedRewards			= new List<RewardEventArgs>();
			
			RewardSystem.OnReward	+= ReportReward;
		}
		
		/// <summary>
		/// Badge progress is not reset here, so the highest values carry over from one batch to the
		/// next.
		/// </summary>
		public void Clear()
		{
			completedAchievements.Clear();
			obtainedRewards.Clear();
		}
		
		public void ReportProgress (IEntity badge, double progress)
		{
			AchievementData data = badge.Get<AchievementData>();
			if( data != null)
			{
				// Completion is appended on every report at 1.0 or above, so two such reports list
				// the badge twice.
				if (progress >= 1.0) {
					completedAchievements.Add( badge );
				}

				string name = badge.Name;
				BadgeProgress element = null;
				if(!badges.TryGetValue( name, out element ) )
				{
					element = new BadgeProgress();
					element.Badge = badge;
					badges.Add( name, element );
				}
				
				// Keeps the maximum: reporting 0.4 and then 0.2 leaves 0.4. A new entry starts at
				// 0.0.
				if( progress > element.Progress)
					element.Progress = progress;
			}
		}
		
		private void ReportReward(RewardEventArgs args)
		{
			obtainedRewards.Add( args );
		}

		~BatchedAchievementPublisher()
		{
			RewardSystem.OnReward	-= ReportReward;
		}
	}
}
