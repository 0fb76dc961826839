/*
 * Exercises the clicker's menu features through ClickerTest: the coupon panels and the saved
 * Kupon, the news, highlight and announcement pagers, the more-games lists, analytics events,
 * speed-hack detection, the reporter GUI hook and the version label. Most tests start the Game
 * scene, click canvas paths and assert panel state, opened URLs, saved prefs and how often a log
 * line appears. Coupon replies are driven by calling KuponConn.OnRedeemComplete directly, and
 * repeated calls to Start check what was saved.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The clicker's social jobs (issue 7, jobs 4-9): coupons, news, more games, analytics, speed hack, reporter and version.</summary>
    public class SocialTests : ClickerTest
    {
        /// <summary>
        /// Reads a button's interactable flag; the pager tests use it to tell whether Prev and Next
        /// can still move.
        /// </summary>
        static bool Interactable(string path) { return Host.Find(path).GetComponent<Button>().interactable; }

        [Fact]
        public void CouponButtonOpensGetPanelWhosePromoQueryEndsAtTheReplyDecryptionAndAHeldCouponOpensTheUsePanel()
        {
            Start();
            Click("Canvas/BottomBar/MenuButton");
            Click("Canvas/MenuPanel/KuponButton");
            Assert.True(Active("Canvas/ZentevikGetPanel"));
            // Opening the get panel sends the promo query. The test waits until the reply has been
            // decrypted, while the panel still shows its searching text and the claim button is
            // off.
            Assert.True(RunUntil(() => Count("SecurityLib.DecryptRJ256") > 0));
            Assert.Equal("Mencari promo...", Text("Canvas/ZentevikGetPanel/Promo"));
            Assert.False(Interactable("Canvas/ZentevikGetPanel/ClaimButton"));

            // What KuponConn raises once a claim's reply is read: the coupon is kept and shown.
            KuponConn conn = KuponController.Instance.KuponConn;
            // An AlreadyClaim error keeps the panel open and shows that message.
            conn.OnRedeemComplete(false, null, KuponConn.KuponError.AlreadyClaim);
            Assert.Equal("Kupon promo ini sudah pernah juragan ambil.", Text("Canvas/ZentevikGetPanel/Promo"));
            // The expiry is a week from today in UTC, written as yyyy-MM-dd, so the coupon is
            // still valid.
            Kupon claimed = new Kupon { KuponId = "KPN0001", PromoName = "Promo Angkot", ExpiredDate = DateTime.UtcNow.Date.AddDays(7).ToString("yyyy-MM-dd"), Info = "Tunjukkan ke kasir." };
            // A successful claim closes the get panel, shows the coupon id on the use panel and
            // saves it, and a fresh Kupon reads the id back with Load.
            conn.OnRedeemComplete(true, claimed, KuponConn.KuponError.Other);
            Assert.False(Active("Canvas/ZentevikGetPanel"));
            Assert.Equal("KPN0001", Text("Canvas/ZentevikUsePanel/KuponId"));
            Kupon saved = new Kupon();
            saved.Load();
            Assert.Equal("KPN0001", (string)saved.KuponId);

            // While a coupon is held, the menu's coupon button opens the use panel. Using the
            // coupon through the confirm panel clears it and closes the panel.
            Click("Canvas/ZentevikUsePanel/CloseButton");
            Click("Canvas/MenuPanel/KuponButton");
            Assert.True(Active("Canvas/ZentevikUsePanel"));
            Click("Canvas/ZentevikUsePanel/UseButton");
            Click("Canvas/ZentevikConfirmPanel/YesButton");
            Assert.False(KuponController.Instance.Kupon.HasKupon);
            Assert.False(Active("Canvas/ZentevikUsePanel"));
            // Once a coupon has been taken today, the get panel shows the already-taken message.
            Click("Canvas/MenuPanel/KuponButton");
            Assert.Equal("Juragan sudah mengambil kupon hari ini. Coba lagi besok ya!", Text("Canvas/ZentevikGetPanel/Promo"));
        }

        [Fact]
        public void KuponKeepsOneCouponAUtcDaySavedAndDropsItWhenExpired()
        {
            // A second AddKupon on the same UTC day is ignored, so the saved id is still A.
            string nextWeek = DateTime.UtcNow.Date.AddDays(7).ToString("yyyy-MM-dd");
            Kupon kupon = new Kupon();
            kupon.AddKupon("A", "Promo", nextWeek, "info");
            kupon.AddKupon("B", "Promo", nextWeek, "info");
            Kupon loaded = new Kupon();
            loaded.Load();
            Assert.Equal("A", (string)loaded.KuponId);
            Assert.True(loaded.HasKupon && loaded.HasRedeemToday());

            // Backdating the add day and the expiry makes CheckExpiration drop the coupon and
            // clear today's redemption. A new AddKupon then succeeds and is saved over the old
            // coupon.
            loaded.LastAddKupon = DateTime.UtcNow.Date.AddDays(-2).ToString();
            loaded.ExpiredDate = DateTime.UtcNow.Date.AddDays(-1).ToString("yyyy-MM-dd");
            loaded.CheckExpiration();
            Assert.False(loaded.HasKupon);
            Assert.False(loaded.HasRedeemToday());
            loaded.AddKupon("C", "Promo", nextWeek, "info");
            kupon.Load();
            Assert.Equal("C", (string)kupon.KuponId);
        }

        [Fact]
        public void NewsPanelPagesThroughTheListAndItsItemsOpenBoostersMoreGamesAndLinks()
        {
            Start();
            Click("Canvas/BottomBar/MenuButton");
            Click("Canvas/MenuPanel/NewsButton");
            Assert.True(RunUntil(() => Active("Canvas/NewsPanel")));
            // The news list becomes three pages, the first image keeps its 8 × 4 size, and Prev is
            // off on the first page.
            Assert.Equal(3, Host.Find("Canvas/NewsPanel/Pages/Content").transform.childCount);
            Assert.Equal(new Vector2(8, 4), Host.Find("Canvas/NewsPanel/Pages/Content/Page0/Image").GetComponent<RectTransform>().sizeDelta);
            Assert.False(Interactable("Canvas/NewsPanel/PrevButton"));
            // Two Next clicks reach the last page, where Next turns off.
            Click("Canvas/NewsPanel/NextButton");
            Click("Canvas/NewsPanel/NextButton");
            Assert.False(Interactable("Canvas/NewsPanel/NextButton"));
            // Of the first two pages, only page 1 shows MoreGames, and page 1 has neither a Close
            // nor a DontShowAgain item.
            Assert.False(Active("Canvas/NewsPanel/Pages/Content/Page0/MoreGames"));
            Assert.True(Active("Canvas/NewsPanel/Pages/Content/Page1/MoreGames"));
            Assert.False(Active("Canvas/NewsPanel/Pages/Content/Page1/Close") || Active("Canvas/NewsPanel/Pages/Content/Page1/DontShowAgain"));

            // Each item's CheckNow runs its own action and closes the panel: page 2's opens a
            // link, and page 0's opens the booster panel.
            Click("Canvas/NewsPanel/Pages/Content/Page2/CheckNow/Button");
            Assert.Equal("http://studio.example/news", Host.OpenedUrls.Last());
            Assert.False(Active("Canvas/NewsPanel"));
            Click("Canvas/MenuPanel/NewsButton");
            Assert.True(Active("Canvas/NewsPanel"));
            Click("Canvas/NewsPanel/Pages/Content/Page0/CheckNow/Button");
            Assert.False(Active("Canvas/NewsPanel"));
            Assert.True(Active("Canvas/BoosterPanel"));
            // ShowNews reopens the panel, and after one frame page 2's Close item hides it.
            UIManager.Instance.MenuController.ShowNews();
            Host.Frame();
            Click("Canvas/NewsPanel/Pages/Content/Page2/Close/Button");
            Assert.False(Active("Canvas/NewsPanel"));
        }

        [Fact]
        public void WithoutTheNewsServerTheNewsPanelShowsItsEmptyPage()
        {
            // With the server stopped before Start the list never loads, so the panel shows its
            // Empty page without the page dots.
            Servers.StandInServer.Stop();
            Start();
            UIManager.Instance.MenuController.ShowNews();
            Assert.True(RunUntil(() => Active("Canvas/NewsPanel")));
            Assert.True(Active("Canvas/NewsPanel/Empty"));
            Assert.False(Active("Canvas/NewsPanel/Dots"));
        }

        [Fact]
        public void NeverShowAgainKeepsAHighlightAway()
        {
            Start();
            Click("Canvas/BottomBar/MenuButton");
            Click("Canvas/MenuPanel/HighlightButton");
            // Ticking DontShowAgain on page 0 and closing the panel saves tm_news_1 as 1 and
            // leaves tm_news_2 at 0.
            Assert.True(RunUntil(() => Active("Canvas/HighLightPanel")));
            Assert.True(Active("Canvas/HighLightPanel/Pages/Content/Page0/DontShowAgain"));
            Click("Canvas/HighLightPanel/Pages/Content/Page0/DontShowAgain/Toggle");
            Click("Canvas/HighLightPanel/CloseButton");
            Assert.Equal(1, PlayerPrefs.GetInt("tm_news_1"));
            Assert.Equal(0, PlayerPrefs.GetInt("tm_news_2"));

            // After a restart the dismissed item is left out and two highlights remain. Ticking
            // both and closing from page 1 dismisses them as well.
            Start();
            NewsViewer highlight = UIManager.Instance.NewsController.HighlightNewsViewer;
            Click("Canvas/BottomBar/MenuButton");
            Click("Canvas/MenuPanel/HighlightButton");
            Assert.True(RunUntil(() => Active("Canvas/HighLightPanel")));
            Assert.Equal(2, highlight.NewsCount);
            Click("Canvas/HighLightPanel/Pages/Content/Page0/DontShowAgain/Toggle");
            Click("Canvas/HighLightPanel/Pages/Content/Page1/DontShowAgain/Toggle");
            Click("Canvas/HighLightPanel/Pages/Content/Page1/Close/Button");

            Start();
            highlight = UIManager.Instance.NewsController.HighlightNewsViewer;
            Click("Canvas/BottomBar/MenuButton");
            Click("Canvas/MenuPanel/HighlightButton");
            // On the third start the viewer loads with nothing to show, and half a second more
            // confirms that the panel stays closed.
            Assert.True(RunUntil(() => highlight.IsLoaded));
            Host.Run(0.5f);
            Assert.Equal(0, highlight.NewsCount);
            Assert.False(Active("Canvas/HighLightPanel"));
        }

        [Fact]
        public void AnnouncementOpensAtPageZeroAndItsHardcodedItemOpensItsUrl()
        {
            // Loading the Game scene directly shows the announcement on its first frame at page 0,
            // and a single Next step reaches its last page.
            Host.LoadScene("Game");
            Host.Frame();
            Assert.True(Active("Canvas/AnnouncementPanel"));
            Assert.False(Interactable("Canvas/AnnouncementPanel/PrevButton"));
            Click("Canvas/AnnouncementPanel/NextButton");
            Assert.False(Interactable("Canvas/AnnouncementPanel/NextButton"));
            // The hardcoded item's CheckNow opens its store URL, the only URL opened in this test.
            Click("Canvas/AnnouncementPanel/Pages/Content/Fantasista/CheckNowButton");
            Assert.Equal("https://play.google.com/store/apps/details?id=com.example.partnergame", Host.OpenedUrls.Single());
            Click("Canvas/AnnouncementPanel/CloseButton");
            // Reopening from the menu starts again at page 0, with Prev off and Next on.
            Click("Canvas/BottomBar/MenuButton");
            Click("Canvas/MenuPanel/AnnouncementButton");
            Assert.False(Interactable("Canvas/AnnouncementPanel/PrevButton"));
            Assert.True(Interactable("Canvas/AnnouncementPanel/NextButton"));
        }

        [Fact]
        public void MoreGamesViewerListsTheGamesAndAClickOpensTheMarketAndIsReported()
        {
            Start();
            UIManager.Instance.MenuController.ShowNews();
            Assert.True(RunUntil(() => Active("Canvas/NewsPanel")));
            // Page 1 of the news holds three MoreGamesItem entries, each with its icon loaded at
            // width 4. A click opens the game's market page and sends one event to each of two
            // analytics services.
            MoreGamesItem[] items = Host.Find("Canvas/NewsPanel/Pages/Content/Page1/MoreGames").GetComponentsInChildren<MoreGamesItem>();
            Assert.Equal(3, items.Length);
            Assert.All(items, i => Assert.Equal(4, i.GameIcon.sprite.texture.width));
            Click("Canvas/NewsPanel/Pages/Content/Page1/MoreGames/Game1");
            Assert.Equal("market://details?id=com.example.angkotngebut", Host.OpenedUrls.Single());
            Assert.Equal(1, Count("[UnityAnalytics] ClickGameFromMoreGames {GameId: com.example.angkotngebut}"));
            Assert.Equal(1, Count("[GoogleAnalytics] event category=More Games action=ClickGameFromMoreGames:GameId:com.example.angkotngebut"));
        }

        [Fact]
        public void BonusPanelsStudioGamesAreReportedThroughMyAnalytics()
        {
            Start();
            Click("Canvas/BottomBar/BonusButton");
            // The bonus panel's more-games button sends ClickMoreGames. Once its icons load,
            // clicking Icon0 opens its market page and sends one GameAnalytics design event.
            Click("Canvas/BonusPanel/List/MoreGamesButton");
            Assert.Equal(1, Count("[UnityAnalytics] ClickMoreGames {Day:"));
            SellaVan.MoreGames.MoreGameIcon[] icons = Host.Find("Canvas/BonusPanel/MoreGames/Games").GetComponentsInChildren<SellaVan.MoreGames.MoreGameIcon>();
            Assert.True(RunUntil(() => icons.All(i => i.Icon.texture.width == 4)));
            Click("Canvas/BonusPanel/MoreGames/Games/Icon0");
            Assert.Equal("market://details?id=com.example.onetklasik", Host.OpenedUrls.Single());
            Assert.Equal(1, Count("[GameAnalytics] design ClickGameFromMoreGames:GameId:com.example.onetklasik = 1"));
        }

        [Fact]
        public void AnalyticsReceiveEnteringUpgradesAdsPurchasesAndFirstTimeEventsOnce()
        {
            Start();
            // GameFirstRun is sent once. A passive upgrade sends both the Upgrade event and the
            // first-upgrade event, and a watched video sends WatchVideo.
            Assert.Equal(1, Count("[UnityAnalytics] GameFirstRun {}"));
            Give(100);
            Clicker.UpgradePassive(0);
            Assert.Equal(1, Count("[UnityAnalytics] Upgrade {Type: passive, Id: 0, Level: 1,"));
            Assert.Equal(1, Count("[UnityAnalytics] FirstPassiveUpgrade {Id: 0,"));
            Click("Canvas/BottomBar/BonusButton");
            Click("Canvas/BonusPanel/List/VIDEO/Button");
            Assert.True(RunUntil(() => Count("[UnityAnalytics] WatchVideo {Day:") == 1));

            // An unapproved offline-production purchase sends no Purchase event. After
            // ApproveNextPurchaseForTest the purchase sends one for the one-day pack and one
            // business event.
            UIManager.Instance.IapController.BuyOfflineProd(1);
            Host.Run(0.5f);
            Assert.Equal(0, Count("[UnityAnalytics] Purchase"));
            StandardPurchasingModule.ApproveNextPurchaseForTest();
            UIManager.Instance.IapController.BuyOfflineProd(1);
            Assert.True(RunUntil(() => Count("[UnityAnalytics] Purchase {Id: angkot_setoran_1_hari,") == 1));
            Assert.Equal(1, Count("[GameAnalytics] business"));

            // Opening the credits twice sends CreditFirst once and ViewCredits twice, and the
            // first-time event is remembered under the tm_firgen_ key checked below.
            Click("Canvas/BottomBar/MenuButton");
            Click("Canvas/MenuPanel/CreditButton");
            Click("Canvas/CreditPanel/CloseButton");
            Click("Canvas/MenuPanel/CreditButton");
            Assert.Equal(1, Count("[UnityAnalytics] CreditFirst {}"));
            Assert.Equal(2, Count("[UnityAnalytics] ViewCredits {Day:"));
            Assert.Equal(1, PlayerPrefs.GetInt("tm_firgen_First Run_CreditFirst"));
            // A restart does not send GameFirstRun again; its count stays at one.
            Start();
            Assert.Equal(1, Count("[UnityAnalytics] GameFirstRun {}"));
        }

        [Fact]
        public void UpgradesInTheSecondCityCarryItsSuffixAndTheMaxLevelIsReported()
        {
            // tm_city 1 selects the second city, whose events carry the _KotaRoma suffix.
            PlayerPrefs.SetInt("tm_city", 1);
            Start();
            // AddIncomeCheat supplies the coins, and setting the level one below the maximum makes
            // this upgrade reach it. That sends the Upgrade event with the max level and a
            // MaxUpgrade event, and no first-upgrade event.
            Clicker.AddIncomeCheat();
            Clicker.OfflineProductionLevel = Clicker.MaxOfflineProductionLevel - 1;
            Clicker.UpgradeOfflineProduction();
            Assert.Equal(1, Count("[UnityAnalytics] Upgrade_KotaRoma {Type: offline, Level: " + (int)Clicker.MaxOfflineProductionLevel));
            Assert.Equal(1, Count("[UnityAnalytics] MaxUpgrade_KotaRoma {Type: offline,"));
            Assert.Equal(0, Count("FirstUpgrade"));
        }

        [Fact]
        public void ASpeedHackLogsSendsTheCheatEventAndRaisesOnSpeedHackDetected()
        {
            Start();
            int raised = 0;
            // Two seconds at normal speed raise nothing. At 3x the event fires once within three
            // seconds, with one log line and one cheat event per analytics service.
            Clicker.OnSpeedHackDetected += () => raised++;
            Host.Run(2);
            Assert.Equal(0, raised);
            Host.SpeedHack = 3f;
            Assert.True(RunUntil(() => raised == 1, 3));
            Assert.Equal(1, Count("SPEED HACK DETECTED"));
            Assert.Equal(1, Count("[UnityAnalytics] Cheat {Day:"));
            Assert.Equal(1, Count("Type: Speed, Value: 1}"));
            Assert.Equal(1, Count("[GameAnalytics] design Cheat:SpeedCheat = 1"));
        }

        [Fact]
        public void ReporterGuiForwardsTheGuiPassAndVersionTextShowsTheVersion()
        {
            Start();
            // The first GUI pass is forwarded to the reporter, whose line is the last in the log
            // and contains the Debug.Log message. A second pass adds no new reporter line.
            Debug.Log("catatan untuk reporter");
            Host.Gui();
            Assert.Equal(1, Count("[Reporter]"));
            Assert.Contains("Log: catatan untuk reporter", Host.Log.Last());
            Host.Gui();
            Assert.Equal(1, Count("[Reporter]"));
            // The menu panel shows the game's version text.
            Click("Canvas/BottomBar/MenuButton");
            Assert.Equal("v2.3.11", Text("Canvas/MenuPanel/Version"));
        }
    }
}
