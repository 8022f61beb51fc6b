/*
 * Shows an achievement-unlocked pop-up for a badge entity. LaunchAchievementPopup closes any
 * pop-up this manager still has open, hides the social scroller, plays a sound and hooks
 * OnClosePopUp to both the device escape event and the container's close event. It then builds the
 * container and content, and SetContent fills the labels from the badge's first requirement and
 * its rewards. OnClosePopUp only unhooks the escape handler and destroys the container, and the
 * content goes with it as its child.
 */
using UnityEngine;
using System.Collections;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;
using System.Collections.Generic;

public class AchievementPopUpManager : MonoBehaviour
{
	
	public PopUpContainer popUpContainer2;
	public GameObject popUp2ContetTypeB;

    private GameObject container;
    private GameObject content;

    private UITextField nameText;
    private tk2dTextMesh nameTextMesh;

    private DeviceInterfaceManager devIntMgr;
	// Use this for initialization

	void Start ()
	{
	}

	// Update is called once per frame

	void Update ()
	{	
	}

	public void LaunchAchievementPopup (IEntity badge)
	{
		// Closing first unhooks the escape handler, so re-launching never leaves two escape
		// subscriptions for one pop-up.
		if (container != null)
		{
			OnClosePopUp ();
		}
		if(GameObject.Find("SocialScroller") != null)
		{
			GameObject.Find("GUI").GetComponent<SocialScrollerManager>().doSetScrollerInactive();
		}
		
	    Camera.mainCamera.GetComponent<SoundPlayer>().PlayOneSound("Exito");

        devIntMgr = GameObject.Find("GUI").GetComponent<DeviceInterfaceManager>();
        devIntMgr.OnEscapePressed += OnClosePopUp;

	    container = (GameObject)(Instantiate(popUpContainer2.gameObject));
	    container.GetComponent<PopUpContainer>().OnClose += OnClosePopUp;

	    content = (GameObject)(Instantiate(popUp2ContetTypeB));
	    content.transform.parent = container.transform;
        // The container is pushed 0.5 along z from its prefab position; during the tutorial that
        // is replaced by a fixed z of -8.5.
        container.transform.position = new Vector3(container.transform.position.x,container.transform.position.y,container.transform.position.z + 0.5f);
        if(TutorialBehaviour.tutorialActive)
        {
            container.transform.position = new Vector3(container.transform.position.x,container.transform.position.y, -8.5f);
        }
	    SetContent (badge);
	}

	public void OnClosePopUp ()
	{
        devIntMgr.OnEscapePressed -= OnClosePopUp;
        Destroy (container);
	}
	

    private void SetContent (IEntity badge)
	{
		ICollection<IEntity> rSet = badge.FindChild<IRequirement> ();
		IEntity rEntity = null;
		// Only the first requirement is used: the loop breaks after one item, and a null or empty
		// set leaves rEntity null.
		if (rSet != null)
		{
			foreach (IEntity req in rSet)
			{
				rEntity = req;
				break;
			}
		}

		if (rEntity != null)
		{
			int rValue = rEntity.Get<IRequirement> ().MinValue;
			// The translated badge name is used as a numeric format string for the requirement's
			// MinValue, so a format of "0 wins" with MinValue 5 gives "5 wins".
			content.transform.FindChild ("NameText").GetComponent<tk2dTextMesh> ().text = rValue.ToString (TextManager.GetTranslatedText (badge.Name));
			content.transform.FindChild ("NameText").GetComponent<tk2dTextMesh> ().Commit ();
		}
		else
		{
			content.transform.FindChild ("NameText").GetComponent<tk2dTextMesh> ().text = TextManager.GetTranslatedText (badge.Name);
			content.transform.FindChild ("NameText").GetComponent<tk2dTextMesh> ().Commit ();
		}

		ICollection<IEntity> achRewards = badge.FindChild<IReward> ();
		IList<IEntity> rewardEntities = new List<IEntity> ();
		
		if (achRewards != null)
		{
			foreach (IEntity entity in achRewards)
			{
				rewardEntities.Add (entity);
			}
		}
		
		string subject = string.Empty;
		
		if (rewardEntities.Count > 0)
		{
			foreach (IEntity rw in rewardEntities)
			{
				// Only rewards named Coins or Exp are shown and others are skipped; a label whose
				// reward is absent keeps its prefab text.
				if (rw.Name == "Coins")
				{
					content.transform.FindChild ("SizeText").GetComponent<tk2dTextMesh> ().text = "+ " + rw.Get<IReward> ().Value;
					content.transform.FindChild ("SizeText").GetComponent<tk2dTextMesh> ().Commit ();
				} else
					if (rw.Name == "Exp")
					{
						content.transform.FindChild ("ExperienceText").GetComponent<tk2dTextMesh> ().text = "+ " + rw.Get<IReward> ().Value;
						content.transform.FindChild ("ExperienceText").GetComponent<tk2dTextMesh> ().Commit ();
					}
			}
		}
		
		// subject keeps its empty value from above, so the description label is cleared.
		content.transform.FindChild ("DescriptionText").GetComponent<tk2dTextMesh> ().text = subject;
		content.transform.FindChild ("DescriptionText").GetComponent<tk2dTextMesh> ().Commit ();
		
		container.GetComponent<PopUpContainer> ().title = TextManager.GetTranslatedText ("AchievementUnlocked");
		
		
		content.transform.FindChild ("LevelText").GetComponent<tk2dTextMesh> ().text = string.Empty;
		content.transform.FindChild ("LevelText").GetComponent<tk2dTextMesh> ().Commit ();
		
		GameObject spriteBadge = content.transform.FindChild ("SelectableObjectBaseSprite").gameObject;
		spriteBadge.GetComponent<tk2dSprite>().spriteId = spriteBadge.GetComponent<tk2dSprite>().GetSpriteIdByName("Trophy");
		
		//Sets the action of the button
		UIButton btnClose = content.transform.FindChild ("ButtonOk").GetComponent<UIButton> ();
		btnClose.Data = string.Empty;
		// OkButton ignores the button's Data and simply closes the pop-up.
		btnClose.SetValueChangedDelegate (OkButton);
	}
	
	private void OkButton (IUIObject btn)
	{
		OnClosePopUp ();
	}
}
