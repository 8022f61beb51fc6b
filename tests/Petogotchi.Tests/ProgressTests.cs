/*
 * Drives the game through its scenes the way a player would and checks levelling, daily rewards,
 * achievements and the tutorial by reading stats, pop-up texts and sprite state. Each test starts
 * the game in a fresh temporary folder through the shared Started helper, and a folder reused
 * after Quit acts as the same device restarting. Start, PopUp and Text work as one chain: open a
 * pop-up with a player command, find it by its title, then read a text mesh under it by a child
 * path. Player.Wait after a command gives the scene time to react before anything is asserted.
 */
using System.IO;
using Petogotchi.Example;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;
using UnityEngine;
using Xunit;

using static Petogotchi.Tests.SceneTests;

namespace Petogotchi.Tests
{
	/// <summary>Level up, level stats, daily reward, achievements and the tutorial, in the player's scenes.</summary>
	public class ProgressTests
	{
		/// <summary>
		/// EntitySystem and FriendViewManager.friendView are static, so they are reset here to keep
		/// one test's entities or friend view from reaching the next test.
		/// </summary>
		public ProgressTests()
		{
			EntitySystem.Clear();
			FriendViewManager.friendView = false;
		}

		/// <summary>Starts the game in the folder; on a first install the tutorial offer is closed unless kept.</summary>
		static Player Start(string folder, bool keepOffer = false)
		{
			Player player = Started(folder);
			// PopUp is checked first because a restart in a folder that has already been used
			// opens no offer, and pressing a close button that is not there would then fail.
			if (!keepOffer && PopUp("TUTORIAL") != null)
			{
				player.Execute("press PopUpContainer(Clone)/ButtonClose");
				// The short wait lets the close take effect before the caller looks for other
				// pop-ups.
				player.Wait(0.1f);
			}
			return player;
		}

		/// <summary>The open pop-up with that (upper-cased) title, or null.</summary>
		static Transform PopUp(string title)
		{
			// The title must match exactly, so callers pass upper-case titles; the daily reward
			// pop-up has an empty title and is found with "".
			foreach (PopUpContainer c in Object.FindObjectsOfType(typeof(PopUpContainer)))
				if (c.title == title)
					return c.transform;
			return null;
		}

		static string Text(Transform root, string path)
		{
			// FindChild returns null for a path that is not there, so a wrong path fails here with
			// a null reference rather than a failed assertion.
			return root.FindChild(path).GetComponent<tk2dTextMesh>().text;
		}

		static int Stat(string name)
		{
			return TalvovikManager.Instance.attributes[name].Value;
		}

		[Fact]
		public void ExpFromAnActionRaisesTheLevelAndTheLevelPopUpsShowIt()
		{
			Player player = Start(Directory.CreateTempSubdirectory().FullName);
			// 0.62 is the pet's scale before any growth, which later steps compare against.
			Assert.Equal(0.62f, GameObject.Find("Pet").transform.localScale.x, 3);
			// At 98 experience, feeding crosses 100: 3 carries into level 2, the stats pop-up
			// shows it as 3/100, and coins rise by 5 for the action plus the 50 of the level-up.
			TalvovikManager.Instance.attributes["CurrentExp"].Value = 98;
			int coins = Stat("Coins"), size = Stat("Size");
			TalvovikManager.Instance.doAction("ActionFeedFood");
			player.Wait(0.1f);
			Assert.Equal(new[] { 2, 3, coins + 5 + 50 }, new[] { Stat("Level"), Stat("CurrentExp"), Stat("Coins") });
			Assert.True(Stat("Size") > size);
			// The pet's scale follows the Size stat divided by 100.
			Assert.Equal(Stat("Size") / 100f, GameObject.Find("Pet").transform.localScale.x, 3);
			Transform levelUp = PopUp("LEVEL UP!");
			Assert.Equal("2", Text(levelUp, "PopUp2ContentTypeB(Clone)/LevelText"));
			Assert.Equal("+ 50", Text(levelUp, "PopUp2ContentTypeB(Clone)/SizeText"));
			player.Execute("press PopUp2ContentTypeB(Clone)/ButtonOk");
			player.Wait(0.1f);
			Assert.Null(PopUp("LEVEL UP!"));

			player.Execute("press LaunchLevelPopUp");
			Transform stats = PopUp("PETO");
			Assert.Equal("2", Text(stats, "PopUpContentTypeE(Clone)/LevelText"));
			Assert.Equal("Experience: 3/100", Text(stats, "PopUpContentTypeE(Clone)/DescriptionText"));
			Assert.Equal("Size: Baby", Text(stats, "PopUpContentTypeE(Clone)/SizeText"));
			Assert.Equal("Connect with Facebook", Text(stats, "PopUpContentTypeE(Clone)/facebookText"));
		}

