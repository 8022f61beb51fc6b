// Stand-in for the Facebook sign-in SDK: signs in the user id named by the environment variable PETOGOTCHI_FACEBOOK_USER, else answers a login error.
using System;
using System.IO;
using Newtonsoft.Json;

public static class FacebookSignIn
{
	public const string UserVariable = "PETOGOTCHI_FACEBOOK_USER";

	/// <summary>The session is kept on the device (the data folder) until a login fails.</summary>
	private static string userId
	{
		get { return File.Exists(SessionFile) ? File.ReadAllText(SessionFile) : null; }
		set { if (value == null) File.Delete(SessionFile); else File.WriteAllText(SessionFile, value); }
	}

	private static string SessionFile { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "FacebookSession.txt"); } }

	public static bool IsLoggedIn { get { return userId != null; } }

	/// <summary>Signs in on the next frame: done(null) when the variable names a user, else done(the login error).</summary>
	public static void Login(Action<string> done)
	{
		PluginCallbacks.NextFrame(delegate
		{
			string id = Environment.GetEnvironmentVariable(UserVariable);
			userId = string.IsNullOrEmpty(id) ? null : id;
			done(userId == null ? "Facebook login error: no user (" + UserVariable + " is not set)" : null);
		});
	}

	/// <summary>Answers a graph request on the next frame: done(error, JSON text); "/me" answers {"id":"the user id"}.</summary>
	public static void GraphRequest(string path, Action<string, string> done)
	{
		PluginCallbacks.NextFrame(delegate
		{
			if (userId == null)
				done("not logged in", null);
			else if (path == "/me")
				done(null, "{\"id\":" + JsonConvert.ToString(userId) + "}");
			else
				done("unknown graph path " + path, null);
		});
	}
}
