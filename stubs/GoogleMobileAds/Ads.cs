// Stand-in for the Google Mobile Ads SDK and the AppLovin adapter: ads load on a later frame and play at once.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AppLovin
{
    /// <summary>
    /// Only logs here, while the adapter's call starts the AppLovin SDK.
    /// </summary>
    public static void InitializeSdk()
    {
        Debug.Log("AppLovin: InitializeSdk");
    }
}

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Bottom
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        private readonly int width, height;

        private AdSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public override string ToString()
        {
            return width + "x" + height;
        }
    }

    public class AdRequest
    {
        internal readonly List<string> testDevices;

        private AdRequest(List<string> testDevices)
        {
            this.testDevices = testDevices;
        }

        public class Builder
        {
            private readonly List<string> testDevices = new List<string>();

            public Builder AddTestDevice(string deviceId)
            {
                testDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(new List<string>(testDevices));
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; internal set; }
    }

    /// <summary>
    /// Left at its defaults: rewards are set per ad unit in the AdMob console, which does not exist here.
    /// </summary>
    public class Reward : EventArgs
    {
        public string Type { get; }
        public double Amount { get; }
    }

    /// <summary>
    /// The load the ad kinds share: it answers on a later frame, failing when the ad unit id is empty;
    /// a destroyed ad no longer answers.
    /// </summary>
    public abstract class AdBase
    {
        private protected readonly string kind;
        private protected bool loaded, destroyed;

        private protected AdBase(string kind)
        {
            this.kind = kind;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        private protected void Load(AdRequest request, string adUnitId)
        {
            Debug.Log("AdMob: " + kind + " LoadAd " + adUnitId + " " + string.Join(" ", request.testDevices));
            Host.Later(() =>
            {
                if (destroyed)
                    return;
                if (string.IsNullOrEmpty(adUnitId))
                {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Empty ad unit id" });
                    return;
                }
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        private protected void Destroyed()
        {
            Debug.Log("AdMob: " + kind + " Destroy");
            destroyed = true;
            loaded = false;
        }
    }

    /// <summary>
    /// Show plays a loaded ad through synchronously; after it the ad is no longer loaded.
    /// </summary>
    public abstract class FullScreenAd : AdBase
    {
        private protected FullScreenAd(string kind) : base(kind)
        {
        }

        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public bool IsLoaded()
        {
            Debug.Log("AdMob: " + kind + " IsLoaded " + loaded);
            return loaded;
        }

        public void Show()
        {
            Debug.Log("AdMob: " + kind + " Show " + loaded);
            if (!loaded)
                return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Play();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        private protected virtual void Play()
        {
        }
    }

    public class BannerView : AdBase
    {
        private readonly string adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base("BannerView")
        {
            Debug.Log("AdMob: BannerView " + adUnitId + " " + adSize + " " + position);
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Load(request, adUnitId);
        }

        /// <summary>
        /// Only logs here, as Hide does too: no banner is drawn, while the SDK puts the banner view
        /// on screen.
        /// </summary>
        public void Show()
        {
            Debug.Log("AdMob: BannerView Show");
        }

        public void Hide()
        {
            Debug.Log("AdMob: BannerView Hide");
        }

        public void Destroy()
        {
            Destroyed();
        }
    }

    /// <summary>
    /// Here LoadAd may be called again on the same object after Show, while the SDK's
    /// InterstitialAd is one-time-use and a new one is made for each ad.
    /// </summary>
    public class InterstitialAd : FullScreenAd
    {
        private readonly string adUnitId;

        public InterstitialAd(string adUnitId) : base("InterstitialAd")
        {
            Debug.Log("AdMob: InterstitialAd " + adUnitId);
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Load(request, adUnitId);
        }

        public void Destroy()
        {
            Destroyed();
        }
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        static RewardBasedVideoAd()
        {
            Host.Resetting += () => Instance = new RewardBasedVideoAd();
        }

        private RewardBasedVideoAd() : base("RewardBasedVideoAd")
        {
        }

        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load(request, adUnitId);
        }

        /// <summary>
        /// Every shown video rewards here, as if watched through; the SDK raises OnAdRewarded only
        /// when the user reaches the reward point.
        /// </summary>
        private protected override void Play()
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
        }
    }
}
