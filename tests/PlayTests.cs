/*
 * Runs the game scene through play. Each test launches it, acts as the player with taps, jumps,
 * wall hits and direct manager calls, and advances the frame clock with Run or Host.Step before
 * checking positions, sounds, lights, state and logged service calls. The GameTest helpers wrap
 * the usual steps, so most tests begin with Launch and then Play. Set and Get reach fields by name
 * to force cases that play would reach only by chance, such as an unjumpable platform or
 * invincibility.
 */
using System.Collections.Generic;
using System.Linq;
using DraraLix.Core;
using UnityEngine;
using Xunit;
using static GameScene;

public class PlayTests : GameTest
{
    /// <summary>
    /// The camera's resting position; the death tests compare against it to see a shake begin and
    /// end.
    /// </summary>
    private static readonly Vector3 CameraRest = new Vector3(0, 5, -8);

    private static bool On(GameObject go)
    {
        return go.activeSelf;
    }

    /// <summary>
    /// Passes only when Slippy is on platform i, by both its index and its position 0.3 above that
    /// platform's jump point. Both sides are compared in printed form, which rounds to two
    /// decimals, so tiny float error cannot fail the check.
    /// </summary>
    private void At(int i)
    {
        Assert.Equal(i, Scene.Slippy.CurrentPlatformIndex);
        Assert.Equal((Scene.Spawner.Platforms[i].JumpPoint.position + new Vector3(0, 0.3f, 0)).ToString(), Scene.Slippy.transform.position.ToString());
    }

    [Fact]
    public void Play_FallsOntoFirstPlatformAndStartsGameMusic()
    {
        Launch();
        Assert.True(Scene.MenuMusic.isPlaying);
        UIController.Instance.ShowPanel(GameState.InGame);
        EventContainer.Instance.OnGameStart();
        Tap(); // mid-fall, ignored
        Run(1);
        // One second after game start, the fall has ended on the first platform.
        At(0);
        Assert.StartsWith("land", Scene.LandSound.clip.name);
        // Game start mutes the menu music, starts the intro jingle and leaves only the first music
        // layer audible.
        Assert.Equal(0, Scene.MenuMusic.volume);
        Assert.True(Scene.IntroJingle.isPlaying);
        Assert.Equal(1, Scene.IntroJingle.volume);
        Assert.Equal(new[] { 1f, 0, 0, 0 }, Scene.MusicLayers.Select(l => l.volume));
        // Sixteen more seconds outlast the jingle, and by then every layer is playing.
        Run(16);
        Assert.False(Scene.IntroJingle.isPlaying);
        Assert.All(Scene.MusicLayers, l => Assert.True(l.isPlaying));
    }

    [Fact]
    public void Jump_LandsOnNextPlatformAndAdvancesTheRun()
    {
        Launch();
        SignIn();
        // Requesting a banner first lets the test see when the run shows it.
        GoogleAdmobManager.Instance.RequestBanner();
        Play();
        Tap();
        // At 1.1 s into the 1.5 s jump the landing sound has already started, and the remaining
        // 0.4 s settles Slippy on platform 1.
        Run(1.1f);
        Assert.True(Scene.LandSound.isPlaying);
        Run(0.4f);
        At(1);
        Assert.Equal(1, PlayerStatTracker.Instance.GetStat(PlayerStat.Jumps));
        // The first jump is reported as an achievement because the player signed in first.
        Assert.True(Logged("PlayGames: ReportProgress ACHIEVEMENT_ID_JUMP 100"));
        // The light of the platform Slippy left goes out and the light of the one he stands on is
        // on.
        Assert.False(On(Scene.BaseLights[0]));
        Assert.True(On(Scene.BaseLights[1]));
        Jump();
        // A base outlasts its light by one jump: after the second jump base 0 is off and base 1 is
        // still on, and by platform 4 base 1 is off too.
        Assert.False(On(Scene.BaseLights[1]));
        Assert.False(On(Scene.BaseLights[0].transform.parent.gameObject));
        Assert.True(On(Scene.BaseLights[1].transform.parent.gameObject));
        // No banner has been shown after two jumps.
        Assert.False(Logged("BannerView Show"));
        Jump();
        Jump();
        At(4);
        Assert.Equal(4, PlayerStatTracker.Instance.GetStat(PlayerStat.Jumps));
        Assert.False(On(Scene.BaseLights[1].transform.parent.gameObject));
        // Jumping spawns platforms ahead, so the list grows past five.
        Assert.True(Scene.Spawner.Platforms.Count > 5);
        // Split gives one more piece than there are matches, so 2 means the banner was shown
        // exactly once by platform 4.
        Assert.Equal(2, Log.ToString().Split("AdMob: BannerView Show").Length);
    }

