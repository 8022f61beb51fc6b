using System;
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
		static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "petogotchi-start-tests");

		public StartTests()
		{
			EntitySystem.Clear();
			Application.persistentDataPath = DataFolder;
			PlayerPrefs.DeleteAll();
		}

		/// <summary>"Talvovik" as the loader scene makes it, alone in a scene, run for frames (the first runs Start).</summary>
		static TalvovikManager StartManager(int frames)
		{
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
			PlayerPrefs.SetString("Version", "1.0");
			PlayerPrefs.SetString(TalvovikManager.SAVE_KEY, save);
			new Player(DataFolder).Start();
			Assert.Equal(70, TalvovikManager.Instance.attributes["Size"].Value);

			PlayerPrefs.SetString("Version", "0.9");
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
			Assert.Equal(80, t.attributes["Food"].Value);
			Assert.Equal(-20, EntitySystem.FindEntity("Stats/Attributes/Food/Recovery").Get<IStat>().Value);
			Assert.Equal("Level up!", TextManager.GetTranslatedText("LevelUp"));
		}

		[Fact]
		public void TimeAttributesCountDaysAndANewDayGivesTheDailyReward()
		{
			int finished = 0;
			TalvovikManager t = StartManager(0);
			t.OnFinishLoading += () => finished++;
			Engine.Frame();
			Assert.Equal(1, finished);
			Assert.Equal(1, t.timeAttributes.NewDayFlag.Value);
			Assert.Equal(500, t.attributes["Coins"].Value);
			Engine.Frame();
			Assert.Equal(1, finished);
			Assert.Equal(600, t.attributes["Coins"].Value);
			Assert.Equal(0, t.timeAttributes.NewDayFlag.Value);
			int today = t.timeAttributes.LastSessionDate.Value;
			Assert.Equal(new[] { today, 0, 1, 1 }, new[] { t.timeAttributes.FirstRunDate.Value, t.timeAttributes.Age.Value, t.timeAttributes.ConsecutiveSessions.Value, t.timeAttributes.TotalSessions.Value });

			// Next day.
			t.timeAttributes.LastSessionDate.Value = today - 1;
			t.timeAttributes.FirstRunDate.Value = today - 1;
			t.Save();
			t = StartManager(2);
			Assert.Equal(new[] { 1, 2, 2, 700 }, new[] { t.timeAttributes.Age.Value, t.timeAttributes.ConsecutiveSessions.Value, t.timeAttributes.TotalSessions.Value, t.attributes["Coins"].Value });

			// A gap of several days.
			t.timeAttributes.LastSessionDate.Value = today - 3;
			t.Save();
			t = StartManager(2);
			Assert.Equal(new[] { 1, 3, 800 }, new[] { t.timeAttributes.ConsecutiveSessions.Value, t.timeAttributes.TotalSessions.Value, t.attributes["Coins"].Value });

			// Same day: nothing changes.
			t = StartManager(2);
			Assert.Equal(new[] { 1, 3, 800, 0 }, new[] { t.timeAttributes.ConsecutiveSessions.Value, t.timeAttributes.TotalSessions.Value, t.attributes["Coins"].Value, t.timeAttributes.NewDayFlag.Value });
		}

		[Fact]
		public void ActionsGrantRewardsAndExpRaisesLevel()
		{
			TalvovikManager t = StartManager(1);
			Assert.True(t.doAction("ActionFeedFood"));
			Assert.Equal(new[] { 100, 505, 5 }, new[] { t.attributes["Food"].Value, t.attributes["Coins"].Value, t.attributes["CurrentExp"].Value });

			// An action whose consumable cannot be paid grants nothing.
			t.attributes["Energy"].Value = 3;
			Assert.False(t.doAction("ActionPlay"));
			Assert.Equal(new[] { 80, 505 }, new[] { t.attributes["Happiness"].Value, t.attributes["Coins"].Value });

			// Exp for three levels: each pays 100 exp and gives 50 coins (the level-5 achievement opens its pop-up in MainScene: ProgressTests).
			t.attributes["CurrentExp"].Value = 330;
			Assert.Equal(new[] { 4, 30, 505 + 3 * 50 }, new[] { t.attributes["Level"].Value, t.attributes["CurrentExp"].Value, t.attributes["Coins"].Value });
		}
	}
}
