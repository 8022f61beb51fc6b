/*
 * Lists the owned colour palettes from Stats/Inventory/Colors, each with the sprites of the
 * same-named Items/Colors entry. Picking one hands its IColoredPattern base and secondary sprites
 * to ColorManager, saves it as equipment, recolours the fitting room's slide centres and closes
 * the list. Back closes the list and gives the escape key back to the store's special room.
 */
using UnityEngine;
using Talvovik.EntitySystem;

public partial class PalettesScrollerManager : ScrollerManager {
	
	public UIScrollList list;
	
	public GameObject itemObj;
	
	public string selectedEntity;
	
	private UIListItem newItem;
	
	private EquipmentManager equipmgr;
	
	protected override void Start() {
		equipmgr = GameObject.Find("Pet").GetComponent<EquipmentManager>();
		base.Start();
	}
	
	/// <summary>
	/// Lists the owned palettes; picking one colours the fitting room's slides in ColorAsign.
	/// </summary>
	public override void SetScrollerActive() {
		list.gameObject.SetActiveRecursively(true);
		// Clearing before filling keeps rows from piling up when the list is opened again.
		list.ClearList(true);
		
		foreach(IEntity palette in EntitySystem.FindEntity("Stats/Inventory/Colors").Childs) {
			newItem = (UIListItem)list.CreateItem(itemObj, string.Empty);
			newItem.SetValueChangedDelegate(ColorAsign);
			GameSpritesManager.SetSelectableObjectSprites(newItem.gameObject, EntitySystem.FindEntity("Items/Colors/" + palette.Name));
			newItem.Data = palette.Name;
		}
	}
	
	public override void SetScrollerInactive() {
		list.ClearList(true);
		list.gameObject.SetActiveRecursively(false);
	}
	
	//-------------------------------------------------
	public override void BackToSection(){
		// Back re-adds the store's doReturnToScroller escape handler, then removes this scroller's
		// BackToSection handler while closing.
		GameObject.Find("GUI").GetComponent<StoreScrollerManager>().doBackToSpecialRoom();
		doSetScrollerInactive();
	}
	
	public override void ReturnToScroller() {

	}
	
	public override void SetSpecialRoom() {
		
	}
	
	private void ColorAsign(IUIObject btn) {
		
		IEntity equipedEntity = EntitySystem.FindEntity("Items/Colors/"+btn.Data.ToString());
		
		// The palette is set before the slides are recoloured below.
		ColorManager.SetPaletteForSlide(equipedEntity.Get<IColoredPattern>().BasePartSprite,
			equipedEntity.Get<IColoredPattern>().SecondaryPartSprite);

		equipmgr.SaveEquipment(equipedEntity);

		ColorManager.SetSlidesCenterColor(FittingRoomManager.numberOfSlides);
		// This closes through SetScrollerInactive directly, so the OnEscapePressed subscription is
		// left unchanged.
		SetScrollerInactive();
	}
}
