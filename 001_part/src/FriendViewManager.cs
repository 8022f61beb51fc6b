/*
 * Switches the scene into and out of viewing another player's pet. SetFriendView records the
 * current room, loads the friend's equipment and body onto the local pet, fixes its shown
 * attributes and hides controls. RestorePetogotchi undoes this from the local stat entities and
 * returns to the saved room. VoteFriendPetogotchi sends a vote through NetClient with Success and
 * Error as its callbacks. The static friendView flag is true between entering and restoring, and
 * Start must have cached the scene objects both paths use.
 */
using UnityEngine;
using Talvovik.EntitySystem;

public class FriendViewManager : MonoBehaviour {

	
	/// <summary>
	/// Static, so other scripts can check whether a friend's pet is being shown.
	/// </summary>
	public static bool friendView = false;
	private EquipmentManager eqMgr;
	private IEntity friendEntity;
	private NetClient netClient;
	/// <summary>
	/// Saved in SetFriendView so that RestorePetogotchi can return to this room.
	/// </summary>
	private ScenarioManager.Rooms previousRoom;
	public GameObject VotedText;
	private PetogotchiAttributesManager attrMgr;
	private StateMachinesManager smm;
	private GameObject shitsObject;
	/// <summary>
	/// Captured in Start and written back in RestorePetogotchi after SetFriendView moves the object
	/// aside.
	/// </summary>
	private Vector3 shitsOriginalPosition;
	private RoomObjectsManager roMgr;
	private GameObject SubUpperPanel;
	
	/// <summary>
	/// Assigned by GameObject.Find in Start, which replaces any value set in the inspector.
	/// </summary>
	public GameObject coinsObject;
	
	void Start () 
	{
		eqMgr = GameObject.Find("Pet").GetComponent<EquipmentManager>();
		netClient = GameObject.Find("NetClient").GetComponent<NetClient>();
		attrMgr = GameObject.Find("Pet").GetComponent<PetogotchiAttributesManager>();
		smm = GameObject.Find("Pet").GetComponent<StateMachinesManager>();
		shitsObject = GameObject.Find("Shits");
		shitsOriginalPosition = shitsObject.transform.position;
		roMgr = GameObject.Find("Scenario").GetComponent<RoomObjectsManager>();			
		SubUpperPanel = GameObject.Find("PanelOptions");
		coinsObject = GameObject.Find("CoinsButton");
	}
	
	void Update () {
	
	}

	public void SetFriendView(IEntity fEntity){
		AdvertisementManager.Instance.showAdvertisement("ViewOtherPlayerPetogotchi");
		coinsObject.SetActiveRecursively(false);		
		// Read before SetFriendRoom changes the room, so the player's own room is remembered.
		previousRoom = ScenarioManager.GetCurrentRoom();
		friendView = true;
		friendEntity = fEntity;
		ScenarioManager.SetFriendRoom(GetFriendEquipment());
		
		IEntity friends = EntitySystem.FindEntity("Stats/Attributes/Friends");
		foreach(IEntity entity in friends.Childs){
			// If the friend's name is already in the local Friends list, the vote button is
			// hidden.
			if(entity.Name == friendEntity.Name){
				GameObject.Find("FriendRoom").transform.FindChild("ButtonVote").gameObject.SetActiveRecursively(false);
				break;
			}
		}
		
		eqMgr.LoadSpecials(friendEntity.FindChild ("Stats/Equipment/Special"));
		eqMgr.LoadEquipment(friendEntity.FindChild ("Stats/Equipment/Closet"));
		eqMgr.LoadBody(friendEntity.FindChild("Stats/Equipment/Body"));
		
		SubUpperPanel.SetActiveRecursively(false);
		// The friend's pet is shown awake, clean and with a reset state machine, with food,
		// happiness, health and energy shown at 99. RestorePetogotchi reapplies the local values
		// from their stat entities.
		attrMgr.ChangeSleep(0);
		smm.OnDirtyBodyChange(false);
		StateMachinesManager.petsm.Reset();
		attrMgr.ChangeFood(99);
		attrMgr.ChangeHappiness(99);
		attrMgr.ChangeHealth(99);
		attrMgr.ChangeEnergy(99);		
		// Older friend data without a Size entry gets a size computed from its Level instead.
		if(friendEntity.FindChild("Stats/Attributes/Size") == null){
			attrMgr.ChangeSize(attrMgr.CalculateSizeByLevel(friendEntity.FindChild ("Stats/Attributes/Level").Get<Talvovik.Mechanics.IStat>().Value));
		}else{
			attrMgr.ChangeSize(friendEntity.FindChild("Stats/Attributes/Size").Get<Talvovik.Mechanics.IStat>().Value);
		}
		// mueve popo para q no se vea cuando vaya a la siguiente pantalla				
		shitsObject.transform.position = new Vector3(shitsObject.transform.position.x-10, shitsObject.transform.position.y, shitsObject.transform.position.z);
	}
	
