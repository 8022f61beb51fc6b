// Stand-in for UnityEngine.Application and SystemLanguage.
using System;
using System.IO;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		Catalan,
		English,
		Spanish,
		Unknown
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
	}
}
