/*
 * Tests the game's links to outside services: Play Games sign-in, achievements and leaderboards,
 * Facebook and Kochava analytics, AdMob banners, interstitials and video rewards, and the IAP
 * store, plus the skin reward screen. The services write their calls to the captured log, so most
 * checks search it through Count and Saw. Static switches such as PlayGamesPlatform.RefuseSignIn
 * and UnityPurchasing.PurchasesPaid decide whether sign-in or payment succeeds in a given test.
 */
using DraraLix.Core;
using DraraLix.Social;
using GooglePlayGames;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static GameScene;

public class ServiceTests : GameTest
{
    /// <summary>
    /// Split gives one more piece than there are matches, so subtracting 1 gives the number of
    /// times the line appears, 0 when it is absent.
    /// </summary>
    private int Count(string line)
    {
        return Log.ToString().Split(line).Length - 1;
    }

    /// <summary>
    /// Each assertion is given its line as the failure message, so a failure names the line that
    /// was missing.
    /// </summary>
    private void Saw(params string[] lines)
    {
        foreach (string line in lines)
            Assert.True(Logged(line), line);
    }

    private static bool On(GameObject go)
    {
        return go.activeSelf;
    }

    /// <summary>
    /// Applies previous, then opens the reward screen until it gives a skin other than previous.
    /// </summary>
    private void ShowReward(int previous)
    {
        SkinManager.Instance.ApplyTextureSkin(previous);
        // A draw may give back the skin already worn, so the screen is hidden and shown again
        // until the applied index changes; each try runs for 8 s.
        for (;;)
        {
            UIController.Instance.ShowPanel(GameState.Reward);
            Scene.Reward.Show();
            Run(8);
            if (SkinManager.Instance.CurrentTextureSkinIndex != previous)
                return;
            Scene.Reward.Hide();
        }
    }

    [Fact]
    public void LoginShowsLoadingSignsInAndRelaunchSignsInSilently()
    {
        Launch();
        bool? heard = null;
        // Records whether the loading panel was still up when success was reported, so it shows
        // that the panel closes only after the event.
        EventContainer.Instance.OnSocialLogin += ok => heard = ok && On(Scene.LoadingPanel);
        SocialManager.Instance.Login();
        Assert.True(On(Scene.LoadingPanel));
        Run(0.5f);
        Assert.True(heard);
        Assert.False(On(Scene.LoadingPanel));
        Assert.True(SocialManager.Instance.IsLoggedIn());
        // Logout ends the session, but the next launch signs in silently because the successful
        // sign-in was remembered.
        SocialManager.Instance.Logout();
        Assert.False(SocialManager.Instance.IsLoggedIn());
        Launch();
        Assert.True(SocialManager.Instance.IsLoggedIn());
    }

    [Fact]
    public void LoginWhenSignedInDoesNothing()
    {
        Launch();
        SignIn();
        SocialManager.Instance.Login();
        Run(0.5f);
        Saw("Already logged in");
        // Only the first Login reaches Authenticate; the second only logs and shows no loading
        // panel.
        Assert.Equal(1, Count("PlayGames: Authenticate"));
        Assert.False(On(Scene.LoadingPanel));
    }

    [Fact]
    public void LoginRefusedReportsFailureAndIsNotRemembered()
    {
        Launch();
        bool? heard = null;
        EventContainer.Instance.OnSocialLogin += ok => heard = ok;
        // A refused sign-in reports false, closes the loading panel and is not remembered, so the
        // relaunch does not try again and Authenticate stays at one call.
        PlayGamesPlatform.RefuseSignIn = true;
        SignIn();
        Assert.False(heard);
        Assert.False(On(Scene.LoadingPanel));
        Assert.False(SocialManager.Instance.IsLoggedIn());
        Launch();
        Assert.Equal(1, Count("PlayGames: Authenticate"));
    }

