/*
 * Shows a top AdMob banner unless a saved flag says ads were removed, and sizes a UI placeholder
 * and its layout space to match the banner's on-screen size. Start subscribes HideBanner to the
 * IAP controller's event, then either requests and shows the banner or collapses the ad space.
 * OnDestroy removes that subscription and tears the banner down. The load handlers toggle
 * DefaultBanner, a fallback shown when no ad loads, and run their work through
 * PlayGamesHelperObject.RunOnGameThread so Unity objects are touched on the game thread.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GoogleMobileAds.Api;
using GooglePlayGames.OurUtils;
using CodeStage.AntiCheat.ObscuredTypes;

public class AdmobController : MonoBehaviour {

    public UIManager UIManager;
    public GameObject DefaultBanner;
    public GameObject AdmobSpace;
    public RectTransform UIRect;
    public RectTransform BannerRect;

    private BannerView banner;
	private string AdUnitId = "ca-app-pub-0000000000000000/0000000000";
	public string LinkDefault = "market://details?id=com.example.tilegame";

    // Use this for initialization
    void Start ()
	{
		UIManager.IapController.OnHideBanner += HideBanner;

        // A stored 1 means HideBanner has run before; any other value shows ads.
        ObscuredBool hideAdmob = (ObscuredBool)(ObscuredPrefs.GetInt("tm_hide_admob") == 1);
		if(!hideAdmob)
		{
			RequestBanner ();
			// Show is safe to call here because RequestBanner has just assigned banner.
			banner.Show ();
		}
		else
		{
            UIManager.HideAdmobSpace();
        }
    }

	void OnDestroy()
	{
        UIManager.IapController.OnHideBanner -= HideBanner;
        // banner stays null when the hide flag was set at Start, so the teardown is skipped.
        if (banner != null)
        {
            banner.Hide();
            banner.Destroy();
        }
    }

	void RequestBanner()
	{
		//Check Resolution & dpi
		#region
		float x = UIRect.sizeDelta.x / Screen.width;
        float y = UIRect.sizeDelta.y / Screen.height;
        LayoutElement layout = AdmobSpace.GetComponent<LayoutElement>();
        Vector2 bannerSize = BannerRect.sizeDelta;

        // Unity reports a dpi of 0 when it cannot read it, so the size is then scaled by the
        // number of whole banner widths that fit the screen.
        if (Screen.dpi <= 0)
        {
            // For example, a 320-wide banner on a 1080-pixel screen gives floor(3.375) = 3.
            int ratio = (int)Mathf.Floor((float)Screen.width / AdSize.Banner.Width);
            bannerSize.y = y * AdSize.Banner.Height * ratio;
            bannerSize.x = x * AdSize.Banner.Width * ratio;
            // The layout reserves the same height the banner placeholder gets.
            layout.preferredHeight = AdSize.Banner.Height * y * ratio;
        }
        else
        {
            // The banner's dp size is turned into pixels against a 160 dpi baseline; for example,
            // a 50-dp height at 320 dpi is 100 px before it is multiplied by y.
            bannerSize.y = y * (AdSize.Banner.Height * Screen.dpi / 160f);
            bannerSize.x = x * (AdSize.Banner.Width * Screen.dpi / 160f);
            layout.preferredHeight = AdSize.Banner.Height * Screen.dpi / 160f * y;
        }
		BannerRect.sizeDelta = bannerSize;
		#endregion

        // The ad is anchored to the top of the screen, matching the reserved space.
        banner = new BannerView(AdUnitId, AdSize.Banner, AdPosition.Top);

		// Called when an ad request has successfully loaded.
		banner.OnAdLoaded += HandleAdLoaded;
		// Called when an ad request failed to load.
		banner.OnAdFailedToLoad += HandleAdFailedToLoad;
		// Called when an ad is clicked.
		banner.OnAdOpening += HandleAdOpened;
		// Called when the ad is closed.
		banner.OnAdClosed += HandleAdClosed;

		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
        // Load the banner with the request.
        banner.LoadAd(request);
	}

	public void HandleAdLoaded(object sender, System.EventArgs args)
	{
		PlayGamesHelperObject.RunOnGameThread(() => 
			{
				print ("HandleAdLoaded event received.");
				DefaultBanner.SetActive (false);
			});
	}

	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		PlayGamesHelperObject.RunOnGameThread(() => 
			{
				print("HandleFailedToReceiveAd event received with message: " + args.Message);
				DefaultBanner.SetActive (true);
			});
	}

	public void HandleAdOpened(object sender, System.EventArgs args)
	{
		PlayGamesHelperObject.RunOnGameThread(() => 
			{
				print("HandleAdOpened event received");
				DefaultBanner.SetActive (false);
			});
	}

	void HandleAdClosing(object sender, System.EventArgs args)
	{
		PlayGamesHelperObject.RunOnGameThread(() => 
			{
				print("HandleAdOpened event received");
			});
	}

	public void HandleAdClosed(object sender, System.EventArgs args)
	{
		PlayGamesHelperObject.RunOnGameThread(() => 
			{
				print("HandleAdClosed event received");
			});
        
	}

	public void HideBanner()
	{
        // The flag persists, so later Start calls skip requesting a banner.
        ObscuredPrefs.SetInt("tm_hide_admob",1);
        if(banner != null)
		    banner.Hide();
        UIManager.HideAdmobSpace();
	}

	public void ClickDefault()
	{
		Application.OpenURL (LinkDefault);
	}
}
