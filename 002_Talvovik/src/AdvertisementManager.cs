/*
 * Keeps one ad manager alive across scene loads and forwards ad requests to an IAdvertising
 * strategy built in Awake. The first instance to wake becomes Instance, and any later copy
 * destroys its own GameObject. Only the Android Chartboost ID, signature and location list are
 * read when the strategy is built.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdvertisementManager : MonoBehaviour {

	public SpilUnity spilPrefab;
	public string spilAppId;
	public string spilAuthToken;
	public string spilTrackingAppID;
	public string androidChartboostAppID;
	public string androidChartboostAppSignature;
	public string amazonChartboostAppID;
	public string amazonChartboostAppSignature;
	public string iOSChartboostAppID;
 	public string iOSChartboostAppSignature;
	public List<string> chartBoostLocations;
	
	private static AdvertisementManager pInstance;
    public static AdvertisementManager Instance { get { return pInstance; } }

	private IAdvertising strategy;

	public IAdvertising advertising { get { return strategy; } }

	void Awake()
	{
		if (pInstance != null) {
			Destroy(gameObject);
			return;
		}

		pInstance = this;
		DontDestroyOnLoad(gameObject);

		strategy = new AndroidAdvertisementBinding(androidChartboostAppID, androidChartboostAppSignature, chartBoostLocations);
	}

	/// <summary>
	/// Does nothing until Awake has set the strategy.
	/// </summary>
	public void showAdvertisement(string location) {
		if (strategy != null) {
			strategy.showAdvertisement(location);
		}
	}

	public void showMoreGames() {
		if (strategy != null) {
			strategy.showMoreGames();
		}
	}
}
