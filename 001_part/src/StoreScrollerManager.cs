/*
 * Runs a shop scroll list: it shows header rows for the top store sections, moves down into
 * sub-sections as the player taps, and turns each leaf entry into a buy, unlock or try-on row. The
 * current position is the entityTree path, which starts at "Store". DisplaySection joins that path
 * to find the store entity, and builds a matching "Items" path that supplies sprites and patterns.
 * Start caches the scene objects that buying and closing rely on. Tapping a leaf does one of three
 * things: it starts a platform purchase behind a connecting pop-up, spends coins through
 * gameMechanics.doBuy, or sends the item to the fitting room. BackToSection goes up one level or
 * rebuilds the root.
 */
using UnityEngine;
using System.Collections.Generic;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;

public class StoreScrollerManager : ScrollerManager
{
	/// <summary>
	/// All rows are created in this list; its children "PriceText" and "ButtonBack" serve as the
	/// shop title and the back button.
	/// </summary>
	public UIScrollList list;
	public GameObject itemObj;
	public GameObject itemObjTypeB;
	public GameObject itemObjTypePalette;
	public GameObject descriptionItemObj;
	public GameObject headerObj;
	public GameObject incObj;
	public GameObject levelObj;
	/// <summary>
	/// Path of entityTree joined with "/", for example "Store/Closet/TShirts"; selectedEntityItem
	/// is the same path under "Items", for example "Items/Closet/TShirts".
	/// </summary>
	public string selectedEntity;
	public string selectedEntityItem;

	/// <summary>
	/// Static, so every instance shares the GameMechanics found by the last Start that ran.
	/// </summary>
	private static GameMechanics gameMechanics;

	public GameObject tryingToConnect;
	/// <summary>
	/// Connecting pop-up shown during a platform purchase; it is destroyed on close, on going back,
	/// on another tap and on app pause.
	/// </summary>
	public GameObject tryingToConnectInstance;
	
	private UIListItem newItem; 
	/// <summary>
	/// Description row that is currently open, so LaunchDescription can replace it or toggle it
	/// off.
	/// </summary>
	private UIListItem newDescription;
	private UIListItemContainer newContainer;	
	private EquipmentManager equipmgr;
	private RoomObjectsManager robjm;
	private ButtonScriptManager bsm;
	
	private byte[] greenColorArray;
	private byte[] greenColorArray2;
	
	/// <summary>
	/// Names from "Store" down to the section on screen: one entry at the root, two inside a top
	/// section.
	/// </summary>
	private List<string> pEntityTree = new List<string>();
	private List<string> entityTree {
		
		get {
			return pEntityTree;
		}
	}
	
	private void OnEnable()
	{
	}
	
	private void OnDisable()
	{
	}
	
	protected override void Start()
	{
		// GameObject.Find returns null for a missing name, so each named object must be in the
		// scene or GetComponent throws.
		equipmgr = GameObject.Find("Pet").GetComponent<EquipmentManager>();
		gameMechanics = GameObject.Find("GameMechanics").GetComponent<GameMechanics>();
		robjm = GameObject.Find("Scenario").GetComponent<RoomObjectsManager>();
		bsm = GameObject.Find("ButtonScriptManager").GetComponent<ButtonScriptManager>();
		greenColorArray = new byte[3];
		greenColorArray[0] = 30;
		greenColorArray[1] = 255;
		greenColorArray[2] = 0;
		
		greenColorArray2 = new byte[3];
		greenColorArray2[0] = 19;
		greenColorArray2[1] = 162;
		greenColorArray2[2] = 0;
		
		base.Start();
	}
	
