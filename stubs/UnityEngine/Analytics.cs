// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics.CustomEvent): prints each custom
// event with its fields.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, InvalidData }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            Debug.Log("[UnityAnalytics] " + customEventName + " {" + (eventData == null ? "" :
                string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value).ToArray())) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
