// Stand-in for the Kochava tracker: a device id made on first request, and events logged instead of sent.
using System;
using UnityEngine;

namespace Kochava
{
    public enum EventType
    {
        Purchase
    }

    public class Event
    {
        internal readonly EventType type;
        public string name;
        public float price;
        public string currency;

        public Event(EventType type)
        {
            this.type = type;
        }
    }

    public static class Tracker
    {
        private static string deviceId;

        static Tracker()
        {
            Host.Resetting += () => deviceId = null;
        }

        /// <summary>
        /// The id lives only in memory, so each run and each Host.Resetting gives a new one, unlike
        /// the SDK, which keeps its device id across launches.
        /// </summary>
        public static string GetDeviceId()
        {
            if (deviceId == null)
                deviceId = Guid.NewGuid().ToString("N");
            Debug.Log("Kochava: GetDeviceId " + deviceId);
            return deviceId;
        }

        public static void SendEvent(string eventName)
        {
            Debug.Log("Kochava: SendEvent " + eventName);
        }

        public static void SendEvent(string eventName, string eventData)
        {
            Debug.Log("Kochava: SendEvent " + eventName + " " + eventData);
        }

        public static void SendEvent(Event kochavaEvent)
        {
            Debug.Log("Kochava: SendEvent " + kochavaEvent.type + " " + kochavaEvent.name + " " + kochavaEvent.price + " " + kochavaEvent.currency);
        }
    }
}
