/*
 * Wraps a pop-up panel: its TitleText child shows an upper-cased title, and a ButtonClose child,
 * if present, makes its click raise OnClose.
 */
using System;
using UnityEngine;




public class PopUpContainer : MonoBehaviour{	
	
	public event Action OnClose{
		add{ pOnClose += value;}
		remove{ pOnClose -= value;}
	}
	
	private Action pOnClose;
	private tk2dTextMesh titleText;
	
	public string title
	{
		// Uses titleText found in OnEnable, so it works only once the object has been enabled.
		set{titleText.text = value.ToUpper(); titleText.Commit();}
		get{return titleText.text;}
	}
	
	void OnEnable (){
	titleText = transform.FindChild("TitleText").GetComponent<tk2dTextMesh>();
		if(transform.FindChild ("ButtonClose") != null){
			transform.FindChild ("ButtonClose").GetComponent<UIButton>().SetValueChangedDelegate (CrossDelegate);
		}
	}
	
	void Update (){
	}
	
	private void CrossDelegate(IUIObject btn){
		if(pOnClose != null){
			pOnClose();
		}
	}
}
