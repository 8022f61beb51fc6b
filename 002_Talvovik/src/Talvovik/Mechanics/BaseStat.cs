/*
 * Integer stat component stored under the "Value" key; each assignment made while the component
 * has an entity is logged as "<entity name>.Value=<value>" before it is stored.
 */
#region using

using Talvovik.Log;
using Talvovik.EntitySystem;

#endregion
namespace Talvovik.Mechanics
{
	public class BaseStat : EntityComponent, IStat
	{
        public static readonly string VALUE = "Value";
		private static Logger log = new ErrorLogger("Talvovik.Mechanics.IStat");

		#region IStat members

		public int Value
		{
			get { return Get<int>(VALUE); }
			set { 

				if (Entity != null){
					log.debug( Entity.Name + "." + VALUE + "=" + value);
				}
				Set<int>(VALUE, value); 
			}
		}

		#endregion // IStat members

		public BaseStat()
		{
			this.Value = 0;
		}
		
		public BaseStat(int statValue)
		{
			this.Value = statValue;
		}
	}
}
