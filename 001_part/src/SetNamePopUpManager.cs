/*
 * Runs the pop-up where the player picks a name, registers it through NetClient.doRegister and
 * then saves. NamesValidator filters the input, and the field commit or the try button triggers a
 * NamePetogotchi overload. That overload rejects names shorter than six characters before sending
 * any request. After a successful register the flow continues in Success and then AlreadySaved or
 * NotSaved, while register failures land in Error. While the tutorial is active, the pop-up cannot
 * be dismissed and a successful save advances the tutorial. Save failures and any register failure
 * other than "ERROR" end the tutorial.
 */
using System;
using UnityEngine;
using Talvovik.EntitySystem;
using System.Text.RegularExpressions;

public class SetNamePopUpManager : MonoBehaviour
{

	public PopUpContainer popUpContainer;
	
	public GameObject popUpContetTypeB;
	
	private GameObject container;	
	private GameObject content;	
	private NetClient netClient;
	private UITextField nameText;
	private tk2dTextMesh nameTextMesh;
	private DeviceInterfaceManager devIntMgr;
	private TalvovikManager talvovikMgr;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void LaunchUnblockPopup ()
	{
        // LaunchUnblockPopup fills every cached reference, so it must be called before any other
        // member.
        talvovikMgr = GameObject.Find("Talvovik").GetComponent<TalvovikManager>();
        devIntMgr = GameObject.Find("GUI").GetComponent<DeviceInterfaceManager>();
        
		netClient = GameObject.Find("NetClient").GetComponent<NetClient>();
		container = (GameObject)Instantiate(popUpContainer.gameObject);
		// During the tutorial the close button is hidden and neither it nor the back key closes
		// the pop-up, so the player must finish naming.
		if (!TutorialBehaviour.tutorialActive)
		{
			devIntMgr.OnEscapePressed += OnClosePopUp;
			container.GetComponent<PopUpContainer>().OnClose += OnClosePopUp;
		}
		else
		{
			container.transform.FindChild("ButtonClose").gameObject.SetActiveRecursively(false);
		}
		content = (GameObject)Instantiate(popUpContetTypeB);
		content.transform.parent = container.transform;
		
		//Setting Text Field for name
		this.nameTextMesh = content.transform.FindChild("BaseSpriteText").GetComponent<tk2dTextMesh>();
		nameText = content.transform.FindChild("SelectableObjectBaseSprite").GetComponent<UITextField>();
		nameText.SetValidationDelegate (NamesValidator);
		nameText.SetCommitDelegate (NamePetogotchi);
		
		SetContent(string.Empty);
		
		// Moves the pop-up one unit toward negative z from the prefab's own position.
		container.transform.position = new Vector3(container.transform.position.x, container.transform.position.y, container.transform.position.z - 1f);
	}
	
	public void OnClosePopUp ()
	{
		// In the tutorial case this handler was never added, and removing it then has no effect.
		devIntMgr.OnEscapePressed -= OnClosePopUp;
		if (!netClient.isRegistered)
		{
			// GetComponent yields null when the GUI object has no SocialScrollerManager, and in
			// that case the scroller call is skipped.
			if(GameObject.Find ("GUI").GetComponent<SocialScrollerManager>() != null){
				GameObject.Find ("GUI").GetComponent<SocialScrollerManager>().SetScrollerInactive();			
			}
		}
        Destroy (container);
	}
	
	private void SetContent (string description)
	{
		container.GetComponent<PopUpContainer>().title = TextManager.GetTranslatedText("SetNameTitle");
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text 
		= TextManager.GetTranslatedText("SetNameText");
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().text = description;
		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().Commit();
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().text 
		= TextManager.GetTranslatedText("SetNameButton");
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().Commit();
		content.transform.FindChild("ButtonTry").GetComponent<UIButton>().Data = "Name";
		content.transform.FindChild("ButtonTry").GetComponent<UIButton>().SetValueChangedDelegate (NamePetogotchi);
	}
	
