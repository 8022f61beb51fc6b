// The scene "MainScene": the pet, its rooms, the HUD, the menus and their pop-ups, as the game's code finds them.
using System;
using UnityEngine;
using static Petogotchi.Example.SceneParts;

namespace Petogotchi.Example
{
	/// <summary>
	/// Builds the whole scene in code, one GameObject for each object the game looks up. Object
	/// names, part names and ButtonScriptManager method names are plain strings, so the compiler
	/// never checks them; each must match the code that uses it exactly, or a rename shows up only
	/// at run time.
	/// </summary>
	internal static class MainSceneObjects
	{
		/// <summary>
		/// The roots are made in the order their Start calls need: the sprite collections before the
		/// equipment is drawn, the pet before the rooms. The camera shows x -1..1, y -1.5..1.5 on a 2:3 screen.
		/// </summary>
		public static void Build()
		{
			MainCamera(1.5f).AddComponent<SoundPlayer>();
			Add(null, "GameSpritesManager", 0, 0, 0, typeof(GameSpritesManager));
			Add(null, "GameMechanics", 0, 0, 0, typeof(GameMechanics));
			// This one dispatcher is passed to nearly every Button and Toggle below, each of which
			// names its method as a string. Its advice prefab is set here, with a DescriptionText
			// part.
			ButtonScriptManager bsm = Add(null, "ButtonScriptManager", 0, 0, 0, typeof(ButtonScriptManager)).GetComponent<ButtonScriptManager>();
			bsm.adviceObjectPrefab = Prefab("AdviceText", new Type[0], "DescriptionText");

			BuildPet();
			Add(null, "Shits", 0, 0, 0);
			// The z values stack the roots: rooms at 1 under Scenario at 0, the pet at -1,
			// LightsOff at -3, the bars, options and friend room at -4, GUI at -5, the tutorial at
			// -6 and the screenshot camera at -10. A new layer keeps its place only if its z falls
			// in the right gap.
			Add(null, "LightsOff", 0, 0, -3, typeof(tk2dSprite));
			BuildScenario();
			BuildHud(bsm);
			BuildRoomBars(bsm);
			BuildGui(bsm);

			GameObject tutorial = Add(null, "Tutorial", 0, 0, -6, typeof(TutorialBehaviour));
			Parts(tutorial, "BackImage", "FrontImage", "Arrow");
			// FindChild works only because Parts has just made a child named Arrow. FindChild
			// gives null for a missing name, and .gameObject would then throw.
			tutorial.transform.FindChild("Arrow").gameObject.AddComponent<ArrowDisplacement>();
			// GameObject.Find can only find the GUI root that BuildGui made above; if this ran
			// first, Find would give null and GetComponent would throw. This button targets
			// QuitTutorialDialogManager instead of the dispatcher.
			Button(tutorial, "ButtonQuitTutorial", 0.8f, 1.3f, GameObject.Find("GUI").GetComponent<QuitTutorialDialogManager>(), "LaunchQuitTutorialDialog");
			Add(null, "FacebookButtonManager", 0, 0, 0, typeof(FacebookButtonManager)).GetComponent<FacebookButtonManager>().tryingToConnect =
				Prefab("TryingToConnect", new Type[0], "DescriptionText");
			// The size 1.5 matches the value given to MainCamera, so a screenshot covers the same
			// height as the game view.
			Add(null, "ScreenShotCamera", 0, 0, -10, typeof(Camera), typeof(ScreenshotManager)).GetComponent<Camera>().orthographicSize = 1.5f;
		}

