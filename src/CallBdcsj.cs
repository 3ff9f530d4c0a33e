/*
 * Puts the Pangle SDK (ByteDance.Union) behind CallAdvert. Init reads the ad unit ids and starts
 * the SDK. Each load builds an AdSlot and passes a nested listener. On success the listener writes
 * the ad into one of the outer fields, and a non-null field is all that "ready" means.
 * Interstitial calls go to the full-screen video ad, and reward calls go to the reward video ad.
 * The listeners end each show by calling DoCallback, disposing and clearing the field, and asking
 * the controller to start a new load through StartLoad. The integer type these listeners carry
 * means 1 for the banner and 2 for the express interstitial.
 */
using ByteDance.Union;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CallBdcsj : CallAdvert
{
    /// <summary>
    /// Ad unit ids, filled by Init from the keys adsid, banner, insert, screen and reward. A
    /// missing key gives null from the Hashtable, so the ToString call on it throws.
    /// </summary>
    private string _app_id = "";
    private string _banner_id = "";
    private string _insert_id = "";
    private string _screen_id = "";
    private string _reward_id = "";

    /// <summary>
    /// Created on first use by the AdNative property. Never touch it directly.
    /// </summary>
    private AdNative _ad_handler;
    /// <summary>
    /// Loaded ads. Each load listener sets its field when a load succeeds. The show listeners or
    /// the hide path clear it again, and CanInsert, CanReward and ShowBanner test only whether it
    /// is null.
    /// </summary>
    private ExpressAd _banner_ad;
    private ExpressAd _insert_ad;
    private FullScreenVideoAd _screen_ad;
    private RewardVideoAd _reward_ad;

    private AndroidJavaObject _activity;

    /// <summary>
    /// Looks up the current Android activity through JNI on the first call and caches it. The
    /// banner and interstitial show calls need it.
    /// </summary>
    public AndroidJavaObject GetActivity()
    {
        if (_activity == null)
        {
            AndroidJavaClass jcls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _activity = jcls.GetStatic<AndroidJavaObject>("currentActivity");
        }
        return _activity;
    }

    /// <summary>
    /// Creates the loader once. It asks for permissions on every access, which means before every
    /// load request.
    /// </summary>
    private AdNative AdNative
    {
        get
        {
            if (_ad_handler == null)
            {
                _ad_handler = SDK.CreateAdNative();
            }
            SDK.RequestPermissionIfNecessary();
            return _ad_handler;
        }
    }

    /// <summary>
    /// base.Init runs first, so _ctrl and _name are already set when any listener later reports
    /// back.
    /// </summary>
    public override void Init(IAdsControl ctrl, string name, Hashtable args)
    {
        base.Init(ctrl, name, args);
        _app_id = args["adsid"].ToString();
        _banner_id = args["banner"].ToString();
        _insert_id = args["insert"].ToString();
        _screen_id = args["screen"].ToString();
        _reward_id = args["reward"].ToString();

        // appID is set before InitializeSDK is called.
        Pangle.appID = _app_id;
        Pangle.InitializeSDK(InitCall);
    }

    /// <summary>
    /// Only logs the message. Nothing here records the outcome, and nothing waits for it.
    /// </summary>
    private void InitCall(bool success, string message)
    {
        Debug.LogError("InitCall Msg: " + message);
    }

    public override void HideBanner(string name = "Banner")
    {
        hideBannerAd();
    }

    public override void HideNative(string name = "Native")
    {
    }

    /// <summary>
    /// pos is not used, and showBannerAd ignores width and height too, because the size comes from
    /// the slot built in loadBannerAd. Returns true only when a banner loaded earlier was shown.
    /// </summary>
    public override bool ShowBanner(int width, int height, int pos, string name = "Banner")
    {
        if (isBannerReady())
        {
            showBannerAd(width, height);
            return true;
        }
        // No banner yet: request one, so a later call can show it.
        loadBannerAd();
        return false;
    }

    public override bool ShowNative(int width, int height, int pos, string name = "Native")
    {
        return false;
    }

    /// <summary>
    /// Tests the full-screen video ad, the same one ShowInsert shows. The express interstitial
    /// field plays no part here.
    /// </summary>
    public override bool CanInsert()
    {
        return isScreenReady();
    }

    public override bool CanReward()
    {
        return isRewardReady();
    }

    public override void LoadInsert()
    {
        loadScreenAd();
    }

    public override void LoadReward()
    {
        loadRewardAd();
    }

    /// <summary>
    /// The callback is stored before the show starts, so ScreenPlayListener.OnAdClose can report to
    /// it. When nothing is loaded, the method returns false and leaves the old callback in place.
    /// </summary>
    public override bool ShowInsert(AdCallback call)
    {
        if (isScreenReady())
        {
            _call = call;
            showScreenAd();
            return true;
        }
        return false;
    }

    public override bool ShowReward(AdCallback call)
    {
        if (isRewardReady())
        {
            _call = call;
            showRewardAd();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Loads finish asynchronously. These checks are false from the moment a load starts until its
    /// listener stores the ad.
    /// </summary>
    private bool isBannerReady()
    {
        return _banner_ad != null;
    }

    private bool isInsertReady()
    {
        return _insert_ad != null;
    }

    private bool isScreenReady()
    {
        return _screen_ad != null;
    }

    private bool isRewardReady()
    {
        return _reward_ad != null;
    }

    /// <summary>
    /// Requests a banner sized to the screen width by 50. Listener type 1 sends the result to
    /// _banner_ad.
    /// </summary>
    private void loadBannerAd()
    {
        AdSlot slot = new AdSlot.Builder()
            .SetCodeId(_banner_id)
            .SetExpressViewAcceptedSize(Screen.width, 50)
            .SetSupportDeepLink(true)
            .SetImageAcceptedSize(1080, 1920)
            .SetAdCount(1)
            .SetOrientation(AdOrientation.Horizontal)
            .Build();
        AdNative.LoadExpressBannerAd(slot, new AdLoadListener(this, 1));
    }

    /// <summary>
    /// Disposes any previous express interstitial before requesting a new one. Listener type 2
    /// stores the result in _insert_ad or reloads after an error.
    /// </summary>
    private void loadInsertAd()
    {
        if (_insert_ad != null)
        {
            _insert_ad.Dispose();
            _insert_ad = null;
        }
        AdSlot slot = new AdSlot.Builder()
            .SetCodeId(_insert_id)
            .SetExpressViewAcceptedSize(350, 0)
            .SetSupportDeepLink(true)
            .SetAdCount(1)
            .SetImageAcceptedSize(1080, 1920)
            .Build();
        AdNative.LoadExpressInterstitialAd(slot, new AdLoadListener(this, 2));
    }

    /// <summary>
    /// Disposes the previous full-screen ad first, so CanInsert stays false until
    /// ScreenLoadListener stores the new one.
    /// </summary>
    private void loadScreenAd()
    {
        if (_screen_ad != null)
        {
            _screen_ad.Dispose();
            _screen_ad = null;
        }
        AdSlot slot = new AdSlot.Builder()
            .SetCodeId(_screen_id)
            .SetSupportDeepLink(true)
            .SetImageAcceptedSize(1080, 1920)
            .SetOrientation(AdOrientation.Horizontal)
            .Build();
        AdNative.LoadFullScreenVideoAd(slot, new ScreenLoadListener(this));
    }

    /// <summary>
    /// Same dispose-then-request order as the screen ad. The slot also carries the device's unique
    /// identifier as the user id and a fixed media-extra string.
    /// </summary>
    private void loadRewardAd()
    {
        if (_reward_ad != null)
        {
            _reward_ad.Dispose();
            _reward_ad = null;
        }
        AdSlot slot = new AdSlot.Builder()
            .SetCodeId(_reward_id)
            .SetSupportDeepLink(true)
            .SetImageAcceptedSize(1080, 1920)
            .SetUserID(SystemInfo.deviceUniqueIdentifier)
            .SetMediaExtra("media_extra")
            .SetOrientation(AdOrientation.Horizontal)
            .Build();
        AdNative.LoadRewardVideoAd(slot, new RewardLoadListener(this));
    }

    /// <summary>
    /// Sets the slide interval to 30 * 1000 = 30000. The dislike listener with type 1 lets a user's
    /// dislike choice remove the banner.
    /// </summary>
    private void showBannerAd(int width, int height)
    {
        _banner_ad.SetSlideIntervalTime(30 * 1000);
        AdPlayListener playListener = new AdPlayListener(this, 1);
        AdDislikeListener dislikeInteractionListener = new AdDislikeListener(this, 1);
        _banner_ad.SetDownloadListener(new AppDownloadListener(this));
        NativeAdManager.Instance().ShowExpressBannerAd(GetActivity(), _banner_ad.handle, playListener, dislikeInteractionListener);
    }

    /// <summary>
    /// With type 2, the play listener reports the result and asks for a reload once the
    /// interstitial shows or fails to render.
    /// </summary>
    private void showInsertAd()
    {
        AdPlayListener playListener = new AdPlayListener(this, 2);
        _insert_ad.SetDownloadListener(new AppDownloadListener(this));
        NativeAdManager.Instance().ShowExpressInterstitialAd(GetActivity(), _insert_ad.handle, playListener);
    }

    /// <summary>
    /// The outcome arrives through the ScreenPlayListener that ScreenLoadListener attached when the
    /// ad loaded.
    /// </summary>
    private void showScreenAd()
    {
        _screen_ad.ShowFullScreenVideoAd();
    }

    private void showRewardAd()
    {
        _reward_ad.ShowRewardVideoAd();
    }

    /// <summary>
    /// Destroys the native view through its handle and clears the field. The next ShowBanner then
    /// finds no banner and requests a new one.
    /// </summary>
    private void hideBannerAd()
    {
        if (_banner_ad != null)
        {
            NativeAdManager.Instance().DestoryExpressAd(_banner_ad.handle);
            _banner_ad = null;
        }
    }

    /// <summary>
    /// Receives express-ad loads. Type 1 fills the banner field and type 2 fills the interstitial
    /// field; any other value is only logged.
    /// </summary>
    class AdLoadListener : IExpressAdListener
    {
        private CallBdcsj handler;
        private int type;

        public AdLoadListener(CallBdcsj handler, int type) => (this.handler, this.type) = (handler, type);

        public void OnError(int code, string message)
        {
            Debug.LogError("AdLoadListener OnError: type " + type + " err " + message);
            // Only the interstitial retries through the controller. A banner load error is only
            // logged; the next ShowBanner requests a new banner.
            if (type == 2)
            {
                handler._insert_ad = null;
                handler._ctrl.StartLoad(AdvertType.Insert, handler._name);
            }
        }

        public void OnExpressAdLoad(List<ExpressAd> ads)
        {
            Debug.LogError("AdLoadListener OnExpressAdLoad");
            // Only the first ad in the list is used. An empty list leaves the field unchanged.
            IEnumerator<ExpressAd> iter = ads.GetEnumerator();
            if (iter.MoveNext())
            {
                switch (type)
                {
                    case 1:
                        handler._banner_ad = iter.Current;
                        break;
                    case 2:
                        handler._insert_ad = iter.Current;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Receives full-screen video loads. A plain load stores the ad and attaches the play and
    /// download listeners.
    /// </summary>
    class ScreenLoadListener : IFullScreenVideoAdListener
    {
        private CallBdcsj handler;

        public ScreenLoadListener(CallBdcsj handler) => this.handler = handler;

        /// <summary>
        /// Clears the field and asks the controller for a new interstitial load. Failures therefore
        /// go back through the controller rather than retrying here.
        /// </summary>
        public void OnError(int code, string message)
        {
            Debug.LogError("ScreenLoadListener OnError: " + message);
            handler._screen_ad = null;
            handler._ctrl.StartLoad(AdvertType.Insert, handler._name);
        }

        public void OnFullScreenVideoAdLoad(FullScreenVideoAd ad)
        {
            Debug.Log("ScreenLoadListener OnFullScreenVideoAdLoad");
            ad.SetFullScreenVideoAdInteractionListener(new ScreenPlayListener(handler));
            ad.SetDownloadListener(new AppDownloadListener(handler));
            handler._screen_ad = ad;
        }

        public void OnExpressFullScreenVideoAdLoad(ExpressFullScreenVideoAd ad)
        {
            Debug.Log("ScreenLoadListener OnExpressFullScreenVideoAdLoad");
            ad.SetFullScreenVideoAdInteractionListener(new ScreenPlayListener(handler));
            ad.SetDownloadListener(new AppDownloadListener(handler));

        }

        public void OnFullScreenVideoCached()
        {
            Debug.Log("ScreenLoadListener OnFullScreenVideoCached");
        }
    }

    /// <summary>
    /// Receives reward video loads, following the same store-or-reload pattern as
    /// ScreenLoadListener.
    /// </summary>
    class RewardLoadListener : IRewardVideoAdListener
    {
        private CallBdcsj handler;

        public RewardLoadListener(CallBdcsj handler) => this.handler = handler;

        /// <summary>
        /// Clears the field and asks the controller for a new reward load.
        /// </summary>
        public void OnError(int code, string message)
        {
            Debug.LogError("RewardLoadListener OnError: " + message);
            handler._reward_ad = null;
            handler._ctrl.StartLoad(AdvertType.Reward, handler._name);
        }

        /// <summary>
        /// The interaction listener is attached before the ad becomes visible to CanReward. It must
        /// be in place before the ad can be shown.
        /// </summary>
        public void OnRewardVideoAdLoad(RewardVideoAd ad)
        {
            Debug.Log("RewardLoadListener OnRewardVideoAdLoad");
            ad.SetRewardAdInteractionListener(new RewardPlayListener(handler));
            ad.SetDownloadListener(new AppDownloadListener(handler));
            handler._reward_ad = ad;
        }

        public void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad)
        {
            Debug.Log("RewardLoadListener OnExpressRewardVideoAdLoad");
            ad.SetRewardAdInteractionListener(new RewardPlayListener(handler));
            ad.SetDownloadListener(new AppDownloadListener(handler));
        }

        public void OnRewardVideoCached()
        {
            Debug.Log("RewardLoadListener OnRewardVideoCached");
        }
    }

    /// <summary>
    /// Watches express ads while they show. For type 2 the show is treated as finished when the ad
    /// appears, fails to render, or closes.
    /// </summary>
    class AdPlayListener : IExpressAdInteractionListener
    {
        private CallBdcsj handler;
        private int type;

        public AdPlayListener(CallBdcsj handler, int type) => (this.handler, this.type) = (handler, type);

        public void OnAdClicked(ExpressAd ad)
        {
            Debug.LogError("AdPlayListener OnAdClicked,type:" + type);
        }

        /// <summary>
        /// For the interstitial, appearing on screen counts as done. The caller gets Insert, the ad
        /// is disposed and cleared, and a reload is requested.
        /// </summary>
        public void OnAdShow(ExpressAd ad)
        {
            Debug.LogError("AdPlayListener OnAdShow,type:" + type);
            switch (type)
            {
                case 1:
                    // Banner
                    break;
                case 2:
                    // Insert
                    handler.DoCallback(AdvertType.Insert);
                    handler._insert_ad.Dispose();
                    handler._insert_ad = null;
                    handler._ctrl.StartLoad(AdvertType.Insert, handler._name);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A render failure of the interstitial reports None to the caller, then drops the ad and
        /// asks for a reload.
        /// </summary>
        public void OnAdViewRenderError(ExpressAd ad, int code, string message)
        {
            Debug.LogError("AdPlayListener OnAdViewRenderError,type:" + type);
            switch (type)
            {
                case 1:
                    // Banner
                    break;
                case 2:
                    // Insert
                    handler.DoCallback(AdvertType.None);
                    handler._insert_ad.Dispose();
                    handler._insert_ad = null;
                    handler._ctrl.StartLoad(AdvertType.Insert, handler._name);
                    break;
                default:
                    break;
            }
        }

        public void OnAdViewRenderSucc(ExpressAd ad, float width, float height)
        {
            Debug.LogError("AdPlayListener OnAdViewRenderSucc,type:" + type);
        }

        public void OnAdClose(ExpressAd ad)
        {
            Debug.LogError("AdPlayListener OnAdClose,type:" + type);
            switch (type)
            {
                case 1:
                    // Banner
                    break;
                case 2:
                    // Insert
                    handler.DoCallback(AdvertType.Insert);
                    handler._insert_ad.Dispose();
                    handler._insert_ad = null;
                    handler._ctrl.StartLoad(AdvertType.Insert, handler._name);
                    break;
                default:
                    break;
            }
        }

        public void onAdRemoved(ExpressAd ad)
        {
        }
    }

    /// <summary>
    /// Only OnAdClose acts; the other events just log.
    /// </summary>
    class ScreenPlayListener : IFullScreenVideoAdInteractionListener
    {
        private CallBdcsj handler;

        public ScreenPlayListener(CallBdcsj handler) => this.handler = handler;

        public void OnAdShow()
        {
            Debug.Log("ScreenPlayListener OnAdShow");
        }

        public void OnAdVideoBarClick()
        {
            Debug.Log("ScreenPlayListener OnAdVideoBarClick");
        }

        /// <summary>
        /// The caller gets Insert whether the video finished or was skipped. The ad is then
        /// disposed and cleared before StartLoad, so CanInsert stays false until the new ad loads.
        /// </summary>
        public void OnAdClose()
        {
            Debug.Log("ScreenPlayListener OnAdClose");
            handler.DoCallback(AdvertType.Insert);
            handler._screen_ad.Dispose();
            handler._screen_ad = null;
            handler._ctrl.StartLoad(AdvertType.Insert, handler._name);
        }

        public void OnVideoComplete()
        {
            Debug.Log("ScreenPlayListener OnVideoComplete");
        }

        public void OnVideoError()
        {
            Debug.Log("ScreenPlayListener OnVideoError");
        }

        public void OnSkippedVideo()
        {
            Debug.Log("ScreenPlayListener OnSkippedVideo");
        }
    }

    /// <summary>
    /// Drives the end of a rewarded show. OnRewardVerify may report Reward first, and OnAdClose
    /// then finishes the show.
    /// </summary>
    class RewardPlayListener : IRewardAdInteractionListener
    {
        private CallBdcsj handler;

        public RewardPlayListener(CallBdcsj handler) => this.handler = handler;

        public void OnAdShow()
        {
            Debug.Log("RewardPlayListener OnAdShow");
        }

        public void OnAdVideoBarClick()
        {
            Debug.Log("RewardPlayListener OnAdVideoBarClick");
        }

        /// <summary>
        /// Example: verify true calls DoCallback(Reward), which clears _call, so this
        /// DoCallback(None) finds null and does nothing. Without a verify, the caller gets None
        /// here. In both cases the ad is then disposed and a reload is requested.
        /// </summary>
        public void OnAdClose()
        {
            Debug.Log("RewardPlayListener OnAdClose");
            handler.DoCallback(AdvertType.None);
            handler._reward_ad.Dispose();
            handler._reward_ad = null;
            handler._ctrl.StartLoad(AdvertType.Reward, handler._name);
        }

        public void OnVideoComplete()
        {
            Debug.Log("RewardPlayListener OnVideoComplete");
        }

        public void OnVideoError()
        {
            Debug.Log("RewardPlayListener OnVideoError");
        }

        /// <summary>
        /// A verified reward is reported before the close; an unverified one is not, so the close
        /// reports None. The amount and name arguments are not used.
        /// </summary>
        public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
        {
            Debug.Log("RewardPlayListener OnRewardVerify");
            if (rewardVerify)
                handler.DoCallback(AdvertType.Reward);
        }

        public void OnVideoSkip()
        {
            Debug.Log("RewardPlayListener OnVideoSkip");
        }
    }

    /// <summary>
    /// With type 1, picking a dislike reason hides the banner. The three-argument OnSelected
    /// overload does nothing.
    /// </summary>
    class AdDislikeListener : IDislikeInteractionListener
    {
        private CallBdcsj handler;
        private int type;

        public AdDislikeListener(CallBdcsj handler, int type) => (this.handler, this.type) = (handler, type);

        public void OnCancel()
        {
            Debug.LogError("AdDislikeListener OnCancel");
        }

        public void OnSelected(int index, string value)
        {
            Debug.LogError("AdDislikeListener OnSelected:" + value);
            if (type == 1)
            {
                // Banner
                handler.hideBannerAd();
            }
        }

        public void OnRefuse()
        {
            Debug.LogError("AdDislikeListener OnRefuse");
        }

        public void OnSelected(int index, string value, bool enforce)
        {

        }

        public void OnShow()
        {

        }
    }

    /// <summary>
    /// Only logs download progress. It does not change any ad state.
    /// </summary>
    class AppDownloadListener : IAppDownloadListener
    {
        private CallBdcsj handler;

        public AppDownloadListener(CallBdcsj handler) => this.handler = handler;

        public void OnIdle()
        {
            Debug.LogError("AppDownloadListener OnIdle");
        }

        public void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.LogError("AppDownloadListener OnDownloadActive");
        }

        public void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.LogError("AppDownloadListener OnDownloadPaused");
        }

        public void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.LogError("AppDownloadListener OnDownloadFailed");
        }

        public void OnDownloadFinished(long totalBytes, string fileName, string appName)
        {
            Debug.LogError("AppDownloadListener OnDownloadFinished");
        }

        public void OnInstalled(string fileName, string appName)
        {
            Debug.LogError("AppDownloadListener OnInstalled");
        }
    }
}
