/*
 * Keeps the pet's stat panel in step with PetogotchiAttributesManager. Awake finds the icons,
 * texts, option buttons and sound players by scene name, Start paints the current values once, and
 * OnEnable/OnDisable hook and unhook the manager's change events. Each stat handler compares the
 * new value with the number its text mesh shows, so the text itself serves as the previous value.
 * A rise (or any coin change) spawns a floating copy of a prefab near displayingPosition before
 * the text is overwritten. The sound and notification toggles follow stored stats, and one static
 * call mutes all three sound players together.
 */
using UnityEngine;
using Talvovik;
/**
 *This class inicializes all the varibles in the GUI of the pet
 */
public class PetogotchiAttributesDisplay : MonoBehaviour {
	//ATTRIBUTES ICONS
	public GameObject foodIcon;
	public GameObject happinessIcon;
	public GameObject healthIcon;
	public GameObject energyIcon;

	//ATTRIBUTES NUMBERS
	public GameObject foodText;
	public GameObject happinessText;
	public GameObject healthText;
	public GameObject energyText;
	public GameObject levelText;
	public GameObject coinsText;
	public GameObject attrImproval;
	public GameObject levelImproval;
	public GameObject coinsImproval;
	/// <summary>
	/// Reset to zero in Awake; the floating numbers are scattered at random around this point.
	/// </summary>
	public static Vector3 displayingPosition;
	private PetogotchiAttributesManager attMgr;

	//OPTIONS BUTTONS 
		//SOUND
	private static SoundPlayer splayer;
	private static SoundPlayer GUISplayer;
	private static SoundPlayer cSplayer;
	private UIStateToggleBtn buttonSound;
		//NOTIFICATIONS
	private UIStateToggleBtn buttonNotification;

	/// <summary>
	/// These finds replace any inspector values for the icons and texts, but the three improval
	/// prefabs are not looked up and must come from the inspector.
	/// </summary>
	void Awake() {
		displayingPosition = Vector3.zero;
		splayer = GetComponent<SoundPlayer> ();
		cSplayer = Camera.mainCamera.GetComponent<SoundPlayer> ();
		GUISplayer = GameObject.Find ("GUI").GetComponent<SoundPlayer> ();
		attMgr = GameObject.Find("Pet").GetComponent<PetogotchiAttributesManager> ();

		foodIcon= GameObject.Find("HungerSprite");
		foodText= GameObject.Find("HungerText");
		happinessIcon= GameObject.Find("HappinessSprite");
		happinessText= GameObject.Find("HappinessText");
		healthIcon= GameObject.Find("HealthSprite");
		healthText= GameObject.Find("HealthText");
		energyIcon= GameObject.Find("PowerSprite");
		energyText= GameObject.Find("PowerText");
		levelText= GameObject.Find("LevelText");
		coinsText = GameObject.Find ("CoinsText");

		//OPTION BUTTONS
		buttonSound= GameObject.Find("PanelOptions").transform.FindChild("ButtonS5").gameObject.GetComponent<UIStateToggleBtn>();
		buttonNotification= GameObject.Find("PanelOptions").transform.FindChild("ButtonS6").gameObject.GetComponent<UIStateToggleBtn>();

		// Height over width below 1.34 means a relatively wide screen (768 by 1024 gives about
		// 1.33, so it is adjusted; 1080 by 1920 gives about 1.78, so it is not). The panel items
		// are then pushed outward from the middle, the outer ones farther: the coin and level ends
		// by 0.2, the dividers by 0.15, and the inner stats by 0.1, 0.05 and 0.035.
		if (Screen.height / (float)Screen.width < 1.34f) {
				GameObject.Find("StatsPanel").transform.FindChild("CoinsButton").localPosition -= Vector3.right*0.2f;
				GameObject.Find("StatsPanel").transform.FindChild("CoinsText").localPosition -= Vector3.right*0.2f; 
				GameObject.Find("StatsPanel").transform.FindChild("TopDivision").localPosition -= Vector3.right*0.15f;
				
				GameObject.Find("StatsPanel").transform.FindChild("HungerBorderSprite").localPosition -= Vector3.right*0.1f;
				GameObject.Find("StatsPanel").transform.FindChild("HungerSprite").localPosition -= Vector3.right*0.1f;
				GameObject.Find("StatsPanel").transform.FindChild("HungerText").localPosition -= Vector3.right*0.1f;
				
				GameObject.Find("StatsPanel").transform.FindChild("HealthBorderSprite").localPosition -= Vector3.right*0.05f;
				GameObject.Find("StatsPanel").transform.FindChild("HealthSprite").localPosition -= Vector3.right*0.05f;
				GameObject.Find("StatsPanel").transform.FindChild("HealthText").localPosition -= Vector3.right*0.05f;
				
				GameObject.Find("StatsPanel").transform.FindChild("PowerBorderSprite").localPosition += Vector3.right*0.035f;
				GameObject.Find("StatsPanel").transform.FindChild("PowerSprite").localPosition += Vector3.right*0.035f;
				GameObject.Find("StatsPanel").transform.FindChild("PowerText").localPosition += Vector3.right*0.035f;
				
				GameObject.Find("StatsPanel").transform.FindChild("HappinessBorderSprite").localPosition += Vector3.right*0.1f;
				GameObject.Find("StatsPanel").transform.FindChild("HappinessSprite").localPosition += Vector3.right*0.1f;
				GameObject.Find("StatsPanel").transform.FindChild("HappinessText").localPosition += Vector3.right*0.1f;
				 
				GameObject.Find("StatsPanel").transform.FindChild("TopDivision2").localPosition += Vector3.right*0.15f;
				GameObject.Find("StatsPanel").transform.FindChild("LevelButtonBorderSprite").localPosition += Vector3.right*0.2f;
				GameObject.Find("StatsPanel").transform.FindChild("LevelButton").localPosition += Vector3.right*0.2f;
				GameObject.Find("StatsPanel").transform.FindChild("LevelText").localPosition += Vector3.right*0.2f;
		}
	}
	
