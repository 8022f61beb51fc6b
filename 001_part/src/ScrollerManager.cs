/*
 * Base class for the scroll-list screens. Start caches the DeviceInterfaceManager, and each do*
 * wrapper moves the escape-key handler before calling the matching abstract hook. Escape goes to
 * BackToSection while a list is open and to doReturnToScroller while a special room is shown.
 * Subclasses must run base.Start before any do* call, because the wrappers use the cached manager.
 * DisplayOwned is the shared way to list one inventory section.
 */
using UnityEngine;
using Talvovik.EntitySystem;

public abstract class ScrollerManager : MonoBehaviour {
	
	public abstract void SetScrollerActive();
	public abstract void SetScrollerInactive();
	public abstract void ReturnToScroller();
	public abstract void BackToSection();
	public abstract void SetSpecialRoom();
	
	private DeviceInterfaceManager devIntMgr;
	
	protected virtual void Start()
	{
		devIntMgr = GameObject.Find("GUI").GetComponent<DeviceInterfaceManager>();
	}
	public void doSetScrollerActive()
	{
		// Each call adds another subscription. Calling this twice without doSetScrollerInactive
		// adds BackToSection twice, and each -= removes only one of them.
		devIntMgr.OnEscapePressed += this.BackToSection;
		SetScrollerActive();
	}
	public void doSetScrollerInactive()
	{
		devIntMgr.OnEscapePressed -= this.BackToSection;
		SetScrollerInactive();
	}
	/// <summary>
	/// Escape is moved from going back in the list to returning from the special room.
	/// </summary>
	public void doSetSpecialRoom()
	{
		devIntMgr.OnEscapePressed -= this.BackToSection;
		devIntMgr.OnEscapePressed += this.doReturnToScroller;
		SetSpecialRoom();
	}
	/// <summary>
	/// This only removes the return handler; nothing is re-added for the list.
	/// </summary>
	public void doQuitSpecialRoom()
	{
		devIntMgr.OnEscapePressed -= this.doReturnToScroller;
	}
	public void doBackToSpecialRoom()
	{
		devIntMgr.OnEscapePressed += this.doReturnToScroller;
	}
	/// <summary>
	/// This reverses doSetSpecialRoom: escape goes back to BackToSection before the list is shown
	/// again.
	/// </summary>
	public void doReturnToScroller()
	{
		devIntMgr.OnEscapePressed -= this.doReturnToScroller;
		devIntMgr.OnEscapePressed += this.BackToSection;
		ReturnToScroller();
	}
	/// <summary>
	/// Lists the owned entries of the inventory section path, whose items are under itemPath: an entry
	/// whose item has sub-entries opens with openSection, the others are used with use.
	/// </summary>
	protected void DisplayOwned(UIScrollList list, string path, string itemPath, GameObject headerObj, GameObject itemObj, EZValueChangedDelegate openSection, EZValueChangedDelegate use)
	{
		list.ClearList(true);
		// Each owned child needs a same-named entry under itemPath. Whether that entry has
		// children decides the row type: with children it is a header that opens with openSection;
		// without children it is an item that is used with use.
		foreach(IEntity child in EntitySystem.FindEntity(path).Childs) {
			IEntity item = EntitySystem.FindEntity(itemPath).FindChild(child.Name);
			UIListItem newItem = (UIListItem)list.CreateItem(item.childCount > 0 ? headerObj : itemObj, string.Empty);
			newItem.SetValueChangedDelegate(item.childCount > 0 ? openSection : use);
			if(item.childCount == 0) {
				// Only leaf items get their own sprites; header rows keep the prefab look.
				GameSpritesManager.SetSelectableObjectSprites(newItem.gameObject, item);
			}
			newItem.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText(child.Name);
			newItem.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
			// openSection pushes this name onto the path, and use looks up the item by it.
			newItem.Data = child.Name;
		}
		list.SetSelectedItem(0);
	}
}
