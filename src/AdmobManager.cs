using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Shows a banner at the bottom of the screen on request and takes it down again.
/// </summary>
public class AdmobManager : MonoBehaviour
{
    public string BannerId = "BANNER_ID_PLACEHOLDER";
    private BannerView banner;

    public void RequestBanner()
    {
        banner = new BannerView(BannerId, AdSize.Banner, AdPosition.Bottom);
        banner.LoadAd(new AdRequest.Builder().Build());
    }

    public void RemoveBanner()
    {
        if (banner != null)
        {
            banner.Destroy();
            banner = null;
        }
    }
}
