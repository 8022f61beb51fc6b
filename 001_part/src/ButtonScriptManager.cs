/*
 * Routes the game's UI button callbacks to the pet, room objects, equipment, help popups and the
 * scroller managers on the GUI object, and batches notifications for the daily reward popup. Awake
 * subscribes to changes of the Likes stat and to reward events, adding new votes and a
 * daily-reward flag. LateUpdate shows both in one popup, or drops the reward flag while the
 * tutorial popup is open. Many launch methods first move the menu toggle out of PanelActive and
 * then call EnableOrDisableMenu, so that toggle's StateName decides whether the options panel is
 * shown. Awake needs TalvovikManager.Instance to be ready, and Start needs scene objects named
 * Pet, Scenario, GUI, RoomText and PanelOptions.
 */
using UnityEngine;
using System;

public class ButtonScriptManager : MonoBehaviour
{

    public tk2dTextMesh roomsText;
    public GameObject interactuableObject;
    public GameObject adviceObjectPrefab;
    /// <summary>
    /// Holds the one advice popup that OpenAdvice creates and reuses; it becomes null in Unity's
    /// sense once CloseAdvice destroys the clone.
    /// </summary>
    private GameObject adviceObjectInstance;
    public Texture2D tex;
    private StateMachinesManager smm;
    private RoomObjectsManager robjm;
    private PetogotchiAttributesManager attrmgr;
    public SoundPlayer splayer;
    public SoundPlayer GUIsplayer;
    private EquipmentManager equipmgr;
    private FriendViewManager fviewmgr;
    private UIStateToggleBtn buttonSound;
    private UIStateToggleBtn buttonNotification;
    private UIStateToggleBtn buttonMenu;
    /// <summary>
    /// Last seen Likes value, the baseline that OnVotesChanged subtracts to get each delta.
    /// </summary>
    private int currentVotes;
    /// <summary>
    /// Votes gained since the popup was last shown; LateUpdate clears it only when it shows the
    /// popup.
    /// </summary>
    private int newVotes = 0;
    /// <summary>
    /// Set by a DailyRewardCoins reward and cleared by LateUpdate, whether the popup is shown or
    /// the tutorial is open.
    /// </summary>
    private bool dailyRewardNotification = false;
    /// <summary>
    /// True from GetTutorialInformation until the help popup's onExit fires; it holds back the
    /// reward popup.
    /// </summary>
    private bool tutorialLaunched = false;



    void Awake()
    {
        TalvovikManager talvovikMgr = TalvovikManager.Instance;
        // The baseline is read before subscribing, so only later changes count as new votes.
        currentVotes = talvovikMgr.attributes["Likes"].Value;
        talvovikMgr.attributes["Likes"].PropertyChanged["Value"].OnChange += OnVotesChanged;
        // Only rewards whose entity is named DailyRewardCoins raise the flag; rewards with no
        // entity or any other name are ignored.
        Talvovik.Mechanics.RewardSystem.OnReward += (obj) => {
            if (obj.Reward.Entity != null && obj.Reward.Entity.Name == "DailyRewardCoins") {
                dailyRewardNotification = true;
            }
        };
    }


    void Start()
    {
        roomsText = GameObject.Find("RoomText").GetComponent<tk2dTextMesh>();
        smm = GameObject.Find("Pet").GetComponent<StateMachinesManager>();
        attrmgr = GameObject.Find("Pet").GetComponent<PetogotchiAttributesManager>();
        robjm = GameObject.Find("Scenario").GetComponent<RoomObjectsManager>();
        fviewmgr = GameObject.Find("Scenario").GetComponent<FriendViewManager>();
        splayer = smm.gameObject.GetComponent<SoundPlayer>();
        GUIsplayer = GameObject.Find("GUI").GetComponent<SoundPlayer>();
        equipmgr = GameObject.Find("Pet").GetComponent<EquipmentManager>();
        // GetTutorialInformation unsubscribes itself, so one new-install event opens the tutorial
        // at most once.
        VersionUpdater.Instance.onNewInstall += GetTutorialInformation;
        buttonSound = GameObject.Find("PanelOptions").transform.FindChild("ButtonS5").gameObject.GetComponent<UIStateToggleBtn>();
        buttonMenu = GameObject.Find("PanelOptions").transform.FindChild("ButtonScroll").gameObject.GetComponent<UIStateToggleBtn>();
        // Moves the menu toggle out of PanelActive without calling EnableOrDisableMenu, so only
        // the button state changes here and the panel does not move.
        if (buttonMenu.StateName == "PanelActive"){
            buttonMenu.ToggleState();
        }
        buttonNotification = GameObject.Find("PanelOptions").transform.FindChild("ButtonS6").gameObject.GetComponent<UIStateToggleBtn>();
    }

