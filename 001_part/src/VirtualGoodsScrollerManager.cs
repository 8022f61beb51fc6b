/*
 * Builds a store scroller with a coin multiplier offer, five coin packs and a promo code field.
 * Each button stores its product id in Data. Pack buttons call PurchaseManager directly and close
 * the scroller, while the multiplier button opens a dialog instead. A promo code is filtered as it
 * is typed and sent through NetClient only for registered players. The Success and Error callbacks
 * show the result as a single removable row at the top of the list. Start must run before
 * SetScrollerActive, because it fetches talvovikMgr, netClient and the code field.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;
using System;

public class VirtualGoodsScrollerManager : ScrollerManager
{
	public UIScrollList list;
	public PopUpContainer popUpContainer;
	public GameObject itemObj;
	public GameObject descriptionItemObj;
	public GameObject dialogContainter;
	public GameObject dialogContent;
	/// <summary>
	/// Input field for the promo code. codeTextMesh mirrors its filtered text on screen.
	/// </summary>
	private UITextField codeText;
	private tk2dTextMesh codeTextMesh;
	private NetClient netClient;
	private UIListItem coinsMultiX2;
	private UIListItem tier1;
	private UIListItem tier2;
	private UIListItem tier3;
	private UIListItem tier4;
	private UIListItem tier5;
	/// <summary>
	/// The one result row. SetContent removes the previous row before adding a new one.
	/// </summary>
	private UIListItem newDescription;
	private TalvovikManager talvovikMgr;
	public List<string> entityTree = new List<string>();
	public static EquipmentManager equipmgr;

	void Update ()
	{

	}

	/// <summary>
	/// The managers and child widgets are found by object name, so renaming them in the scene
	/// breaks this lookup.
	/// </summary>
	protected override void Start ()
	{	
		base.Start ();
	
		talvovikMgr = GameObject.Find ("Talvovik").GetComponent<TalvovikManager> ();
		netClient = GameObject.Find ("NetClient").GetComponent<NetClient> ();

		codeTextMesh = list.transform.FindChild ("BaseSpriteText").GetComponent<tk2dTextMesh> ();
		codeText = list.transform.FindChild ("SelectableObjectBaseSprite").GetComponent<UITextField> ();
		// The validator filters every edit, and the commit delegate sends the code when input is
		// submitted from the keyboard.
		codeText.SetValidationDelegate (NamesValidator);			
		codeText.SetCommitDelegate (SetCode);
	}

	public override void SetScrollerActive ()
	{	
		// Each activation clears the list and rebuilds all six rows, so prices are read again
		// every time. The rows are created in the order multiplier, tier1, tier5, tier4, tier2,
		// tier3, which does not follow the variable numbering.
		entityTree.Clear ();		
		
		list.gameObject.SetActiveRecursively (true);
		list.ClearList (true);
	
		coinsMultiX2 = (UIListItem)list.CreateItem (itemObj, string.Empty);
		tier1 = (UIListItem)list.CreateItem (itemObj, string.Empty);
		tier5 = (UIListItem)list.CreateItem (itemObj, string.Empty);
		tier4 = (UIListItem)list.CreateItem (itemObj, string.Empty);
		tier2 = (UIListItem)list.CreateItem (itemObj, string.Empty);
		tier3  = (UIListItem)list.CreateItem (itemObj, string.Empty);

		((tk2dSprite)coinsMultiX2.transform.FindChild ("Coin").GetComponent<tk2dSprite> ()).spriteId = ((tk2dSprite)coinsMultiX2.transform.FindChild ("Coin").GetComponent<tk2dSprite> ()).GetSpriteIdByName ("CoinsX2");	
		((UIButton)coinsMultiX2.transform.FindChild ("ButtonTry").GetComponent<UIButton> ()).Data = "coinsX2";
		((tk2dTextMesh)coinsMultiX2.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh> ()).text = TextManager.GetTranslatedText ("CoinsX2");
		((tk2dTextMesh)coinsMultiX2.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh> ()).Commit ();	
		((tk2dTextMesh)coinsMultiX2.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh> ()).text = TextManager.GetTranslatedText ("Info");
		((tk2dTextMesh)coinsMultiX2.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh> ()).Commit ();	
		((UIButton)coinsMultiX2.transform.FindChild ("ButtonTry").GetComponent<UIButton> ()).SetValueChangedDelegate (BuyCoinsMultiplier);
		
		((UIButton)tier1.transform.FindChild ("ButtonTry").GetComponent<UIButton> ()).Data = "tier01v1";
		((tk2dTextMesh)tier1.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh> ()).text = "10.000";
		((tk2dTextMesh)tier1.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh> ()).Commit ();
		((tk2dTextMesh)tier1.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh> ()).text = PurchaseManager.Instance.GetProductPrice ("tier01v1") + PurchaseManager.Instance.GetCurrencySymbol ("tier01v1");
		((tk2dTextMesh)tier1.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh> ()).Commit ();		
		((UIButton)tier1.transform.FindChild ("ButtonTry").GetComponent<UIButton> ()).SetValueChangedDelegate (BuyCoins);
	
		((UIButton)tier2.transform.FindChild ("ButtonTry").GetComponent<UIButton> ()).Data = "tier04v1";
		((tk2dTextMesh)tier2.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh> ()).text = "45.000";
		((tk2dTextMesh)tier2.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh> ()).Commit ();
		((tk2dTextMesh)tier2.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh> ()).text = PurchaseManager.Instance.GetProductPrice ("tier04v1") + PurchaseManager.Instance.GetCurrencySymbol ("tier04v1");
		((tk2dTextMesh)tier2.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh> ()).Commit ();		
		((UIButton)tier2.transform.FindChild ("ButtonTry").GetComponent<UIButton> ()).SetValueChangedDelegate (BuyCoins);
	
		((UIButton)tier3.transform.FindChild ("ButtonTry").GetComponent<UIButton> ()).Data = "tier06v1";
		((tk2dTextMesh)tier3.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh> ()).text = "95.000";
		((tk2dTextMesh)tier3.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh> ()).Commit ();
		((tk2dTextMesh)tier3.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh> ()).text = PurchaseManager.Instance.GetProductPrice ("tier06v1") + PurchaseManager.Instance.GetCurrencySymbol ("tier06v1");
		((tk2dTextMesh)tier3.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh> ()).Commit ();		
		((UIButton)tier3.transform.FindChild ("ButtonTry").GetComponent<UIButton> ()).SetValueChangedDelegate (BuyCoins);

		((UIButton)tier4.transform.FindChild ("ButtonTry").GetComponent<UIButton> ()).Data = "tier16v1";
		((tk2dTextMesh)tier4.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh> ()).text = "300.000";
		((tk2dTextMesh)tier4.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh> ()).Commit ();
		((tk2dTextMesh)tier4.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh> ()).text = PurchaseManager.Instance.GetProductPrice ("tier16v1") + PurchaseManager.Instance.GetCurrencySymbol ("tier16v1");
		((tk2dTextMesh)tier4.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh> ()).Commit ();		
		((UIButton)tier4.transform.FindChild ("ButtonTry").GetComponent<UIButton> ()).SetValueChangedDelegate (BuyCoins);

		((UIButton)tier5.transform.FindChild ("ButtonTry").GetComponent<UIButton> ()).Data = "tier50";
		((tk2dTextMesh)tier5.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh> ()).text = "1.500.000";
		((tk2dTextMesh)tier5.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh> ()).Commit ();
		((tk2dTextMesh)tier5.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh> ()).text = PurchaseManager.Instance.GetProductPrice ("tier50") + PurchaseManager.Instance.GetCurrencySymbol ("tier50");
		((tk2dTextMesh)tier5.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh> ()).Commit ();		
		((UIButton)tier5.transform.FindChild ("ButtonTry").GetComponent<UIButton> ()).SetValueChangedDelegate (BuyCoins);

		// An empty description only refreshes the static labels and adds no result row.
		SetContent (string.Empty);
	}

	/// <summary>
	/// Always rewrites the header labels and rebinds the code button to SetCode with empty Data. A
	/// non-empty description replaces the result row at index 0, while an empty one leaves any
	/// existing row in place.
	/// </summary>
	private void SetContent (String description)
	{
		list.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh> ().text = TextManager.GetTranslatedText ("Coins").ToUpper ();
		list.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh> ().Commit ();

		list.transform.FindChild ("PromoText").GetComponent<tk2dTextMesh> ().text = TextManager.GetTranslatedText ("ValidateCodeText");
		list.transform.FindChild ("PromoText").GetComponent<tk2dTextMesh> ().Commit ();

		list.transform.FindChild ("UnblockText").GetComponent<tk2dTextMesh> ().text = TextManager.GetTranslatedText ("ValidateCodeButton");
		list.transform.FindChild ("UnblockText").GetComponent<tk2dTextMesh> ().Commit ();

		list.transform.FindChild("ButtonTry").GetComponent<UIButton> ().Data = string.Empty;	
		list.transform.FindChild("ButtonTry").GetComponent<UIButton> ().SetValueChangedDelegate (SetCode);
		
		if (description != string.Empty) {	
			if (newDescription != null)
				list.RemoveItem (newDescription, true, true);
			newDescription = (UIListItem)list.CreateItem (descriptionItemObj, 0, true);
			newDescription.Data = string.Empty;
			newDescription.SetValueChangedDelegate (DestroyDescription);
			newDescription.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh> ().text = description;
			newDescription.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh> ().Commit ();			
		}
	}
	
	/// <summary>
	/// Tapping the result row removes it from the list.
	/// </summary>
	private void DestroyDescription (IUIObject btn)
	{
		UIListItem item = (UIListItem)btn;
		list.RemoveItem (item, true, true);
	}

	/// <summary>
	/// The product id is read from the button's Data, for example "coinsX2", and passed to the
	/// multiplier dialog instead of being bought directly.
	/// </summary>
	private void BuyCoinsMultiplier (IUIObject btn)
	{
		GameObject.Find ("GUI").GetComponent<BuyMultiplierPopUpManager> ().LaunchMultiplierDialog (((object)((IEZDragDrop)btn).Data).ToString ());
	}

	/// <summary>
	/// Calls PurchaseManager directly, so no "selected" analytics event is sent from here. The
	/// completion callback still reaches PurchasesHandler through the purchase event.
	/// </summary>
	private void BuyCoins (IUIObject btn)
	{
		PurchaseManager.Instance.Purchase (((object)((IEZDragDrop)btn).Data).ToString ());						
		doSetScrollerInactive ();
	}

	/// <summary>
	/// Keyboard commit path; it works the same as the button overload below. The button is hidden
	/// while the request is pending so the code cannot be sent twice, and Success or Error shows it
	/// again. Unregistered players get the unblock popup instead.
	/// </summary>
	private void SetCode (IKeyFocusable field)
	{				
		if (netClient.isRegistered) {
			list.transform.FindChild ("UnblockText").GetComponent<tk2dTextMesh> ().text = TextManager.GetTranslatedText ("Validating");
			list.transform.FindChild ("UnblockText").GetComponent<tk2dTextMesh> ().Commit ();			
			list.transform.FindChild ("ButtonTry").GetComponent<UIButton> ().gameObject.SetActiveRecursively (false);			
			netClient.doSendCode (codeText.Content, Success, Error);
		} else {						
			gameObject.GetComponent<SetNamePopUpManager> ().LaunchUnblockPopup ();
		}
	}

	/// <summary>
	/// Button path for the same code submission.
	/// </summary>
	private void SetCode (IUIObject btn)
	{				
		if (netClient.isRegistered) {
			list.transform.FindChild ("UnblockText").GetComponent<tk2dTextMesh> ().text = TextManager.GetTranslatedText ("Validating");
			list.transform.FindChild ("UnblockText").GetComponent<tk2dTextMesh> ().Commit ();		
			list.transform.FindChild ("ButtonTry").GetComponent<UIButton> ().gameObject.SetActiveRecursively (false);			
			netClient.doSendCode (codeText.Content, Success, Error);
		} else {
			gameObject.GetComponent<SetNamePopUpManager> ().LaunchUnblockPopup ();
		}
	}

	/// <summary>
	/// Logs the redeemed code, shows the button again, shows the success row and saves.
	/// </summary>
	public void Success()
	{
		AnalyticsManager.Instance.RegisterEvent ("game.redeem:code=" + codeText.Content);
		list.transform.FindChild ("ButtonTry").GetComponent<UIButton> ().gameObject.SetActiveRecursively (true);
		SetContent (TextManager.GetTranslatedText ("ValidateCodeSuccess"));	
		talvovikMgr.Save ();
	}

	/// <summary>
	/// Shows a save error row without touching the button state.
	/// </summary>
	public void NotSaved(){
		Debug.Log("Could not save");
		SetContent (TextManager.GetTranslatedText ("ErrorSave"));	
	}

	/// <summary>
	/// The literal "ERROR" maps to the generic message. Any other message is used as a translation
	/// key.
	/// </summary>
	public void Error (string err_msg)
	{
		list.transform.FindChild ("ButtonTry").GetComponent<UIButton> ().gameObject.SetActiveRecursively (true);
		if (err_msg == "ERROR")
			SetContent (TextManager.GetTranslatedText ("ValidateCodeError"));
		else
			SetContent (TextManager.GetTranslatedText (err_msg));
	}

	/// <summary>
	/// Removes every character that is not a letter, digit, dot, underscore, percent sign or
	/// hyphen, so "ab c!1" becomes "abc1". The filtered text is echoed to the mesh and returned as
	/// the field's new content.
	/// </summary>
	private string NamesValidator (UITextField field, string text, ref int i)
	{	
		text = Regex.Replace (text, "[^A-Za-z0-9._%-]", string.Empty);
		codeTextMesh.text = text;
		codeTextMesh.Commit ();	
		return text;
	}


	/// <summary>
	/// Going back simply closes the scroller.
	/// </summary>
	public override void BackToSection ()
	{		
		doSetScrollerInactive ();
	}
	
	public override void ReturnToScroller ()
	{
		
	}

	public override void SetSpecialRoom ()
	{
		
	}

	/// <summary>
	/// Removes all rows, including the result row, and hides the list. The next SetScrollerActive
	/// rebuilds everything.
	/// </summary>
	public override void SetScrollerInactive ()
	{
		list.ClearList (true);
		list.gameObject.SetActiveRecursively (false);
	}
}
