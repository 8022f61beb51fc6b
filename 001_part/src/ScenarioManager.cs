/*
 * Controls which of four rooms is shown, together with the bottom panel page, room objects,
 * equipment layout and room label that go with it. Most state is static and is filled in by Start,
 * so Start has to run before any other code calls the static methods. SelectRoomByNumber pages the
 * bottom panel by the difference between the target room and the current one, then goes through
 * ChangeRoom to SetRoom. SetRoom switches the room objects, writes the LastRoom stat and applies
 * the equipment configuration, using the friend's equipment in friend view. SetFriendRoom and
 * SetFitRoom bring up overlays that push back or hide the panels, and ChangeRoom(0) restores the
 * panels.
 */
using UnityEngine;
using Talvovik.Mechanics;
using Talvovik.EntitySystem;

public class ScenarioManager : MonoBehaviour {

	/// <summary>
	/// The integer values must match the page order of the bottom panel, because SelectRoomByNumber
	/// turns the difference between two values into that many page moves.
	/// </summary>
	public enum Rooms {
		PlayRoom=0,
		Kitchen=1,
		Bathroom=2,
		Bedroom=3,
	}
	TalvovikManager talvovikMgr;
	
	public static GameObject Bathroom;
	public static GameObject Bedroom;
	public static GameObject PlayRoom;
	public static GameObject Kitchen;
	public static GameObject FittingRoom;
	public static GameObject DownPanel;
	public static GameObject UpperPanel;
	public static GameObject StatsPanel;
	public static GameObject OptionsPanel;
	public static GameObject FriendRoom;

	static RoomObjectsManager roomObjMgr;
	
	static tk2dTextMesh roomsText;
	IEntity lastRoomEntity;
    /// <summary>
    /// LastRoom is an attribute stat. SetRoom writes it on every switch, and Start reads it back to
    /// restore the room.
    /// </summary>
    static IStat lastRoom;
	
	/// <summary>
	/// These positions are saved in Start so that ChangeRoom(0) can undo the depth offset applied
	/// by SetFriendRoom.
	/// </summary>
	static Vector3 statsPanelOriginalPosition;
	static Vector3 downPanelOriginalPosition;
	
	static IEntity friendEquipmentEntity;

	static ScenarioManager.Rooms currentRoom;
	static ScenarioManager.Rooms playerPreviousCurrentRoom;
	static string currentRoomText;
	static PetogotchiAttributesManager attMgr;

	public ScenarioManager.Rooms friendCurrentRoom;
	
	// Use this for initialization
	void Start () {
		
		talvovikMgr = GameObject.Find ("Talvovik").GetComponent<TalvovikManager>();
		lastRoom = talvovikMgr.attributes["LastRoom"];
		currentRoomText = TextManager.GetTranslatedText("PlayRoom");
		// currentRoom starts at PlayRoom (0) so the panel moves in SelectRoomByNumber are counted
		// from the first page. For example, a saved LastRoom of 3 leads to three MoveForward
		// calls.
		currentRoom = Rooms.PlayRoom;
		
		roomObjMgr = GetComponent<RoomObjectsManager> ();
		roomsText = GameObject.Find("RoomText").GetComponent<tk2dTextMesh>();
		
		Bathroom = transform.FindChild("Bathroom").gameObject;
		Bedroom = transform.FindChild("Bedroom").gameObject;
		PlayRoom = transform.FindChild("PlayRoom").gameObject;
		Kitchen = transform.FindChild("Kitchen").gameObject;
        
		
		DownPanel = GameObject.Find ("DownIteractuablePanelManager");
		
		Transform downPanelHousesBathroom = DownPanel.transform.FindChild("Bathroom");
		Transform downPanelHousesBedroom = DownPanel.transform.FindChild("Bedroom");
		Transform downPanelHousesPlayRoom = DownPanel.transform.FindChild("PlayRoom");
		Transform downPanelHousesKitchen = DownPanel.transform.FindChild("Kitchen");
		
		// Below a height-to-width ratio of 1.34, each room page's ButtonShop moves 0.15 local
		// units right, and its InventoryObject and RoomObject move 0.15 left. For example, a
		// 1536x2048 portrait screen has a ratio of about 1.333.
		if(((float)Screen.height / (float)Screen.width) < 1.34f){
			downPanelHousesBathroom.FindChild("ButtonShop").localPosition += Vector3.right * 0.15f;
			downPanelHousesBathroom.FindChild("InventoryObject").localPosition -= Vector3.right * 0.15f;
			downPanelHousesBathroom.FindChild("RoomObject").localPosition -= Vector3.right * 0.15f;
			
			downPanelHousesBedroom.FindChild("ButtonShop").localPosition += Vector3.right * 0.15f;
			downPanelHousesBedroom.FindChild("InventoryObject").localPosition -= Vector3.right * 0.15f;
			downPanelHousesBedroom.FindChild("RoomObject").localPosition -= Vector3.right * 0.15f;
			
			downPanelHousesPlayRoom.FindChild("ButtonShop").localPosition += Vector3.right * 0.15f;
			downPanelHousesPlayRoom.FindChild("InventoryObject").localPosition -= Vector3.right * 0.15f;
			downPanelHousesPlayRoom.FindChild("RoomObject").localPosition -= Vector3.right * 0.15f;
			
			downPanelHousesKitchen.FindChild("ButtonShop").localPosition += Vector3.right * 0.15f;
			downPanelHousesKitchen.FindChild("InventoryObject").localPosition -= Vector3.right * 0.15f;
			downPanelHousesKitchen.FindChild("RoomObject").localPosition -= Vector3.right * 0.15f;
		}
		
		// This runs after the child buttons are adjusted. The adjustments only change the
		// children, so the panel's own position is unaffected.
		downPanelOriginalPosition = DownPanel.transform.localPosition;
		
		UpperPanel = GameObject.Find("UpperIteractuablePanelManager");
	
		StatsPanel = GameObject.Find ("StatsPanel");
		
		OptionsPanel = GameObject.Find ("PanelOptions");
		
		statsPanelOriginalPosition = StatsPanel.transform.localPosition;
		
		FriendRoom = GameObject.Find ("FriendRoom");
		// Both overlays start hidden. SetFriendRoom and SetFitRoom activate them later, and
		// ChangeRoom(0) hides them again.
		FriendRoom.SetActiveRecursively(false);
		
		FittingRoom = GameObject.Find ("FittingRoom");
		FittingRoom.SetActiveRecursively(false);
		
		attMgr = GameObject.Find ("Pet").GetComponent<PetogotchiAttributesManager> ();

		SelectRoomByNumber(lastRoom.Value);
		EquipmentManager.SetRoomConfiguration(lastRoom.Value);
	}

