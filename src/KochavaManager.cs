/*
 * Gives the game one scene-level entry point to the Kochava tracker, passing device ID lookups,
 * named events and purchase events through to Kochava.Tracker.
 */
using UnityEngine;

public class KochavaManager : MonoBehaviour
{
    public static KochavaManager Instance;

    private void Awake ()
    {
        Instance = this;
    }

    public string GetKochavaDeviceID ()
    {
        return Kochava.Tracker.GetDeviceId ();
    }

    public void SendEvent (string eventName)
    {
        Kochava.Tracker.SendEvent (eventName);
    }

    public void SendEvent (string eventName, string eventData)
    {
        Kochava.Tracker.SendEvent (eventName, eventData);
    }

    /// <summary>
    /// Builds a typed purchase event named after the product ID; the decimal price is cast to
    /// float, which can round it slightly, for example a localized price of 0.99 becomes the
    /// nearest float value.
    /// </summary>
    public void SendEventPurchase (string productId, decimal price, string currency)
    {
        Kochava.Event purchaseEvent = new Kochava.Event (Kochava.EventType.Purchase);
        purchaseEvent.name = productId;
        purchaseEvent.price = (float)price;
        purchaseEvent.currency = currency;

        Kochava.Tracker.SendEvent (purchaseEvent);
    }
}