		[Fact]
		public void TwoLevelsGainedAtOnceOpenOneLevelUpPopUp()
		{
			string folder = Directory.CreateTempSubdirectory().FullName;
			Start(folder).Quit();
			// The save is plain JSON in PlayerPrefs, so its stored CurrentExp of 0 is replaced
			// with 195 before the second start reads it; one feed from there is expected to reach
			// level 3.
			PlayerPrefs.SetString(TalvovikManager.SAVE_KEY, PlayerPrefs.GetString(TalvovikManager.SAVE_KEY)
				.Replace("{\"name\":\"CurrentExp\",\"components\":{\"IStat\":{\"Value\":0}}", "{\"name\":\"CurrentExp\",\"components\":{\"IStat\":{\"Value\":195}}"));
			Player player = Start(folder);
			TalvovikManager.Instance.doAction("ActionFeedFood");
			player.Wait(0.1f);
			Assert.Equal(3, Stat("Level"));
			// A single OK press is enough to close everything, which shows that both levels share
			// one pop-up.
			player.Execute("press PopUp2ContentTypeB(Clone)/ButtonOk");
			player.Wait(0.1f);
			Assert.Null(PopUp("LEVEL UP!"));
			Assert.Equal("3", GameObject.Find("StatsPanel/LevelText").GetComponent<tk2dTextMesh>().text);
		}

		[Fact]
		public void TheFirstStartOfANewDayGivesTheDailyRewardOnce()
		{
			string folder = Directory.CreateTempSubdirectory().FullName;
			Start(folder).Quit();
			TimeAttributes time = TalvovikManager.Instance.timeAttributes;
			// The manager can still be used after Quit, so the last session is moved one day back
			// and saved before the next start reads it.
			time.LastSessionDate.Value--;
			// With a multiplier of 2, the pop-up shows + 100 while the coins are expected to rise
			// by 200.
			TalvovikManager.Instance.attributes["CoinsRewardMultiplier"].Value = 2;
			TalvovikManager.Instance.Save();
			int coins = Stat("Coins");

			Player player = Start(folder);
			Transform daily = PopUp("");
			Assert.Equal("Visits in a row: 2", Text(daily, "PopUp2ContentTypeB(Clone)/DescriptionText"));
			Assert.Equal("+ 100", Text(daily, "PopUp2ContentTypeB(Clone)/SizeText"));
			Assert.Equal(coins + 100 + 100, Stat("Coins"));
			player.Quit();

			// A same-day restart: no reward, no pop-up.
			Start(folder);
			// The same-day restart must leave the coins at the 200 the first restart added.
			Assert.Null(PopUp(""));
			Assert.Equal(coins + 200, Stat("Coins"));
		}

