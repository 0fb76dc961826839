using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Google Play Games for the signed-in player: leaderboard scores, achievements and one saved game
/// that holds the save keys of every city (levels, coins, statistics, unlocked cities). A loaded
/// save waits in IsHasSaveToLoad until the game restarts from scene 0, where the splash screen
/// writes it over the local keys (OverrideDataWithCloud) before the main menu.
/// </summary>
public class PlayServiceController : MonoBehaviour
{
    public const string AUTOSAVE_ACTIVATED = "tm_autosave_active";
    /// <summary>
    /// When the data of the last applied cloud save was made, in Unix seconds.
    /// </summary>
    private const string SAVE_CLOUD_TIME = "tm_cloud_time";

    public string SaveName = "juragan_terminal";
    public float AutoSaveInterval = 300f;

    public UnityAction<bool> OnCloudSaveSaved = (bool success) => { };
    public UnityAction<bool> OnCloudSaveLoaded = (bool success) => { };

    private static string _saveToLoad;
    public static bool IsHasSaveToLoad { get { return !string.IsNullOrEmpty(_saveToLoad); } }

    private string _foundSave;
    private bool _isAutoSave;
    private float _autoSaveCounter;

    void Awake()
    {
        if (!(Social.Active is PlayGamesPlatform))
        {
            PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build());
            PlayGamesPlatform.Activate();
        }
        _isAutoSave = PlayerPrefs.GetInt(AUTOSAVE_ACTIVATED, 0) == 1;
        _autoSaveCounter = AutoSaveInterval;
    }

    /// <summary>
    /// A save on the server made after this game's data (another device, or a new install) is
    /// offered in the conflict popup with its time.
    /// </summary>
    void Start()
    {
        ConflictCloudLoad popup = UIManager.Instance.ConflictCloudLoadPopup;
        popup.AcceptButton.onClick.AddListener(AcceptFoundSave);
        int localTime = LocalTime();
        ReadCloud((success, data) =>
        {
            if (success && SaveTime(data) > localTime)
            {
                _foundSave = data;
                popup.ShowConflictPopup(new DateTime(1970, 1, 1).AddSeconds(SaveTime(data)).ToLocalTime().ToString("dd/MM/yyyy HH:mm"));
            }
        });
    }

    void Update()
    {
        if (_isAutoSave)
        {
            _autoSaveCounter -= Time.deltaTime;
            if (_autoSaveCounter <= 0)
            {
                _autoSaveCounter = AutoSaveInterval;
                Save(false);
            }
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && _isAutoSave)
        {
            Save(false);
        }
    }

    #region Scores
    /// <summary>
    /// Reported whenever the player is signed in; the leaderboard keeps the best score itself.
    /// </summary>
    public void AddScore(string leaderboardId, long score)
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(score, leaderboardId, null);
        }
    }

    public void AddProgressAchievement(string achievementId, double progress)
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportProgress(achievementId, progress, null);
        }
    }

    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievement()
    {
        Social.ShowAchievementsUI();
    }
    #endregion

    #region Cloud Save
    public void SaveGameOnCloud()
    {
        Save(true);
    }

    public void LoadGameOnCloud()
    {
        ReadCloud((success, data) =>
        {
            if (success)
            {
                _saveToLoad = data;
            }
            OnCloudSaveLoaded(success);
        });
    }

    /// <summary>
    /// After a cloud load the game keeps the server's save up to date by itself: every
    /// AutoSaveInterval seconds and when the app goes to the background.
    /// </summary>
    public void ActiveAutoSave()
    {
        _isAutoSave = true;
        PlayerPrefs.SetInt(AUTOSAVE_ACTIVATED, 1);
    }

    /// <summary>
    /// Writes the loaded save over the local keys; keys the save does not hold are cleared.
    /// </summary>
    public static void OverrideDataWithCloud()
    {
        Dictionary<string, string[]> saved = new Dictionary<string, string[]>();
        foreach (string line in _saveToLoad.Split('\n'))
        {
            string[] entry = line.Split('\t');
            if (entry.Length == 3)
            {
                saved[entry[1]] = entry;
            }
        }
        foreach (string[] key in SaveKeys().ToList())
        {
            if (saved.ContainsKey(key[1]))
            {
                continue;
            }
            if (key[0][0] == 'p')
            {
                PlayerPrefs.DeleteKey(key[1]);
            }
            else
            {
                SetValue(key[0], key[1], "0");
            }
        }
        foreach (string[] entry in saved.Values)
        {
            SetValue(entry[0], entry[1], entry[2]);
        }
        PlayerPrefs.SetInt(SAVE_CLOUD_TIME, SaveTime(_saveToLoad));
        _saveToLoad = null;
        Debug.Log("Cloud save applied: " + saved.Count + " keys");
    }

    private void AcceptFoundSave()
    {
        if (_foundSave == null)
        {
            return;
        }
        _saveToLoad = _foundSave;
        _foundSave = null;
        UIManager.Instance.ConflictCloudLoadPopup.ShowNotif(false);
        OnCloudSaveLoaded(true);
    }

    private void Save(bool report)
    {
        ClickerManager.Instance.SaveData();
        byte[] data = Encoding.UTF8.GetBytes(CaptureData());
        ISavedGameClient client = PlayGamesPlatform.Instance.SavedGame;
        client.OpenWithAutomaticConflictResolution(SaveName, DataSource.ReadNetworkOnly, ConflictResolutionStrategy.UseMostRecentlySaved, (status, meta) =>
        {
            if (status != SavedGameRequestStatus.Success)
            {
                SaveDone(report, status);
                return;
            }
            SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder()
                .WithUpdatedDescription("Juragan Terminal " + DateTime.Now.ToString("dd/MM/yyyy HH:mm")).Build();
            client.CommitUpdate(meta, update, data, (commitStatus, saved) => SaveDone(report, commitStatus));
        });
    }

    private void SaveDone(bool report, SavedGameRequestStatus status)
    {
        Debug.Log("Cloud save: " + status);
        if (report)
        {
            OnCloudSaveSaved(status == SavedGameRequestStatus.Success);
        }
    }

    /// <summary>
    /// Reads the saved game; an empty one (never saved) counts as a failure.
    /// </summary>
    private void ReadCloud(Action<bool, string> onRead)
    {
        ISavedGameClient client = PlayGamesPlatform.Instance.SavedGame;
        client.OpenWithAutomaticConflictResolution(SaveName, DataSource.ReadNetworkOnly, ConflictResolutionStrategy.UseMostRecentlySaved, (status, meta) =>
        {
            if (status != SavedGameRequestStatus.Success)
            {
                onRead(false, null);
                return;
            }
            client.ReadBinaryData(meta, (readStatus, bytes) =>
            {
                bool success = readStatus == SavedGameRequestStatus.Success && bytes != null && bytes.Length > 0;
                onRead(success, success ? Encoding.UTF8.GetString(bytes) : null);
            });
        });
    }
    #endregion

    #region Save Data
    /// <summary>
    /// The saved data: a "time" line with LocalTime, then one "kind, key, value" line per key the
    /// game holds.
    /// </summary>
    private static string CaptureData()
    {
        StringBuilder data = new StringBuilder("time\t" + LocalTime() + "\n");
        foreach (string[] key in SaveKeys())
        {
            string value = GetValue(key[0], key[1]);
            if (value != null)
            {
                data.Append(key[0]).Append('\t').Append(key[1]).Append('\t').Append(value).Append('\n');
            }
        }
        return data.ToString();
    }

    /// <summary>
    /// The game's save keys as (kind, key): kind is "pi"/"ps" for a PlayerPrefs int/string and
    /// "oi"/"os" for an ObscuredPrefs int/string. City c uses the suffix c (ClickerManager, city
    /// unlocks) or c_ (statistics, upgrade slots), none for city 0. The offline timestamps stay
    /// local, so a loaded save does not pay the time it spent on the server.
    /// </summary>
    private static IEnumerable<string[]> SaveKeys()
    {
        foreach (string key in new[] { "tm_city", "tm_tutorial_finished", "tm_tutorial_city", "tm_tutorial_tako" })
        {
            yield return new[] { "pi", key };
        }
        for (int c = 0; c < PlayServiceIDMapper.LeadTotalTap.Length; c++)
        {
            string city = c == 0 ? string.Empty : c.ToString();
            string cityWithUnderscore = c == 0 ? string.Empty : c + "_";
            foreach (string key in new[] { "tm_alv", "tm_olv", "tap_gpp" })
            {
                yield return new[] { "oi", key + city };
            }
            yield return new[] { "os", "tm_co" + city };
            yield return new[] { "os", "tap_gpi10" + city };
            yield return new[] { "oi", "tm_city_unlock_" + c };
            foreach (string key in new[] { "tm_plv_", "tm_pnvl_" })
            {
                for (int i = 0; GetValue("oi", key + cityWithUnderscore + i) != null; i++)
                {
                    yield return new[] { "oi", key + cityWithUnderscore + i };
                }
            }
            foreach (string key in new[] { "tm_total_income", "tm_tap_income", "tm_total_tap", "tm_income_per_second", "tm_total_thr", "tm_total_spending", "tm_play_time" })
            {
                yield return new[] { "ps", key + cityWithUnderscore };
            }
            yield return new[] { "pi", "tm_first_login" + cityWithUnderscore };
            foreach (string key in new[] { "pengusaha", "arsitek", "terminal" })
            {
                for (int tier = 1; tier <= 5; tier++)
                {
                    yield return new[] { "pi", "tm_achievement_" + key + cityWithUnderscore + tier };
                }
            }
        }
    }

    private static string GetValue(string kind, string key)
    {
        switch (kind)
        {
            case "pi":
                return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key).ToString() : null;
            case "ps":
                return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
            case "oi":
                int value = ObscuredPrefs.GetInt(key, int.MinValue);
                return value == int.MinValue ? null : value.ToString();
            default:
                return ObscuredPrefs.GetString(key, null);
        }
    }

    private static void SetValue(string kind, string key, string value)
    {
        switch (kind)
        {
            case "pi":
                PlayerPrefs.SetInt(key, int.Parse(value));
                break;
            case "ps":
                PlayerPrefs.SetString(key, value);
                break;
            case "oi":
                ObscuredPrefs.SetInt(key, int.Parse(value));
                break;
            default:
                ObscuredPrefs.SetString(key, value);
                break;
        }
    }

    /// <summary>
    /// When this game's data was last saved: the latest offline timestamp of any city, or the
    /// time of the cloud save applied last, in Unix seconds.
    /// </summary>
    private static int LocalTime()
    {
        int time = PlayerPrefs.GetInt(SAVE_CLOUD_TIME, 0);
        for (int c = 0; c < PlayServiceIDMapper.LeadTotalTap.Length; c++)
        {
            time = Math.Max(time, ObscuredPrefs.GetInt("tap_offtime" + (c == 0 ? string.Empty : c.ToString()), 0));
        }
        return time;
    }

    private static int SaveTime(string data)
    {
        string[] entry = data.Split('\n')[0].Split('\t');
        int time;
        return entry.Length == 2 && entry[0] == "time" && int.TryParse(entry[1], out time) ? time : 0;
    }
    #endregion
}
