/*
 * Asks whether to quit the app. While the dialog is open, escape quits straight away, because the
 * escape handler is QuitApp rather than a close. Yes quits, and No or the container's close event
 * only close the dialog. devIntMgr is cached in Start, so LaunchQuitDialog must come after it.
 */
using UnityEngine;

public class QuitDialogManager : MonoBehaviour {

	public PopUpContainer dialogContainer;
	
	public GameObject dialogContentTypeA;

	private GameObject container;
	private GameObject content;

	private DeviceInterfaceManager devIntMgr;

	// Use this for initialization
	void Start () {
	
		devIntMgr= GameObject.Find("GUI").GetComponent<DeviceInterfaceManager>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void LaunchQuitDialog(){

		// Subscribes QuitApp, not OnClosePopUp, to escape; OnClosePopUp later removes this same
		// QuitApp handler.
		devIntMgr.OnEscapePressed+=QuitApp;
		container=(GameObject)Instantiate(dialogContainer.gameObject);
		// The container's close event only dismisses the dialog, just like the No button.
		container.GetComponent<PopUpContainer>().OnClose+=OnClosePopUp;
		
		content=(GameObject)Instantiate(dialogContentTypeA);
		content.transform.parent=container.transform;
		
		SetContent();
	}

	private void SetContent(){
		container.GetComponent<PopUpContainer>().title=TextManager.GetTranslatedText("WantToQuitTitle");
		content.transform.FindChild("TitleText").GetComponent< tk2dTextMesh>( ).text=TextManager.GetTranslatedText("WantToQuitText");
		content.transform.FindChild("TitleText").GetComponent< tk2dTextMesh>( ).Commit();
		
		content.transform.FindChild("TextYes").GetComponent< tk2dTextMesh>( ).text=TextManager.GetTranslatedText("Yes"); 
		content.transform.FindChild("TextYes").GetComponent< tk2dTextMesh>( ).Commit();
		content.transform.FindChild("ButtonYes").GetComponent<UIButton>().Data = "Name";
		// Both buttons get the literal "Name" as data, and neither handler reads it.
		content.transform.FindChild( "ButtonYes" ).GetComponent< UIButton>().SetValueChangedDelegate(QuitButton);
		
		content.transform.FindChild("TextNo").GetComponent< tk2dTextMesh>( ).text=TextManager.GetTranslatedText("No"); 
		content.transform.FindChild("TextNo").GetComponent< tk2dTextMesh>( ).Commit();
		content.transform.FindChild("ButtonNo").GetComponent<UIButton>().Data = "Name";
		content.transform.FindChild ("ButtonNo").GetComponent<UIButton>().SetValueChangedDelegate(NoButton);
	}
	
	public void OnClosePopUp() {
		devIntMgr.OnEscapePressed-=QuitApp;
		Destroy(container);
	}

	private void NoButton(IUIObject btn){

		OnClosePopUp();
	}

	private void QuitButton(IUIObject btn){

		// Application.Quit is ignored when running in the editor, so the dialog stays open there.
		Application.Quit();

	}

	private void QuitApp(){

		Application.Quit();
	}
}