		[Fact]
		public void AnAchievementIsGrantedOnceWithItsPopUpAndListedWithItsProgress()
		{
			string folder = Directory.CreateTempSubdirectory().FullName;
			Player player = Start(folder);
			int coins = Stat("Coins");
			// Level 4 with 100 experience levels up to 5, adding 50 coins and leaving 0
			// experience; Grown-5 then adds its 200 coins and 50 experience, for coins + 250 and
			// CurrentExp 50.
			TalvovikManager.Instance.attributes["Level"].Value = 4;
			TalvovikManager.Instance.attributes["CurrentExp"].Value = 100;
			player.Wait(0.1f);
			Assert.Equal(new[] { coins + 200 + 50, 50, 1 }, new[] { Stat("Coins"), Stat("CurrentExp"), EntitySystem.FindEntity("Stats/Attributes/Badges/Grown-5").Get<IStat>().Value });
			Transform popUp = PopUp("ACHIEVEMENT UNLOCKED!");
			Assert.Equal("Reach level 5", Text(popUp, "PopUp2ContentTypeB(Clone)/NameText"));
			Assert.Equal("+ 200", Text(popUp, "PopUp2ContentTypeB(Clone)/SizeText"));

			// Earned already: not granted again, in this run or the next.
			TalvovikManager.Instance.attributes["Level"].Value = 6;
			// Raising the level again right away adds nothing, because the badge stat already
			// reads 1.
			Assert.Equal(coins + 250, Stat("Coins"));
			player.Quit();
			// A restart in the same folder checks that the earned badge was saved and is still not
			// paid a second time.
			player = Start(folder);
			TalvovikManager.Instance.attributes["Level"].Value = 7;
			Assert.Equal(coins + 250, Stat("Coins"));

			player.Execute("press LaunchAchievementScroller");
			UIScrollList list = GameObject.Find("GUI/AchievementScroller").GetComponent<UIScrollList>();
			// Row is the shared helper that finds a list row by its data, so the test does not
			// depend on where Grown-5 sits in the list.
			int row = Row(list, "Grown-5");
			Transform grown = list.GetItem(row).transform, popular = list.GetItem(Row(list, "Popular-10")).transform;
			Assert.Equal(new[] { "Reach level 5", "+ 200", "+ 50", "Get 10 likes" },
				new[] { Text(grown, "TitleText"), Text(grown, "RewardText"), Text(grown, "ExperienceText"), Text(popular, "TitleText") });
			tk2dSprite icon = grown.FindChild("SelectableObjectBaseSprite").GetComponent<tk2dSprite>();
			Assert.Equal(icon.GetSpriteIdByName("AchievementIconBig"), icon.spriteId);
			// Tapping a row is expected to insert its description as the next row, so row + 1 is
			// read.
			player.Execute("tap AchievementScroller " + row);
			Assert.Equal("Your pet reached level 5.", Text(list.GetItem(row + 1).transform, "TitleText"));
		}

		[Fact]
		public void TheTutorialOfferedOnAFirstInstallStartsAndAQuitMidwayAsksFirst()
		{
			// keepOffer is true so the tutorial offer stays open and can be accepted.
			Player player = Start(Directory.CreateTempSubdirectory().FullName, true);
			Assert.Equal("Do you want to see how to take care of your pet?", Text(PopUp("TUTORIAL"), "PopUpContentTypeC(Clone)/DescriptionText"));
			player.Execute("press ButtonTry");
			Assert.True(TutorialBehaviour.tutorialActive);
			Assert.StartsWith("Drag the food", Text(GameObject.Find("AdviceText(Clone)").transform, "DescriptionText"));
			// Pressing the shop is an ordinary step taken while the tutorial is running, before
			// the quit dialog is tried.
			player.Execute("press Kitchen/ButtonShop");

			// No keeps it going; Yes stops it.
			player.Execute("press ButtonQuitTutorial");
			Assert.Equal("Do you want to leave the tutorial?", Text(PopUp("QUIT TUTORIAL"), "DialogContentTypeA(Clone)/TitleText"));
			player.Execute("press DialogContentTypeA(Clone)/ButtonNo");
			player.Wait(0.1f);
			Assert.True(TutorialBehaviour.tutorialActive);
			player.Execute("press ButtonQuitTutorial");
			player.Execute("press DialogContentTypeA(Clone)/ButtonYes");
			player.Wait(0.1f);
			Assert.False(TutorialBehaviour.tutorialActive);
			Assert.Null(PopUp("QUIT TUTORIAL"));
			Assert.Null(GameObject.Find("AdviceText(Clone)"));
			Assert.Null(GameObject.Find("Tutorial/ButtonQuitTutorial"));

			// LaunchTutorial restarts the tutorial after a quit, and its quit button comes back
			// with it.
			player.Execute("press LaunchTutorial");
			Assert.True(TutorialBehaviour.tutorialActive);
			Assert.NotNull(GameObject.Find("Tutorial/ButtonQuitTutorial"));
		}
	}
}