    [Fact]
    public void Jump_NotToUnjumpablePlatformNorFromLast()
    {
        Launch();
        Play();
        List<Platform> platforms = Scene.Spawner.Platforms;
        // With the next platform marked unjumpable, the jump leaves Slippy on platform 0.
        Set(platforms[1], "isJumpable", false);
        Jump();
        At(0);
        Set(platforms[1], "isJumpable", true);
        Jump();
        At(1);
        // With the spawner off the list cannot grow, so the last index stays the last, and a jump
        // from it keeps the index unchanged.
        Scene.Spawner.gameObject.SetActive(false);
        Scene.Slippy.CurrentPlatformIndex = platforms.Count - 1;
        Jump();
        Assert.Equal(platforms.Count - 1, Scene.Slippy.CurrentPlatformIndex);
    }

    [Fact]
    public void Death_WallHitEndsTheRun()
    {
        Launch();
        GoogleAdmobManager.Instance.RequestBanner();
        Play();
        Jump();
        // Clearing the log keeps only the lines written from the death on.
        Log.GetStringBuilder().Clear();
        HitWall();
        // One frame after the hit, the camera is off its rest position because it is shaking.
        Host.Step(FrameTime);
        Assert.NotEqual(CameraRest, Scene.Camera.position);
        Assert.Equal("deathByWall", Scene.DeathSound.clip.name);
        Assert.True(Scene.DeathSound.isPlaying);
        Assert.True(Scene.Slippy.IsDead);
        Assert.False(Scene.SlippyRender.enabled);
        Assert.Equal(GameState.GameOver, EventContainer.Instance.CurrentState);
        Assert.True(On(UIController.Instance.GetPanel(GameState.GameOver).gameObject));
        Assert.All(Scene.MusicLayers, l => Assert.False(l.isPlaying));
        Assert.True(Scene.MenuMusic.isPlaying);
        Assert.Equal(1, Scene.MenuMusic.volume);
        Assert.False(On(Get<GameObject>(Scene.Spawner.Platforms[1], "lights")));
        Assert.True(Logged("Kochava: SendEvent Player died"));
        Assert.True(Logged("Facebook: LogAppEvent Player died"));
        Assert.True(Logged("AdMob: BannerView Hide"));
        // The death particle is read by field name so the same object can be checked again after
        // Continue.
        GameObject particle = Get<GameObject>(Scene.Slippy, "deathParticle");
        Assert.True(On(particle));
        // After 2.1 s the shake is over and the particle is hidden again.
        Run(2.1f);
        Assert.Equal(CameraRest, Scene.Camera.position);
        Assert.False(On(particle));
        // Continue and a second wall hit reuse the same particle object and turn it on again.
        Continue();
        Run(1);
        HitWall();
        Assert.Same(particle, Get<GameObject>(Scene.Slippy, "deathParticle"));
        Assert.True(On(particle));
    }

