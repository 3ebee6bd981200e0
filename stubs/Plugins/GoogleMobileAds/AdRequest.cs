// Google Mobile Ads stand-in: GoogleMobileAds.Api.AdRequest, named by the game's ad client interfaces (nothing of it is read; no ad is loaded).
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
	}
}
