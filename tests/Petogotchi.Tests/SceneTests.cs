using System;
using System.IO;
using Petogotchi.Example;
using Talvovik.EntitySystem;
using UnityEngine;
using Xunit;

namespace Petogotchi.Tests
{
	public class SceneTests
	{
		public SceneTests()
		{
			EntitySystem.Clear();
		}

		[Fact]
		public void TheStartReachesMainSceneWhoseFramesRunTenSecondsWithNoError()
		{
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				Player player = new Player(Directory.CreateTempSubdirectory().FullName);
				player.Start();
				player.Wait(1);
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
