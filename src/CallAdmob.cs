using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Google Mobile Ads implementation. Each interstitial or rewarded ad object is used for one show.
/// After close, load failure or show failure it is dropped and the controller is asked to load the next.
/// </summary>
public class CallAdmob : CallAdvert
{
    private string _app_id = "";
    private string _banner_id = "";
    private string _insert_id = "";
    private string _reward_id = "";

    private BannerView _banner_ad;
    private InterstitialAd _insert_ad;
    private RewardedAd _reward_ad;

    /// <summary>
    /// args must hold adsid, banner, insert and reward. A missing key gives null from the
    /// Hashtable, and ToString then throws. No ad is requested here; loading starts when LoadInsert
    /// or LoadReward is called.
    /// </summary>
    public override void Init(IAdsControl ctrl, string name, Hashtable args)
    {
        base.Init(ctrl, name, args);
        _app_id = args["adsid"].ToString();
        _banner_id = args["banner"].ToString();
        _insert_id = args["insert"].ToString();
        _reward_id = args["reward"].ToString();

        // Initialization completion is neither awaited nor checked before the first load.
        MobileAds.Initialize(initStatus =>
        {
        });

        _banner_ad = null;
        _insert_ad = null;
        _reward_ad = null;
    }

    private void RequestBanner()
    {
        _banner_ad = new BannerView(_banner_id, AdSize.Banner, AdPosition.Bottom);

        // Called when an ad request has successfully loaded.
        _banner_ad.OnAdLoaded += this.OnBannerLoaded;
        // Called when an ad request failed to load.
        _banner_ad.OnAdFailedToLoad += this.OnBannerFailedToLoad;
        // Called when an ad is clicked.
        _banner_ad.OnAdOpening += this.OnBannerOpened;
        // Called when the user returned from the app after an ad click.
        _banner_ad.OnAdClosed += this.OnBannerClosed;
        // Called when the ad click caused the user to leave the application.
        _banner_ad.OnAdLeavingApplication += this.OnBannerLeavingApplication;

        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        _banner_ad.LoadAd(request);
    }

