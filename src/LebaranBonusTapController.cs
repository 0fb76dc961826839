using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The Lebaran (Eid) bonus: between BonusStart and BonusEnd (device time, "yyyy-MM-dd HH:mm") taps
/// and THR eggs pay double. The window is read from the clock at start and on resume (IsLoaded
/// after the first read); in between, BonusTime counts down the seconds left with the game's time.
/// OnBonusStarted(true) when the bonus begins, (false) when it ends.
/// </summary>
public class LebaranBonusTapController : MonoBehaviour
{
    public static LebaranBonusTapController Instance { get; private set; }

    public string BonusStart = "2019-06-03 00:00";
    public string BonusEnd = "2019-06-10 00:00";

    public UnityAction<bool> OnBonusStarted = delegate { };

    public bool IsLoaded { get; private set; }
    public bool IsBonusTime { get; private set; }
    public float BonusTime { get; private set; }

    private float _waitTime;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        CheckTime();
    }

    private void OnApplicationPause(bool isPause)
    {
        if (!isPause)
        {
            CheckTime();
        }
    }

    private void Update()
    {
        if (IsBonusTime)
        {
            BonusTime -= Time.deltaTime;
            if (BonusTime <= 0f)
            {
                SetBonus(false, 0f);
            }
        }
        else if (_waitTime > 0f)
        {
            _waitTime -= Time.deltaTime;
            if (_waitTime <= 0f)
            {
                SetBonus(true, (float)(Parse(BonusEnd) - Parse(BonusStart)).TotalSeconds);
            }
        }
    }

    /// <summary>
    /// Opens a one-day bonus window from this minute, to see the bonus outside its dates.
    /// </summary>
    [ContextMenu("Start Lebaran")]
    public void StartBonusNow()
    {
        BonusStart = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        BonusEnd = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        CheckTime();
    }

    private void CheckTime()
    {
        DateTime now = DateTime.Now;
        DateTime start = Parse(BonusStart);
        DateTime end = Parse(BonusEnd);

        _waitTime = now < start ? (float)(start - now).TotalSeconds : 0f;
        SetBonus(now >= start && now < end, now < end ? (float)(end - now).TotalSeconds : 0f);
        IsLoaded = true;
    }

    private void SetBonus(bool isBonus, float time)
    {
        bool changed = isBonus != IsBonusTime;
        IsBonusTime = isBonus;
        BonusTime = isBonus ? time : 0f;
        if (changed)
        {
            OnBonusStarted(isBonus);
        }
    }

    private static DateTime Parse(string time)
    {
        return DateTime.ParseExact(time, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
    }
}
