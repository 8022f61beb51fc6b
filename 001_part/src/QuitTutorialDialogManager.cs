/*
 * Shows a yes/no dialog asking whether to leave the tutorial, built by instantiating a pop-up
 * container prefab and placing a content prefab inside it. The container's close event and the
 * device escape event both go to OnClosePopUp, which drops the escape subscription and destroys
 * the container together with its content. The yes button removes any advice text clone,
 * deactivates the tutorial and then closes.
 */
using UnityEngine;

public class QuitTutorialDialogManager : MonoBehaviour
{

	public PopUpContainer dialogContainer;
	
	public GameObject dialogContentTypeA;
	
	private GameObject container;
	
	private GameObject content;
	
	private DeviceInterfaceManager devIntMgr;
	
	// Use this for initialization
	void Start ()
	{
        // LaunchQuitTutorialDialog uses this reference, so it must not run before Start.
        devIntMgr = GameObject.Find("GUI").GetComponent<DeviceInterfaceManager>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void LaunchQuitTutorialDialog ()
	{
        // The handler is added on every launch and removed in OnClosePopUp, so each launch is
        // balanced by a close.
        devIntMgr.OnEscapePressed += OnClosePopUp;
		container = (GameObject)Instantiate(dialogContainer.gameObject);
		container.GetComponent<PopUpContainer>().OnClose += OnClosePopUp;
		content = (GameObject)Instantiate(dialogContentTypeA);	
		content.transform.parent = container.transform;		
		SetContent();
		// Z is set to -7.5 outright rather than offset, so the dialog sits at that depth whatever
		// z the prefab has.
		container.transform.position = new Vector3(container.transform.position.x, container.transform.position.y, -7.5f);
	}
	
	private void SetContent ()
	{
		container.GetComponent<PopUpContainer>().title = TextManager.GetTranslatedText("WantToQuitTutorialTitle");
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("WantToQuitTutorialText");
		content.transform.FindChild("TitleText").GetComponent<tk2dTextMesh>().Commit();
		content.transform.FindChild("TextYes").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("Yes");
		content.transform.FindChild("TextYes").GetComponent<tk2dTextMesh>().Commit();
		content.transform.FindChild("ButtonYes").GetComponent<UIButton>().Data = "Name";
		content.transform.FindChild("ButtonYes").GetComponent<UIButton>().SetValueChangedDelegate (QuitButton);
		content.transform.FindChild("TextNo").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("No");
		content.transform.FindChild("TextNo").GetComponent<tk2dTextMesh>().Commit();
		content.transform.FindChild("ButtonNo").GetComponent<UIButton>().Data = "Name";
		content.transform.FindChild("ButtonNo").GetComponent<UIButton>().SetValueChangedDelegate (NoButton);
	}
	
	public void OnClosePopUp ()
	{
		devIntMgr.OnEscapePressed -= OnClosePopUp;
		Destroy (container);
	}
	
	private void NoButton (IUIObject btn)
	{
		OnClosePopUp();
	}
	
	private void QuitButton (IUIObject btn)
	{
		// The object is found by its clone name, so only an instance spawned from that prefab is
		// removed; when none exists the destroy is skipped.
		if (GameObject.Find ("AdviceText(Clone)") != null)
		{
			Destroy(GameObject.Find ("AdviceText(Clone)"));
		}
		GameObject.Find ("Tutorial").GetComponent<TutorialBehaviour>().DeactivateTutorial();
		OnClosePopUp();
	}
}
