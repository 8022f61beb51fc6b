/*
 * Shows a not-enough-coins dialog whose one button hands over to the virtual goods popup. Unlike
 * most of the other launchers, it caches DeviceInterfaceManager in Start, so LaunchNoCoinsDialog
 * must not run before this component's Start.
 */
using UnityEngine;
using Talvovik.Mechanics;
using Talvovik.EntitySystem;

public class NotEnoughCoinsDialogManager : MonoBehaviour {

	public PopUpContainer dialogContainer;
	
	public GameObject dialogContentTypeA;

	private GameObject container;
	private GameObject content;
	
	private DeviceInterfaceManager devIntMgr;

	// Use this for initialization
	void Start () {
	
		// Cached once here; both LaunchNoCoinsDialog and OnClosePopUp rely on it.
		devIntMgr=GameObject.Find("GUI").GetComponent<DeviceInterfaceManager>();
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void LaunchNoCoinsDialog(){

		devIntMgr.OnEscapePressed+=OnClosePopUp;
		container=(GameObject)Instantiate(dialogContainer.gameObject);
		container.GetComponent<PopUpContainer>().OnClose+=OnClosePopUp;
		
		content=(GameObject)Instantiate(dialogContentTypeA);
		content.transform.parent=container.transform;

		SetContent();
	}

	private void SetContent(){
		container.GetComponent<PopUpContainer>().title=TextManager.GetTranslatedText("NotEnoughCoinsTitle");

		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("NotEnoughCoins");
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();

		content.transform.FindChild("TextYes").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("BuyCoins");
		content.transform.FindChild("TextYes").GetComponent<tk2dTextMesh>().Commit();
		
		// Data is set to the literal "Name"; BuyCoins does not read the button argument.
		content.transform.FindChild("ButtonYes").GetComponent<UIButton>().Data = "Name";
		content.transform.FindChild ("ButtonYes").GetComponent<UIButton>().SetValueChangedDelegate(BuyCoins);
	}

	public void OnClosePopUp() {
		devIntMgr.OnEscapePressed-=OnClosePopUp;
		Destroy(container);
	}

	/// <summary>
	/// Opens the virtual goods popup first and then closes this dialog. Destroy is deferred to the
	/// end of the frame, so both exist briefly.
	/// </summary>
	private void BuyCoins(IUIObject btn){
		GameObject.Find("ButtonScriptManager").GetComponent<ButtonScriptManager>().LaunchVirtualGoodsPopUp();
		OnClosePopUp();
	}
}