		/// <summary>The pet: its managers, a box to stroke and drop things on, and every part its code and outfit data name.</summary>
		private static void BuildPet()
		{
			GameObject pet = Add(null, "Pet", 0, -0.3f, -1, typeof(PetogotchiAttributesManager), typeof(StateMachinesManager), typeof(EquipmentManager),
				typeof(AudioSource), typeof(SoundPlayer), typeof(OnTouchPetBehaviour), typeof(OnDropObjectBehaviour));
			Box(pet, 1f, 1.2f);

			GameObject body = Add(pet, "Body", 0, 0, 0, typeof(BodyAnimationManager));
			foreach (string side in new[] { "Left", "Right" })
			{
				// The ternary puts Left at x -0.4 and Right at 0.4. The names are built from the
				// side (LeftHandSprite, RightHandDirtSprite and so on) and must keep this form.
				GameObject hand = Add(body, side + "HandSprite", side == "Left" ? -0.4f : 0.4f, -0.1f, -0.1f, typeof(tk2dSprite), typeof(TremblingDisplay), typeof(FloatingIslandDisplay));
				// TremblingDisplay is added but switched off, and Unity calls no Update on a
				// disabled behaviour until other code enables it. The eyes below get the same
				// treatment.
				hand.GetComponent<TremblingDisplay>().enabled = false;
				Parts(hand, side + "HandDirtSprite");
			}
			Parts(body, "BodySprite", "BodyDirtSprite");

			GameObject eyes = Add(pet, "Eyes", 0, 0.2f, -0.2f, typeof(TremblingDisplay), typeof(EyesAnimationManager));
			eyes.GetComponent<TremblingDisplay>().enabled = false;
			Add(eyes, "EyeLeftSprite", -0.15f, 0, 0, typeof(tk2dSprite));
			Add(eyes, "EyeRightSprite", 0.15f, 0, 0, typeof(tk2dSprite));
			// The animated overlays sit 0.05 further along z than their static partners: the eye
			// fold at -0.25 against the eyes at -0.2, and the animated mouth at -0.25 against the
			// mouth sprite at -0.2.
			Add(pet, "EyeFoldAnimatedSprite", 0, 0.2f, -0.25f, typeof(tk2dAnimatedSprite));
			Add(pet, "MouthSprite", 0, 0, -0.2f, typeof(tk2dSprite), typeof(MouthAnimationManager));
			Add(pet, "MouthAnimatedSprite", 0, 0, -0.25f, typeof(tk2dAnimatedSprite));
			Parts(pet, "EyebrowsSprite", "HairSprite", "HatSprite", "WigFront", "Wigs", "HeadAccessoriesSprite", "HairAccessoriesSprite",
				"HairLeftAccessoriesSprite", "HairRightAccessoriesSprite", "CoatsSprite", "CoatsSprite2", "CoatsSprite3",
				"ClothesSprite", "ClothesSprite2", "ClothesSprite3", "FeverSprite");
			// Effects is the only pet child with a positive z (0.1), which puts it on the opposite
			// side of the pet's origin from the face parts.
			Add(pet, "Effects", 0, 0, 0.1f);
		}

