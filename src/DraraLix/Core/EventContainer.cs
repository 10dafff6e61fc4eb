/*
 * Central hub of public Action delegates that other managers subscribe to and raise. These cover
 * gameplay, ads, audio settings, social login, localization, daily missions and in-app purchases.
 * It also tracks the current and previous GameState. SetState raises the exit event with the old
 * state, records both, then raises the enter event with the new one. Instance is set in Awake, so
 * subscribers that use it in their own Awake depend on this Awake running first.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace DraraLix.Core
{
    public class EventContainer : MonoBehaviour
    {
        #region Gameplay related
        public System.Action OnGameStart;
        public System.Action OnGameEnded;
        public System.Action OnDeath;
        public System.Action OnCurrencyPickup;
        public System.Action OnRemoveAd;
        public System.Action OnRewardAdLoaded;
        public System.Action OnRewardAdFailedLoad;
        public System.Action OnRewardAdClosed;
        public System.Action<PopupType> OnPopupShow;
        public System.Action<int> OnRewardAdComplete;
        public System.Action OnRewardAdFailed;
        public System.Action<bool> OnMusicChange;
        public System.Action<bool> OnSoundChange;
        public System.Action<bool> OnSoundEffectsChange;
        /// <summary>
        /// Carries the score and the leaderboard id; LeaderboardManager attaches PostScore to it
        /// directly.
        /// </summary>
        public System.Action<long, string> OnNewHighscore;
        public System.Action<int> OnNewScore;
        public System.Action<int> OnNewSkinEarned;
        public System.Action<int> OnNewSkinSelected;
        #endregion

        #region State related
        public System.Action<GameState> OnGamestateEnter;
        public System.Action<GameState> OnGamestateExit;
        #endregion

        #region Google Play Services related
        public System.Action<bool> OnSocialLogin;
        #endregion

        #region Heads Up Overlay Popups
        public System.Action OnContinueInitiated;
        #endregion

        #region Localization
        public System.Action<bool> OnLocalizationDataLoaded;
        #endregion

        #region Banner Ad
        public System.Action OnBannerAdLoaded;
        #endregion

        #region Daily Missions
        public System.Action<DailyMission> OnDailyMissionSelected;
        public System.Action<DailyMission> OnNewDailyMission;
        public System.Action<DailyMission> OnDailyMissionCompleted;
        #endregion

        #region IAP
        public System.Action<ProductCollection> OnProductsReady;
        public System.Action<Product, int> OnProductBought;
        public System.Action<PurchaseFailureReason> OnProductBoughtFailed;
        #endregion

        [SerializeField]
        private GameState currentState;
        [SerializeField]
        private GameState previousState;

        /// <summary>
        /// Assigned in Awake; a later EventContainer replaces the reference.
        /// </summary>
        private static EventContainer instance;
        public static EventContainer Instance { get { return instance; } }

        public GameState CurrentState { get { return currentState; } }
        public GameState PreviousState { get { return previousState; } }

        void Awake()
        {
            instance = this;
        }

        public void SetState(GameState state)
        {
            Debug.Log("Changing state from: " + CurrentState + " to: " + state);

            // Exit listeners still see currentState as the old state, because the fields change
            // only after this call.
            if (OnGamestateExit != null)
                OnGamestateExit(currentState);
            
            previousState = currentState;
            currentState = state;

            // Enter listeners can read PreviousState to know which state was left.
            if (OnGamestateEnter != null)
                OnGamestateEnter(currentState);

        }
    }
}
