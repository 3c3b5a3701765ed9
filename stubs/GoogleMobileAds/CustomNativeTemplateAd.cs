// Stand-in for the Google Mobile Ads plugin's custom native ad (GoogleMobileAds.Api): an empty ad type.
namespace GoogleMobileAds.Api
{
    public class CustomNativeTemplateAd
    {
    }
}