	private void NamePetogotchi (IKeyFocusable field)
	{
		content.transform.FindChild("ButtonTry").gameObject.SetActiveRecursively(false);
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().text 
		= TextManager.GetTranslatedText("ConnectingServer");
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().Commit();
		// The length check runs before any network call. A five-character name such as "abcde"
		// goes to NameLengthError, which shows the button again and replaces the connecting label
		// with the length message.
		if (field.Content.Length < 6){
			NameLengthError();
		}
		else{
			netClient.doRegister(field.Content, Success, Error);
		}
	}
	
	private void NamePetogotchi (IUIObject btn)
	{
		content.transform.FindChild("ButtonTry").gameObject.SetActiveRecursively(false);
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().text 
		= TextManager.GetTranslatedText("ConnectingServer");
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().Commit();
		// This applies the same six-character rule as the commit overload, but reads the cached
		// field.
		if (nameText.Content.Length < 6){
			NameLengthError();
		}
		else{
			netClient.doRegister(nameText.Content, Success, Error);
		}
	}
	
	/// <summary>
	/// Called after doRegister succeeds; the remote save and the local talvovikMgr.Save are started
	/// together, and the pop-up only closes in AlreadySaved.
	/// </summary>
	public void Success ()
	{
		AnalyticsManager.Instance.RegisterEvent("user.name");
		Debug.Log ("Received"+nameText.Content);
		netClient.doSave(AlreadySaved, NotSaved);
		talvovikMgr.Save();
	}
	
	public void AlreadySaved ()
	{
		// During the tutorial a successful save moves the tutorial to its next step before the
		// pop-up closes.
		if (TutorialBehaviour.tutorialActive)
		{
			GameObject.Find ("Tutorial").GetComponent<TutorialBehaviour>().NextStep();
		}
		this.OnClosePopUp();
	}
	
	public void NotSaved (string err_msg)
	{
		content.transform.FindChild("ButtonTry").gameObject.SetActiveRecursively(true);
		Debug.Log ("Could not save");
		SetContent(TextManager.GetTranslatedText(err_msg));
		// Outside the tutorial the pop-up stays open, showing the error with the button restored
		// for another try. Inside the tutorial, the tutorial ends with false and the pop-up
		// closes.
		if (TutorialBehaviour.tutorialActive)
		{
			GameObject.Find ("Tutorial").GetComponent<TutorialBehaviour>().EndTutorial(false);
			this.OnClosePopUp();
		}
	}
	
	public void Error (string err_msg)
	{
		content.transform.FindChild("ButtonTry").gameObject.SetActiveRecursively(true);
		// "ERROR" is shown as the invalid-name text and never ends the tutorial, so the player can
		// retry. Any other message is used as a translation key and, during the tutorial, ends it
		// and closes the pop-up.
		if (err_msg=="ERROR")
		{
			SetContent(TextManager.GetTranslatedText("ErrorName"));
		}
		else
		{
			SetContent(TextManager.GetTranslatedText(err_msg));
			if (TutorialBehaviour.tutorialActive)
			{
				GameObject.Find ("Tutorial").GetComponent<TutorialBehaviour>().EndTutorial(false);
				this.OnClosePopUp();
			}
		}
	}
	
	public void NameLengthError ()
	{
		content.transform.FindChild("ButtonTry").gameObject.SetActiveRecursively(true);
		SetContent(TextManager.GetTranslatedText("SetNameErrorLength"));
	}
	
	private string NamesValidator (UITextField field, string text, ref int i)
	{
		// Removes every character except ASCII letters, digits, '.', '_', '%' and '-', so "Pet
		// o!1" becomes "Peto1". The result is mirrored into the text mesh and returned to the
		// field.
		text = Regex.Replace(text, "[^A-Za-z0-9._%-]", string.Empty);
		
		this.nameTextMesh.text = text;
		this.nameTextMesh.Commit();
		
		return text;
	}
}
