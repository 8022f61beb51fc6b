/*
 * Shows the pet's inventory as a scroll list and equips what is picked from it. SetScrollerActive
 * builds one header per drawable section under Stats/Inventory, taking its title and icon from the
 * same-named entity under Items. Picking a header pushes its name onto entityTree, and
 * DisplaySection turns that path into an inventory path and an item path for the shared
 * DisplayOwned listing. BtnClickDel equips or unequips through EquipmentManager, keeps the marked
 * row in equipedOne and then switches on the matching room object. BackToSection pops entityTree
 * one level at a time and closes the list when it is at the top.
 */
using UnityEngine;
using Talvovik.EntitySystem;
using System.Collections.Generic;
using System.Linq;

public partial class InventoryScrollerManager : ScrollerManager {
	
	public UIScrollList list;
	
	public GameObject itemObj;
	public GameObject itemObjTypeB;
	public GameObject itemObjTypePalette;
	public GameObject headerObj;
	
	/// <summary>
	/// Row currently showing the equipped icon. BtnClickDel compares the clicked row with it, so
	/// clicking the same row again unequips.
	/// </summary>
	public GameObject equipedOne;
	
	/// <summary>
	/// Path segments of the open section: the first is "Stats/Inventory" and each later one is a
	/// section name pushed by SetSelectedSection. DisplaySection joins them with "/".
	/// </summary>
	public List<string> entityTree = new List<string>();
	
	public string selectedEntity;
	public string selectedEntityItem;
	public string selectedEntityEquipment;
	
	private UIListItem newItem;
	private UIListItemContainer newContainer;
	
	public static EquipmentManager equipmgr;
	private static RoomObjectsManager robjm;
	private GameMechanics gm;
	
	/// <summary>
	/// The scene objects are looked up by name before base.Start, which caches the
	/// DeviceInterfaceManager that the do* methods need.
	/// </summary>
	protected override void Start() {
		equipmgr = GameObject.Find("Pet").GetComponent<EquipmentManager>();
		robjm = GameObject.Find("Scenario").GetComponent<RoomObjectsManager>();
		gm = GameObject.Find("GameMechanics").GetComponent<GameMechanics>();
		
		base.Start();
	}
	
	public override void SetScrollerActive() {
		if (TutorialBehaviour.tutorialActive) {
			list.touchScroll = false;
		} else {
			list.touchScroll = true;
		}
		
		// The root segment is re-added only after the headers are built. If Items or
		// Stats/Inventory is missing, the tree stays empty and BackToSection closes the scroller.
		entityTree.Clear();
		list.gameObject.SetActiveRecursively(true);
		list.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("Inventory").ToUpper();
		list.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>().Commit();
		list.ClearList(true);
		
		if(EntitySystem.FindEntity("Items") != null && EntitySystem.FindEntity("Stats/Inventory") != null)
		{
			foreach(IEntity child in EntitySystem.FindEntity("Stats/Inventory").Childs)
			{
				if(StoreScrollerManager.IsDrawableSection(child))
				{
					
					// The same-named entry under Items provides the translated title and the
					// sprites. Each drawable inventory section needs one.
					IEntity templateChild = EntitySystem.FindEntity("Items").FindChild(child.Name);
					// Create the new item.
					newItem = (UIListItem)list.CreateItem(headerObj, string.Empty);
					
					IEntity inventoryItem = child;
					IEntity templateItem = templateChild;
					
					// If the header sprite set has no sprite named after the section (id below 1),
					// the code follows first children down to a leaf of the owned entry. It walks
					// the same names in the template, so the icon comes from an owned item.
					if(newItem.transform.FindChild("IconObjectBase").gameObject.GetComponent<tk2dSprite>().GetSpriteIdByName(templateItem.Name) < 1)
					{
						while(inventoryItem.childCount > 0)
						{
							inventoryItem = inventoryItem.Childs[0];
							templateItem = templateItem.FindChild(inventoryItem.Name);
						}
						// If that leaf's name contains "0" and it has siblings, the second sibling
						// is used instead.
						if(inventoryItem.Name.Contains("0") && inventoryItem.Parent.childCount > 1)
						{
							inventoryItem = inventoryItem.Parent.Childs[1];
							templateItem = templateItem.Parent.FindChild(inventoryItem.Name);
						}
					}
					// The Special section always takes its icon from SaiyanEffect, overriding the
					// search above.
					if(child.Name == "Special")
					{
						templateItem = templateChild.FindChild("SaiyanEffect");
					}

					GameSpritesManager.SetSelectableObjectSprites(newItem.gameObject, templateItem);
					
					if (TutorialBehaviour.tutorialActive && child.Name == "Closet") {
						newItem.transform.position = new Vector3(newItem.transform.position.x, newItem.transform.position.y, -6.25f);
					}
					
					newItem.SetValueChangedDelegate(SetSelectedSection);
					
					newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText(templateChild.Name);
					newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
					// SetSelectedSection pushes this section name onto entityTree.
					newItem.Data = child.Name;
				}
			}
			list.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(false);
			list.SetSelectedItem(0);
			// The root goes in last, so it becomes the first segment once a section is picked.
			entityTree.Add("Stats/Inventory");
		}
	}
	
	public override void SetScrollerInactive() {
		list.ClearList(true);
		list.gameObject.SetActiveRecursively(false);
	}
	
