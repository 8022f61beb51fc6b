using System;
using Talvovik.EntitySystem;

namespace Talvovik.Mechanics
{
	public class RewardSystem
	{
		/// <summary>
		/// The event wraps a private delegate so only this class can raise it.
		/// </summary>
		private static Action<RewardEventArgs> notify;

		public static event Action<RewardEventArgs> OnReward
		{
			add { notify += value; }
			remove { notify -= value; }
		}

		public RewardSystem ()
		{
		
		}
		
		public static void applyRewards(IEntity rewardContainer)
		{
			applyRewards(rewardContainer, null);
		}

		/// <summary>
		/// Aplica un grupo de recompensas (Los childs de Rewards que sean IReward) a unos stats que solo seran efectivos en su camino si se realizan desde el sistema de stats global.
		/// Por ejemplo los stats en: "/Achievements/Plataformer/World0/Level0
		/// Es efectivo porque el sistema global es igual a "" y por tanto le sumara igual a las rutas globales de contenido necesario.
		/// </summary>
		/// <param name="targetStats">Un sistema de rutas para stats que funciona de forma relativa al stat global, es decir, pueden recibir "/logros" o "logros" con el mismo resultado</param>
		public static void applyRewards(IEntity rewardContainer, IEntity targetStats)
		{
			if(rewardContainer != null)
			{
				//Existe targetStats
				if(targetStats != null)
				{
					foreach(IEntity rewardEntity in rewardContainer.FindChild<IReward>())
					{
						IReward reward = rewardEntity.Get<IReward>();
						//debemos obtener el Stat en base a la ruta relativa pasada en el targetStats
						applyReward(reward, targetStats);
					}
				}
				else//No existe el targetStats por tanto comparamos directamente en relacion al sistema de Stats Global
				{
					foreach(IEntity rewardEntity in rewardContainer.FindChild<IReward>())
					{
						IReward reward = rewardEntity.Get<IReward>();
						//debemos obtener el Stat en base a la ruta absoluta pasada en el reward
						applyReward(reward);
					}
				}
			}
		}
		
		/// <summary>
		/// Te recoje el nodo de stats exacto en base a su stat (todos son absolutos estamos comparando contra el sistema global) y le aplica el premio.
		/// </summary>
		public static void applyReward(IReward reward)
		{
			IStat stat = getStatOrCreate(reward.Stat);
			// A path whose root entity does not exist names no stat, so nothing is applied.
			if(stat != null) applyReward(reward, stat);
		}
		
		/// <summary>
		/// Te recoje el nodo de stats existente en relacion a las rutas globales de stats en relaciona  un sistema de rutas en el caso de targetStats o todos estos son absolutos
		/// </summary>
		/// <param name="targetStats">
		/// ? Null -> Si targetStats es nulo significa que las rutas son directamente desde la raiz de los stats globales
		/// ? !Null -> Si no es nulo las rutas se suman al padre de targetStats
		/// </param>
		public static void applyReward(IReward reward, IEntity targetStats)
		{
			IStat stat = getStatOrCreate(targetStats, reward.Stat);
			applyReward(reward, stat);
		}

		public static void applyReward(IReward reward, IStat stat)
		{
			// FIXED sets the value; any other type adds to it. For example, 5 plus a reward of 3
			// gives 8.
			if(reward.RewardType == RewardType.FIXED)
			{
				if(stat.Value != reward.Value)
				{
					stat.Value = reward.Value;
				}
				else
				{
					//se ha intentado aplicar una recompensa fixed en un estado en el que ya estaba dicha recompensa
					//no hacemos nada ni disparamos el evento
					return;
				}
			}
			else
			{
				stat.Value = stat.Value + reward.Value;
			}

			if(notify != null) notify(new RewardEventArgs(reward, stat));
		}

		/// <summary>
		/// You recieve a Stat recovered on the route given, if any of the childs in the route don't exits they will be created
		/// </summary>
		/// <param name="rootStats">The root for your absolute path</param>
		/// <param name="childPath">A relative path to the root</param>
		private static IStat getStatOrCreate(IEntity rootStats, string childPath)
		{
			IStat res = null;
			//obtenemos la ruta que se ha de seguir para obtener el stat; empty parts, such as the
			//one before a leading '/', are skipped
			string[] path = childPath.Split(new Char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

			//partimos del stat raiz para recorrer la ruta
			IEntity finalStat = rootStats;
			foreach(string element in path)
			{
				//revisamos si los childs existen o no y los creamos en caso de no existir
				IEntity child = finalStat.FindChild(element);
				if(child == null)
				{
					child = EntitySystem.EntitySystem.CreateEntity(element);
					child.Parent = finalStat;
				}
				finalStat = child;
			}
			
			/*directamente tratamos el ultimo stat sea el que sea para que 
			  sea un integer directamente y no nos de problemas, ademas un 
			  stat tiene que ser un integer SIEMPRE por definicion :P*/
			res = finalStat.Get<IStat>();
			if(res == null){
				res = finalStat.Add<IStat>(new BaseStat(0));
			}
			return res;
		}

		/// <summary>
		/// Funcion para poder precrear los stats solo con la ruta global de un stat
		/// </summary>
		private static IStat getStatOrCreate(string statPath)
		{
			//dividimos el stat en la cabecera y el resto de la ruta
			string[] splittedPath = statPath.Split(new Char[] { '/' }, 2);

			IEntity root = null;
			if(splittedPath[0] != null && splittedPath[0] != string.Empty){
				root = EntitySystem.EntitySystem.FindEntity(splittedPath[0]);
			} else {
				//nos quedamos con el resto
				splittedPath = splittedPath[1].Split(new Char[] { '/' }, 2);
				root = EntitySystem.EntitySystem.FindEntity(splittedPath[0]);
			}
			if(root != null)
			{
				// A path without a second part names the root's own stat.
				return getStatOrCreate(root, splittedPath.Length > 1 ? splittedPath[1] : string.Empty);
			}
			return null;
		}
	}
}
