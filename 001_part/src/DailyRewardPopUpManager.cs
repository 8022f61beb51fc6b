/*
 * Shows the welcome-back pop-up with an optional daily reward section and an optional votes
 * section. LaunchDailyRewardPopup closes any pop-up it still has open, hooks OnClosePopUp to the
 * escape event and to the container's close event, places the pop-up one unit toward negative z
 * and calls SetContent. SetContent grants and shows the daily coins when dailyRewardNotification
 * is true; otherwise it removes that section and raises the votes rows. When votes is above zero
 * the votes rows are filled, otherwise they are removed. The pop-up also closes when the
 * application pauses.
 */
using UnityEngine;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;

public class DailyRewardPopUpManager : MonoBehaviour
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
	
	public void LaunchDailyRewardPopup (int newVotes, bool dailyRewardNotification)
	{
		if (container != null)
		{
			OnClosePopUp ();
		}

        devIntMgr = GameObject.Find("GUI").GetComponent<DeviceInterfaceManager>();
        devIntMgr.OnEscapePressed += OnClosePopUp;
        
	    container = (GameObject)(Instantiate(popUpContainer2.gameObject));
	    container.GetComponent<PopUpContainer>().OnClose += OnClosePopUp;
	    content = (GameObject)(Instantiate(popUp2ContetTypeB));
	    content.transform.parent = container.transform;

		container.transform.position = new Vector3(container.transform.position.x,container.transform.position.y,container.transform.position.z - 1.0f);
		
		SetContent (newVotes, dailyRewardNotification);
	}

	public void OnClosePopUp ()
	{
       // The manager is looked up again rather than reused, so this method does not depend on a
       // launch having stored it, as when OnApplicationPause fires first.
       devIntMgr = GameObject.Find("GUI").GetComponent<DeviceInterfaceManager>();
       devIntMgr.OnEscapePressed -= OnClosePopUp;
       Destroy(container);
	}

    private void SetContent (int votes, bool dailyRewardNotification)
	{

		container.GetComponent<PopUpContainer> ().title = string.Empty;

		content.transform.FindChild ("WelcomeText").GetComponent<tk2dTextMesh> ().text = TextManager.GetTranslatedText ("WelcomeBack");
		content.transform.FindChild ("WelcomeText").GetComponent<tk2dTextMesh> ().Commit ();

		//Sets the action of the buttons.
		UIButton btnTry = content.transform.FindChild ("ButtonTry").GetComponent<UIButton> ();

		btnTry.Data = string.Empty;
		btnTry.SetValueChangedDelegate (OkButton);

        // These are fetched once up front because both the reward branch and the votes branch move
        // or fill them.
        Transform subText = content.transform.FindChild("DescriptionText2");
        Transform subValue1 = content.transform.FindChild("SizeText2");
        Transform subValue3 = content.transform.FindChild("SizeText3");
        Transform subImage = content.transform.FindChild("SelectableObjectBaseSprite");
        Transform subImage1 = content.transform.FindChild("SelectableObjectBaseSprite2");
        Transform subImage2 = content.transform.FindChild("SelectableObjectBaseSprite3");
        
        if(dailyRewardNotification)
        {
            // Both values are read from fixed entity paths. The displayed coins come from
            // DailyRewardCoins, while the coins actually granted come from FindRewardValueByStat
            // on the DailyReward entity.
            int sessionNumer = EntitySystem.FindEntity("Stats/Attributes/ConsecutiveSessions").Get<IStat>().Value;
            int coinsReward = EntitySystem.FindEntity("Rewards/DailyReward/DailyRewardCoins").Get<IReward>().Value;               

            // Coins are granted only when a Pet object exists, but the text below is shown either
            // way.
            if(GameObject.Find("Pet") != null)
            {
                GameObject.Find("Pet").GetComponent<PetogotchiAttributesManager>()
                .GiveExtraCoins(GameMechanics.FindRewardValueByStat(EntitySystem.FindEntity("Rewards/DailyReward"),  "Coins"));
            }

            // The translated DailyVisit text is used as a numeric format string, so "Day 0" with 4
            // sessions shows "Day 4".
            content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().text = sessionNumer.ToString(TextManager.GetTranslatedText("DailyVisit"));
            content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().Commit();

            content.transform.FindChild("SizeText").GetComponent<tk2dTextMesh>().text = "+ " + coinsReward.ToString();
            content.transform.FindChild("SizeText").GetComponent<tk2dTextMesh>().Commit();

            // In the reward layout the first sprite gets a fixed local y of 0.061.
            subImage.localPosition = new Vector3(subImage.localPosition.x, 0.061f, subImage.localPosition.z);

        }
        else
        {
            // Without a daily reward, the first row's label, value, sprite and separator are
            // removed. The votes rows are then lifted 0.5 units to fill the gap, so a local y of
            // -0.3 becomes 0.2.
            Destroy(content.transform.FindChild("DescriptionText").gameObject);
            Destroy(content.transform.FindChild("SizeText").gameObject);
            Destroy(content.transform.FindChild("SelectableObjectBaseSprite").gameObject);
            Destroy(content.transform.FindChild("GUISeparator2").gameObject);

            float move = 0.5f;
            subText.localPosition = new Vector3(subText.localPosition.x, subText.localPosition.y + move, subText.localPosition.z);
            subValue1.localPosition = new Vector3(subValue1.localPosition.x, subValue1.localPosition.y + move, subValue1.localPosition.z);
            subValue3.localPosition = new Vector3(subValue3.localPosition.x, subValue3.localPosition.y + move, subValue3.localPosition.z);
            subImage1.localPosition = new Vector3(subImage1.localPosition.x, subImage1.localPosition.y + move, subImage1.localPosition.z);
            subImage2.localPosition = new Vector3(subImage2.localPosition.x, subImage2.localPosition.y + move, subImage2.localPosition.z);        
        }

        if (votes > 0)
        {
            subText.GetComponent<tk2dTextMesh> ().text = TextManager.GetTranslatedText("SinceLastSesssion");
            subText.GetComponent<tk2dTextMesh> ().Commit ();

            subValue1.GetComponent<tk2dTextMesh> ().text = "+ " + votes.ToString();           
            subValue1.GetComponent<tk2dTextMesh> ().Commit ();

            // The second value is votes times 100, so 3 votes show "+ 3" and "+ 300".
            subValue3.GetComponent<tk2dTextMesh> ().text = "+ " + (votes * 100).ToString();           
            subValue3.GetComponent<tk2dTextMesh> ().Commit ();
            
        }
        else
        {
            Destroy(subText.gameObject);
            Destroy(subValue1.gameObject);
            Destroy(subValue3.gameObject);
            Destroy(subImage1.gameObject);
            Destroy(subImage2.gameObject);
            // The separator is checked first because the no-reward branch may already have called
            // Destroy on it.
            if (content.transform.FindChild("GUISeparator2") != null)
            {
                Destroy(content.transform.FindChild("GUISeparator2").gameObject);
            }
        }
	}
	
	private void OkButton (IUIObject btn)
	{
		OnClosePopUp ();
	}

    private void OnApplicationPause(bool pause)
    {
        // Pausing closes the pop-up; resuming does nothing.
        if (pause)
        {
            OnClosePopUp();
        }
    }
}
