/*
 * Shows the level-up popup. It hides the social scroller if one exists, clones a container and
 * content prefab, and fills the content from the pet's name, level and the level-up coin reward.
 * The layout changes depending on whether one level or several were gained. Escape, the
 * container's close event and the Ok button all destroy the container along with its parented
 * content.
 */
using System;
using UnityEngine;
using Talvovik.Mechanics;
using Talvovik.EntitySystem;

public class LevelUpPopUpManager : MonoBehaviour {

	public PopUpContainer popUpContainer2;
	public GameObject popUp2ContetTypeB;
	
	private GameObject container;
	private GameObject content;
	
	private UITextField nameText;
	private tk2dTextMesh nameTextMesh;
	private PetogotchiAttributesManager petattrmgr;
	private DeviceInterfaceManager devIntMgr;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void LaunchLevelPopup(int numberOfLevels){

		// The scroller is deactivated only when a SocialScroller object is in the scene; GUI must
		// then carry a SocialScrollerManager.
		if(GameObject.Find("SocialScroller") != null){
			GameObject.Find("GUI").GetComponent<SocialScrollerManager>().doSetScrollerInactive();
		}

		devIntMgr=GameObject.Find("GUI").GetComponent<DeviceInterfaceManager>();
		devIntMgr.OnEscapePressed+=OnClosePopUp;
		container=(GameObject)Instantiate(popUpContainer2.gameObject);
		container.GetComponent<PopUpContainer>().OnClose+=OnClosePopUp;		
		content=(GameObject)Instantiate(popUp2ContetTypeB);
		content.transform.parent=container.transform;
		
		petattrmgr=GameObject.Find("Pet").GetComponent<PetogotchiAttributesManager>();

		// Moves the container 0.25 units along negative z from where it was cloned.
		container.transform.position = new Vector3(container.transform.position.x,container.transform.position.y,
		                                           container.transform.position.z - 0.25f);
		
		SetContent(numberOfLevels);
	}

	public void OnClosePopUp() {
		devIntMgr.OnEscapePressed-=OnClosePopUp;
		Destroy(container);
	}
	private void SetContent(int numberOfLevels){

		string petName =Talvovik.EntitySystem.EntitySystem.FindEntity("Stats/Attributes/Name").Get<IDescription>().Text;
		// The container title and NameText both use the translated LevelUp text. NameText puts the
		// pet name and a space in front of it.
		container.GetComponent<PopUpContainer>().title=TextManager.GetTranslatedText("LevelUp");

		content.transform.FindChild("NameText").GetComponent<tk2dTextMesh>().text= petName + " " + TextManager.GetTranslatedText("LevelUp");
		content.transform.FindChild("NameText").GetComponent<tk2dTextMesh>().Commit();
		
		content.transform.FindChild("LevelText").GetComponent<tk2dTextMesh>().text=petattrmgr.level.ToString();
		content.transform.FindChild("LevelText").GetComponent<tk2dTextMesh>().Commit();

		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("GainLevel");
		content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().Commit();

		content.transform.FindChild("TextOk").GetComponent<tk2dTextMesh>().text=TextManager.GetTranslatedText("Ok");
		content.transform.FindChild("TextOk").GetComponent<tk2dTextMesh>().Commit();
		
		content.transform.FindChild("ButtonOk").GetComponent<UIButton>().Data = String.Empty;
		content.transform.FindChild ("ButtonOk").GetComponent<UIButton>().SetValueChangedDelegate(OkButton);
		
		// A numberOfLevels below 2, which includes zero or negative values, shows the coin reward
		// and keeps PetogotchiSprite. Two or more levels leave SizeText empty and remove the
		// sprite, so no coin amount appears. Both branches remove the experience text and sprite.
		if(numberOfLevels < 2){

			// The reward is shown as "+ " and the number, so a reward of 50 reads "+ 50".
			int levelCoins =Talvovik.EntitySystem.EntitySystem.FindEntity("Rewards/LevelUp/LevelUpCoins").Get<Talvovik.Mechanics.IReward>().Value;

			content.transform.FindChild("SizeText").GetComponent<tk2dTextMesh>().text = "+ " + levelCoins.ToString();
			content.transform.FindChild("SizeText").GetComponent<tk2dTextMesh>().Commit();
			// In the single-level layout, SizeText and the sprite move 0.35 world units to the
			// right.
			content.transform.FindChild("SizeText").position +=  Vector3.right * 0.35f;
			content.transform.FindChild("PetogotchiSprite").position +=  Vector3.right * 0.35f;
			// The content prefab must contain these children; FindChild gives null for a missing
			// one, and reading .gameObject from it then throws.
			Destroy(content.transform.FindChild("ExperienceText").gameObject);
			Destroy(content.transform.FindChild("ExperienceSprite").gameObject);
		}else{

			content.transform.FindChild("SizeText").GetComponent<tk2dTextMesh>().text= string.Empty;
			content.transform.FindChild("SizeText").GetComponent<tk2dTextMesh>().Commit();
			Destroy(content.transform.FindChild("PetogotchiSprite").gameObject);
			Destroy(content.transform.FindChild("ExperienceText").gameObject);
			Destroy(content.transform.FindChild("ExperienceSprite").gameObject);

		}
	}

	private void OkButton(IUIObject btn){
		OnClosePopUp();
	}
}
