// The Unity player's part: registers the scenes, loads scene 0, runs frames and reads commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Petogotchi.Example
{
	/// <summary>
	/// Starts the game as the built player would and runs it by commands, one a line:
	/// "wait &lt;seconds&gt;" (runs frames), "pause", "resume", "quit", and the input commands of PlayerInput.cs.
	/// Add a command to Commands.
	/// </summary>
	public partial class Player
	{
		public readonly Dictionary<string, Action<string[]>> Commands;

		/// <summary>A fresh engine with the game's scenes; PlayerPrefs and files go to dataFolder.</summary>
		public Player(string dataFolder, float frameStep = 1f / 30f, int screenWidth = 640, int screenHeight = 960)
		{
			Engine.Reset();
			Engine.frameStep = frameStep;
			Application.persistentDataPath = dataFolder;
			Resources.folder = FindResources();
			Screen.width = screenWidth;
			Screen.height = screenHeight;
			Engine.RegisterScene("Loader", Scenes.Loader);
			Engine.RegisterScene("MainScene", Scenes.MainScene);
			Engine.RegisterScene("PetoJump", Scenes.PetoJump);
			Engine.RegisterScene("Match-3", Scenes.Match3);
			Commands = new Dictionary<string, Action<string[]>>
			{
				{ "wait", a => Wait(float.Parse(a[1], CultureInfo.InvariantCulture)) },
				{ "pause", a => Engine.Broadcast("OnApplicationPause", true) },
				{ "resume", a => Engine.Broadcast("OnApplicationPause", false) },
				{ "quit", a => Quit() }
			};
			AddInputCommands();
		}

		/// <summary>The game's Resources folder, found above the program's folder.</summary>
		private static string FindResources()
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
				if (File.Exists(Path.Combine(dir.FullName, "Petogotchi.sln")))
					return Path.Combine(dir.FullName, "001_part", "Resources");
			return null;
		}

		/// <summary>Loads scene 0 and runs the first frame.</summary>
		public void Start()
		{
			Engine.LoadScene(0);
			Engine.Frame();
		}

		/// <summary>Runs the frames of that many seconds.</summary>
		public void Wait(float seconds)
		{
			for (int i = (int)Math.Ceiling(seconds / Engine.frameStep - 1e-3); i > 0 && !Engine.hasQuit; i--)
				Engine.Frame();
		}

		public void Quit()
		{
			Application.Quit();
			if (!Engine.hasQuit)
				Engine.Frame();
		}

		/// <summary>Runs one command line.</summary>
		public void Execute(string line)
		{
			// A '#' starts a comment, as in the README's sessions.
			string[] words = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			Action<string[]> command;
			if (words.Length == 0)
				return;
			if (Commands.TryGetValue(words[0], out command))
				command(words);
			else
				Console.WriteLine("[player] unknown command: " + line);
		}

		/// <summary>Starts, runs the commands until the game quits or the input ends, then quits.</summary>
		public void Run(TextReader input)
		{
			Start();
			string line;
			while (!Engine.hasQuit && (line = input.ReadLine()) != null)
				Execute(line);
			Quit();
		}

		/// <summary>
		/// Options: --data &lt;folder&gt; (else $PETOGOTCHI_DATA, else a folder in the temp dir),
		/// --screen &lt;width&gt;x&lt;height&gt;, --step &lt;seconds a frame&gt;; then a command file, else stdin.
		/// </summary>
		public static int Main(string[] args)
		{
			string data = Environment.GetEnvironmentVariable("PETOGOTCHI_DATA") ?? Path.Combine(Path.GetTempPath(), "petogotchi-data");
			string file = null, screen = "640x960";
			float step = 1f / 30f;
			for (int i = 0; i < args.Length; i++)
				if (args[i] == "--data")
					data = args[++i];
				else if (args[i] == "--screen")
					screen = args[++i];
				else if (args[i] == "--step")
					step = float.Parse(args[++i], CultureInfo.InvariantCulture);
				else
					file = args[i];
			string[] size = screen.Split('x');
			Player player = new Player(data, step, int.Parse(size[0]), int.Parse(size[1]));
			using (TextReader input = file == null ? Console.In : File.OpenText(file))
				player.Run(input);
			return 0;
		}
	}
}
