/*
 * Watches achievement entities against a tree of stat entities and reports progress to a static
 * list of publishers. LoadAchievements walks a rewards root and hooks a handler on the Value
 * change of each stat behind an achievement's unmet requirements. Every change re-runs the
 * RequirementSystem check and calls OnProgress, which reports to each publisher and, at progress
 * 1, applies the achievement's rewards and sets its badge stat.
 */
#region using

using System;
using System.Collections.Generic;
using Talvovik.EntitySystem;

#endregion

namespace Talvovik.Mechanics
{
	public class AchievementSystem
	{
		#region Fields
		/// <summary>
		/// Built once by its static initializer, starting with the batched publisher's single
		/// instance; AddPublisher appends without a duplicate check, so a publisher added twice is
		/// reported to twice.
		/// </summary>
		private static List<Achievement.IAchievementPublisher> publishers = GetPublishers();
		#endregion

		#region Methods public
		public AchievementSystem ()
		{
		}

		private static List<Achievement.IAchievementPublisher> GetPublishers ()
		{
			List<Achievement.IAchievementPublisher> publishers = new List<Achievement.IAchievementPublisher>();
			publishers.Add( Achievement.Publishers.BatchedAchievementPublisher.Instance );
			return publishers;
		}

		public static void AddPublisher(Achievement.IAchievementPublisher publisher)
		{
			publishers.Add(publisher);
		}

        public static void SetOnCompleteAchievement(IEntity achievement, IEntity stats, EventHandler<AchievementEventArgs> action)
		{
			SetOnCompleteAchievement(achievement, stats, true, action);
		}

        /// <summary>
        /// Returns without hooking anything when the achievement is null or its requirements
        /// already pass. Otherwise requirements holds only the requirements that failed, and only
        /// the stats those point to are watched; a failing requirement whose stat entity is missing
        /// stays in the collection but gets no handler.
        /// </summary>
        public static void SetOnCompleteAchievement(IEntity achievement, IEntity stats, bool onlyOnce, EventHandler<AchievementEventArgs> action)
		{
			if(achievement == null) return;
			ICollection<IRequirement> requirements = null;
			if(RequirementSystem.check(achievement, stats, out requirements))//Si ya esta hecho
			{
				return;
			}
			//Si lo vamos a monitorizar
			EventHandler<ChildChangedEventArgs> childHandler = null;
			EventHandler<EventArgs> componentHandler = null;
			// Declared as null first so the lambda can pass itself to cleanEvents; it reports
			// progress 1 only when every requirement passes and stays silent on changes that leave
			// some unmet.
			componentHandler = (object sender, EventArgs e) => {
				ICollection<IRequirement> requirementsNotMed = null;
				if(RequirementSystem.check(achievement, stats, out requirementsNotMed))
				{
					if(onlyOnce)
					{
						// Unhooking before action runs means a stat change made by the rewards in
						// OnProgress cannot re-enter this handler.
						cleanEvents(requirements, stats, childHandler, componentHandler);//Limpiamos para no volver a entrar
					}
					action(achievement, new AchievementEventArgs(1f, stats));
				}
			};//fin handler

			//recorrer cada requerimiento para engancharnos a su stat
			foreach(IRequirement req in requirements)
			{
				IEntity reqStat = stats.FindChild(req.Stat);
				if(reqStat != null && reqStat.Contains<IStat>())//esto no nos haria falta si checkea que no sea null por el return de arriba
				{
					reqStat.Get<IStat>().PropertyChanged["Value"].OnChange += componentHandler;
				}
			}

		}

        public static void SetOnProgresiveAchievement(IEntity achievement, IEntity stats, EventHandler<AchievementEventArgs> action)
		{
			SetOnProgresiveAchievement(achievement, stats, true, action);
		}

        public static void SetOnProgresiveAchievement(IEntity achievement, IEntity stats, bool onlyOnce, EventHandler<AchievementEventArgs> action)
		{
			if(achievement == null) return;
			ICollection<IRequirement> requirements = null;
			if(RequirementSystem.check(achievement, stats, out requirements))//Si ya esta hecho
			{
				return;
			}
			//Si lo vamos a monitorizar
			EventHandler<ChildChangedEventArgs> childHandler = null;
			EventHandler<EventArgs> componentHandler = null;
			// Unlike the complete variant, action runs on every watched change with the mean
			// progress from the check, e.g. two requirements at 0.5 and 1 give 0.75; unhooking
			// happens only when all pass and onlyOnce is set.
			componentHandler = (object sender, EventArgs e) => {
				ICollection<IRequirement> requirementsNotMed = null;
				float progress = 0f;
				if(RequirementSystem.check(achievement, stats, out requirementsNotMed, out progress))
				{
					if(onlyOnce)
					{
						cleanEvents(requirements, stats, childHandler, componentHandler);//Limpiamos para no volver a entrar
					}
					action(achievement, new AchievementEventArgs(progress, stats));
				}
				else
				{
					action(achievement, new AchievementEventArgs(progress, stats));
				}
			};//fin handler

			//recorrer cada requerimiento para engancharnos a su stat
			foreach(IRequirement req in requirements)
			{
				IEntity reqStat = stats.FindChild(req.Stat);
				if(reqStat != null && reqStat.Contains<IStat>())//esto no nos haria falta si checkea que no sea null por el return de arriba
				{
					reqStat.Get<IStat>().PropertyChanged["Value"].OnChange += componentHandler;
				}
			}

		}
		#endregion

