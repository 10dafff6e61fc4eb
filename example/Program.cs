// The start: loads the scene, runs frames and plays a short session the way a player's taps and the scene's buttons would.
using DraraLix.Core;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        GameScene scene = GameScene.Load();
        EventContainer events = EventContainer.Instance;
        GameScene.Run(1);
        Say("Coins: " + SlippyWallet.Instance.Cubes + ", daily mission: " + DailyMissionController.Instance.GetCurrentMission().MissionName);

        Say("Sound on, sign in, banner");
        events.OnSoundChange(true);
        SocialManager.Instance.Login();
        GoogleAdmobManager.Instance.RequestBanner();
        GameScene.Run(1);

        Say("Play");
        UIController.Instance.ShowPanel(GameState.InGame);
        events.OnGameStart();
        GameScene.Run(1);
        for (int i = 0; i < 3; i++)
        {
            GameScene.Tap();
            GameScene.Run(1.5f);
            Say("Landed on platform " + scene.Slippy.CurrentPlatformIndex);
        }

        Say("Hit an obstacle");
        scene.Slippy.gameObject.SendMessage("OnTriggerEnter", scene.Wall);
        events.OnNewHighscore(scene.Slippy.CurrentPlatformIndex, GameScene.HighscoreBoard);
        GameScene.Run(2.5f);
        Say("State: " + events.CurrentState + ", dead: " + scene.Slippy.IsDead);

        Say("Continue");
        UIController.Instance.ShowPanel(GameState.InGame);
        events.OnContinueInitiated();
        GameScene.Run(1);
        GameScene.Tap();
        GameScene.Run(1.5f);
        Say("Landed on platform " + scene.Slippy.CurrentPlatformIndex);

        Say("Fall");
        scene.Slippy.gameObject.SendMessage("OnTriggerEnter", scene.FallZone);
        GameScene.Run(1);

        Say("Restart");
        RestartManager.Instance.RestartGame();
        UIController.Instance.ShowPanel(GameState.MainMenu);
        GameScene.Run(0.5f);
        Say("Slippy at " + scene.Slippy.transform.position + ", platform " + scene.Slippy.CurrentPlatformIndex);

        Say("Watch a video in the currency shop");
        UIController.Instance.ShowPanel(GameState.CurrencyShop);
        GoogleAdmobManager.Instance.ShowVideo(25);
        GameScene.Run(1);
        UIController.Instance.GoBack();
        GameScene.Run(0.5f);
        Say("Coins: " + SlippyWallet.Instance.Cubes);
        return 0;
    }

    private static void Say(string line)
    {
        Debug.Log("== " + line);
    }
}