		/// <summary>The rooms and their objects: the food, ball, sponge, potion and poo are copies of one touchable prefab.</summary>
		private static void BuildScenario()
		{
			GameObject scenario = Add(null, "Scenario", 0, 0, 0, typeof(ScenarioManager), typeof(RoomObjectsManager), typeof(FriendViewManager));
			// The four room names, in this order, match the panels that BuildRoomBars makes for
			// the lower bar; each room sits at z 1 under Scenario.
			foreach (string room in new[] { "PlayRoom", "Kitchen", "Bathroom", "Bedroom" })
			{
				GameObject r = Add(scenario, room, 0, 0, 1);
				Parts(r, "WallSprite", "GroundSprite", "DecorationSprite");
			}
			RoomObjectsManager rom = scenario.GetComponent<RoomObjectsManager>();
			// From here to the Box call, the code configures the single template object: position
			// (0.5, -0.9, -2), scale 0.3, dragging on, trembling off, and a 1 by 1 box.
			rom.instantiableObject = Prefab("InteractuableObject", new[] { typeof(UIButton), typeof(TremblingDisplay) },
				"SelectableObjectBaseSprite", "SelectableObjectContentSprite", "SelectableObjectDecorationSprite");
			rom.instantiableObject.transform.localPosition = new Vector3(0.5f, -0.9f, -2);
			rom.instantiableObject.transform.localScale = Vector3.one * 0.3f;
			rom.instantiableObject.GetComponent<UIButton>().isDraggable = true;
			rom.instantiableObject.GetComponent<TremblingDisplay>().enabled = false;
			Box(rom.instantiableObject, 1f, 1f);
			rom.bubbles = Prefab("Bubble", new[] { typeof(tk2dSprite), typeof(SpriteFadeOut) });
			// The quantity text shares the template's x of 0.5 and sits 0.2 below its y of -0.9.
			rom.quantityText = Text(scenario, "QuantityText", 0.5f, -1.1f, "");
			rom.objectNameText = Text(scenario, "ObjectNameText", 0, -0.6f, "");
			Parts(rom.objectNameText, "Background");
			scenario.GetComponent<FriendViewManager>().VotedText = Prefab("VotedText", new[] { typeof(tk2dTextMesh), typeof(SpriteFadeOut) });
		}

		/// <summary>The stats bar (with its display and the floating gains), the options panel and the upper room bar.</summary>
		private static void BuildHud(ButtonScriptManager bsm)
		{
			// The stats bar at y 1.35 mirrors the lower bar at -1.35. Its coins and level buttons
			// sit at x -0.85 and 0.85, and LevelText shares the level button's spot.
			GameObject stats = Add(null, "StatsPanel", 0, 1.35f, -4, typeof(AudioSource), typeof(SoundPlayer), typeof(PetogotchiAttributesDisplay));
			Button(stats, "CoinsButton", -0.85f, 0, bsm, "LaunchVirtualGoodsPopUp");
			Text(stats, "CoinsText", -0.7f, 0, "0");
			Parts(stats, "TopDivision", "TopDivision2", "HungerBorderSprite", "HungerSprite", "HealthBorderSprite", "HealthSprite",
				"PowerBorderSprite", "PowerSprite", "HappinessBorderSprite", "HappinessSprite", "LevelButtonBorderSprite");
			// x steps by 0.3 from -0.45, so the four value texts land at -0.45, -0.15, 0.15 and
			// 0.45, symmetric about the centre.
			float x = -0.45f;
			foreach (string stat in new[] { "Hunger", "Health", "Power", "Happiness" })
			{
				Text(stats, stat + "Text", x, -0.05f, "100");
				x += 0.3f;
			}
			Button(stats, "LevelButton", 0.85f, 0, bsm, "LaunchLevelPopUp");
			Text(stats, "LevelText", 0.85f, 0, "1");
			PetogotchiAttributesDisplay pad = stats.GetComponent<PetogotchiAttributesDisplay>();
			pad.attrImproval = Prefab("AttrImproval", new[] { typeof(tk2dTextMesh), typeof(SpriteFadeOut) }, "AttrSprite");
			pad.levelImproval = Prefab("LevelImproval", new[] { typeof(tk2dTextMesh), typeof(SpriteFadeOut) }, "AttrSprite");
			pad.coinsImproval = Prefab("CoinsImproval", new[] { typeof(tk2dTextMesh), typeof(SpriteFadeOut) }, "CoinSprite");

			GameObject options = Add(null, "PanelOptions", 0.8f, 1.1f, -4, typeof(UIInteractivePanel));
			// After the position, Toggle takes the dispatcher method and two further names. The
			// three toggles stand 0.2 apart, from y 0 down to -0.4.
			Toggle(options, "ButtonScroll", 0, 0, bsm, "EnableOrDisableMenu", "PanelInactive", "PanelActive");
			Toggle(options, "ButtonS5", 0, -0.2f, bsm, "EnableOrDisableSound", "SoundActive", "SoundInactive");
			Toggle(options, "ButtonS6", 0, -0.4f, bsm, "EnableOrDisableNotifications", "NotificationsActive", "NotificationsInactive");
			// The array holds pairs of a button name followed by a dispatcher method, so its
			// length must stay even; with an odd length, menu[i + 1] would run past the end.
			string[] menu = { "ButtonInventory", "LaunchInventoryScroller", "ButtonAchievements", "LaunchAchievementScroller",
				"ButtonSocial", "LaunchSocialScroller", "ButtonGames", "LaunchGamesMenu", "ButtonHelp", "GetRoomInformation",
				"ButtonTutorial", "LaunchTutorial", "ButtonFacebook", "TryFacebookLogin", "ButtonMoreGames", "LaunchMoreGames",
				"ButtonStudioWeb", "LaunchBravanoWeb", "ButtonPortalWeb", "LaunchCalbenixWeb" };
			// Because i grows by 2, -0.6 - 0.1 * i continues the toggles' 0.2 spacing:
			// ButtonInventory (i = 0) lands at -0.6, ButtonAchievements (i = 2) at -0.8, and so on
			// down to ButtonPortalWeb (i = 18) at -2.4.
			for (int i = 0; i < menu.Length; i += 2)
				Button(options, menu[i], 0, -0.6f - 0.1f * i, bsm, menu[i + 1]);

			GameObject upper = Add(null, "UpperIteractuablePanelManager", 0, 1.1f, -4, typeof(UIPanelManager));
			Text(upper, "RoomText", 0, 0, "");
			Button(upper, "ButtonBackRoom", -0.6f, 0, bsm, "DecreaseRoom");
			Button(upper, "ButtonForwardRoom", 0.6f, 0, bsm, "IncreaseRoom");
		}

