/*
 * Runs a pop-up where the player types a pet name and asks the server for that pet. NamesValidator
 * filters the typed text, and either the text field's commit or the try button calls a
 * SearchPetogotchi overload that hides the button and passes the name to NetClient.doView. A found
 * entity goes to LaunchPetogotchiView, which opens the friend view, closes the pop-up and switches
 * the social scroller to its special room. A failure goes to Error, which restores the button and
 * shows a message. LaunchSearchPopup fills every cached reference, so it must run before any other
 * member.
 */
using System;
using UnityEngine;
using Talvovik.EntitySystem;
using System.Text.RegularExpressions;

public class SearchByNamePopUpManager : MonoBehaviour
{

	public PopUpContainer popUpContainer;
	
	public GameObject popUpContetTypeB;
	
	private GameObject container;	
	private GameObject content;	
	private NetClient netClient;
	private FriendViewManager fViewMgr;
	private UITextField nameText;
    private tk2dTextMesh nameTextMesh;
	private DeviceInterfaceManager devIntMgr;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void LaunchSearchPopup ()
	{
        devIntMgr = GameObject.Find("GUI").GetComponent<DeviceInterfaceManager>();
        devIntMgr.OnEscapePressed += OnClosePopUp;
        
		netClient = GameObject.Find("NetClient").GetComponent<NetClient>();
		fViewMgr = GameObject.Find("Scenario").GetComponent<FriendViewManager>();
		
		container = (GameObject)Instantiate(popUpContainer.gameObject);
		container.GetComponent<PopUpContainer>().OnClose += OnClosePopUp;
		content = (GameObject)Instantiate(popUpContetTypeB);
		content.transform.parent = container.transform;
        
		//Setting Text Field for search
		this.nameTextMesh = content.transform.FindChild("BaseSpriteText").GetComponent<tk2dTextMesh>();
		nameText = content.transform.FindChild("SelectableObjectBaseSprite").GetComponent<UITextField>();
		nameText.SetValidationDelegate (NamesValidator);
		nameText.SetCommitDelegate (SearchPetogotchi);
		
		// Moves the pop-up a quarter unit toward negative z from the prefab's own position.
		container.transform.position = new Vector3(container.transform.position.x, container.transform.position.y, container.transform.position.z - 0.25f);
		
		// The description starts empty. Error later calls SetContent again with a message, which
		// also puts back the button label that the search replaced with the connecting text.
		SetContent(string.Empty);
	}
	
	public void OnClosePopUp ()
	{
		devIntMgr.OnEscapePressed -= OnClosePopUp;
		// The social scroller is turned inactive on close only when the player has no registered
		// name.
		if (!netClient.isRegistered)
		{
			GameObject.Find ("GUI").GetComponent<SocialScrollerManager>().SetScrollerInactive();
		}
        Destroy (container);
	}
	
	private void SetContent (string description)
	{
		container.GetComponent<PopUpContainer>().title = TextManager.GetTranslatedText("SearchByNameTitle");
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text 
		= TextManager.GetTranslatedText("SearchByNameText");
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().text = description;
		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().Commit();
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().text 
		= TextManager.GetTranslatedText("SearchByNameButton");
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().Commit();
		content.transform.FindChild("ButtonTry").GetComponent<UIButton>().Data = "Name";
		content.transform.FindChild("ButtonTry").GetComponent<UIButton>().SetValueChangedDelegate (SearchPetogotchi);
	}
	
	private void SearchPetogotchi (IKeyFocusable field)
	{
		content.transform.FindChild("ButtonTry").gameObject.SetActiveRecursively(false);
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().text 
		= TextManager.GetTranslatedText("ConnectingServer");
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().Commit();
		// A commit from the text field passes the field itself, so its Content is the name that
		// gets sent.
		netClient.doView (field.Content, LaunchPetogotchiView, Error);
	}
	
	private void SearchPetogotchi (IUIObject btn)
	{
		content.transform.FindChild("ButtonTry").gameObject.SetActiveRecursively(false);
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().text 
		= TextManager.GetTranslatedText("ConnectingServer");
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().Commit();
		// The button path reads the cached field instead, so both overloads send the text held by
		// the same field.
		netClient.doView (nameText.Content, LaunchPetogotchiView, Error);
	}
	
	public void LaunchPetogotchiView (IEntity petogotchiEntity)
	{
		Debug.Log ("Petogotchi elegido es "+petogotchiEntity.Name);
		fViewMgr.SetFriendView(petogotchiEntity);
		this.OnClosePopUp ();
		GameObject.Find ("GUI").GetComponent<SocialScrollerManager>().doSetSpecialRoom();
	}
	
	public void Error (string err_msg)
	{
		content.transform.FindChild("ButtonTry").gameObject.SetActiveRecursively(true);
		// A bare "ERROR" reply is shown as the not-found text. Any other message is used as a
		// translation key.
		if (err_msg=="ERROR")
		{
			SetContent(TextManager.GetTranslatedText("PetoNotFoundText"));
		}
		else
		{
			SetContent(TextManager.GetTranslatedText(err_msg));
		}
	}
	
	private string NamesValidator (UITextField field, string text, ref int i)
	{
		// Removes every character except ASCII letters, digits, '.', '_', '%' and '-', so "Pet
		// o!1" becomes "Peto1". The result is echoed into the visible text mesh and returned to
		// the field.
		text = Regex.Replace(text, "[^A-Za-z0-9._%-]", string.Empty);
		
		this.nameTextMesh.text = text;
		this.nameTextMesh.Commit();
		
		return text;
	}
}
