using System;
using System.Collections.Generic;
using Talvovik.EntitySystem;
using Talvovik.Log;

namespace Talvovik.Mechanics
{

	public class RequirementSystem
	{
		private delegate bool Check(IRequirement req, IStat stat, out float progression);
		/// <summary>
		/// Indexed by the integer value of RuleType: 0 present, 1 range, 2 at least. The enum order
		/// must match these slots.
		/// </summary>
		private static readonly Check[] checkRule = setUpCheckRule();

		public RequirementSystem ()
		{
		}

		private static Check[] setUpCheckRule ()
		{
			Check[] arr = new Check[3];
			arr[(int)RuleType.PRESENT] = checkPresent;
			arr[(int)RuleType.ATLEAST] = checkAtLeast;
			arr[(int)RuleType.RANGE] = checkRange;
			return arr;
		}

		public static bool checkPresent(IRequirement req, IStat stat, out float progression)
		{
			progression = stat != null ? 1f : 0f;
			return (stat != null);
		}

		public static bool checkAtLeast(IRequirement req, IStat stat, out float progression)
		{
			bool done = false;
			if(checkPresent(req, stat, out progression))
			{
				// With MinValue 0 or less, progression stays 1 from checkPresent.
				done = stat.Value >= req.MinValue;
				if(req.MinValue > 0)
				{
					float value = stat.Value;
					float min = req.MinValue;

					// For example, value 3 and min 4 give 0.75; value 10 and min 4 give 1 after
					// the clamp.
					progression = value / min;
					progression = Math.Min(progression, 1f);
					done = value >= min;
				}
			}
			return done;
		}

		public static bool checkRange(IRequirement req, IStat stat, out float progression)
		{
			// Progress is 1 whenever the stat is present, even when it falls outside the range.
			return checkPresent(req, stat, out progression) && stat.Value >= req.MinValue && stat.Value <= req.MaxValue;
		}

		public static bool check(IEntity req, IEntity stats, out ICollection<IRequirement> result)
		{
			float progress;
			return check(req, stats, out result, out progress);
		}
		
		public static bool check(IEntity req, IEntity stats, out ICollection<IRequirement> result, out float progress)
		{
			ICollection<IRequirement> reqsList = new List<IRequirement>();
			foreach(IEntity reqEntity in req.FindChild<IRequirement>())
			{
				IRequirement reqComp = reqEntity.Get<IRequirement>();
				reqsList.Add(reqComp);
			}
			return check(reqsList, stats, out result, out progress);
		}

		public static bool check(IRequirement req, IEntity stats, out ICollection<IRequirement> result, out float progress)
		{
			ICollection<IRequirement> reqsList = new List<IRequirement>();
			reqsList.Add(req);
			return check(reqsList, stats, out result, out progress);
		}
		
		/// <summary>
		/// A null collection passes with progress 0; an empty one also passes, with no requirements
		/// to fail.
		/// </summary>
		public static bool check(ICollection<IRequirement> reqs, IEntity stats, out ICollection<IRequirement> result, out float progress)
		{
			progress = 0f;
			int totalRequirements = 0;
			result = new List<IRequirement>();
			if(reqs == null) return true;
			
			foreach(var req in reqs)
			{
				IEntity statEntity = null;
				if(stats != null)
				{
					statEntity = stats.FindChild(req.Stat);
				}
				else
				{
					// With no stats root given, req.Stat is resolved as a global path.
					statEntity = EntitySystem.EntitySystem.FindEntity(req.Stat);//piden el stat global
				}
				if(statEntity != null)
				{
					float progression;
					IStat stat = statEntity.Get<IStat>();
					if(!check(req, stat, out progression))
					{
						result.Add(req);
					}

					// Running mean of the per-requirement progress; a requirement with no stat
					// entity counts in it with progress 0.
					progress = ((progress * totalRequirements) + progression) / (totalRequirements + 1);
				}
				else
				{
					result.Add(req);
					progress = (progress * totalRequirements) / (totalRequirements + 1);
				}
				totalRequirements ++;
			}
			return result.Count <= 0;
		}
		
		public static bool check(IRequirement req, IStat stat)
		{
			float progression;
			return check(req, stat, out progression);
		}
		
		public static bool check(IRequirement req, IStat stat, out float progression)
		{
			// A RuleType outside 0..2 throws IndexOutOfRangeException.
			return checkRule[(int)req.Rule](req, stat, out progression);
		}

		/*Para no tener que crear siempre un Entity y un IRequirement lo hacemos directamente con una sola funcion*/
        public static void Add(IEntity entity, out IRequirement req, string stat, int min)
		{
			// AtLeast with max 0; the max is ignored by checkAtLeast.
			Add(entity, out req, stat, RuleType.ATLEAST, min, 0);
		}

		/*Para no tener que crear siempre un Entity y un IRequirement lo hacemos directamente con una sola funcion*/
        public static void AddPresent(IEntity entity, out IRequirement req, string stat)
		{
			Add(entity, out req, stat, RuleType.PRESENT, 0, 0);
		}

		/*Para no tener que crear siempre un Entity y un IRequirement lo hacemos directamente con una sola funcion*/
        public static void AddRange(IEntity entity, out IRequirement req, string stat, int min, int max)
		{
			Add(entity, out req, stat, RuleType.RANGE, min, max);
		}
		
		/*Para no tener que crear siempre un Entity y un IRequirement lo hacemos directamente con una sola funcion*/
        public static void Add(IEntity entity, out IRequirement req, string stat, RuleType rule, int min, int max)
		{
			// Like the consumable and stat helpers, this one attaches the new entity to the given
			// parent.
			IEntity reqEntity = EntitySystem.EntitySystem.CreateEntity(stat);
			entity.Atach(reqEntity);
			req = reqEntity.Add<IRequirement>(new BaseRequirement(stat, rule, min, max));
		}
	}
}