		/// <summary>The lower bar, one panel per room: shop, inventory, the room's object and the arrows between objects.</summary>
		private static void BuildRoomBars(ButtonScriptManager bsm)
		{
			GameObject down = Add(null, "DownIteractuablePanelManager", 0, -1.35f, -4, typeof(UIPanelManager));
			// The array holds triples: the room name, the object kind used to build the arrow
			// methods (null for none), and the dispatcher method for the InventoryObject button.
			string[] rooms = { "PlayRoom", "Balls", "LaunchInventoryScroller", "Kitchen", "Food", "LaunchKitchenScroller",
				"Bathroom", "Potions", "LaunchKitchenScroller", "Bedroom", null, "LaunchInventoryScroller" };
			for (int i = 0; i < rooms.Length; i += 3)
			{
				// i takes the values 0, 3, 6 and 9, so 2 * i / 3 is exact in integer arithmetic
				// and gives x = 0, 2, 4 and 6. That places one panel every 2 units, the width the
				// camera shows.
				GameObject bar = Add(down, rooms[i], 2 * i / 3, 0, 0);
				Button(bar, "ButtonShop", -0.75f, 0, bsm, "LaunchShopScroller");
				Button(bar, "InventoryObject", -0.45f, 0, bsm, rooms[i + 2]);
				// Only the Bathroom's room object calls StartCleaning; the other rooms pass an
				// empty method name.
				Button(bar, "RoomObject", 0.75f, 0, bsm, rooms[i] == "Bathroom" ? "StartCleaning" : "");
				if (rooms[i + 1] != null)
				{
					// The kind is appended to the method name, so Balls gives
					// SetPreviousInteractuableBalls and SetNextInteractuableBalls, and Food and
					// Potions work the same way. Bedroom, whose kind is null, gets no arrows.
					Button(bar, "ButtonBackObject", 0.3f, 0, bsm, "SetPreviousInteractuable" + rooms[i + 1]);
					Button(bar, "ButtonForwardObject", 0.6f, 0, bsm, "SetNextInteractuable" + rooms[i + 1]);
				}
			}
			// FindChild needs the Bedroom panel made by the loop above. The sleep toggle takes x
			// 0.3, the spot that ButtonBackObject holds in the other rooms. Toggle returns a
			// component, hence .gameObject before ClockSprite is added.
			GameObject sleep = Toggle(down.transform.FindChild("Bedroom").gameObject, "ButtonSleep", 0.3f, 0, bsm, "SetSleepOrWakeUp", "GoToSleep", "WakeUp").gameObject;
			Parts(sleep, "ClockSprite");
		}

