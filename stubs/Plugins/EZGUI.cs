// Stand-in for the EZGUI widget plug-in: widgets keep their Data, state and delegates; the player's Press, Type, Value and drag calls fire them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public delegate void EZValueChangedDelegate(IUIObject obj);
public delegate void EZDragDropDelegate(EZDragDropParams parms);
public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

public enum EZDragDropEvent
{
	Begin,
	Update,
	DragEnter,
	DragExit,
	Dropped,
	Cancelled,
	CancelDone
}

public struct EZDragDropParams
{
	public EZDragDropEvent evt;
	public IUIObject dragObj;

	public EZDragDropParams(EZDragDropEvent evt, IUIObject dragObj)
	{
		this.evt = evt;
		this.dragObj = dragObj;
	}
}

public interface IEZDragDrop
{
	object Data { get; set; }
	bool DropHandled { get; set; }
}

public interface IUIObject : IEZDragDrop
{
	string name { get; set; }
	GameObject gameObject { get; }
	Transform transform { get; }
}

public interface IKeyFocusable
{
	string Content { get; }
}

/// <summary>The base of the widgets: Data, the value-changed delegates, the method to invoke, and drag and drop.</summary>
public class AutoSpriteControlBase : MonoBehaviour, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public bool isDraggable;
	private EZValueChangedDelegate changeDelegate;
	private EZDragDropDelegate dragDropDelegate;
	private bool dragging;
	private Vector3 dragStart;
	private GameObject dropTarget;

	public object Data { get; set; }

	public bool DropHandled { get; set; }

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate = del;
	}

	public void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate += del;
	}

	public void AddDragDropDelegate(EZDragDropDelegate del)
	{
		dragDropDelegate += del;
	}

	/// <summary>A tap: fires the value-changed delegates, then the method to invoke (no arguments).</summary>
	public virtual void Press()
	{
		if (changeDelegate != null)
			changeDelegate(this);
		if (scriptWithMethodToInvoke != null && methodToInvoke != "")
			scriptWithMethodToInvoke.GetType().GetMethod(methodToInvoke, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(scriptWithMethodToInvoke, null);
	}

	/// <summary>Drags a draggable control to a world position (its depth kept), over target (null: over nothing).</summary>
	public void DragTo(Vector3 position, GameObject target)
	{
		if (!isDraggable)
			return;
		if (!dragging)
		{
			dragging = true;
			DropHandled = false;
			dragStart = transform.position;
			SendDragDrop(EZDragDropEvent.Begin);
		}
		transform.position = new Vector3(position.x, position.y, transform.position.z);
		if (target != dropTarget)
		{
			if (dropTarget != null)
				SendDragDrop(EZDragDropEvent.DragExit);
			dropTarget = target;
			if (target != null)
				SendDragDrop(EZDragDropEvent.DragEnter);
		}
		SendDragDrop(EZDragDropEvent.Update);
	}

	/// <summary>Releases a drag: Dropped; when no one handled the drop, Cancelled, back to the start, CancelDone.</summary>
	public void Drop()
	{
		if (!dragging)
			return;
		dragging = false;
		SendDragDrop(EZDragDropEvent.Dropped);
		if (!DropHandled)
		{
			SendDragDrop(EZDragDropEvent.Cancelled);
			transform.position = dragStart;
			SendDragDrop(EZDragDropEvent.CancelDone);
		}
		dropTarget = null;
	}

	/// <summary>Sends OnEZDragDrop to the MonoBehaviours of the drop target, then the event to this control's drag-drop delegates.</summary>
	private void SendDragDrop(EZDragDropEvent evt)
	{
		EZDragDropParams parms = new EZDragDropParams(evt, this);
		if (dropTarget != null)
			foreach (Component c in dropTarget.GetComponents(typeof(MonoBehaviour)))
			{
				MethodInfo m = c.GetType().GetMethod("OnEZDragDrop", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				if (m != null)
					m.Invoke(c, new object[] { parms });
			}
		if (dragDropDelegate != null)
			dragDropDelegate(parms);
	}
}

public class UIButton : AutoSpriteControlBase
{
}

/// <summary>A button that steps through named states, each tap to the next (wrapping).</summary>
public class UIStateToggleBtn : AutoSpriteControlBase
{
	public string[] states = new string[0];
	public int StateNum;

	public string StateName { get { return states[StateNum]; } }

	public int ToggleState()
	{
		StateNum = (StateNum + 1) % states.Length;
		return StateNum;
	}

	public override void Press()
	{
		ToggleState();
		base.Press();
	}
}

public class UIListItem : UIButton
{
	public int Index;
}

public class UIListItemContainer : UIListItem
{
}

/// <summary>A list whose items are instantiated prefabs under it, in order.</summary>
public class UIScrollList : MonoBehaviour
{
	public bool touchScroll = true;
	private readonly List<UIListItem> items = new List<UIListItem>();

	public int Count { get { return items.Count; } }

	public UIListItem GetItem(int index)
	{
		return items[index];
	}

	public UIListItem CreateItem(GameObject prefab, string text)
	{
		return CreateItem(prefab, items.Count, false);
	}

	/// <summary>Instantiates the prefab as a child of the list at the position and returns its UIListItem.</summary>
	public UIListItem CreateItem(GameObject prefab, int position, bool doEasing)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		go.transform.parent = transform;
		UIListItem item = go.GetComponent<UIListItem>();
		items.Insert(position, item);
		Reindex();
		return item;
	}

	public void RemoveItem(UIListItem item, bool destroy, bool doEasing)
	{
		items.Remove(item);
		Reindex();
		if (destroy)
			UnityEngine.Object.Destroy(item.gameObject);
	}

	public void ClearList(bool destroy)
	{
		foreach (UIListItem item in items.ToArray())
			RemoveItem(item, destroy, false);
	}

	public void SetSelectedItem(int index)
	{
	}

	private void Reindex()
	{
		for (int i = 0; i < items.Count; i++)
			items[i].Index = i;
	}
}

