// Stand-in for Unity Ads (UnityEngine.Advertisements, rewarded video): an ad is always ready; a
// shown ad finishes on the next frame. A test's own call can set Advertisement.NextResult to make
// the next shown ad skip or fail.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Test hook: the result of the next shown ad (then back to Finished).</summary>
        public static ShowResult NextResult = ShowResult.Finished;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
            Debug.Log("[UnityAds] initialized game " + gameId + (testMode ? " (test mode)" : ""));
        }

        public static bool IsReady(string placementId = null) { return true; }

        public static void Show(string placementId = null, ShowOptions options = null)
        {
            ShowResult result = NextResult;
            NextResult = ShowResult.Finished;
            Debug.Log("[UnityAds] showing " + (placementId ?? "default placement"));
            Host.NextFrame(() =>
            {
                Debug.Log("[UnityAds] " + (placementId ?? "default placement") + ": " + result);
                if (options != null && options.resultCallback != null) options.resultCallback(result);
            });
        }
    }
}
