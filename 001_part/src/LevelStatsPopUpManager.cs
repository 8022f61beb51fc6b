/*
 * Builds a pet stats popup from a cloned container and content prefab. The container title is the
 * pet name, and the content shows a Facebook status line, the level, current versus required
 * experience, and a size label derived from the level. LaunchLevelPopup looks up the GUI, Pet and
 * FacebookButtonManager components before SetContent reads them. Escape and the container's close
 * event both destroy the container.
 */
using UnityEngine;
using Talvovik.Mechanics;
using Talvovik.EntitySystem;

public class LevelStatsPopUpManager : MonoBehaviour {

	public PopUpContainer popUpContainer;
	
	public GameObject popUpContetTypeE;
	
	private GameObject container;
	private GameObject content;
	private UITextField nameText;
	private tk2dTextMesh nameTextMesh;
	private PetogotchiAttributesManager petattrmgr;
	private DeviceInterfaceManager devIntMgr;
	private FacebookButtonManager fbmgr;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void LaunchLevelPopup(){
		
		devIntMgr=GameObject.Find("GUI").GetComponent<DeviceInterfaceManager>();
		devIntMgr.OnEscapePressed+=OnClosePopUp;
		container=(GameObject)Instantiate(popUpContainer.gameObject);
		container.GetComponent<PopUpContainer>().OnClose+=OnClosePopUp;
		
		content=(GameObject)Instantiate(popUpContetTypeE);
		content.transform.parent=container.transform;
		
		// These lookups must come before SetContent, which reads petattrmgr.level and calls fbmgr.
		petattrmgr=GameObject.Find("Pet").GetComponent<PetogotchiAttributesManager>();
		fbmgr=GameObject.Find("FacebookButtonManager").GetComponent<FacebookButtonManager>();
		SetContent();
	}

	public void OnClosePopUp() {
		devIntMgr.OnEscapePressed-=OnClosePopUp;
		Destroy(container);
	}
	private void SetContent(){

		string petName =Talvovik.EntitySystem.EntitySystem.FindEntity("Stats/Attributes/Name").Get<IDescription>().Text;
		container.GetComponent<PopUpContainer>().title=petName;

		// Chooses between two translated texts depending on whether Facebook is already set up.
		if(fbmgr.IsFacebookAlreadySet()){
			content.transform.FindChild("facebookText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("FacebookActivatedText");
		}else{
			content.transform.FindChild("facebookText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("FacebookText");
		}
		content.transform.FindChild("facebookText").GetComponent<tk2dTextMesh>().Commit();

		content.transform.FindChild("LevelText").GetComponent<tk2dTextMesh>().text=petattrmgr.level.ToString();
		content.transform.FindChild("LevelText").GetComponent<tk2dTextMesh>().Commit();

		// The experience line reads "current/required". For example, 40 current experience against
		// a level-up minimum of 100 shows "40/100" after the translated TotalExp label and a
		// colon.
		int petExp =Talvovik.EntitySystem.EntitySystem.FindEntity("Stats/Attributes/CurrentExp").
			Get<Talvovik.Mechanics.IStat>().Value;
		int levelExp =Talvovik.EntitySystem.EntitySystem.FindEntity("Rewards/LevelUp/CurrentExp").Get<Talvovik.Mechanics.IRequirement>().MinValue;
		
		string petExperience= petExp + "/" + levelExp;

		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("TotalExp") + ": " + petExperience;
		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().Commit();

		string ageName=TextManager.GetTranslatedText(GetTextName());
		
		content.transform.FindChild("SizeText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("Size") + ": " + ageName;
		content.transform.FindChild("SizeText").GetComponent<tk2dTextMesh>().Commit();
	}

	private void OkButton(IUIObject btn){
		OnClosePopUp();
	}

	/// <summary>
	/// Maps the level to an age text key: below 5 gives Age1, 5 to 11 gives Age2, 12 to 19 gives
	/// Age3, and 20 or more gives Age4. For example, level 12 fails the first two tests and returns
	/// Age3. It reads petattrmgr, so it only works after LaunchLevelPopup has set it.
	/// </summary>
	public string GetTextName(){
		if(petattrmgr.level < 5){
			return "Age1";
		}else if(petattrmgr.level < 12){
			return "Age2";
		}else if(petattrmgr.level < 20){
			return "Age3";
		}else{
			return "Age4";
		}
	}
}
