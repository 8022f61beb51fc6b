/// <summary>
/// An advertising platform: interstitials by location and the "more games" page.
/// </summary>
public interface IAdvertising
{
	void showAdvertisement(string location);
	void showMoreGames();
}
