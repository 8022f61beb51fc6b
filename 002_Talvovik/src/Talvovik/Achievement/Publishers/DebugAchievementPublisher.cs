/*
 * Achievement publisher that only writes each progress report to the Unity console, such as "Got
 * Badge [Gold] to 0.5", and stores nothing.
 */
using Talvovik.EntitySystem;

namespace Talvovik.Achievement.Publishers
{
	
	public class DebugAchievementPublisher : IAchievementPublisher
	{
		public DebugAchievementPublisher ()
		{
		}
		
		public void ReportProgress (IEntity badge, double progress)
		{
			UnityEngine.Debug.Log( "Got Badge [" + badge.Name + "] to " + progress );
		}
	}
}