	void Update () {
	}

	/// <summary>
	/// Does nothing when the Kitchen is already current. Otherwise it pages the panel there and
	/// switches the room.
	/// </summary>
	public static void SetTutorialRoom () {
		if(currentRoom != Rooms.Kitchen) {
			SelectRoomByNumber((int)Rooms.Kitchen);
		}
	}
	
	public static void SetFriendRoom (IEntity friendEquipment) {
		// The friend's equipment is stored before SelectRoomByNumber runs, because SetRoom reads
		// it when FriendViewManager.friendView is set. Passing the current room makes no page
		// moves and only rebuilds the room.
		friendEquipmentEntity = friendEquipment;
		playerPreviousCurrentRoom = currentRoom;
		SelectRoomByNumber((int)currentRoom);

		// Setting z to 10 pushes both panels back in depth. ChangeRoom(0) restores their saved
		// positions.
		DownPanel.transform.localPosition = new Vector3(DownPanel.transform.localPosition.x, DownPanel.transform.localPosition.y, 10);
		StatsPanel.transform.localPosition = new Vector3(StatsPanel.transform.localPosition.x, StatsPanel.transform.localPosition.y, 10);
		FriendRoom.SetActiveRecursively(true);
		// The label shows the name of the friend equipment entity's grandparent.
		FriendRoom.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh>().text = friendEquipment.Parent.Parent.Name;
		FriendRoom.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh>().Commit();
		roomObjMgr.DeactivateAll ();
	}

