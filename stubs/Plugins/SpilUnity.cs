// Stand-in for the Spil Games ad SDK (SpilUnity and namespace Spil): logs what would be shown, nothing else.
using LitJson;
using UnityEngine;

namespace Spil
{
	public enum Enviroment
	{
		SG_ENVIRONMENT_DEV_VALUE,
		SG_ENVIRONMENT_PRD_VALUE
	}

	public class SpilSettings
	{
		public Enviroment SG_ENVIRONMENT_KEY;
		public float SG_APP_SETTINGS_POLL_TIME_KEY;
		public string SG_ENVIRONMENT_SETTINGS_URL_GET;
		public string SG_TRACKING_ID_KEY;
	}

	public interface SpilAppSettingsListener
	{
		void AppSettingsDidLoad(JsonData settings);
		void AppSettingsDidFailWithError(string error);
		void AppSettingsDidStartDownload();
	}

	public interface SpilAdsListener
	{
		void AdDidStart();
		void AdDidFailToStart(string error);
		void AdWillAppear();
		void AdDidAppear();
		void AdDidFailToAppear(string error);
		void AdPopupDidDismiss();
		void AdMoreGamesWillAppear();
		void AdMoreGamesDidAppear();
		void AdMoreGamesDidFailToAppear(string error);
		void AdMoreGamesDidDismiss();
	}

	public interface SpilABTestListener
	{
		void ABTestSessionDidStart();
		void ABTestSessionDidEnd();
		void ABTestSessionDiffReceived(JsonData diffs);
	}

	public interface SpilTrackingExtendedListener
	{
		void TrackExtendedDidStart();
		void TrackExtendedDidStop();
	}
}

public class SpilUnity : MonoBehaviour
{
	private Spil.SpilAdsListener adsListener;

	public void Initialize(string appId, string authToken, Spil.SpilSettings settings)
	{
		Debug.Log("[ads] Spil init " + appId);
	}

	public void GetSettings(Spil.SpilAppSettingsListener listener)
	{
		listener.AppSettingsDidFailWithError("no settings server");
	}

	public void StartAds(Spil.SpilAdsListener listener)
	{
		adsListener = listener;
		listener.AdDidStart();
	}

	public void AdsEnabled(bool enabled)
	{
	}

	public void AdsCacheNextInterstitial()
	{
	}

	public void AdsNextInterstitial()
	{
		Debug.Log("[ads] Spil interstitial shown");
		if (adsListener != null)
			adsListener.AdDidAppear();
	}

	public void AdsShowMoreGames()
	{
		Debug.Log("[ads] Spil more games shown");
		if (adsListener != null)
			adsListener.AdMoreGamesDidAppear();
	}
}
