// Stand-in for Unity's Social API (Game Center): authentication answers false.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
	}

	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		private class LocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback)
			{
				callback(false);
			}
		}

		private static readonly ILocalUser user = new LocalUser();

		public static ILocalUser localUser { get { return user; } }

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			// Always empty here; Unity loads the user's achievements from the active social
			// platform.
			callback(new IAchievement[0]);
		}
	}
}