	/// <summary>
	/// Feeds each handler the current value so icons and texts are right even before any change
	/// event fires; exp is left out because it has no text of its own.
	/// </summary>
	void Start () {
		SetSoundDisplay();
		SetNotificationDisplay();
		OnFoodChange(attMgr.food);
		OnHappinessChange(attMgr.happiness);
		OnHealthChange(attMgr.health);
		OnEnergyChange(attMgr.energy);
		OnLevelChange(attMgr.level);
		OnCoinsChange(attMgr.coins);
	}
	
	/// <summary>
	/// Unity runs Awake before OnEnable on the same object, so attMgr is already set here;
	/// OnDisable removes the same seven handlers so a disabled display gets no further calls.
	/// </summary>
	void OnEnable(){
		attMgr.onFoodChange += OnFoodChange;
		attMgr.onHappinessChange += OnHappinessChange;
		attMgr.onHealthChange += OnHealthChange;
		attMgr.onEnergyChange += OnEnergyChange;
		attMgr.onLevelChange += OnLevelChange;
		attMgr.onCoinsChange += OnCoinsChange;
		attMgr.onExpChange += OnExpChange;
    }

	void OnDisable() {
		attMgr.onFoodChange -= OnFoodChange;
		attMgr.onHappinessChange -= OnHappinessChange;
		attMgr.onHealthChange -= OnHealthChange;
		attMgr.onEnergyChange -= OnEnergyChange;
		attMgr.onLevelChange -= OnLevelChange;
		attMgr.onCoinsChange -= OnCoinsChange;
		attMgr.onExpChange -= OnExpChange;
	}
	
	/// <summary>
	/// Gain popups appear only when the manager is ready, friend view is off and the new value
	/// exceeds the shown one. Example: text "40", foods 55 gives a "+15" popup, an orange icon (55
	/// lies in 36 to 70) and text "55". Above 70 is green and 35 or below is red.
	/// </summary>
	public void OnFoodChange(int foods)
	{
		if(attMgr.ready && !FriendViewManager.friendView && int.Parse(foodText.GetComponent<tk2dTextMesh>().text)<foods){
			DisplayImprovingAttr(foods-int.Parse(foodText.GetComponent<tk2dTextMesh>().text), "Hungry");
		}
		if(foods>70){
			GameSpritesManager.ChangeObjectSprite("IconHungryGreen",foodIcon);
		}else if(foods>35){
			GameSpritesManager.ChangeObjectSprite("IconHungryOrange",foodIcon);
		}else{
			GameSpritesManager.ChangeObjectSprite("IconHungryRed",foodIcon);	
		}
		foodText.GetComponent<tk2dTextMesh>().text= foods.ToString();
		foodText.GetComponent<tk2dTextMesh>().Commit();
	}
	
	/// <summary>
	/// Same steps and colour bands as OnFoodChange, with "Happiness" naming both the popup icon and
	/// the panel sprites.
	/// </summary>
	public void OnHappinessChange(int happiness)
	{	
		if(attMgr.ready && !FriendViewManager.friendView && int.Parse(happinessText.GetComponent<tk2dTextMesh>().text)<happiness){
			DisplayImprovingAttr(happiness-int.Parse(happinessText.GetComponent<tk2dTextMesh>().text), "Happiness");
		}
		if(happiness>70){
			GameSpritesManager.ChangeObjectSprite("IconHappinessGreen",happinessIcon);
		}else if(happiness>35){
			GameSpritesManager.ChangeObjectSprite("IconHappinessOrange",happinessIcon);
		}else{
			GameSpritesManager.ChangeObjectSprite("IconHappinessRed",happinessIcon);
	
		}
		happinessText.GetComponent<tk2dTextMesh>().text= happiness.ToString();
		happinessText.GetComponent<tk2dTextMesh>().Commit();
	}
	
