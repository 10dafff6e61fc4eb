/*
 * Wraps Google Mobile Ads for banners, two kinds of interstitial and rewarded video, and reports
 * ad events to analytics through KochavaManager and to the rest of the game through
 * EventContainer. Awake registers the static Instance, picks the ad unit IDs and starts the
 * interstitial cooldown, so other objects should call in only after Awake has run. Each ad type
 * follows a request-then-show pattern: Request methods build an AdRequest with GetAdmobAdRequest
 * and start a load, and the load, close and reward callbacks then show, hide, destroy or null the
 * stored views. Timestamps compared with Time.time limit how often banners are replaced and
 * interstitials are shown.
 */
using System;
using DraraLix.Core;
using GoogleMobileAds.Api;
using UnityEngine;

public class GoogleAdmobManager : MonoBehaviour
{
    public static GoogleAdmobManager Instance;

    [Header ("Testing")]
    [SerializeField]
    bool testEnvironment = false;
    /// <summary>
    /// Time.time after which RequestBanner may destroy the current banner and load a new one; zero
    /// until the first request sets it.
    /// </summary>
    float internalBannerRequestTimer = 0f;

    /// <summary>
    /// Earliest Time.time at which ShowInterstitial may show an ad; it is pushed forward after each
    /// show and again in SetupIds.
    /// </summary>
    [SerializeField]
    float internalInterstitialTimer = 0;

    /// <summary>
    /// Set once the rewarded-video handlers are attached to the shared RewardBasedVideoAd.Instance,
    /// so later requests do not attach them again and fire each callback twice.
    /// </summary>
    bool videoRewardSetup = false;

    /// <summary>
    /// Set by RequestVideo and read by VideoAdView_OnAdLoaded to decide whether a finished load is
    /// shown at once; cleared after every load.
    /// </summary>
    bool showVideoOnLoad = false;

    [Header ("Banner")]
    [SerializeField]
    string androidBannerAdUnitId = string.Empty;

    [SerializeField]
    string iosBannerAdUnitId = string.Empty;

    [SerializeField]
    float bannerRequestCooldown = 22f;

    [Header ("Interstitial")]
    [SerializeField]
    string androidInterstitialAdUnitId = string.Empty;

    [SerializeField]
    string iosInterstitialAdUnitId = string.Empty;

    [SerializeField]
    float interstiailTimerCooldown = 5f;

    [Header ("Interstitial Prime")]
    [SerializeField]
    string androidPrimeInterstitialAdUnitId = string.Empty;

    [SerializeField]
    string iosPrimeInterstitialAdUnitId = string.Empty;

    [Header ("Video Ads")]
    [SerializeField]
    string androidVideoAdUnitId = string.Empty;

    [SerializeField]
    string iosVideoAdUnitId = string.Empty;

    /// <summary>
    /// Overwritten by every ShowVideo and RequestVideo call, whose default argument is 0, so the
    /// inspector value only matters before the first call; it is the amount passed to
    /// OnRewardAdComplete.
    /// </summary>
    [SerializeField]
    int videoRewardAmount = 10;

    /// <summary>
    /// Added as a test device, beside "SIMULATOR", only when testEnvironment is on.
    /// </summary>
    [SerializeField] string testDeviceId = string.Empty;

    /// <summary>
    /// Each view stays null until its Request method runs; the callbacks and Request methods
    /// destroy or null them to force a fresh load.
    /// </summary>
    private BannerView bannerView = null;
    private InterstitialAd interstitialView = null;
    private InterstitialAd primeInterstitialView = null;
    private RewardBasedVideoAd videoAdView = null;

    /// <summary>
    /// The ad unit IDs the Request methods actually use, filled by SetupIds.
    /// </summary>
    string currentBannerAdUnitId = string.Empty;
    string currentInterstitialAdUnitId = string.Empty;
    string currentPrimeInterstitialAdUnitId = string.Empty;
    string currentVideoAdUnitId = string.Empty;

