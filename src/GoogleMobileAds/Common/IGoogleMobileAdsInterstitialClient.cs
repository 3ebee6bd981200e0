/*
 * Interstitial ad client contract; IsLoaded is the only member that returns a value, a bool.
 */
namespace GoogleMobileAds.Common
{
	internal interface IGoogleMobileAdsInterstitialClient
	{
		void CreateInterstitialAd(string adUnitId);

		void LoadAd(GoogleMobileAds.Api.AdRequest request);

		bool IsLoaded();

		void ShowInterstitial();

		void DestroyInterstitial();
	}
}