	public override void SetScrollerActive()
	{
		// Touch scrolling stays off while the tutorial runs and is set again each time the root is
		// rebuilt.
		if(TutorialBehaviour.tutorialActive)
		{
			list.touchScroll = false;
		}
		else
		{
			list.touchScroll = true;
		}
		
		// The path is restarted as ["Store"] only after the root rows exist, so if either root
		// entity is missing it stays empty.
		entityTree.Clear();
		
		list.gameObject.SetActiveRecursively(true);
		
		((tk2dTextMesh)list.transform.FindChild("PriceText").GetComponent(typeof(tk2dTextMesh))).text = TextManager.GetTranslatedText("Shop").ToUpper();
		((tk2dTextMesh)list.transform.FindChild("PriceText").GetComponent(typeof(tk2dTextMesh))).Commit();
		
		list.ClearList(true);
		
		if(EntitySystem.FindEntity("Items") != null && EntitySystem.FindEntity("Store") != null){
			foreach(IEntity storeSection in EntitySystem.FindEntity("Store").Childs){
				// Only "Special", "Body", "Closet", "Colors" and the section named after the
				// current room get a header.
				if(IsDrawableSection(storeSection)){
					IEntity itemSection = EntitySystem.FindEntity("Items").FindChild(storeSection.Name);
					newItem = (UIListItem)list.CreateItem(headerObj, string.Empty);
					
					IEntity entity = storeSection;
					IEntity item = itemSection;
					// A sprite id below 1 makes the loop follow first children in both trees at
					// once, so the icon shows a leaf item; for example, Closet with no sprite of
					// its own would show the first shirt of its first sub-section.
					int spritePos = newItem.transform.FindChild("IconObjectBase").gameObject.GetComponent<tk2dSprite>().GetSpriteIdByName(item.Name);
					//buscamos en los hijos si es un selectable object
					if(spritePos < 1){
						while(entity.childCount > 0){
							entity = entity.Childs[0];
							item = item.FindChild(entity.Name);
						}
					}
					
					GameSpritesManager.SetSelectableObjectSprites(newItem.gameObject, item);
					
					newItem.SetValueChangedDelegate(SetSelectedSection);

					((tk2dTextMesh)newItem.gameObject.transform.FindChild("TitleText").GetComponent(typeof(tk2dTextMesh))).text = TextManager.GetTranslatedText(itemSection.Name);
					((tk2dTextMesh)newItem.gameObject.transform.FindChild("TitleText").GetComponent(typeof(tk2dTextMesh))).Commit();
					
					// SetSelectedSection pushes this name onto entityTree.
					newItem.Data = storeSection.Name;
					
					if(TutorialBehaviour.tutorialActive && (storeSection.Name == "Closet"))
					{
						newItem.transform.position = new Vector3(
							newItem.transform.position.x,
							newItem.transform.position.y,
							-6.25f
							);
					}
				}
			}
			list.gameObject.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(false);
			
			// Selecting the first row happens before the root path is set.
			list.SetSelectedItem(0);
			entityTree.Add("Store");
		}
	}
	public override void SetScrollerInactive()
	{
		list.ClearList(true);
		equipmgr.LoadEquipment();
		list.gameObject.SetActiveRecursively(false);
		
		if(tryingToConnectInstance != null)
		{
			Destroy(tryingToConnectInstance);
		}
	}
	public void SetSelectedSection(IUIObject btn)
	{
		// Pushes the tapped row's name; for example ["Store"] becomes ["Store","Closet"].
		// Sub-section headers in DisplaySection use this same handler, so each tap goes one level
		// deeper.
		entityTree.Add(btn.Data.ToString());
		
		list.gameObject.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(true);
		
		DisplaySection();
		
		if(TutorialBehaviour.tutorialActive){
			// The tutorial moves on only when the TShirts section is opened.
			if(btn.Data.ToString() == "TShirts")
			{
				GameObject.Find("Tutorial").GetComponent<TutorialBehaviour>().NextStep();
			}
		}
	}
	
	/// <summary>
	/// Lists the section entityTree names: sub-sections open further down, items locked by a
	/// requirement open the unlock pop-up, the rest are bought or tried on in BtnClickDel.
	/// </summary>
	public void DisplaySection()
	{
		selectedEntity = string.Join("/", entityTree.ToArray());
		// Substring drops the leading "Store", so "Store/Closet" becomes "Items/Closet".
		selectedEntityItem = "Items" + selectedEntity.Substring("Store".Length);
		list.ClearList(true);
		
		foreach(IEntity entity in EntitySystem.FindEntity(selectedEntity).Childs){
			// An entry with children becomes a header that opens a deeper level.
			if(entity.childCount > 0){
				newItem = (UIListItem)list.CreateItem(headerObj, string.Empty);
				newItem.SetValueChangedDelegate(SetSelectedSection);
			}
			else{
				// getRequirements leaves out the requirements of unlocked entries.
				bool locked = false;
				// Any failed requirement locks the entry, and level keeps the MinValue of the last
				// requirement; for example, minimums 3 then 5 show "5".
				int level = 0;
				foreach(IEntityComponent req in gameMechanics.getRequirements(entity)){
					// Each requirement's Stat names the entity whose IStat is checked.
					locked |= !RequirementSystem.check((IRequirement)req, EntitySystem.FindEntity(((IRequirement)req).Stat).Get<IStat>());
					level = ((IRequirement)req).MinValue;
				}
				if(locked){
					newItem = (UIListItem)list.CreateItem(levelObj, string.Empty);
					newItem.SetValueChangedDelegate(BtnUnlock);
					newItem.transform.FindChild("LevelText").GetComponent<tk2dTextMesh>().text = level.ToString();
					newItem.transform.FindChild("LevelText").GetComponent<tk2dTextMesh>().Commit();
				}
				else{
					newItem = (UIListItem)list.CreateItem(itemObj, string.Empty);
					newItem.SetValueChangedDelegate(BtnClickDel);
				}
				GameSpritesManager.SetSelectableObjectSprites(newItem.gameObject, EntitySystem.FindEntity(selectedEntityItem).FindChild(entity.Name));
				
				// Store purchases show the platform price, coin purchases the coins they cost.
				if(entity.Contains<IPurchaseable>()){
					string productId = entity.Get<IPurchaseable>().ProductID;
					newItem.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>().text = PurchaseManager.Instance.GetProductPrice(productId) + PurchaseManager.Instance.GetCurrencySymbol(productId);
				}
				else if(entity.Contains<IConsumable>()){
					newItem.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>().text = entity.Get<IConsumable>().MinValue.ToString();
				}
				// An entry with neither component keeps the prefab's price text.
				newItem.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>().Commit();
			}
			newItem.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText(entity.Name);
			newItem.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
			// Handlers use this name with FindChild on both the Store and the Items tree.
			newItem.Data = entity.Name;
		}
		list.SetSelectedItem(0);
	}
	
