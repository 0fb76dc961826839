// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics.CustomEvent): prints each custom
// event with its fields.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>Prints the event; one without a name is invalid and not sent.</summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return;
            Debug.Log("[UnityAnalytics] " + customEventName + " {" + (eventData == null ? "" :
                string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value).ToArray())) + "}");
        }
    }
}
