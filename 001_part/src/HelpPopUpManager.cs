/*
 * Shows one help popup at a time. It clones a container prefab and a content prefab, parents the
 * content under the container, and fills the content's named children according to a numeric type.
 * Launching hooks OnClosePopUp to both the device escape event and the container's close event.
 * Closing removes the escape hook, deactivates the social scroller, raises onExit and destroys the
 * container together with its content.
 */
using System;
using UnityEngine;

public class HelpPopUpManager : MonoBehaviour {

	public PopUpContainer popUpContainer;
	/// <summary>
	/// Prefab cloned as the popup body. The fill methods look up its children by name: TitleText,
	/// DescriptionText, UnblockText and ButtonTry, plus PetogotchiSprite for type 2.
	/// </summary>
	public GameObject popUpContetTypeC;

	private GameObject container;
	private GameObject content;

	private UITextField nameText;
	private tk2dTextMesh nameTextMesh;
	private DeviceInterfaceManager devIntMgr;

	/// <summary>
	/// Raised from OnClosePopUp before the container is destroyed, whichever way the popup was
	/// closed: button, escape or the container's close event.
	/// </summary>
	public event Action onExit;

	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// type selects the fill: 0 is room help, 1 is coins store help, 2 is the tutorial prompt and 3
	/// is the save error. Any other value leaves the cloned content unfilled, but it is still shown
	/// and closable.
	/// </summary>
	public void LaunchHelpPopup(int type){

		devIntMgr=GameObject.Find("GUI").GetComponent<DeviceInterfaceManager>();
		// devIntMgr is kept in a field so that OnClosePopUp can remove this same handler.
		// Launching again before closing overwrites container and content, and the earlier popup
		// is then no longer reachable through these fields.
		devIntMgr.OnEscapePressed+=OnClosePopUp;
		container=(GameObject)Instantiate(popUpContainer.gameObject);
		container.GetComponent<PopUpContainer>().OnClose+=OnClosePopUp;
		
		content=(GameObject)Instantiate(popUpContetTypeC);
		// Parenting the content under the container lets the single Destroy(container) in
		// OnClosePopUp remove both.
		content.transform.parent=container.transform;

		if (type == 0) {
			SetContent ();
		} else if(type == 1){
			SetCoinsContent(); //Caso solo para str.Coins
		}else if(type == 2){
			SetTutorialContent();
		}else if(type == 3){
			SetErrorContent();
		}
	}
	/// <summary>
	/// Reached from the container's OnClose, the escape key and the content's button handlers.
	/// Removing the escape handler first keeps a later escape press from calling back into a popup
	/// that is already gone.
	/// </summary>
	public void OnClosePopUp() {
		devIntMgr.OnEscapePressed-=OnClosePopUp;
		// Needs a SocialScrollerManager on the GUI object, looked up on every close.
		GameObject.Find ("GUI").GetComponent<SocialScrollerManager>().SetScrollerInactive();

		if (onExit != null) {
			onExit();
		}
		
		Destroy(container);
	}
	private void SetContent(){

		// Room help leaves the container title blank and shows the room name in the content's
		// TitleText. The description key is "Help" followed by the text form of the current room.
		container.GetComponent<PopUpContainer>().title=String.Empty;

		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text=ScenarioManager.GetRoomText();
		// Every text change is followed by Commit so the tk2dTextMesh rebuilds with the new text.
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();

		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("Help"+ScenarioManager.GetCurrentRoom().ToString());
		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().Commit();

		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("Ok");
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().Commit();
		
		content.transform.FindChild("ButtonTry").GetComponent<UIButton>().Data = String.Empty;
		content.transform.FindChild ("ButtonTry").GetComponent<UIButton>().SetValueChangedDelegate(OkButton);
	}

	private void SetCoinsContent(){

		// Moves the container 1.5 units along negative z from where it was cloned. Types 2 and 3
		// use 1.25, and type 0 keeps the prefab position.
		container.transform.position=new Vector3(container.transform.position.x,container.transform.position.y,container.transform.position.z - 1.5f);

		container.GetComponent<PopUpContainer>().title=String.Empty;
		
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("CoinsStoreHelpTitle");
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
		
		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("CoinsStoreHelpText");
		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().Commit();
		
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("Ok");
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().Commit();
		
		content.transform.FindChild("ButtonTry").GetComponent<UIButton>().Data = String.Empty;
		content.transform.FindChild ("ButtonTry").GetComponent<UIButton>().SetValueChangedDelegate(OkButton);
	}

	private void SetTutorialContent(){
		
		container.transform.position=new Vector3(container.transform.position.x,container.transform.position.y,container.transform.position.z - 1.25f);

		// The tutorial variant puts its heading in the container title and empties the content's
		// TitleText, the reverse of the other variants.
		container.GetComponent<PopUpContainer>().title=TextManager.GetTranslatedText("TutorialTitle");
		
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text=String.Empty;
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
		
		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("TutorialText");
		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().Commit();

		// Only this variant changes the sprite on the PetogotchiSprite child; the others leave it
		// as the prefab has it.
		GameSpritesManager.ChangeObjectSprite("AndroidLoadingScreenLogo",content.transform.FindChild("PetogotchiSprite").gameObject);

		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("StartTutorial");
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().Commit();
		
		content.transform.FindChild("ButtonTry").GetComponent<UIButton>().Data = String.Empty;
		// Only this variant's button runs LaunchTutorialButton instead of OkButton.
		content.transform.FindChild ("ButtonTry").GetComponent<UIButton>().SetValueChangedDelegate(LaunchTutorialButton);
	}
	private void SetErrorContent(){
		
		container.transform.position=new Vector3(container.transform.position.x,container.transform.position.y,container.transform.position.z - 1.25f);

		container.GetComponent<PopUpContainer>().title=String.Empty;
		
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text=String.Empty;
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
		
		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("ErrorSave");
		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().Commit();

		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("Ok");
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().Commit();
		
		content.transform.FindChild("ButtonTry").GetComponent<UIButton>().Data = String.Empty;
		content.transform.FindChild ("ButtonTry").GetComponent<UIButton>().SetValueChangedDelegate(OkButton);
	}

	private void OkButton(IUIObject btn){
		OnClosePopUp();
	}
	private void LaunchTutorialButton(IUIObject btn){
		// StartTutorial runs before the close, so onExit listeners see the tutorial already
		// started.
		GameObject.Find("Tutorial").GetComponent<TutorialBehaviour>().StartTutorial();
		OnClosePopUp();
	}
}
