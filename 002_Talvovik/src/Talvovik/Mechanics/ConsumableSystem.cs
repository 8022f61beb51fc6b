using System;
using System.Collections.Generic;
using Talvovik.EntitySystem;
using Talvovik.Log;

namespace Talvovik.Mechanics
{

	/// <summary>
	/// Manejandor de objetos IConsumable, incluye funciones para hacer uso de ellos.
	/// </summary>
	public class ConsumableSystem
	{
		public ConsumableSystem ()
		{
		}

		/// <summary>
		/// Funcion generica para consumir un objeto IConsumable sobre el stat global indicado por su ruta.
		/// </summary>
		/// <param name="iConsumer">El consumible cuyo stat global hara uso de el.</param>
		public static bool Do (IConsumable iConsumer)
		{
			return Do(iConsumer, EntitySystem.EntitySystem.FindEntity(iConsumer.Stat));
		}

        /// <summary>
        /// Subtracts MinValue only when the requirement passes, so a failed check leaves the stat
        /// untouched. Returns false for a null stats entity.
        /// </summary>
        public static bool Do(IConsumable iConsumer, IEntity stats)
		{
			if(stats != null)
			{
				IStat stat = stats.Get<IStat>();
				if(RequirementSystem.check(iConsumer.AsRequirement(), stat))
				{
					stat.Value -= iConsumer.MinValue;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Se le pasa un entity y dependiendo de si este es un grupo de consumidores o un simple consumidor hara los pertinentes cambios en los stats.
		/// Es decir, si es un grupo de consumidores vera cada uno de ellos y les aplizara su efecto, si es un consumidor simple solo le aplicara su efecto.
		/// </summary>
		/// <param name="consumer"> A partir de un Entity de consumidor haremos la peticion de actualizacion de los stats</param>
		/// <returns>true:Todo correcto; false:Hay algun consumidor que no es valido por falta de requisitos o similares;</returns>
        public static bool Do(IEntity consumer, IEntity stats, out ICollection<IConsumable> result)
		{
			result = new List<IConsumable>();
			if (consumer == null)
				return true;

			foreach( IEntity consumerEntity in consumer.Childs)
			{
				if(consumerEntity.Contains<IConsumable>())
				{
					IConsumable iConsumable = consumerEntity.Get<IConsumable>();
					if(stats != null)
					{
						//si esta buscamos su stat equivalente
                        IEntity statsConsume = stats.FindChild(iConsumable.Stat);
						if(statsConsume != null)
						{
							//hacemos la comprobacion
							if(!Do(iConsumable, statsConsume))
							{
								result.Add(iConsumable);
							}
						}
						else
						{
							result.Add(iConsumable);
						}
					}
					else
					{
						result.Add(iConsumable);
					}
				}
            }
			// True only when every consumable was paid; an entity with no consumable children also
			// succeeds.
			return result.Count <= 0;
		}

		/*Para no tener que crear siempre un Entity y un IConsumable lo hacemos directamente con una sola funcion*/
		public static void Add (IEntity entity, out IConsumable consumer, string stat, int value)
		{
			// The new entity is named after the stat and attached to the given entity.
			IEntity consumerEntity = EntitySystem.EntitySystem.CreateEntity(stat);
			entity.Atach(consumerEntity);
			consumer = consumerEntity.Add<IConsumable>(new BaseConsumable(stat, RuleType.ATLEAST, value, 0));
		}
	}
}
