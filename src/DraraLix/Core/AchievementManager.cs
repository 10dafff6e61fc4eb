/*
 * Bridges the game to the platform achievement service through Unity's Social API. After a
 * successful social login it caches the backend achievement list. The unlock, reveal and step
 * methods report progress only when the local user is authenticated. Each successful report
 * reloads the cache, so GetAchievement reflects what the backend last returned. gameAchievements
 * holds inspector-defined AchievementData that is looked up by id.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

namespace DraraLix.Core
{
    public class AchievementManager : MonoBehaviour
    {
        public static AchievementManager Instance;

        /// <summary>
        /// Searched one item at a time by id.
        /// </summary>
        private List<IAchievement> backendAchievements = new List<IAchievement>();
        [SerializeField]
        private AchievementData[] gameAchievements;

        public void Awake()
        {
            Instance = this;
        }

        public void Start()
        {
            EventContainer.Instance.OnSocialLogin += OnSocialLogin;
        }

        private void OnSocialLogin(bool success)
        {
            if(success)
            {
                Debug.Log("Loading achievements from backend servers..");
                LoadAchievementsFromBackend();
            }
        }

        private void LoadAchievementsFromBackend()
        {
            // Asynchronous; until the callback runs, GetAchievement answers from the previous list
            // or returns null.
            UnityEngine.Social.LoadAchievements(OnAchievementsLoadedFromBackend);
        }

        private void OnAchievementsLoadedFromBackend(IAchievement[] ach)
        {
            // Replaces the whole cache rather than merging, so ids missing from the newest backend
            // answer stop being found.
            backendAchievements.Clear();
            for (int i = 0; i < ach.Length; i++)
            {
                backendAchievements.Add(ach[i]);
            }
        }

        public void ShowAchievementsUI()
        {
            if (SocialManager.Instance.IsLoggedIn())
            {
                UnityEngine.Social.ShowAchievementsUI();
            }
            else
            {
                SocialManager.Instance.Login();
            }
        }

        public void UnlockAchievement(string achievementId)
        {
            // When not signed in the call is dropped without logging, and nothing is queued for
            // later.
            if (!UnityEngine.Social.localUser.authenticated)
            {
                return;
            }

            IAchievement ach = GetAchievement(achievementId);

            // An id absent from the cache, for instance before the first load finishes, is logged
            // and not reported.
            if (ach != null && ach.completed == false)
            {
                Debug.Log("Unlocking achievements");
                // 100 marks the achievement fully complete; the result arrives in
                // OnAchievementReported.
                UnityEngine.Social.ReportProgress(achievementId, 100f, OnAchievementReported);
            }
            else if(ach == null)
            {
                Debug.Log("Achievement null. Id: " + achievementId);
            }
            else
            {
                Debug.Log("Achievement already complete: " + ach.id + " " + ach.completed);
            }
        }

        public void RevealHiddenAchievement(string achievementId)
        {
            if (!UnityEngine.Social.localUser.authenticated)
            {
                return;
            }

            //Just set a progress to reveal the achievement
            UnityEngine.Social.ReportProgress(achievementId, 0.0f, OnAchievementReported);
        }

        public void UnlockAchievmentSteps(string achievementId, int steps)
        {
            if (!UnityEngine.Social.localUser.authenticated)
            {
                return;
            }

            // Calls the Google Play Games platform directly; the steps are added to the server's
            // count, and the local cache is not checked first.
            GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(achievementId, steps, OnAchievementReported);
        }

        /// <summary>
        /// Linear search of the cached backend list that returns the first match, or null when
        /// nothing matches or the list has not loaded yet.
        /// </summary>
        public IAchievement GetAchievement(string achievementId)
        {
            for (int i = 0; i < backendAchievements.Count; i++)
            {
                if (backendAchievements[i].id == achievementId)
                {
                    return backendAchievements[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Same linear search over the inspector array; returns null when no entry has the id.
        /// </summary>
        public AchievementData GetAchievementData(string achievementId)
        {
            for (int i = 0; i < gameAchievements.Length; i++)
            {
                if(gameAchievements[i].Id == achievementId)
                {
                    return gameAchievements[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Reloading on success refreshes the completed flags, so a second UnlockAchievement call
        /// for the same id is then skipped.
        /// </summary>
        void OnAchievementReported(bool success)
        {
            Debug.Log("Achievement reported: " + (success ? "Success" : "Failure"));
            if (success)
            {
                LoadAchievementsFromBackend();
            }
        }

        private bool IsAchievementCompleted(string achievementId)
        {
            IAchievement ach = GetAchievement(achievementId);

            if(ach != null)
            {
                return ach.completed;
            }

            return false;
        }

    }
}