/// <summary>A slider with a Value from 0 to 1; a change of Value fires the value-changed delegates.</summary>
public class UISlider : AutoSpriteControlBase
{
	private float sliderValue;

	public float Value
	{
		get { return sliderValue; }
		set
		{
			float old = sliderValue;
			sliderValue = Mathf.Clamp01(value);
			if (sliderValue != old)
				Press();
		}
	}
}

/// <summary>A text field: typed text goes through the validation delegate; Commit fires the commit delegate.</summary>
public class UITextField : AutoSpriteControlBase, IKeyFocusable
{
	public delegate string ValidationDelegate(UITextField field, string text, ref int insert);

	private ValidationDelegate validationDelegate;
	private EZKeyboardCommitDelegate commitDelegate;

	public string Content { get; private set; } = "";

	public void SetValidationDelegate(ValidationDelegate del)
	{
		validationDelegate = del;
	}

	public void SetCommitDelegate(EZKeyboardCommitDelegate del)
	{
		commitDelegate = del;
	}

	/// <summary>Types text at the end of the content; the validation delegate decides what the content becomes.</summary>
	public void Type(string typed)
	{
		string text = Content + typed;
		int insert = text.Length;
		if (validationDelegate != null)
			text = validationDelegate(this, text, ref insert);
		Content = text;
	}

	/// <summary>The keyboard's done key.</summary>
	public void Commit()
	{
		if (commitDelegate != null)
			commitDelegate(this);
	}
}

/// <summary>A panel that is brought in or dismissed.</summary>
public class UIInteractivePanel : MonoBehaviour
{
	public void BringIn()
	{
	}

	public void Dismiss()
	{
	}
}

/// <summary>A row of panels, one of them in view.</summary>
public class UIPanelManager : MonoBehaviour
{
	public void MoveForward()
	{
	}

	public void MoveBack()
	{
	}

	public void BringIn(int panel)
	{
	}
}
