/*
 * Satisfies IAdvertising for iOS Chartboost. The constructor ignores its arguments, and both ad
 * calls return without acting.
 */
using System.Collections.Generic;
using Talvovik.Log;

public class IOSChartboostPlatform : IAdvertising
{
	static private Logger log = new ErrorLogger( "IOSChartboostPlatform" );
	public IOSChartboostPlatform (string appId, string appSig, IList<string> locations)
	{
	}

	public void showMoreGames() {
	}

	public void showAdvertisement(string location) {
	}
}
