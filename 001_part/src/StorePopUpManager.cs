/*
 * Shows a pop-up for a shop item that is locked behind a level and offers to unlock it for a
 * price. LaunchUnblockPopup caches the game mechanics and button script managers and builds the
 * container and content. SetContent then fills in the name, required level, price, description and
 * item preview. The unlock button calls GameMechanics.doUnlock on the stored shop entity. Either
 * way the pop-up closes and the StoreScrollerManager on this object redraws its section, and a
 * failed unlock also opens the no-coins advice.
 */
using System;
using UnityEngine;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;

public class StorePopUpManager : MonoBehaviour
{

	public PopUpContainer popUpContainer;
	
	public GameObject popUpContetTypeA;
	
	private GameObject container;	
	
	private GameObject content;
	
	private GameMechanics gameMechanics;
	
	private ButtonScriptManager bsm;
	
	/// <summary>
	/// These three-byte colour arrays are filled in LaunchUnblockPopup and handed to
	/// ColorManager.SetColorFromArray to tint the preview sprites.
	/// </summary>
	private byte[] greenColorArray;
	private byte[] greenColorArray2;
	
	/// <summary>
	/// The shop entity is kept from SetContent so that the unlock button knows which entity to
	/// unlock.
	/// </summary>
	private IEntity shopE;
	
	private DeviceInterfaceManager devIntMgr;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void LaunchUnblockPopup(IEntity shopEntity, IEntity itemEntity)
	{
        devIntMgr = GameObject.Find("GUI").GetComponent<DeviceInterfaceManager>();
        devIntMgr.OnEscapePressed += OnClosePopUp;
		
		greenColorArray = new byte[3];
		greenColorArray[0] = 30;
		greenColorArray[1] = 255;
		greenColorArray[2] = 0;
        greenColorArray2 = new byte[3];
        greenColorArray2[0] = 19;
        greenColorArray2[1] = 162;
        greenColorArray2[2] = 0;
		
		gameMechanics = GameObject.Find ("GameMechanics").GetComponent<GameMechanics>();
		bsm = GameObject.Find ("ButtonScriptManager").GetComponent<ButtonScriptManager>();
		
		container = (GameObject)Instantiate(popUpContainer.gameObject);
		container.GetComponent<PopUpContainer>().OnClose += OnClosePopUp;
		content = (GameObject)Instantiate(popUpContetTypeA);
		content.transform.parent = container.transform;
		
		SetContent(shopEntity, itemEntity);
	}
	
	public void OnClosePopUp ()
	{
        devIntMgr.OnEscapePressed -= OnClosePopUp;
		Destroy (container);
	}
	
	private void SetContent (IEntity shopEntity, IEntity itemEntity)
	{
		this.shopE = shopEntity;
		container.GetComponent<PopUpContainer>().title = TextManager.GetTranslatedText("LockedByLevelTitle");
		// Shifts the container's own title text to x = -0.25, keeping its y and z.
		container.transform.FindChild("TitleText").localPosition 
		= new Vector3(-0.25f, container.transform.FindChild("TitleText").localPosition.y, container.transform.FindChild("TitleText").localPosition.z);
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text 
		= TextManager.GetTranslatedText(shopEntity.Name);
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
		content.transform.FindChild("LevelText").GetComponent<tk2dTextMesh>().text 
		= shopEntity.Get<IRequirement>().MinValue.ToString();
		content.transform.FindChild("LevelText").GetComponent<tk2dTextMesh>().Commit();
		
		//PRICE
		content.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>().text 
		= (shopEntity.Get<IConsumable>().MinValue * gameMechanics.unlockLevelCostMultiplier).ToString();
		content.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>().Commit();
		
		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().text 
		= shopEntity.Get<IRequirement>().MinValue.ToString(TextManager.GetTranslatedText("LockedByLevel"));
		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().Commit();
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().text 
		= TextManager.GetTranslatedText("Unlock");
		content.transform.FindChild("UnblockText").GetComponent<tk2dTextMesh>().Commit();
		content.transform.FindChild("ButtonTry").GetComponent<UIButton>().Data = shopEntity.Name;
		content.transform.FindChild("ButtonTry").GetComponent<UIButton>().SetValueChangedDelegate (UnblockEntityItem);
		
		//ENTITY ITEM
		string entityItemPath = GameObject.Find ("GameMechanics").GetComponent<GameMechanics>().getEntityPath(itemEntity);
		
		GameSpritesManager.SetSelectableObjectSprites(content, itemEntity);
		
		// Items whose path names none of Wigs, Glasses, Clothes or Hats get no pet preview, so the
		// pet content and decoration sprites are destroyed. The decoration sprite is looked up
		// only once the content sprite is found. Items in those four groups keep the preview and
		// have their sprites tinted.
		if (!entityItemPath.Contains("Wigs") && !entityItemPath.Contains("Glasses") && !entityItemPath.Contains("Clothes") && !entityItemPath.Contains("Hats"))
		{
			if(content.transform.FindChild("BasePetogotchiContentSprite") != null){
				Destroy(content.transform.FindChild("BasePetogotchiContentSprite").gameObject);
				Destroy(content.transform.FindChild("BasePetogotchiDecorationSprite").gameObject);
			}
		}
		else
		{
			ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray (greenColorArray), content.transform.FindChild("SelectableObjectBaseSprite").gameObject);
            // Clothes use the second array for the content sprite. Other items in those groups use
            // the first array on all three sprites.
            if (entityItemPath.Contains("Clothes"))
            {
                ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(greenColorArray2), content.transform.FindChild("SelectableObjectContentSprite").gameObject);
            }
            else
            {
                ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(greenColorArray), content.transform.FindChild("SelectableObjectContentSprite").gameObject);
            }
			ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray (greenColorArray), content.transform.FindChild("SelectableObjectDecorationSprite").gameObject);
		}
	}
	
	private void UnblockEntityItem (IUIObject btn)
	{
		// Both branches close the pop-up before calling DisplaySection. StoreScrollerManager must
		// sit on this same GameObject.
		if (gameMechanics.doUnlock(shopE)){
			this.OnClosePopUp();
			base.gameObject.GetComponent<StoreScrollerManager>().DisplaySection();
		}
		else{
			this.OnClosePopUp();
			bsm.OpenAdviceNoCoins();
			base.gameObject.GetComponent<StoreScrollerManager>().DisplaySection();
		}
	}
}