    /// <summary>
    /// Runs after every Update of the frame, so all vote and reward changes made in that frame go
    /// into one popup. While the tutorial is open, newVotes keeps growing but the reward flag is
    /// dropped. Example: 3 votes arrive during the tutorial, and on the first LateUpdate after
    /// onExit the popup opens with 3 and false.
    /// </summary>
    void LateUpdate(){
        if (tutorialLaunched) {
            dailyRewardNotification = false;
        } else {
            if (newVotes > 0 || dailyRewardNotification) {
                LaunchDailyRewardPopUp(newVotes, dailyRewardNotification);
                // Both counters are cleared after launching, so each change is reported once.
                newVotes = 0;
                dailyRewardNotification = false;
            }
        }
    }

    /// <summary>
    /// Adds the delta since the last change to the votes not shown yet, so two changes before
    /// LateUpdate add up. Example: baseline 10, then 12, then 15 gives newVotes 5.
    /// </summary>
    private void OnVotesChanged(object sender, EventArgs e) {
        Talvovik.Mechanics.IStat votes = (Talvovik.Mechanics.IStat)sender;
        newVotes += votes.Value - currentVotes;
        currentVotes = votes.Value;
    }

    public void SetMoodChange()
    {
        // Plays the eat-refuse mood directly, without checking room or pet state.
        StateMachinesManager.MoodChange(StateMachinesManager.Moods.EATREFUSE);
    }

    public void SetSleepOrWakeUp()
    {
        robjm.SendToSleepOrWakeUp();
    }

    public void StartCleaning()
    {
        robjm.SetSpongeActive();
    }

    public void OpenAdviceNoCoins()
    {
        GameObject.Find("GUI").GetComponent<NotEnoughCoinsDialogManager>().LaunchNoCoinsDialog();
    }

    /// <summary>
    /// Creates the advice prefab only the first time, or again after CloseAdvice has destroyed it,
    /// then rewrites its DescriptionText; Commit applies the new text to the tk2d mesh.
    /// </summary>
    public void OpenAdvice(string text)
    {
        if (adviceObjectInstance == null)
        {
            adviceObjectInstance = (GameObject)Instantiate(adviceObjectPrefab);
        }

        adviceObjectInstance.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().text = text;
        adviceObjectInstance.transform.FindChild("DescriptionText").GetComponent<tk2dTextMesh>().Commit();
    }

    public void CloseAdvice()
    {
        // Finds the popup by its instance name, which Unity forms by adding "(Clone)" to the
        // prefab name, so this works only while the prefab is named AdviceText.
        Destroy(GameObject.Find("AdviceText(Clone)"));
    }

    public void EnableOrDisableSound()
    {
        // SoundActive unmutes the interface and stores 1 in SoundEnabledStat; any other state
        // mutes it and stores 0.
        if (buttonSound.StateName == "SoundActive")
        { 
            PetogotchiAttributesDisplay.SetSoundInterfaceMute(false);
            attrmgr.SoundEnabledStat.Value = 1;

        }
        else 
        {
            PetogotchiAttributesDisplay.SetSoundInterfaceMute(true);
            attrmgr.SoundEnabledStat.Value = 0;
        }
    }

