/*
 * Drives the clicker scene through the shared ClickerTest helpers: each test seeds saved prefs or
 * an away time, calls Start, clicks canvas paths and asserts coins, panel texts and saved
 * counters. Offline pay is set up with Away, either before Start or between Host.Pause(true) and
 * Pause(false), so that the resume path recomputes it. Purchases pay only after
 * StandardPurchasingModule.ApproveNextPurchaseForTest. Tako and multiplier timing are driven with
 * Host.Run, and the value Tap returns is read as the points one tap earns.
 */
using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The clicker's rewards and paid items: offline income, video, social and share bonuses, boosters, tako, multiplier (issue 6, jobs 1-6).</summary>
    public class RewardTests : ClickerTest
    {
        /// <summary>
        /// Prefix for the notification panel's children; the offline, video, purchase and tako
        /// reports all write their title, amount and text under it.
        /// </summary>
        const string Notif = "Canvas/NotifPanel/";

        [Fact]
        public void StartAfterAnHourAwayPaysTheOfflineRateAndEachOffersWatchedAdPaysItAgain()
        {
            // The 720 coins for 3600 seconds fit the week test's formula, stored value × level ×
            // seconds / 100 / 1000, with a level of 20: 1000 × 20 × 3600 / 100000 = 720.
            Away(3600, "1000");
            Start();
            Assert.True(RunUntil(() => Active("Canvas/NotifPanel")));
            Assert.Equal("Setoran Offline", Text(Notif + "Title"));
            Assert.Equal("720", Text(Notif + "Amount"));
            Assert.Equal(720, Coins);
            // Watching the ad pays the same 720 again, and the panel's amount updates to the
            // doubled total, written with a dot as the thousands separator.
            Click(Notif + "AdsButton");
            Assert.Equal(1440, Coins);
            Assert.Equal("1.440", Text(Notif + "Amount"));
            // Pausing, adding 600 seconds away and resuming makes the resume path pay 1000 × 20 ×
            // 600 / 100000 = 120, taking 1440 to 1560. RunUntil is needed because that pay arrives
            // a few frames after the resume.
            Host.Pause(true);
            Away(600, "1000");
            Host.Pause(false);
            Assert.True(RunUntil(() => Coins == 1560));
            // After OK the ad button still pays, but it doubles only the latest report of 120, so
            // 1560 + 120 = 1680.
            Click(Notif + "OkButton");
            Click(Notif + "AdsButton");
            Assert.Equal(1680, Coins);
        }

        [Fact]
        public void AtMostAWeekPaysAtTheUpgradedOfflineRate()
        {
            // Eight days away are capped at one week. The expected value uses 604800 seconds, so
            // with level 24 the pay is 1000 × 24 × 604800 / 100 / 1000 = 145152 rather than the
            // eight-day amount.
            Away(8 * 86400, "1000");
            // This is set before Start so that the startup payout reads the upgraded level.
            ObscuredPrefs.SetInt("tap_gpp", 24);
            Start();
            Assert.True(RunUntil(() => Coins > 0));
            Assert.Equal(1000 * 24 * 604800L / 100 / 1000, Coins);
        }

        [Fact]
        public void AClockHalfAnHourOffTheServerTakesTheCheatBranchAndIsReported()
        {
            // Shifting the server clock by half an hour makes the device and server times
            // disagree. Together with the large value stored in tm_co, this sends startup down the
            // cheat branch, which ends at 1000 − 360 coins.
            Servers.GameRoutes.TimeOffset = TimeSpan.FromMinutes(30);
            Away(3600, "100");
            ObscuredPrefs.SetString("tm_co", "1000000");
            Start();
            Assert.True(RunUntil(() => Active("Canvas/NotifPanel")));
            Assert.Equal(1000 - 360, Coins);
            // Each cheat report appears in the log exactly once: the general Cheat event, its Time
            // entry with value 36, and the first-cheat event.
            Assert.Equal(1, Count("[UnityAnalytics] Cheat {Day:"));
            Assert.Equal(1, Count("Type: Time, Value: 36"));
            Assert.Equal(1, Count("[UnityAnalytics] CheatFirst"));
        }

        [Fact]
        public void WithTheServerDownNothingIsPaidAndAResumeTriesAgain()
        {
            Away(600, "1000");
            // Stopping the server before Start makes the offline request fail. One second of
            // frames is enough for the error to be logged while coins stay at zero.
            Servers.StandInServer.Stop();
            Start();
            Host.Run(1);
            Assert.Equal(0, Coins);
            Assert.Contains(Host.Log, l => l.Contains("Offline Production - error"));
            // With the server back, a pause and resume repeats the request and pays the 600
            // seconds as exactly 120 coins.
            Servers.StandInServer.Start();
            Host.Pause(true);
            Away(600, "1000");
            Host.Pause(false);
            Assert.True(RunUntil(() => Coins == 120));
        }

        [Fact]
        public void VideoWithNoOfflineAmountPaysAtLeast5000ShowsTheReportAndCounts()
        {
            // A fresh save has no offline amount, so the video reward falls back to its floor of
            // 5000. The report shows that amount, and tm_bonus_video counts one watch.
            Start();
            Click("Canvas/BottomBar/BonusButton");
            Click("Canvas/BonusPanel/List/VIDEO/Button");
            Assert.Equal(5000, Coins);
            Assert.Equal("Laporan Keuangan", Text(Notif + "Title"));
            Assert.Equal("5.000", Text(Notif + "Amount"));
            Assert.Equal(1, ObscuredPrefs.GetInt("tm_bonus_video", 0));
        }

        [Fact]
        public void VideoPaysPassivePlusFiveTapsTimes600AndTurnsOffAtTheDailyCap()
        {
            // tm_alv 4 makes a tap worth 16 and tm_plv_1 gives a passive income of 1, as the
            // expected (1 + 5 × 16) × 600 = 48600 shows. A stored count of 9 makes this watch the
            // last one allowed for the day.
            ObscuredPrefs.SetInt("tm_alv", 4);
            ObscuredPrefs.SetInt("tm_plv_1", 1);
            ObscuredPrefs.SetInt("tm_bonus_video", 9);
            Start();
            Click("Canvas/BottomBar/BonusButton");
            Button video = UI.BonusController.VideoButton;
            Assert.True(video.interactable);
            long before = Coins;
            Click("Canvas/BonusPanel/List/VIDEO/Button");
            // The amount text uses dots as thousands separators, so they are stripped before
            // parsing.
            Assert.Equal((1 + 5 * 16) * 600, long.Parse(Text(Notif + "Amount").Replace(".", "")));
            // The coin gain may be one more than the reward, which allows for one tick of passive
            // income during the click.
            Assert.InRange(Coins - before, 48600, 48601);
            // Once this watch reaches the cap, the video button stops being interactable.
            Assert.False(video.interactable);
        }

        [Fact]
        public void SocialBonusesOpenTheirLinksAndPayOnce()
        {
            Start();
            Click("Canvas/BottomBar/BonusButton");
            // The three social rows pay 1000000, 1000000 and 5 × 600 × 10 = 30000, 2030000 in all,
            // and each row opens the link held by BonusController.
            foreach (string row in new[] { "LIKE_FB", "FOLLOW_TWITTER", "FANSIS_UNIVERSE" }) Click("Canvas/BonusPanel/List/" + row + "/Button");
            Assert.Equal(1000000 + 1000000 + 5 * 600 * 10, Coins);
            foreach (string link in new[] { UI.BonusController.linkFB, UI.BonusController.linkTwitter, UI.BonusController.linkFansis }) Assert.Contains(link, Host.OpenedUrls);
            // Quitting, reloading the prefs from storage and starting again checks that each claim
            // was saved: the buttons stay hidden and Done is shown.
            Host.Quit();
            PlayerPrefs.Reload();
            Start();
            foreach (string row in new[] { "LIKE_FB", "FOLLOW_TWITTER", "FANSIS_UNIVERSE" })
                Assert.False(Host.Find("Canvas/BonusPanel/List/" + row + "/Button").activeSelf);
            Assert.True(Host.Find("Canvas/BonusPanel/List/LIKE_FB/Done").activeSelf);
        }

        [Fact]
        public void ShareHandsTheScreenshotToNativeShareAndPaysPassivePlusFiveTapsTimes100()
        {
            ObscuredPrefs.SetInt("tm_alv", 4);
            Start();
            Click("Canvas/BottomBar/BonusButton");
            // The share reward is not paid on the click. After two seconds the screenshot exists
            // in DataPath, NativeShare has logged its path, and 5 × 16 × 100 = 8000 coins have
            // arrived; passive income is zero in this setup.
            Click("Canvas/BonusPanel/List/SHARE/Button");
            Assert.Equal(0, Coins);
            Host.Run(2);
            string shot = Path.Combine(DataPath, "juragan_terminal.png");
            Assert.True(File.Exists(shot));
            Assert.Contains(Host.Log, l => l.StartsWith("[NativeShare]") && l.Contains("file: " + shot + " |"));
            Assert.Equal(5 * 16 * 100, Coins);
            Assert.Equal(1, ObscuredPrefs.GetInt("tm_bonus_share", 0));
        }

        [Fact]
        public void BoosterPanelShowsPackCoinsUnpaidPaysNothingApprovedPackPays()
        {
            Start();
            Click("Canvas/BottomBar/BoosterButton");
            // The pack's description shows its coin amount before any purchase; 864.000 equals 10
            // × 86400.
            Assert.Equal("Mendapatkan coin sejumlah <color=#DFC136>864.000</color>", Text("Canvas/BoosterPanel/Booster1/Desc"));
            // Without ApproveNextPurchaseForTest the purchase fails, pays nothing and shows
            // IapController's failure wording, which OK dismisses before the next buy.
            Click("Canvas/BoosterPanel/Booster1/BuyButton");
            Assert.Equal(0, Coins);
            Assert.Equal(UI.IapController.FailedWording, Text(Notif + "Text"));
            Click(Notif + "OkButton");
            StandardPurchasingModule.ApproveNextPurchaseForTest();
            Click("Canvas/BoosterPanel/Booster3/BuyButton");
            // Booster3 pays 10 × 7 × 86400 × 3 / 2 = 9072000 coins and shows its thank-you text.
            Assert.Equal(10 * 7 * 86400 * 3 / 2, Coins);
            Assert.Equal("Terima kasih sudah membeli Setoran 7 Hari! Berikut tambahan pendapatan untuk terminalmu", Text(Notif + "Text"));
        }

        [Fact]
        public void PermanentTwoTimesIsSavedDoublesIncomeHidesItsRowAndPlaysMla()
        {
            // Passive level 1 means 1 per second, so after doubling the rate reads 2 per second
            // and a tap shows +2.
            ObscuredPrefs.SetInt("tm_plv_1", 1);
            Start();
            Click("Canvas/BottomBar/BoosterButton");
            StandardPurchasingModule.ApproveNextPurchaseForTest();
            // Booster0 is the permanent 2x. Buying it saves tm_2x_permanent, replaces its buy
            // button with Done and starts the buy animation, which is back to idle about a second
            // after the notice is closed.
            Click("Canvas/BoosterPanel/Booster0/BuyButton");
            Assert.Equal(1, ObscuredPrefs.GetInt("tm_2x_permanent", 0));
            Assert.False(Active("Canvas/BoosterPanel/Booster0/BuyButton"));
            Assert.True(Active("Canvas/BoosterPanel/Booster0/Done"));
            GameMultiplierManager multiplier = UI.MultiplierController;
            Assert.Equal("c_mla_01_buy", multiplier.MLAAnimator.AnimationName);
            Click(Notif + "OkButton");
            Host.Run(1.1f);
            Assert.Equal("c_mla_01_idle", multiplier.MLAAnimator.AnimationName);
            Assert.Equal("2 per detik", Text("Canvas/TopBar/Rate"));
            Tap();
            Assert.Equal("+2", Text("Canvas/TapPoints/TapPoint(Clone)/Text"));
            StandardPurchasingModule.ApproveNextPurchaseForTest();
            Click("Canvas/BoosterPanel/Booster1/BuyButton");
            // The later Booster1 amount reflects the doubled rate and is shown abbreviated, with a
            // comma and a suffix.
            Assert.Equal("2,59JT", Text(Notif + "Amount"));
        }

        [Fact]
        public void TakoTutorialFirstThenAWatchedVideoDoublesIncomeForItsTime()
        {
            // The callback runs inside Start before the tako begins. It cuts the wait to 1 second
            // and the bonus to 5, so both fit in a few seconds of Host.Run.
            Start(() => { UI.TakoController.WaitingTime = 1; UI.TakoController.BonusTime = 5; });
            GameObject tako = Host.Find("Tako");
            // On the first visit the tutorial opens instead of an offer. A mouse down moves it to
            // page 1, and closing it saves tm_tutorial_tako as 1 in plain PlayerPrefs.
            Assert.True(RunUntil(() => Active("Canvas/TakoTutorial/Page0")));
            Host.MouseDown(tako);
            Click("Canvas/TakoTutorial/Page1/CloseButton");
            Assert.Equal(1, PlayerPrefs.GetInt("tm_tutorial_tako"));
            // Only after the tutorial does a mouse down open the ad panel, here with the passive
            // 2x offer. Accepting it makes taps earn 2 until BonusTime runs out.
            Host.MouseDown(tako);
            Assert.True(Active("Canvas/AdPanel/PassiveX2"));
            Click("Canvas/AdPanel/YesButton");
            Assert.True(UI.TakoController.HasTakoBonus);
            Assert.Equal(2, Tap());
            Host.Run(5);
            Assert.False(UI.TakoController.HasTakoBonus);
            Assert.Equal(1, Tap());
        }

        [Fact]
        public void DecliningTheTakoInstantOfferPaysTheSmallIncome()
        {
            // The tutorial flag is preset so that every visit goes straight to an offer.
            PlayerPrefs.SetInt("tm_tutorial_tako", 1);
            Start(() => { UI.TakoController.WaitingTime = 1; UI.TakoController.BonusTime = 20; });
            GameObject tako = Host.Find("Tako");
            bool instant = false;
            // The offer type varies between visits, so up to 20 offers are declined until one
            // shows InstantIncome. Each RunUntil keeps pressing the tako, with 30 as its limit,
            // until the panel opens.
            for (int visit = 0; visit < 20 && !instant; visit++)
            {
                Assert.True(RunUntil(() => Host.MouseDown(tako) && Active("Canvas/AdPanel"), 30));
                instant = Active("Canvas/AdPanel/InstantIncome");
                Click("Canvas/AdPanel/NoButton");
            }
            // Coins total exactly 500 after all the declines, so the earlier declined offers paid
            // nothing and the instant one paid its small income.
            Assert.Equal(500, Coins);
            Assert.Equal(Clicker.BonusTakoNoWording, Text(Notif + "Text"));
            // The tako's five-second hold after the offer is no 2x bonus, nor does a resume make one.
            Click(Notif + "OkButton");
            Assert.Equal(1, Tap());
            Host.Pause(true);
            Host.Pause(false);
            Assert.Equal(1, Tap());
        }

        [Fact]
        public void TapSpeedRaisesTheMultiplierLevelTapDamageAndItsAnimations()
        {
            Start();
            GameMultiplierManager multiplier = UI.MultiplierController;
            // Fast tapping raises the multiplier to level 1 within at most 100 taps, and the loop
            // stops as soon as it rises.
            for (int i = 0; i < 100 && multiplier.MultiplierLevel == 0; i++) Tap();
            Assert.Equal(1, (int)multiplier.MultiplierLevel);
            // Level 1 shows the x2 bubble and a kenek shout, and a tap then earns 2. Four idle
            // seconds let the level fall back to 0 with the empty bubble.
            Assert.Equal("vfx_mb_01_x2", multiplier.BubbleAnimation[0].AnimationState.GetCurrent(0).Animation.Name);
            Assert.StartsWith("vfx_kshout_", multiplier.KenekTextAnimation.AnimationName);
            Assert.Equal(2, Tap());
            Host.Run(4);
            Assert.Equal(0, (int)multiplier.MultiplierLevel);
            Assert.Equal("vfx_mb_00_empty", multiplier.BubbleAnimation[0].AnimationState.GetCurrent(0).Animation.Name);
        }
    }
}