    [Fact]
    public void AchievementsLoadAfterSignInAndUnlockOnce()
    {
        Launch();
        SignIn();
        AchievementManager a = AchievementManager.Instance;
        // The unlock is reported as progress 100 once the sign-in has finished; the repeat is
        // caught as already complete, leaving one report.
        a.UnlockAchievement("ACHIEVEMENT_ID_JUMP");
        Run(0.5f);
        a.UnlockAchievement("ACHIEVEMENT_ID_JUMP");
        Assert.Equal(1, Count("ReportProgress ACHIEVEMENT_ID_JUMP 100"));
        // Revealing a hidden achievement reports progress 0, and completing its 100 steps makes
        // the later unlock be refused as already complete.
        a.RevealHiddenAchievement("ACHIEVEMENT_ID_100_JUMPS");
        a.UnlockAchievmentSteps("ACHIEVEMENT_ID_100_JUMPS", 100);
        Run(0.5f);
        a.UnlockAchievement("ACHIEVEMENT_ID_100_JUMPS");
        a.ShowAchievementsUI();
        Saw("Achievement already complete: ACHIEVEMENT_ID_JUMP True", "ReportProgress ACHIEVEMENT_ID_100_JUMPS 0", "Achievement already complete: ACHIEVEMENT_ID_100_JUMPS True", "PlayGames: ShowAchievementsUI");
        Assert.Equal("Jump", a.GetAchievementData("ACHIEVEMENT_ID_JUMP").Name);
    }

    [Fact]
    public void AchievementsUnknownIdOrSignedOutReportNothing()
    {
        Launch();
        SignIn();
        AchievementManager a = AchievementManager.Instance;
        // An unknown id logs its id and has no data.
        a.UnlockAchievement("nope");
        Saw("Achievement null. Id: nope");
        Assert.Null(a.GetAchievementData("nope"));
        // Once signed out, none of the calls reaches Play Games, and the loading panel is left
        // showing.
        SocialManager.Instance.Logout();
        a.UnlockAchievement("ACHIEVEMENT_ID_JUMP");
        a.RevealHiddenAchievement("ACHIEVEMENT_ID_JUMP");
        a.UnlockAchievmentSteps("ACHIEVEMENT_ID_100_JUMPS", 1);
        a.ShowAchievementsUI();
        Assert.False(Logged("ReportProgress") || Logged("IncrementAchievement") || Logged("PlayGames: ShowAchievementsUI"));
        Assert.True(On(Scene.LoadingPanel));
    }

    [Fact]
    public void LeaderboardPostsHighscoreAndReadsBestAfterSignIn()
    {
        Launch();
        SignIn();
        long best = -1;
        LeaderboardManager.Instance.OnPlayerHighscoreRetrieved += s => best = s;
        // A highscore raised through the event container is posted, and signing in again reads
        // back 42 as the player's best.
        EventContainer.Instance.OnNewHighscore(42, HighscoreBoard);
        Run(0.5f);
        Saw("Score submitted");
        SocialManager.Instance.Logout();
        SignIn();
        Assert.Equal(42, best);
        LeaderboardManager.Instance.ShowLeaderboard();
        Saw("PlayGames: ShowLeaderboardUI");
    }

    [Fact]
    public void LeaderboardDeclinedLoginLogsAndNoScoreRaisesNothing()
    {
        Launch();
        bool raised = false;
        LeaderboardManager.Instance.OnPlayerHighscoreRetrieved += s => raised = true;
        PlayGamesPlatform.RefuseSignIn = true;
        // With sign-in refused, showing the leaderboard first asks for login and logs both the
        // prompt and the decline.
        LeaderboardManager.Instance.ShowLeaderboard();
        Run(0.5f);
        Saw("LogAppEvent Showing login screen", "LogAppEvent Declined login");
        PlayGamesPlatform.RefuseSignIn = false;
        // After a real sign-in the scores are loaded, but with no score posted the highscore event
        // stays silent.
        SignIn();
        Saw("PlayGames: LoadScores " + HighscoreBoard);
        Assert.False(raised);
    }