    public void EnableOrDisableMenu()
    {

        // PanelActive brings the options panel in and any other state dismisses it; callers that
        // first toggle the button out of PanelActive therefore always get a dismiss.
        if (buttonMenu.StateName == "PanelActive")
        {
            GameObject.Find("PanelOptions").GetComponent<UIInteractivePanel>().BringIn();
        }
        else
        {
            GameObject.Find("PanelOptions").GetComponent<UIInteractivePanel>().Dismiss();
        }
    }

    public void EnableOrDisableNotifications()
    {
        // NotificationsActive stores 1 in NotificationEnabledStat and any other state stores 0.
        if (buttonNotification.StateName == "NotificationsActive")
        {
            attrmgr.NotificationEnabledStat.Value = 1;
        }
        else
        {
            attrmgr.NotificationEnabledStat.Value = 0;
        }
    }
    public void IncreaseRoom()
    {
        // Passes a step of +1 to the next room; DecreaseRoom passes -1.
        ScenarioManager.ChangeRoom(1);
    }

    public void DecreaseRoom()
    {
        ScenarioManager.ChangeRoom(-1);
    }

    public void GetRoomInformation()
    {
        // Popup index 0 is used for room help, 1 for coins and 2 for the tutorial.
        GameObject.Find("GUI").GetComponent<HelpPopUpManager>().LaunchHelpPopup(0);

        // Closes the options panel after opening the help popup, using the same toggle-then-apply
        // steps as the launch methods.
        if (buttonMenu.StateName == "PanelActive") {
            buttonMenu.ToggleState();
        }
        EnableOrDisableMenu();
    }

    public void GetCoinsInformation()
    {
        GameObject.Find("GUI").GetComponent<HelpPopUpManager>().LaunchHelpPopup(1);
    }

    public void GetTutorialInformation(string version)
    {
        // Set before the popup opens, so LateUpdate in this frame already holds back the reward
        // popup.
        tutorialLaunched = true;
        // The onExit handler clears the flag when the popup closes, which lets LateUpdate show any
        // votes that were held back.
        GameObject.Find("GUI").GetComponent<HelpPopUpManager>().onExit += () => tutorialLaunched = false;
        GameObject.Find("GUI").GetComponent<HelpPopUpManager>().LaunchHelpPopup(2);
        VersionUpdater.Instance.onNewInstall -= GetTutorialInformation;
    }

    public void LaunchVirtualGoodsPopUp()
    {

        // The options panel is closed only when the fitting room is not visible; the scroller
        // opens in both cases.
        if (!GameObject.Find("GUI").transform.FindChild("FittingRoom").gameObject.active)
        {
            if (buttonMenu.StateName == "PanelActive")
            {
                buttonMenu.ToggleState();
            }
            EnableOrDisableMenu();
        }

        GameObject.Find("GUI").GetComponent<VirtualGoodsScrollerManager>().doSetScrollerActive();

    }
    public void CloseVirtualGoodsScroller()
    {
        GameObject.Find("GUI").GetComponent<VirtualGoodsScrollerManager>().doSetScrollerInactive();
    }

    public void LaunchLevelPopUp()
    {
        // Same guard as LaunchVirtualGoodsPopUp: the panel is closed only outside the fitting
        // room.
        if (!GameObject.Find("GUI").transform.FindChild("FittingRoom").gameObject.active)
        {
            if (buttonMenu.StateName == "PanelActive")
            {
                buttonMenu.ToggleState();
            }
            EnableOrDisableMenu();
        }
        GameObject.Find("GUI").GetComponent<LevelStatsPopUpManager>().LaunchLevelPopup();
    }

    /// <summary>
    /// The parameters hide the fields of the same names, so the values passed in by LateUpdate are
    /// forwarded unchanged.
    /// </summary>
    public void LaunchDailyRewardPopUp(int newVotes, bool dailyRewardNotification)
    {
        GameObject.Find("GUI").GetComponent<DailyRewardPopUpManager>().LaunchDailyRewardPopup(newVotes, dailyRewardNotification);
    }

