/*
 * Shows the fridge list. It has at most two headers, Kitchen/Food and Bathroom/Potions, taken from
 * the owned inventory sections. Picking a header pushes its two-segment name onto entityTree, and
 * DisplaySection lists the owned entries through the shared DisplayOwned. BtnClickDel saves the
 * picked entry as equipment, moves the equipped icon to its row and turns on the food or potion
 * object in the room.
 */
using UnityEngine;
using Talvovik.EntitySystem;
using System.Collections.Generic;

public partial class KitchenScrollerManager : ScrollerManager {
	
	public UIScrollList list;
	
	public GameObject itemObj;
	public GameObject itemObjTypeB;
	public GameObject headerObj;
	
	public GameObject equipedOne;
	
	public List<string> entityTree = new List<string>();
	
	public string selectedEntity;
	public string selectedEntityItem;
	public string selectedEntityEquipment;
	
	private UIListItem newItem;
	private UIListItemContainer newContainer;
	
	public static EquipmentManager equipmgr;
	private GameMechanics gameMechanics;
	private RoomObjectsManager robjm;
	
	private IEntity equipedEntity = null;
	
	protected override void Start() {
		
		equipmgr = GameObject.Find("Pet").GetComponent<EquipmentManager>();
		robjm = GameObject.Find("Scenario").GetComponent<RoomObjectsManager>();
		gameMechanics = GameObject.Find("GameMechanics").GetComponent<GameMechanics>();
		
		base.Start();
	}
	
	public override void SetScrollerActive() {
		
		entityTree.Clear();

		list.gameObject.SetActiveRecursively(true);
		list.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("Fridge").ToUpper();
		list.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>().Commit();
		list.ClearList(true);
		
		if(EntitySystem.FindEntity("Items") != null && EntitySystem.FindEntity("Stats/Inventory") != null)
		{	
			foreach(IEntity child in EntitySystem.FindEntity("Stats/Inventory").Childs)
			{
				// Only the Kitchen and Bathroom inventory sections appear, and each is mapped to
				// one fixed subfolder of its item template.
				if(child.Name == "Kitchen" ||child.Name == "Bathroom")
				{
					string subFolder;
					IEntity childSelected;
					
					if(child.Name == "Kitchen") {
						childSelected = EntitySystem.FindEntity("Items").FindChild(child.Name).FindChild("Food");
						subFolder = "Food";
					} else {
						childSelected = EntitySystem.FindEntity("Items").FindChild(child.Name).FindChild("Potions");
						subFolder = "Potions";
					}

					// Create the new item.
					newItem = (UIListItem)list.CreateItem(headerObj, string.Empty);

					// The header icon comes from the leaf reached by following first children
					// under the subfolder template.
					IEntity childNested = childSelected;
					while(childNested.childCount > 0) {
						childNested = childNested.Childs[0];
					}
					
					GameSpritesManager.SetSelectableObjectSprites(newItem.gameObject, childNested);
					
					newItem.SetValueChangedDelegate(SetSelectedSection);
					
					// The title is the translated subfolder name, such as Food, not the room
					// section name.
					newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText(childSelected.Name);
					newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
					
					// The Data holds two segments as one tree entry. Example: "Kitchen/Food" makes
					// selectedEntity "Stats/Inventory/Kitchen/Food" and selectedEntityItem
					// "Items/Kitchen/Food".
					newItem.Data = child.Name + "/"+subFolder;
				}
			}
			list.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(false);
			list.SetSelectedItem(0);
			entityTree.Add("Stats/Inventory");
		}
	}
	
	public override void SetScrollerInactive() {
		list.ClearList(true);
		list.gameObject.SetActiveRecursively(false);
	}
	
	//--------------------------SELECT SECTION-------------------------------
	public void SetSelectedSection(IUIObject btn) {
		// With the root added last by SetScrollerActive, this makes entityTree two entries long,
		// for example ["Stats/Inventory", "Kitchen/Food"].
		entityTree.Add(btn.Data.ToString());
		list.gameObject.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(true);

		DisplaySection();
	}

	/// <summary>
	/// Lists the owned food or potions of the section entityTree names; each is equipped in
	/// BtnClickDel.
	/// </summary>
	public void DisplaySection() {
		selectedEntity = string.Join("/", entityTree.ToArray());
		selectedEntityItem = "Items" + selectedEntity.Substring("Stats/Inventory".Length);
		DisplayOwned(list, selectedEntity, selectedEntityItem, headerObj, itemObj, SetSelectedSection, BtnClickDel);
	}
	
	public override void SetSpecialRoom() {
		
	}
	//-------------------------------------------------
	
	public void SetPurchaseItem() {
	}
	
	//-------------------------------------------------
	public override void BackToSection(){
		
		// Deeper paths also end at the top level, because SetScrollerActive clears entityTree
		// after the pop. With one or no segment, the scroller closes.
		if (entityTree.Count == 2) {
			SetScrollerActive();
			list.gameObject.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(false);
		} else if(entityTree.Count > 1) {
			entityTree.RemoveAt(entityTree.Count-1);
			SetScrollerActive();
		} else {
			doSetScrollerInactive();	
		}
	}
	//-------------------------------------------------
	
	private void BtnClickDel(IUIObject btn) {
		
		// The entity is found by appending the entry name to the item path. For example,
		// "Items/Kitchen/Food" plus "/" and the row's Data.
		IEntity equipedEntity = EntitySystem.FindEntity(selectedEntityItem+"/"+btn.Data.ToString());
		
		UnityEngine.Debug.Log(btn.name+ " was clicked! and has data of: "+btn.Data+" and the path is"+selectedEntityItem );
		equipmgr.SaveEquipment(equipedEntity);
		
		// The Idle sprite id is looked up on the clicked row and assigned to the previously marked
		// row.
		if(equipedOne != null) {
			equipedOne.transform.FindChild("EquipedSprite").GetComponent<tk2dSprite>()
				.spriteId = btn.gameObject.transform.FindChild("EquipedSprite").GetComponent<tk2dSprite>().GetSpriteIdByName("Idle");
		}
		
		equipedOne = btn.gameObject;
		
		btn.gameObject.transform.FindChild("EquipedSprite").GetComponent<tk2dSprite>()
			.spriteId = btn.gameObject.transform.FindChild("EquipedSprite").GetComponent<tk2dSprite>().GetSpriteIdByName("equipedIcon");
		
		// These are two independent checks against the combined tree entries. Only the open
		// section's entry can be in the tree.
		if(entityTree.Contains("Kitchen/Food")) {
			robjm.SetFoodActive();
		}
		if(entityTree.Contains("Bathroom/Potions")) {
			robjm.SetPotionActive();
		}
	}
	
	public override void ReturnToScroller() {
		list.gameObject.SetActiveRecursively(true);
		ScenarioManager.ChangeRoom(0);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
