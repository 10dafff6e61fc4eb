/*
 * Signs the player into Google Play Games through Unity's Social API and broadcasts the result on
 * EventContainer.OnSocialLogin. After one successful login, a PlayerPrefs flag makes later
 * launches sign in automatically from Awake. A loading screen is shown from the request until the
 * callback arrives.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

namespace DraraLix.Core
{
    public class SocialManager : MonoBehaviour
    {
        public static SocialManager Instance;

        private int hasLoggedIn;
        public int HasLoggedIn { get { return hasLoggedIn; } }

        private void Awake()
        {
            Instance = this;
            
            hasLoggedIn = PlayerPrefs.GetInt("GNJDFGBE", 0);

            GooglePlayGames.OurUtils.Logger.DebugLogEnabled = true;
            // Activate makes Play Games the active social platform, so it has to run before
            // Authenticate for Social.localUser to go through it.
            GooglePlayGames.PlayGamesPlatform.Activate();

            if (hasLoggedIn == 1)
                Login();
        }

        public void Login()
        {
            if (IsLoggedIn())
            {
                Debug.Log("Already logged in");
                return;
            }

            LoadingScreen.Instance.SetLoading(true);
            UnityEngine.Social.localUser.Authenticate(OnLoginCallback);
        }

        public void Logout()
        {
            PlayGamesPlatform.Instance.SignOut();
        }

        private void OnLoginCallback(bool success)
        {
            if (success)
            {
                // Failure leaves the saved flag as it was, so a player who once succeeded is still
                // signed in automatically on the next launch.
                PlayerPrefs.SetInt("GNJDFGBE", 1);
                Debug.Log("Social Login Success");
            }
            else
            {
                Debug.Log("Social Login Failed");
            }

            if (EventContainer.Instance.OnSocialLogin != null)
                EventContainer.Instance.OnSocialLogin(success);

            LoadingScreen.Instance.SetLoading(false);
        }

        public bool IsLoggedIn()
        {
            return UnityEngine.Social.localUser.authenticated;
        }
    }
}