    public void SetNextInteractuableFood()
    {
        // The path string picks the equipment slot to cycle; the matching room object is then
        // refreshed so it shows the newly equipped item.
        equipmgr.SetNextEquipedObject("Stats/Equipment/Kitchen/Food");
        robjm.SetFoodActive();
    }
    public void SetPreviousInteractuableFood()
    {
        equipmgr.SetPreviousEquipedObject("Stats/Equipment/Kitchen/Food");
        robjm.SetFoodActive();
    }
    public void SetNextInteractuablePotions()
    {
        equipmgr.SetNextEquipedObject("Stats/Equipment/Bathroom/Potions");
        // Every room object is deactivated before the potion is activated.
        robjm.DeactivateAll();
        robjm.SetPotionActive();
    }
    public void SetPreviousInteractuablePotions()
    {
        equipmgr.SetPreviousEquipedObject("Stats/Equipment/Bathroom/Potions");
        robjm.SetPotionActive();
    }
    public void SetNextInteractuableBalls()
    {
        equipmgr.SetNextEquipedObject("Stats/Equipment/PlayRoom/Balls");
        robjm.SetBallActive();
    }
    public void SetPreviousInteractuableBalls()
    {
        equipmgr.SetPreviousEquipedObject("Stats/Equipment/PlayRoom/Balls");
        robjm.SetBallActive();
    }

    public void LaunchShopScroller()
    {
        // A sleeping pet is woken and the clock object is activated before the shop opens.
        if (StateMachinesManager.currentMood == StateMachinesManager.Moods.SLEEP)
        {
            robjm.SendToSleepOrWakeUp();
            robjm.SetClockActive();
        }
        if (buttonMenu.StateName == "PanelActive")
        {
            buttonMenu.ToggleState();
        }
        EnableOrDisableMenu();
        GameObject.Find("GUI").GetComponent<StoreScrollerManager>().doSetScrollerActive();
    }

    public void LaunchPaletteScroller()
    {
        // Leaves the store's special room before the palette scroller opens; ClosePalettesScroller
        // goes back to it with doBackToSpecialRoom.
        GameObject.Find("GUI").GetComponent<StoreScrollerManager>().doQuitSpecialRoom();
        GameObject.Find("GUI").GetComponent<PalettesScrollerManager>().doSetScrollerActive();
    }

    public void LaunchInventoryScroller()
    {
        if (buttonMenu.StateName == "PanelActive")
        {
            buttonMenu.ToggleState();
        }
        EnableOrDisableMenu();
        GameObject.Find("GUI").GetComponent<InventoryScrollerManager>().doSetScrollerActive();
    }

    public void LaunchKitchenScroller()
    {
        GameObject.Find("GUI").GetComponent<KitchenScrollerManager>().doSetScrollerActive();
    }

    public void LaunchAchievementScroller()
    {
        if (buttonMenu.StateName == "PanelActive")
        {
            buttonMenu.ToggleState();
        }
        EnableOrDisableMenu();
        GameObject.Find("GUI").GetComponent<AchievementScrollerManager>().doSetScrollerActive();
    }

    public void LaunchSocialScroller()
    {
        if (buttonMenu.StateName == "PanelActive")
        {
            buttonMenu.ToggleState();
        }
        EnableOrDisableMenu();
        GameObject.Find("GUI").GetComponent<SocialScrollerManager>().doSetScrollerActive();
    }

    public void LaunchGamesMenu()
    {
        if (buttonMenu.StateName == "PanelActive")
        {
            buttonMenu.ToggleState();
        }
        EnableOrDisableMenu();
        GameObject.Find("GUI").GetComponent<MinigamesScrollerManager>().doSetScrollerActive();
    }

    public void CloseMinigamesScroller()
    {
        GameObject.Find("GUI").GetComponent<MinigamesScrollerManager>().doSetScrollerInactive();
    }

    public void CloseSocialScroller()
    {
        GameObject.Find("GUI").GetComponent<SocialScrollerManager>().doSetScrollerInactive();
    }

