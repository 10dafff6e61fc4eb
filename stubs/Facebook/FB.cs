// Stand-in for the Facebook SDK: initialization and app events, logged instead of sent.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class AppEventName
    {
        public const string SpentCredits = "fb_mobile_spent_credits";
    }

    public static class FB
    {
        static FB()
        {
            Host.Resetting += () => IsInitialized = false;
        }

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Unlike the SDK, which reads the app id from its Facebook settings, this reads none and
        /// cannot fail; onInitComplete runs through Host.Later after IsInitialized turns true.
        /// </summary>
        public static void Init(InitDelegate onInitComplete)
        {
            Debug.Log("Facebook: Init");
            Host.Later(() =>
            {
                IsInitialized = true;
                onInitComplete();
            });
        }

        public static void ActivateApp()
        {
            Debug.Log("Facebook: ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("Facebook: LogAppEvent " + logEvent + " " + valueToSum + " " + Join(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("Facebook: LogPurchase " + logPurchase + " " + currency + " " + Join(parameters));
        }

        private static string Join(Dictionary<string, object> parameters)
        {
            return parameters == null ? string.Empty : string.Join(" ", parameters);
        }
    }
}
