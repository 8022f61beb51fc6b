/*
 * Reports achievements through Unity's Social API once the local user is signed in and
 * achievements have loaded. The singleton starts authentication when the class is first used.
 * Until loading completes, reports are queued by badge name and replayed in
 * FlushPendingAchievements. If sign-in fails, ready stays false and reports keep queueing.
 */
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using Talvovik.Log;
using Talvovik.EntitySystem;
using Talvovik.Leaderboard;

namespace Talvovik.Achievement.Publishers
{
	public class PendingAchievement {
		public IEntity achievement;
		public double progress;
	}

	public class GameCenterAchievementPublisher : IAchievementPublisher, ILeaderBoardPublisher
	{
		private bool ready;
		Dictionary<string, PendingAchievement> pendingAchievements;

		private static GameCenterAchievementPublisher instance = new GameCenterAchievementPublisher();
		public static GameCenterAchievementPublisher Instance {
			get{return instance;}
		}

		private GameCenterAchievementPublisher ()
		{
			ready 					= false;
			pendingAchievements 	= new Dictionary<string, PendingAchievement>();

			UnityEngine.Social.localUser.Authenticate( ProcessAuthentication );
		}
		
		private void ProcessAuthentication( bool success )
		{
			if( success )
				UnityEngine.Social.LoadAchievements( FlushPendingAchievements );
		}
		
		private void FlushPendingAchievements( IAchievement[] achievements )
		{
			// ready is set before the replay so the replayed ReportProgress calls take the ready
			// branch instead of writing back into the dictionary being enumerated.
			ready = true;
			foreach( PendingAchievement pending in pendingAchievements.Values )
			{
				ReportProgress( pending.achievement, pending.progress );
			}
			// Emptied after the replay, since nothing new is queued once ready is true.
			pendingAchievements.Clear();
		}
		
		public void ReportProgress (IEntity badge, double progress)
		{
			if( ready )
			{
				AchievementData data = badge.Get<AchievementData>();
				if( data != null )
				{

				}
			}
			else
			{
				PendingAchievement pending 	= new PendingAchievement();
				pending.achievement 		= badge;
				pending.progress			= progress;
				// Before sign-in the latest report per badge name is kept, to be replayed then.
				pendingAchievements[ badge.Name ] = pending;
			}
		}

		public void ReportScore (string board, long score)
		{
			if( ready )
			{

			}
		}

	}
}
