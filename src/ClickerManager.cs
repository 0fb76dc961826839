/*
 * Runs the core economy of a tap-and-idle terminal game: it keeps the coin balance and income
 * rates as BigInteger values in thousandths of a coin, feeds tap income from the Kenek and passive
 * income from terminal upgrades into that balance, and pays for upgrades, bonuses and cities from
 * it. Awake loads the saved city's prefabs from Resources, and Start subscribes to offline and
 * city events and runs Init, which hooks UI events, loads ObscuredPrefs data and fills both shops.
 * Passive income accrues in FixedUpdate, tap income arrives by event, and Update moves both into
 * the balance once per frame through AddIncome. CalculateTotalCPS refreshes the rates every
 * second, and SaveData runs on a timer, on pause and quit, and after upgrades and city purchases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Events;
using ScottGarland;

public class ClickerManager : MonoBehaviour {

    /// <summary>
    /// Singleton backing field; Awake overwrites it with the scene instance.
    /// </summary>
    private static ClickerManager _instance;
    public static ClickerManager Instance
    {
        get
        {
            // With no instance yet, the getter builds one on a fresh GameObject.
            if (_instance == null)
            {
                Debug.Log("Generate new ClickerManager");
                _instance = new GameObject("ClickerManager").AddComponent<ClickerManager>();
            }
            return _instance;
        }
    }

    //Save PlayerPrefs variable
    public const string SAVEDATA_ANGKOT_LEVEL = "tm_alv";
    /// <summary>
    /// Each save key gets the city index appended, so every city keeps its own progress; passive
    /// keys add an underscore and the upgrade index.
    /// </summary>
    public const string SAVEDATA_PASSIVE_LEVEL_PREFIX = "tm_plv_";
    public const string SAVEDATA_OFFLINE_LEVEL = "tm_olv";
    public const string SAVEDATA_COIN = "tm_co";


    //External dependencies
    public SellaVan.GameManager Game;
    public UIManager UIMan;
    public OfflineManager OfflineMan;
    public FlyingMultiplierController TakoController;

    /// <summary>
    /// Resource name suffixes indexed by the saved city index; Awake appends the entry to every
    /// prefab path, so it needs an entry for each city.
    /// </summary>
    public string[] CityCodeList;

    public Kenek KenekInstance;
    public Angkot AngkotInstance;
    public Terminal MyTerminal;
    public TerminalNoVisual NoVisualTerminal;

    /// <summary>
    /// Level of the offline upgrade; each level raises the displayed offline cap by
    /// OfflineProductionLevelInc over a base of 20.
    /// </summary>
    public ObscuredInt OfflineProductionLevel;
    public GamePrice OfflinePrice;

    public ObscuredInt MaxActiveLevel = 50;
    public ObscuredInt MaxOfflineProductionLevel = 20;
    public ObscuredInt MaxPassiveLevel = 50;
    public ObscuredInt OfflineProductionLevelInc = 4;
    public ObscuredInt MaxPassiveNVLevel = 50;

    /// <summary>
    /// Balance in thousandths of a coin: dividing by 1000 gives the whole coins shown and sent to
    /// statistics.
    /// </summary>
    private BigInteger _coinTimesTen = 0;
    public BigInteger CoinTimesTen {
        get
        {
            return _coinTimesTen;
        }
        set
        {
            _coinTimesTen = value;
            // A balance whose whole-coin part is negative is reset to zero.
            if (_coinTimesTen / 1000 < 0)
            {
                _coinTimesTen = 0;
            }
            UIMan.TapController.SetCoin(_coinTimesTen / 1000);
            // The first tutorial starts once the balance reaches 30 whole coins, unless it was
            // already finished; _tutorialIsPlaying is never cleared in this class, so it starts at
            // most once per instance.
            if (!_skipTutorial && !_tutorialIsPlaying && _coinTimesTen / 1000 >= 30)
            {
                _tutorialIsPlaying = true;
                TutorialManager.Instance.PlayTutorial(0);
            }
        }
    }

    /// <summary>
    /// Sum of CPSTimesTen over both terminals' upgrades, before the purchase or tako doubling;
    /// rebuilt by CalculateTotalCPS.
    /// </summary>
    private BigInteger _totalPassiveCPSTimesTen = 0;
    /// <summary>
    /// Displayed rate: the doubled passive rate plus the tap income of the last second.
    /// </summary>
    private BigInteger _totalCPSTimesTen = 0;
    public BigInteger TotalCPSTimesTen
    {
        get
        {
            return _totalCPSTimesTen;
        }
        set
        {
            // Only changed values reach the UI; Init sets -1 first, so the first real value, even
            // zero, differs and is pushed.
            if (_totalCPSTimesTen != value)
            {
                _totalCPSTimesTen = value;
                UIMan.TapController.SetTPS(_totalCPSTimesTen);
            }
        }
    }

    /// <summary>
    /// Passive income accrued by FixedUpdate since the last Update.
    /// </summary>
    private BigInteger _tempIncomePassiveCPSTimesTen = 0;
    /// <summary>
    /// Tap income since the last Update; drained into the balance each frame.
    /// </summary>
    private BigInteger _tempIncomeCPCFrame = 0;
    /// <summary>
    /// Tap income over the current second; CalculateTotalCPS adds it to the displayed rate and then
    /// resets it.
    /// </summary>
    private BigInteger _tempIncomeCPCSecond = 0;
    /// <summary>
    /// Highest total rate seen, in thousandths; stored in statistics as whole coins.
    /// </summary>
    private BigInteger _biggestCPSTimesTen = 0;

    [Header("Bonus Data")]
    public ObscuredInt BonusVideoMultiplier = 600;
    public ObscuredInt BonusVideoMin = 5000;
    [TextArea(1, 3)]
    public string BonusVideoWording = "Terima kasih sudah menonton iklan. Berikut tambahan pendapatan untuk terminalmu";

    public ObscuredInt BonusFBValue = 1000000;
    [TextArea(1, 3)]
    public string BonusFBWording = "Terima kasih sudah like akun socmed kami. Berikut tambahan pendapatan untuk terminalmu";

    public ObscuredInt BonusTwitterValue = 1000000;
    [TextArea(1, 3)]
    public string BonusTwitterWording = "Terima kasih sudah follow akun socmed kami. Berikut tambahan pendapatan untuk terminalmu";

    /// <summary>
    /// The share reward uses the video formula with this multiplier and BonusShareMin as its floor.
    /// </summary>
    public ObscuredInt BonusShareMultiplier = 100;
    public ObscuredInt BonusShareMin = 1000;
    [TextArea(1, 3)]
    public string BonusShareWording = "Terima kasih sudah menunjukkan kerennya terminalmu ke teman-temanmu. Yuk ajak mereka main juga! Berikut tambahan pendapatan untuk terminalmu";

    /// <summary>
    /// Lowest passive rate, in whole coins per second, that the purchase and login rewards are
    /// computed from.
    /// </summary>
    public ObscuredInt BonusJamMinCPS = 10;
    [TextArea(1, 3)]
    public string BonusJamWording = "c";

    public ObscuredInt BonusTakoYesMin = 5000;
    [TextArea(1, 3)]
    public string BonusTakoYesWording = "Terima kasih sudah menonton iklan. Berikut tambahan pendapatan untuk terminalmu";

    public ObscuredInt BonusTakoNoMin = 500;
    [TextArea(1, 3)]
    public string BonusTakoNoWording = "Berikut tambahan pendapatan untuk terminalmu";

    [TextArea(1, 3)]
    public string BonusFansisWording = "Terima kasih sudah download Fantasista! Jadilah legenda sepakbola dunia! Berikut hadiah untuk terminalmu";

    /// <summary>
    /// Starts as an empty delegate, so it is invoked without a null check; listeners are added with
    /// +=.
    /// </summary>
    public UnityAction OnSpeedHackDetected = () => { };

    [Header("Other Data")]
    public float SaveInterval = 5f;
    private float _saveCounter;
    /// <summary>
    /// Taps since the last save; SaveData passes the count to statistics and resets it.
    /// </summary>
    private int _statisticTapCounter = 0;

    /// <summary>
    /// Empty for city 0, else the index as text; appended to every save key.
    /// </summary>
    private string _cityIndex;

    /// <summary>
    /// Fired after each successful upgrade with the item kind, its index (-1 for the offline and
    /// active items) and its new level.
    /// </summary>
    public UnityAction<string, int, int> OnUpgradeItem = (string type, int id, int level) => { };

    /// <summary>
    /// Set from the saved tutorial flag or when TutorialManager reports completion; stops the coin
    /// threshold from starting the tutorial.
    /// </summary>
    private bool _skipTutorial = false; 

    private bool _tutorialIsPlaying = false;

    /// <summary>
    /// When true and an offline amount is held, the next finished ad pays that amount again instead
    /// of the video bonus.
    /// </summary>
    private bool _offlineIncomeAds;
    /// <summary>
    /// Last offline income in whole coins; null after DisableOfflineAdsOffer.
    /// </summary>
    private BigInteger _tempOfflineIncome;

    /// <summary>
    /// Resolves the saved city and instantiates its terminal, no-visual terminal, background,
    /// passenger and sound prefabs, so they exist before Start.
    /// </summary>
    void Awake()
    {
        if (OfflineMan == null)
        {
            Debug.LogError("Please set offline manager on " + this.name);
        }
        if (TakoController == null)
        {
            Debug.LogError("Please set TakoController (FlyingMultiplierController) on " + this.name);
        }
        // Registers the scene object as the singleton, replacing any instance the getter created.
        _instance = this;
        // The first autosave comes one full interval after load.
        _saveCounter = SaveInterval;
        _statisticTapCounter = 0;

        _skipTutorial = PlayerPrefs.GetInt("tm_tutorial_finished", 0) == 1;

        UIMan.StatisticManager.LoadStatistics();

        // Example: saved city 2 gives _cityIndex "2" and loads prefabs whose names end in
        // CityCodeList[2]; city 0 gives an empty suffix and the unsuffixed save keys.
        int cityIdx = PlayerPrefs.GetInt("tm_city", 0);
        if (cityIdx > 0)
        {
            _cityIndex = cityIdx + "";
        }
        else
        {
            _cityIndex = "";
        }

        // Only the two terminal components are kept, because their Upgrades arrays drive income,
        // saving and the shop; the other prefabs are just instantiated.
        GameObject prefab = Instantiate(Resources.Load("Terminal/Terminal" + CityCodeList[cityIdx], typeof(GameObject))) as GameObject;
        MyTerminal = prefab.GetComponent<Terminal>();

        prefab = Instantiate(Resources.Load("TerminalNoVisual/Terminal No Visual" + CityCodeList[cityIdx], typeof(GameObject))) as GameObject;
        NoVisualTerminal = prefab.GetComponent<TerminalNoVisual>();

        prefab = Instantiate(Resources.Load("BG/Background" + CityCodeList[cityIdx], typeof(GameObject))) as GameObject;

        prefab = Instantiate(Resources.Load("Passenger/Passenger Manager" + CityCodeList[cityIdx], typeof(GameObject))) as GameObject;

        prefab = Instantiate(Resources.Load("SFX/SFX Manager" + CityCodeList[cityIdx], typeof(GameObject))) as GameObject;
    }

	// Use this for initialization
	void Start () {
        MyAnalytics.Instance.EnterGame();
        UIMan.StatisticManager.SaveStartPlayTime();

        // OnGetOfflineProduction receives every GetOfflineProd result, including the one Init
        // requests at its end.
        OfflineMan.OnOfflineCalcDone += OnGetOfflineProduction;

        CityManager.Instance.OnCityBought += BuyCity;

        SellaVan.GameData.Score = 0L;

        // FixedUpdate adds one fiftieth of the passive rate per step, so the step must stay 0.02 s
        // (50 per second) for passive income to match the displayed rate.
        Time.fixedDeltaTime = 0.02f;

        Init();
        StartCoroutine(RandomlyPlayUpgradeAnimation());
        // Set after Init, so the first finished ad after start pays the offline bonus, when an
        // offline amount is held, instead of the regular video bonus.
        _offlineIncomeAds = true;
	}

    void OnApplicationQuit()
    {
        SaveData();
    }

    /// <summary>
    /// Pausing saves, which also stamps the offline time; resuming asks OfflineManager for
    /// production earned while away, delivered to OnGetOfflineProduction.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SaveData();
        }
        else
        {
            OfflineMan.GetOfflineProd();
        }
    }

	/// <summary>
	/// Order matters: handlers are hooked, saved data loaded, then the shop rows are filled from
	/// the levels and prices LoadData restored, and only then do tap income and the rate loop
	/// start.
	/// </summary>
	private void Init()
    {
        if (UIMan == null)
        {
            UIMan = UIManager.Instance;
        }

        UIMan.ThrController.OnTHRClicked += THRClicked;
        UIMan.BonusController.OnFBClicked += BonusFBGet;
        UIMan.BonusController.OnTwitterClicked += BonusTwitterGet;
        UIMan.BonusController.OnShareClicked += BonusShareGet;
        UIMan.BonusController.OnFansisClicked += BonusFansisGet;
        UIMan.AdsController.OnAdFinished += BonusVideoGet;
        UIMan.IapController.OnProductBought += BonusJamGet;
        TakoController.OnInstantIncomeGetPositive += BonusTakoYesGet;
        TakoController.OnInstantIncomeGetNegative += BonusTakoNoGet;
        Game.OnSpeedHackDetected += SpeedHackDetected;

        if (UIMan.ShopController != null)
        {
            UIMan.ShopController.OnOfflineUpgraded += UpgradeOfflineProduction;
            UIMan.ShopController.OnActiveUpgraded += UpgradeAngkot;
            UIMan.ShopController.OnPassiveUpgraded += UpgradePassive;
        }

        if (UIMan.NoVisShopController != null)
        {
            UIMan.NoVisShopController.OnNoVisUpgraded += UpgradePassiveNoVisual;
        }


        TutorialManager.Instance.OnTutorialFinished += SkipTutorial; 

        // Reset before loading; the setter uses UIMan, resolved above.
        CoinTimesTen = 0;
        TotalCPSTimesTen = -1;
        // The Kenek is linked to the Angkot before its level and visuals are restored.
        KenekInstance.AngkotInstance = AngkotInstance;
        LoadData();

        if (UIMan.ShopController != null)
        {
            // Offline cap shown in the shop is 20 plus OfflineProductionLevelInc per level; level
            // 3 with increment 4 gives 32, the same value SaveData stores.
            int cap = 20;
            for(int i = 0; i < OfflineProductionLevel; i++)
            {
                cap += OfflineProductionLevelInc;
            }
            UIMan.ShopController.SetOfflineItemMaxLevel(MaxOfflineProductionLevel);
            UIMan.ShopController.SetOfflineItem(OfflinePrice.UpgradePrice, OfflineProductionLevel, cap + "",MaxOfflineProductionLevel);
            UIMan.ShopController.SetActiveItemMaxLevel(MaxActiveLevel);
            UIMan.ShopController.SetActiveItem(KenekInstance.Price.UpgradePrice, KenekInstance.Level, KenekInstance.CPC, MaxActiveLevel);

            for (int i = 0; i < MyTerminal.Upgrades.Length; i++)
            {
                UIMan.ShopController.SetPassiveItemMaxLevel(i, MaxPassiveLevel);
                int tierCap = 0;
                // tierCap is the running total of UpgradesLevelLength up to the first tier that is
                // still above the current level. With lengths [10,15,25] and level 12, the loop
                // stops at 25.
                for (int j = 0; j < MyTerminal.Upgrades[i].UpgradesLevelLength.Length; j++)
                {
                    tierCap += MyTerminal.Upgrades[i].UpgradesLevelLength[j];
                    if (MyTerminal.Upgrades[i].Level < tierCap)
                    {
                        break;
                    }
                }
                // An item at MaxPassiveLevel shows that level as its cap instead of the tier
                // total.
                if (MyTerminal.Upgrades[i].Level == MaxPassiveLevel)
                {
                    tierCap = MaxPassiveLevel;
                }
                if (MyTerminal.Upgrades[i].IsMaxLevel)
                {
                    UIMan.ShopController.SetPassiveItem(i, MyTerminal.Upgrades[i].NameLabel, MyTerminal.Upgrades[i].Price.UpgradePrice, MyTerminal.Upgrades[i].Level,
                        MyTerminal.Upgrades[i].BaseIncomeRateStr, MyTerminal.Upgrades[i].Icon, tierCap, MyTerminal.Upgrades[i].CPS);
                }
                else
                {
                    UIMan.ShopController.SetPassiveItem(i, MyTerminal.Upgrades[i].NameLabel, MyTerminal.Upgrades[i].Price.UpgradePrice, MyTerminal.Upgrades[i].Level,
                        MyTerminal.Upgrades[i].BaseIncomeRateStr, MyTerminal.Upgrades[i].Icon, tierCap, MyTerminal.Upgrades[i].CPS);
                }
            }

            // No-visual items show MaxPassiveNVLevel as their cap, with no tier calculation.
            for (int i = 0; i < NoVisualTerminal.Upgrades.Length; i++)
            {
                UIMan.NoVisShopController.SetPassiveItemMaxLevel(i, MaxPassiveNVLevel);

                if (NoVisualTerminal.Upgrades[i].IsMaxLevel)
                {
                    UIMan.NoVisShopController.SetPassiveItem(i, NoVisualTerminal.Upgrades[i].NameLabel, NoVisualTerminal.Upgrades[i].Price.UpgradePrice, NoVisualTerminal.Upgrades[i].Level,
                        NoVisualTerminal.Upgrades[i].BaseIncomeRateStr, NoVisualTerminal.Upgrades[i].Icon, MaxPassiveNVLevel, NoVisualTerminal.Upgrades[i].CPS, NoVisualTerminal.Upgrades[i].ToolTipText);
                }
                else
                {
                    UIMan.NoVisShopController.SetPassiveItem(i, NoVisualTerminal.Upgrades[i].NameLabel, NoVisualTerminal.Upgrades[i].Price.UpgradePrice, NoVisualTerminal.Upgrades[i].Level,
                        NoVisualTerminal.Upgrades[i].BaseIncomeRateStr, NoVisualTerminal.Upgrades[i].Icon, MaxPassiveNVLevel, NoVisualTerminal.Upgrades[i].CPS, NoVisualTerminal.Upgrades[i].ToolTipText);
                }
            }
        }
        // Tap income is hooked only after LoadData set the Kenek level.
        KenekInstance.GiveDamage += OnGetCoinFromKenek;

        // Statistics keep the best rate in whole coins; multiplied back to thousandths for
        // comparison in CalculateTotalCPS.
        _biggestCPSTimesTen = UIMan.StatisticManager.GetCPS() * 1000;

        // Starts the once-per-second rate loop; it reschedules itself, so it must be started once
        // only.
        CalculateTotalCPS();
        // Offline production is requested after the balance is loaded, so the offline amount lands
        // on top of it.
        OfflineMan.GetOfflineProd();
    }

    void OnDestroy()
    {
        Game.OnSpeedHackDetected -= SpeedHackDetected;
    }

    void FixedUpdate()
    {
        // The passive rate is per second, and with 50 fixed steps per second each step adds a
        // fiftieth, doubled when a permanent purchase or a tako bonus is active; the two do not
        // stack. Example: 5000 (5 coins/s) adds 100 per step. Integer division drops the
        // remainder, so rates below 50 add nothing.
        _tempIncomePassiveCPSTimesTen += _totalPassiveCPSTimesTen * (UIMan.IapController.HasBoughtPermanent ? 2 : (TakoController.HasTakoBonus ? 2 : 1)) / 50;
    }

    void Update()
    {
        // Passive and tap income go in as one AddIncome call, so the balance setter and statistics
        // update once per frame.
        BigInteger income = _tempIncomePassiveCPSTimesTen + _tempIncomeCPCFrame;
        _tempIncomePassiveCPSTimesTen = 0;
        _tempIncomeCPCFrame = 0;
        if (income > 0)
        {
            AddIncome(income);
        }

        // Counts down real frame time and saves each time SaveInterval elapses.
        _saveCounter -= Time.deltaTime;
        if (_saveCounter <= 0)
        {
            SaveData();
            _saveCounter = SaveInterval;
        }
    }

    private void SpeedHackDetected()
    {
        Debug.LogError("SPEED HACK DETECTED");
        MyAnalytics.Instance.Cheating(MyAnalytics.CheatType.Speed, 1);
        OnSpeedHackDetected();
    }

    /// <summary>
    /// Restores the current city's levels and balance from ObscuredPrefs, defaulting to zero for a
    /// new city; the balance is set last through its setter, which updates the display and may
    /// start the tutorial.
    /// </summary>
    private void LoadData()
    {
        KenekInstance.Level = ObscuredPrefs.GetInt(SAVEDATA_ANGKOT_LEVEL + _cityIndex, 0);
        KenekInstance.UpdateVisual(true);

        OfflineProductionLevel = ObscuredPrefs.GetInt(SAVEDATA_OFFLINE_LEVEL + _cityIndex, 0);

        OfflinePrice.CalculatePrice(OfflineProductionLevel);

        // Example: city 2, upgrade 0 reads "tm_plv_2_0"; the first city reads "tm_plv_0".
        string passiveCityPrefix = "";
        if (_cityIndex.Length > 0)
        {
            passiveCityPrefix = _cityIndex + "_";
        }

        for(int i = 0; i < MyTerminal.Upgrades.Length; i++)
        {
            MyTerminal.Upgrades[i].Level = ObscuredPrefs.GetInt(SAVEDATA_PASSIVE_LEVEL_PREFIX + passiveCityPrefix + i, 0);
            MyTerminal.Upgrades[i].UpdateVisual(true);
        }

        for (int i = 0; i < NoVisualTerminal.Upgrades.Length; i++)
        {
            NoVisualTerminal.Upgrades[i].Level = ObscuredPrefs.GetInt("tm_pnvl_" + passiveCityPrefix + i, 0);
        }
        // The balance is stored as a decimal string, written by SaveData, because it can exceed an
        // int.
        CoinTimesTen = new BigInteger(ObscuredPrefs.GetString(SAVEDATA_COIN + _cityIndex, "0"));
    }

    /// <summary>
    /// Writes the current city's progress, then flushes statistics, the offline timestamp and city
    /// state; the tap counter is reset last, so each tap is reported once.
    /// </summary>
    public void SaveData()
    {
        ObscuredPrefs.SetInt(SAVEDATA_ANGKOT_LEVEL + _cityIndex, KenekInstance.Level);
        ObscuredPrefs.SetInt(SAVEDATA_OFFLINE_LEVEL + _cityIndex, OfflineProductionLevel);
        // Stores the offline cap with the same 20 + level × increment formula the shop shows.
        ObscuredPrefs.SetInt("tap_gpp" + _cityIndex, 20 + (int)OfflineProductionLevel * (int)OfflineProductionLevelInc);

        string passiveCityPrefix = "";
        if (_cityIndex.Length > 0)
        {
            passiveCityPrefix = _cityIndex + "_";
        }
        for(int i = 0; i < MyTerminal.Upgrades.Length; i++)
        {
            ObscuredPrefs.SetInt(SAVEDATA_PASSIVE_LEVEL_PREFIX + passiveCityPrefix + i, MyTerminal.Upgrades[i].Level);
        }

        for (int i = 0; i < NoVisualTerminal.Upgrades.Length; i++)
        {
            ObscuredPrefs.SetInt("tm_pnvl_" + passiveCityPrefix + i, NoVisualTerminal.Upgrades[i].Level);
        }
        ObscuredPrefs.SetString(SAVEDATA_COIN + _cityIndex, _coinTimesTen.ToString());
        // The passive rate is stored as a string in thousandths, beside the balance.
        ObscuredPrefs.SetString("tap_gpi10" + _cityIndex, _totalPassiveCPSTimesTen.ToString());
        UIMan.StatisticManager.PostTotalIncome();
        OfflineMan.SetOfflineTimestamp();
        UIMan.StatisticManager.SetCurrentCoin(CoinTimesTen / 1000);
        UIMan.StatisticManager.SetCPS(_biggestCPSTimesTen / 1000);
        UIMan.StatisticManager.AddTap(_statisticTapCounter);
        UIMan.StatisticManager.SaveStatistics();
        CityManager.Instance.SaveCity();

        _statisticTapCounter = 0;
    }

    /// <summary>
    /// Adds offline income reported as a whole-coin decimal string; a failed calculation or "0"
    /// adds nothing and leaves any earlier offer in place. A negative amount, marked by its leading
    /// minus, is still added, lowering the balance, and is reported as time cheating with the
    /// elapsed seconds.
    /// </summary>
    void OnGetOfflineProduction(bool success, string coinValue, int timeLapsedSec)
    {
        if (success && coinValue != "0")
        {
            BigInteger offlineIncome = new BigInteger(coinValue);
            // Kept, with the flag, so this offer's rewarded ad pays this amount again.
            _tempOfflineIncome = offlineIncome ;
            _offlineIncomeAds = true;
            UIMan.NotificationController.ShowOfflineProdNotif(coinValue);

            AddIncome(offlineIncome * 1000);
            if (coinValue[0] == '-')
            {
                MyAnalytics.Instance.Cheating(MyAnalytics.CheatType.Time, timeLapsedSec);
            }
        }
    }

    /// <summary>
    /// Animates a random upgrade; after a successful animation it waits 5–10 s, otherwise it
    /// retries within half a second.
    /// </summary>
    IEnumerator RandomlyPlayUpgradeAnimation()
    {
        while(true)
        {
            if (MyTerminal.Upgrades.Length > 0)
            {
                bool success = MyTerminal.Upgrades [UnityEngine.Random.Range (0, MyTerminal.Upgrades.Length)].Animate ();
                if (success) {
                    yield return new WaitForSeconds (UnityEngine.Random.Range (5f, 10f));
                } else {
                    yield return new WaitForSeconds (UnityEngine.Random.Range (0f, 0.5f));
                }
            }
        }
    }

    public string CheckTHRBoost()
    {
        // Preview of the THR reward. It is passive rate × 200 with the same ×2 purchase or tako
        // multiplier, ×2 again in the bonus period, and at least 200000 (200 coins). It is shown on
        // the offer of the ×10 boost, so dividing by 100 rather than 1000 gives the boosted payout
        // THRClicked makes.
        BigInteger amount = _totalPassiveCPSTimesTen * 200 * (UIMan.IapController.HasBoughtPermanent ? 2 : (TakoController.HasTakoBonus ? 2 : 1));

        if (LebaranBonusTapController.Instance != null && LebaranBonusTapController.Instance.IsBonusTime)
        {
            amount *= 2;
        }

        if (amount < 200000)
        {
            amount = new BigInteger(200000);
        }
        return NumberModifier.ModifyNumber((amount / 100).ToString(), true) + " / telur";
    }

    /// <summary>
    /// THR reward: passive rate × 200 with the purchase or tako doubling, doubled in the bonus
    /// period, floored at 200 coins, then ×10 when boosted. Example: rate 3000 (3 coins/s) gives
    /// 600000, i.e. 600 coins, or 6000 boosted.
    /// </summary>
    private void THRClicked(Vector2 position)
    {
        BigInteger amount = _totalPassiveCPSTimesTen * 200 * (UIMan.IapController.HasBoughtPermanent ? 2 : (TakoController.HasTakoBonus ? 2 : 1));

        if (LebaranBonusTapController.Instance != null && LebaranBonusTapController.Instance.IsBonusTime)
        {
            amount *= 2;
        }

        if (amount < 200000)
        {
            amount = new BigInteger(200000);
        }

        if (UIMan.ThrController.IsBoosted)
        {
            amount *= 10;
        }

        UIMan.StatisticManager.AddTotalTHR(amount / 1000);
        AddIncome(amount);

        UIMan.TapController.ShowTHRPoint(position, (amount / 1000).ToString());
        KenekInstance.DelayClick();
    }

    /// <summary>
    /// The Kenek reports whole coins per tap; both accumulators take them in thousandths, the
    /// per-frame one drained by Update, the per-second one by CalculateTotalCPS.
    /// </summary>
    private void OnGetCoinFromKenek(Vector2 tapPosition, long coin)
    {
        _tempIncomeCPCFrame += coin * 1000;
        _tempIncomeCPCSecond += coin * 1000;
        UIMan.TapController.AddTap();

        _statisticTapCounter++;
        UIMan.StatisticManager.AddIncomeTap(new BigInteger(coin.ToString()));
    }

    /// <summary>
    /// Rebuilds the passive rate from both terminals, adds last second's tap income, updates the
    /// displayed rate and the best-rate record, then schedules itself again.
    /// </summary>
    void CalculateTotalCPS()
    {        
        BigInteger totalCPSTimesTen = 0;
        _totalPassiveCPSTimesTen = 0;
        for (int i = 0; i < MyTerminal.Upgrades.Length; i++)
        {
            _totalPassiveCPSTimesTen += MyTerminal.Upgrades[i].CPSTimesTen;
        }

        for (int i = 0; i < NoVisualTerminal.Upgrades.Length; i++)
        {
            _totalPassiveCPSTimesTen += NoVisualTerminal.Upgrades[i].CPSTimesTen;
        }
        totalCPSTimesTen = _totalPassiveCPSTimesTen * (UIMan.IapController.HasBoughtPermanent ? 2 : (TakoController.HasTakoBonus ? 2 : 1));
        totalCPSTimesTen += _tempIncomeCPCSecond;
        _tempIncomeCPCSecond = 0;
        
        TotalCPSTimesTen = totalCPSTimesTen;

        if (TotalCPSTimesTen > _biggestCPSTimesTen)
        {
            _biggestCPSTimesTen = TotalCPSTimesTen;
        }

        // Invoke finds the method by name, so renaming it stops the loop; each extra direct call
        // starts another chain.
        Invoke("CalculateTotalCPS", 1.0f);
    }

    /// <summary>
    /// Works only below MaxOfflineProductionLevel; the price is in whole coins, multiplied by 1000
    /// to compare with the balance. It deducts, levels up, re-prices, refreshes the shop, saves,
    /// then refreshes visuals after a short delay.
    /// </summary>
    [ContextMenu("Upgrade Offline")]
    public void UpgradeOfflineProduction()
    {
        BigInteger priceTen = OfflinePrice.UpgradePrice * 1000;
        if (OfflineProductionLevel < MaxOfflineProductionLevel && CoinTimesTen >= priceTen)
        {
            CoinTimesTen -= priceTen;
            UIMan.StatisticManager.AddSpending(priceTen / 1000);
            OfflineProductionLevel++;
            OfflinePrice.CalculatePrice(OfflineProductionLevel);

            BigInteger cap = 20;
            for (int i = 0; i < OfflineProductionLevel; i++)
            {
                cap += (int)OfflineProductionLevelInc;
            }

            UIMan.ShopController.SetOfflineItem(OfflinePrice.UpgradePrice, OfflineProductionLevel, cap + "", MaxOfflineProductionLevel);
            SaveData();
            ApplyUpgradeVisual(true);
            OnUpgradeItem("offline", -1, OfflineProductionLevel);
        }
    }

    /// <summary>
    /// Buys one Kenek level when the balance covers its price, then refreshes the shop row, saves
    /// and reports index -1.
    /// </summary>
    [ContextMenu("Upgrade Angkot")]
    public void UpgradeAngkot()
    {
        BigInteger priceTimesTen = KenekInstance.Price.UpgradePrice * 1000;
        if (CoinTimesTen >= priceTimesTen)
        {
            CoinTimesTen -= priceTimesTen;
            UIMan.StatisticManager.AddSpending(priceTimesTen / 1000);
            KenekInstance.Level += 1;
            UIMan.ShopController.SetActiveItem(KenekInstance.Price.UpgradePrice, KenekInstance.Level, KenekInstance.CPC, MaxActiveLevel);

            SaveData();
            ApplyUpgradeVisual(true);
            OnUpgradeItem("active", -1, KenekInstance.Level);
        }
    }

    /// <summary>
    /// Buys one level of the terminal upgrade at idx; the shop cap is the tier total above the new
    /// level, as in Init: lengths [10,15,25] and new level 10 give 25.
    /// </summary>
    public void UpgradePassive(int idx)
    {
        BigInteger priceTimesTen = MyTerminal.Upgrades[idx].Price.UpgradePrice * 1000;
        if (CoinTimesTen >= priceTimesTen)
        {
            CoinTimesTen -= priceTimesTen;
            UIMan.StatisticManager.AddSpending(priceTimesTen / 1000);

            if (idx < MyTerminal.Upgrades.Length)
            {
                // The new CPS reaches the income rate at the next CalculateTotalCPS run, within a
                // second.
                MyTerminal.Upgrades[idx].Level += 1;
                MyTerminal.Upgrades[idx].UpdateVisual();
                int cap = 0;
                for (int i = 0; i < MyTerminal.Upgrades[idx].UpgradesLevelLength.Length; i++)
                {
                    cap += MyTerminal.Upgrades[idx].UpgradesLevelLength[i];
                    if (MyTerminal.Upgrades[idx].Level < cap)
                    {
                        break;
                    }
                }
                if (MyTerminal.Upgrades[idx].Level == MaxPassiveLevel)
                {
                    cap = MaxPassiveLevel;
                }
                if (MyTerminal.Upgrades[idx].IsMaxLevel)
                {
                    UIMan.ShopController.SetPassiveItem(idx, MyTerminal.Upgrades[idx].NameLabel, MyTerminal.Upgrades[idx].Price.UpgradePrice, MyTerminal.Upgrades[idx].Level,
                        MyTerminal.Upgrades[idx].BaseIncomeRateStr, cap, MyTerminal.Upgrades[idx].CPS);
                }
                else
                {
                    UIMan.ShopController.SetPassiveItem(idx, MyTerminal.Upgrades[idx].NameLabel, MyTerminal.Upgrades[idx].Price.UpgradePrice, MyTerminal.Upgrades[idx].Level,
                        MyTerminal.Upgrades[idx].BaseIncomeRateStr, cap, MyTerminal.Upgrades[idx].CPS);
                }
                SaveData();
                OnUpgradeItem("passive", idx, MyTerminal.Upgrades[idx].Level);
            }
            else
            {
                Debug.LogWarning("Passive upgrade not exist on index: " + idx);
            }
        }
    }

    /// <summary>
    /// No-visual counterpart of UpgradePassive: no tier cap, MaxPassiveNVLevel shown as cap, and no
    /// visual refresh.
    /// </summary>
    public void UpgradePassiveNoVisual(int idx)
    {
        BigInteger priceTimesTen = NoVisualTerminal.Upgrades[idx].Price.UpgradePrice * 1000;
        if (CoinTimesTen >= priceTimesTen)
        {
            CoinTimesTen -= priceTimesTen;
            UIMan.StatisticManager.AddSpending(priceTimesTen / 1000);

            if (idx < NoVisualTerminal.Upgrades.Length)
            {
                NoVisualTerminal.Upgrades[idx].Level += 1;
                if (NoVisualTerminal.Upgrades[idx].IsMaxLevel)
                {
                    UIMan.NoVisShopController.SetPassiveItem(idx, NoVisualTerminal.Upgrades[idx].NameLabel, NoVisualTerminal.Upgrades[idx].Price.UpgradePrice, NoVisualTerminal.Upgrades[idx].Level,
                        NoVisualTerminal.Upgrades[idx].BaseIncomeRateStr, MaxPassiveNVLevel, NoVisualTerminal.Upgrades[idx].CPS, NoVisualTerminal.Upgrades[idx].ToolTipText);
                }
                else
                {
                    UIMan.NoVisShopController.SetPassiveItem(idx, NoVisualTerminal.Upgrades[idx].NameLabel, NoVisualTerminal.Upgrades[idx].Price.UpgradePrice, NoVisualTerminal.Upgrades[idx].Level,
                        NoVisualTerminal.Upgrades[idx].BaseIncomeRateStr, MaxPassiveNVLevel, NoVisualTerminal.Upgrades[idx].CPS, NoVisualTerminal.Upgrades[idx].ToolTipText);
                }
                SaveData();
                OnUpgradeItem("passivenovisual", idx, NoVisualTerminal.Upgrades[idx].Level);
            }
            else
            {
                Debug.LogWarning("Passive upgrade not exist on index: " + idx);
            }
        }
    }

    private void ApplyUpgradeVisual(bool isUiOpened)
    {         
        StartCoroutine (DoApplyUpgradeVisual ());
    }

    /// <summary>
    /// Waits 0.3 s, then refreshes the Kenek and every terminal upgrade visual.
    /// </summary>
    IEnumerator DoApplyUpgradeVisual()
    {
        yield return new WaitForSeconds(0.3f);

        KenekInstance.UpdateVisual(false);
        for (int i = 0; i < MyTerminal.Upgrades.Length; i++)
        {
            MyTerminal.Upgrades[i].UpdateVisual();
        }
    }

    private void BonusVideoGet()
    {
        Debug.Log("OFFLINE INCOME ADS: " + _offlineIncomeAds);
        // While an offline offer is open the ad repays the stored offline amount; otherwise it
        // pays the video bonus. Example: rate 2000 and CPC 3 give (2000 + 15000) × 600 = 10200000,
        // i.e. 10200 coins, above the 5000-coin floor.
        if (_offlineIncomeAds && _tempOfflineIncome != null)
        {
            Debug.Log("Offline Income Ads");
            BonusVideoOfflineIncomeGet(_tempOfflineIncome);
        }
        else
        {
            BigInteger cpc = new BigInteger(KenekInstance.CPC.ToString());
            cpc *= 1000;
            BigInteger coinValue = (_totalPassiveCPSTimesTen + cpc * 5) * (int)BonusVideoMultiplier;
            if (coinValue < BonusVideoMin * 1000)
            {
                coinValue = BonusVideoMin * 1000;
            }

            AddIncome(coinValue);

            UIMan.NotificationController.ShowLaporanKeuangan(BonusVideoWording, (coinValue / 1000).ToString());
        }
    }

    /// <summary>
    /// The offline amount was already added on arrival, so adding it again doubles it and the
    /// notice shows twice the amount; the offer then closes.
    /// </summary>
    private void BonusVideoOfflineIncomeGet(BigInteger coinValue)
    {
        string wording = "Kamu telah menonton iklan video dan mendapatkan total pendapatan senilai:";

        UIMan.NotificationController.ShowLaporanKeuangan(wording, (coinValue * 2).ToString());

        AddIncome(coinValue * 1000);
        DisableOfflineAdsOffer();
    }

    /// <summary>
    /// Video formula times ten, with the video floor.
    /// </summary>
    private void BonusFansisGet()
    {
        BigInteger cpc = new BigInteger(KenekInstance.CPC.ToString());
        cpc *= 1000;
        BigInteger coinValue = (_totalPassiveCPSTimesTen + cpc * (5)) * (int)BonusVideoMultiplier *10;
        if (coinValue < BonusVideoMin * 1000)
        {
            coinValue = BonusVideoMin * 1000;
        }
        AddIncome(coinValue);

        UIMan.NotificationController.ShowLaporanKeuangan(BonusFansisWording, (coinValue / 1000).ToString());
    }


    /// <summary>
    /// FB and Twitter rewards are fixed whole-coin amounts turned into thousandths.
    /// </summary>
    private void BonusFBGet()
    {
        AddIncome(BonusFBValue * 1000);

        UIMan.NotificationController.ShowLaporanKeuangan(BonusFBWording, BonusFBValue.ToString());
    }

    private void BonusTwitterGet()
    {
        AddIncome(BonusTwitterValue * 1000);

        UIMan.NotificationController.ShowLaporanKeuangan(BonusTwitterWording, BonusTwitterValue.ToString());
    }

    /// <summary>
    /// Video formula with the share multiplier and floor.
    /// </summary>
    private void BonusShareGet()
    {
        BigInteger cpc = new BigInteger(KenekInstance.CPC.ToString());
        cpc *= 1000;
        BigInteger coinValue = (_totalPassiveCPSTimesTen + cpc * (5)) * (int)BonusShareMultiplier;
        if (coinValue < BonusShareMin*1000)
        {
            coinValue = BonusShareMin*1000;
        }
        AddIncome(coinValue);

        UIMan.NotificationController.ShowLaporanKeuangan(BonusShareWording, (coinValue / 1000).ToString());
    }

    /// <summary>
    /// Tako rewards scale with the time value truncated to whole seconds; the yes variant adds five
    /// taps' worth of income per second, the no variant uses passive income only.
    /// </summary>
    private void BonusTakoYesGet(float time)
    {
        BigInteger cpc = new BigInteger(KenekInstance.CPC.ToString());
        cpc *= 1000;
        BigInteger coinValue = (_totalPassiveCPSTimesTen + cpc * (5)) * (int)time;
        if (coinValue < BonusTakoYesMin * 1000)
        {
            coinValue = BonusTakoYesMin * 1000;
        }
        AddIncome(coinValue);

        UIMan.NotificationController.ShowLaporanKeuangan(BonusTakoYesWording, (coinValue / 1000).ToString());
    }

    private void BonusTakoNoGet(float time)
    {
        BigInteger coinValue = _totalPassiveCPSTimesTen * (int)time;
        if (coinValue < BonusTakoNoMin * 1000)
        {
            coinValue = BonusTakoNoMin * 1000;
        }
        AddIncome(coinValue);

        UIMan.NotificationController.ShowLaporanKeuangan(BonusTakoNoWording, (coinValue / 1000).ToString());
    }

    /// <summary>
    /// Purchase reward: passive rate, floored at BonusJamMinCPS coins per second, over day days of
    /// seconds, with the passive doubling, plus half. Example: rate 10000 for 1 day is 864000000,
    /// plus half 1296000000, i.e. 1296000 coins.
    /// </summary>
    private void BonusJamGet(int day, string nameLabel)
    {
        BigInteger coinValue = _totalPassiveCPSTimesTen;
        if (coinValue < (BonusJamMinCPS * 1000))
        {
            coinValue = (BonusJamMinCPS * 1000);
        }
        coinValue = coinValue * day * 24 * 60 * 60 * (UIManager.Instance.IapController.HasBoughtPermanent ? 2 : (TakoController.HasTakoBonus ? 2 : 1));
        coinValue = coinValue + (coinValue / 2);
        AddIncome(coinValue);

        // The item label replaces the "[Nama item]" token in the wording.
        string wording = BonusJamWording.Replace("[Nama item]", nameLabel);

        UIMan.IapController.ShowNotification(wording, (coinValue / 1000).ToString(), true);
    }

    /// <summary>
    /// BonusJamGet's formula fixed at three days, with its own wording.
    /// </summary>
    public void BonusJamFromFbLogin()
    {
        int day = 3;
        BigInteger coinValue = _totalPassiveCPSTimesTen;
        if (coinValue < (BonusJamMinCPS * 1000))
        {
            coinValue = (BonusJamMinCPS * 1000);
        }
        coinValue = coinValue * day * 24 * 60 * 60 * (UIManager.Instance.IapController.HasBoughtPermanent ? 2 : (TakoController.HasTakoBonus ? 2 : 1));
        coinValue = coinValue + (coinValue / 2);
        AddIncome(coinValue);

        string wording = "Terima kasih sudah login Facebook, kamu mendapat hadiah pendapatan dari login Facebook sebesar";

        UIMan.IapController.ShowNotification(wording, (coinValue / 1000).ToString(), true);
    }

    /// <summary>
    /// Returns the undoubled passive rate in thousandths.
    /// </summary>
    public BigInteger GetTotalPassiveCPS()
    {
        return _totalPassiveCPSTimesTen;
    }

    void SkipTutorial()
    {
        _skipTutorial = true;
    }

    /// <summary>
    /// Income goes through here; the balance takes thousandths while statistics get whole coins, so
    /// amounts below 1000 count as zero in statistics.
    /// </summary>
    public void AddIncome(BigInteger incomeTimesTen)
    {
        CoinTimesTen += incomeTimesTen;
        UIMan.StatisticManager.AddIncome(incomeTimesTen / 1000);
    }

    /// <summary>
    /// Editor context-menu shortcut that adds a large fixed amount in thousandths.
    /// </summary>
    [ContextMenu("Coin Cheat")]
	public void AddIncomeCheat () {
        AddIncome(10000000000000000000);
    }

    /// <summary>
    /// Statistics receive amount × 10^13 whole coins, matching the thousandths added to the
    /// balance.
    /// </summary>
    public void AddIncomeCheat10()
    {
        BigInteger amount = 10000000000000000000;
        CoinTimesTen += (amount * 1000 * 10000000000000);
        UIMan.StatisticManager.AddIncome(amount*10000000000000);
    }

    /// <summary>
    /// Stops when the balance is below the city's price; otherwise it pays and saves under the
    /// current city's keys before switching, so the reduced balance stays with the city being left.
    /// </summary>
    void BuyCity(int index)
    {
        BigInteger priceTimesTen = CityManager.Instance.Cities[index].PriceTimesTen;
        if (CoinTimesTen < priceTimesTen)
        {
            return;
        }
        CoinTimesTen -= priceTimesTen;
        SaveData();
        CityManager.Instance.ChangeCity(index);
    }

    /// <summary>
    /// Clearing both fields makes later ads pay the regular video bonus.
    /// </summary>
    public void DisableOfflineAdsOffer()
    {
        if (_offlineIncomeAds)
        {
            Debug.Log("Offline Income Ads Disabled");
            _tempOfflineIncome = null;
            _offlineIncomeAds = false;
        }

    }

}