	public void SetPurchaseItem()
	{
	}
	
	public override void BackToSection()
	{
		
		if(tryingToConnectInstance != null)
		{
			Destroy(tryingToConnectInstance);
		}
		
		// Count 2 means a top section: going back rebuilds the root and resets the path. Counts
		// above 2 pop one level. Count 1 or 0 closes the scroller.
		if(entityTree.Count == 2){
			list.gameObject.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(false);
			
			SetScrollerActive();
		}
		else if(entityTree.Count > 1){
			entityTree.RemoveAt( entityTree.Count - 1 );
			DisplaySection();
		}
		else
		{
			doSetScrollerInactive();	
		}
	}
	
	private void BtnClickDel( IUIObject btn )
	{
		if(tryingToConnectInstance != null)
		{
			Destroy(tryingToConnectInstance);
		}
		
		IEntity itemEnt = EntitySystem.FindEntity(selectedEntityItem).FindChild(btn.Data.ToString());
		
		bool hasPreview = false;
		Debug.Log("Current entity "+itemEnt.Name+" "+itemEnt.Contains<IPattern>());
		// IPattern is checked before IColoredPattern; the preview flag chooses between buying and
		// trying on.
		if(itemEnt.Get<IPattern>() != null)
		{
			hasPreview = itemEnt.Get<IPattern>().HasPreview;
		}
		else if(itemEnt.Get<IColoredPattern>() != null)
		{
			hasPreview = itemEnt.Get<IColoredPattern>().HasPreview;
		}
		
		if(!hasPreview){
			
			IEntity entity = EntitySystem.FindEntity(selectedEntity).FindChild(btn.Data.ToString());
			
			if(entity.Contains<IPurchaseable>())
			{
				if(tryingToConnectInstance == null)
				{
					tryingToConnectInstance = (GameObject)GameObject.Instantiate(tryingToConnect);
					((tk2dTextMesh)tryingToConnectInstance.transform.FindChild("DescriptionText").GetComponent(typeof(tk2dTextMesh))).text = TextManager.GetTranslatedText("ConnectingStore");
					((tk2dTextMesh)tryingToConnectInstance.transform.FindChild("DescriptionText").GetComponent(typeof(tk2dTextMesh))).Commit();
				}
				
				// The purchase goes to the PurchasesHandler on the "PurchaseManager" object; the
				// pop-up stays until one of the cases listed at its field removes it.
				GameObject.Find("PurchaseManager").GetComponent<PurchasesHandler>().DoPurchase(entity.Get<IPurchaseable>());
			}
			else if(entity.Contains<IConsumable>()){
				// If doBuy fails, the no-coins advice opens. An equipment reward keeps the list
				// open; any other reward, or none, closes it.
				if(gameMechanics.doBuy(entity, itemEnt)){
					if(entity.Get<IReward>() != null)
					{
						if(entity.Get<IReward>().RewardType == RewardType.EQUIPMENT)
						{
							// Spawned at the prefab's x and z but at the tapped row's height.
							GameObject incObjInstance = (GameObject) GameObject.Instantiate (incObj,
								new Vector3 (
									incObj.transform.position.x,
									btn.gameObject.transform.position.y,
									incObj.transform.position.z),
								incObj.transform.rotation);
							
							equipmgr.SaveEquipment(itemEnt, string.Empty);
							
							// A new equipment reward also turns on food in the Kitchen or potions
							// in the Bathroom.
							if(ScenarioManager.GetCurrentRoom() == ScenarioManager.Rooms.Kitchen){
								robjm.SetFoodActive();
							}
							else if(ScenarioManager.GetCurrentRoom() == ScenarioManager.Rooms.Bathroom){
								robjm.SetPotionActive();
							}
						}
						else
						{
							doSetScrollerInactive();
						}
					}
					else
					{
						doSetScrollerInactive();
					}
				}
				else
				{
					bsm.OpenAdviceNoCoins();
				}
			}
		}
		else
		{
			// Preview items switch to the fitting room first, then try on the tapped entry by
			// name.
			doSetSpecialRoom();
			
			Debug.Log("The object to try is "+btn.Data.ToString());
			FittingRoomManager.TryObject( btn.Data.ToString() );
			
			if(TutorialBehaviour.tutorialActive)
				GameObject.Find("Tutorial").GetComponent<TutorialBehaviour>().NextStep();
		}
	}
	
