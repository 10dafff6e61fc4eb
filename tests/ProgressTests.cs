/*
 * Checks what the game keeps from launch to launch: the daily mission and its date, the cube
 * wallet and the chosen language, together with vignette fades, state changes, the sound toggle
 * and the managers that persist across loads. Relaunch reloads the scene but keeps PlayerPrefs,
 * and it hooks the mission events before any frame runs, so a test can tell whether a launch took
 * up the saved mission or drew a new one. InCulture and the date-format test swap the thread's
 * culture and put it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DraraLix.Core;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
    /// <summary>
    /// Mission names heard from the selected and new-mission events during the latest Relaunch;
    /// null means that event did not fire.
    /// </summary>
    private string selected, drawn;

    /// <summary>
    /// The handlers go on between Load and Run, so events raised during the first second are
    /// caught.
    /// </summary>
    private DailyMissionController Relaunch()
    {
        Host.Reset();
        Scene = GameScene.Load();
        // Cleared on each relaunch so that an event from an earlier launch is not taken for one
        // from this launch.
        selected = drawn = null;
        EventContainer.Instance.OnDailyMissionSelected += m => selected = m.MissionName;
        EventContainer.Instance.OnNewDailyMission += m => drawn = m.MissionName;
        GameScene.Run(1);
        return DailyMissionController.Instance;
    }

    /// <summary>
    /// Runs test under the named UI culture and restores the previous culture even when an
    /// assertion throws.
    /// </summary>
    private static void InCulture(string name, Action test)
    {
        CultureInfo saved = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(name);
        try
        {
            test();
        }
        finally
        {
            CultureInfo.CurrentUICulture = saved;
        }
    }

    [Fact]
    public void DailyMissionKeptSameDayRedrawnNextDay()
    {
        DailyMissionController daily = Relaunch();
        // The first launch draws a mission and raises the new-mission event.
        string mission = daily.GetCurrentMission().MissionName;
        Assert.Equal(mission, drawn);
        // A second launch on the same day selects the saved mission and draws none.
        daily = Relaunch();
        Assert.Equal(mission, selected);
        Assert.Null(drawn);
        Assert.Equal(mission, daily.GetCurrentMission().MissionName);

        // Adding as many jumps as the mission needs completes it.
        for (int i = 0; i < daily.GetMissionCompletionAmount(); i++)
            PlayerStatTracker.Instance.AddToJumpStat();
        daily.TryUnlockDailyMission();
        Assert.True(daily.GetIsCompleted());
        // Storing yesterday's date in invariant format under the key the controller reads makes
        // the next launch a new day.
        PlayerPrefs.SetString("RGNGIHNGREKG", DateTime.Today.AddDays(-1).ToString(CultureInfo.InvariantCulture));
        daily = Relaunch();
        Assert.NotNull(drawn);
        Assert.Null(selected);
        Assert.Equal(drawn, daily.GetCurrentMission().MissionName);
        Assert.False(daily.GetIsCompleted());
        // A new day clears the tries, the progress and the completion.
        Assert.Equal(0, GameScene.Get<int>(daily, "currentTries"));
        Assert.Equal(0, daily.GetCurrentProgress());
        Assert.False(daily.TryUnlockDailyMission());
        // Progress made after the redraw survives a relaunch on the same day.
        PlayerStatTracker.Instance.AddToJumpStat();
        daily = Relaunch();
        Assert.Equal(1, daily.GetCurrentProgress());
    }

    [Fact]
    public void DailyMissionKeptSameDayWhenDeviceDateFormatChanges()
    {
        CultureInfo saved = CultureInfo.CurrentCulture;
        try
        {
            // The mission saved under Danish date formatting is found again under US formatting,
            // so the stored day does not depend on the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("da-DK");
            string mission = Relaunch().GetCurrentMission().MissionName;
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Assert.Equal(mission, Relaunch().GetCurrentMission().MissionName);
            Assert.Equal(mission, selected);
        }
        finally
        {
            CultureInfo.CurrentCulture = saved;
        }
    }

    [Fact]
    public void DailyMissionUnlockCountsTriesPaysOnceAndCapsProgress()
    {
        DailyMissionController daily = Relaunch();
        DailyMission mission = daily.GetCurrentMission();
        DailyMission completed = null;
        EventContainer.Instance.OnDailyMissionCompleted += m => completed = m;
        // Before any progress, unlocking fails and pays nothing.
        Assert.False(daily.TryUnlockDailyMission());
        Assert.Equal(0, SlippyWallet.Instance.Cubes);

        // Three jumps past the goal show that progress is capped at CompletionAmount.
        for (int i = 0; i < mission.CompletionAmount + 3; i++)
            PlayerStatTracker.Instance.AddToJumpStat();
        Assert.Equal(mission.CompletionAmount, daily.GetCurrentProgress());
        Assert.True(daily.TryUnlockDailyMission());
        Assert.Same(mission, completed);
        Assert.Equal(mission.RewardAmount, SlippyWallet.Instance.Cubes);
        // The logged 2 counts the earlier failed attempt and this successful one.
        Assert.True(Logged("LogAppEvent Daily Mission Complete 2 [Daily Mission Complete, " + mission.MissionName + "]"));

        // A further attempt after completion returns false and leaves the tries at 2, and after a
        // relaunch it still pays nothing more.
        Assert.False(daily.TryUnlockDailyMission());
        Assert.Equal(2, GameScene.Get<int>(daily, "currentTries"));
        daily = Relaunch();
        Assert.True(daily.GetIsCompleted());
        Assert.False(daily.TryUnlockDailyMission());
        Assert.Equal(mission.RewardAmount, SlippyWallet.Instance.Cubes);

        // The mission button logs a show event that carries the mission name.
        daily.OnDailyMissionButtonPressed();
        Assert.True(Logged("LogAppEvent Show Daily Mission  [Show Daily Mission, " + mission.MissionName + "]"));
    }

    [Fact]
    public void WalletAddsSavesShowsAndSurvivesRelaunch()
    {
        Launch();
        SlippyWallet.Instance.AddCubes(30);
        SlippyWallet.Instance.AddCubes(12);
        Assert.Equal(42, SlippyWallet.Instance.Cubes);
        // The balance text follows each add and shows the saved balance after a relaunch.
        Assert.Equal("42", Scene.GCubesText.text);
        Launch();
        Assert.Equal(42, SlippyWallet.Instance.Cubes);
        Assert.Equal("42", Scene.GCubesText.text);
    }

    [Fact]
    public void WalletRewardAdPaysOnlyInDeathOrShop()
    {
        Launch();
        // A 25-cube video is shown in five states; all five log a reward, but only the Death and
        // CurrencyShop states pay, for 50 cubes in all.
        foreach (GameState state in new[] { GameState.MainMenu, GameState.InGame, GameState.GameOver, GameState.Death, GameState.CurrencyShop })
        {
            UIController.Instance.ShowPanel(state);
            GoogleAdmobManager.Instance.ShowVideo(25);
            GameScene.Run(1);
        }
        // Six pieces after Split means five reward lines.
        Assert.Equal(6, Log.ToString().Split("ADMOB: Video ad reward").Length);
        Assert.Equal(50, SlippyWallet.Instance.Cubes);
    }

    [Fact]
    public void WalletFirstSkinKeepsBalance()
    {
        Launch();
        SlippyWallet.Instance.AddCubes(40);
        // With firstSkin set, spending 30 is not taken from the balance: 40 remains, both now and
        // after a relaunch.
        SlippyWallet.Instance.firstSkin = true;
        SlippyWallet.Instance.AddCubes(-30);
        Assert.Equal(40, SlippyWallet.Instance.Cubes);
        Assert.Equal("40", Scene.GCubesText.text);
        Launch();
        Assert.Equal(40, SlippyWallet.Instance.Cubes);
    }

    [Fact]
    public void LocalizationFollowsSupportedDeviceLanguageThenSavedIndex()
    {
        InCulture("da-DK", () =>
        {
            // Danish is supported, so the device language picks index 1 and the Danish texts.
            Launch();
            Assert.Equal("Spil", Scene.PlayText.text);
            Assert.Equal(1, LocalizationController.Instance.CurrentLanguageIndex);
            Play();
            HitWall();
            Assert.Equal("Spillet er slut", Scene.GameOverText.text);
            // Once a language is saved, the device switching to English does not change it.
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            Launch();
            Assert.Equal("Spil", Scene.PlayText.text);
            // Choosing index 0 saves English, and English then wins over a Danish device.
            LocalizationController.Instance.ChangeLocalization(0);
            GameScene.Run(0.1f);
            Assert.Equal("Play", Scene.PlayText.text);
            CultureInfo.CurrentUICulture = new CultureInfo("da-DK");
            Launch();
            Assert.Equal("Play", Scene.PlayText.text);
            Assert.Equal(0, LocalizationController.Instance.CurrentLanguageIndex);
        });
    }

    [Fact]
    public void LocalizationUnsupportedDeviceLanguageFallsBackToEnglish()
    {
        InCulture("fr-FR", () =>
        {
            // French is not supported, so the game falls back to English at index 0.
            Launch();
            Assert.Equal("Play", Scene.PlayText.text);
            Assert.Equal(0, LocalizationController.Instance.CurrentLanguageIndex);
            Play();
            HitWall();
            Assert.Equal("Game over", Scene.GameOverText.text);
        });
    }

    [Fact]
    public void LocalizationMissingKeyShowsPlaceholderAndLogsError()
    {
        Launch();
        // The play text's key is replaced by one missing from the table, and the language change
        // then refreshes it, giving the placeholder and an error log.
        GameScene.Set(Scene.PlayText.GetComponent<LocalizedUIText>(), "localizationKey", "no_such_key");
        LocalizationController.Instance.ChangeLocalization(1);
        GameScene.Run(0.1f);
        Assert.Equal("Localized text not found!", Scene.PlayText.text);
        Assert.True(Logged("Error: No value was found at given key: no_such_key"));
    }

    [Fact]
    public void VignetteFadesAndANewFadeReplacesTheRunningOne()
    {
        Launch();
        VignetteController vignette = Scene.Vignette.GetComponent<VignetteController>();
        // Half a second into a 2 s fade to 0, alpha lies between 0.7 and 0.8; for example, a
        // linear fade from 1 gives 0.75.
        vignette.SetAlpha(0, 2);
        GameScene.Run(0.5f);
        Assert.InRange(Scene.Vignette.color.a, 0.7f, 0.8f);
        // A new fade to 0.9 replaces the running one: after 1.5 s alpha is 0.9 and not on its way
        // to 0.
        vignette.SetAlpha(0.9f, 0.5f);
        GameScene.Run(1.5f);
        Assert.Equal(0.9f, Scene.Vignette.color.a);
    }

    private static bool Active(GameObject go)
    {
        return go.activeSelf;
    }

    [Fact]
    public void StateChangeRaisesExitThenEnterAndPanelsFollow()
    {
        Launch();
        var calls = new List<string>();
        EventContainer.Instance.OnGamestateExit += s => calls.Add("exit " + s);
        EventContainer.Instance.OnGamestateEnter += s => calls.Add("enter " + s);
        GameObject menu = UIController.Instance.GetPanel(GameState.MainMenu).gameObject;
        // Showing a panel raises exit for the old state before enter for the new one, and turns
        // the panels on and off to match.
        UIController.Instance.ShowPanel(GameState.CurrencyShop);
        Assert.Equal(new[] { "exit MainMenu", "enter CurrencyShop" }, calls);
        Assert.True(Active(Scene.CurrencyShop.gameObject));
        Assert.False(Active(menu));
        // GoBack returns to the previous state, and the state just left becomes the previous one.
        UIController.Instance.GoBack();
        Assert.Equal(GameState.MainMenu, EventContainer.Instance.CurrentState);
        Assert.Equal(GameState.CurrencyShop, EventContainer.Instance.PreviousState);
        Assert.True(Active(menu));
        Assert.False(Active(Scene.CurrencyShop.gameObject));
    }

    [Fact]
    public void SoundToggleSetsListenerVolumeAndSavesIt()
    {
        Launch();
        // The toggle sets the listener volume and saves it as the string "0" or "1" under a fixed
        // key.
        EventContainer.Instance.OnSoundChange(false);
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("0", PlayerPrefs.GetString("asdkljasd"));
        EventContainer.Instance.OnSoundChange(true);
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal("1", PlayerPrefs.GetString("asdkljasd"));
    }

    [Fact]
    public void DontDestroyMeOnLoadKeepsManagers()
    {
        Launch();
        // Launch logs that the managers object is kept across scene loads.
        Assert.True(Logged("DontDestroyOnLoad: Managers outlives scene loads"));
    }
}
