// Stand-in for Unity's social API: Social forwards to the active platform (Play Games here).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// Nothing here supplies a default, so any call throws until Active is set; Unity's
    /// Social.Active falls back to its built-in local platform when none was set.
    /// </summary>
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
    }

    public interface IScore
    {
        long value { get; }
    }

    public interface ILeaderboard { }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class Score : IScore
    {
        public Score(string leaderboardID, long value)
        {
            this.leaderboardID = leaderboardID;
            this.value = value;
        }

        public string leaderboardID { get; private set; }
        public long value { get; private set; }
    }
}