	/// <summary>
	/// Same steps and colour bands as OnFoodChange, applied to health.
	/// </summary>
	public void OnHealthChange(int health)
	{
		if(attMgr.ready && !FriendViewManager.friendView && int.Parse(healthText.GetComponent<tk2dTextMesh>().text)<health){
			DisplayImprovingAttr(health-int.Parse(healthText.GetComponent<tk2dTextMesh>().text), "Health");
		}
		if(health>70){
			GameSpritesManager.ChangeObjectSprite("IconHealthGreen",healthIcon);
		}else if(health>35){
			GameSpritesManager.ChangeObjectSprite("IconHealthOrange",healthIcon);
		}else{
			GameSpritesManager.ChangeObjectSprite("IconHealthRed",healthIcon);
		}
		healthText.GetComponent<tk2dTextMesh>().text= health.ToString();
		healthText.GetComponent<tk2dTextMesh>().Commit();
	}
	
	/// <summary>
	/// Same steps and colour bands as OnFoodChange, applied to energy.
	/// </summary>
	public void OnEnergyChange(int energy)
	{
		if(attMgr.ready && !FriendViewManager.friendView && int.Parse(energyText.GetComponent<tk2dTextMesh>().text)<energy){
			DisplayImprovingAttr(energy-int.Parse(energyText.GetComponent<tk2dTextMesh>().text), "Energy");
		}
		if(energy>70){
			GameSpritesManager.ChangeObjectSprite("IconEnergyGreen",energyIcon);
		}else if(energy>35){
			GameSpritesManager.ChangeObjectSprite("IconEnergyOrange",energyIcon);
		}else{
			GameSpritesManager.ChangeObjectSprite("IconEnergyRed",energyIcon);	
		}
		energyText.GetComponent<tk2dTextMesh>().text= energy.ToString();
		energyText.GetComponent<tk2dTextMesh>().Commit();
	}
	
	public void OnLevelChange(int level)
	{
		// A level rise plays "Exito" on the camera's player, shows the level-up text and opens the
		// level popup with the number of levels gained: text "3" and level 5 pass 2. Levels have
		// no icon to recolour.
		if(attMgr.ready && !FriendViewManager.friendView && int.Parse(levelText.GetComponent<tk2dTextMesh>().text)<level){ 
			int diferencia = level -int.Parse(levelText.GetComponent<tk2dTextMesh>().text);
			cSplayer.PlayOneSound ("Exito");
			DisplayImprovingLevel(level-int.Parse(levelText.GetComponent<tk2dTextMesh>().text));
			GameObject.Find("GUI").GetComponent<LevelUpPopUpManager>().LaunchLevelPopup(diferencia);
		}

		levelText.GetComponent<tk2dTextMesh>().text= level.ToString();
		levelText.GetComponent<tk2dTextMesh>().Commit();
	}

	public void OnCoinsChange(int coins)
	{
		// Unlike the stats, coins react to any change, up or down, and also in friend view.
		// Example: text "100", coins 80 plays "Moneda" and shows "-20".
		if(attMgr.ready && int.Parse(coinsText.GetComponent<tk2dTextMesh>().text)!=coins){
			splayer.PlayOneSound("Moneda");
			DisplayImprovingCoins(coins - int.Parse(coinsText.GetComponent<tk2dTextMesh>().text));
		}
		coinsText.GetComponent<tk2dTextMesh>().text= coins.ToString();
		coinsText.GetComponent<tk2dTextMesh>().Commit();
	}

	public void OnExpChange(int exp)
	{
		// The previous value comes from attMgr.previousExp rather than from a text mesh, since exp
		// is not shown as a number.
		if(attMgr.ready && attMgr.previousExp<exp){ 
			DisplayImprovingExp(exp-attMgr.previousExp);
		}
	}