	public IEntity GetFriendEquipment(){
		return friendEntity.FindChild("Stats/Equipment");
	}

	public void VoteFriendPetogotchi(){
		// The voting state is switched on before the request; both callbacks switch it off again.
		ScenarioManager.SetFriendVotingProcess(true);
		netClient.doVote(friendEntity.Name, Success, Error);
	}
	
	public void RestorePetogotchi(){
		SubUpperPanel.SetActiveRecursively(true);
		// Every shown attribute is reloaded from the local pet's own stat entities.
		attrMgr.ChangeSize(attrMgr.sizeEntity.Get<Talvovik.Mechanics.IStat>().Value);
		attrMgr.ChangeFood(attrMgr.foodEntity.Get<Talvovik.Mechanics.IStat>().Value);
		attrMgr.ChangeHappiness(attrMgr.happinessEntity.Get<Talvovik.Mechanics.IStat>().Value);
		attrMgr.ChangeHealth(attrMgr.healthEntity.Get<Talvovik.Mechanics.IStat>().Value);
		attrMgr.ChangeEnergy(attrMgr.energyEntity.Get<Talvovik.Mechanics.IStat>().Value);
		friendView = false;
		eqMgr.LoadEquipment();
		smm.CalculateCurrentState();		
		attrMgr.ChangeDirty(attrMgr.bodyDirtinessEntity.Get<Talvovik.Mechanics.IStat>().Value);
		ScenarioManager.ChangeRoom(0);
		// Selects each of rooms 0 to 3 except the saved one, and then selects the saved room last.
		// With previousRoom 2, the order is 0, 1, 3 and then 2.
		for(int i = 0; i < 4; i++){
			if(i!= (int)previousRoom){
				ScenarioManager.SelectRoomByNumber(i);
			}
		}
		roMgr.DeactivateAll();
		attrMgr.ChangeSleep(attrMgr.energyEntity.FindChild("Sleeping").Get<Talvovik.Mechanics.IStat>().Value);
		ScenarioManager.SelectRoomByNumber((int)previousRoom);
		shitsObject.transform.position = shitsOriginalPosition;
		coinsObject.SetActiveRecursively(true);
	}
	
	
	
	public void Success(){
		Camera.mainCamera.GetComponent<SoundPlayer>().PlayOneSound("Exito");
		ScenarioManager.SetFriendVotingProcess(false);
		GameObject.Find("FriendRoom").transform.FindChild("ButtonVote").gameObject.SetActiveRecursively(false);		
		// Spawns a copy of the VotedText prefab near the centre of the screen, keeping the
		// prefab's depth and rotation.
		GameObject objToShow = (GameObject) Instantiate(VotedText, new Vector3(0, -0.3f , VotedText.transform.position.z), VotedText.transform.rotation);
		objToShow.GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("VoteText");
		// tk2dTextMesh shows the new translated text only after Commit.
		objToShow.GetComponent<tk2dTextMesh>().Commit();
	}
	
	public void Error(string err_mesage){
		// The vote button comes back, so the player may vote again.
		ScenarioManager.SetFriendVotingProcess(false);
		GameObject.Find("GUI").GetComponent<HelpPopUpManager>().LaunchHelpPopup(3);
		Debug.Log("Could not vote");
	}
}
