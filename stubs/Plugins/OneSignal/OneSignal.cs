// Stand-in for the OneSignal push SDK (2.x API): prints what it is given; after EndInit the
// device has a generated local player id (kept in PlayerPrefs). No notification ever arrives.
using System;
using UnityEngine;

public static class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    static OSInFocusDisplayOption _inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;
    static string _playerId;

    public static OSInFocusDisplayOption inFocusDisplayType
    {
        get { return _inFocusDisplayType; }
        set { _inFocusDisplayType = value; Debug.Log("[OneSignal] inFocusDisplayType = " + value); }
    }

    public class UnityBuilder
    {
        internal string AppId, GoogleProjectNumber;
        internal NotificationOpened Opened;

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler) { Opened = handler; return this; }

        public void EndInit()
        {
            _playerId = PlayerPrefs.GetString("onesignal_player_id", "");
            if (_playerId == "") { _playerId = Guid.NewGuid().ToString(); PlayerPrefs.SetString("onesignal_player_id", _playerId); }
            Debug.Log("[OneSignal] init app " + AppId + " project " + (GoogleProjectNumber ?? "(none)")
                + (Opened != null ? " with an opened handler" : "") + ", player id " + _playerId);
        }
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        return new UnityBuilder { AppId = appID, GoogleProjectNumber = googleProjectNumber };
    }

    public static void EnableVibrate(bool enable) { Debug.Log("[OneSignal] vibrate " + enable); }
    public static void EnableSound(bool enable) { Debug.Log("[OneSignal] sound " + enable); }
    public static void SendTag(string tagName, string tagValue) { Debug.Log("[OneSignal] tag " + tagName + " = " + tagValue); }

    public static OSPermissionSubscriptionState GetPermissionSubscriptionState()
    {
        // Here subscribed becomes true as soon as EndInit has set a player id, with no push token
        // or notification permission involved. In the OneSignal SDK it also needs both.
        return new OSPermissionSubscriptionState { subscriptionStatus = new OSSubscriptionState { userId = _playerId, subscribed = _playerId != null } };
    }
}

public class OSNotificationOpenedResult { }
public class OSPermissionSubscriptionState { public OSSubscriptionState subscriptionStatus; }
public class OSSubscriptionState { public string userId; public bool subscribed; }