    [Fact]
    public void Death_InvincibleOnlyShakesAndFallZoneDescends()
    {
        Launch();
        Play();
        // With invincible set, a wall hit only shakes the camera: no death, no state change and no
        // death analytics.
        Set(Scene.Slippy, "invincible", true);
        HitWall();
        Host.Step(FrameTime);
        Assert.NotEqual(CameraRest, Scene.Camera.position);
        Assert.False(Scene.Slippy.IsDead);
        Assert.True(Scene.SlippyRender.enabled);
        Assert.Equal(GameState.InGame, EventContainer.Instance.CurrentState);
        Assert.False(Logged("Player died"));
        Set(Scene.Slippy, "invincible", false);
        // The fall zone kills with a different sound clip from the wall's.
        Scene.Slippy.gameObject.SendMessage("OnTriggerEnter", Scene.FallZone);
        Assert.Equal("deathByDescend", Scene.DeathSound.clip.name);
        Assert.True(Scene.Slippy.IsDead);
        Assert.Equal(GameState.GameOver, EventContainer.Instance.CurrentState);
    }

    [Fact]
    public void Continue_FallsOntoNextPlatformAndJumpsAgain()
    {
        Launch();
        Play();
        Jump();
        // The run is lost on platform 1, and Continue places Slippy at the spawn point of the next
        // platform, 2.
        HitWall();
        Run(1);
        Continue();
        Assert.False(Scene.Slippy.IsDead);
        Assert.True(Scene.SlippyRender.enabled);
        Assert.Equal(Scene.Spawner.Platforms[2].SlippySpawnPos.position, Scene.Slippy.transform.position);
        Tap(); // mid-fall, ignored
        Run(1);
        At(2);
        Jump();
        At(3);
    }

    [Fact]
    public void Restart_ResetsTheRunAndPlaysAgain()
    {
        Launch();
        Play();
        Jump();
        Jump();
        Jump();
        // Raising difficulty before the death lets the test see the restart bring it back to 1.
        Difficultymanager.Instance.IncreaseDifficulty();
        HitWall();
        Run(1.5f);
        RestartManager.Instance.RestartGame();
        // The main menu is shown after RestartGame, and half a second passes before the reset is
        // checked.
        UIController.Instance.ShowPanel(GameState.MainMenu);
        Run(0.5f);
        Assert.Equal(Scene.SpawnPoint.position.ToString(), Scene.Slippy.transform.position.ToString());
        Assert.Equal(0, Scene.Slippy.CurrentPlatformIndex);
        Assert.True(Scene.SlippyRender.enabled);
        // Every base light and every base is on again.
        Assert.All(Scene.BaseLights, l => Assert.True(On(l) && On(l.transform.parent.gameObject)));
        Assert.Equal(1, Difficultymanager.Instance.CurrentDiffculty);
        Play();
        At(0);
        Jump();
        At(1);
    }

    [Fact]
    public void Difficulty_EasesToNextStepAndEverySecondAddsALayer()
    {
        Launch();
        Play();
        Difficultymanager d = Difficultymanager.Instance;
        var raised = new List<int>();
        d.OnDifficultyIncreased += raised.Add;
        // One step eases the value from 1 to 1.5 over about a second: at 0.5 s it lies between 1.1
        // and 1.4, and at 1.1 s it is exactly 1.5.
        d.IncreaseDifficulty();
        Run(0.5f);
        Assert.InRange(d.CurrentDiffculty, 1.1f, 1.4f);
        Run(0.6f);
        Assert.Equal(1.5f, d.CurrentDiffculty);
        // Layer 1 is silent at step 1 and raised at step 2, so only every second step adds a
        // layer.
        Assert.Equal(0, Scene.MusicLayers[1].volume);
        d.IncreaseDifficulty();
        Run(1.1f);
        Assert.Equal(2, d.CurrentDiffculty);
        Assert.Equal(1, Scene.MusicLayers[1].volume);
        // The event passes the new step number: 1, then 2.
        Assert.Equal(new[] { 1, 2 }, raised);
    }

    [Fact]
    public void Difficulty_PastTheTableNothingHappens()
    {
        Launch();
        Play();
        Difficultymanager d = Difficultymanager.Instance;
        var raised = new List<int>();
        d.OnDifficultyIncreased += raised.Add;
        // Five raises, yet the value stops at 2.5 and the event fires three times, so nothing
        // happens past step 3 and layer 2 is never raised.
        for (int i = 0; i < 5; i++)
        {
            d.IncreaseDifficulty();
            Run(1.1f);
        }
        Assert.Equal(2.5f, d.CurrentDiffculty);
        Assert.Equal(new[] { 1, 2, 3 }, raised);
        Assert.Equal(0, Scene.MusicLayers[2].volume);
    }

