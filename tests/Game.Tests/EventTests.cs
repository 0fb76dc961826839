/*
 * Plays the clicker's timed events through the Game scene and checks what a player would see. Each
 * test sets prefs, or controller fields in a lambda that Start runs after loading and before the
 * first frame, then moves game time on with Host.Run or RunUntil and reads coins, labels, active
 * objects, prefs and the engine log. EightCoinsASecond sets the passive rate that egg values scale
 * with, and EggPays reads what a single press adds. Restart saves and reloads prefs, so the day-2
 * and rate-us steps see what the previous start stored.
 */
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
    public class EventTests : ClickerTest
    {
        static GameObject Egg { get { return Host.Find("Canvas/THR/Telur(Clone)"); } }

        /// <summary>The coins one press on the first egg pays (pressed between frames).</summary>
        static long EggPays()
        {
            // Waits up to two game seconds for the egg. The press and both coin reads then happen
            // with no frame between them, so a once-a-second passive payout cannot land in the
            // difference.
            Assert.True(RunUntil(() => Egg.activeSelf, 2));
            long before = Coins;
            Assert.True(Host.Click(Egg));
            return Coins - before;
        }

        /// <summary>Buys the third terminal upgrade; the rate counts from the next once-a-second total.</summary>
        static void EightCoinsASecond()
        {
            // 1100 is exactly the third upgrade's price (GameTests pays 1100 for Passive2), which
            // gives the rate of 8 a second that the egg values below are multiples of.
            Give(1100);
            Clicker.UpgradePassive(2);
            Host.Run(1);
        }

        /// <summary>A time in the window's format, which keeps whole minutes.</summary>
        static string Minute(DateTime time)
        {
            // Seconds are dropped, so 10:30:59 gives 10:30 and a window set from now is cut back
            // by up to 59 seconds. The invariant culture keeps the separators the same on any
            // machine.
            return time.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>Which music SoundEffectManager last chose (the engine's audio keeps no record of one-shots).</summary>
        static bool MudikMusic
        {
            // If the field is renamed or made static, GetField returns null and this getter throws
            // a NullReferenceException instead of failing an assert.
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
            // With Mudik on, one tap pays 10 where a plain tap pays 1. After it ends, the next tap
            // brings the total to 11.
            Assert.Equal(10, Coins);
            Host.Run(30);
            Assert.False(UI.MudikController.IsMultiplied || MudikMusic || fx.BG.activeSelf || Active("Canvas/Multiplier/MudikText"));
            Assert.Equal("vfx_shine_00_empty", fx.ShineAnimation.state.GetCurrent(0).Animation.Name);
            Tap();
            Assert.Equal(11, Coins);
        }

        [Fact]
        public void AMudikEndingBeforeAllItsStarsCameStillBringsBackTheNormalBubble()
        {
            // Duration is set before the first frame, so this Mudik lasts half a second and ends
            // while its stars are still arriving.
            Start(() => UI.MudikController.Duration = 0.5f);
            UI.MudikController.StartMudik();
            Host.Run(1);
            Assert.False(UI.MudikController.IsMultiplied || Active("Canvas/Multiplier/BubbleMudik"));
            Assert.True(Active("Canvas/Multiplier/Bubble"));
        }

        [Fact]
        public void MudikStartsOnItsTimerButWaitsOutATutorial()
        {
            Start(() => UI.MudikController.Interval = 2);
            UI.MudikController.PlayTutorial(true);
            // Three seconds pass the two-second interval while the tutorial plays, yet Mudik does
            // not start. Two seconds after the tutorial closes, it does.
            Host.Run(3);
            Assert.False(UI.MudikController.IsMultiplied);
            UI.MudikController.PlayTutorial(false);
            Host.Run(2);
            Assert.True(UI.MudikController.IsMultiplied);
        }

        [Fact]
        public void FullCelenganOffersAVideoThatMakesEggsPayTenTimesPassiveTimes200()
        {
            // With 99 taps stored, the single Tap below fills the celengan and opens the offer.
            PlayerPrefs.SetInt("tm_thr_tap", 99);
            PlayerPrefs.SetInt("tm_thr_level", 2);
            Start();
            EightCoinsASecond();
            Tap();
            // 16.000 = 8 a second × 200 × 10, with the dot as thousands separator. After the
            // video, the egg pays exactly that.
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
            // No upgrade was bought, so the rate is 0 and the egg pays the 200 floor times 10:
            // 2000.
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
            // The next ad ends as skipped, so confirming gives no boost and the egg pays the plain
            // 200.
            Advertisement.NextResult = ShowResult.Skipped;
            Click("Canvas/CelenganOffer/ConfirmButton");
            Assert.Equal(200, EggPays());
        }

        [Fact]
        public void LebaranIconCountsDownAndTapsAndEggsPayDouble()
        {
            PlayerPrefs.SetInt("tm_thr_tap", 99);
            DateTime now = DateTime.Now;
            Start(() =>
            {
                // The window opened a day ago and closes two hours from now, so Lebaran is already
                // on at the first frame.
                LebaranBonusTapController.Instance.BonusStart = Minute(now.AddDays(-1));
                LebaranBonusTapController.Instance.BonusEnd = Minute(now.AddHours(2));
            });
            EightCoinsASecond();
            Assert.True(Active("Canvas/TopBar/LebaranIcon/Timer"));
            // Under two hours left: the end is cut to its minute, and a second has run.
            Assert.Matches("^01:5[89]:[0-5][0-9]$", Text("Canvas/TopBar/LebaranIcon/Timer/Text"));
            Tap();
            Assert.Equal("+2", Text("Canvas/TapPoints/TapPoint(Clone)/Text"));
            // Everything is doubled: a tap pays 1 × 2, and an unboosted egg pays 8 × 200 × 2 =
            // 3200.
            Assert.Equal(3200, EggPays());
        }

        [Fact]
        public void LebaranBeginsAndEndsOnItsMinutes()
        {
            // A one-minute window that opens in one to two minutes, whenever in its minute the clock is.
            DateTime now = DateTime.Now;
            Start(() =>
            {
                LebaranBonusTapController.Instance.BonusStart = Minute(now.AddMinutes(2));
                LebaranBonusTapController.Instance.BonusEnd = Minute(now.AddMinutes(3));
            });
            Assert.False(LebaranBonusTapController.Instance.IsBonusTime || Active("Canvas/TopBar/LebaranIcon/Timer"));
            // 121 seconds is one more than the longest wait, which comes when the clock is at the
            // start of its minute. 61 likewise covers the one-minute window.
            Assert.True(RunUntil(() => Active("Canvas/TopBar/LebaranIcon/Timer"), 121));
            Assert.True(RunUntil(() => !LebaranBonusTapController.Instance.IsBonusTime, 61));
            Assert.False(Active("Canvas/TopBar/LebaranIcon/Timer"));
        }

        [Fact]
        public void Day2BonusPaysOnceThenRatePromptReturnsNextDayUntilRated()
        {
            // Twenty-five hours since first play is past the day the bonus waits for, so the day-2
            // panel opens at this start instead of rate-us.
            PlayerPrefs.SetString("tm_play_time", DateTime.UtcNow.AddHours(-25).ToString("yyyy-M-d HH:mm:ss.fff"));
            Start();
            Assert.False(Active("Canvas/RatePanel"));
            Click("Canvas/BonusDay2Panel/AcceptButton");
            Assert.Equal(1296000, Coins);
            // The label cuts rather than rounds: 1,296,000 shows as 1,29JT.
            Assert.Equal("1,29JT", Text("Canvas/NotifPanel/Amount"));
            Restart();
            Assert.False(Active("Canvas/BonusDay2Panel"));
            Click("Canvas/RatePanel/LaterButton");
            Restart();
            Assert.False(Active("Canvas/RatePanel"));
            // Moving the stored value back by one makes the prompt return at the next start, as a
            // following day would.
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
            // At 23 hours no panel showed; at 24 hours it does, so a full day is enough.
            PlayerPrefs.SetString("tm_play_time", DateTime.UtcNow.AddHours(-24).ToString("yyyy-M-d HH:mm:ss.fff"));
            Restart();
            // Escape on the day-2 panel claims the bonus. On the rate panel at the next start,
            // Escape counts as Later and sets tm_last_rate.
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
            // Exactly one AdmobController handler may be subscribed, so a duplicate subscription
            // fails here.
            Assert.Single(UI.IapController.OnHideBanner.GetInvocationList(), d => d.Target is AdmobController);
            Click("Canvas/BottomBar/BoosterButton");
            StandardPurchasingModule.ApproveNextPurchaseForTest();
            Click("Canvas/BoosterPanel/RemoveAdsButton");
            Host.Frame();
            Assert.Contains("[AdMob] banner hidden", Host.Log);
            Assert.False(Active("Canvas/AdmobSpace"));
            // Cleared so that only lines logged after the restart are checked.
            Host.Log.Clear();
            Restart();
            Assert.DoesNotContain(Host.Log, l => l.StartsWith("[AdMob]"));
            Assert.False(Active("Canvas/AdmobSpace"));
        }
    }
}