	public override void SetSpecialRoom()
	{
		list.gameObject.SetActiveRecursively(false);
		
		// Passes a copy, so later changes to entityTree don't change the fitting room's list.
		FittingRoomManager.SetFittingRoom( new List<string>( entityTree ) );
	}
	
	private void BtnUnlock( IUIObject btn ) {
		IEntity mainEntity = EntitySystem.FindEntity( selectedEntity ).FindChild( btn.Data.ToString() );
		IEntity itemEntity = EntitySystem.FindEntity( selectedEntityItem ).FindChild( btn.Data.ToString() );
		
		// Both the Store and Items entities go to the StorePopUpManager on this same GameObject.
		gameObject.GetComponent<StorePopUpManager>().LaunchUnblockPopup(mainEntity, itemEntity);
	}
	
	private void LaunchDescription( IUIObject btn ){
		UIListItem listBtnItem = (UIListItem)btn;
		bool sameItemPressed = false;
		if(newDescription != null){
			// Tapping the row whose description is open only closes it; tapping another row moves
			// the description under that row.
			if(newDescription.Data.ToString() == btn.Data.ToString()) {
				sameItemPressed = true;
			}
			list.RemoveItem(newDescription,true,true);
		}
		
		
		if(!sameItemPressed){
			// Inserted just below the tapped row, with text key name + "Desc".
			newDescription = (UIListItem)list.CreateItem( descriptionItemObj, listBtnItem.Index + 1, true );
			((tk2dTextMesh)newDescription.gameObject.transform.FindChild("TitleText").GetComponent(typeof(tk2dTextMesh))).text = TextManager.GetTranslatedText(btn.Data.ToString() + "Desc");
			((tk2dTextMesh)newDescription.gameObject.transform.FindChild("TitleText").GetComponent(typeof(tk2dTextMesh))).Commit();
			newDescription.Data = btn.Data;
			newDescription.SetValueChangedDelegate( DestroyDescription );
		}
		
	}
	
	private void DestroyDescription(IUIObject btn){
		UIListItem listBtnItem = (UIListItem)btn;
		list.RemoveItem(listBtnItem,true,true);
	}
	
	public override void ReturnToScroller()
	{
		FittingRoomManager.ExitFittingRoom();
		list.gameObject.SetActiveRecursively(true);
		// Leaving the fitting room shows the list again and changes to room 0.
		ScenarioManager.ChangeRoom(0);
	}
	
	private void Update()
	{
	}
	
	/// <summary>
	/// The first match wins, checked in the order Food, Happiness, Health, Energy, All, so
	/// "FoodAll" gives "Food"; with no match it returns an empty string. The match is
	/// case-sensitive.
	/// </summary>
	public string GetTextIDFromStat(string stat){
		if(stat.Contains("Food")){
			return "Food";
		}
		if(stat.Contains("Happiness")){
			return "Happiness";
		}
		if(stat.Contains("Health")){
			return "Health";
		}
		if(stat.Contains("Energy")){
			return "Energy";
		}
		if(stat.Contains("All")){
			return "Potion9Text";
		}
		return string.Empty;
	}
	
	/// <summary>
	/// The room check uses the enum name of the current room, so a room's section is shown only
	/// while in that room.
	/// </summary>
	public static bool IsDrawableSection(IEntity selectedEntity){
		if( selectedEntity.Name == "Special" || selectedEntity.Name == "Body" ||
			selectedEntity.Name == "Closet" || selectedEntity.Name == "Colors"
				|| selectedEntity.Name == ScenarioManager.GetCurrentRoom().ToString() )
		{
			return true;
		}
		return false;
	}

	void OnApplicationPause( bool pause ) {
		// Pausing the app removes any connecting pop-up.
		if(pause){
			if(tryingToConnectInstance != null)
			{
				Destroy(tryingToConnectInstance);
			}	
		}
	}
}