    [Fact]
    public void AnalyticsReachFacebookAndKochava()
    {
        Launch();
        Saw("Facebook: LogAppEvent Game Started");
        FacebookAnalyticsManager fb = FacebookAnalyticsManager.Instance;
        // Resuming from pause activates the app again, making two activations with the one from
        // launch.
        fb.gameObject.SendMessage("OnApplicationPause", false);
        Assert.Equal(2, Count("Facebook: ActivateApp"));
        fb.LogEvent("Died", "wall", 3);
        fb.LogPurchase(2, "USD", "pack");
        fb.LogCreditsSpend(100, "skin");
        KochavaManager k = KochavaManager.Instance;
        k.SendEvent("a");
        k.SendEvent("b", "c");
        k.SendEventPurchase("pack", 2, "USD");
        Saw("LogAppEvent Died 3 [Died, wall]", "LogPurchase 2 USD [packageName, pack]", "LogAppEvent fb_mobile_spent_credits 100 [packageName, skin]",
            "Kochava: SendEvent a", "Kochava: SendEvent b c", "Kochava: SendEvent Purchase pack 2 USD");
        // The device id is not empty and is the same on each call.
        string id = k.GetKochavaDeviceID();
        Assert.NotEmpty(id);
        Assert.Equal(id, k.GetKochavaDeviceID());
    }

    [Fact]
    public void AnalyticsBeforeFacebookInitAreDropped()
    {
        // Load without Run: none of these calls logs anything before the first frame, and one
        // frame later the game-start event appears.
        Load();
        FacebookAnalyticsManager fb = FacebookAnalyticsManager.Instance;
        fb.LogEvent("early");
        fb.LogEvent("early", "p", 1);
        fb.LogPurchase(1, "USD", "p");
        fb.LogCreditsSpend(1, "p");
        Assert.False(Logged("Facebook: Log"));
        Host.Step(FrameTime);
        Saw("Facebook: LogAppEvent Game Started");
    }

    [Fact]
    public void BannerLoadsHiddenAndRefreshesAfterCooldown()
    {
        Launch();
        bool loaded = false;
        EventContainer.Instance.OnBannerAdLoaded += () => loaded = true;
        GoogleAdmobManager ads = GoogleAdmobManager.Instance;
        // A requested banner loads hidden and raises OnBannerAdLoaded.
        ads.RequestBanner();
        Run(0.1f);
        Assert.True(loaded);
        Saw("BannerView Hide");
        ads.ShowBanner();
        // A second request inside the refresh window is refused; after 22 s it goes through,
        // making two loads in all.
        ads.RequestBanner();
        Saw("BannerView Show", "Banner still in the refresh count");
        Run(22);
        ads.RequestBanner();
        Saw("Banner refresh rate hit");
        Assert.Equal(2, Count("BannerView LoadAd"));
    }

    [Fact]
    public void InterstitialAfterCooldownBlocksTapsUntilClosedAndPrimeShowsOnLoad()
    {
        Launch();
        GoogleAdmobManager ads = GoogleAdmobManager.Instance;
        // Shortly after loading, ShowInterstitial shows nothing; four seconds later it shows the
        // ad.
        ads.RequestInterstitial();
        Run(0.1f);
        ads.ShowInterstitial();
        Assert.False(Logged("InterstitialAd Show"));
        bool blocked = false;
        // The handler records whether taps are blocked while the ad opens; after the show returns
        // they are allowed again.
        Get<InterstitialAd>(ads, "interstitialView").OnAdOpening += (s, e) => blocked = !UIOverlayButton.Instance.AllowedToTap;
        Run(4);
        ads.ShowInterstitial();
        Assert.True(blocked);
        Assert.True(UIOverlayButton.Instance.AllowedToTap);
        // The prime call loads an interstitial and shows it as soon as it loads, giving the second
        // logged show.
        ads.RequestAndShowPrimeInterstitial();
        Run(0.1f);
        Assert.Equal(2, Count("InterstitialAd Show True"));
    }