	//--------------------------SELECT SECTION-------------------------------
	public void SetSelectedSection(IUIObject btn) {
		entityTree.Add(btn.Data.ToString());	
		list.gameObject.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(true);
		DisplaySection();
		// In the tutorial, opening TShirts advances the tutorial one step.
		if (TutorialBehaviour.tutorialActive && btn.Data.ToString() == "TShirts") {
			GameObject.Find("Tutorial").GetComponent<TutorialBehaviour>().NextStep();
		}
	}
	/// <summary>
	/// Lists the owned entries of the section entityTree names; sub-sections open further down,
	/// items are equipped in BtnClickDel.
	/// </summary>
	public void DisplaySection() {
		// Example: entityTree ["Stats/Inventory", "TShirts"] gives "Stats/Inventory/TShirts".
		// Cutting off the 15-character root leaves "/TShirts", so the item path is
		// "Items/TShirts".
		selectedEntity = string.Join("/", entityTree.ToArray());
		selectedEntityItem = "Items" + selectedEntity.Substring("Stats/Inventory".Length);
		DisplayOwned(list, selectedEntity, selectedEntityItem, headerObj, itemObj, SetSelectedSection, BtnClickDel);
	}
	
	//-------------------------------------------------
	
	public void SetPurchaseItem() {
	}
	
	//-------------------------------------------------
	public override void BackToSection(){
		
		// Two segments means one section deep, so the top level is rebuilt, which also clears and
		// refills entityTree. Deeper paths drop the last segment and are listed again. At the top
		// or with an empty tree, the scroller closes and the escape handler is removed.
		if (entityTree.Count == 2) {
			list.gameObject.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(false);
			SetScrollerActive();
		} else if(entityTree.Count > 1) {
			entityTree.RemoveAt(entityTree.Count-1);
			DisplaySection();
		} else {
			doSetScrollerInactive();	
		}
	}
	//-------------------------------------------------
	
	private void BtnClickDel(IUIObject btn) {
		// The clicked row's Data is the entry name under the current item path.
		IEntity equipedEntity = EntitySystem.FindEntity(selectedEntityItem).FindChild(btn.Data.ToString());
		
		// Unequipping resets the row icon and saves a substitute. For Effect entries the Special
		// equipment loses its IDescription. For Palette entries the sibling Palette3 is saved. For
		// anything else the first sibling is saved.
		if(equipedOne == btn.gameObject) {	
			
			equipedOne.transform.FindChild("EquipedSprite").GetComponent<tk2dSprite>()
				.spriteId = btn.gameObject.transform.FindChild("EquipedSprite").GetComponent<tk2dSprite>().GetSpriteIdByName("Idle");

			equipedOne = null;
			
			UnityEngine.Debug.Log("Palete name is "+btn.Data.ToString());
			if(btn.Data.ToString().Contains("Effect"))
			{
				if(EntitySystem.FindEntity("Stats/Equipment/Special") != null)
				{
					EntitySystem.FindEntity("Stats/Equipment/Special").Remove<IDescription>();
				}
			}
			else if(btn.Data.ToString().Contains("Palette"))
			{
				equipmgr.SaveEquipment(equipedEntity.Parent.FindChild("Palette3"));
			}
			else
			{
				equipmgr.SaveEquipment(equipedEntity.Parent.GetChild(0));
			}
			equipmgr.LoadEquipment();
			
		}
		else {
			
			// Equipping saves and reloads first, then moves the equipped icon from the previous
			// row to this one.
			equipmgr.SaveEquipment(equipedEntity);
			
			equipmgr.LoadEquipment();
			
			if(equipedOne != null) {
				equipedOne.transform.FindChild("EquipedSprite").GetComponent<tk2dSprite>()
				.spriteId = btn.gameObject.transform.FindChild("EquipedSprite").GetComponent<tk2dSprite>().GetSpriteIdByName("Idle");
			}
			
			equipedOne = btn.gameObject;
			
			btn.gameObject.transform.FindChild("EquipedSprite").GetComponent<tk2dSprite>()
				.spriteId = btn.gameObject.transform.FindChild("EquipedSprite").GetComponent<tk2dSprite>().GetSpriteIdByName("equipedIcon");
		}
		// After either branch, the current room is reconfigured. Then the first of Food, Balls,
		// Potions and Bedroom found in the path turns on a single room object.
		EquipmentManager.SetRoomConfiguration((int)ScenarioManager.GetCurrentRoom());
		if(entityTree.Contains("Food")) {
			robjm.SetFoodActive();
		} else if(entityTree.Contains("Balls")) {
			robjm.SetBallActive();
		} else if(entityTree.Contains("Potions")) {
			robjm.SetPotionActive();
		} else if(entityTree.Contains("Bedroom")) {
			robjm.SetClockActive();
		}
		
		// In the tutorial, any pick advances a step and closes the scroller.
		if(TutorialBehaviour.tutorialActive) {
			GameObject.Find("Tutorial").GetComponent<TutorialBehaviour>().NextStep();
			doSetScrollerInactive();
		}
	}
	
	public override void SetSpecialRoom() {
		
	}
	
	/// <summary>
	/// Coming back from a special room shows the list again and switches to room 0.
	/// </summary>
	public override void ReturnToScroller() {
		list.gameObject.SetActiveRecursively(true);
		ScenarioManager.ChangeRoom(0);
	}

	// Update is called once per frame
	void Update () {
		
	}
}
