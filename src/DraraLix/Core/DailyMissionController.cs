/*
 * Chooses and tracks the player's daily mission, persisting its state in PlayerPrefs. At Start it
 * reads the completion flag, then compares today's date with the saved last-played date. On the
 * first run or a new calendar day it picks a random mission and resets the saved tries, progress
 * and completion flag. Otherwise it reloads the saved mission by index. TryUnlockDailyMission
 * counts attempts and, once the tracked stat reaches the target, pays the reward and raises the
 * completed event.
 */
using UnityEngine;
using System;
using System.Globalization;

namespace DraraLix.Core
{
    public class DailyMissionController : MonoBehaviour
    {
        public static DailyMissionController Instance;

        [SerializeField]
        private DailyMissionContainer missionContainer;
        [SerializeField]
        [ReadOnly]
        private int currentDailyMissionIndex;
        [SerializeField]
        [ReadOnly]
        private int currentMissionProgress;
        [SerializeField]
        [ReadOnly]
        private bool dailyMissionCompleted;
        [SerializeField]
        [ReadOnly]
        private int currentTries;

        /// <summary>
        /// True only in a run where no last-played date existed, so UnlockNewDailyMission skips the
        /// not-completed-yesterday analytics event.
        /// </summary>
        private bool firstMission;

        /// <summary>
        /// Set by the date check during Start; the getters below dereference it, so calling them
        /// before Start throws NullReferenceException.
        /// </summary>
        private DailyMission currentMission;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            // Read before the date check so UnlockNewDailyMission can report whether yesterday's
            // mission was finished before it clears the flag.
            dailyMissionCompleted = IsDailyMissionCompleted();
            Debug.Log("Daily mission complete? : " + dailyMissionCompleted);
            SetupDailyMissionCheck();
            currentTries = PlayerPrefs.GetInt("GFNKHNTHVBFy54", 0);

            firstMission = false;
        }

       public void OnDailyMissionButtonPressed()
        {
            FacebookAnalyticsManager.Instance.LogEvent("Show Daily Mission", currentMission.MissionName);
        }

