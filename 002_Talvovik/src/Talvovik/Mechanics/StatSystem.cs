using Talvovik.EntitySystem;

namespace Talvovik.Mechanics
{
	/// <summary>
	/// Manejandor de objetos IStat.
	/// </summary>
	public class StatSystem
	{		
		public StatSystem ()
		{
		}

		/// <summary>
		/// The created stat entity is attached to the given entity.
		/// </summary>
		public static void Add (IEntity entity, out IStat stat, string statName, int value)
		{
			IEntity statEntity = EntitySystem.EntitySystem.CreateEntity(statName);
			entity.Atach(statEntity);
			stat = statEntity.Add<IStat>(new BaseStat(value));
		}
	}
}
