// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): prints each event with its fields.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity { Undefined = 0, Debug = 1, Info = 2, Warning = 3, Error = 4, Critical = 5 }

    public static class GameAnalytics
    {
        /// <summary>
        /// Only logs, as do the events below; the SDK sends events to its servers.
        /// </summary>
        public static void Initialize() { Debug.Log("[GameAnalytics] initialized"); }
        public static void NewDesignEvent(string eventName, float eventValue) { Debug.Log("[GameAnalytics] design " + eventName + " = " + eventValue); }
        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Debug.Log("[GameAnalytics] business " + currency + " " + amount + " itemType=" + itemType + " itemId=" + itemId + " cartType=" + cartType);
        }
        public static void NewErrorEvent(GAErrorSeverity severity, string message) { Debug.Log("[GameAnalytics] error " + severity + ": " + message); }
    }
}
