/*
 * Connects game scores to Play Games leaderboards by listening to EventContainer. A successful
 * social login triggers a one-entry, player-centred, all-time score query, and its result is
 * passed on through OnPlayerHighscoreRetrieved. Each OnNewHighscore event is forwarded to
 * Social.ReportScore. Queries and posts are skipped while signed out, and ShowLeaderboard starts a
 * login instead.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using DraraLix.Core;

namespace DraraLix.Social
{
    public class LeaderboardManager : MonoBehaviour
    {
        public System.Action<long> OnPlayerHighscoreRetrieved;

        public static LeaderboardManager Instance;

        private ILeaderboard iOSLeaderboard;
        [SerializeField]
        private string isoLeaderboardId = "YOUR_LEADERBOARD_ID";

        private void Awake()
        {
            Instance = this;
            // Subscribing in Awake requires the Awake of EventContainer to have run earlier.
            EventContainer.Instance.OnSocialLogin += OnSocialLogin;
            EventContainer.Instance.OnNewHighscore += PostScore;
        }

        public void ShowLeaderboard()
        {
            if (SocialManager.Instance.IsLoggedIn())
            {
                Debug.Log("Logged in from leaderboard. Showing leaderboard");
                // The cast succeeds only when PlayGamesPlatform is the active social platform,
                // which SocialManager's Awake sets by calling Activate.
                var ps = (PlayGamesPlatform)UnityEngine.Social.Active;
                ps.ShowLeaderboardUI();
            }
            else
            {
                Debug.Log("Not logged in from leaderboard");
                FacebookAnalyticsManager.Instance.LogEvent("Showing login screen");
                SocialManager.Instance.Login();
            }
        }

        public void GetPlayerHighscore(string leaderboardId)
        {
            if (!SocialManager.Instance.IsLoggedIn())
                return;

            // Asks for one row centred on the player, so the returned PlayerScore is the player's
            // own all-time public score.
            PlayGamesPlatform.Instance.LoadScores(leaderboardId, LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, PlayerHighscoreRetrieved);
        }

        private void PlayerHighscoreRetrieved(LeaderboardScoreData data)
        {
            // PlayerScore is null when the player has no score on the board; nothing is raised then.
            if(OnPlayerHighscoreRetrieved != null && data.PlayerScore != null)
            {
                OnPlayerHighscoreRetrieved(data.PlayerScore.value);
            }
        }

        private void OnLeaderboardCallback(UIStatus status)
        {
            Debug.Log("UI STATUS: " + status);
        }

        private void OnSocialLogin(bool success)
        {
            if (success)
            {
                GetPlayerHighscore("YOUR_HIGHSCORE_LEADERBOARD_ID");
            }
            else
            {
                FacebookAnalyticsManager.Instance.LogEvent("Declined login ");
            }
        }

        /// <summary>
        /// Matches the OnNewHighscore signature so it can be attached directly; success or failure
        /// of the report is only logged, with no retry.
        /// </summary>
        public void PostScore(long score, string leaderboardId)
        {
            if (!SocialManager.Instance.IsLoggedIn())
                return;

            //Post score
            UnityEngine.Social.ReportScore(score, leaderboardId, OnReportScoreCallback);
        }

        private void OnReportScoreCallback(bool success)
        {
            if (success)
            {
                Debug.Log("Score submitted");
            }
            else
            {
                Debug.Log("Score failed to submit");
            }
        }
    }
}
