using System;
using System.Globalization;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The clicker's events through the Game scene: Mudik, THR eggs, Lebaran, day-2 bonus and rate-us, the banner (issue 6, jobs 7-11).</summary>
    public class EventTests : EngineTest
    {
        static GameObject Egg { get { return Host.Find("Canvas/THR/Telur(Clone)"); } }

        public EventTests()
        {
            PlayerPrefs.SetInt("tm_tutorial_finished", 1);
            PlayerPrefs.SetInt("tm_tutorial_city", 1);
        }

        /// <summary>Loads the scene (setup runs after Awake, before Start) and closes the announcement.</summary>

        static void Restart()
        {
            Host.Quit();
            PlayerPrefs.Reload();
            Start();
        }

        static void Tap()
        {
            Host.Touch(new Vector2(360, 700));
            Host.Frame();
            Host.Frame();
        }

        /// <summary>The coins one press on the first egg pays (pressed between frames).</summary>
        static long EggPays()
        {
            Assert.True(RunUntil(() => Egg.activeSelf, 2));
            long before = Coins;
            Assert.True(Host.Click(Egg));
            return Coins - before;
        }

        /// <summary>Buys the third terminal upgrade; the rate counts from the next once-a-second total.</summary>
        static void EightCoinsASecond()
        {
            Clicker.AddIncome(1100 * 1000);
            Clicker.UpgradePassive(2);
            Host.Run(1);
        }

        static string Minute(double hours)
        {
            // The window has minute steps: keep clear of a minute's end, so the test's own clock reads stay in one minute.
            while (DateTime.Now.Second >= 50) System.Threading.Thread.Sleep(200);
            return DateTime.Now.AddHours(hours).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>Which music SoundEffectManager last chose (the engine's audio keeps no record of one-shots).</summary>
        static bool MudikMusic
        {
            get { return (bool)typeof(SoundEffectManager).GetField("_isMudik", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SoundEffectManager.Instance); }
        }

        [Fact]
        public void MudikPaysTapsTenTimesWithItsMusicAndEffectsUntilItEnds()
        {
            Start();
            SpecialEffectController fx = Host.Find("SpecialEffect").GetComponent<SpecialEffectController>();
            UI.MudikController.StartMudik();
            Assert.True(MudikMusic && fx.BG.activeSelf && Active("Canvas/Multiplier/MudikText"));
            Assert.Equal("vfx_shine_01_idle", fx.ShineAnimation.state.GetCurrent(0).Animation.Name);
            Tap();
            Assert.Equal(10, Coins);
            Host.Run(30);
            Assert.False(UI.MudikController.IsMultiplied || MudikMusic || fx.BG.activeSelf || Active("Canvas/Multiplier/MudikText"));
            Assert.Equal("vfx_shine_00_empty", fx.ShineAnimation.state.GetCurrent(0).Animation.Name);
            Tap();
            Assert.Equal(11, Coins);
        }

        [Fact]
        public void MudikStartsOnItsTimerButWaitsOutATutorial()
        {
            Start(() => UI.MudikController.Interval = 2);
            UI.MudikController.PlayTutorial(true);
            Host.Run(3);
            Assert.False(UI.MudikController.IsMultiplied);
            UI.MudikController.PlayTutorial(false);
            Host.Run(2);
            Assert.True(UI.MudikController.IsMultiplied);
        }

        [Fact]
        public void FullCelenganOffersAVideoThatMakesEggsPayTenTimesPassiveTimes200()
        {
            PlayerPrefs.SetInt("tm_thr_tap", 99);
            PlayerPrefs.SetInt("tm_thr_level", 2);
            Start();
            EightCoinsASecond();
            Tap();
            Assert.Equal("16.000 / telur", Text("Canvas/CelenganOffer/ConfirmButton/SubText"));
            Click("Canvas/CelenganOffer/ConfirmButton");
            Assert.Equal(16000, EggPays());
            Assert.Equal("+16.000", Text("Canvas/TapPoints/THRPoint(Clone)/Text"));
            Assert.True(Active("Canvas/THR/BoostedText"));
            Host.Run(13);
            Assert.False(UI.ThrController.IsBoosted || Active("Canvas/THR/BoostedText") || Egg.activeSelf);
        }

        [Fact]
        public void WithAdsHiddenTheOfferBoostsAtOnceWithoutAVideo()
        {
            ObscuredPrefs.SetInt("tm_hide_admob", 1);
            PlayerPrefs.SetInt("tm_thr_tap", 99);
            PlayerPrefs.SetInt("tm_thr_level", 2);
            Start();
            Tap();
            Assert.Equal("Ambil 10x", Text("Canvas/CelenganOffer/ConfirmButton/Text"));
            Assert.False(Active("Canvas/CelenganOffer/CancelButton"));
            Click("Canvas/CelenganOffer/ConfirmButton");
            Assert.Equal(2000, EggPays());
            Assert.DoesNotContain(Host.Log, l => l.Contains("[UnityAds] showing"));
        }

        [Fact]
        public void ASkippedVideoDropsPlainEggsOfAtLeast200()
        {
            PlayerPrefs.SetInt("tm_thr_tap", 99);
            PlayerPrefs.SetInt("tm_thr_level", 2);
            Start();
            Tap();
            Advertisement.NextResult = ShowResult.Skipped;
            Click("Canvas/CelenganOffer/ConfirmButton");
            Assert.Equal(200, EggPays());
        }

        [Fact]
        public void LebaranIconCountsDownAndTapsAndEggsPayDouble()
        {
            PlayerPrefs.SetInt("tm_thr_tap", 99);
            Start(() =>
            {
                LebaranBonusTapController.Instance.BonusStart = Minute(-24);
                LebaranBonusTapController.Instance.BonusEnd = Minute(2);
            });
            EightCoinsASecond();
            Assert.True(Active("Canvas/TopBar/LebaranIcon/Timer"));
            Assert.StartsWith("01:59:", Text("Canvas/TopBar/LebaranIcon/Timer/Text"));
            Tap();
            Assert.Equal("+2", Text("Canvas/TapPoints/TapPoint(Clone)/Text"));
            Assert.Equal(3200, EggPays());
        }

        [Fact]
        public void LebaranBeginsAndEndsOnItsMinutes()
        {
            Start(() =>
            {
                LebaranBonusTapController.Instance.BonusStart = Minute(1 / 60.0);
                LebaranBonusTapController.Instance.BonusEnd = Minute(2 / 60.0);
            });
            Assert.False(LebaranBonusTapController.Instance.IsBonusTime || Active("Canvas/TopBar/LebaranIcon/Timer"));
            Assert.True(RunUntil(() => Active("Canvas/TopBar/LebaranIcon/Timer"), 61));
            Assert.True(RunUntil(() => !LebaranBonusTapController.Instance.IsBonusTime, 61));
            Assert.False(Active("Canvas/TopBar/LebaranIcon/Timer"));
        }

        [Fact]
        public void Day2BonusPaysOnceThenRatePromptReturnsNextDayUntilRated()
        {
            PlayerPrefs.SetString("tm_play_time", DateTime.UtcNow.AddHours(-25).ToString("yyyy-M-d HH:mm:ss.fff"));
            Start();
            Assert.False(Active("Canvas/RatePanel"));
            Click("Canvas/BonusDay2Panel/AcceptButton");
            Assert.Equal(1296000, Coins);
            Assert.Equal("1,29JT", Text("Canvas/NotifPanel/Amount"));
            Restart();
            Assert.False(Active("Canvas/BonusDay2Panel"));
            Click("Canvas/RatePanel/LaterButton");
            Restart();
            Assert.False(Active("Canvas/RatePanel"));
            PlayerPrefs.SetInt("tm_last_rate", PlayerPrefs.GetInt("tm_last_rate") - 1);
            Restart();
            Click("Canvas/RatePanel/RateButton");
            Assert.Contains("market://details?id=com.example.angkot", Host.OpenedUrls);
            PlayerPrefs.SetInt("tm_last_rate", 0);
            Restart();
            Assert.False(Active("Canvas/RatePanel") || Active("Canvas/BonusDay2Panel"));
        }

        [Fact]
        public void NoDay2PanelBeforeADayAndEscapeClaimsItThenMeansLater()
        {
            PlayerPrefs.SetString("tm_play_time", DateTime.UtcNow.AddHours(-23).ToString("yyyy-M-d HH:mm:ss.fff"));
            Start();
            Assert.False(Active("Canvas/BonusDay2Panel"));
            PlayerPrefs.SetString("tm_play_time", DateTime.UtcNow.AddHours(-24).ToString("yyyy-M-d HH:mm:ss.fff"));
            Restart();
            Host.Key(KeyCode.Escape);
            Host.Frame();
            Assert.Equal(1, PlayerPrefs.GetInt("tm_has_bonus_day2"));
            Restart();
            Host.Key(KeyCode.Escape);
            Host.Frame();
            Assert.False(Active("Canvas/RatePanel"));
            Assert.True(PlayerPrefs.GetInt("tm_last_rate") > 0);
        }

        [Fact]
        public void BannerShowsAtStartAndRemoveAdsHidesItForGood()
        {
            Start();
            Assert.Contains("[AdMob] banner shown", Host.Log);
            Click("Canvas/BottomBar/BoosterButton");
            StandardPurchasingModule.ApproveNextPurchaseForTest();
            Click("Canvas/BoosterPanel/RemoveAdsButton");
            Host.Frame();
            Assert.Contains("[AdMob] banner hidden", Host.Log);
            Assert.False(Active("Canvas/AdmobSpace"));
            Host.Log.Clear();
            Restart();
            Assert.DoesNotContain(Host.Log, l => l.StartsWith("[AdMob]"));
            Assert.False(Active("Canvas/AdmobSpace"));
        }
    }
}