    [Fact]
    public void VideoRewardPaysWalletLoadedOrBehindLoadingScreen()
    {
        Launch();
        UIController.Instance.ShowPanel(GameState.CurrencyShop);
        GoogleAdmobManager ads = GoogleAdmobManager.Instance;
        // A preloaded video pays 25 at once; with none loaded, the 10-cube video shows the loading
        // panel, loads, then pays and hides it, for 35 in all.
        ads.RequestVideo(false);
        Run(0.1f);
        ads.ShowVideo(25);
        Assert.Equal(25, SlippyWallet.Instance.Cubes);
        ads.ShowVideo(10);
        Assert.True(On(Scene.LoadingPanel));
        Run(0.1f);
        Assert.False(On(Scene.LoadingPanel));
        Assert.Equal(35, SlippyWallet.Instance.Cubes);
    }

    [Fact]
    public void VideoWithEmptyAdUnitFailsAndHidesLoading()
    {
        Launch();
        bool failed = false;
        EventContainer.Instance.OnRewardAdFailedLoad += () => failed = true;
        UIController.Instance.ShowPanel(GameState.CurrencyShop);
        // With the video ad unit id cleared, loading fails: the failure event fires, the loading
        // panel closes and nothing is paid.
        Set(GoogleAdmobManager.Instance, "currentVideoAdUnitId", "");
        GoogleAdmobManager.Instance.ShowVideo(25);
        Run(0.1f);
        Assert.True(failed);
        Assert.False(On(Scene.LoadingPanel));
        Assert.Equal(0, SlippyWallet.Instance.Cubes);
    }

    [Fact]
    public void StoreInitializesAfterSignInAndDeclinesPayment()
    {
        Launch();
        ProductCollection offered = null;
        IAPManager iap = IAPManager.Instance;
        // The store initializes only once the player signs in, and it offers a product with id
        // 8000.
        iap.OnIAPStoreInitialized += p => offered = p;
        SignIn();
        Assert.NotNull(offered.WithID("8000"));
        Assert.Equal("500gcubes", iap.GetProduct("500gcubes").definition.id);
        // By default the payment is declined, so the wallet stays at 0, and restore logs that it
        // is not supported.
        iap.PurchaseProduct("200gcubes");
        Run(0.1f);
        iap.RestorePurchases();
        Saw("InitiatePurchase 200gcubes", "Purchase of product 200gcubes failed with reason: PaymentDeclined", "RestorePurchases FAIL. Not supported");
        Assert.Equal(0, SlippyWallet.Instance.Cubes);
    }

    [Fact]
    public void StoreRefusesBeforeInitAndUnknownIds()
    {
        Launch();
        IAPManager iap = IAPManager.Instance;
        // Before sign-in the store is not initialized: the purchase is cancelled, restore fails
        // and products are null.
        iap.PurchaseProduct("200gcubes");
        iap.RestorePurchases();
        Assert.Null(iap.GetProduct("200gcubes"));
        SignIn();
        // After initialization an unknown id fails without starting a purchase.
        iap.PurchaseProduct("nope");
        Assert.Null(iap.GetProduct("nope"));
        Saw("Purchased cancelled", "RestorePurchases FAIL. Not initialized", "Failed to buy product: nope");
        Assert.False(Logged("InitiatePurchase"));
    }

    [Fact]
    public void PaidPurchaseAddsPackCoinsLogsAndGoesBack()
    {
        Launch();
        SignIn();
        UIController.Instance.ShowPanel(GameState.CurrencyShop);
        Run(0.1f);
        // With payments set to succeed, the 1200 pack adds 1200 cubes, logs to Facebook and
        // Kochava, and leaves the shop for the main menu.
        UnityPurchasing.PurchasesPaid = true;
        IAPManager.Instance.PurchaseProduct("1200gcubes");
        Run(0.1f);
        Assert.Equal(1200, SlippyWallet.Instance.Cubes);
        Saw("LogPurchase 0  [packageName, 1200gcubes]", "SendEvent Purchase 1200gcubes");
        Assert.Equal(GameState.MainMenu, EventContainer.Instance.CurrentState);
        Assert.False(On(Scene.CurrencyShop.gameObject));
    }

