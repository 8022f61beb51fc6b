/*
 * Shows an error dialog when a connection could not be made. Start caches the device interface
 * manager, which LaunchCouldNotConnectDialog then uses to hook OnClosePopUp to the escape key
 * alongside the container's close event. The dialog is built, moved one unit toward negative z and
 * filled by SetContent with a translated title, message and Ok label.
 */
using UnityEngine;

public class CouldNotConnectDialogManager : MonoBehaviour
{

    public PopUpContainer dialogContainer;
    public GameObject dialogContentTypeA;

    private GameObject container;
    private GameObject content;
    
    private DeviceInterfaceManager devIntMgr;

    // Use this for initialization
    void Start()
    {
        devIntMgr = GameObject.Find("GUI").GetComponent<DeviceInterfaceManager>();
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    public void LaunchCouldNotConnectDialog(string errorType)
    {

        // An earlier dialog still open is closed first, so launches do not stack.
        if (container != null) OnClosePopUp();
        devIntMgr.OnEscapePressed += OnClosePopUp;
        
        container = (GameObject)(Instantiate(dialogContainer.gameObject));
        container.GetComponent<PopUpContainer>().OnClose += OnClosePopUp;
        content = (GameObject)(Instantiate(dialogContentTypeA));
        content.transform.parent = container.transform;
        // Subtracting Vector3.forward lowers z by 1, for example from 0 to -1.
        container.transform.position -= Vector3.forward;
        SetContent(errorType);
        
    }
    
    private void SetContent(string errorType){
        container.GetComponent<PopUpContainer>().title = TextManager.GetTranslatedText("Error");

        content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("CouldNotConnectFacebook");
        content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();

        content.transform.FindChild("TextYes").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("Ok");
        content.transform.FindChild("TextYes").GetComponent<tk2dTextMesh>().Commit();



        //Sets the action of the buttons.
        UIButton btnYes = content.transform.FindChild("ButtonYes").GetComponent<UIButton>();
        
        btnYes.Data = "Name";
        btnYes.SetValueChangedDelegate(OkButton);
    }
    
    public void OnClosePopUp()
    {
        // Only the escape subscription is removed; the close event belongs to the container that
        // is being destroyed.
        devIntMgr.OnEscapePressed -= OnClosePopUp;
        Destroy(container);
    }
    
    /// <summary>
    /// The Data set on the button is not read, so any press closes the dialog.
    /// </summary>
    private void OkButton(IUIObject btn)
    {
        OnClosePopUp();

    }
}