		/// <summary>"GUI": the pop-up and menu managers with their prefabs and lists, the fitting room and the friend room.</summary>
		private static void BuildGui(ButtonScriptManager bsm)
		{
			GameObject friend = Add(null, "FriendRoom", 0, 0, -4);
			Parts(friend, "PriceText", "VotingText", "Star");
			Button(friend, "ButtonVote", 0.7f, -1.2f, bsm, "VotedFriendRoom");
			Button(friend, "ButtonBack", -0.8f, 1.3f, bsm, "ReturnToSocialScroller");
			Button(friend, "ButtonClose", 0.8f, 1.3f, bsm, "CloseFriendRoom");

			// BuildFittingRoom, BuildPopUps and BuildScrollers fetch these managers with
			// GetComponent, which gives null for a type missing from this list, and the next field
			// they set would then throw. Any new manager used there must be added here.
			GameObject gui = Add(null, "GUI", 0, 0, -5, typeof(DeviceInterfaceManager), typeof(AudioSource), typeof(SoundPlayer), typeof(ColorManager),
				typeof(NotEnoughCoinsDialogManager), typeof(HelpPopUpManager), typeof(BuyMultiplierPopUpManager), typeof(PurchasedObjectPopUpManager),
				typeof(QuitDialogManager), typeof(QuitTutorialDialogManager), typeof(AdvicePurchaseInProgressDialogManager), typeof(DailyRewardPopUpManager),
				typeof(LevelStatsPopUpManager), typeof(LevelUpPopUpManager), typeof(AchievementPopUpManager), typeof(SetNamePopUpManager),
				typeof(SearchByNamePopUpManager), typeof(CouldNotConnectDialogManager), typeof(StorePopUpManager),
				typeof(StoreScrollerManager), typeof(VirtualGoodsScrollerManager), typeof(PalettesScrollerManager), typeof(InventoryScrollerManager),
				typeof(KitchenScrollerManager), typeof(AchievementScrollerManager), typeof(SocialScrollerManager), typeof(MinigamesScrollerManager));
			BuildFittingRoom(gui, bsm);
			Parts(gui, "InteractuableComplements");
			BuildPopUps(gui);
			BuildScrollers(gui, bsm);
		}

		/// <summary>The fitting room: three colour sliders (each a palette strip in its renderer's second material), arrows and the buy button.</summary>
		private static void BuildFittingRoom(GameObject gui, ButtonScriptManager bsm)
		{
			GameObject fitting = Add(gui, "FittingRoom", 0, 0, 0);
			ColorManager colors = gui.GetComponent<ColorManager>();
			Transform[] bars = new Transform[3];
			// The three sliders are named Intensity slider1 to Intensity slider3 and sit at y
			// -0.9, -1.05 and -1.2. Their transforms go, in that order, to colorBar, colorBar2 and
			// colorBar3.
			for (int i = 0; i < 3; i++)
			{
				GameObject slider = Add(fitting, "Intensity slider" + (i + 1), 0, -0.9f - 0.15f * i, 0, typeof(UISlider), typeof(Renderer));
				// Material 0 is a plain material, and material 1 holds a new 64 by 1 texture for
				// the palette strip.
				slider.GetComponent<Renderer>().materials = new[] { new Material(), new Material { mainTexture = new Texture2D(64, 1) } };
				Parts(slider, "SelectableObjectColorSprite");
				bars[i] = slider.transform;
			}
			colors.colorBar = bars[0];
			colors.colorBar2 = bars[1];
			colors.colorBar3 = bars[2];
			Button(fitting, "ButtonPaint", 0.8f, -0.6f, bsm, "LaunchPaletteScroller");
			Button(fitting, "ButtonBackObject", -0.8f, 0, bsm, "TryPreviousObject");
			Button(fitting, "ButtonForwardObject", 0.8f, 0, bsm, "TryNextObject");
			// Button returns a component, so .gameObject is needed to place the price text under
			// the buy button.
			Parts(Button(fitting, "ButtonBuy", 0, -1.35f, bsm, "BuyFittedObject").gameObject, "PriceText");
			Parts(fitting, "BuyText");
			Button(fitting, "ButtonBack", -0.8f, 1.3f, bsm, "ReturnToShopScroller");
			Button(fitting, "ButtonClose", 0.8f, 1.3f, bsm, "CloseFittingRoom");
		}