	public void DisplayImprovingAttr(int difference, string attribute){
		// The copy lands within 0.2 of displayingPosition in x and 0.1 in y, keeping the prefab's
		// own z and rotation.
		float posx= Random.Range(displayingPosition.x-0.2f,displayingPosition.x+0.2f);
		float posy= Random.Range(displayingPosition.y-0.1f,displayingPosition.y+0.1f);
		GameObject dImprovingAttr=(GameObject) Object.Instantiate(attrImproval,new Vector3(posx,posy,attrImproval.transform.position.z),attrImproval.transform.rotation);
		dImprovingAttr.GetComponent<tk2dTextMesh>().text= "+"+difference.ToString();
		dImprovingAttr.GetComponent<tk2dTextMesh>().Commit();
		// The icon name is built from the attribute, so "Hungry" gives "IconHungryGreen", the same
		// sprite OnFoodChange uses for high values.
		GameSpritesManager.ChangeObjectSprite("Icon"+attribute+"Green",dImprovingAttr.transform.FindChild("AttrSprite").gameObject);
	}

	public void DisplayImprovingCoins(int difference){
		float posx= Random.Range(displayingPosition.x-0.2f,displayingPosition.x+0.2f);
		// Coin numbers use a band 0.1 to 0.2 above the point, so they sit above the attribute
		// numbers.
		float posy= Random.Range(displayingPosition.y+0.1f,displayingPosition.y+0.2f);
		GameObject dImprovingCoins=(GameObject) Object.Instantiate(coinsImproval,new Vector3(posx,posy,coinsImproval.transform.position.z),coinsImproval.transform.rotation);
		// A gain gets an explicit "+"; a loss already carries its minus sign from ToString. Both
		// branches set the same coin icon.
		if(difference>0){
			dImprovingCoins.GetComponent<tk2dTextMesh>().text= "+"+difference.ToString();
			GameSpritesManager.ChangeObjectSprite("IconCoinGui",dImprovingCoins.transform.FindChild("CoinSprite").gameObject);
		}else{
			dImprovingCoins.GetComponent<tk2dTextMesh>().text= difference.ToString();
			GameSpritesManager.ChangeObjectSprite("IconCoinGui",dImprovingCoins.transform.FindChild("CoinSprite").gameObject);
		}
		dImprovingCoins.GetComponent<tk2dTextMesh>().Commit();
	}

	public void DisplayImprovingExp(int difference){ 

		float posx= Random.Range(displayingPosition.x-0.2f,displayingPosition.x+0.2f);
		// Exp numbers use the band just below the point (down to 0.2 under it) and the
		// levelImproval prefab with the "XpAchievements" icon.
		float posy= Random.Range(displayingPosition.y-0.2f,displayingPosition.y);
		
		GameObject dImprovingAttr=(GameObject) Object.Instantiate(levelImproval,new Vector3(posx,posy,levelImproval.transform.position.z),levelImproval.transform.rotation);
		dImprovingAttr.GetComponent<tk2dTextMesh>().text= "+"+difference.ToString();
		dImprovingAttr.GetComponent<tk2dTextMesh>().Commit();
		GameSpritesManager.ChangeObjectSprite("XpAchievements",dImprovingAttr.transform.FindChild("AttrSprite").gameObject);
	}

	/**
	 *This function shows the translated level up text.
	 */
	public void DisplayImprovingLevel(int difference){	
		// Spawned at the prefab's own position and rotation, not scattered; the difference
		// argument is not used, only the translated "LevelUp" text.
		GameObject dImprovingAttr=(GameObject) Object.Instantiate(levelImproval);
		dImprovingAttr.GetComponent<tk2dTextMesh>().text= TextManager.GetTranslatedText("LevelUp");
		dImprovingAttr.GetComponent<tk2dTextMesh>().Commit();
	}


	public void SetSoundDisplay(){
		// A stored value of 0 means muted and any other value means sound on. The button is
		// toggled only when its state disagrees, so repeated calls never flip it back.
		if(attMgr.SoundEnabledStat.Value==0){
			if (buttonSound.StateName=="SoundActive"){
				buttonSound.ToggleState();
			}
			SetSoundInterfaceMute(true);
			
		}else{
			if (buttonSound.StateName=="SoundInactive"){
				buttonSound.ToggleState();
			}
			SetSoundInterfaceMute(false);
		}
	}



	/// <summary>
	/// Mutes or unmutes the pet, GUI and camera players together.
	/// </summary>
	public static void SetSoundInterfaceMute(bool val){
		splayer.SetSoundMute(val);
		GUISplayer.SetSoundMute(val);
		cSplayer.SetSoundMute (val);
	}

	/// <summary>
	/// Same check-then-toggle as SetSoundDisplay, but only the button changes; nothing else is
	/// switched.
	/// </summary>
	public void SetNotificationDisplay(){
		if(attMgr.NotificationEnabledStat.Value==0){
			if (buttonNotification.StateName=="NotificationsActive"){
				buttonNotification.ToggleState();
			}
			
		}else{
			if (buttonNotification.StateName=="NotificationsInactive"){
				buttonNotification.ToggleState();
			}
		}
	}
}