    [Fact]
    public void Shadow_FollowsTargetAndFades()
    {
        Launch();
        Material shadow = Scene.ShadowRender.material;
        // The shadow starts as fully transparent black.
        Assert.Equal(new Color(0, 0, 0, 0), shadow.color);
        // One frame after the move, the shadow is under Slippy in x and z but at a fixed height of
        // about 2, not at his y of 7.
        Scene.Slippy.transform.position = new Vector3(2, 7, 9);
        Host.Step(FrameTime);
        Assert.Equal("(2.00, 2.01, 9.00)", Scene.Shadow.transform.position.ToString());
        // Given 0.6 s, a 0.35 s fade-in reaches alpha 0.5, and the fade-out takes it back to 0.
        Scene.Shadow.FadeIn(0.35f);
        Run(0.6f);
        Assert.Equal(new Color(0, 0, 0, 0.5f), shadow.color);
        Scene.Shadow.FadeOut(0.35f);
        Run(0.6f);
        Assert.Equal(new Color(0, 0, 0, 0), shadow.color);
    }

    [Fact]
    public void RotateMe_TurnsAtDrawnSpeedAndClearsZAtEvenCounts()
    {
        Launch();
        // Index 1 is the spinner obstacle.
        GameObject spinner = ObstacleContainer.Instance.GetSpecificObstacle(1).gameObject;
        // At the even obstacle count the 45° start is dropped, so after one frame z is only the
        // turn, 80 to 130 degrees a second times the frame time.
        Transform even = Object.Instantiate(spinner, Vector3.zero, Quaternion.Euler(0, 0, 45)).transform;
        Host.Step(FrameTime);
        float z = even.eulerAngles.z;
        Assert.InRange(z, 80 * FrameTime, 130 * FrameTime);
        Host.Step(FrameTime);
        // A second frame doubles the angle to two decimals, so the speed drawn at spawn stays the
        // same from frame to frame.
        Assert.Equal(2 * z, even.eulerAngles.z, 2);
        // With the count set to 1 (odd), a new spinner keeps its 45° and adds the turn on top.
        Set(Scene.Spawner, "obstacleCount", 1);
        Transform odd = Object.Instantiate(spinner, Vector3.zero, Quaternion.Euler(0, 0, 45)).transform;
        Host.Step(FrameTime);
        Assert.InRange(odd.eulerAngles.z, 45 + 80 * FrameTime, 45 + 130 * FrameTime);
    }

    [Fact]
    public void Obstacles_ContainerGivesThemAndSpawnerPlacesThem()
    {
        Launch();
        ObstacleContainer container = ObstacleContainer.Instance;
        Assert.Equal("WallObstacle", container.GetSpecificObstacle(0).name);
        Assert.Equal("SpinnerObstacle", container.GetSpecificObstacle(1).name);
        // Fifty random draws yield both obstacle kinds and no others.
        Assert.Equal(2, Enumerable.Range(0, 50).Select(_ => container.GetRandomObstacle()).Distinct().Count());
        Play();
        Jump();
        Jump();
        // After two jumps one obstacle has been placed: platform 3 is at z 12 and its obstacle 2
        // units before it, at z 10.
        Assert.Equal(1, Scene.Spawner.ObstacleCount);
        Transform platform = Scene.Spawner.Platforms[3].transform;
        Assert.Equal("(0.00, 0.00, 12.00)", platform.position.ToString());
        // The platform's children list is read by field name to find the single child that carries
        // a BaseObstacle.
        BaseObstacle obstacle = Get<List<Transform>>(platform, "children").Select(t => t.GetComponent<BaseObstacle>()).Single(o => o != null);
        Assert.Equal("(0.00, 0.00, 10.00)", obstacle.transform.position.ToString());
        // The name shows that the obstacle is an instantiated copy.
        Assert.EndsWith("Obstacle(Clone)", obstacle.name);
    }
}
