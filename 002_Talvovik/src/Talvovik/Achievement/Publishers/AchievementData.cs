/*
 * Component that marks an entity as a reportable achievement. Its Game Center identifier is stored
 * under the GAMECENTER_ID key and starts empty.
 */
using System;

using Talvovik.EntitySystem;

namespace Talvovik.Achievement.Publishers
{
	public class AchievementData : EntityComponent
	{	
		static public readonly String GAMECENTER_ID		= "GameCenterId";

		public AchievementData()
		{
			this.GameCenterId = string.Empty;
		}

		#region Data

		public String GameCenterId
		{
			get{
				return Get<String>( GAMECENTER_ID );
			}
			set{
				Set<String>( GAMECENTER_ID, value );
			}
		}

		#endregion
	}
}
