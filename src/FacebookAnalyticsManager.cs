/*
 * Wraps the Facebook SDK for app activation and analytics events. Awake initializes the SDK or, if
 * it is already initialized, activates the app, and resuming from pause repeats that. Every
 * logging method returns without sending while the SDK is not initialized, so events raised before
 * initialization finishes are dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using DraraLix.Core;

public class FacebookAnalyticsManager : MonoBehaviour
{
    public static FacebookAnalyticsManager Instance;

    private void Awake()
    {
        Instance = this;
        ActivateApp();
    }

    private void ActivateApp()
    {
        if (FB.IsInitialized)
        {
            Debug.Log("Activating app");
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Initalizing Facebook..");
            FB.Init(OnFacebookInitialized);
        }
    }

    private void OnFacebookInitialized()
    {
        Debug.Log("Facebook initialized! - Activating app..");
        FB.ActivateApp();

        // Logged here rather than in Awake because LogEvent discards events until initialization
        // has completed.
        LogEvent("Game Started");
    }

    private void OnApplicationPause(bool pause)
    {
        // Check the pauseStatus to see if we are in the foreground
        // or background
        if (!pause)
        {
            //app resume
            ActivateApp();

        }
    }

    public void LogEvent(string eventName)
    {
        if (!FB.IsInitialized)
        {
            return;
        }

        FB.LogAppEvent(eventName);
    }

    public void LogEvent(string eventName, string paramName, float? sumValue = null)
    {
        if (!FB.IsInitialized)
        {
            return;
        }

        Dictionary<string, object> eventParam = new Dictionary<string, object>();
        // The event name itself is used as the single parameter key, with paramName as its value;
        // sumValue becomes the event's numeric value when given, as with the daily mission tries
        // count.
        eventParam.Add(eventName, paramName);
        FB.LogAppEvent(eventName, sumValue, eventParam);
    }

    public void LogPurchase(decimal priceAmount, string priceCurrencyCode, string packageName)
    {
        if (!FB.IsInitialized)
        {
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("packageName", packageName);

        // The decimal price is narrowed to float for the SDK call.
        FB.LogPurchase((float)priceAmount, priceCurrencyCode, param);
    }

    public void LogCreditsSpend(int goldAmount, string packageName)
    {
        if (!FB.IsInitialized)
        {
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("packageName", packageName);

        FB.LogAppEvent(AppEventName.SpentCredits, goldAmount, param);
    }
}
