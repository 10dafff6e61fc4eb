// Stand-in for the Google Play Games plugin: sign-in, achievements and leaderboards answered in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; internal set; }

            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("PlayGames: Authenticate");
                Host.Later(() =>
                {
                    authenticated = !RefuseSignIn;
                    callback(authenticated);
                });
            }
        }

        private class Achievement : IAchievement
        {
            public string id { get; internal set; }
            public bool completed { get; internal set; }
        }

        private class Progress
        {
            public int totalSteps;
            public int steps;
            public bool revealed;
        }

        private static readonly Dictionary<string, Progress> achievements = new Dictionary<string, Progress>();
        private static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        private readonly LocalUser user = new LocalUser();

        static PlayGamesPlatform()
        {
            Host.Resetting += () =>
            {
                Instance = new PlayGamesPlatform();
                RefuseSignIn = false;
                achievements.Clear();
                bestScores.Clear();
            };
        }

        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

        /// <summary>
        /// Host side: when set, sign-in answers false.
        /// </summary>
        public static bool RefuseSignIn { get; set; }

        /// <summary>
        /// Host side: defines an achievement, as a game's console would; a standard one has one step.
        /// </summary>
        public static void DefineAchievement(string id, int totalSteps)
        {
            Debug.Log("PlayGames: DefineAchievement " + id + " " + totalSteps);
            achievements[id] = new Progress { totalSteps = totalSteps };
        }

        public static void Activate()
        {
            Debug.Log("PlayGames: Activate");
            UnityEngine.Social.Active = Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public void SignOut()
        {
            Debug.Log("PlayGames: SignOut");
            user.authenticated = false;
        }

        /// <summary>
        /// Answers an empty list while signed out.
        /// </summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            Debug.Log("PlayGames: LoadAchievements");
            var list = new List<IAchievement>();
            if (user.authenticated)
            {
                foreach (KeyValuePair<string, Progress> pair in achievements)
                    list.Add(new Achievement { id = pair.Key, completed = pair.Value.steps >= pair.Value.totalSteps });
            }
            Host.Later(() => callback(list.ToArray()));
        }

        /// <summary>
        /// 100 completes; anything less only reveals.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("PlayGames: ReportProgress " + achievementID + " " + progress);
            Progress state = Find(achievementID);
            if (state != null)
            {
                state.revealed = true;
                if (progress >= 100)
                    state.steps = state.totalSteps;
            }
            Host.Later(() => callback(state != null));
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            Debug.Log("PlayGames: IncrementAchievement " + achievementID + " " + steps);
            Progress state = Find(achievementID);
            if (state != null)
            {
                state.revealed = true;
                state.steps = Math.Min(state.steps + steps, state.totalSteps);
            }
            Host.Later(() => callback(state != null));
        }

        /// <summary>
        /// Keeps the larger score for any board id while signed in, as a larger-is-better
        /// leaderboard does; a board set to smaller-is-better in the Play console keeps the lower
        /// score instead.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("PlayGames: ReportScore " + score + " " + board);
            bool signedIn = user.authenticated;
            long best;
            if (signedIn && (!bestScores.TryGetValue(board, out best) || score > best))
                bestScores[board] = score;
            Host.Later(() => callback(signedIn));
        }

        /// <summary>
        /// Answers only the player's own entry; PlayerScore is null without a score or while signed out.
        /// </summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            Debug.Log("PlayGames: LoadScores " + leaderboardId + " " + start + " " + rowCount + " " + collection + " " + timeSpan);
            long best;
            var data = new LeaderboardScoreData();
            if (user.authenticated && bestScores.TryGetValue(leaderboardId, out best))
                data.PlayerScore = new Score(leaderboardId, best);
            Host.Later(() => callback(data));
        }

        /// <summary>
        /// Only logs here, while the plugin opens the Play Games leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            Debug.Log("PlayGames: ShowLeaderboardUI");
        }

        /// <summary>
        /// Only logs here, while the plugin opens the Play Games achievements screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGames: ShowAchievementsUI");
        }

        private Progress Find(string id)
        {
            Progress state;
            return user.authenticated && achievements.TryGetValue(id, out state) ? state : null;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        PlayerCentered
    }

    public enum LeaderboardCollection
    {
        Public
    }

    public enum LeaderboardTimeSpan
    {
        AllTime
    }

    public enum UIStatus
    {
        Valid
    }

    /// <summary>
    /// Carries only PlayerScore here, while the plugin's class also carries the status, title and
    /// the loaded rows of scores.
    /// </summary>
    public class LeaderboardScoreData
    {
        public IScore PlayerScore { get; internal set; }
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class Logger
    {
        /// <summary>
        /// Has no effect here, where every call logs regardless, while the plugin turns its own
        /// debug logging on or off with it.
        /// </summary>
        public static bool DebugLogEnabled { get; set; }
    }
}
