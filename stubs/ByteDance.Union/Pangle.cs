// Stand-in for the Pangle (CSJ) Unity SDK 3.x (ByteDance.Union), beside the SDK's own
// PangleBase.cs: initialisation reports success on the next frame; every ad loads after one second
// of game time and reports to the load listener; a shown video completes after five seconds
// (reward verified for a rewarded video) and closes; express ads report being shown.
using System.Collections.Generic;
using UnityEngine;

namespace ByteDance.Union
{
    public class Pangle : PangleBase
    {
        public static string appID;

        /// <summary>
        /// Always reports success without initialising anything; the real SDK initialises native
        /// code and can report failure.
        /// </summary>
        public static new void InitializeSDK(PangleInitializeCallBack callback)
        {
            SdkLoop.After(0, () => callback(true, "init success"));
        }
    }

    public static class SDK
    {
        public static AdNative CreateAdNative()
        {
            return new AdNative();
        }

        /// <summary>
        /// Empty here; the real call can ask the user for device permissions.
        /// </summary>
        public static void RequestPermissionIfNecessary()
        {
        }
    }

    public enum AdOrientation
    {
        Horizontal,
    }

    public class AdSlot
    {
        public class Builder
        {
            /// <summary>
            /// Every Builder setter ignores its argument and Build returns an empty slot, while the
            /// SDK's slot carries these settings into the ad request.
            /// </summary>
            public Builder SetCodeId(string codeId) { return this; }
            public Builder SetExpressViewAcceptedSize(float width, float height) { return this; }
            public Builder SetSupportDeepLink(bool support) { return this; }
            public Builder SetImageAcceptedSize(int width, int height) { return this; }
            public Builder SetAdCount(int count) { return this; }
            public Builder SetOrientation(AdOrientation orientation) { return this; }
            public Builder SetUserID(string id) { return this; }
            public Builder SetMediaExtra(string extra) { return this; }
            public AdSlot Build() { return new AdSlot(); }
        }
    }

    public interface IAppDownloadListener
    {
        void OnIdle();
        void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadFinished(long totalBytes, string fileName, string appName);
        void OnInstalled(string fileName, string appName);
    }

    public interface IDislikeInteractionListener
    {
        void OnCancel();
        void OnRefuse();
        void OnSelected(int index, string value);
        void OnSelected(int index, string value, bool enforce);
        void OnShow();
    }

    public interface IExpressAdListener
    {
        void OnError(int code, string message);
        void OnExpressAdLoad(List<ExpressAd> ads);
    }

    public interface IExpressAdInteractionListener
    {
        void OnAdClicked(ExpressAd ad);
        void OnAdShow(ExpressAd ad);
        void OnAdViewRenderError(ExpressAd ad, int code, string message);
        void OnAdViewRenderSucc(ExpressAd ad, float width, float height);
        void OnAdClose(ExpressAd ad);
        void onAdRemoved(ExpressAd ad);
    }

    public interface IFullScreenVideoAdListener
    {
        void OnError(int code, string message);
        void OnFullScreenVideoAdLoad(FullScreenVideoAd ad);
        void OnExpressFullScreenVideoAdLoad(ExpressFullScreenVideoAd ad);
        void OnFullScreenVideoCached();
    }

    public interface IFullScreenVideoAdInteractionListener
    {
        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnVideoError();
        void OnSkippedVideo();
    }

