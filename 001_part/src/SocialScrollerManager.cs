/*
 * Drives a social menu inside a scrolling list. Section headers branch to server rankings, likers,
 * a local friends list, a random profile or a name search. Back navigation is tracked in a string
 * stack: the root is "Social" and the chosen section is pushed on top. Network calls take a
 * success callback and DisplayError. A shared "connecting" popup is created before a request and
 * destroyed by whichever callback answers. Choosing a player loads their pet through the friend
 * view manager and then hides the list. Rows built by DisplayList buy an entity, or hand it to the
 * fitting room if it has a preview.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Talvovik.EntitySystem;


using Talvovik.Mechanics;

public class SocialScrollerManager : ScrollerManager {
	
	public UIScrollList list;

	public GameObject itemObj;
	public GameObject purchaseItemObj;
	public GameObject itemObjTypeB;
	public GameObject headerObj;
	public GameObject incObj;
	public GameObject levelObj;
	
	/// <summary>
	/// Navigation stack of section keys. Index 0 is "Social" and a chosen section sits above it, so
	/// its count tells BackToSection and ReturnToScroller whether the root is showing.
	/// </summary>
	private List<string> pEntityTree = new List<string>();
	private List<string> entityTree {
		get {
			return pEntityTree;
		}
	}
	
	public string selectedEntity;
	public string selectedEntityItem;
	
	/// <summary>
	/// Static, so every instance of this manager shares the reference that the latest Start
	/// assigns.
	/// </summary>
	private static GameMechanics gameMechanics;
	public GameObject tryingToConnect;
	/// <summary>
	/// Holds the one live "connecting" popup. The null checks before creating it keep a second
	/// request from stacking another popup.
	/// </summary>
	public GameObject tryingToConnectInstance;
	
	/// <summary>
	/// Scratch reference reused for each row as it is built; it keeps no meaning between calls.
	/// </summary>
	private UIListItem newItem;
	
	private EquipmentManager equipmgr;
	
	private RoomObjectsManager robjm;
	
	private NetClient netClient;
	
	private FriendViewManager fViewMgr;
	
	void OnEnable() {
		
	}
	void OnDisable() {
		
	}
	
	/// <summary>
	/// Looks up the collaborators by scene object name. These lookups must run before
	/// SetScrollerActive or any list callback, because they read netClient and the other references
	/// found here.
	/// </summary>
	protected override void Start() {
		equipmgr = GameObject.Find("Pet").GetComponent<EquipmentManager>();
		gameMechanics = GameObject.Find("GameMechanics").GetComponent<GameMechanics>();
		robjm = GameObject.Find("Scenario").GetComponent<RoomObjectsManager>();
		netClient = GameObject.Find("NetClient").GetComponent<NetClient>();
		fViewMgr = GameObject.Find("Scenario").GetComponent<FriendViewManager>();
		base.Start();
	}
	
	public override void SetScrollerActive() {
		// Without registration the unblock popup opens, yet the header list below is still built.
		// The advertisement is shown only for registered players outside the tutorial.
		if (!netClient.isRegistered) {
			gameObject.GetComponent<SetNamePopUpManager>().LaunchUnblockPopup();
		}
		else if (!TutorialBehaviour.tutorialActive) {
			AdvertisementManager.Instance.showAdvertisement("SocialScroller");
		}

		// Rebuilding the root resets the stack, so it ends this method holding only "Social",
		// whatever depth it had before.
		entityTree.Clear();
		list.gameObject.SetActiveRecursively(true);
		list.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("Social").ToUpper();
		list.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>().Commit();

		list.ClearList(true);
		// Each header's Data holds the untranslated key that DisplaySection switches on. The
		// visible title is the translated text.
		newItem = list.CreateItem(headerObj, string.Empty);
		newItem.SetValueChangedDelegate(SetSelectedSection);
		newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("Top");
		newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
		newItem.Data = "Top";
		
		newItem = list.CreateItem(headerObj, string.Empty);
		newItem.SetValueChangedDelegate(SetSelectedSection);
		newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("Votes");
		newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
		newItem.Data = "Votes";
		
		newItem = list.CreateItem(headerObj, string.Empty);
		newItem.SetValueChangedDelegate(SetSelectedSection);
		newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("Likes");
		newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
		newItem.Data = "Likes";
		
		newItem = list.CreateItem(headerObj, string.Empty);
		newItem.SetValueChangedDelegate(SetSelectedSection);
		newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("Random");
		newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
		newItem.Data = "Random";
		
		newItem = list.CreateItem(headerObj, string.Empty);
		newItem.SetValueChangedDelegate(SetSelectedSection);
		newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("FindByName");
		newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
		newItem.Data = "FindByName";
		
		list.gameObject.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(false);
		list.SetSelectedItem(0);
		
		entityTree.Add("Social");
	}
	
	public override void SetScrollerInactive() {
		if (tryingToConnectInstance != null) Destroy(tryingToConnectInstance);
		list.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Pushes the section key before displaying it, so the stack reads ["Social", key] while that
	/// section is open.
	/// </summary>
	public void SetSelectedSection(IUIObject btn) {
		entityTree.Add(btn.Data.ToString());
		list.gameObject.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(true);
		DisplaySection(btn.Data.ToString());
	}
	
	public void DisplaySection(string section) {
		// The popup is shown before the switch even for "Votes", which needs no server.
		// LaunchFavouritesList destroys it straight away.
		if (tryingToConnectInstance == null) {
			tryingToConnectInstance = (GameObject) Instantiate(tryingToConnect);
			tryingToConnectInstance.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("ConnectingServer");
			tryingToConnectInstance.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().Commit();
		}
		
		switch (section) {
		case "Top":
			netClient.doTopList(LaunchTopList, DisplayError);
			break;
		case "Highlighted":
			netClient.doHighlightedList(LaunchHighlightedList, DisplayError);
			break;
		case "Votes":
			LaunchFavouritesList();
			break;
		case "Likes":
			netClient.doLikersList(LaunchLikerList, DisplayError);
			break;
		case "Random":
			// "Random" opens a profile rather than a list, so its key is popped at once and the
			// stack returns to the root.
			entityTree.RemoveAt(entityTree.Count - 1);
			netClient.doRandom(LaunchPetogotchiView, DisplayError);
			break;
		case "FindByName":
			// "FindByName" also pops its key. It drops the popup itself because the search popup
			// makes no request through this method.
			entityTree.RemoveAt(entityTree.Count - 1);
			Destroy(tryingToConnectInstance);
			gameObject.GetComponent<SearchByNamePopUpManager>().LaunchSearchPopup();
			break;
		}
	}
	
	public void LaunchTopList(NetClient.RankSlot[] rankslotArray) {
		list.ClearList(true);
		Destroy(tryingToConnectInstance);
		// The player's own name comes from the entity system. A ranking row that matches it gets
		// no click delegate, so tapping your own entry does nothing.
		string myName = EntitySystem.FindEntity("Stats/Attributes/Name").Get<IDescription>().Text;
		foreach (NetClient.RankSlot petogotchi in rankslotArray) {
			newItem = list.CreateItem(itemObj, string.Empty);
			if (petogotchi.PlayerId != myName) {
				newItem.SetValueChangedDelegate(ViewPetogotchi);
			}
			newItem.Data = petogotchi.PlayerId;
			// The rank number is shown with a trailing period, so rank 3 appears as "3.".
			newItem.gameObject.transform.FindChild("NumberText").GetComponent<tk2dTextMesh>().text = petogotchi.Rank + ".";
			newItem.gameObject.transform.FindChild("NumberText").GetComponent<tk2dTextMesh>().Commit();
			// Player ids are wrapped at 23 characters, the same width used by every list in this
			// class.
			newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.WordWrap(petogotchi.PlayerId, 23);
			newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
			newItem.gameObject.transform.FindChild("VotesText").GetComponent<tk2dTextMesh>().text = petogotchi.Votes.ToString();
			newItem.gameObject.transform.FindChild("VotesText").GetComponent<tk2dTextMesh>().Commit();
		}
	}
	
	public void LaunchHighlightedList(NetClient.RankSlot[] rankslotArray) {
		list.ClearList(true);
		Destroy(tryingToConnectInstance);
		string myName = EntitySystem.FindEntity("Stats/Attributes/Name").Get<IDescription>().Text;
		foreach (NetClient.RankSlot petogotchi in rankslotArray) {
			newItem = list.CreateItem(itemObj, string.Empty);
			if (petogotchi.PlayerId != myName) {
				newItem.SetValueChangedDelegate(ViewPetogotchi);
			}
			newItem.Data = petogotchi.PlayerId;
			newItem.gameObject.transform.FindChild("NumberText").GetComponent<tk2dTextMesh>().text = petogotchi.Rank + ".";
			newItem.gameObject.transform.FindChild("NumberText").GetComponent<tk2dTextMesh>().Commit();
			newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.WordWrap(petogotchi.PlayerId, 23);
			newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
			newItem.gameObject.transform.FindChild("VotesText").GetComponent<tk2dTextMesh>().text = petogotchi.Votes.ToString();
			newItem.gameObject.transform.FindChild("VotesText").GetComponent<tk2dTextMesh>().Commit();
		}
	}
	
	/// <summary>
	/// Unlike the ranking lists, every liker row is clickable, with no check against the player's
	/// own name.
	/// </summary>
	public void LaunchLikerList(NetClient.RankSlot[] rankslotArray) {
		AdvertisementManager.Instance.showAdvertisement("LikersScroller");
		list.ClearList(true);
		Destroy(tryingToConnectInstance);
		foreach (NetClient.RankSlot petogotchi in rankslotArray) {
			newItem = list.CreateItem(itemObjTypeB, string.Empty);
			newItem.SetValueChangedDelegate(ViewPetogotchi);
			newItem.Data = petogotchi.PlayerId;
			newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.WordWrap(petogotchi.PlayerId, 23);
			newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
		}
	}
	
	/// <summary>
	/// Built from the children of the local Friends entity with no network call. Each child's Name
	/// is both the row title and the id that doView receives.
	/// </summary>
	public void LaunchFavouritesList() {
		list.ClearList(true);
		Destroy(tryingToConnectInstance);
		
		IEntity favourites = EntitySystem.FindEntity("Stats/Attributes/Friends");
		
		foreach (IEntity fav in favourites.Childs) {
			newItem = list.CreateItem(itemObjTypeB, string.Empty);
			newItem.SetValueChangedDelegate(ViewPetogotchi);
			newItem.Data = fav.Name;
			newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.WordWrap(fav.Name, 23);
			newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
		}
	}
	
	/// <summary>
	/// The row's Data holds the player id. A successful lookup goes to LaunchPetogotchiView and a
	/// failure goes to DisplayError.
	/// </summary>
	private void ViewPetogotchi(IUIObject btn) {
		if (tryingToConnectInstance == null) {
			tryingToConnectInstance = (GameObject) Instantiate(tryingToConnect);
			tryingToConnectInstance.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("ConnectingServer");
			tryingToConnectInstance.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().Commit();
		}
		netClient.doView(btn.Data.ToString(), LaunchPetogotchiView, DisplayError);
	}
	
	public void LaunchPetogotchiView(IEntity petogotchiEntity) {
		if (tryingToConnectInstance != null) Destroy(tryingToConnectInstance);
		
		// The friend's pet is shown before the base class switches rooms. The SetSpecialRoom
		// override below then hides this list.
		fViewMgr.SetFriendView(petogotchiEntity);
		doSetSpecialRoom();
	}
	
	public override void SetSpecialRoom() {
		SetScrollerInactive();
	}
	
	public void DisplayError(string err_msg) {
		if (tryingToConnectInstance != null) Destroy(tryingToConnectInstance);
		
		// Every server error opens the same fixed help popup entry, and err_msg is not shown.
		GameObject.Find("GUI").GetComponent<HelpPopUpManager>().LaunchHelpPopup(3);
	}
	
	/// <summary>
	/// Rows built here call BtnClickDel, which reads the entity name from btn.Data.
	/// </summary>
	public void DisplayList(IList<IEntity> selectedEntities) {
		foreach (IEntity child in selectedEntities) {
			newItem = list.CreateItem(itemObj, string.Empty);
			newItem.SetValueChangedDelegate(BtnClickDel);
			newItem.Data = child.Name;
			newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.WordWrap(child.Name, 23);
			newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
		}
	}
	
	public void SetPurchaseItem() {
	}
	
	public override void BackToSection() {
		// A count of 2 means a section is open, so going back reaches the root and the back button
		// is hidden first. Example: ["Social", "Likes"] hides the button, pops "Likes", and
		// SetScrollerActive rebuilds the headers.
		if (entityTree.Count == 2) list.gameObject.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(false);
		if (entityTree.Count > 1) {
			entityTree.RemoveAt(entityTree.Count - 1);
			SetScrollerActive();
		}
		else {
			// At the root (count 1) going back closes the scroller through the base class.
			doSetScrollerInactive();
		}
	}
	
	private void BtnClickDel(IUIObject btn) {
		// selectedEntityItem and selectedEntity are entity paths, and btn.Data names the child to
		// take from each. Both must be set before a DisplayList row is clicked.
		IEntity myentity = EntitySystem.FindEntity(selectedEntityItem).FindChild(btn.Data.ToString());
		bool hasPreview = myentity.Get<IColoredPattern>().HasPreview;
		
		if (!hasPreview) {
			IEntity entityselected = EntitySystem.FindEntity(selectedEntity).FindChild(btn.Data.ToString());
			// Nothing happens when doBuy returns false. The list stays as it was and no effect
			// plays.
			if (gameMechanics.doBuy(entityselected, myentity)) {
				if (entityselected.Get<IReward>() != null) {
					if (entityselected.Get<IReward>().RewardType == RewardType.buff) {
						// The increment effect is placed at the clicked row's height but keeps the
						// prefab's x, z and rotation.
						Instantiate(incObj, new Vector3(incObj.transform.position.x, btn.gameObject.transform.position.y, incObj.transform.position.z), incObj.transform.rotation);
						
						
						//fix patterns for same type
						equipmgr.SaveEquipment(myentity, string.Empty);
						// After a buff, the room's consumable is reactivated: food in the kitchen,
						// potion in the bathroom. Other rooms get nothing.
						if (ScenarioManager.GetCurrentRoom() == ScenarioManager.Rooms.Kitchen) {
							robjm.SetFoodActive();
						}
						else if (ScenarioManager.GetCurrentRoom() == ScenarioManager.Rooms.Bathroom) {
							robjm.SetPotionActive();
						}
					}
					else {
						SetScrollerInactive();
					}
				}
				else {
					SetScrollerInactive();
				}
			}
		}
		else {
			
			// Previewable items skip buying and open the fitting room instead. The list is hidden
			// until ReturnToScroller shows it again.
			list.gameObject.SetActiveRecursively(false);
			
			// The fitting room gets a copy of the stack, so the Clear in SetScrollerActive cannot
			// change what it holds.
			FittingRoomManager.SetFittingRoom(new List<string>(entityTree));
			FittingRoomManager.TryObject(btn.Data.ToString());
		}
		
	}
	public override void ReturnToScroller() {
		list.gameObject.SetActiveRecursively(true);
		// Below two entries the root headers are showing, so the back button stays hidden there as
		// well.
		if (entityTree.Count < 2)
			list.gameObject.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(false);
		
		//restore petogotchi pattern
		fViewMgr.RestorePetogotchi();
	}
	
	private void Update() {
	}
}
