/*
 * Offers a coin multiplier for purchase in a dialog. Start caches the device interface manager, so
 * LaunchMultiplierDialog must run after Start. That method hooks OnClosePopUp to escape and to the
 * container's close event, builds the dialog and passes the product ID to SetContent. The ID rides
 * on the buy button's Data, and BuyMultiplier reads it back to start the purchase.
 */
using UnityEngine;

public class BuyMultiplierPopUpManager : MonoBehaviour
{

    public PopUpContainer dialogContainer;
    public GameObject dialogContentTypeC;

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

    public void LaunchMultiplierDialog(string multiplierID)
    {

        devIntMgr.OnEscapePressed += OnClosePopUp;
        
        container = (GameObject)(Instantiate(dialogContainer.gameObject));
        container.GetComponent<PopUpContainer>().OnClose += OnClosePopUp;
        content = (GameObject)(Instantiate(dialogContentTypeC));
        content.transform.parent = container.transform;
        SetContent(multiplierID);
    }
    
    private void SetContent(string multiplierID){

        container.GetComponent<PopUpContainer>().title = TextManager.GetTranslatedText("CoinsX2Title");
                                                                
        content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("CoinsX2Text");
        content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
        
        // Price and currency symbol are joined with no separator, so a price of 0.99 and a symbol
        // of $ read "0.99$".
        content.transform.FindChild("TextYes").GetComponent<tk2dTextMesh>().text = PurchaseManager.Instance.GetProductPrice(multiplierID) + PurchaseManager.Instance.GetCurrencySymbol(multiplierID);
        content.transform.FindChild("TextYes").GetComponent<tk2dTextMesh>().Commit();
        

        //Sets the action of the buttons.
        UIButton btnTry = content.transform.FindChild("ButtonTry").GetComponent<UIButton>();
        
        btnTry.Data = multiplierID;
        btnTry.SetValueChangedDelegate(BuyMultiplier);

        content.transform.FindChild("Sprite").GetComponent<tk2dSprite>().spriteId = content.transform.FindChild("Sprite").GetComponent<tk2dSprite>().GetSpriteIdByName("CoinsX2");
    }
    
    public void OnClosePopUp()
    {
        devIntMgr.OnEscapePressed -= OnClosePopUp;
        Destroy(container);
    }
    
    private void BuyMultiplier(IUIObject btn)
    {
        	// Data is read back through IEZDragDrop and turned into the product ID string that
        	// SetContent stored; the dialog closes as soon as Purchase returns.
        	PurchaseManager.Instance.Purchase(((object)((IEZDragDrop)btn).Data).ToString());
        
        OnClosePopUp();
    }
}