    public interface IRewardVideoAdListener
    {
        void OnError(int code, string message);
        void OnRewardVideoAdLoad(RewardVideoAd ad);
        void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad);
        void OnRewardVideoCached();
    }

    public interface IRewardAdInteractionListener
    {
        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnVideoError();
        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
        void OnVideoSkip();
    }

    public class AdNative
    {
        /// <summary>
        /// Each load here succeeds with one fresh ad and never calls OnError, unlike the SDK, which
        /// loads over the network and can fail.
        /// </summary>
        public void LoadExpressBannerAd(AdSlot adSlot, IExpressAdListener listener)
        {
            SdkLoop.After(1, () => listener.OnExpressAdLoad(new List<ExpressAd> { new ExpressAd() }));
        }

        public void LoadExpressInterstitialAd(AdSlot adSlot, IExpressAdListener listener)
        {
            SdkLoop.After(1, () => listener.OnExpressAdLoad(new List<ExpressAd> { new ExpressAd() }));
        }

        public void LoadFullScreenVideoAd(AdSlot adSlot, IFullScreenVideoAdListener listener)
        {
            SdkLoop.After(1, () =>
            {
                listener.OnFullScreenVideoAdLoad(new FullScreenVideoAd());
                listener.OnFullScreenVideoCached();
            });
        }

        public void LoadRewardVideoAd(AdSlot adSlot, IRewardVideoAdListener listener)
        {
            SdkLoop.After(1, () =>
            {
                listener.OnRewardVideoAdLoad(new RewardVideoAd());
                listener.OnRewardVideoCached();
            });
        }
    }

    public class ExpressAd
    {
        /// <summary>
        /// Always null here, where the SDK returns the ad's Android object.
        /// </summary>
        public AndroidJavaObject handle { get { return null; } }

        public void SetSlideIntervalTime(int interval) { }
        public void SetDownloadListener(IAppDownloadListener listener) { }
        public void Dispose() { }
    }

    public class NativeAdManager
    {
        private static readonly NativeAdManager _instance = new NativeAdManager();

        public static NativeAdManager Instance()
        {
            return _instance;
        }

        public void ShowExpressBannerAd(AndroidJavaObject activity, AndroidJavaObject handle, IExpressAdInteractionListener listener, IDislikeInteractionListener dislikeInteractionListener)
        {
            SdkLoop.After(0, () =>
            {
                listener.OnAdShow(null);
                listener.OnAdViewRenderSucc(null, 0, 0);
            });
        }

        public void ShowExpressInterstitialAd(AndroidJavaObject activity, AndroidJavaObject handle, IExpressAdInteractionListener listener)
        {
            SdkLoop.After(0, () => listener.OnAdShow(null));
        }

        public void DestoryExpressAd(AndroidJavaObject handle)
        {
        }
    }

    public class FullScreenVideoAd
    {
        private IFullScreenVideoAdInteractionListener _listener;
        private bool _disposed;

        public void SetFullScreenVideoAdInteractionListener(IFullScreenVideoAdInteractionListener listener) { _listener = listener; }
        public void SetDownloadListener(IAppDownloadListener listener) { }
        public void Dispose() { _disposed = true; }

        public void ShowFullScreenVideoAd()
        {
            _listener?.OnAdShow();
            SdkLoop.After(5, () =>
            {
                if (_disposed)
                    return;
                _listener?.OnVideoComplete();
                _listener?.OnAdClose();
            });
        }
    }

    public class ExpressFullScreenVideoAd
    {
        /// <summary>
        /// The listener is ignored, so no events fire here.
        /// </summary>
        public void SetFullScreenVideoAdInteractionListener(IFullScreenVideoAdInteractionListener listener) { }
        public void SetDownloadListener(IAppDownloadListener listener) { }
    }

    public class RewardVideoAd
    {
        private IRewardAdInteractionListener _listener;
        private bool _disposed;

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener) { _listener = listener; }
        public void SetDownloadListener(IAppDownloadListener listener) { }
        public void Dispose() { _disposed = true; }

        public void ShowRewardVideoAd()
        {
            _listener?.OnAdShow();
            SdkLoop.After(5, () =>
            {
                if (_disposed)
                    return;
                _listener?.OnVideoComplete();
                // The reward is always verified with a fixed amount and name, whereas the SDK
                // reports the real verification result and the slot's reward settings.
                _listener?.OnRewardVerify(true, 1, "reward");
                _listener?.OnAdClose();
            });
        }
    }

    public class ExpressRewardVideoAd
    {
        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener) { }
        public void SetDownloadListener(IAppDownloadListener listener) { }
    }
}
