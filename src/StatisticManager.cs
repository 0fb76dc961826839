/*
 * Tracks a player's running totals (income, tap income, taps, income per second, the THR total and
 * spending) as BigInteger values. It saves and loads them through PlayerPrefs under keys given a
 * per-city suffix, and fills the statistics screen when the menu raises its opened event. Other
 * controllers feed values in through the Add and Set methods, which can unlock tiers on three
 * five-tier achievement tracks, post progress or a leaderboard score to PlayServiceController and
 * fire OnAchievementUnlock. Awake builds the city suffix that every key uses. Start restores the
 * unlock flags and schedules a full resend of reached achievements.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ScottGarland;

public class StatisticManager : MonoBehaviour
{
    #region Controller Var
    /// <summary>
    /// Display slots filled by RefreshStatistics: indexes 0 to 4 take the five totals, 5 the
    /// first-login age and 6 the elapsed play time, so the array needs at least seven entries.
    /// </summary>
    public Text[] StatisticValues;
    public MenuController MenuController;
    /// <summary>
    /// Its OnTap event is used to capture the first-login day on the first tap after a load that
    /// found none stored.
    /// </summary>
    public TapCounterController TapController;
    /// <summary>
    /// Receives every leaderboard score and achievement progress value this class produces.
    /// </summary>
    public PlayServiceController PlayServiceController;

    #endregion

    #region Statistic Var
    /// <summary>
    /// In-memory totals; SaveStatistics writes the six totals other than _currentCoin, and
    /// LoadStatistics restores those same six.
    /// </summary>
    private BigInteger _totalIncome;
    private BigInteger _incomeTap;
    private BigInteger _totalTap;
    private BigInteger _incomePerSecond;
    private BigInteger _totalTHR;
    private BigInteger _totalSpending;
    private BigInteger _currentCoin;

    /// <summary>
    /// Whole days between a fixed epoch and the first tap, or -1 while no day is stored for this
    /// city.
    /// </summary>
    private int _firstLogin;
    /// <summary>
    /// Start of play as a date-time string, parsed back with Convert.ToDateTime by LoadStatistics
    /// and RefreshStatistics.
    /// </summary>
    private string _playTime;

    private string[] _startDate;
    private string[] _startTime;

    /// <summary>
    /// Key suffix for the current city: empty for city 0, otherwise the number plus an underscore,
    /// e.g. city 2 gives "2_" and so the key tm_total_income2_.
    /// </summary>
    private string _cityIndex;
    /// <summary>
    /// Raw city number, used as the index into the per-city ID arrays of PlayServiceIDMapper.
    /// </summary>
    private int _cityIndexInt;

    #endregion

    #region Achievement Var
    /// <summary>
    /// Receives the tier's key string when a tier unlocks; it starts as an empty handler so it can
    /// be invoked without a null check.
    /// </summary>
    public UnityAction<string> OnAchievementUnlock = new UnityAction<string>(a => {});
    /// <summary>
    /// One flag per tier on each track; index i matches the PlayerPrefs key ending in i+1.
    /// </summary>
    private bool[] _unlockPengusaha = new bool[5];
    private bool[] _unlockArsitek = new bool[5];
    private bool[] _unlockTerminal = new bool[5];
    #endregion

    #region Threshold Var
    /// <summary>
    /// Largest value a leaderboard score can carry; totals above it are posted as Int64.MaxValue
    /// instead of being converted with ToInt64.
    /// </summary>
    private BigInteger THRESHOLD_MAX_LONG = new BigInteger(long.MaxValue.ToString());
    #endregion

    #region MonoBehaviour Method
    /// <summary>
    /// The suffix is built here because every load, save and achievement key depends on it.
    /// </summary>
    private void Awake()
    {
        _cityIndexInt = PlayerPrefs.GetInt("tm_city", 0);
        _cityIndex = (_cityIndexInt != 0) ? _cityIndexInt.ToString() + "_" : string.Empty;
    }

    private void Start()
    {
        // The screen text is rebuilt only when the statistics menu opens, not on every change to a
        // total.
        MenuController.OnStatisticOpened += RefreshStatistics;

        // Restores the tier flags from their per-tier keys, e.g. index 0 of city 2 reads
        // tm_achievement_pengusaha2_1; a missing key counts as locked.
        for (int i = 0; i < _unlockPengusaha.Length; i++)
        {
            _unlockPengusaha[i] = PlayerPrefs.GetInt("tm_achievement_pengusaha"+_cityIndex+(i+1).ToString(), 0) == 1;
        }

        for (int i = 0; i < _unlockArsitek.Length; i++)
        {
            _unlockArsitek[i] = PlayerPrefs.GetInt("tm_achievement_arsitek"+_cityIndex+(i+1).ToString(), 0) == 1;
        }

        for (int i = 0; i < _unlockTerminal.Length; i++)
        {
            _unlockTerminal[i] = PlayerPrefs.GetInt("tm_achievement_terminal"+_cityIndex+(i+1).ToString(), 0) == 1;
        }

        // This runs after the per-tier loads, so a stored tier count can only add unlocks and
        // never clears them.
        CheckPreviousAchievement();

        // Two seconds later, every tier that the current totals meet is posted to the play service
        // again, whether or not it was already flagged.
        Invoke("RefreshAchievement", 2f);
    }

    private void OnApplicationQuit()
    {
        SaveStatistics();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Saves on pause as well, because on mobile an app can be ended while in the background
        // without OnApplicationQuit being called.
        if (pauseStatus)
            SaveStatistics();
    }

    #endregion
    
    #region Public Method
    [ContextMenu("Save First Login")]
    public void SaveFirstLogin()
    {
        // Stores the first-login day once per city; LoadStatistics hooks this method to
        // TapController.OnTap when no day is stored, so it runs on the next tap.
        _firstLogin = PlayerPrefs.GetInt("tm_first_login" + _cityIndex, -1);

        if (_firstLogin == -1)
        {
            // Counts whole days since a fixed epoch; RefreshStatistics and the rate check count
            // from the same epoch, so only the differences between these counts matter.
            var time = DateTime.UtcNow - new DateTime(1990, 1, 1);

            _firstLogin = time.Days;

            PlayerPrefs.SetInt("tm_first_login" + _cityIndex, _firstLogin);

            TapController.OnTap -= SaveFirstLogin; // Supaya dipanggil cuma sekali.
        }
    }

    [ContextMenu("Save Start Time")]
    public void SaveStartPlayTime()
    {
        // "0" marks that no start time is stored; once a value is written this method never
        // overwrites it, so repeated calls keep the first start.
        _playTime = PlayerPrefs.GetString("tm_play_time" + _cityIndex, "0");

        if (_playTime.Equals("0"))
        {
            // UTC is used so that later subtraction from DateTime.UtcNow gives the real elapsed
            // time.
            _playTime = DateTime.UtcNow.ToString("yyyy-M-d HH:mm:ss.fff");
            PlayerPrefs.SetString("tm_play_time" + _cityIndex, _playTime);
        }
    }

    public void SaveStatistics()
    {
        // The totals are stored as decimal strings because they can exceed what SetInt holds;
        // LoadStatistics parses them back with the BigInteger string constructor.
        PlayerPrefs.SetString("tm_total_income" + _cityIndex, _totalIncome.ToString());
        PlayerPrefs.SetString("tm_tap_income" + _cityIndex, _incomeTap.ToString());
        PlayerPrefs.SetString("tm_total_tap" + _cityIndex, _totalTap.ToString());
        PlayerPrefs.SetString("tm_income_per_second" + _cityIndex, _incomePerSecond.ToString());
        PlayerPrefs.SetString("tm_total_thr" + _cityIndex, _totalTHR.ToString());
        PlayerPrefs.SetString("tm_total_spending" + _cityIndex, _totalSpending.ToString());
    }

    [ContextMenu("Load Statistic")]
    public void LoadStatistics()
    {
        // Missing keys default to "0", so a city with nothing saved starts every total at zero.
        _totalIncome = new BigInteger(PlayerPrefs.GetString("tm_total_income" + _cityIndex, "0"));
        _incomeTap = new BigInteger(PlayerPrefs.GetString("tm_tap_income" + _cityIndex, "0"));
        _totalTap = new BigInteger(PlayerPrefs.GetString("tm_total_tap" + _cityIndex, "0"));
        _incomePerSecond = new BigInteger(PlayerPrefs.GetString("tm_income_per_second" + _cityIndex, "0"));
        _totalTHR = new BigInteger(PlayerPrefs.GetString("tm_total_thr" + _cityIndex, "0"));
        _totalSpending = new BigInteger(PlayerPrefs.GetString("tm_total_spending" + _cityIndex, "0"));

        _firstLogin = PlayerPrefs.GetInt("tm_first_login" + _cityIndex, -1);
        // With no stored start time the current time is used, so elapsed play time reads as about
        // zero until SaveStartPlayTime writes one.
        _playTime = PlayerPrefs.GetString("tm_play_time"+_cityIndex, DateTime.UtcNow.ToString());

        // No first-login day is stored yet, so SaveFirstLogin is hooked to the next tap; it
        // unhooks itself after saving.
        if (_firstLogin == -1)
            TapController.OnTap += SaveFirstLogin;

        if (PlayerPrefs.GetInt("tm_has_rate", 0) != 1) // Not rated yet.
        {
            // A start time that lies at least one full day before a fixed cutoff date makes
            // apdcSub.Days positive, and such players skip the bonus and rate prompts entirely.
            DateTime startTime = Convert.ToDateTime(_playTime);
            DateTime apdcStart = new DateTime(2016, 8, 29);
            var apdcSub = apdcStart - startTime;

            if (apdcSub.Days > 0)
                return; // Do nothing.

            // Total whole hours played: Hours holds only the part within the last day, so whole
            // days are added back, e.g. 1 day and 3 hours gives 3 + 24 = 27.
            var subTime = DateTime.UtcNow - startTime;
            int hours = subTime.Hours;

            if (subTime.Days > 0)
                hours += (subTime.Days * 24);

            // After a day of play, the bonus-day popup shows until its flag is set; after that,
            // the rate prompt shows when today's epoch-day count is above tm_last_rate, which
            // defaults to 0 and so passes the first time.
            if(hours >= 24)
            {
                if (PlayerPrefs.GetInt("tm_has_bonus_day2", 0) != 1) // Belum dapet bonus day 2
                {
                    UIManager.Instance.ShowBonusDay2(true);
                }
                else // Sudah claim hari ke 2
                {
                    int lastRate = PlayerPrefs.GetInt("tm_last_rate", 0);
                    subTime = DateTime.UtcNow - new DateTime(1990, 1, 1);

                    if (subTime.Days - lastRate > 0) // Selisih hari 
                    {
                        UIManager.Instance.ShowRateUs(true);
                    }
                }
            }
        }
    }
    #endregion

    #region Private Method
    private void RefreshStatistics()
    {
        // Each total is formatted by NumberModifier from its decimal string; spending and the
        // current coin value are not shown.
        StatisticValues[0].text = NumberModifier.ModifyNumber(_totalIncome.ToString(), true);
        StatisticValues[1].text = NumberModifier.ModifyNumber(_incomeTap.ToString(), true);
        StatisticValues[2].text = NumberModifier.ModifyNumber(_totalTap.ToString(), true);
        StatisticValues[3].text = NumberModifier.ModifyNumber(_incomePerSecond.ToString(), true);
        StatisticValues[4].text = NumberModifier.ModifyNumber(_totalTHR.ToString(), true);

        var day = DateTime.UtcNow - new DateTime(1990, 1, 1);
        int today = day.Days;

        // First-login age in days: a difference of 0 and a difference of 1 get fixed labels, and
        // larger ones a formatted count, e.g. a first day of 9000 and a today of 9010 shows 10
        // with the suffix.
        if (today - _firstLogin == 0)
            StatisticValues[5].text = "Hari ini";
        else if (today - _firstLogin == 1)
            StatisticValues[5].text = "Kemarin";
        else
            StatisticValues[5].text = NumberModifier.ModifyNumber((today - _firstLogin).ToString(), true) + " hari yang lalu";

        // Replaces the text set above when no first login is stored, since that text was computed
        // against -1.
        if (_firstLogin == -1)
            StatisticValues[5].text = "-";

        // Elapsed play time since _playTime, with whole days folded into hours as in
        // LoadStatistics.
        DateTime startTime = Convert.ToDateTime(_playTime);
        var subtime = DateTime.UtcNow - startTime;
        int hours = subtime.Hours;
        int mins = subtime.Minutes;
        int secs = subtime.Seconds;

        if (subtime.Days > 0)
            hours += (subtime.Days * 24);

        // The largest non-zero unit picks the format, e.g. 0 h 5 min 3 s shows only minutes and
        // seconds, while 26 h shows all three units.
        if (hours > 0)
            StatisticValues[6].text = NumberModifier.ModifyNumber(hours.ToString(), true) + " jam " + mins + " menit " + secs + " detik";
        else if (mins > 0)
            StatisticValues[6].text = mins + " menit " + secs + " detik";
        else
            StatisticValues[6].text = secs + " detik";
    }
    #endregion

    #region Connector Method
    /// <summary>
    /// Adds to the tap count and posts the whole running total, not the increment, to this city's
    /// total-tap leaderboard.
    /// </summary>
    public void AddTap(BigInteger tap)
    {
        _totalTap += tap;
        // e.g. a total of 10^19 is above long.MaxValue, which is about 9.22 × 10^18, so
        // Int64.MaxValue is posted instead.
        if (_totalTap > THRESHOLD_MAX_LONG)
            PlayServiceController.AddScore(PlayServiceIDMapper.LeadTotalTap[_cityIndexInt], Int64.MaxValue);
        else
            PlayServiceController.AddScore(PlayServiceIDMapper.LeadTotalTap[_cityIndexInt], BigInteger.ToInt64(_totalTap));
    }

    /// <summary>
    /// Replaces the coin value instead of adding to it, then posts it to the current-coin
    /// leaderboard; this class neither saves nor loads the value.
    /// </summary>
    public void SetCurrentCoin(BigInteger coin)
    {
        _currentCoin = coin;
        if (_currentCoin > THRESHOLD_MAX_LONG)
            PlayServiceController.AddScore(PlayServiceIDMapper.LeadCurrentCoin[_cityIndexInt], Int64.MaxValue);
        else
            PlayServiceController.AddScore(PlayServiceIDMapper.LeadCurrentCoin[_cityIndexInt], BigInteger.ToInt64(_currentCoin));
    }

    /// <summary>
    /// Each tier check stands alone, so one large income can unlock several tiers in a single call,
    /// lowest first; a tier's flag keeps it from firing twice.
    /// </summary>
    public void AddIncome(BigInteger income)
    {
        _totalIncome += income;

        #region Pengusaha
        if (!_unlockPengusaha[0] && _totalIncome >= new BigInteger("1000000"))
        {
            // Posts 100 percent progress, then sets the in-memory flag and the per-tier key so the
            // unlock survives a restart, and finally notifies listeners with the tier's key
            // string.
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.CalonPengusaha[_cityIndexInt], 100d);
            _unlockPengusaha[0] = true;
            PlayerPrefs.SetInt("tm_achievement_pengusaha" + _cityIndex + "1", 1);
            OnAchievementUnlock("calon_pengusaha");
        }
        if (!_unlockPengusaha[1] && _totalIncome >= new BigInteger("10000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.PengusahaBaru[_cityIndexInt], 100d);
            _unlockPengusaha[1] = true;
            PlayerPrefs.SetInt("tm_achievement_pengusaha" + _cityIndex + "2", 1);
            OnAchievementUnlock("pengusaha_baru");
        }
        if (!_unlockPengusaha[2] && _totalIncome >= new BigInteger("100000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.PengusahaHandal[_cityIndexInt], 100d);
            _unlockPengusaha[2] = true;
            PlayerPrefs.SetInt("tm_achievement_pengusaha" + _cityIndex + "3", 1);
            OnAchievementUnlock("pengusaha_handal");
        }
        if (!_unlockPengusaha[3] && _totalIncome >= new BigInteger("1000000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.PengusahaSukses[_cityIndexInt], 100d);
            _unlockPengusaha[3] = true;
            PlayerPrefs.SetInt("tm_achievement_pengusaha" + _cityIndex + "4", 1);
            OnAchievementUnlock("pengusaha_sukses");
        }
        if (!_unlockPengusaha[4] && _totalIncome >= new BigInteger("1000000000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.PengusahaSuper[_cityIndexInt], 100d);
            _unlockPengusaha[4] = true;
            PlayerPrefs.SetInt("tm_achievement_pengusaha" + _cityIndex + "5", 1);
            OnAchievementUnlock("pengusaha_super");
        } 
        #endregion
    }

    /// <summary>
    /// AddIncome does not post a score, so this is the only place where the income total goes to
    /// the all-coin leaderboard.
    /// </summary>
    public void PostTotalIncome()
    {
        if (_totalIncome > THRESHOLD_MAX_LONG)
            PlayServiceController.AddScore(PlayServiceIDMapper.LeadAllCoin[_cityIndexInt], Int64.MaxValue);
        else
            PlayServiceController.AddScore(PlayServiceIDMapper.LeadAllCoin[_cityIndexInt], BigInteger.ToInt64(_totalIncome));
    }

    /// <summary>
    /// Uses the same tier pattern as AddIncome, applied to the spending total, with thresholds from
    /// 10,000 up to 10^15.
    /// </summary>
    public void AddSpending(BigInteger spending)
    {
        _totalSpending += spending;

        #region Arsitek
        if (!_unlockArsitek[0] && _totalSpending >= new BigInteger("10000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.CalonArsitek[_cityIndexInt], 100d);
            _unlockArsitek[0] = true;
            PlayerPrefs.SetInt("tm_achievement_arsitek" + _cityIndex + "1", 1);
            OnAchievementUnlock("calon_arsitek");
        }

        if (!_unlockArsitek[1] && _totalSpending >= new BigInteger("1000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.ArsitekBaru[_cityIndexInt], 100d);
            _unlockArsitek[1] = true;
            PlayerPrefs.SetInt("tm_achievement_arsitek" + _cityIndex + "2", 1);
            OnAchievementUnlock("arsitek_baru");
        }

        if (!_unlockArsitek[2] && _totalSpending >= new BigInteger("1000000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.ArsitekHandal[_cityIndexInt], 100d);
            _unlockArsitek[2] = true;
            PlayerPrefs.SetInt("tm_achievement_arsitek" + _cityIndex + "3", 1);
            OnAchievementUnlock("arsitek_handal");
        }

        if (!_unlockArsitek[3] && _totalSpending >= new BigInteger("1000000000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.ArsitekSukses[_cityIndexInt], 100d);
            _unlockArsitek[3] = true;
            PlayerPrefs.SetInt("tm_achievement_arsitek" + _cityIndex + "4", 1);
            OnAchievementUnlock("arsitek_sukses");
        }

        if (!_unlockArsitek[4] && _totalSpending >= new BigInteger("1000000000000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.ArsitekSuper[_cityIndexInt], 100d);
            _unlockArsitek[4] = true;
            PlayerPrefs.SetInt("tm_achievement_arsitek" + _cityIndex + "5", 1);
            OnAchievementUnlock("arsitek_super");
        } 
        #endregion
    }

    /// <summary>
    /// Sets income per second to the new value instead of adding to it; a later drop below a
    /// threshold never relocks a tier, and each call ends by posting the score through PostCPS.
    /// </summary>
    public void SetCPS(BigInteger cps)
    {
        _incomePerSecond = cps;

        #region Terminal
        if (!_unlockTerminal[0] && _incomePerSecond >= new BigInteger("1000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.TempatNgetem[_cityIndexInt], 100d);
            _unlockTerminal[0] = true;
            PlayerPrefs.SetInt("tm_achievement_terminal"+_cityIndex+"1", 1);
            OnAchievementUnlock("tempat_ngetem");
        }

        if (!_unlockTerminal[1] && _incomePerSecond >= new BigInteger("10000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.Pangkalan[_cityIndexInt], 100d);
            _unlockTerminal[1] = true;
            PlayerPrefs.SetInt("tm_achievement_terminal" + _cityIndex + "2", 1);
            OnAchievementUnlock("pangkalan");
        }

        if (!_unlockTerminal[2] && _incomePerSecond >= new BigInteger("100000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.TerminalKecil[_cityIndexInt], 100d);
            _unlockTerminal[2] = true;
            PlayerPrefs.SetInt("tm_achievement_terminal" + _cityIndex + "3", 1);
            OnAchievementUnlock("terminal_kecil");
        }

        if (!_unlockTerminal[3] && _incomePerSecond >= new BigInteger("1000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.TerminalBesar[_cityIndexInt], 100d);
            _unlockTerminal[3] = true;
            PlayerPrefs.SetInt("tm_achievement_terminal" + _cityIndex + "4", 1);
            OnAchievementUnlock("terminal_besar");
        }

        if (!_unlockTerminal[4] && _incomePerSecond >= new BigInteger("1000000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.TerminalSuper[_cityIndexInt], 100d);
            _unlockTerminal[4] = true;
            PlayerPrefs.SetInt("tm_achievement_terminal" + _cityIndex + "5", 1);
            OnAchievementUnlock("terminal_super");
        } 
        #endregion

        PostCPS();
    }

    public void PostCPS()
    {
        // Clamped like the other leaderboard posts, because ToInt64 can only represent values up
        // to long.MaxValue.
        if(_incomePerSecond > THRESHOLD_MAX_LONG)
            PlayServiceController.AddScore(PlayServiceIDMapper.LeadCPS[_cityIndexInt], Int64.MaxValue);
        else
            PlayServiceController.AddScore(PlayServiceIDMapper.LeadCPS[_cityIndexInt], BigInteger.ToInt64(_incomePerSecond));
    }

    /// <summary>
    /// Reads the stored day again and overwrites the cached field, so the result includes a
    /// SaveFirstLogin call made after loading.
    /// </summary>
    public int GetFirstLogin()
    {
        _firstLogin = PlayerPrefs.GetInt("tm_first_login" + _cityIndex, -1);
        return _firstLogin;
    }

    /// <summary>
    /// This total is only added to here and saved by SaveStatistics; no achievement or leaderboard
    /// reads it.
    /// </summary>
    public void AddIncomeTap(BigInteger income)
    {
        _incomeTap += income;
    }

    public void AddTotalTHR(BigInteger thr)
    {
        _totalTHR += thr;
    }

    public BigInteger GetCPS()
    {
        return _incomePerSecond;
    }

    #region Achievement
    /// <summary>
    /// Unlike the Add and Set paths, this posts progress for every reached tier on each call,
    /// including tiers already flagged; the local flag, the key and the event still fire only for
    /// tiers that are newly reached.
    /// </summary>
    private void RefreshAchievement()
    {
        if (_totalIncome >= new BigInteger("1000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.CalonPengusaha[_cityIndexInt], 100d);
            if (!_unlockPengusaha[0])
            {
                _unlockPengusaha[0] = true;
                PlayerPrefs.SetInt("tm_achievement_pengusaha" + _cityIndex + "1", 1);
                OnAchievementUnlock("calon_pengusaha");
            }
        }

        if (_totalIncome >= new BigInteger("10000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.PengusahaBaru[_cityIndexInt], 100d);
            if (!_unlockPengusaha[1])
            {
                _unlockPengusaha[1] = true;
                PlayerPrefs.SetInt("tm_achievement_pengusaha" + _cityIndex + "2", 1);
                OnAchievementUnlock("pengusaha_baru");
            }
        }

        if (_totalIncome >= new BigInteger("100000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.PengusahaHandal[_cityIndexInt], 100d);
            if (!_unlockPengusaha[2])
            {
                _unlockPengusaha[2] = true;
                PlayerPrefs.SetInt("tm_achievement_pengusaha" + _cityIndex + "3", 1);
                OnAchievementUnlock("pengusaha_handal");
            }
        }

        if (_totalIncome >= new BigInteger("1000000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.PengusahaSukses[_cityIndexInt], 100d);
            if (!_unlockPengusaha[3])
            {
                _unlockPengusaha[3] = true;
                PlayerPrefs.SetInt("tm_achievement_pengusaha" + _cityIndex + "4", 1);
                OnAchievementUnlock("pengusaha_sukses");
            }
        }

        if (_totalIncome >= new BigInteger("1000000000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.PengusahaSuper[_cityIndexInt], 100d);
            if (!_unlockPengusaha[4])
            {
                _unlockPengusaha[4] = true;
                PlayerPrefs.SetInt("tm_achievement_pengusaha" + _cityIndex + "5", 1);
                OnAchievementUnlock("pengusaha_super");
            }
        }

        // The spending tiers use the same thresholds as AddSpending.
        if (_totalSpending >= new BigInteger("10000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.CalonArsitek[_cityIndexInt], 100d);
            if (!_unlockArsitek[0])
            {
                _unlockArsitek[0] = true;
                PlayerPrefs.SetInt("tm_achievement_arsitek" + _cityIndex + "1", 1);
                OnAchievementUnlock("calon_arsitek");
            }
        }

        if (_totalSpending >= new BigInteger("1000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.ArsitekBaru[_cityIndexInt], 100d);
            if (!_unlockArsitek[1])
            {
                _unlockArsitek[1] = true;
                PlayerPrefs.SetInt("tm_achievement_arsitek" + _cityIndex + "2", 1);
                OnAchievementUnlock("arsitek_baru");
            }
        }

        if (_totalSpending >= new BigInteger("1000000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.ArsitekHandal[_cityIndexInt], 100d);
            if (!_unlockArsitek[2])
            {
                _unlockArsitek[2] = true;
                PlayerPrefs.SetInt("tm_achievement_arsitek" + _cityIndex + "3", 1);
                OnAchievementUnlock("arsitek_handal");
            }
        }

        if (_totalSpending >= new BigInteger("1000000000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.ArsitekSukses[_cityIndexInt], 100d);
            if (!_unlockArsitek[3])
            {
                _unlockArsitek[3] = true;
                PlayerPrefs.SetInt("tm_achievement_arsitek" + _cityIndex + "4", 1);
                OnAchievementUnlock("arsitek_sukses");
            }
        }

        if (_totalSpending >= new BigInteger("1000000000000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.ArsitekSuper[_cityIndexInt], 100d);
            if (!_unlockArsitek[4])
            {
                _unlockArsitek[4] = true;
                PlayerPrefs.SetInt("tm_achievement_arsitek" + _cityIndex + "5", 1);
                OnAchievementUnlock("arsitek_super");
            }
        }

        // The income-per-second tiers use the same thresholds as SetCPS.
        if (_incomePerSecond >= new BigInteger("1000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.TempatNgetem[_cityIndexInt], 100d);
            if (!_unlockTerminal[0])
            {
                _unlockTerminal[0] = true;
                PlayerPrefs.SetInt("tm_achievement_terminal" + _cityIndex + "1", 1);
                OnAchievementUnlock("tempat_ngetem");
            }
        }

        if (_incomePerSecond >= new BigInteger("10000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.Pangkalan[_cityIndexInt], 100d);
            if (!_unlockTerminal[1])
            {
                _unlockTerminal[1] = true;
                PlayerPrefs.SetInt("tm_achievement_terminal" + _cityIndex + "2", 1);
                OnAchievementUnlock("pangkalan");
            }
        }

        if (_incomePerSecond >= new BigInteger("100000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.TerminalKecil[_cityIndexInt], 100d);
            if (!_unlockTerminal[2])
            {
                _unlockTerminal[2] = true;
                PlayerPrefs.SetInt("tm_achievement_terminal" + _cityIndex + "3", 1);
                OnAchievementUnlock("terminal_kecil");
            }
        }

        if (_incomePerSecond >= new BigInteger("1000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.TerminalBesar[_cityIndexInt], 100d);
            if (!_unlockTerminal[3])
            {
                _unlockTerminal[3] = true;
                PlayerPrefs.SetInt("tm_achievement_terminal" + _cityIndex + "4", 1);
                OnAchievementUnlock("terminal_besar");
            }
        }

        if (_incomePerSecond >= new BigInteger("1000000000"))
        {
            PlayServiceController.AddProgressAchievement(PlayServiceIDMapper.TerminalSuper[_cityIndexInt], 100d);
            if (!_unlockTerminal[4])
            {
                _unlockTerminal[4] = true;
                PlayerPrefs.SetInt("tm_achievement_terminal" + _cityIndex + "5", 1);
                OnAchievementUnlock("terminal_super");
            }
        }
    }

    /// <summary>
    /// Reads one count key per track that has no tier number on the end, and treats its value as
    /// the number of tiers unlocked in order. It marks tiers 1 to N and writes their per-tier keys,
    /// e.g. a stored 3 sets indexes 0 to 2.
    /// </summary>
    private void CheckPreviousAchievement()
    {
        int pengusahaUnlocked = PlayerPrefs.GetInt("tm_achievement_pengusaha" + _cityIndex, 0);
        int arsitekUnlocked = PlayerPrefs.GetInt("tm_achievement_arsitek" + _cityIndex, 0);
        int terminalUnlocked = PlayerPrefs.GetInt("tm_achievement_terminal" + _cityIndex, 0);

        if (pengusahaUnlocked > 0)
        {
            for (int i = 1; i <= pengusahaUnlocked ; i++)
		    {
                _unlockPengusaha[i - 1] = true;
                PlayerPrefs.SetInt("tm_achievement_pengusaha" + _cityIndex + i.ToString(), 1);
		    }
        }

        if (arsitekUnlocked > 0)
        {
            for (int i = 1; i <= arsitekUnlocked; i++)
            {
                _unlockArsitek[i - 1] = true;
                PlayerPrefs.SetInt("tm_achievement_arsitek" + _cityIndex + i.ToString(), 1);
            }
        }

        if (terminalUnlocked > 0)
        {
            for (int i = 1; i <= terminalUnlocked; i++)
            {
                _unlockTerminal[i - 1] = true;
                PlayerPrefs.SetInt("tm_achievement_terminal" + _cityIndex + i.ToString(), 1);
            }
        }
    }
    #endregion
    #endregion
}