    public void OnBannerLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("OnBannerLoaded");
    }

    public void OnBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("OnBannerFailedToLoad " + args.Message);
    }

    public void OnBannerOpened(object sender, System.EventArgs args)
    {
        Debug.Log("OnBannerOpened");
    }

    public void OnBannerClosed(object sender, System.EventArgs args)
    {
        Debug.Log("OnBannerClosed");
    }

    public void OnBannerLeavingApplication(object sender, System.EventArgs args)
    {
        Debug.Log("OnBannerLeavingApplication");
    }

    private void RequestInsert()
    {
        _insert_ad = new InterstitialAd(_insert_id);

        // Called when an ad request has successfully loaded.
        _insert_ad.OnAdLoaded += this.OnInsertLoaded;
        // Called when an ad request failed to load.
        _insert_ad.OnAdFailedToLoad += this.OnInsertFailedToLoad;
        // Called when an ad is shown.
        _insert_ad.OnAdOpening += this.OnInsertOpened;
        // Called when the ad is closed.
        _insert_ad.OnAdClosed += this.OnInsertClosed;
        // Called when the ad click caused the user to leave the application.
        _insert_ad.OnAdLeavingApplication += this.OnInsertLeavingApplication;

        AdRequest request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        _insert_ad.LoadAd(request);
    }

    public void OnInsertLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("OnInsertLoaded");
    }

    public void OnInsertFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("OnInsertFailedToLoad " + args.Message);
        // The failed ad is destroyed and cleared before StartLoad, so CanInsert returns false
        // until a fresh ad has loaded.
        _insert_ad.Destroy();
        _insert_ad = null;
        _ctrl.StartLoad(AdvertType.Insert, _name);
    }

    public void OnInsertOpened(object sender, System.EventArgs args)
    {
        Debug.Log("OnInsertOpened");
    }

    public void OnInsertClosed(object sender, System.EventArgs args)
    {
        Debug.Log("OnInsertClosed");
        // The game is notified before the ad is cleared and a reload is requested, so the close is
        // reported ahead of anything StartLoad starts.
        DoCallback(AdvertType.Insert);
        _insert_ad.Destroy();
        _insert_ad = null;
        _ctrl.StartLoad(AdvertType.Insert, _name);
    }

    public void OnInsertLeavingApplication(object sender, System.EventArgs args)
    {
        Debug.Log("OnInsertLeavingApplication");
    }

    private void RequestReward()
    {
        _reward_ad = new RewardedAd(_reward_id);

        // Called when an ad request has successfully loaded.
        _reward_ad.OnAdLoaded += this.OnRewardLoaded;
        // Called when an ad request failed to load.
        _reward_ad.OnAdFailedToLoad += this.OnRewardFailedToLoad;
        // Called when an ad is shown.
        _reward_ad.OnAdOpening += this.OnRewardOpening;
        // Called when an ad failed to show.
        _reward_ad.OnAdFailedToShow += this.OnRewardFailedToShow;
        // Called when the user should be rewarded for clicking and watching an ad.
        _reward_ad.OnUserEarnedReward += this.OnRewardUserEarned;
        // Called when the ad is closed.
        _reward_ad.OnAdClosed += this.OnRewardClosed;

        AdRequest request = new AdRequest.Builder().Build();

        // Load the rewarded ad with the request.
        _reward_ad.LoadAd(request);
    }

    public void OnRewardLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("OnRewardLoaded");
    }

    public void OnRewardFailedToLoad(object sender, AdErrorEventArgs args)
    {
        Debug.Log("OnRewardFailedToLoad " + args.Message);
        _reward_ad = null;
        _ctrl.StartLoad(AdvertType.Reward, _name);
    }

    public void OnRewardOpening(object sender, System.EventArgs args)
    {
        Debug.Log("OnRewardOpening");
    }

    public void OnRewardFailedToShow(object sender, AdErrorEventArgs args)
    {
        Debug.Log("OnRewardFailedToShow " + args.Message);
        DoCallback(AdvertType.None);
        _reward_ad = null;
        _ctrl.StartLoad(AdvertType.Reward, _name);
    }

    public void OnRewardClosed(object sender, System.EventArgs args)
    {
        Debug.Log("OnRewardClosed");
        // If OnRewardUserEarned already ran, DoCallback cleared _call and this reports nothing.
        // Only a close without a reward reaches the game, as None.
        DoCallback(AdvertType.None);
        _reward_ad = null;
        _ctrl.StartLoad(AdvertType.Reward, _name);
    }

    public void OnRewardUserEarned(object sender, Reward args)
    {
        Debug.Log("OnRewardUserEarned");
        // Arrives before the close and clears _call, so the game gets Reward or None for one show,
        // never both.
        DoCallback(AdvertType.Reward);
    }

    public override void HideBanner(string name = "Banner")
    {
        if (_banner_ad != null)
        {
            _banner_ad.Destroy();
        }
    }

    public override void HideNative(string name = "Native")
    {
    }

    /// <summary>
    /// Destroys any previous banner view, then builds and requests a new one on every call. True
    /// means the request was issued, not that the banner loaded. Size and position are fixed,
    /// whatever width, height and pos say.
    /// </summary>
    public override bool ShowBanner(int width, int height, int pos, string name = "Banner")
    {
        if (_banner_ad != null)
        {
            _banner_ad.Destroy();
        }
        RequestBanner();
        return true;
    }

    public override bool ShowNative(int width, int height, int pos, string name = "Native")
    {
        return true;
    }

    public override bool CanInsert()
    {
        return _insert_ad != null && _insert_ad.IsLoaded();
    }

    public override bool CanReward()
    {
        return _reward_ad != null && _reward_ad.IsLoaded();
    }

    /// <summary>
    /// The previous interstitial is destroyed before it is replaced, so its native ad is released.
    /// </summary>
    public override void LoadInsert()
    {
        if (_insert_ad != null)
        {
            _insert_ad.Destroy();
        }
        RequestInsert();
    }

    public override void LoadReward()
    {
        RequestReward();
    }

    /// <summary>
    /// _call is only replaced once the show starts. On false, any earlier callback stays in place.
    /// </summary>
    public override bool ShowInsert(AdCallback call)
    {
        if (_insert_ad != null && _insert_ad.IsLoaded())
        {
            _call = call;
            _insert_ad.Show();
            return true;
        }
        return false;
    }

    public override bool ShowReward(AdCallback call)
    {
        if (_reward_ad != null && _reward_ad.IsLoaded())
        {
            _call = call;
            _reward_ad.Show();
            return true;
        }
        return false;
    }
}