    private void Awake ()
    {
        Instance = this;
        SetupIds ();
        AppLovin.InitializeSdk ();
    }

    /// <summary>
    /// Copies the Android ad unit IDs into the current fields, and starts the interstitial cooldown
    /// from now: with the default 5 seconds and Awake at Time.time 0, no interstitial shows before
    /// 5.
    /// </summary>
    void SetupIds ()
    {
            currentBannerAdUnitId = androidBannerAdUnitId;
            currentInterstitialAdUnitId = androidInterstitialAdUnitId;
            currentPrimeInterstitialAdUnitId = androidPrimeInterstitialAdUnitId;
            currentVideoAdUnitId = androidVideoAdUnitId;

        internalInterstitialTimer = Time.time + interstiailTimerCooldown;
    }

    public void ShowBanner ()
    {
        if (bannerView != null)
        {
            bannerView.Show ();
            Debug.Log ("ADMOB: Showing banner");
        }
        else
        {
            Debug.Log ("ADMOB: Banner null");
        }
    }

    /// <summary>
    /// With no banner, creates one at the bottom and loads it. With an existing banner, replaces it
    /// only once the cooldown has passed: a request at t=10 with the default 22-second cooldown
    /// makes any later call before t=32 only log. A newly loaded banner is hidden by
    /// BannerView_OnAdLoaded until ShowBanner is called.
    /// </summary>
    public void RequestBanner ()
    {
        if (bannerView == null)
        {
            Debug.Log ("ADMOB: Banner null. Requesting new.");
            bannerView = new BannerView (currentBannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
            AdRequest adRequest = GetAdmobAdRequest (testEnvironment);

            bannerView.OnAdLoaded += BannerView_OnAdLoaded;

            bannerView.LoadAd (adRequest);

            internalBannerRequestTimer = Time.time + bannerRequestCooldown;
        }
        else
        {
            if (internalBannerRequestTimer <= Time.time)
            {
                Debug.Log ("ADMOB: Banner refresh rate hit. Requesting new.");
                // The old view is destroyed before the field is overwritten so its native banner
                // does not stay on screen.
                bannerView.Destroy ();
                bannerView = new BannerView (currentBannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
                AdRequest adRequest = GetAdmobAdRequest (testEnvironment);

                bannerView.OnAdLoaded += BannerView_OnAdLoaded;

                bannerView.LoadAd (adRequest);

                internalBannerRequestTimer = Time.time + bannerRequestCooldown;
            }
            else
            {
                Debug.Log ("ADMOB: Banner still in the refresh count. ");
            }
        }
    }

    public void HideBanner ()
    {
        if (bannerView != null)
        {
            bannerView.Hide ();
        }
    }

    /// <summary>
    /// Shows only when the cooldown has passed, the game-over menu has not just shown a reward ad,
    /// and a loaded interstitial exists; otherwise it does nothing and leaves the timer unchanged.
    /// </summary>
    public void ShowInterstitial ()
    {
        Debug.Log ("Time.time: " + Time.time);
        Debug.Log ("Interstitial time: " + internalInterstitialTimer);
        if (Time.time >= internalInterstitialTimer && UIGameOverContinueMenu.justSeendRewardAd == false)
        {
            if (interstitialView != null)
            {
                if (interstitialView.IsLoaded ())
                {
                    // Overlay taps stay blocked until InterstitialView_OnAdClosed turns them back
                    // on.
                    UIOverlayButton.Instance.AllowedToTap = false;
                    interstitialView.Show ();
                    internalInterstitialTimer = Time.time + interstiailTimerCooldown;
                    KochavaManager.Instance.SendEvent ("ADMOB: Show Interstitial");
                }
            }
        }
    }

    /// <summary>
    /// Keeps an already loaded interstitial. Otherwise destroys any unloaded or failed view and
    /// starts a new load, so repeated calls never leave two views loading at once.
    /// </summary>
    public void RequestInterstitial ()
    {

        if (interstitialView != null)
        {
            if (interstitialView.IsLoaded ())
            {
                Debug.Log ("Interstitial already loaded");
                return;
            }
            interstitialView.Destroy ();
        }
        KochavaManager.Instance.SendEvent ("ADMOB: Request Interstitial");
        interstitialView = new InterstitialAd (currentInterstitialAdUnitId);
        AdRequest adRequest = GetAdmobAdRequest (testEnvironment);

        interstitialView.OnAdClosed += InterstitialView_OnAdClosed;

        interstitialView.LoadAd (adRequest);
    }

    /// <summary>
    /// Every call destroys the previous prime interstitial and loads a new one, which
    /// PrimeInterstitialView_OnAdLoaded shows as soon as it arrives, with no cooldown check.
    /// </summary>
    public void RequestAndShowPrimeInterstitial ()
    {
        if (primeInterstitialView != null)
            primeInterstitialView.Destroy ();
        primeInterstitialView = new InterstitialAd (currentPrimeInterstitialAdUnitId);
        AdRequest adRequest = GetAdmobAdRequest (testEnvironment);

        primeInterstitialView.OnAdLoaded += PrimeInterstitialView_OnAdLoaded;

        primeInterstitialView.LoadAd (adRequest);
    }

    /// <summary>
    /// Shows the loaded video right away; otherwise it requests one with play-on-load set, so the
    /// load callback calls back into this method and then takes the show branch.
    /// </summary>
    public void ShowVideo (int rewardAmoint = 0)
    {
        videoRewardAmount = rewardAmoint;
        if (videoAdView != null && videoAdView.IsLoaded ())
        {
            Debug.Log ("ADMOB: Video ad is loaded. Showing now..");
            KochavaManager.Instance.SendEvent ("ADMOB: Show Video Ad");
            videoAdView.Show ();
        }
        else
        {
            Debug.Log ("ADMOB: Video ad is not loaded. Loading new video ad..");
            RequestVideo (true, videoRewardAmount);
        }
    }

    /// <summary>
    /// The flag and reward amount are stored before the already-loaded check, so even a call that
    /// returns early changes what the next load or reward callback does.
    /// </summary>
    public void RequestVideo (bool playOnLoad, int rewardAmount = 0)
    {
        Debug.Log ("ADMOB: Requesting new video ad..");
        showVideoOnLoad = playOnLoad;
        videoRewardAmount = rewardAmount;
        if (videoAdView != null)
        {
            if (videoAdView.IsLoaded ())
            {
                Debug.Log ("ADMOB: Video ad already loaded.");
                return;
            }
        }

        if (showVideoOnLoad)
        {
            // A loading screen covers the wait only when the video will play on load; the reward,
            // close and failure callbacks clear it.
            LoadingScreen.Instance.SetLoading (true);
        }

        // RewardBasedVideoAd.Instance is a single shared object, which is why the handlers below
        // are attached only once, guarded by videoRewardSetup.
        videoAdView = RewardBasedVideoAd.Instance;
        AdRequest adRequest = GetAdmobAdRequest (testEnvironment);

        if (videoRewardSetup == false)
        {
            videoAdView.OnAdLoaded += VideoAdView_OnAdLoaded;

            videoAdView.OnAdRewarded += VideoAdView_OnAdRewarded;

            videoAdView.OnAdClosed += VideoAdView_OnAdClosed;

            videoAdView.OnAdFailedToLoad += VideoAdView_OnAdFailedToLoad;

            videoAdView.OnAdStarted += VideoAdView_OnAdStarted;

            videoAdView.OnAdOpening += VideoAdView_OnAdOpening;

            videoRewardSetup = true;
        }

        videoAdView.LoadAd (adRequest,
            currentVideoAdUnitId);

        KochavaManager.Instance.SendEvent ("ADMOB: Request Video Ad");
    }

    /// <summary>
    /// Test requests register "SIMULATOR" and testDeviceId as test devices so they get test ads;
    /// otherwise a plain request is built.
    /// </summary>
    AdRequest GetAdmobAdRequest (bool testEnvironment)
    {
        if (testEnvironment)
        {
            return new AdRequest.Builder ().AddTestDevice ("SIMULATOR").AddTestDevice (testDeviceId).Build ();
        }

        return new AdRequest.Builder ().Build ();

    }

    /// <summary>
    /// Shows the prime interstitial on load and detaches itself, because
    /// RequestAndShowPrimeInterstitial attaches it again to every new view.
    /// </summary>
    void PrimeInterstitialView_OnAdLoaded (object sender, EventArgs e)
    {
        // Handle the interstitial loaded event.
        primeInterstitialView.Show ();
        primeInterstitialView.OnAdLoaded -= PrimeInterstitialView_OnAdLoaded;
    }

    /// <summary>
    /// Detaches, destroys and clears the interstitial, so the next RequestInterstitial builds a new
    /// one, and lets overlay taps through again.
    /// </summary>
    void InterstitialView_OnAdClosed (object sender, EventArgs e)
    {
        interstitialView.OnAdClosed -= InterstitialView_OnAdClosed;
        interstitialView.Destroy ();
        interstitialView = null;

        UIOverlayButton.Instance.AllowedToTap = true;
        KochavaManager.Instance.SendEvent ("ADMOB: Closed Interstitial");
    }

    /// <summary>
    /// Passes the stored reward amount to listeners, then drops the reference so the next ShowVideo
    /// goes through RequestVideo for a new load; the handlers stay attached to the shared instance.
    /// </summary>
    private void VideoAdView_OnAdRewarded (object sender, Reward e)
    {
        Debug.Log ("ADMOB: Video ad reward");
        KochavaManager.Instance.SendEvent ("ADMOB: Reward Video Ad");
        LoadingScreen.Instance.SetLoading (false);
        EventContainer.Instance.OnRewardAdComplete?.Invoke (videoRewardAmount);
        videoAdView = null;
    }

    /// <summary>
    /// When the load was requested with play-on-load, ShowVideo finds it loaded and shows it; the
    /// flag is cleared afterwards so a later background load is not shown by itself.
    /// </summary>
    private void VideoAdView_OnAdLoaded (object sender, EventArgs e)
    {
        Debug.Log ("ADMOB: Video ad loaded");
        if (showVideoOnLoad)
        {
            ShowVideo (videoRewardAmount);
        }
        showVideoOnLoad = false;
        EventContainer.Instance.OnRewardAdLoaded?.Invoke ();
    }

    /// <summary>
    /// Clears the loading screen so a play-on-load request that fails does not leave it up, and
    /// notifies listeners.
    /// </summary>
    private void VideoAdView_OnAdFailedToLoad (object sender, AdFailedToLoadEventArgs e)
    {
        Debug.Log ("ADMOB: Video ad FAILED to loadSender" + sender + "Info:" + e.Message);
        LoadingScreen.Instance.SetLoading (false);
        EventContainer.Instance.OnRewardAdFailedLoad?.Invoke ();
    }

    private void VideoAdView_OnAdClosed (object sender, EventArgs e)
    {
        Debug.Log ("ADMOB: Video ad closed");
        KochavaManager.Instance.SendEvent ("ADMOB: Closed Video Ad");
        LoadingScreen.Instance.SetLoading (false);
        EventContainer.Instance.OnRewardAdClosed?.Invoke ();
    }

    /// <summary>
    /// Keeps every newly loaded banner hidden until ShowBanner, then detaches itself since
    /// RequestBanner attaches it to each new view.
    /// </summary>
    private void BannerView_OnAdLoaded (object sender, EventArgs e)
    {
        HideBanner ();
        EventContainer.Instance.OnBannerAdLoaded?.Invoke ();
        bannerView.OnAdLoaded -= BannerView_OnAdLoaded;
    }

    private void VideoAdView_OnAdOpening (object sender, EventArgs e)
    {
        Debug.Log ("ADMOB: On video ad opening");
    }

    private void VideoAdView_OnAdStarted (object sender, EventArgs e)
    {
        Debug.Log ("ADMOB: On video ad started");
    }

}
