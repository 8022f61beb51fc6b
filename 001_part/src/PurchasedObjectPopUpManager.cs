/*
 * Shows a popup for an item received from the shop. It reuses a shop content prefab, removes its
 * level, coin and base decoration children, blanks the price, and sets the item sprites from the
 * item entity. A second launch while a popup is open first closes the earlier one, so only one
 * container is tracked.
 */
using System;
using UnityEngine;
using Talvovik.Mechanics;
using Talvovik.EntitySystem;

public class PurchasedObjectPopUpManager : MonoBehaviour {

	public PopUpContainer popUpContainer;
	public GameObject popUpContetTypeA;
	
	private GameObject container;
	private GameObject content;
	
	private DeviceInterfaceManager devIntMgr;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void LaunchPurchasedPopup(IEntity shopEntity,IEntity itemEntity){

		// Closing first removes the earlier escape handler and destroys the old container before
		// these fields are overwritten.
		if(container != null){
			OnClosePopUp();
		}
		devIntMgr=GameObject.Find("GUI").GetComponent<DeviceInterfaceManager>();
		devIntMgr.OnEscapePressed+=OnClosePopUp;
		container=(GameObject)Instantiate(popUpContainer.gameObject);
		container.GetComponent<PopUpContainer>().OnClose+=OnClosePopUp;
		content=(GameObject)Instantiate(popUpContetTypeA);
		content.transform.parent=container.transform;
		
		SetContent(shopEntity,itemEntity);

	}

	public void OnClosePopUp() {
		devIntMgr.OnEscapePressed-=OnClosePopUp;
		Destroy(container);
	}
	private void SetContent(Talvovik.EntitySystem.IEntity shopEntity,Talvovik.EntitySystem.IEntity itemEntity){

		container.GetComponent<PopUpContainer>().title=TextManager.GetTranslatedText("ReceivedObjectTitle");

		// A null item, or one without IColoredPattern, is only logged. The method goes on and
		// still passes itemEntity to SetSelectableObjectSprites.
		if(itemEntity == null){
			Debug.Log("Item Entity no existe");
		}else if(!itemEntity.Contains<IColoredPattern>()){
			Debug.Log("Item Entity no tiene colored patterns");
		}

		// The shop entity's Name is used as the translation key, so shopEntity must not be null.
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText(shopEntity.Name);
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();

		// The price is blanked here and Coin is removed below, so a received item shows no price.
		content.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>().text=String.Empty;
		content.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>().Commit();

		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("ReceivedObject");
		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().Commit();

		Destroy(content.transform.FindChild("LevelIcon").gameObject);
		Destroy(content.transform.FindChild("LevelText").gameObject);

		Destroy(content.transform.FindChild("BasePetogotchiContentSprite").gameObject);
		Destroy(content.transform.FindChild("BasePetogotchiDecorationSprite").gameObject);

		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("Ok");
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().Commit();
		
		// The button data carries the shop entity name, though UnblockEntityItem only closes the
		// popup.
		content.transform.FindChild("ButtonTry").GetComponent<UIButton>().Data = shopEntity.Name;
		content.transform.FindChild ("ButtonTry").GetComponent<UIButton>().SetValueChangedDelegate(UnblockEntityItem);

		Destroy(content.transform.FindChild("Coin").gameObject);

		GameSpritesManager.SetSelectableObjectSprites(content, itemEntity);
	}

	private void UnblockEntityItem(IUIObject btn){
		OnClosePopUp();
	}
}