    [Fact]
    public void RewardDrawsSkinForCoinsShowsItOnTheClawAndApplyKeepsIt()
    {
        Launch();
        // 150 cubes pay for at least one draw; each logged draw costs 100, which the balance check
        // counts.
        SlippyWallet.Instance.AddCubes(150);
        int drawn = -1;
        EventContainer.Instance.OnNewSkinEarned += i => drawn = i;
        ShowReward(0);
        bool hidden = false;
        Scene.Reward.OnHide += () => hidden = true;
        Saw("New skin earned!!");
        Assert.Equal(150 - 100 * Count("Texture skin drawn"), SlippyWallet.Instance.Cubes);
        // Eight seconds in, the box is at the origin and the claw at height 7, holding the prize
        // as its child.
        Assert.Equal(Vector3.zero, Scene.Box.position);
        Assert.Equal(7, Scene.Claw.position.y, 3);
        GameObject prize = Get<GameObject>(Scene.Reward, "skinObj");
        Assert.Same(Scene.Claw, prize.transform.parent);
        TextureSkin skin = SkinManager.Instance.GetTextureSkin(drawn);
        // The prize shows the drawn skin's atlas and offset, and that skin is already applied.
        Material look = Get<MeshRenderer>(prize.GetComponent<RewardSlippy>(), "render").material;
        Assert.Same(Scene.Atlases[skin.TextureAtlasIndex], look.mainTexture);
        Assert.Equal(skin.TextureAtlasOffset, look.mainTextureOffset);
        Assert.Equal(drawn, SkinManager.Instance.CurrentTextureSkinIndex);
        Text top = Get<Text>(Scene.Reward, "top");
        Assert.True(On(top.transform.parent.gameObject));
        // The top text is centred and the apply button raised to y 70.
        Assert.Equal(0, top.rectTransform.anchoredPosition.x);
        Assert.Equal(70, ((RectTransform)Scene.ApplyButton.transform).anchoredPosition.y);
        // Apply keeps the skin, hides the screen, puts the box and claw back at their rest
        // positions and returns to the main menu.
        Scene.ApplyButton.onClick.Invoke();
        Run(0.1f);
        Assert.Equal(drawn, SkinManager.Instance.CurrentTextureSkinIndex);
        Assert.True(hidden);
        Assert.False(On(top.transform.parent.gameObject));
        Assert.Equal(new Vector3(10, 0, 0), Scene.Box.position);
        Assert.Equal(new Vector3(0, 10, 0), Scene.Claw.position);
        Assert.Equal(GameState.MainMenu, EventContainer.Instance.CurrentState);
        Assert.False(On(Scene.Reward.gameObject));
        // Escape after applying no longer reverts the skin.
        Host.PressKey(KeyCode.Escape);
        Host.Step(FrameTime);
        Assert.Equal(drawn, SkinManager.Instance.CurrentTextureSkinIndex);
    }

    [Fact]
    public void RewardBackOrEscapeRestoresPreviousSkin()
    {
        Launch();
        ShowReward(1);
        // Back restores the skin worn before the reward, here 1.
        Scene.BackButton.onClick.Invoke();
        Assert.Equal(1, SkinManager.Instance.CurrentTextureSkinIndex);
        // Escape restores the earlier skin in the same way, here 2.
        ShowReward(2);
        Host.PressKey(KeyCode.Escape);
        Host.Step(FrameTime);
        Assert.Equal(2, SkinManager.Instance.CurrentTextureSkinIndex);
        Assert.Same(Scene.Atlases[1], Scene.SlippyRender.material.mainTexture);
    }

    [Fact]
    public void ApplyTextureSkinSetsSlippysAtlasAndOffset()
    {
        Launch();
        // Skin 2 sets atlas 1 with offset (0, 0.5) on Slippy's own material.
        SkinManager.Instance.ApplyTextureSkin(2);
        Assert.Same(Scene.Atlases[1], Scene.SlippyRender.material.mainTexture);
        Assert.Equal(new Vector2(0, 0.5f), Scene.SlippyRender.material.mainTextureOffset);
    }
}
