using System.IO;
using Talvovik.EntitySystem;
using Petogotchi.Example;
using UnityEngine;
using Xunit;

namespace Petogotchi.Tests
{
	public class TutorialTests
	{
		static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "petogotchi-tutorial-tests");

		public TutorialTests()
		{
			EntitySystem.Clear();
			Application.persistentDataPath = DataFolder;
			PlayerPrefs.DeleteAll();
		}

		static Vector3 Arrow()
		{
			return GameObject.Find("Tutorial/Arrow").transform.position;
		}

		[Fact]
		public void TheTutorialPointsAtEachStepsButtonAndTheNamingEndsIt()
		{
			Player player = new Player(DataFolder);
			player.Start();
			player.Wait(0.5f);
			player.Execute("press LaunchTutorial");
			Assert.True(TutorialBehaviour.tutorialActive);
			Assert.Equal(ScenarioManager.Rooms.Kitchen, ScenarioManager.GetCurrentRoom());
			Vector3 shop = GameObject.Find("DownIteractuablePanelManager/Kitchen/ButtonShop").transform.position;
			Assert.Equal(new Vector3(shop.x, shop.y + 0.25f, Arrow().z), Arrow());
			tk2dSprite back = GameObject.Find("Tutorial/BackImage").GetComponent<tk2dSprite>();
			Assert.Equal(back.GetSpriteIdByName("TutorialShade"), back.spriteId);
			Assert.NotNull(GameObject.Find("AdviceText(Clone)"));

			player.Execute("press DownIteractuablePanelManager/Kitchen/ButtonShop");
			player.Execute("tap GUI/StoreScroller 2");
			player.Execute("tap GUI/StoreScroller 0");
			player.Execute("tap GUI/StoreScroller 0");
			Vector3 list = GameObject.Find("GUI/StoreScroller").transform.position;
			Assert.Equal(new Vector3(list.x, list.y + 0.3f, Arrow().z), Arrow());

			player.Execute("tap GUI/StoreScroller 0");
			Vector3 buy = GameObject.Find("FittingRoom/ButtonBuy").transform.position;
			Assert.Equal(new Vector3(buy.x, buy.y + 0.25f, Arrow().z), Arrow());
			player.Execute("press BuyFittedObject");
			Vector3 social = GameObject.Find("PanelOptions/ButtonSocial").transform.position;
			Assert.Equal(new Vector3(social.x - 0.25f, social.y, Arrow().z), Arrow());

			// The name saved ends the tutorial, its closing advice left up.
			SetNamePopUpManager naming = GameObject.Find("GUI").GetComponent<SetNamePopUpManager>();
			player.Execute("press LaunchSocialScroller");
			naming.AlreadySaved();
			player.Wait(0.1f);
			Assert.False(TutorialBehaviour.tutorialActive);
			Assert.Null(GameObject.Find("Tutorial/Arrow"));
			Assert.NotNull(GameObject.Find("AdviceText(Clone)"));

			// A naming that fails ends it too, and closes the advice.
			player.Execute("press LaunchTutorial");
			Assert.True(TutorialBehaviour.tutorialActive);
			naming.LaunchUnblockPopup();
			naming.Error("ErrorNetwork");
			player.Wait(0.1f);
			Assert.False(TutorialBehaviour.tutorialActive);
			Assert.Null(GameObject.Find("Tutorial/Arrow"));
			Assert.Null(GameObject.Find("AdviceText(Clone)"));
		}
	}
}
