/*
 * Wraps the Android Chartboost plugin behind IAdvertising. Construction initialises the plugin and
 * pre-caches an interstitial for every given location.
 */
using System.Collections.Generic;
using Talvovik.Log;

public class AndroidAdvertisementBinding : IAdvertising
{
	static private Logger log = new ErrorLogger( "AndroidAdvertisementBinding" );

	public AndroidAdvertisementBinding (string androidChartboostAppID, string androidChartboostAppSignature, IList<string> locations)
	{
		ChartBoostAndroid.init(androidChartboostAppID, androidChartboostAppSignature, true);
		ChartBoostAndroid.onStart();

		foreach(string location in locations) {
			ChartBoostAndroid.cacheInterstitial( location );
		}
	}

	public void showMoreGames() {
		ChartBoostAndroid.showMoreApps();
	}

	/// <summary>
	/// Shows an interstitial only if one is already cached. Either way it then asks for caching, so
	/// the next call for this location can show one.
	/// </summary>
	public void showAdvertisement(string location) {
		if ( ChartBoostAndroid.hasCachedInterstitial( location ) ) {
			ChartBoostAndroid.showInterstitial( location );
		}

		ChartBoostAndroid.cacheInterstitial( location );
	}
}
