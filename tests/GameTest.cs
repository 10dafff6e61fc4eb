using System;
using System.IO;
using DraraLix.Core;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh device: no saved prefs, an empty host, and the log captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly TextWriter console = Console.Out;
    protected readonly StringWriter Log = new StringWriter();
    protected GameScene Scene;

    protected GameTest()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        Console.SetOut(Log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    /// <summary>
    /// A launch: the scene loads and runs its first second. Saved prefs stay.
    /// </summary>
    protected GameScene Launch()
    {
        Host.Reset();
        Scene = GameScene.Load();
        GameScene.Run(1);
        return Scene;
    }

    /// <summary>
    /// The play button: the InGame panel and OnGameStart, then Slippy's fall.
    /// </summary>
    protected void Play()
    {
        UIController.Instance.ShowPanel(GameState.InGame);
        EventContainer.Instance.OnGameStart();
        GameScene.Run(1);
    }

    /// <summary>
    /// The continue button: the InGame panel, then OnContinueInitiated.
    /// </summary>
    protected void Continue()
    {
        UIController.Instance.ShowPanel(GameState.InGame);
        EventContainer.Instance.OnContinueInitiated();
    }

    protected void Jump()
    {
        GameScene.Tap();
        GameScene.Run(1.5f);
    }

    protected void SignIn()
    {
        SocialManager.Instance.Login();
        GameScene.Run(0.5f);
    }

    protected void HitWall()
    {
        Scene.Slippy.gameObject.SendMessage("OnTriggerEnter", Scene.Wall);
    }

    protected bool Logged(string line)
    {
        return Log.ToString().Contains(line);
    }
}
