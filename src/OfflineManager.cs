/*
 * Computes the coins earned while the app was away and reports them through OnOfflineCalcDone.
 * GetOfflineProd starts a time check, and the checker's callbacks lead either to the error path or
 * to OnGetOfflineProd with a cheating flag. OnGetOfflineProd reads the last saved timestamp and
 * needs at least Delay seconds to have passed. It then works out the reward from saved production
 * values, saves a new timestamp and invokes the callback. All saved values use ObscuredPrefs keys
 * with a city suffix.
 */
using ScottGarland;
using UnityEngine;

public class OfflineManager : MonoBehaviour {
    public TimeCheatPrevention TimeChecker;
    public UnityEngine.Events.UnityAction<bool, string, int> OnOfflineCalcDone = (bool success, string coinValue, int timeLapsedSec) => { };
    public int Delay = 180;

    private bool _isProcessing; // to avoid duplicate processing

    private void Awake() {
        _isProcessing = false;

        if (TimeChecker == null) {
            // When no checker is assigned in the inspector, one is created on its own GameObject.
            TimeChecker = new GameObject("Time Checker").AddComponent<TimeCheatPrevention>();
        }
    }

    private void Start() {
        TimeChecker.OnDifferentTimeDetected += TimeCheckFail;
        TimeChecker.OnGetOfflineProduction += TimeCheckSuccess;
        TimeChecker.OnError += FailedToContactTimeServer;
    }

    public void GetOfflineProd() {
        // The flag blocks repeat requests until one of the checker callbacks clears it.
        if (!_isProcessing) {
            _isProcessing = true;
            TimeChecker.CheckTimeDiff();
        }
    }

    public void SetOfflineTimestamp() {
        // City 0 adds no suffix, so keys read "tap_offtime" for it and "tap_offtime3" for city 3.
        string city = PlayerPrefs.GetInt("tm_city", 0) == 0 ? string.Empty : PlayerPrefs.GetInt("tm_city", 0).ToString();

        int timestamp = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
        int offlineTime = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("tap_offtime" + city, 0);
        int timeDiff = timestamp - offlineTime;

        // The stamp is only overwritten when the clock has not moved behind the saved value.
        if (timeDiff >= 0)
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("tap_offtime" + city, timestamp);
    }

    private void TimeCheckFail(int deltaTime) {
        _isProcessing = false;
        OnGetOfflineProd(true);
    }

    private void TimeCheckSuccess() {
        _isProcessing = false;
        OnGetOfflineProd(false);
    }

    private void FailedToContactTimeServer() {
        _isProcessing = false;

        SetOfflineTimestamp();
        OnOfflineCalcDone.Invoke(false, "0", 0);
    }

    private void OnGetOfflineProd(bool isCheating) {
        string city = PlayerPrefs.GetInt("tm_city", 0) == 0 ? string.Empty : PlayerPrefs.GetInt("tm_city", 0).ToString();

        int timestamp = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
        // A missing saved value defaults to now, which gives a difference of 0 and returns early.
        int offlineTime = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("tap_offtime" + city, timestamp);
        int timeDiff = timestamp - offlineTime;

        // This early return invokes no callback and saves no new timestamp.
        if (timeDiff < Delay)
            return;

        // The cap is 168 hours, which is 604800 seconds.
        int maxPeriodOffline = (int)new System.TimeSpan(168, 0, 0).TotalSeconds;
        int period = timeDiff <= maxPeriodOffline ? timeDiff : maxPeriodOffline;

        // A detected time mismatch drops the cap and uses the full difference.
        if (isCheating)
            period = timeDiff;

        string produceInSec = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("tap_gpi10" + city, "0");
        BigInteger offlineGain = new BigInteger(produceInSec);
        int offlinePerc = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("tap_gpp" + city, 20);

        // A percentage of -100 makes the result negative.
        if (isCheating)
            offlinePerc = -100;

        // Integer division truncates at each step: a gain of 5000, 20 percent and 3600 seconds
        // give 5000*20*3600/100/1000 = 3600.
        BigInteger moneyToGet = offlineGain * offlinePerc * period / 100 / 1000;

        SetOfflineTimestamp();
        OnOfflineCalcDone.Invoke(true, moneyToGet.ToString(), period);
    }
}
