// Google Mobile Ads stand-in: GoogleMobileAds.Api.AdSize, named by the game's ad client interfaces (nothing of it is read; no ad is shown).
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
	}
}
