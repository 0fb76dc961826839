/*
 * Sends gameplay, ad, social, shop, achievement, cheat and purchase events to three services at
 * once: Unity Analytics custom events, GameAnalytics design and business events, and Google
 * Analytics event hits. Awake publishes the singleton and reads the stored city index. Start then
 * subscribes handlers to the inspector-assigned managers' events. Most senders tag each event with
 * a day count relative to first login, and shop, upgrade and achievement events add a City suffix.
 * GameAnalytics names are built as colon-separated hierarchies. One-time events are gated by
 * PlayerPrefs or ObscuredPrefs flags, so they fire once per stored profile.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using GameAnalyticsSDK;

public class MyAnalytics : MonoBehaviour
{
    /// <summary>
    /// Suffixes appended to upgrade, shop and achievement event names and indexed by _cityIndex;
    /// index 0 adds nothing, so those events keep their plain names.
    /// </summary>
    public static string[] City = new string[] { string.Empty, "_KotaRoma" };

    /// <summary>
    /// ToString of each value builds the cheat action name, e.g. Speed becomes "SpeedCheat".
    /// </summary>
    public enum CheatType
    {
        Time, Speed, AutoClick
    }

    private static MyAnalytics _instance;
    public string AmazonAppId;
    public StatisticManager StatisticManager;
    public AdsManager AdsManager;
    public UIManager UIManager;
    public BonusManager BonusManager;
    public MenuController MenuController;
    public ClickerManager ClickerManager;
    public InAppPurchaser IAP;
    public FlyingMultiplierController TakoController;
    public GoogleAnalyticsV4 GoogleAnalytics;

    /// <summary>
    /// Read once in Awake from "tm_city" (default 0) and used to index City, so it must stay within
    /// City's two entries (0 or 1) or building an event name throws.
    /// </summary>
    private int _cityIndex;

    /// <summary>
    /// Returns the instance set in Awake; if read before any Awake has run, it logs an error and
    /// still returns null, so callers get null back.
    /// </summary>
    public static MyAnalytics Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.LogError("MyAnalytics Instance not assigned yet");
            }
            return _instance;
        }
    }

    /// <summary>
    /// Awake runs before any Start, so Instance is ready for other components' Start methods; later
    /// changes to "tm_city" are not seen by this instance.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        _cityIndex = PlayerPrefs.GetInt("tm_city", 0);
        Init();
    }

    /// <summary>
    /// Every manager field used here must be assigned; a null one throws and stops the
    /// subscriptions that follow it.
    /// </summary>
    private void Start()
    {
        AdsManager.OnAdTakoFinished += AdTakoFinished;
        AdsManager.OnAdFinished += AdFinished;

        BonusManager.OnFBClicked += FBClicked;
        BonusManager.OnTwitterClicked += TwitterClicked;
        BonusManager.OnShareClicked += ShareClicked;
        BonusManager.OnMoreGamesClicked += MoreGamesClicked;
        BonusManager.OnFansisClicked += FansisClicked;

        ClickerManager.OnUpgradeItem += SendUpgradeData;

        MenuController.OnStatisticOpened += StatisticOpened;
        MenuController.OnCreditOpened += CreditOpened;
        MenuController.OnGoogleLogin += GoogleLogin;

        StatisticManager.OnAchievementUnlock += SendAchievementData;

        IAP.OnPurchaseItem += SendPurchaseData;

        TakoController.OnClickTako += ClickTako;
        TakoController.OnTakoReject += AdTakoRejected;
    }

    private void Init()
    {
    }

    /// <summary>
    /// Passes an explicit key, so this first-run flag lives under "tm_scr_gm" instead of the
    /// generated key.
    /// </summary>
    public void EnterGame()
    {
        SendOneTimePlainData("GameFirstRun", "First Run", "tm_scr_gm");
    }

    public void ContactUs()
    {
        // Uses the generated key, here "tm_firgen_First Run_ContactUsFirst".
        SendOneTimePlainData("ContactUsFirst", "First Run");
    }

    /// <summary>
    /// This and the following handlers forward to SendDayData with a fixed event name and category,
    /// so each is counted with its day number in all three services.
    /// </summary>
    public void AdTakoFinished()
    {
        SendDayData("WatchTakoVideo", "Flying Tako");
    }

    public void AdTakoRejected()
    {
        SendDayData("RejectTakoVideo", "Flying Tako");
    }

    public void ClickTako()
    {
        SendDayData("ClickFlyingTako", "Flying Tako");
    }

    public void AdFinished()
    {
        SendDayData("WatchVideo", "Bonus Event");
    }

    public void FBClicked()
    {
        SendDayData("LikeFB", "Bonus Event");
    }
    public void FansisClicked()
    {
        SendDayData("ClickFansis", "Bonus Event");
    }

    public void TwitterClicked()
    {
        SendDayData("FollowTwitter", "Bonus Event");
    }

    public void ShareClicked()
    {
        SendDayData("NativeShare", "Bonus Event");
    }

    public void MoreGamesClicked()
    {
        SendDayData("ClickMoreGames", "Bonus Event");
    }

    public void StatisticOpened()
    {
        SendDayData("ViewStatistic", "Settings Event");
    }

    public void CreditOpened()
    {
        SendDayData("ViewCredits", "Settings Event");
    }

    public void GoogleLogin()
    {
        SendDayData("GoogleLogin", "Settings Event");
    }

    /// <summary>
    /// The flag lives in ObscuredPrefs under "tm_ch_fi". The event is sent first and the flag is
    /// set afterwards, and from then on the event does not fire again for this stored profile.
    /// </summary>
    private void FirstCheat()
    {
        if (!ObscuredPrefs.GetBool("tm_ch_fi", false))
        {
            SendDayData("CheatFirst", "Cheat");
            ObscuredPrefs.SetBool("tm_ch_fi", true);
        }
    }

    /// <summary>
    /// Called for each detected cheat; the first call also emits CheatFirst. The value goes out
    /// both as a number and inside names, e.g. Speed with 2.5 gives design events
    /// "Cheat:SpeedCheat" valued 2.5 and "Cheat:SpeedCheat_2.5" valued 1.
    /// </summary>
    public void Cheating(CheatType cheatType, float cheatValue)
    {
        FirstCheat();

        string ev = "Cheat";
        string site = cheatType.ToString() + "Cheat";
        if (site == "") return;

        // Day relative to first login: the whole days from the fixed epoch below up to now, minus
        // StatisticManager.GetFirstLogin(); e.g. 12000 minus 11990 gives 10.
        TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1990, 1, 1);
        int day = timeSpan.Days;
        day -= StatisticManager.GetFirstLogin();

        Analytics.CustomEvent(ev, new Dictionary<string, object>
        {
            {"Day", day},
            {"Type", cheatType.ToString()},
            {"Value", cheatValue}
        });

        // GameAnalytics gets a plain count, the raw value under the type name, a count under the
        // value-specific name, and the day.
        GameAnalytics.NewDesignEvent(ev, 1);
        GameAnalytics.NewDesignEvent(ev + ":" + site, cheatValue);
        GameAnalytics.NewDesignEvent(ev + ":" + site + "_" + cheatValue, 1);
        GameAnalytics.NewDesignEvent(ev + ":" + site + ":Day", day);

        // Google Analytics event values are integers, so the cast truncates, e.g. 2.9 is sent as
        // 2; the exact value reaches Google Analytics only in the next hit's label.
        GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(ev).SetEventAction(site)
            .SetEventLabel("Value").SetEventValue((long) cheatValue));
        GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(ev).SetEventAction(site)
            .SetEventLabel("Value_" + cheatValue).SetEventValue(1));
        GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(ev).SetEventAction(site)
            .SetEventLabel("Day").SetEventValue(day));
    }

    /// <summary>
    /// Builds the default flag key from category and name, so each distinct pair gets its own
    /// once-only flag.
    /// </summary>
    public void SendOneTimePlainData(string eventName, string eventCategory)
    {
        SendOneTimePlainData(eventName, eventCategory, "tm_firgen_" + eventCategory + "_" + eventName);
    }

    public void SendOneTimePlainData(string eventName, string eventCategory, string id)
    {
        // The flag is written before sending, so any later call with the same key sends nothing.
        if (PlayerPrefs.GetInt(id, 0) == 0)
        {
            PlayerPrefs.SetInt(id, 1);
            SendPlainData(eventName, eventCategory);
        }
    }

    /// <summary>
    /// Sends a bare event with no day or extra fields; GameAnalytics records a count of 1.
    /// </summary>
    public void SendPlainData(string eventName, string eventCategory)
    {
        Analytics.CustomEvent(eventName, new Dictionary<string, object>());

        GameAnalytics.NewDesignEvent(eventName, 1);

        GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(eventCategory).SetEventAction(eventName));
    }

    public void SendDayData(string eventName, string eventCategory)
    {
        // An empty name sends nothing; the handlers above always pass non-empty literals.
        if (eventName.Length == 0)
        {
            return;
        }
        TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1990, 1, 1);
        int day = timeSpan.Days;
        day -= StatisticManager.GetFirstLogin();
        Analytics.CustomEvent(eventName, new Dictionary<string, object>
        {
            {"Day", day}
        });
        // GameAnalytics gets a count under the name and the day under name + ":Day"; Google
        // Analytics gets the day as the value, labelled "Day".
        GameAnalytics.NewDesignEvent(eventName, 1);
        GameAnalytics.NewDesignEvent(eventName + ":Day", day);
        GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(eventCategory).SetEventAction(eventName)
            .SetEventLabel("Day").SetEventValue(day));
    }

    /// <summary>
    /// Reports one upgrade. An id of -1 selects the branch without an item id, which drops the "Id"
    /// field and the ":Id_" segment. Level 1 also sends first-upgrade events, and reaching the
    /// type's maximum level sends max-upgrade events. Example: type "active", id 3, level 5 and
    /// city index 1 yield design event "Upgrade_KotaRoma:active:Id_3:Level_5".
    /// </summary>
    public void SendUpgradeData(string type, int id, int level)
    {
        TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1990, 1, 1);
        int day = timeSpan.Days;
        day -= StatisticManager.GetFirstLogin();

        // These two counts go out for every upgrade, before the id check.
        GameAnalytics.NewDesignEvent("Upgrade" + City[_cityIndex], 1);
        GameAnalytics.NewDesignEvent("Upgrade" + City[_cityIndex] + ":" + type, 1);

        if (id != -1)
        {
            Analytics.CustomEvent("Upgrade" + City[_cityIndex], new Dictionary<string, object>
            {
                {"Type", type},
                {"Id", id},
                {"Level", level},
                {"Day", day}
            });

            GameAnalytics.NewDesignEvent("Upgrade" + City[_cityIndex] + ":" + type + ":Id_" + id, 1);
            GameAnalytics.NewDesignEvent("Upgrade" + City[_cityIndex] + ":" + type + ":Id_" + id + ":Level", level);
            GameAnalytics.NewDesignEvent("Upgrade" + City[_cityIndex] + ":" + type + ":Id_" + id + ":Level_" + level, 1);
            GameAnalytics.NewDesignEvent("Upgrade" + City[_cityIndex] + ":" + type + ":Id_" + id + ":Day", day);

            GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop" + City[_cityIndex]).SetEventAction("Upgrade:" + type + ":Id_" + id)
                .SetEventLabel("Level").SetEventValue(level));
            GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop" + City[_cityIndex]).SetEventAction("Upgrade:" + type + ":Id_" + id)
                .SetEventLabel("Level_" + level).SetEventValue(1));
            GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop" + City[_cityIndex]).SetEventAction("Upgrade:" + type + ":Id_" + id)
                .SetEventLabel("Day").SetEventValue(day));

            // Any level-1 upgrade that carries an id also reports a first passive upgrade, for
            // whatever type string was passed.
            if (level == 1)
            {
                SendFirstPassiveUpgrade(id);
            }
        }
        else
        {
            Analytics.CustomEvent("Upgrade"+City[_cityIndex], new Dictionary<string, object>
            {
                {"Type", type},
                {"Level", level},
                {"Day", day}
            });

            GameAnalytics.NewDesignEvent("Upgrade" + City[_cityIndex] + ":" + type + ":Level", level);
            GameAnalytics.NewDesignEvent("Upgrade" + City[_cityIndex] + ":" + type + ":Level_" + level, 1);
            GameAnalytics.NewDesignEvent("Upgrade" + City[_cityIndex] + ":" + type + ":Day", day);

            GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop" + City[_cityIndex]).SetEventAction("Upgrade:" + type)
                .SetEventLabel("Level").SetEventValue(level));
            GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop" + City[_cityIndex]).SetEventAction("Upgrade:" + type)
                .SetEventLabel("Level_" + level).SetEventValue(1));
            GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop" + City[_cityIndex]).SetEventAction("Upgrade:" + type)
                .SetEventLabel("Day").SetEventValue(day));
        }


        // Runs after both branches, so a level-1 upgrade with an id sends both
        // SendFirstPassiveUpgrade and SendFirstUpgrade.
        if (level == 1)
        {
            SendFirstUpgrade(type, id);
        }

        // Maximum levels are read from ClickerManager.Instance rather than the ClickerManager
        // field. A type not listed leaves maxLevel at 0, so the max check then passes only when
        // level is 0.
        int maxLevel = 0;
        switch (type)
        {
            case "offline":
                maxLevel = ClickerManager.Instance.MaxOfflineProductionLevel;
                break;
            case "active":
                maxLevel = ClickerManager.Instance.MaxActiveLevel;
                break;
            case "passive":
                maxLevel = ClickerManager.Instance.MaxPassiveLevel;
                break;
            case "passivenovisual":
                maxLevel = ClickerManager.Instance.MaxPassiveNVLevel;
                break;
        }

        
        if (level == maxLevel)
        {
            SendMaxUpgrade(type, id);
        }
    }

    /// <summary>
    /// Same layout as the upgrade events under the "MaxUpgrade" prefix, with no level fields; an id
    /// of -1 again drops the id segment.
    /// </summary>
    public void SendMaxUpgrade(string type, int id)
    {
        TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1990, 1, 1);
        int day = timeSpan.Days;
        day -= StatisticManager.GetFirstLogin();

        GameAnalytics.NewDesignEvent("MaxUpgrade" + City[_cityIndex], 1);
        GameAnalytics.NewDesignEvent("MaxUpgrade" + City[_cityIndex] + ":" + type, 1);

        if (id != -1)
        {
            Analytics.CustomEvent("MaxUpgrade" + City[_cityIndex], new Dictionary<string, object>
            {
                {"Type", type},
                {"Id", id},
                {"Day", day}
            });

            GameAnalytics.NewDesignEvent("MaxUpgrade" + City[_cityIndex] + ":" + type + ":Id_" + id, 1);
            GameAnalytics.NewDesignEvent("MaxUpgrade" + City[_cityIndex] + ":" + type + ":Id_" + id + ":Day", day);

            GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop" + City[_cityIndex]).SetEventAction("MaxUpgrade:" + type + ":Id_" + id)
                .SetEventLabel("Day").SetEventValue(day));
        }
        else
        {
            Analytics.CustomEvent("MaxUpgrade" + City[_cityIndex], new Dictionary<string, object>
            {
                {"Type", type},
                {"Day", day}
            });

            GameAnalytics.NewDesignEvent("MaxUpgrade" + City[_cityIndex] + ":" + type + ":Day", day);

            GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop" + City[_cityIndex]).SetEventAction("MaxUpgrade:" + type)
                .SetEventLabel("Day").SetEventValue(day));
        }
    }

    /// <summary>
    /// Same layout as SendMaxUpgrade under the "FirstUpgrade" prefix; SendUpgradeData calls it when
    /// level is 1.
    /// </summary>
    public void SendFirstUpgrade(string type, int id)
    {
        TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1990, 1, 1);
        int day = timeSpan.Days;
        day -= StatisticManager.GetFirstLogin();

        GameAnalytics.NewDesignEvent("FirstUpgrade" + City[_cityIndex], 1);
        GameAnalytics.NewDesignEvent("FirstUpgrade" + City[_cityIndex] + ":" + type, 1);

        if (id != -1)
        {
            Analytics.CustomEvent("FirstUpgrade" + City[_cityIndex], new Dictionary<string, object>
            {
                {"Type", type},
                {"Id", id},
                {"Day", day}
            });

            GameAnalytics.NewDesignEvent("FirstUpgrade" + City[_cityIndex] + ":" + type + ":Id_" + id, 1);
            GameAnalytics.NewDesignEvent("FirstUpgrade" + City[_cityIndex] + ":" + type + ":Id_" + id + ":Day", day);

            GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop" + City[_cityIndex]).SetEventAction("FirstUpgrade:" + type + ":Id_" + id)
                .SetEventLabel("Day").SetEventValue(day));
        }
        else
        {
            Analytics.CustomEvent("FirstUpgrade" + City[_cityIndex], new Dictionary<string, object>
            {
                {"Type", type},
                {"Day", day}
            });

            GameAnalytics.NewDesignEvent("FirstUpgrade" + City[_cityIndex] + ":" + type + ":Day", day);

            GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop" + City[_cityIndex]).SetEventAction("FirstUpgrade:" + type)
                .SetEventLabel("Day").SetEventValue(day));
        }
    }

    /// <summary>
    /// SendUpgradeData calls it only inside its id branch; the Google Analytics action carries the
    /// id but no type.
    /// </summary>
    public void SendFirstPassiveUpgrade(int id)
    {
        TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1990, 1, 1);
        int day = timeSpan.Days;
        day -= StatisticManager.GetFirstLogin();

        Analytics.CustomEvent("FirstPassiveUpgrade" + City[_cityIndex], new Dictionary<string, object>
        {
            {"Id", id},
            {"Day", day}
        });

        GameAnalytics.NewDesignEvent("FirstPassiveUpgrade" + City[_cityIndex], 1);
        GameAnalytics.NewDesignEvent("FirstPassiveUpgrade" + City[_cityIndex] + ":Id_" + id, 1);
        GameAnalytics.NewDesignEvent("FirstPassiveUpgrade" + City[_cityIndex] + ":Id_" + id + ":Day", day);

        GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop" + City[_cityIndex]).SetEventAction("FirstPassiveUpgrade:Id_" + id)
            .SetEventLabel("Day").SetEventValue(day));
    }

    /// <summary>
    /// Records a purchase raised by IAP. The GameAnalytics business event takes curr as the
    /// currency, then amount, type as item type, id as item id and a fixed cart type. The design
    /// events and the Google hit carry only the id and day.
    /// </summary>
    public void SendPurchaseData(string id, string curr, string type, int amount)
    {
        TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1990, 1, 1);
        int day = timeSpan.Days;
        day -= StatisticManager.GetFirstLogin();

        Analytics.CustomEvent("Purchase", new Dictionary<string, object>
        {
            {"Id", id},
            {"Day", day}
        });

        GameAnalytics.NewDesignEvent("Purchase", 1);
        GameAnalytics.NewDesignEvent("Purchase:" + id, 1);
        GameAnalytics.NewDesignEvent("Purchase:" + id + ":Day", day);
        
        GameAnalytics.NewBusinessEvent(curr, amount, type, id, "InAppPurchase");

        GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("In App Purchase").SetEventAction("Purchase:" + id)
            .SetEventLabel("Day").SetEventValue(day));
    }

    /// <summary>
    /// Uses the City suffix for both the event name and the Google Analytics category, e.g.
    /// "UnlockAchievement_KotaRoma:" + type + ":Day".
    /// </summary>
    public void SendAchievementData(string type)
    {
        TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1990, 1, 1);
        int day = timeSpan.Days;
        day -= StatisticManager.GetFirstLogin();

		Analytics.CustomEvent("UnlockAchievement" + City[_cityIndex], new Dictionary<string, object>
			{
			 {"Type", type},
			 {"Day", day}
			});

		GameAnalytics.NewDesignEvent("UnlockAchievement" + City[_cityIndex], 1);
		GameAnalytics.NewDesignEvent("UnlockAchievement" + City[_cityIndex] + ":" + type, 1);
		GameAnalytics.NewDesignEvent("UnlockAchievement" + City[_cityIndex] + ":" + type + ":Day", day);

		GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Achievement"+City[_cityIndex]).SetEventAction("UnlockAchievement:" + type)
			.SetEventLabel("Day").SetEventValue(day));
    }

    /// <summary>
    /// Called from MoreGamesItem.OpenGame. SendDayData first logs the day-tagged click, and the
    /// calls after it add the game id, e.g. design event "ClickGameFromMoreGames:GameId:" + gameId.
    /// </summary>
    public void SendMoreGamesClicked(string gameId)
    {
        string ev = "ClickGameFromMoreGames";
        SendDayData(ev, "More Games");

        Analytics.CustomEvent(ev, new Dictionary<string, object>
        {
            {"GameId", gameId}
        });

        GameAnalytics.NewDesignEvent(ev, 1);
        GameAnalytics.NewDesignEvent(ev + ":GameId:" + gameId, 1);

        GoogleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("More Games").SetEventAction(ev + ":GameId:" + gameId));
    }

    /// <summary>
    /// Sends the text as a GameAnalytics error event with Info severity, carrying no day or count
    /// value.
    /// </summary>
    public void SendTokenData(string notif)
    {
        GameAnalytics.NewErrorEvent(GAErrorSeverity.Info, notif);
    }
}
