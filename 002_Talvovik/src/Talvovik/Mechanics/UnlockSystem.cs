using System.Collections.Generic;
using Talvovik.EntitySystem;
using Talvovik.Log;

namespace Talvovik.Mechanics
{
	/// <summary>
	/// Manejandor de desbloqueo de objetos, incluye por tanto las comprobaciones para su use, el uso en si mismo, asi como recollecion de los premios del mismo.
	/// 
	/// Es importante remarcar que este es un sistema de Complete/Uncomplete en el que solo devuelve si se ha podido completar totalmente o no,
	/// y en el caso de no poder hacerlo por completo te devueve la lista de consumables sin validar para mostrar en pantalla su queueFilter.
	/// Si queremos hacer sistemas mas complejos como los progressivos deberemos crear una nueva clase que trate con eso que maneje los diferentes states del objeto,
	/// derivados o si quiera en caso de progresivos requerir un  querieFilter adicional
	/// </summary>
	public class UnlockSystem
	{
		/// <summary>
		/// Instance field, unused by the static methods.
		/// </summary>
		IEntity itemReward = null;
		
		public UnlockSystem ()
		{
		}
		
		/// <summary>
		/// Rewards are granted only after every consumable was paid. On failure, result lists the
		/// unpaid consumables.
		/// </summary>
		public static bool unlock(IEntity item, IEntity targetStats, out ICollection<IConsumable> result)
		{
			//Comprobamos el consumo

			if(consume(item, targetStats, out result))
			{
				// si son correctos damos recompensa
				RewardSystem.applyRewards(item, targetStats);
				return true;
			}
			return false;
		}
		
		public static bool purchase(IEntity item, IEntity targetStats, out ICollection<IConsumable> result)
		{
			if(consume(item, targetStats, out result))
			{
				RewardSystem.applyRewards(item, targetStats);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Funcion encapsuladora para comprobacion de consumibles, ademas hacemos la comprobacion de null por seguridad.
		/// </summary>
        private static bool consume(IEntity item, IEntity targetStats, out ICollection<IConsumable> result)
		{
			if(item == null){
				result = new List<IConsumable>();
				return false;
			}
			return ConsumableSystem.Do(item, targetStats, out result);
		}
	}

}
