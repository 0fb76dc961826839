// Stand-in for the Google Analytics for Unity plugin (GoogleAnalyticsV4, EventHitBuilder): prints
// each event hit with its fields.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    /// <summary>
    /// Only logs the hit; the plugin sends it to Google Analytics.
    /// </summary>
    public void LogEvent(EventHitBuilder builder)
    {
        Debug.Log("[GoogleAnalytics] event category=" + builder.Category + " action=" + builder.Action
            + (builder.Label != null ? " label=" + builder.Label : "") + (builder.Value != null ? " value=" + builder.Value : ""));
    }
}

public class EventHitBuilder
{
    internal string Category = "", Action = "", Label;
    internal long? Value;

    public EventHitBuilder SetEventCategory(string eventCategory) { Category = eventCategory; return this; }
    public EventHitBuilder SetEventAction(string eventAction) { Action = eventAction; return this; }
    public EventHitBuilder SetEventLabel(string eventLabel) { Label = eventLabel; return this; }
    public EventHitBuilder SetEventValue(long eventValue) { Value = eventValue; return this; }
}
