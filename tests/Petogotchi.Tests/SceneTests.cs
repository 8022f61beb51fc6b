using System;
using System.IO;
using Petogotchi.Example;
using Talvovik.EntitySystem;
using UnityEngine;
using Xunit;

namespace Petogotchi.Tests
{
	/// <summary>The scenes the player loads; its helpers start a game and read a screen for the other tests.</summary>
	public class SceneTests
	{
		public SceneTests()
		{
			EntitySystem.Clear();
		}

		/// <summary>A game started in the folder (else a new one), after its first second.</summary>
		internal static Player Started(string folder = null)
		{
			Player player = new Player(folder ?? Directory.CreateTempSubdirectory().FullName);
			player.Start();
			player.Wait(1);
			return player;
		}

		internal static string Text(string path)
		{
			return GameObject.Find(path).GetComponent<tk2dTextMesh>().text;
		}

		/// <summary>The row of the list whose data is that, or -1.</summary>
		internal static int Row(UIScrollList list, string data)
		{
			for (int i = 0; i < list.Count; i++)
				if (list.GetItem(i).Data.ToString() == data)
					return i;
			return -1;
		}

		[Fact]
		public void TheStartReachesMainSceneWhoseFramesRunTenSecondsWithNoError()
		{
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				Player player = Started();
				Assert.Equal("MainScene", Application.loadedLevelName);
				player.Wait(10);
				Assert.Equal("MainScene", Application.loadedLevelName);
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.DoesNotContain("[error]", log.ToString());
		}
	}
}
