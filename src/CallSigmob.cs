/*
 * Adapts the Wind.Advertisements SDK to the CallAdvert contract, but only rewarded video works;
 * banner, native and interstitial calls report failure or do nothing. Init reads ids from the args
 * table, sets consent and age flags, then starts the SDK. LoadReward builds a fresh RewardVideoAd,
 * and its nested listener reports results through DoCallback. On close or error the listener
 * disposes the ad and asks the controller to start the next reward load. The outer class and the
 * listener share the _reward_ad field.
 */
using System.Collections;

using Wind.Advertisements;

public class CallSigmob : CallAdvert
{
    public override void Init(IAdsControl ctrl, string name, Hashtable args)
    {
        base.Init(ctrl, name, args);
        // A Hashtable returns null for a missing key, so ToString would throw here; all five keys
        // must be present.
        _app_id = args["adsid"].ToString();
        _app_key = args["adskey"].ToString();
        _banner_id = args["banner"].ToString();
        _insert_id = args["insert"].ToString();
        _reward_id = args["reward"].ToString();

        // Consent and age flags are set before Advertisement.init is called.
        Advertisement.SetUserGDPRConsentStatus(ConsentStatus.WindConsentAccepted);
        Advertisement.SetIsAgeRestrictedUser(AgeRestrictedStatus.WindAgeRestrictedStatusYES);
        Advertisement.init(_app_id, _app_key, false);

        // Starts with no reward ad, so CanReward stays false until LoadReward has run and the SDK
        // reports the ad ready.
        _reward_ad = null;
    }
    public override void HideBanner(string name = "Banner") { }
    public override void HideNative(string name = "Native") { }
    public override bool ShowBanner(int width, int height, int pos, string name = "Banner")
    {
        return false;
    }
    public override bool ShowNative(int width, int height, int pos, string name = "Native")
    {
        return false;
    }
    public override bool CanInsert()
    {
        return false;
    }
    public override bool CanReward()
    {
        return _reward_ad != null && _reward_ad.Ready();
    }
    public override void LoadInsert()
    {
        // Makes no SDK request; it only tells the controller an insert load has started, while
        // CanInsert and ShowInsert still return false.
        loadInsert();
    }
    public override void LoadReward()
    {
        // A reload replaces any existing ad, disposing it before the reference is overwritten.
        if (_reward_ad != null)
        {
            _reward_ad.Dispose();
            _reward_ad = null;
        }
        loadReward();
    }
    public override bool ShowInsert(AdCallback call)
    {
        return false;
    }
    public override bool ShowReward(AdCallback call)
    {
        if (_reward_ad != null && _reward_ad.Ready())
        {
            // The callback is stored before playback starts, so it is already set when the
            // listener events fire.
            _call = call;
            _reward_ad.ShowRewardVideoAd();
            return true;
        }
        return false;
    }

    private void loadInsert()
    {
        _ctrl.StartLoad(AdvertType.Insert, _name);
    }
    private void loadReward()
    {
        Request request = new Request();
        request.PlacementId = _reward_id;
        // The device's unique identifier is sent as the user id with each reward request.
        request.UserId = UnityEngine.SystemInfo.deviceUniqueIdentifier;
        _reward_ad = new RewardVideoAd(request);
        _reward_ad.SetRewardAdListener(new RewardVideoAdListener(this));
        _reward_ad.LoadRewardVideoAd();
    }
    private string _app_id = "";
    private string _app_key = "";
    private string _banner_id = "";
    private string _insert_id = "";
    private string _reward_id = "";

    private RewardVideoAd _reward_ad;

    private sealed class RewardVideoAdListener : IRewardVideoAdListener
    {
        public RewardVideoAdListener(CallSigmob handler)
        {
            _handler = handler;
        }
        public void OnAdClick(RewardVideoAd ad)
        {
            UnityEngine.Debug.Log("RewardVideoAdListener -- OnAdClick  ---- " + ad.PlacementId);
        }
        public void OnAdClose(RewardVideoAd ad, RewardInfo info)
        {
            UnityEngine.Debug.Log("RewardVideoAdListener -- OnAdClose  ---- " + ad.PlacementId + " IsCompletedView ----- " + info.IsCompletedView.ToString());
            // Closing always reports None. When the video finished, OnVideoComplete has already
            // reported Reward, so the caller sees Reward and then None.
            _handler.DoCallback(AdvertType.None);

            _handler._reward_ad.Dispose();

            _handler._reward_ad = null;
            
            _handler._ctrl.StartLoad(AdvertType.Reward, _handler._name);
        }
        public void OnAdShow(RewardVideoAd ad)
        {
            UnityEngine.Debug.Log("RewardVideoAdListener -- OnAdShow  ---- " + ad.PlacementId);
        }
        public void OnError(RewardVideoAd ad, Error error)
        {
            UnityEngine.Debug.Log("RewardVideoAdListener -- OnError  ---- " + ad.PlacementId + ", error -- " + error.ToString());
            
            // On a load or show error the ad is released the same way as on close, and a new
            // reward load is requested.
            _handler._reward_ad.Dispose();

            _handler._reward_ad = null;

            _handler._ctrl.StartLoad(AdvertType.Reward, _handler._name);
        }
        public void OnRewardVideoAdLoad(RewardVideoAd ad)
        {
            UnityEngine.Debug.Log("RewardVideoAdListener -- OnRewardVideoAdLoad  ---- " + ad.PlacementId);
        }
        public void OnSkippedVideo(RewardVideoAd ad)
        {
            UnityEngine.Debug.Log("RewardVideoAdListener -- OnSkippedVideo  ---- " + ad.PlacementId);
        }
        public void OnVideoComplete(RewardVideoAd ad)
        {
            UnityEngine.Debug.Log("RewardVideoAdListener -- OnVideoComplete  ---- " + ad.PlacementId);
            // The reward is granted when playback completes, not when the ad closes.
            _handler.DoCallback(AdvertType.Reward);
        }
        public void OnVideoError(RewardVideoAd ad, Error error)
        {
            // Only logs; unlike OnError, the ad is neither disposed nor reloaded here.
            UnityEngine.Debug.Log("RewardVideoAdListener -- OnVideoError  ---- " + ad.PlacementId + ", error -- " + error.ToString());
        }
        private CallSigmob _handler;
    }
}
