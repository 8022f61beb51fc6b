// Stand-in for the Chartboost Android ad SDK: logs what would be shown, nothing else.
using System.Collections.Generic;
using UnityEngine;

public static class ChartBoostAndroid
{
	private static readonly HashSet<string> cached = new HashSet<string>();

	public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		Debug.Log("[ads] Chartboost init " + appId);
	}

	public static void onStart()
	{
		Debug.Log("[ads] Chartboost started");
	}

	public static void cacheInterstitial(string location)
	{
		// Caching succeeds at once here with nothing fetched, so hasCachedInterstitial turns true
		// immediately.
		cached.Add(location);
	}

	public static bool hasCachedInterstitial(string location)
	{
		return cached.Contains(location);
	}

	public static void showInterstitial(string location)
	{
		cached.Remove(location);
		Debug.Log("[ads] Chartboost interstitial shown at " + location);
	}

	public static void showMoreApps()
	{
		Debug.Log("[ads] Chartboost more apps shown");
	}
}
