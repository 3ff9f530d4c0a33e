// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api, v5 API): a request loads
// after one second of game time; a shown rewarded ad earns its reward after five seconds and then
// closes; a shown interstitial closes after five seconds. Events are raised from the frame loop.
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The real plugin's status reports each adapter's state; this one carries nothing, and
    /// Initialize hands it over on the next frame.
    /// </summary>
    public class InitializationStatus
    {
    }

    public static class MobileAds
    {
        public static void Initialize(Action<InitializationStatus> initCompleteAction)
        {
            SdkLoop.After(0, () => initCompleteAction(new InitializationStatus()));
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom,
    }

    public class Reward : EventArgs
    {
    }

    public class AdErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        private bool _destroyed;

        /// <summary>
        /// The ad unit, size and position are ignored and nothing is drawn, so a banner here never
        /// raises OnAdOpening, OnAdClosed or OnAdLeavingApplication.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        /// <summary>
        /// Every load here succeeds after one second (banner, interstitial and rewarded alike), and
        /// OnAdFailedToLoad is never raised, unlike the real SDK, which reports failures such as no
        /// fill.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            SdkLoop.After(1, () => { if (!_destroyed) OnAdLoaded?.Invoke(this, EventArgs.Empty); });
        }

        public void Destroy()
        {
            _destroyed = true;
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        private bool _loaded;
        private bool _destroyed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            SdkLoop.After(1, () =>
            {
                if (_destroyed)
                    return;
                _loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return _loaded && !_destroyed;
        }

        public void Show()
        {
            if (!IsLoaded())
                return;
            _loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            SdkLoop.After(5, () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }

        public void Destroy()
        {
            _destroyed = true;
        }
    }

    public class RewardedAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdErrorEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<AdErrorEventArgs> OnAdFailedToShow;
        public event EventHandler<Reward> OnUserEarnedReward;
        public event EventHandler<EventArgs> OnAdClosed;

        private bool _loaded;

        public RewardedAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            SdkLoop.After(1, () =>
            {
                _loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        public void Show()
        {
            if (!_loaded)
            {
                OnAdFailedToShow?.Invoke(this, new AdErrorEventArgs { Message = "Ad not loaded" });
                return;
            }
            _loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            SdkLoop.After(5, () =>
            {
                OnUserEarnedReward?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
