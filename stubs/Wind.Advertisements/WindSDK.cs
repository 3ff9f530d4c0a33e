// Stand-in for the Sigmob WindSDK Unity plugin (Wind.Advertisements): a rewarded video loads
// after one second of game time; shown, it completes after five seconds and then closes, reporting
// through the IRewardVideoAdListener the caller set. Callbacks come from the frame loop.
namespace Wind.Advertisements
{
    public enum ConsentStatus
    {
        WindConsentAccepted,
    }

    public enum AgeRestrictedStatus
    {
        WindAgeRestrictedStatusYES,
    }

    public static class Advertisement
    {
        public static void SetUserGDPRConsentStatus(ConsentStatus status)
        {
        }

        public static void SetIsAgeRestrictedUser(AgeRestrictedStatus status)
        {
        }

        /// <summary>
        /// Empty here, so appId and appKey go unused, and loads succeed without init, unlike the
        /// real SDK.
        /// </summary>
        public static void init(string appId, string appKey, bool usePersonalizedAdvertising)
        {
        }
    }

    public class Request
    {
        public string PlacementId { get; set; }
        public string UserId { get; set; }
    }

    public class RewardInfo
    {
        public bool IsCompletedView { get; set; }
    }

    public class Error
    {
        public string Message { get; set; }

        public override string ToString()
        {
            return Message;
        }
    }

    public interface IRewardVideoAdListener
    {
        void OnAdClick(RewardVideoAd ad);
        void OnAdClose(RewardVideoAd ad, RewardInfo info);
        void OnAdShow(RewardVideoAd ad);
        void OnError(RewardVideoAd ad, Error error);
        void OnRewardVideoAdLoad(RewardVideoAd ad);
        void OnSkippedVideo(RewardVideoAd ad);
        void OnVideoComplete(RewardVideoAd ad);
        void OnVideoError(RewardVideoAd ad, Error error);
    }

    public class RewardVideoAd
    {
        private IRewardVideoAdListener _listener;
        private bool _ready;
        private bool _disposed;

        public string PlacementId { get; private set; }

        public RewardVideoAd(Request request)
        {
            PlacementId = request.PlacementId;
        }

        public void SetRewardAdListener(IRewardVideoAdListener listener)
        {
            _listener = listener;
        }

        public void LoadRewardVideoAd()
        {
            SdkLoop.After(1, () =>
            {
                if (_disposed)
                    return;
                _ready = true;
                _listener?.OnRewardVideoAdLoad(this);
            });
        }

        public bool Ready()
        {
            return _ready && !_disposed;
        }

        /// <summary>
        /// Every show here ends as a completed view; the click, skip and video-error callbacks are
        /// never raised.
        /// </summary>
        public void ShowRewardVideoAd()
        {
            if (!Ready())
            {
                _listener?.OnError(this, new Error { Message = "ad not ready" });
                return;
            }
            _ready = false;
            _listener?.OnAdShow(this);
            SdkLoop.After(5, () =>
            {
                if (_disposed)
                    return;
                _listener?.OnVideoComplete(this);
                _listener?.OnAdClose(this, new RewardInfo { IsCompletedView = true });
            });
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
