using UnityEngine;
using Talvovik.EntitySystem;

public partial class PalettesScrollerManager : ScrollerManager {
	
	public UIScrollList list;
	
	public GameObject itemObj;
	
	public string selectedEntity;
	
	private UIListItem newItem;
	
	private EquipmentManager equipmgr;
	
	protected override void Start() {
		base.Start();
	}
	
	public override void SetScrollerInactive() {
		list.ClearList(true);
		list.gameObject.SetActiveRecursively(false);
	}
	
	//-------------------------------------------------
	public override void BackToSection(){
		// Closing the palette list gives the back key back to the store's special room.
		GameObject.Find("GUI").GetComponent<StoreScrollerManager>().doBackToSpecialRoom();
		doSetScrollerInactive();
	}
	
	public override void ReturnToScroller() {

	}
	
	public override void SetSpecialRoom() {
		
	}
	
	private void ColorAsign(IUIObject btn) {
		
		IEntity equipedEntity = EntitySystem.FindEntity("Items/Colors/"+btn.Data.ToString());
		
		// The palette is applied to the slides before it is saved and the centre colour
		// recomputed.
		ColorManager.SetPaletteForSlide(equipedEntity.Get<IColoredPattern>().BasePartSprite,
			equipedEntity.Get<IColoredPattern>().SecondaryPartSprite);

		equipmgr.SaveEquipment(equipedEntity);

		ColorManager.SetSlidesCenterColor(FittingRoomManager.numberOfSlides);
		SetScrollerInactive();
	}
}