        public bool TryUnlockDailyMission()
        {
            //Daily mission has been completed already, return.
            if(dailyMissionCompleted)
            {
                return false; 
            }

            // Every call made while the mission is incomplete counts as a try and is saved at
            // once, whether or not it succeeds.
            currentTries++;

            PlayerPrefs.SetInt("GFNKHNTHVBFy54", currentTries);

            // GetCurrentProgress caps at CompletionAmount, so this holds exactly when the stat has
            // reached the target; target 10 with a stat of 12 gives 10 and completes.
            if (GetCurrentProgress() >= currentMission.CompletionAmount)
            {
                SlippyWallet.Instance.AddCubes(currentMission.RewardAmount);
                dailyMissionCompleted = true;
                // Persisted so IsDailyMissionCompleted returns true on later launches the same
                // day.
                PlayerPrefs.SetInt("439ngHe", 1);

                Debug.Log("Daily mission complete? : " + dailyMissionCompleted);

                //Track analytics
                FacebookAnalyticsManager.Instance.LogEvent("Daily Mission Complete", currentMission.MissionName, currentTries);

                if (EventContainer.Instance.OnDailyMissionCompleted != null)
                {
                    EventContainer.Instance.OnDailyMissionCompleted(currentMission);
                }

                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Changes only the in-memory flag; the saved flag read by IsDailyMissionCompleted is left
        /// as it was.
        /// </summary>
        public void SetDailyMissionComplete(bool value)
        {
            dailyMissionCompleted = value;
        }

        public bool GetIsCompleted()
        {
            return dailyMissionCompleted;
        }

        //Returns the amount the player has currently completed.
        public int GetCurrentProgress()
        {
            // Reads the running value of the tracked stat and clamps it to the target, so callers
            // never see more than the target; target 5 and stat 7 return 5.
            int progress = StatTrackerController.Instance.GetStat(currentMission.TrackingStat);

            if(progress > currentMission.CompletionAmount)
            {
                progress = currentMission.CompletionAmount;
            }

            return progress;
        }

        //Returns the reward amount
        public int GetMissionReward()
        {
            return currentMission.RewardAmount;
        }

        //Returns the total amount the player needs to complete
        public int GetMissionCompletionAmount()
        {
            return currentMission.CompletionAmount;
        }

        public bool IsDailyMissionCompleted()
        {
            // Any saved value other than 1, including the default 0 when the key is absent, counts
            // as not completed.
            return PlayerPrefs.GetInt("439ngHe", 0) == 1 ? true : false;
        }

        public DailyMission GetCurrentMission()
        {
            return currentMission;
        }

        public bool IsSessionMission()
        {
            return currentMission.SessionBased;
        }

        private void SetupDailyMissionCheck()
        {
            // The saved index is loaded first so LoadDailyMission can fetch the same mission; a
            // newly picked mission overwrites it.
            currentDailyMissionIndex = PlayerPrefs.GetInt("GFNJHTRNFGN", 0); //Default to 0 (First mission)
            string lastDatePlayedString = PlayerPrefs.GetString("RGNGIHNGREKG", string.Empty);

            //try getting last date time played. If doesn't exists, it's the first play ever
            //Unlock a random daily mission
            DateTime today = DateTime.Today; //Get local date time

            if (string.IsNullOrEmpty(lastDatePlayedString))
            {
                Debug.Log("No previous date played. Unlocking daily mission...");

                firstMission = true;
                // Dates are written with the invariant culture, so the later parse reads them the
                // same whatever the device locale.
                PlayerPrefs.SetString("RGNGIHNGREKG", today.ToString(CultureInfo.InvariantCulture));
                UnlockNewDailyMission();
                return;
            }


            //Check if 24 hours have passed since last datetime was played
            //if so, unlock new randomized daily mission
            //Else, load the old daily mission
            DateTime lastDatePlayed = Convert.ToDateTime(lastDatePlayedString, CultureInfo.InvariantCulture);

            // Both values are local midnights, so Days counts whole calendar days: a last play one
            // day earlier gives 1, the same day gives 0.
            TimeSpan timeSpan = today.Subtract(lastDatePlayed);

            Debug.Log("Last date played: " + lastDatePlayed.ToString());
            Debug.Log("Midnight today: " + today.ToString());

            Debug.Log("Span: " + timeSpan.ToString());

            // A clock moved backward gives a negative span, which falls through to loading the
            // saved mission.
            if (timeSpan.Days >= 1)
            {
                Debug.Log("New daily mission!");
                UnlockNewDailyMission();
                PlayerPrefs.SetString("RGNGIHNGREKG", today.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                LoadDailyMission();
            }
        }

        /// <summary>
        /// Same flow as SetupDailyMissionCheck, but it compares full timestamps from DateTime.Now
        /// and starts a new mission once at least one second has passed.
        /// </summary>
        private void SetupSecondlyMissionCheck()
        {
            currentDailyMissionIndex = PlayerPrefs.GetInt("GFNJHTRNFGN", 0); //Default to 0 (First mission)
            string lastDatePlayedString = PlayerPrefs.GetString("RGNGIHNGREKG", string.Empty);

            //try getting last date time played. If doesn't exists, it's the first play ever
            //Unlock a random daily mission
            DateTime today = DateTime.Now; //Get local date time

            if (string.IsNullOrEmpty(lastDatePlayedString))
            {
                Debug.Log("No previous date played. Unlocking daily mission...");

                firstMission = true;

                PlayerPrefs.SetString("RGNGIHNGREKG", today.ToString(CultureInfo.InvariantCulture));
                UnlockNewDailyMission();
                return;
            }


            //Check if a second has passed since last datetime was played
            //if so, unlock new randomized daily mission
            //Else, load the old daily mission
            DateTime lastDatePlayed = Convert.ToDateTime(lastDatePlayedString, CultureInfo.InvariantCulture);

            TimeSpan timeSpan = today.Subtract(lastDatePlayed);

            Debug.Log("Last date played: " + lastDatePlayed.ToString());
            Debug.Log("Midnight today: " + today.ToString());

            Debug.Log("Span: " + timeSpan.ToString());

            if (timeSpan.TotalSeconds >= 1)
            {
                Debug.Log("New daily mission!");
                UnlockNewDailyMission();
                PlayerPrefs.SetString("RGNGIHNGREKG", today.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                LoadDailyMission();
            }
        }

        private void UnlockNewDailyMission()
        {
            //Unlock a random daily mission
            currentMission = missionContainer.GetRandomMission(out currentDailyMissionIndex);

            Debug.Log("New mission is: " + currentMission.MissionName);

            // dailyMissionCompleted still holds the flag read in Start for the previous mission,
            // so this reports on yesterday before the reset below.
            if (dailyMissionCompleted)
            {
                Debug.Log("Completed mission from yesterday");
            }
            else
            {
                if (!firstMission)
                {
                    Debug.Log("Did not complete mission from yesterday");
                    FacebookAnalyticsManager.Instance.LogEvent("Daily Mission Not Complete Yesterday", currentMission.MissionName);
                }
                else
                {
                    Debug.Log("This is first mission. Impossible to complete mission from yesterday..");
                }
            }

            //Reset finished mission check. The daily mission is now uncompleted
            currentTries = 0;

            PlayerPrefs.SetInt("GFNKHNTHVBFy54", currentTries);
            PlayerPrefs.SetInt("GFNJHTRNFGN", currentDailyMissionIndex);
            PlayerPrefs.SetInt("BFGNNRTHEB", 0);
            // Clearing the saved flag and rereading it leaves dailyMissionCompleted false for the
            // new mission, and also zeroes the saved progress that LoadDailyMission reads back.
            PlayerPrefs.SetInt("439ngHe", 0);

            dailyMissionCompleted = IsDailyMissionCompleted();

            Debug.Log("Daily mission complete? : " + dailyMissionCompleted);

            if (EventContainer.Instance.OnNewDailyMission != null)
            {
                EventContainer.Instance.OnNewDailyMission(currentMission);
            }
        }

        private void LoadDailyMission()
        {
            Debug.Log("No new mission. Loading current daily mission.");
            currentMission = missionContainer.GetMission(currentDailyMissionIndex);
            currentMissionProgress = PlayerPrefs.GetInt("BFGNNRTHEB", 0);

            // Raised instead of OnNewDailyMission, so listeners can tell a reloaded mission from a
            // freshly picked one.
            if (EventContainer.Instance.OnDailyMissionSelected != null)
            {
                EventContainer.Instance.OnDailyMissionSelected(currentMission);
            }
        }
    }
}
