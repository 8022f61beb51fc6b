using System;
using System.IO;
using System.Reflection;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;
using UnityEngine;
using Xunit;

namespace Petogotchi.Tests
{
	public class StartTests
	{
		public StartTests()
		{
			EntitySystem.Clear();
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "petogotchi-start-tests");
			PlayerPrefs.DeleteAll();
		}

		static TextAsset Data(string name)
		{
			string dir = AppContext.BaseDirectory;
			while (!Directory.Exists(Path.Combine(dir, "001_part")))
				dir = Path.GetDirectoryName(dir);
			return new TextAsset(name, File.ReadAllText(Path.Combine(dir, "001_part/Resources/Data", name + ".json")));
		}

		static void Send(MonoBehaviour behaviour, string message)
		{
			behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(behaviour, null);
		}

		/// <summary>A TalvovikManager on "Talvovik" as the loader scene has it, started and run for frames.</summary>
		static TalvovikManager StartManager(int frames)
		{
			TalvovikManager t = new GameObject("Talvovik").AddComponent<TalvovikManager>();
			t.configFiles = Array.ConvertAll(new[] { "Stats", "Actions", "Rewards", "Texts" }, n => new TalvovikAsset { configFile = Data(n) });
			t.componentDescriptors = new[] {
				new ComponentDescriptor { interfaceName = "IStat", implementationName = "BaseStat" },
				new ComponentDescriptor { interfaceName = "IRequirement", implementationName = "BaseRequirement" },
				new ComponentDescriptor { interfaceName = "IReward", implementationName = "BaseReward" },
				new ComponentDescriptor { interfaceName = "IConsumable", implementationName = "BaseConsumable" },
				new ComponentDescriptor { interfaceName = "IDescription", implementationName = "Description" },
				new ComponentDescriptor { interfaceName = "AchievementData", implementationName = "AchievementData" },
			};
			t.achievementAsset = new AchievementAsset { configFile = Data("Achievements"), rootEntity = "Achievements", baseStatEntity = "Stats/Attributes" };
			Send(t, "Awake");
			Send(t, "Start");
			for (int i = 0; i < frames; i++)
				Send(t, "Update");
			return t;
		}

		[Fact]
		public void AChangedStatSavedIsBackAfterAFreshLoad()
		{
			TalvovikManager t = StartManager(0);
			t.attributes["Coins"].Value = 1234;
			t.Save();
			t = StartManager(0);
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
			Send(t, "Update");
			Assert.Equal(1, finished);
			Assert.Equal(1, t.timeAttributes.NewDayFlag.Value);
			Assert.Equal(500, t.attributes["Coins"].Value);
			Send(t, "Update");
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
			TalvovikManager t = StartManager(0);
			Assert.True(t.doAction("ActionFeedFood"));
			Assert.Equal(new[] { 100, 505, 5 }, new[] { t.attributes["Food"].Value, t.attributes["Coins"].Value, t.attributes["CurrentExp"].Value });

			// An action whose consumable cannot be paid grants nothing.
			t.attributes["Energy"].Value = 3;
			Assert.False(t.doAction("ActionPlay"));
			Assert.Equal(new[] { 80, 505 }, new[] { t.attributes["Happiness"].Value, t.attributes["Coins"].Value });

			// Exp for four levels: each pays 100 exp and gives 50 coins; level 5 completes an achievement.
			t.attributes["CurrentExp"].Value = 430;
			Assert.Equal(new[] { 5, 80, 505 + 4 * 50 + 200 }, new[] { t.attributes["Level"].Value, t.attributes["CurrentExp"].Value, t.attributes["Coins"].Value });
			Assert.Equal(1, EntitySystem.FindEntity("Stats/Attributes/Badges/Grown-5").Get<IStat>().Value);
		}
	}
}
