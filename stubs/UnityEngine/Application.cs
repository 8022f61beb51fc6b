// Stand-in for UnityEngine.Application and SystemLanguage: data folder, scene loading, quit.
using System;
using System.IO;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		Catalan,
		English,
		Spanish
	}

	public static partial class Application
	{
		private static string dataFolder = Path.Combine(Path.GetTempPath(), "petogotchi-data");

		/// <summary>The player's data folder (PlayerPrefs, screenshots); a setting of the player.</summary>
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataFolder); return dataFolder; }
			set { dataFolder = value; }
		}

		public static string dataPath { get { return persistentDataPath; } }

		public static SystemLanguage systemLanguage = SystemLanguage.English;

		/// <summary>The name the loaded scene was registered under.</summary>
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }

		/// <summary>Replaces the scene at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }

		public static void LoadLevel(int index) { Engine.RequestLoad(index); }

		/// <summary>Ends the run at the end of the frame, after OnApplicationQuit.</summary>
		public static void Quit() { Engine.quitRequested = true; }

		/// <summary>There is no browser: the address is logged.</summary>
		public static void OpenURL(string url) { Debug.Log("[url] " + url); }
	}
}
