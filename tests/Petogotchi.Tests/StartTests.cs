/*
 * Tests start the game either through the Player or from the "Talvovik" scene alone, then check
 * what was loaded: the scene reached, stat values, entities and translated text. Each test begins
 * with an empty entity system and saves aimed at its own temporary folder. Values carry from one
 * start to the next only through what was saved.
 */
using System.IO;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;
using Petogotchi.Example;
using UnityEngine;
using Xunit;

namespace Petogotchi.Tests
{
	public class StartTests
	{
		/// <summary>
		/// xUnit builds a new class instance for every test, so every test gets its own fresh
		/// folder.
		/// </summary>
		readonly string DataFolder = Directory.CreateTempSubdirectory().FullName;

		public StartTests()
		{
			// Without this, FindEntity would still find entities left by an earlier test.
			EntitySystem.Clear();
			Application.persistentDataPath = DataFolder;
		}

		/// <summary>"Talvovik" as the loader scene makes it, alone in a scene, run for frames (the first runs Start).</summary>
		TalvovikManager StartManager(int frames)
		{
			// Only the construction of the Player matters here; the instance is not kept.
			new Player(DataFolder);
			Engine.RegisterScene("Talvovik", () => Scenes.Talvovik());
			Engine.LoadScene(4);
			for (int i = 0; i < frames; i++)
				Engine.Frame();
			return TalvovikManager.Instance;
		}

		[Fact]
		public void TheStartLoadsTheDataThenMainScene()
		{
			new Player(DataFolder).Start();
			Assert.Equal("MainScene", Application.loadedLevelName);
			Assert.Same(TalvovikManager.Instance, GameObject.Find("Talvovik").GetComponent<TalvovikManager>());
			Assert.Equal(500, TalvovikManager.Instance.attributes["Coins"].Value);
			Assert.NotNull(EntitySystem.FindEntity("Store"));
			Assert.NotNull(EntitySystem.FindEntity("Items/Body"));
			Assert.Equal("Kitchen", TextManager.GetTranslatedText("Kitchen"));
		}

		[Fact]
		public void ANewVersionRunsTheFixesBeforeMainScene()
		{
			string save = "[{\"name\": \"Stats\", \"children\": [{\"name\": \"Attributes\", \"children\": [" +
				"{\"name\": \"Level\", \"components\": {\"IStat\": {\"Value\": 3}}}, {\"name\": \"Size\", \"components\": {\"IStat\": {\"Value\": 70}}}]}]}]";
			// With version 1.0 the saved Size of 70 loads unchanged; with version 0.9 the same
			// save loads as 67.
			PlayerPrefs.SetString("Version", "1.0");
			PlayerPrefs.SetString(TalvovikManager.SAVE_KEY, save);
			new Player(DataFolder).Start();
			Assert.Equal(70, TalvovikManager.Instance.attributes["Size"].Value);

			PlayerPrefs.SetString("Version", "0.9");
			// The save is written again so the second start reads the same data as the first.
			PlayerPrefs.SetString(TalvovikManager.SAVE_KEY, save);
			new Player(DataFolder).Start();
			Assert.Equal("MainScene", Application.loadedLevelName);
			Assert.Equal(67, TalvovikManager.Instance.attributes["Size"].Value);
		}

		[Fact]
		public void AChangedStatSavedIsBackAfterAFreshLoad()
		{
			TalvovikManager t = StartManager(1);
			t.attributes["Coins"].Value = 1234;
			t.Save();
			t = StartManager(1);
			Assert.Equal(1234, t.attributes["Coins"].Value);
			// Food and its Recovery were never changed, so these asserts check that the values
			// loaded from data sit next to the saved coins.
			Assert.Equal(80, t.attributes["Food"].Value);
			Assert.Equal(-20, EntitySystem.FindEntity("Stats/Attributes/Food/Recovery").Get<IStat>().Value);
			Assert.Equal("Level up!", TextManager.GetTranslatedText("LevelUp"));
		}

		/// <summary>The visits in a row start again after a gap of days (ProgressTests has the next day's reward).</summary>
		[Fact]
		public void AGapOfSeveralDaysStartsTheVisitsInARowAgain()
		{
			TalvovikManager t = StartManager(2);
			// Moving the last session three days back breaks the run of five. After the restart
			// the run reads 1 and the total reads 2, and coins read 700 against the 500 a plain
			// start gives.
			t.timeAttributes.LastSessionDate.Value -= 3;
			t.timeAttributes.ConsecutiveSessions.Value = 5;
			t.Save();
			t = StartManager(2);
			Assert.Equal(new[] { 1, 2, 700 }, new[] { t.timeAttributes.ConsecutiveSessions.Value, t.timeAttributes.TotalSessions.Value, t.attributes["Coins"].Value });
		}

		[Fact]
		public void AnActionWhoseConsumableCannotBePaidGrantsNothing()
		{
			TalvovikManager t = StartManager(1);
			t.attributes["Energy"].Value = 3;
			// With Energy at 3, ActionPlay cannot be paid, so doAction returns false and Happiness
			// and Coins keep their start values of 80 and 500.
			Assert.False(t.doAction("ActionPlay"));
			Assert.Equal(new[] { 80, 500 }, new[] { t.attributes["Happiness"].Value, t.attributes["Coins"].Value });
		}
	}
}
