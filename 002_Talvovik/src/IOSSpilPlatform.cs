using UnityEngine;

/// <summary>
/// Spil-backed strategy that also acts as listener for settings, ads, A/B tests and extended
/// tracking.
/// </summary>
public class IOSSpilPlatform : IAdvertising, Spil.SpilABTestListener, Spil.SpilAdsListener, Spil.SpilAppSettingsListener, Spil.SpilTrackingExtendedListener
{
	private GameObject spilObject;
	/// <summary>
	/// Static, so only the first platform constructed creates the SpilUnity object; instance reads
	/// it.
	/// </summary>
	static SpilUnity pInstance;
	public static SpilUnity instance { get { return pInstance; } }

	public IOSSpilPlatform (GameObject spilObjectPrefab, string spilAppId, string spilAuthToken, string spilTrackingAppID)
	{
		// Later constructions return early without creating another SpilUnity object.
		if ( pInstance != null) {
			Object.Destroy(spilObject);
			return;
		}

		// The prefab must carry a SpilUnity component, since every call below goes through
		// instance.
		spilObject = GameObject.Instantiate(spilObjectPrefab) as GameObject;
		// Kept across scene loads so the ad SDK object outlives the scene that created it.
		Object.DontDestroyOnLoad(spilObject);

		pInstance = spilObject.GetComponent<SpilUnity>();

		// Order: configure the SDK, register this object for settings, start ads with it as
		// listener, enable ads, then cache the first interstitial.
		instance.Initialize(spilAppId, spilAuthToken, new Spil.SpilSettings() {
			SG_ENVIRONMENT_KEY = Spil.Enviroment.SG_ENVIRONMENT_DEV_VALUE,
			SG_APP_SETTINGS_POLL_TIME_KEY = 10f, //Download app settings poll time (optional)
			SG_ENVIRONMENT_SETTINGS_URL_GET = Application.dataPath + "/Raw/spilgames_default_settings.json",//get download url (optional)
			SG_TRACKING_ID_KEY = spilTrackingAppID
		});
		instance.GetSettings(this);
		instance.StartAds(this);
		instance.AdsEnabled(true);
		//cache a videointerstitial
		instance.AdsCacheNextInterstitial();
	}

	public void showMoreGames() {
		instance.AdsShowMoreGames();
	}

	/// <summary>
	/// The location is not passed on. Showing is followed by caching the next interstitial so one
	/// is ready for the following call.
	/// </summary>
	public void showAdvertisement(string location) {
		instance.AdsNextInterstitial();
		instance.AdsCacheNextInterstitial();
	}

	#region SpilAppSettingsListener

	/// <summary>
	/// Settings are only logged; nothing here applies them.
	/// </summary>
	public void AppSettingsDidLoad(LitJson.JsonData data)
	{
		Debug.Log("sanitized: " + data.ToJson());
	}

	/**
	 * Called when the app settings failed to load
	 */
	public void AppSettingsDidFailWithError(string error){
		Debug.LogError(error);
	}

	/**
	 * Called when the app settings downloaded started
	 */
	public void AppSettingsDidStartDownload(){
		Debug.Log("Downloading settings");
	}

	#endregion

	#region SpilAdListener

	/**
	 * Called when the ad system has successfully initialised
	 */
	public void AdDidStart()
	{
		Debug.Log("started");
	}

	/**
	 * Called when starting the ad system failed
	 */
	public void AdDidFailToStart(string error)
	{
		Debug.LogError(error);
	}

	/**
	 * Called when an ad will appear
	 */
	public void AdWillAppear()
	{
		Debug.Log("will appear");
	}

	/**
	 * Called when an ad did appear
	 */
	public void AdDidAppear()
	{
		Debug.Log("appeared");
	}
	
	/**
	 * Called when an add failed to show
	 */
	public void AdDidFailToAppear(string error)
	{
		Debug.LogError(error);
	}
	
	/**
	 * Called when the ad popup was dismissed 
	 */
	public void AdPopupDidDismiss()
	{
		Debug.Log("popup was dismissed");
	}
	#endregion

	#region SpilMoreGamesListener

	/**
	 * Called when the more games popup is about to appear
	 */
	public void AdMoreGamesWillAppear()
	{
		Debug.Log("more games will appear");
	}
	
	/**
	 * Called when the more games did appear
	 */
	public void AdMoreGamesDidAppear()
	{
		Debug.Log("more games appeared");
	}
	
	/**
	 * Called when the more games failed to show
	 */
	public void AdMoreGamesDidFailToAppear(string error)
	{
		Debug.LogError(error);
	}
	
	/**
	 * Called when the more games popup was dismissed 
	 */
	public void AdMoreGamesDidDismiss()
	{
		Debug.Log("more games was dismissed");
	}

	#endregion

	#region SpilABTestListener

	/**
	 *Called when a AB-test session is started
	 */
	public void ABTestSessionDidStart()
	{
	}

	//Called when a AB-test session is ended
	public void ABTestSessionDidEnd()
	{
	}

	//Called when a new AB-test diff is received
	public void ABTestSessionDiffReceived(LitJson.JsonData diffs)
	{
	}

	#endregion

	#region SpilTrackExtendedListener

	/// <summary>
	/// Empty callbacks, present to satisfy the implemented listener interfaces.
	/// </summary>
	public void TrackExtendedDidStart()
	{
	}
	
	public void TrackExtendedDidStop()
	{
	}

	#endregion
}
