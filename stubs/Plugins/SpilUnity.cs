// Stand-in for the Spil Games ad SDK (SpilUnity and namespace Spil): logs what would be shown, nothing else.
using UnityEngine;

namespace Spil
{
	public enum Enviroment
	{
		SG_ENVIRONMENT_DEV_VALUE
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
	}

	public interface SpilAdsListener
	{
	}

	public interface SpilABTestListener
	{
	}

	public interface SpilTrackingExtendedListener
	{
	}
}

public class SpilUnity : MonoBehaviour
{
	public void Initialize(string appId, string authToken, Spil.SpilSettings settings)
	{
		Debug.Log("[ads] Spil init " + appId);
	}

	public void GetSettings(Spil.SpilAppSettingsListener listener)
	{
	}

	public void StartAds(Spil.SpilAdsListener listener)
	{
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
	}

	public void AdsShowMoreGames()
	{
		Debug.Log("[ads] Spil more games shown");
	}
}
