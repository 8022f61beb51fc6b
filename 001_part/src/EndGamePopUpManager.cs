/*
 * Shows the game-over pop-up with the score, earned coins, and Retry and Quit buttons.
 * LaunchEndGamePopUp stops the main camera's music, remembers the scene's Board if a BoardManager
 * exists, builds the pop-up and fills it through SetContent. Retry goes through OnClosePopUp,
 * which restarts the board and music when a Board was found and otherwise reloads the current
 * scene. Quit shows an advertisement, restores the sleep timeout and loads MainScene.
 */
using UnityEngine;

public class EndGamePopUpManager : MonoBehaviour {
	
	public PopUpContainer popUpContainer;
	public GameObject popUpContetTypeA;
	
	private GameObject container;
	private GameObject content;
	
	private ButtonScriptManager bsm;
	
	private Board gameBoard;
	// Use this for initialization

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {	
	}
	
	public void LaunchEndGamePopUp (int points, int coins)
	{
		Camera.mainCamera.audio.Stop();
		if(GameObject.Find("BoardManager") != null)
		{
			gameBoard = GameObject.Find("BoardManager").GetComponent<Board>();
		}
		container = (GameObject)(Instantiate(popUpContainer.gameObject));
		content = (GameObject)(Instantiate(popUpContetTypeA));
		content.transform.parent = container.transform;
		// x and z come from the freshly parented content and y from the main camera, so the pop-up
		// sits at the camera's height.
		container.transform.position = new Vector3(content.transform.position.x,Camera.mainCamera.transform.position.y,content.transform.position.z);
		if (Application.loadedLevelName == "PetoJump")
		{
			// In the PetoJump scene the pop-up is scaled by 4 on x and y and halved on z.
			container.transform.localScale = new Vector3(4.0f,4.0f,0.5f);
		}
		SetContent (points, coins);
	}

	public void OnClosePopUp ()
	{
		if(gameBoard != null)
		{
			gameBoard.StartBoard();
			Camera.mainCamera.audio.Play();
			Destroy (container);
		}
		else
		{
			// Loading the active scene by name restarts the minigame when no Board was found.
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
	
	public void QuitGame()
	{
		Application.LoadLevel("MainScene");
	}
	
	private void SetContent (int points, int coins)
	{

		container.GetComponent<PopUpContainer> ().title = string.Empty;
		
		//Sets the action of the buttons.
		
		
		content.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh> ().text = TextManager.GetTranslatedText ("GameOver");
		content.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh> ().Commit ();
		
		

		content.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh> ().text = "+ " + coins.ToString ();
		content.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh> ().Commit ();

        // The translated Score text is used as a numeric format string, so "Score: 0" with 120
        // points shows "Score: 120".
        content.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().text = points.ToString(TextManager.GetTranslatedText("Score"));
		content.transform.FindChild ("DescriptionText").GetComponent<tk2dTextMesh> ().Commit ();

		content.transform.FindChild ("RetryText").GetComponent<tk2dTextMesh> ().text = TextManager.GetTranslatedText ("Retry");
		content.transform.FindChild ("RetryText").GetComponent<tk2dTextMesh> ().Commit ();
		
		UIButton btnRetry = content.transform.FindChild ("ButtonRetry").GetComponent<UIButton> ();
		btnRetry.Data = "RetryText";	
		btnRetry.SetValueChangedDelegate (GameOverButtonsClick);


		content.transform.FindChild ("QuitText").GetComponent<tk2dTextMesh> ().text = TextManager.GetTranslatedText ("BackToPetogotchi");
		content.transform.FindChild ("QuitText").GetComponent<tk2dTextMesh> ().Commit ();

		UIButton btnQuit = content.transform.FindChild ("ButtonQuit").GetComponent<UIButton> ();
		btnQuit.Data = "QuitText";	
		btnQuit.SetValueChangedDelegate (GameOverButtonsClick);
	}
	
	private void GameOverButtonsClick (IUIObject btn)
	{
		// SetContent set each button's Data to its label name, and that value tells Retry from
		// Quit here.
		if (btn.Data.ToString () == "RetryText") 
		{
			OnClosePopUp();	
			AnalyticsManager.Instance.RegisterEvent("game.scene:name="+Application.loadedLevelName+":stat=replay");
		}
		else if (btn.Data.ToString () == "QuitText") 
		{
			//Show Interstitial
            AdvertisementManager.Instance.showAdvertisement("MiniGamesScroller");
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			QuitGame();
		}
	}
}