	/// <summary>
	/// While a vote is in progress, the vote button is hidden and a connecting message is shown.
	/// Otherwise the button comes back and the text is cleared.
	/// </summary>
	public static void SetFriendVotingProcess(bool inProgress) {
		if(inProgress) {
			FriendRoom.transform.FindChild ("VotingText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("ConnectingServer");
			FriendRoom.transform.FindChild ("VotingText").GetComponent<tk2dTextMesh>().Commit();
			FriendRoom.transform.FindChild ("ButtonVote").gameObject.SetActiveRecursively(false);
			GameSpritesManager.ChangeObjectSprite("IconNotVoted",FriendRoom.transform.FindChild ("Star").gameObject);
		} else {
			FriendRoom.transform.FindChild ("VotingText").GetComponent<tk2dTextMesh>().text = string.Empty;
			FriendRoom.transform.FindChild ("VotingText").GetComponent<tk2dTextMesh>().Commit();
			FriendRoom.transform.FindChild ("ButtonVote").gameObject.SetActiveRecursively(true);
			GameSpritesManager.ChangeObjectSprite("IconVote",FriendRoom.transform.FindChild ("Star").gameObject);
		}
	}
	
	public static void SetFitRoom (Rooms room, IEntity priceEntity) {
		// The whole fitting room is activated recursively first, which also re-enables any sliders
		// hidden on an earlier visit. The checks below then hide the ones not needed.
		FittingRoom.SetActiveRecursively(true);
		IEntity colorEquipment = EquipmentManager.GetEquipedObject ("Stats/Equipment/Colors");
		ColorManager.SetPaletteForSlide (colorEquipment.Get<IColoredPattern> ().BasePartSprite, colorEquipment.Get<IColoredPattern> ().SecondaryPartSprite);
		
		// With 0 slides, all three sliders and the paint button are hidden. With 1 slide, sliders
		// 2 and 3 are hidden, and with 2 slides only slider 3 is. Three or more slides leave all
		// of them visible.
		if(FittingRoomManager.numberOfSlides == 0){
			FittingRoom.transform.FindChild ("Intensity slider1").gameObject.SetActiveRecursively(false);	
			FittingRoom.transform.FindChild ("Intensity slider2").gameObject.SetActiveRecursively(false);	
			FittingRoom.transform.FindChild ("Intensity slider3").gameObject.SetActiveRecursively(false);
			FittingRoom.transform.FindChild ("ButtonPaint").gameObject.SetActiveRecursively(false);
		} else if (FittingRoomManager.numberOfSlides == 1){
			FittingRoom.transform.FindChild ("Intensity slider2").gameObject.SetActiveRecursively(false);	
			FittingRoom.transform.FindChild ("Intensity slider3").gameObject.SetActiveRecursively(false);
		} else if (FittingRoomManager.numberOfSlides == 2) {
			FittingRoom.transform.FindChild ("Intensity slider3").gameObject.SetActiveRecursively(false);	
		}

		if(FittingRoomManager.numberOfObjects <= 1) {
			FittingRoom.transform.FindChild ("ButtonForwardObject").gameObject.SetActiveRecursively(false);	
			FittingRoom.transform.FindChild ("ButtonBackObject").gameObject.SetActiveRecursively(false);	
		}
        // A consumable price shows its in-game MinValue. Any other price is treated as
        // purchaseable, and PurchaseManager supplies the store price and currency symbol for its
        // ProductID.
        if (priceEntity.Contains<IConsumable>())
        {
			FittingRoom.transform.FindChild ("ButtonBuy").FindChild ("PriceText").GetComponent<tk2dTextMesh>().text = priceEntity.Get<IConsumable>().MinValue.ToString() ;
        }
        else
        {
			FittingRoom.transform.FindChild ("ButtonBuy").FindChild ("PriceText").GetComponent<tk2dTextMesh>().text = PurchaseManager.Instance.GetProductPrice(priceEntity.Get<IPurchaseable>().ProductID) + PurchaseManager.Instance.GetCurrencySymbol(priceEntity.Get<IPurchaseable>().ProductID);
        }
		FittingRoom.transform.FindChild ("ButtonBuy").FindChild ("PriceText").GetComponent<tk2dTextMesh>().Commit();
		FittingRoom.transform.FindChild ("BuyText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("Buy");
		FittingRoom.transform.FindChild ("BuyText").GetComponent<tk2dTextMesh>().Commit();
		
		// SetRoom is called directly, so currentRoom is not changed, but the LastRoom stat is
		// still overwritten with this room.
		SetRoom (room);
		UpperPanel.SetActiveRecursively(false);
		DownPanel.SetActiveRecursively(false);
		OptionsPanel.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// The panel is paged one step at a time with no wrap. For example, going from Kitchen (1) to
	/// Bedroom (3) calls MoveForward twice, and going from Bedroom to PlayRoom calls MoveBack three
	/// times.
	/// </summary>
	public static void SelectRoomByNumber(int room){
		if(room > (int)currentRoom) { 
			for(int i = 0; i < room - (int)currentRoom; i++) {
				DownPanel.GetComponent<UIPanelManager>().MoveForward();
			}
		} else if (room < (int)currentRoom) { 
			for(int i = 0; i < (int)currentRoom - room; i++) {
				DownPanel.GetComponent<UIPanelManager>().MoveBack();
			}
		} 
			
		ChangeRoom((Rooms)room);
	}
	
	/// <summary>
	/// An increase of 0 closes whichever overlay is open: the fitting room if it is active,
	/// otherwise the friend room. It then restores the panels, and currentRoom stays the same.
	/// Nonzero values step through the rooms and wrap between Bedroom and PlayRoom at the ends.
	/// </summary>
	public static void ChangeRoom(int increase) {
		if(increase == 0) {
			if(FittingRoom.active) {
				FittingRoom.SetActiveRecursively (false);
				FittingRoomManager.interactuableObject.SetActiveRecursively(false);
			} else {
				FriendRoom.SetActiveRecursively (false);
			}
			DownPanel.SetActiveRecursively(true);
			DownPanel.transform.localPosition = downPanelOriginalPosition;
			UpperPanel.SetActiveRecursively(true);
			UpperPanel.GetComponent<UIPanelManager>().BringIn(0);
			OptionsPanel.SetActiveRecursively(true);
			StatsPanel.transform.localPosition = statsPanelOriginalPosition;
		}
		// The wrap is checked only when starting from Bedroom or PlayRoom, so the four rooms form
		// a ring for steps of +1 or -1. For example, Kitchen +1 gives Bathroom and PlayRoom -1
		// gives Bedroom.
		if(increase > 0 && currentRoom == Rooms.Bedroom) {
			currentRoom = Rooms.PlayRoom;
		} else if(increase < 0 && currentRoom == Rooms.PlayRoom) {
			currentRoom = Rooms.Bedroom;

		} else {
			currentRoom = (Rooms)((int)currentRoom + increase);
		}

		// When attMgr.sleep is set, any room change sets the energy entity's Sleeping stat to 0.
		if(attMgr.sleep) {
			attMgr.energyEntity.FindChild ("Sleeping").Get<IStat> ().Value = 0;
		}

		SetRoom (currentRoom);

	}
	
	public static void ChangeRoom(Rooms room) {
		currentRoom = room;

		SetRoom (currentRoom);
	}
	
	public static Rooms GetCurrentRoom() {
		return currentRoom;
	}
	
	public static string GetRoomText() {
		return currentRoomText;
	}
	
	/// <summary>
	/// Each case shows its room, hides the other three and clears all room objects. Outside friend
	/// view it then enables that room's one interactive object. PlayRoom also resets the ball
	/// counter.
	/// </summary>
	public static void SetRoom(Rooms room) {
		switch(room) {
		
		case Rooms.PlayRoom:
			roomObjMgr.BallCounter = 0;
			currentRoomText = TextManager.GetTranslatedText("PlayRoom");
			PlayRoom.SetActiveRecursively(true);
			Bedroom.SetActiveRecursively(false);
			Bathroom.SetActiveRecursively(false);
			Kitchen.SetActiveRecursively(false);
			roomObjMgr.DeactivateAll ();
			if(!FriendViewManager.friendView) {
				roomObjMgr.SetBallActive();
			}
			break;
			
		case Rooms.Bedroom:
			currentRoomText = TextManager.GetTranslatedText("Bedroom");
			Bedroom.SetActiveRecursively(true);
			Bathroom.SetActiveRecursively(false);
			Kitchen.SetActiveRecursively(false);
			PlayRoom.SetActiveRecursively(false);
			roomObjMgr.DeactivateAll ();
			if(!FriendViewManager.friendView) {
				roomObjMgr.SetClockActive();
			}
			break;
			
		case Rooms.Bathroom:
			currentRoomText = TextManager.GetTranslatedText("Bathroom");
			Bathroom.SetActiveRecursively(true);
			Bedroom.SetActiveRecursively(false);
			Kitchen.SetActiveRecursively(false);
			PlayRoom.SetActiveRecursively(false);
			roomObjMgr.DeactivateAll ();
			if(!FriendViewManager.friendView) {
				roomObjMgr.SetPotionActive();
			}
			break;
			
		case Rooms.Kitchen:
			currentRoomText = TextManager.GetTranslatedText("Kitchen");
			Kitchen.SetActiveRecursively(true);
			Bedroom.SetActiveRecursively(false);
			Bathroom.SetActiveRecursively(false);
			PlayRoom.SetActiveRecursively(false);
			roomObjMgr.DeactivateAll ();
			if(!FriendViewManager.friendView) {
				roomObjMgr.SetFoodActive();
			}
			break;
			
		}
		// Saved here so the next Start restores this room. The value is written even for a room
		// outside the four cases.
		lastRoom.Value = (int)room;
		if(FriendViewManager.friendView) {
			EquipmentManager.SetRoomConfiguration (lastRoom.Value, friendEquipmentEntity);
			
			// Room objects are cleared again after the friend's configuration is applied, so none
			// stay active in friend view.
			roomObjMgr.DeactivateAll ();
			
		} else {
			EquipmentManager.SetRoomConfiguration (lastRoom.Value);
			
		}
		roomsText.text = currentRoomText;
		roomsText.Commit ();
	}


}
