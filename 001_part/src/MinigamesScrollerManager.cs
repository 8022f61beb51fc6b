/*
 * Shows the minigame chooser and starts the chosen game scene. Each activation shows an
 * advertisement, logs an analytics event and fills the list with a fixed set of games. Each row's
 * Data is a game name, which also serves as the translation key, the screenshot path suffix and
 * the scene loaded by LaunchGame. Before loading, LaunchGame shows one loading overlay and saves
 * the pet's time updates and the TalvovikManager state.
 */
using UnityEngine;
using Talvovik.EntitySystem;
using System.Collections.Generic;

public class MinigamesScrollerManager : ScrollerManager {
	
	public UIScrollList list;
	
	public GameObject itemObj;
	public GameObject headerObj;
	public GameObject loading;
	public GameObject loadingInstance;

	/// <summary>
	/// A read-only property over pEntityTree: the reference can't be replaced, but its contents are
	/// still added to and removed.
	/// </summary>
	private List<string> entityTree { get{ return pEntityTree; }}
	List<string> pEntityTree = new List<string>();
	
	private UIListItem newItem;
	
	private TalvovikManager talvovikMgr;
	private PetogotchiAttributesManager attrMgr;
	
	private void OnEnable() {
	}
	
	private void OnDisable() {
	}
	
	protected override void Start() {
		attrMgr = GameObject.Find("Pet").GetComponent<PetogotchiAttributesManager>();
		talvovikMgr = TalvovikManager.Instance;
		
		base.Start();
	}
	
	public override void SetScrollerActive() {

		AdvertisementManager.Instance.showAdvertisement("LoadingMiniGamesList");
		
		AnalyticsManager.Instance.RegisterEvent("game.scene:name=minigames");
		
		// No root segment is pushed here, so the tree is empty at the top level and BackToSection
		// closes the scroller.
		entityTree.Clear();

		list.gameObject.SetActiveRecursively(true);
		list.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("Minigames").ToUpper();
		list.transform.FindChild("PriceText").GetComponent<tk2dTextMesh>().Commit();
		list.ClearList(true);
		
		LaunchPetogotchiGamesList();
		
		list.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(false);
		list.SetSelectedItem(0);
	}
	
	public override void SetScrollerInactive() {
		
		if(loadingInstance != null)
		{
			Destroy(loadingInstance);
		}
		list.gameObject.SetActiveRecursively(false);
	}
	
	//--------------------------SELECT SECTION-------------------------------
	public void SetSelectedSection(IUIObject btn) {
		entityTree.Add(btn.Data.ToString());
		list.gameObject.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(true);
		
		DisplaySection(btn.Data.ToString());
	}
	
	public void DisplaySection(string section) {
		// Any section other than these two names leaves the list as it is.
		switch(section) {
		case "PetogotchiGames":
			LaunchPetogotchiGamesList();
			break;

		case "ClassicGames":
			LaunchClassicGamesList();
			break;
		}
	}

	public void LaunchPetogotchiGamesList() {

		list.ClearList(true);
		
		// Each name is used as a translation key, as the end of the screenshot resource path and
		// as the scene name passed to Application.LoadLevel.
		IList<string> gamesList = new List<string> {"Match-3", "PetoJump"};
		
		foreach(string game in gamesList) {
			
			newItem = (UIListItem)list.CreateItem(itemObj, string.Empty);
			newItem.SetValueChangedDelegate(LaunchGame);
			newItem.Data = game;
			
			newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText(game);
			newItem.gameObject.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
			
			GameObject spriteContainer = newItem.gameObject.transform.FindChild("SelectableObjectBaseSprite").gameObject;
			// The screenshot from "GUI/Sprites/Screenshots/<game>" is attached under the row's
			// SelectableObjectBaseSprite, then scaled and offset to fit.
			GameObject texturedObject = GameSpritesManager.SetTexturedObject("GUI/Sprites/Screenshots/"+game, spriteContainer);
			
			texturedObject.transform.localScale = new Vector3(1.2f, 0.3f, 1.0f);
			texturedObject.transform.localPosition = new Vector3(0.365f, -0.032f, texturedObject.transform.localPosition.z);
			
			GameSpritesManager.ChangeObjectSprite("Idle", spriteContainer);
		}
		gamesList.Clear();
	}

	public void LaunchClassicGamesList() {
		list.ClearList(true);
	}

	public override void SetSpecialRoom() {
		SetScrollerInactive();
	}
	//-------------------------------------------------
	
	//-------------------------------------------------
	public override void BackToSection(){
		
		// This if stands apart from the if/else below it. With two segments, the back button is
		// hidden and the path is still popped and rebuilt; with more segments, it is popped and
		// rebuilt; with one or none, the scroller closes.
		if (entityTree.Count == 2) {
			list.gameObject.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(false);
		} if(entityTree.Count > 1) {
			entityTree.RemoveAt(entityTree.Count-1);
			SetScrollerActive();
		} else {
			doSetScrollerInactive();	
		}
		
	}
	//-------------------------------------------------
	
	private void LaunchGame(IUIObject btn) {

		// Only one overlay is created, so repeated clicks reuse it. SetScrollerInactive destroys
		// it.
		if(loadingInstance == null)
		{
			loadingInstance = (GameObject)Instantiate(loading);
			loadingInstance.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("Loading");
			loadingInstance.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().Commit();
			// The overlay is shifted one unit along negative z.
			loadingInstance.transform.position -= Vector3.forward;
		}
		// State is saved before LoadLevel leaves this scene.
		attrMgr.SaveTimeUpdates();
		talvovikMgr.Save();
		AnalyticsManager.Instance.RegisterEvent("game.scene:name="+ btn.Data.ToString()+":stat=start");
		Application.LoadLevel(btn.Data.ToString());
	}
	
	public override void ReturnToScroller() {
		list.gameObject.SetActiveRecursively(true);
		
		// At the top level there is nothing to go back to, so the back button stays hidden.
		if(entityTree.Count < 2)
		{
			list.gameObject.transform.FindChild("ButtonBack").gameObject.SetActiveRecursively(false);
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
}
