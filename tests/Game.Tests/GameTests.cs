/*
 * Plays the clicker's core loop through the Game scene: taps, passive income and saving, shop and
 * city purchases, statistics, tutorials, panels, sound and the coin cheat. Each test starts the
 * scene, feeds it coins with Give or clicker methods, clicks objects found by path, touches screen
 * points and runs game time. It then checks labels, prefs and manager fields. Two tests change a
 * prefab loaded from Resources before Start, and the scene uses the changed value. Restart, or a
 * second Start, shows what survives a save or a reload.
 */
using System.Globalization;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The clicker's core jobs through the Game scene (issue 5).</summary>
    public class GameTests : ClickerTest
    {
        [Fact]
        public void BootShowsZeroCoinsAndPricesThenRestartKeepsProgress()
        {
            Start();
            Assert.Equal("0", Text("Canvas/TopBar/Coin"));
            Click("Canvas/BottomBar/ShopButton");
            Assert.Equal("Pedagang Asongan [0/10]", Text("Canvas/Shop/ShopPanel/Passive0/Name"));
            Assert.Equal("15", Text("Canvas/Shop/ShopPanel/Passive0/Price"));
            Assert.Equal("10", Text("Canvas/Shop/ShopPanel/Kenek/Price"));
            Give(100);
            Clicker.UpgradePassive(0);
            Restart();
            Assert.Equal(1, Clicker.MyTerminal.Upgrades[0].Level);
            // 85 = 100 given − 15 for the first Passive0 level. Both the level and the coins come
            // back after Restart.
            Assert.Equal(85, Coins);
        }

        [Fact]
        public void TapsAboveTheStripPayPerTapAndFillTheAngkot()
        {
            Start();
            Host.Run(1);
            Angkot angkot = Clicker.AngkotInstance;
            Vehicle first = angkot.PrimaryCar;
            // A missing track becomes an empty name, so the match fails rather than throwing.
            Assert.Matches("^c_angkot_0[1-5]_idle$", first.AngkotSkeleton.state.GetCurrent(0)?.Animation.Name ?? "");
            // A full rocket bar and one health point let the single tap below empty this angkot,
            // so a rocket car follows.
            angkot.RocketPercentage = 100;
            angkot.CurrentHealthPoint = 1;
            Host.Touch(Above);
            // A touch at y = 30 is in the bottom strip and pays nothing, so only the touch above
            // adds the one coin.
            Host.Touch(new Vector2(360, 30));
            Host.Frame();
            Host.Frame();
            Assert.Equal(1, Coins);
            Assert.Equal("+1", Host.Find("Canvas/TapPoints/TapPoint(Clone)/Text").GetComponent<Text>().text);
            Assert.True(RunUntil(() => angkot.PrimaryCar != first));
            Assert.Equal("c_rocket_01_idle", angkot.SecondaryCar.RocketBodySkeleton.state.GetCurrent(0)?.Animation.Name);
            Assert.Equal("c_rpassenger_01_idle", angkot.SecondaryCar.RocketPassengerSkeleton.state.GetCurrent(0)?.Animation.Name);
            Host.Run(0.5f);
            // Half a second later, the new angkot's health is full and at least 10.
            Assert.True(angkot.CurrentHealthPoint >= 10 && angkot.CurrentHealthPoint == angkot.HealthPoint);
        }

        [Fact]
        public void WithOneIdlePassengerATapStillSendsOneOff()
        {
            // Set on the prefab before Start, so the scene's PassengerManager keeps one idle
            // passenger.
            Resources.Load<GameObject>("Passenger/Passenger Manager").GetComponent<PassengerManager>().MaxIdle = 1;
            Start();
            Host.Run(1);
            PassengerManager passengers = Object.FindObjectOfType<PassengerManager>();
            // Tap runs on another thread with ten real seconds to finish, so a tap that never
            // returns fails the test instead of stalling the run.
            Assert.True(System.Threading.Tasks.Task.Run(() => Tap()).Wait(10000));
            Assert.Equal(1, passengers.NumActivePassenger);
            Assert.Single(passengers.IdlePassengers);
        }

        [Fact]
        public void TapLimiterTakesTwoTapsAFrame()
        {
            Start();
            for (int i = 0; i < 3; i++) Host.Touch(Above);
            Host.Frame();
            Host.Frame();
            // Three touches in one frame pay 2: the third is dropped.
            Assert.Equal(2, Coins);
        }

        [Fact]
        public void PassiveIncomePaysEverySecondAndSaves()
        {
            Start();
            Give(100);
            Clicker.UpgradePassive(1);
            Host.Run(5.1f);
            Assert.Equal("1 per detik", Text("Canvas/TopBar/Rate"));
            // 5.1 game seconds at 1 a second give 4 or 5 coins, depending on where the ticks fall.
            Assert.InRange(Coins, 4, 5);
            // tm_co holds CoinTimesTen, which Coins divides by 1000. A value of 3000 means a save
            // with at least 3 coins happened during the run.
            Assert.True(long.Parse(ObscuredPrefs.GetString("tm_co", "0")) >= 3000);
            Host.Run(2);
            // Pausing, and later quitting, each save the exact current total.
            Host.Pause(true);
            Assert.Equal(Clicker.CoinTimesTen.ToString(), ObscuredPrefs.GetString("tm_co", "0"));
            Host.Pause(false);
            Host.Run(1);
            Host.Quit();
            Assert.Equal(Clicker.CoinTimesTen.ToString(), ObscuredPrefs.GetString("tm_co", "0"));
        }

        [Fact]
        public void ShopButtonsSpendCoinsAndRaiseLevelsAndPrices()
        {
            Start();
            Give(10000);
            Click("Canvas/BottomBar/ShopButton");
            Click("Canvas/Shop/ShopPanel/Kenek/BuyButton");
            Click("Canvas/Shop/ShopPanel/Offline/BuyButton");
            Click("Canvas/Shop/ShopPanel/Passive2/BuyButton");
            // 10000 − 10 (Kenek) − 5000 (offline) − 1100 (Passive2) = 3890.
            Assert.Equal(10000 - 10 - 5000 - 1100, Coins);
            Assert.Equal("Kenek [1/50]", Text("Canvas/Shop/ShopPanel/Kenek/Name"));
            Assert.Equal("25", Text("Canvas/Shop/ShopPanel/Kenek/Price"));
            Assert.Equal("24% setoran nonaktif", Text("Canvas/Shop/ShopPanel/Offline/Rate"));
            // Both prices grew 2.5 times after one level: Kenek from 10 to 25, Passive2 from 1100
            // to 2.750.
            Assert.Equal("2.750", Text("Canvas/Shop/ShopPanel/Passive2/Price"));
            Click("Canvas/BottomBar/NoVisShopButton");
            Click("Canvas/NoVisShop/NoVisShopPanel/Passive0/BuyButton");
            Assert.Equal(1, Clicker.NoVisualTerminal.Upgrades[0].Level);
            Assert.Equal("1.250", Text("Canvas/NoVisShop/NoVisShopPanel/Passive0/Price"));
        }

        [Fact]
        public void AFractionalRateShowsItsTenthsUnderACommaDecimalLocale()
        {
            Resources.Load<GameObject>("Terminal/Terminal").GetComponent<Terminal>().Upgrades[1].BaseIncomeRate = 2.5f;
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // id-ID writes decimals with a comma, so 2.5 must show as 2,5. The finally block puts
            // the thread's culture back whether the test passes or fails.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("id-ID");
            try
            {
                Start();
                Assert.Equal("0/dtk (+2,5)", Text("Canvas/Shop/ShopPanel/Passive1/Rate"));
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void TooFewCoinsBuyNothingAndOfflineLevelIsCapped()
        {
            Start();
            // Nine coins are below every price tried here, so all four upgrades are refused and
            // nothing is spent.
            Give(9);
            Clicker.UpgradeAngkot();
            Clicker.UpgradePassive(0);
            Clicker.UpgradePassiveNoVisual(0);
            Clicker.UpgradeOfflineProduction();
            Assert.Equal(9, Coins);
            Assert.Equal(0, Clicker.KenekInstance.Level + Clicker.MyTerminal.Upgrades[0].Level + Clicker.NoVisualTerminal.Upgrades[0].Level + (int)Clicker.OfflineProductionLevel);
            // At level 20, even a million coins buy no further offline level.
            Clicker.OfflineProductionLevel = 20;
            Give(1000000);
            Clicker.UpgradeOfflineProduction();
            Assert.Equal(20, (int)Clicker.OfflineProductionLevel);
        }

        [Fact]
        public void PassiveRowShowsItsTierCap()
        {
            Start();
            Give(10000000);
            // Ten buys fill the first tier, and the cap shown rises from 10 to 20.
            for (int i = 0; i < 10; i++) Clicker.UpgradePassive(0);
            Assert.Equal("Pedagang Asongan [10/20]", Text("Canvas/Shop/ShopPanel/Passive0/Name"));
            // From 49, one buy paid by AddIncomeCheat10 reaches the level at which the row reads
            // MAX LVL and its buy button hides.
            Clicker.MyTerminal.Upgrades[0].Level = 49;
            Clicker.AddIncomeCheat10();
            Clicker.UpgradePassive(0);
            Assert.Equal("Pedagang Asongan MAX LVL", Text("Canvas/Shop/ShopPanel/Passive0/Name"));
            Assert.False(Host.Find("Canvas/Shop/ShopPanel/Passive0/BuyButton").activeSelf);
        }

        [Fact]
        public void CitiesAreBoughtEnteredOrRefused()
        {
            Start();
            Click("Canvas/BottomBar/CityButton");
            // With no coins, Go on the locked city opens the refusal panel.
            Click("Canvas/SelectCityPanel/City1/GoButton");
            Assert.True(Active("Canvas/CancelBuyCityPanel"));
            Click("Canvas/CancelBuyCityPanel/CloseButton");
            // 1,000,500 coins buy the city for 1,000,000 and leave 500. The new city starts at 0,
            // and going back to city 0 shows the 500 again, so coins are kept per city.
            Give(1000500);
            Click("Canvas/SelectCityPanel/City1/GoButton");
            Click("Canvas/BuyCityPanel/BuyButton");
            Assert.Equal(500, Coins);
            // 2.5 game seconds let the city change finish before the prefs are read.
            Host.Run(2.5f);
            Assert.Equal(1, PlayerPrefs.GetInt("tm_city"));
            Assert.Equal("_KotaRoma", Clicker.CityCodeList[1]);
            Assert.Equal("Penjual Gelato", Clicker.MyTerminal.Upgrades[0].NameLabel);
            Assert.Equal(0, Coins);
            CityManager.Instance.CheckCity(0);
            Host.Run(2.5f);
            Assert.Equal(0, PlayerPrefs.GetInt("tm_city"));
            Assert.Equal(500, Coins);
            Assert.True(CityManager.Instance.Cities[1].IsUnlocked);
        }

        [Fact]
        public void StatisticsShowTotalsAndAchievementsUnlock()
        {
            Start();
            Tap();
            Give(10000);
            UI.MenuController.ShowStatistic(true);
            // 10.001 = the 1-coin tap + 10,000 given.
            Assert.Equal("10.001", Text("Canvas/StatisticPanel/TotalIncome/Value"));
            Assert.Equal("1", Text("Canvas/StatisticPanel/TapIncome/Value"));
            Assert.Equal("Hari ini", Text("Canvas/StatisticPanel/FirstLogin/Value"));
            Assert.Equal(0, PlayerPrefs.GetInt("tm_achievement_pengusaha1"));
            // The million more, 1,010,001 in all, unlocks the first Pengusaha achievement at once
            // but not the second.
            Give(1000000);
            Assert.Equal(1, PlayerPrefs.GetInt("tm_achievement_pengusaha1"));
            Assert.Equal(0, PlayerPrefs.GetInt("tm_achievement_pengusaha2"));
            Clicker.SaveData();
            UI.MenuController.ShowStatistic(true);
            Assert.Equal("1", Text("Canvas/StatisticPanel/Taps/Value"));
        }

        [Fact]
        public void MainTutorialPlaysOnceAtThirtyCoinsAndCityTutorialOnFirstOpen()
        {
            // Clears the tutorial flags that ClickerTest set, so both tutorials play.
            PlayerPrefs.DeleteAll();
            Start();
            Give(29);
            Assert.False(UI.IsTutorialOpened);
            // 29 coins open nothing; the 30th opens the main tutorial.
            Give(1);
            Assert.True(Active("Canvas/Tutorial/Page0") && UI.IsTutorialOpened);
            Click("Canvas/Tutorial/Page0/NextButton");
            Click("Canvas/Tutorial/Page1/NextButton");
            Assert.Equal(1, PlayerPrefs.GetInt("tm_tutorial_finished"));
            // Loads the scene again without a quit, and the finished flag keeps the tutorial
            // closed.
            Start();
            Assert.False(Active("Canvas/Tutorial/Page0"));
            Click("Canvas/BottomBar/CityButton");
            Click("Canvas/CityTutorial/Page0/NextButton");
            Click("Canvas/CityTutorial/Page1/NextButton");
            Assert.Equal(1, PlayerPrefs.GetInt("tm_tutorial_city"));
            Start();
            Click("Canvas/BottomBar/CityButton");
            Assert.False(Active("Canvas/CityTutorial/Page0"));
        }

        [Fact]
        public void OneBottomPanelAtATimeAndEscapeClosesInOrder()
        {
            Start();
            Click("Canvas/BottomBar/ShopButton");
            // Opening a second bottom panel closes the first.
            Click("Canvas/BottomBar/BoosterButton");
            Assert.True(Active("Canvas/BoosterPanel") && !Active("Canvas/Shop/ShopPanel"));
            UI.MenuController.ShowCredit(true);
            // Escape closes the newest panel first: credit, then booster. With none left, it opens
            // the quit prompt.
            Host.Key(KeyCode.Escape);
            Host.Frame();
            Assert.False(Active("Canvas/CreditPanel"));
            Assert.True(Active("Canvas/BoosterPanel"));
            Host.Key(KeyCode.Escape);
            Host.Frame();
            Assert.False(Active("Canvas/BoosterPanel"));
            Host.Key(KeyCode.Escape);
            Host.Frame();
            Assert.True(Active("Canvas/QuitPanel"));
        }

        [Fact]
        public void MuteIsRememberedAtTheNextStart()
        {
            Start();
            Click("Canvas/BottomBar/MenuButton");
            Click("Canvas/MenuPanel/SoundButton");
            Assert.True(SoundEffectManager.Instance.AudioSource.mute && SoundEffectManager.Instance.BGMSource.mute);
            // The minute-long ambience loop does not come round again while muted.
            Assert.False(RunUntil(() => SoundEffectManager.Instance.BGMSource.isPlaying, 65f));
            // The next start reads the mute back for every source and shows the off sprite.
            Start();
            Assert.True(SoundEffectManager.Instance.KenekSource.mute);
            Assert.Equal("UI/sound_off", Host.Find("Canvas/MenuPanel/SoundButton").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void CoinCheatPaysThroughAddIncomeAndItsPanelHides()
        {
            Start();
            Assert.False(Host.Find("Canvas/CheatPanel").activeSelf);
            Clicker.AddIncomeCheat();
            // 10^16 coins, which the statistics show as 10QT.
            Assert.Equal(10000000000000000, Coins);
            UI.MenuController.ShowStatistic(true);
            Assert.Equal("10QT", Text("Canvas/StatisticPanel/TotalIncome/Value"));
        }
    }
}
