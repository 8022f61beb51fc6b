/*
 * Shows a one-button notice that an object is still in progress. LaunchPurchaseInProgressPopup
 * closes any pop-up it still has open and looks up the device interface manager. It hooks
 * OnClosePopUp to the escape event and to the container's close event, instantiates the container
 * with its content, and lets SetContent fill the texts and wire the button.
 */
using UnityEngine;

public class AdvicePurchaseInProgressDialogManager : MonoBehaviour
{

	public PopUpContainer popUpContainer;
	public GameObject popUpContetTypeA;

    private GameObject container;
    private GameObject content;
    
    private DeviceInterfaceManager devIntMgr;

	// Use this for initialization

	void Start ()
	{
	}

	// Update is called once per frame

	void Update ()
	{	
	}

	public void LaunchPurchaseInProgressPopup ()
	{
		// Closing an open pop-up first also removes its escape subscription before a new one is
		// added.
		if (container != null)
		{
			OnClosePopUp ();
		}

		devIntMgr = GameObject.Find("GUI").GetComponent<DeviceInterfaceManager>();
        devIntMgr.OnEscapePressed += OnClosePopUp;
        
		container = (GameObject)(Instantiate(popUpContainer.gameObject));
        container.GetComponent<PopUpContainer>().OnClose += OnClosePopUp;
	    content = (GameObject)(Instantiate(popUpContetTypeA));
        content.transform.parent = container.transform;

		SetContent ();
	}

	public void OnClosePopUp ()
	{
        devIntMgr.OnEscapePressed -= OnClosePopUp;
		Destroy (container);
	}
	

    private void SetContent ()
	{
        container.GetComponent<PopUpContainer>().title = TextManager.GetTranslatedText("ObjectInProgressTitle");
        content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("ObjectInProgress");
        content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();

        content.transform.FindChild("TextYes").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("Ok");
        content.transform.FindChild("TextYes").GetComponent<tk2dTextMesh>().Commit ();

        //Sets the action of the button.
        UIButton btnYes = content.transform.FindChild("ButtonYes").GetComponent<UIButton>();
        
        btnYes.Data = "ok";
		// UnblockEntityItem does not read the button's Data; it only closes the pop-up.
		btnYes.SetValueChangedDelegate(UnblockEntityItem);
	}

    private void UnblockEntityItem(IUIObject btn)
    {
        OnClosePopUp();

    }

}