		/// <summary>Each pop-up manager's frame and content prefabs, with the children its code fills in.</summary>
		private static void BuildPopUps(GameObject gui)
		{
			// These part lists are shared by several pop-ups; yesNo is yes plus TextNo and
			// ButtonNo. Each pop-up still gets its own Prefab call.
			string[] yes = { "TitleText", "TextYes", "ButtonYes" };
			string[] yesNo = { "TitleText", "TextYes", "ButtonYes", "TextNo", "ButtonNo" };
			string[] popUp2 = { "WelcomeText", "NameText", "LevelText", "DescriptionText", "DescriptionText2", "ExperienceText", "SizeText", "SizeText2",
				"SizeText3", "TextOk", "ButtonOk", "ButtonTry", "SelectableObjectBaseSprite", "SelectableObjectBaseSprite2", "SelectableObjectBaseSprite3",
				"ExperienceSprite", "PetogotchiSprite", "GUISeparator2" };
			string[] unblock = { "TitleText", "DescriptionText", "PriceText", "LevelText", "UnblockText", "ButtonTry", "LevelIcon", "Coin",
				"SelectableObjectBaseSprite", "SelectableObjectContentSprite", "SelectableObjectDecorationSprite",
				"BasePetogotchiContentSprite", "BasePetogotchiDecorationSprite" };

			// The container and content strings given to PopUp are spelled differently from the
			// prefab names (popUpContetTypeA against PopUpContentTypeA), so each must be kept
			// exactly as it stands.
			PopUp(gui.GetComponent<NotEnoughCoinsDialogManager>(), "dialogContainer", "dialogContentTypeA", Prefab("DialogContentTypeA", new Type[0], yes));
			PopUp(gui.GetComponent<CouldNotConnectDialogManager>(), "dialogContainer", "dialogContentTypeA", Prefab("DialogContentTypeA", new Type[0], yes));
			PopUp(gui.GetComponent<AdvicePurchaseInProgressDialogManager>(), "popUpContainer", "popUpContetTypeA", Prefab("PopUpContentTypeA", new Type[0], yes));
			PopUp(gui.GetComponent<QuitDialogManager>(), "dialogContainer", "dialogContentTypeA", Prefab("DialogContentTypeA", new Type[0], yesNo));
			PopUp(gui.GetComponent<QuitTutorialDialogManager>(), "dialogContainer", "dialogContentTypeA", Prefab("DialogContentTypeA", new Type[0], yesNo));
			PopUp(gui.GetComponent<BuyMultiplierPopUpManager>(), "dialogContainer", "dialogContentTypeC",
				Prefab("DialogContentTypeC", new Type[0], "TitleText", "TextYes", "ButtonTry", "Sprite"));
			PopUp(gui.GetComponent<HelpPopUpManager>(), "popUpContainer", "popUpContetTypeC",
				Prefab("PopUpContentTypeC", new Type[0], "TitleText", "DescriptionText", "UnblockText", "ButtonTry", "PetogotchiSprite"));
			PopUp(gui.GetComponent<LevelStatsPopUpManager>(), "popUpContainer", "popUpContetTypeE",
				Prefab("PopUpContentTypeE", new Type[0], "DescriptionText", "LevelText", "SizeText", "facebookText"));
			PopUp(gui.GetComponent<StorePopUpManager>(), "popUpContainer", "popUpContetTypeA", Prefab("PopUpContentTypeA", new Type[0], unblock));
			PopUp(gui.GetComponent<PurchasedObjectPopUpManager>(), "popUpContainer", "popUpContetTypeA", Prefab("PopUpContentTypeA", new Type[0], unblock));
			PopUp(gui.GetComponent<LevelUpPopUpManager>(), "popUpContainer2", "popUp2ContetTypeB", Prefab("PopUp2ContentTypeB", new Type[0], popUp2));
			PopUp(gui.GetComponent<AchievementPopUpManager>(), "popUpContainer2", "popUp2ContetTypeB", Prefab("PopUp2ContentTypeB", new Type[0], popUp2));
			PopUp(gui.GetComponent<DailyRewardPopUpManager>(), "popUpContainer2", "popUp2ContetTypeB", Prefab("PopUp2ContentTypeB", new Type[0], popUp2));
			// NameContent is called once per manager, so each of the two name pop-ups gets its own
			// content and text field.
			PopUp(gui.GetComponent<SetNamePopUpManager>(), "popUpContainer", "popUpContetTypeB", NameContent());
			PopUp(gui.GetComponent<SearchByNamePopUpManager>(), "popUpContainer", "popUpContetTypeB", NameContent());
		}

