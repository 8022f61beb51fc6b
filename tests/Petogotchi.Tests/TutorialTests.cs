/*
 * Walks the tutorial from launch to its end. At each step it checks where the arrow stands next to
 * that step's button and what advice is shown. Started and Row come from SceneTests through the
 * static using. The tutorial ends either when the name is saved or when naming fails.
 */
using Talvovik.EntitySystem;
using Petogotchi.Example;
using UnityEngine;
using Xunit;

using static Petogotchi.Tests.SceneTests;

namespace Petogotchi.Tests
{
	public class TutorialTests
	{
		static Vector3 Arrow()
		{
			// This is the arrow's world position; the asserts compare it with a button's position
			// plus an offset and keep the arrow's own z.
			return GameObject.Find("Tutorial/Arrow").transform.position;
		}

		[Fact]
		public void TheTutorialPointsAtEachStepsButtonAndTheNamingEndsIt()
		{
			Player player = Started();
			player.Execute("press LaunchTutorial");
			Assert.True(TutorialBehaviour.tutorialActive);
			Assert.Equal(ScenarioManager.Rooms.Kitchen, ScenarioManager.GetCurrentRoom());
			Vector3 food = GameObject.Find("InteractuableFood").transform.position;
			// The arrow sits 0.25 above the food, so food at (1, 2) would put it at (1, 2.25).
			Assert.Equal(new Vector3(food.x, food.y + 0.25f, Arrow().z), Arrow());
			tk2dSprite back = GameObject.Find("Tutorial/BackImage").GetComponent<tk2dSprite>();
			Assert.Equal(back.GetSpriteIdByName("TutorialShade"), back.spriteId);
			Assert.NotNull(GameObject.Find("AdviceText(Clone)"));

			// The pet eats one apple, then the shop's step follows.
			player.Execute("drag InteractuableFood Pet");
			// Waiting 3 lets the pet eat. Two apples remain in the kitchen's food inventory, and
			// the advice moves on to the shop.
			player.Wait(3);
			Assert.Equal(2, EntitySystem.FindEntity("Stats/Inventory/Kitchen/Food/Apple").Get<Talvovik.Mechanics.IStat>().Value);
			Assert.Equal("Open the shop and choose Closet, Clothes, T-shirts.", GameObject.Find("AdviceText(Clone)/DescriptionText").GetComponent<tk2dTextMesh>().text);

			player.Execute("press DownIteractuablePanelManager/Kitchen/ButtonShop");
			// These taps walk the store list down to its items, where the arrow points 0.3 above
			// the list.
			player.Execute("tap GUI/StoreScroller 2");
			player.Execute("tap GUI/StoreScroller 0");
			player.Execute("tap GUI/StoreScroller 0");
			Vector3 list = GameObject.Find("GUI/StoreScroller").transform.position;
			Assert.Equal(new Vector3(list.x, list.y + 0.3f, Arrow().z), Arrow());

			player.Execute("tap GUI/StoreScroller 0");
			Vector3 buy = GameObject.Find("FittingRoom/ButtonBuy").transform.position;
			Assert.Equal(new Vector3(buy.x, buy.y + 0.25f, Arrow().z), Arrow());
			player.Execute("press BuyFittedObject");
			Vector3 inventory = GameObject.Find("PanelOptions/ButtonInventory").transform.position;
			// After buying, the arrow sits 0.25 to the left of the inventory button instead of
			// above it.
			Assert.Equal(new Vector3(inventory.x - 0.25f, inventory.y, Arrow().z), Arrow());
			player.Execute("press LaunchInventoryScroller");
			foreach (string section in new[] { "Closet", "Clothes", "TShirts" })
				player.Execute("tap GUI/InventoryScroller " + Row(GameObject.Find("GUI/InventoryScroller").GetComponent<UIScrollList>(), section));
			Vector3 items = GameObject.Find("GUI/InventoryScroller").transform.position;
			Assert.Equal(new Vector3(items.x, items.y + 0.3f, Arrow().z), Arrow());
			// Tapping an item in the list moves the arrow on to the social button.
			player.Execute("tap GUI/InventoryScroller 1");
			Vector3 social = GameObject.Find("PanelOptions/ButtonSocial").transform.position;
			Assert.Equal(new Vector3(social.x - 0.25f, social.y, Arrow().z), Arrow());

			// The name saved ends the tutorial, its closing advice left up.
			SetNamePopUpManager naming = GameObject.Find("GUI").GetComponent<SetNamePopUpManager>();
			player.Execute("press LaunchSocialScroller");
			// The back key leaves the naming up: there is no way past it but a name.
			player.Execute("key Escape");
			player.Wait(0.1f);
			Assert.NotNull(GameObject.Find("PopUpContentTypeB(Clone)"));
			// AlreadySaved is called directly to stand for a completed save.
			naming.AlreadySaved();
			player.Wait(0.1f);
			Assert.False(TutorialBehaviour.tutorialActive);
			Assert.Null(GameObject.Find("Tutorial/Arrow"));
			Assert.NotNull(GameObject.Find("AdviceText(Clone)"));

			// A naming that fails ends it too, and closes the advice.
			player.Execute("press LaunchTutorial");
			Assert.True(TutorialBehaviour.tutorialActive);
			// The unblock popup is launched before Error reports the failure.
			naming.LaunchUnblockPopup();
			naming.Error("ErrorNetwork");
			player.Wait(0.1f);
			Assert.False(TutorialBehaviour.tutorialActive);
			Assert.Null(GameObject.Find("Tutorial/Arrow"));
			// Unlike a saved name, the failure also removes the advice text.
			Assert.Null(GameObject.Find("AdviceText(Clone)"));
		}
	}
}