    public void CloseAchievementScroller()
    {
        GameObject.Find("GUI").GetComponent<AchievementScrollerManager>().doSetScrollerInactive();
    }

    public void CloseKitchenScroller()
    {
        GameObject.Find("GUI").GetComponent<KitchenScrollerManager>().doSetScrollerInactive();
    }

    public void CloseInventoryScroller()
    {
        GameObject.Find("GUI").GetComponent<InventoryScrollerManager>().doSetScrollerInactive();
    }
    public void ClosePalettesScroller()
    {
        GameObject.Find("GUI").GetComponent<StoreScrollerManager>().doBackToSpecialRoom();
        GameObject.Find("GUI").GetComponent<PalettesScrollerManager>().doSetScrollerInactive();
    }

    public void CloseShopScroller()
    {
        GameObject.Find("GUI").GetComponent<StoreScrollerManager>().doSetScrollerInactive();
    }

    public void SetSectionScroller()
    {

    }

    public void BackSectionShopScroller()
    {
        GameObject.Find("GUI").GetComponent<StoreScrollerManager>().BackToSection();
    }

    public void BackSectionInventoryScroller()
    {
        GameObject.Find("GUI").GetComponent<InventoryScrollerManager>().BackToSection();
    }

    public void BackSectionKitchenScroller()
    {
        GameObject.Find("GUI").GetComponent<KitchenScrollerManager>().BackToSection();
    }

    public void BackSectionSocialScroller()
    {
        GameObject.Find("GUI").GetComponent<SocialScrollerManager>().BackToSection();
    }

    public void BackSectionMinigamesScroller()
    {
        GameObject.Find("GUI").GetComponent<MinigamesScrollerManager>().BackToSection();
    }

    public void ReturnToShopScroller()
    {
        GameObject.Find("GUI").GetComponent<StoreScrollerManager>().doReturnToScroller();
    }

    public void ReturnToSocialScroller()
    {
        GameObject.Find("GUI").GetComponent<SocialScrollerManager>().doReturnToScroller();
    }

    public void TryNextObject()
    {
        FittingRoomManager.NextObject();

    }

    public void TryPreviousObject()
    {
        FittingRoomManager.PreviousObject();
    }

    public void CloseFittingRoom()
    {

        // Leaves the fitting room first, then tells the store to quit its special room;
        // BuyFittedObject does the same after buying.
        FittingRoomManager.ExitFittingRoom();
        GameObject.Find("GUI").GetComponent<StoreScrollerManager>().doQuitSpecialRoom();
    }

    public void BuyFittedObject()
    {

        FittingRoomManager.BuyFittedObject();
        GameObject.Find("GUI").GetComponent<StoreScrollerManager>().doQuitSpecialRoom();
    }

    public void CloseFriendRoom()
    {
        // Restores the player's own pet before the social scroller quits the friend's room.
        fviewmgr.RestorePetogotchi();
        GameObject.Find("GUI").GetComponent<SocialScrollerManager>().doQuitSpecialRoom();
    }

    public void VotedFriendRoom()
    {
        fviewmgr.VoteFriendPetogotchi();
    }

    public void SetGameScene()
    {
        // Loads the scene named MainScene, replacing the current one.
        Application.LoadLevel("MainScene");
    }

    public void LaunchBravanoWeb()
    {
        Application.OpenURL("http://www.studio.example");
    }

    public void LaunchCalbenixWeb()
    {
        Application.OpenURL("http://www.portal.example");
    }

    public void LaunchMoreGames()
    {
        AdvertisementManager.Instance.showMoreGames();
    }

    public void TryFacebookLogin()
    {
        GameObject.Find("FacebookButtonManager").GetComponent<FacebookButtonManager>().TryFacebookLogin();
    }

    public void LaunchTutorial()
    {
        GameObject.Find("Tutorial").GetComponent<TutorialBehaviour>().StartTutorial();
    }

    public void LaunchGCAchievementList()
    {
    }

}