		#region Methods private
        /// <summary>
        /// Finds the same stats the setup loop hooked, by each requirement's Stat under stats, so
        /// it must get the same collection that was used for hooking.
        /// </summary>
        private static void cleanEvents(ICollection<IRequirement> requirements, IEntity stats, EventHandler<ChildChangedEventArgs> childHandler, EventHandler<EventArgs> componentHandler)
		{
			//recorrer cada requerimiento para desengancharnos de su stat
			foreach(IRequirement req in requirements)
			{
				IEntity reqStat = stats.FindChild(req.Stat);
				if(reqStat != null && reqStat.Contains<IStat>())//esto no nos haria falta si checkea que no sea null por el return de arriba
				{
					reqStat.Get<IStat>().PropertyChanged["Value"].OnChange -= componentHandler;
				}
			}
		}

        private static void cleanEvents(IEntity stats, EventHandler<ChildChangedEventArgs> childHandler, EventHandler<EventArgs> componentHandler)
		{
			if(childHandler != null)
			{
				stats.ChildsChanged -= childHandler;
			}
			if(componentHandler != null)
			{
				foreach(IEntity reqStat in stats.Childs)
				{
					if(reqStat.Contains<IStat>())
					{
						reqStat.Get<IStat>().PropertyChanged["Value"].OnChange -= componentHandler;
					}
				}
			}
		}

		/// <summary>
		/// monitoriza todos los logros que no estan hechos segun los stats pasados
		/// </summary>
        public static void LoadAchievements(IEntity rootRewards, IEntity baseStats, bool onlyOnce, bool progressive)
		{
			// For each child with requirement children, done is true when its badge stat is at
			// least 1 or its requirements already pass; the short-circuit means progressProhibido
			// is 1 from the badge check when that passes, and the requirements' progress
			// otherwise.
			foreach(IEntity logro in rootRewards.Childs)
			{
				if(logro.FindChild<IRequirement>().Count > 0)
				{
					ICollection<IRequirement> resultProhibido = null;
					float progressProhibido = 0f;
					IRequirement reqBadgeAchieved = new BaseRequirement("Badges/"+logro.Name, RuleType.ATLEAST, 1, 0);
					bool done = RequirementSystem.check(reqBadgeAchieved, baseStats, out resultProhibido, out progressProhibido) || RequirementSystem.check(logro, baseStats, out resultProhibido, out progressProhibido);
					if(!onlyOnce || !done)
					{
						if(progressive)
						{
							SetOnProgresiveAchievement(logro, baseStats, onlyOnce, OnProgress);
						}
						else
						{
							SetOnCompleteAchievement(logro, baseStats, onlyOnce, OnProgress);
						}
					}
					// Achievements carrying AchievementData get their current progress published
					// once at load, whether or not they are being monitored.
					if(logro.Contains<Achievement.Publishers.AchievementData>()){
                        SetUpProgress(logro, new AchievementEventArgs(progressProhibido, baseStats));
					}
				}
			}
			Achievement.Publishers.BatchedAchievementPublisher.Instance.Clear();
		}

		/// <summary>
		/// Reports like OnProgress but swallows each publisher's exception, so one failing
		/// publisher does not stop the rest.
		/// </summary>
		private static void SetUpProgress(object sender, AchievementEventArgs args)
		{
			IEntity achievment = (IEntity) sender;
			foreach(Achievement.IAchievementPublisher pub in publishers)
			{
				try
				{
					pub.ReportProgress(achievment, args.Progress);
				}
				catch(Exception){
				}
			}
		}

		/// <summary>
		/// Recibe cada vez que el logro tiene progreso
		/// </summary>
		private static void OnProgress(object sender, AchievementEventArgs args)
		{
			IEntity achievement = (IEntity) sender;

			foreach(Achievement.IAchievementPublisher pub in publishers)
			{
				pub.ReportProgress(achievement, args.Progress);
			}
			if(args.Progress >= 1f)
			{
				IEntity localStats = args.BaseStats;
				//aplicar Rewards
				RewardSystem.applyRewards(achievement, localStats);
				if(achievement.Contains<Achievement.Publishers.AchievementData>()){
					IReward rwBadge = new BaseReward();
					rwBadge.Stat = "Badges/"+achievement.Name;
					rwBadge.RewardType = RewardType.FIXED;
					rwBadge.Value = 1;
					RewardSystem.applyReward(rwBadge, localStats);
				}
			}
		}
		#endregion
	}
}