		/// <summary>The content asking for a name: a text field and its text.</summary>
		private static GameObject NameContent()
		{
			GameObject content = Prefab("PopUpContentTypeB", new Type[0], "TitleText", "DescriptionText", "UnblockText", "ButtonTry", "BaseSpriteText");
			// The text field sits on a child named SelectableObjectBaseSprite, the name other
			// pop-ups use for a plain part; the virtual goods list does the same.
			Add(content, "SelectableObjectBaseSprite", 0, 0, 0, typeof(UITextField));
			return content;
		}

		/// <summary>Each menu's list (hidden until opened, with its title, back and close buttons) and its item prefabs.</summary>
		private static void BuildScrollers(GameObject gui, ButtonScriptManager bsm)
		{
			StoreScrollerManager store = gui.GetComponent<StoreScrollerManager>();
			// Store, inventory, kitchen, social and minigames pass different back and close
			// methods. Virtual goods, palettes and achievements pass their close method twice, so
			// both of their buttons close the list.
			store.list = List(gui, "StoreScroller", bsm, "BackSectionShopScroller", "CloseShopScroller");
			store.headerObj = Item("ShopScrollHeader");
			store.itemObj = Item("ShopScrollItem");
			store.itemObjTypeB = Item("ShopScrollItemTypeB");
			store.itemObjTypePalette = Item("ShopScrollItemTypePalette");
			store.descriptionItemObj = Item("DescriptionItem");
			store.levelObj = Item("LevelItem");
			store.incObj = Prefab("IncreaseEffect", new[] { typeof(tk2dTextMesh), typeof(SpriteFadeOut) });
			store.tryingToConnect = Prefab("TryingToConnect", new Type[0], "DescriptionText");

			VirtualGoodsScrollerManager goods = gui.GetComponent<VirtualGoodsScrollerManager>();
			goods.list = List(gui, "VirtualGoodsScroller", bsm, "CloseVirtualGoodsScroller", "CloseVirtualGoodsScroller");
			// These parts and the info button are added after List has already deactivated the
			// list, so they join an inactive parent.
			Parts(goods.list.gameObject, "BaseSpriteText", "PromoText", "UnblockText", "ButtonTry");
			Add(goods.list.gameObject, "SelectableObjectBaseSprite", 0, 0, 0, typeof(UITextField));
			Button(goods.list.gameObject, "ButtonInfo", 0.6f, 1.2f, bsm, "GetCoinsInformation");
			goods.itemObj = Item("CoinsScrollItem");
			goods.descriptionItemObj = Item("DescriptionItem");

			PalettesScrollerManager palettes = gui.GetComponent<PalettesScrollerManager>();
			palettes.list = List(gui, "PalettesScroller", bsm, "ClosePalettesScroller", "ClosePalettesScroller");
			palettes.itemObj = Item("PaletteScrollItem");

			InventoryScrollerManager inventory = gui.GetComponent<InventoryScrollerManager>();
			inventory.list = List(gui, "InventoryScroller", bsm, "BackSectionInventoryScroller", "CloseInventoryScroller");
			inventory.headerObj = Item("InventoryScrollHeader");
			inventory.itemObj = Item("InventoryScrollItem");
			inventory.itemObjTypeB = Item("InventoryScrollItemTypeB");
			inventory.itemObjTypePalette = Item("InventoryScrollItemTypePalette");

			KitchenScrollerManager kitchen = gui.GetComponent<KitchenScrollerManager>();
			kitchen.list = List(gui, "KitchenScroller", bsm, "BackSectionKitchenScroller", "CloseKitchenScroller");
			kitchen.headerObj = Item("KitchenScrollHeader");
			kitchen.itemObj = Item("KitchenScrollItem");
			kitchen.itemObjTypeB = Item("KitchenScrollItemTypeB");

			AchievementScrollerManager achievements = gui.GetComponent<AchievementScrollerManager>();
			achievements.list = List(gui, "AchievementScroller", bsm, "CloseAchievementScroller", "CloseAchievementScroller");
			Parts(achievements.list.gameObject, "ButtonReturnGameCenter", "ButtonReturnGameCircle");
			achievements.itemObj = Item("AchievementScrollItem");
			achievements.descriptionItemObj = Item("DescriptionItem");

			SocialScrollerManager social = gui.GetComponent<SocialScrollerManager>();
			social.list = List(gui, "SocialScroller", bsm, "BackSectionSocialScroller", "CloseSocialScroller");
			social.headerObj = Item("SocialScrollHeader");
			social.itemObj = Item("SocialScrollItem");
			social.itemObjTypeB = Item("SocialScrollItemTypeB");
			social.incObj = Prefab("IncreaseEffect", new[] { typeof(tk2dTextMesh), typeof(SpriteFadeOut) });
			social.tryingToConnect = Prefab("TryingToConnect", new Type[0], "DescriptionText");

			MinigamesScrollerManager games = gui.GetComponent<MinigamesScrollerManager>();
			games.list = List(gui, "MinigamesScroller", bsm, "BackSectionMinigamesScroller", "CloseMinigamesScroller");
			games.itemObj = Item("MinigameScrollItem");
			games.loading = Prefab("Loading", new Type[0], "DescriptionText");
		}

		/// <summary>A hidden list with its title, a back button and a close button bound to the dispatcher.</summary>
		private static UIScrollList List(GameObject gui, string name, ButtonScriptManager bsm, string back, string close)
		{
			// Each list sits at z -1 under GUI and gets its PriceText and its back and close
			// buttons before it is deactivated.
			GameObject list = Add(gui, name, 0, 0, -1, typeof(UIScrollList));
			Parts(list, "PriceText");
			Button(list, "ButtonBack", -0.8f, 1.3f, bsm, back);
			Button(list, "ButtonClose", 0.8f, 1.3f, bsm, close);
			// SetActiveRecursively(false) turns off the list and every child made so far, so the
			// list starts hidden. The caller gets back the UIScrollList component, not the
			// GameObject.
			list.SetActiveRecursively(false);
			return list.GetComponent<UIScrollList>();
		}
	}
}
