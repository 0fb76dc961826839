/*
 * Builds the whole clicker scene in code: a camera, a 720 by 1280 canvas whose object carries
 * UIManager and most controllers, then the panels, shops, popups, tutorials and world objects,
 * with every reference and button listener set by hand. The helpers at the end keep the pattern
 * uniform: Panel and Popup make inactive Image panels, Btn makes a button with one listener, and
 * Hidden deactivates an object and hands it back. The per-city arrays are sized from CityCodes and
 * the shop rows from UpgradeNames and NoVisualNames, so those tables decide both what is built
 * here and what RegisterGamePrefabs registers.
 */
using SellaVan.MoreGames;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class GameScenes
{
    /// <summary>
    /// The clicker (build index 2, as CityManager reloads it): the angkot, the kenek and the UI
    /// hub with every panel, indicator and controller, in the order their Awake methods need
    /// (UIManager and StatisticManager before ClickerManager, which loads the city's prefabs).
    /// </summary>
    static void BuildGame()
    {
        // The MainCamera tag is what Camera.main looks for; z -10 puts the camera behind the world
        // objects, which Place positions at z 0.
        GameObject cam = new GameObject("Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);

        GameObject canvas = Ui.Node("Canvas", null, typeof(Canvas));
        RectTransform canvasRect = (RectTransform)canvas.transform;
        // The top bar, bottom bar and tako spotlight sizes below are given in this same 720 by
        // 1280 space, and the tako and Admob controllers are both handed this rect.
        canvasRect.sizeDelta = new Vector2(720, 1280);
        // Each controller is added to the canvas object and stored in its UIManager field in the
        // same statement, while the local keeps it at hand for the wiring below.
        UIManager ui = canvas.AddComponent<UIManager>();
        MenuController menu = ui.MenuController = canvas.AddComponent<MenuController>();
        NotifController notif = ui.NotificationController = canvas.AddComponent<NotifController>();
        AdsManager ads = ui.AdsController = canvas.AddComponent<AdsManager>();
        InAppPurchaser iap = ui.IapController = canvas.AddComponent<InAppPurchaser>();
        RateUsManager rate = ui.RateManager = canvas.AddComponent<RateUsManager>();
        MultiplierController mudik = ui.MudikController = canvas.AddComponent<MultiplierController>();
        BoosterManager booster = ui.BoosterController = canvas.AddComponent<BoosterManager>();
        BonusManager bonus = ui.BonusController = canvas.AddComponent<BonusManager>();

        // The coin and rate display, the celengan and the floating tap points.
        GameObject top = Ui.Node("TopBar", canvas);
        ((RectTransform)top.transform).sizeDelta = new Vector2(720, 160);
        TapCounterController tap = ui.TapController = top.AddComponent<TapCounterController>();
        ui.MinimizedCPS = Hidden(Ui.Node("MinimizedCPS", canvas));
        // Coin and rate labels come in pairs: index 0 sits in the top bar and index 1 in the
        // minimized display, which starts hidden.
        tap.CoinTexts = new[] { Ui.Label("Coin", top, "0"), Ui.Label("Coin", ui.MinimizedCPS, "0") };
        tap.TPSTexts = new[] { Ui.Label("Rate", top, "0 per detik"), Ui.Label("Rate", ui.MinimizedCPS, "0 per detik") };
        tap.CelenganImage = Img("Celengan", top);
        tap.CelenganFill = Img("Fill", tap.CelenganImage.gameObject);
        tap.CelenganSprites = new[] { Resources.Load<Sprite>("UI/celengan_0"), Resources.Load<Sprite>("UI/celengan_1"), Resources.Load<Sprite>("UI/celengan_2") };
        tap.PointParent = Ui.Node("TapPoints", canvas).transform;
        using (Host.AssetScope())
        {
            // Ui.Label returns the Text component, so transform.parent climbs back to the TapPoint
            // node, which is the template; both templates are made without a parent inside
            // Host.AssetScope, like the registered prefabs.
            tap.PointPrefab = Ui.Label("Text", Ui.Node("TapPoint", null), "").transform.parent.gameObject;
            tap.THRPointPrefab = Ui.Label("Text", Ui.Node("THRPoint", null), "").transform.parent.gameObject;
        }
        // AdmobSpace gets a LayoutElement and is later handed to AdmobController, together with a
        // Banner child.
        ui.AdmobSpace = Ui.Node("AdmobSpace", canvas, typeof(LayoutElement));

        // The bottom strip: one button per bottom panel, each with its open indicator.
        GameObject bar = Ui.Node("BottomBar", canvas);
        ui.ButtonsPanel = (RectTransform)bar.transform;
        ui.ButtonsPanel.sizeDelta = new Vector2(720, 60);
        // Indicator hangs a hidden Image child on each button it is given; the menu button gets
        // none, and the city button is kept so that CityManager can add its SkeletonGraphic.
        ui.ShopIndicator = Indicator(Btn(bar, "ShopButton", "Toko", ui.ShowShop));
        ui.NoVisIndicator = Indicator(Btn(bar, "NoVisShopButton", "Fasilitas", ui.ShowNoVisShop));
        ui.BoosterIndicator = Indicator(Btn(bar, "BoosterButton", "Booster", ui.ShowBooster));
        ui.BonusIndicator = Indicator(Btn(bar, "BonusButton", "Bonus", ui.ShowBonus));
        Btn(bar, "MenuButton", "Menu", ui.ShowMenu);
        // A lambda, because ShowSelectCity takes a bool.
        Button cityButton = Btn(bar, "CityButton", "Kota", () => ui.ShowSelectCity(true));

        // One shop and one no-visual shop per city; UIManager keeps the current city's.
        ui.ShopList = new GameObject[CityCodes.Length];
        ui.NVShopList = new GameObject[CityCodes.Length];
        for (int c = 0; c < CityCodes.Length; c++)
        {
            ShopManager shop = Ui.Node("Shop", canvas).AddComponent<ShopManager>();
            shop.TapController = tap;
            shop.ShopPanel = Panel("ShopPanel", shop.gameObject);
            // Two fixed rows come first, then one passive row per upgrade of that city: with three
            // upgrades the shop has five items, Passive0 to Passive2 at indices 2 to 4.
            shop.items = new Item[UpgradeNames[c].Length + 2];
            shop.items[0] = Row(shop.ShopPanel, "Offline", "Setoran Nonaktif", "Menaikkan persen setoran yang tetap masuk saat juragan tidak bermain.");
            // Only the two fixed rows get a buy listener here; Row itself adds none.
            shop.items[0].buyButton.onClick.AddListener(shop.DoUpgradeOffline);
            shop.items[1] = Row(shop.ShopPanel, "Kenek", "Kenek", "Setiap level menggandakan setoran per tap.");
            shop.items[1].buyButton.onClick.AddListener(shop.DoUpgradeActive);
            for (int i = 2; i < shop.items.Length; i++)
            {
                // Passive rows start without a name, because Row writes the empty itemName to both
                // the field and the label.
                shop.items[i] = Row(shop.ShopPanel, "Passive" + (i - 2), "", "Usaha di terminal memberi setoran setiap detik.");
            }
            ui.ShopList[c] = shop.gameObject;

            NoVisualShopManager nv = Ui.Node("NoVisShop", canvas).AddComponent<NoVisualShopManager>();
            nv.TapController = tap;
            nv.NVShopPanel = Panel("NoVisShopPanel", nv.gameObject);
            nv.items = new NoVisualItem[NoVisualNames.Length];
            for (int i = 0; i < nv.items.Length; i++)
            {
                NoVisualItem item = nv.items[i] = Ui.Node("Passive" + i, nv.NVShopPanel).AddComponent<NoVisualItem>();
                item.itemNameDisplay = Ui.Label("Name", item.gameObject, "");
                item.itemPriceDisplay = Ui.Label("Price", item.gameObject, "0");
                item.cpsDisplay = Ui.Label("Rate", item.gameObject, "");
                item.tooltipText = Ui.Label("Tooltip", item.gameObject, "");
                item.itemIcon = Img("Icon", item.gameObject);
                item.itemPriceIcon = Img("CoinIcon", item.gameObject);
                item.buyButton = Ui.Button("BuyButton", item.gameObject, "Beli");
                // The help text comes from NoVisualTips at the same slot, the table that also
                // fills ToolTipText on the no-visual prefabs.
                item.HelpButton = Help(item.gameObject, NoVisualTips[i]);
                item.PassiveIndex = i;
                // A single lock node with an Image, which holds the LockText label.
                item.LockPanel = new[] { Ui.Node("Lock", item.gameObject, typeof(Image)) };
                item.LockText = Ui.Label("Text", item.LockPanel[0], "");
            }
            ui.NVShopList[c] = nv.gameObject;
        }

        // Boosters: slot 0 the permanent 2x, then the offline-production packs.
        ui.boosterPanel = Panel("BoosterPanel", canvas);
        booster.InAppPurchaser = iap;
        // Slot 0 is the permanent booster, and slots 1 to 3 take their names from OfflineProdNames
        // at the same index, so that array needs at least four entries; boosterPrices must stay
        // the same length as boosterNames.
        string[] boosterNames = { "Pendapatan 2x Permanen", iap.OfflineProdNames[1], iap.OfflineProdNames[2], iap.OfflineProdNames[3] };
        string[] boosterPrices = { "30000", "10000", "25000", "50000" };
        booster.boosters = new Booster[boosterNames.Length];
        for (int i = 0; i < boosterNames.Length; i++)
        {
            Booster b = booster.boosters[i] = Ui.Node("Booster" + i, ui.boosterPanel).AddComponent<Booster>();
            b.boosterName = boosterNames[i];
            // Only slot 0 has a description, so the help panels of the other slots show empty
            // text.
            b.boosterDesc = i == 0 ? "Semua pendapatan terminal jadi 2x lipat selamanya" : "";
            b.price = boosterPrices[i];
            b.boosterIcon = Img("Icon", b.gameObject);
            b.boosterNameDisplay = Ui.Label("Name", b.gameObject, "");
            b.boosterDescDisplay = Ui.Label("Desc", b.gameObject, "");
            b.priceDisplay = Ui.Label("Price", b.gameObject, "");
            b.DiscountIcon = Hidden(Ui.Node("Discount", b.gameObject));
            b.DiscountText = Ui.Label("Text", b.DiscountIcon, "");
            b.Bonus50Icon = Hidden(Ui.Node("Bonus50", b.gameObject));
            b.DoneIcon = Hidden(Ui.Node("Done", b.gameObject));
            // slot copies i for the lambda; capturing i itself would give every button the loop's
            // final value, 4. Slot 0 buys the permanent booster, and slots 1 to 3 call
            // BuyOfflineProd with their own number.
            int slot = i;
            b.BuyButton = Btn(b.gameObject, "BuyButton", "Beli", () => { if (slot == 0) iap.BuyPermanent(); else iap.BuyOfflineProd(slot); }).gameObject;
            b.Texts = new[] { b.priceDisplay.gameObject };
            // Reads boosterDesc after it was set above, so the help text matches the description.
            b.HelpButton = Help(b.gameObject, b.boosterDesc);
        }
        // The remove-ads button sits in the booster panel, after the four slots.
        Btn(ui.boosterPanel, "RemoveAdsButton", "Hapus Iklan", iap.BuyRemoveAds);
        ui.BoosterLoadingPanel = Panel("BoosterLoadingPanel", canvas);
        Ui.Label("Text", ui.BoosterLoadingPanel, "Memproses pembelian...");

        // Bonuses, in BonusType order.
        ui.bonusPanel = Panel("BonusPanel", canvas);
        bonus.BonusPanel = Ui.Node("List", ui.bonusPanel);
        bonus.MoreGamesPanel = Hidden(Ui.Node("MoreGames", ui.bonusPanel));
        Btn(bonus.MoreGamesPanel, "BackButton", "Kembali", () => bonus.ShowMoreGames(false));
        bonus.ShareManager = bonus.gameObject.AddComponent<NativeShare>();
        // bonusNames and bonusActions must stay the same length and in BonusType order, because
        // each row is named after (BonusType)i; the share action passes an empty string.
        string[] bonusNames = { "Tonton Video", "Like Facebook", "Follow Twitter", "Bagikan", "Download Fantasista" };
        UnityAction[] bonusActions = { ads.ShowBonusVideo, bonus.OpenFB, bonus.OpenTwitter, () => bonus.OnClickShare(""), bonus.OpenFansis };
        bonus.bonuses = new Bonus[bonusNames.Length];
        for (int i = 0; i < bonusNames.Length; i++)
        {
            Bonus row = bonus.bonuses[i] = Ui.Node(((BonusType)i).ToString(), bonus.BonusPanel).AddComponent<Bonus>();
            row.bonusNameDisplay = Ui.Label("Name", row.gameObject, bonusNames[i]);
            row.priceDisplay = Ui.Label("Price", row.gameObject, "0");
            row.BonusButton = Btn(row.gameObject, "Button", "Ambil", bonusActions[i]).gameObject;
            row.DoneIcon = Hidden(Ui.Node("Done", row.gameObject));
        }
        // Picked by position: index 0 is the video row and index 3 the share row, so reordering
        // the arrays changes which buttons BonusManager receives.
        bonus.VideoButton = bonus.bonuses[0].BonusButton.GetComponent<Button>();
        bonus.ShareButton = bonus.bonuses[3].BonusButton.GetComponent<Button>();
        // Calls ShowMoreGames(true) and then OnMoreGamesClicked, in that order; the back button in
        // that panel calls ShowMoreGames(false).
        Btn(bonus.BonusPanel, "MoreGamesButton", "Game Lainnya", () => { bonus.ShowMoreGames(true); bonus.OnMoreGamesClicked(); });
        // The studio's other games (SellaVan icons, each click reported through MyAnalytics).
        MoreGamesManager studioGames = Ui.Node("Games", bonus.MoreGamesPanel).AddComponent<MoreGamesManager>();
        studioGames.MoreGamesHandler = studioGames.gameObject.AddComponent<MoreGames>();
        studioGames.Icons = Ui.Icons(studioGames.gameObject, 3);

        // The menu, its popups and the statistics.
        ui.menuPanel = Panel("MenuPanel", canvas);
        GameObject m = ui.menuPanel;
        // SoundIcon is the sound button's own Image, and SoundIcons holds the two sprites loaded
        // from sound_on and sound_off, in that order.
        menu.SoundIcon = Btn(m, "SoundButton", "Suara", menu.PlaySound).GetComponent<Image>();
        menu.SoundIcons = new[] { Resources.Load<Sprite>("UI/sound_on"), Resources.Load<Sprite>("UI/sound_off") };
        Btn(m, "StatisticButton", "Statistik", () => menu.ShowStatistic(true));
        Btn(m, "CreditButton", "Kredit", () => menu.ShowCredit(true));
        Btn(m, "VoucherButton", "Voucher", () => menu.ShowVoucher(true));
        Btn(m, "KuponButton", "Kupon Zentevik", menu.ShowKuponAlfamart);
        Btn(m, "NewsButton", "Berita", menu.ShowNews);
        Btn(m, "AnnouncementButton", "Pengumuman", menu.ShowAnnouncement);
        Btn(m, "ContactButton", "Hubungi Kami", menu.ContactUs);
        // FbManager.Instance is read when the button is clicked, not now, so it does not matter
        // that the FbManager object is created further down.
        menu.loginButton = Btn(m, "LoginButton", "Login Facebook", () => FbManager.Instance.Login()).gameObject;
        // These lambdas read menu.PlayServiceController at click time, and it is assigned further
        // down; the leaderboard, achievement and two cloud buttons all start hidden.
        menu.boardButton = Hidden(Btn(m, "LeaderboardButton", "Papan Skor", () => menu.PlayServiceController.ShowLeaderboard()).gameObject);
        menu.achievementButton = Hidden(Btn(m, "AchievementButton", "Pencapaian", () => menu.PlayServiceController.ShowAchievement()).gameObject);
        menu.cloudSaveButton = Hidden(Btn(m, "CloudSaveButton", "Simpan ke Cloud", () => ui.ShowSavePanel(true)).gameObject);
        menu.cloudLoadButton = Hidden(Btn(m, "CloudLoadButton", "Muat dari Cloud", () => ui.ShowLoadPanel(true)).gameObject);
        // VersionText is added to the version label, which starts empty.
        Ui.Label("Version", m, "").gameObject.AddComponent<VersionText>();
        menu.creditPanel = Popup(canvas, "CreditPanel", "Juragan Terminal\nDibuat oleh Example Studio", () => menu.ShowCredit(false));
        menu.voucherPanel = Popup(canvas, "VoucherPanel", "Tukarkan voucher di gerai Zentevik terdekat.", () => menu.ShowVoucher(false));
        menu.statisticPanel = Popup(canvas, "StatisticPanel", "Statistik", () => menu.ShowStatistic(false));
        string[] statistics = { "TotalIncome", "Total Pendapatan", "TapIncome", "Pendapatan Tap", "Taps", "Jumlah Tap", "BestRate", "Pendapatan per Detik Tertinggi",
            "THR", "Total THR", "FirstLogin", "Login Pertama", "PlayTime", "Waktu Bermain" };
        // statistics holds pairs of row name and label text, so 14 strings give 7 rows; values[i]
        // is row i's value label, handed to StatisticManager below. A new statistic needs both
        // strings, in that order.
        Text[] values = new Text[statistics.Length / 2];
        for (int i = 0; i < values.Length; i++)
        {
            GameObject row = Ui.Node(statistics[2 * i], menu.statisticPanel);
            Ui.Label("Label", row, statistics[2 * i + 1]);
            values[i] = Ui.Label("Value", row, "0");
        }

        // Popups that Escape closes, and the city panels.
        ui.quitPanel = Popup(canvas, "QuitPanel", "Yakin ingin keluar dari permainan?", ui.CloseQuitPanel);
        // Besides the close button that Popup adds, the quit popup gets a second button that calls
        // QuitApp.
        Btn(ui.quitPanel, "YesButton", "Ya", ui.QuitApp);
        notif.NotifPanel = Panel("NotifPanel", canvas);
        notif.TitleText = Ui.Label("Title", notif.NotifPanel, "");
        notif.NotifText = Ui.Label("Text", notif.NotifPanel, "");
        notif.AmountText = Ui.Label("Amount", notif.NotifPanel, "");
        Btn(notif.NotifPanel, "OkButton", "OK", () => notif.ShowNotif(false));
        // Calls AcceptOfflineAds before the bonus video is requested.
        notif.AdsButton = Btn(notif.NotifPanel, "AdsButton", "Tonton Video", () => { notif.AcceptOfflineAds(); ads.ShowBonusVideo(); });
        ui.RatePanel = Panel("RatePanel", canvas);
        Ui.Label("Text", ui.RatePanel, "Suka main Juragan Terminal? Beri kami bintang 5 ya!");
        Btn(ui.RatePanel, "RateButton", "Beri Nilai", rate.RateNow);
        Btn(ui.RatePanel, "LaterButton", "Nanti Saja", rate.RateLater);
        ui.BonusDay2Panel = Panel("BonusDay2Panel", canvas);
        Ui.Label("Text", ui.BonusDay2Panel, "Selamat datang kembali, juragan! Ambil hadiah hari kedua.");
        // The second-day bonus is accepted through RateUsManager.
        Btn(ui.BonusDay2Panel, "AcceptButton", "Ambil", rate.AcceptBonus);

        CityManager cities = new GameObject("CityManager").AddComponent<CityManager>();
        // The city button already has a Button; CityManager gets a SkeletonGraphic added to it,
        // which uses the idle and go animation names.
        cities.CityButton = cityButton.gameObject.AddComponent<SkeletonGraphic>();
        cities.ButtonAnimations = new[] { "btn_kota_00_idle", "btn_kota_01_go" };
        ui.SelectCityPanel = Popup(canvas, "SelectCityPanel", "Pilih Kota", () => ui.ShowSelectCity(false));
        string[] cityNames = { "Terminal Jakarta", "Terminal Roma" };
        cities.Cities = new City[CityCodes.Length];
        for (int c = 0; c < CityCodes.Length; c++)
        {
            // index copies c, so each Go button checks its own city rather than the loop's final
            // value.
            int index = c;
            City city = cities.Cities[c] = Ui.Node("City" + c, ui.SelectCityPanel).AddComponent<City>();
            Ui.Label("Name", city.gameObject, cityNames[c]);
            city.CityIcon = Resources.Load<Sprite>("City/icon" + CityCodes[c]);
            // City 0 is priced "0" and every other city "1000000", both as strings.
            city.Price = c == 0 ? "0" : "1000000";
            city.PriceHolder = Ui.Node("Price", city.gameObject);
            city.PriceText = Ui.Label("Text", city.PriceHolder, "");
            city.LockIcon = Ui.Node("Lock", city.gameObject, typeof(Image));
            city.GoButton = Btn(city.gameObject, "GoButton", "Pergi", () => cities.CheckCity(index));
        }
        ui.BuyCityPanel = Popup(canvas, "BuyCityPanel", "Buka terminal di kota ini?", () => ui.ShowBuyCity(false));
        ui.CityIcon = Img("CityIcon", ui.BuyCityPanel);
        // The buy popup's extra button calls CityManager.BuyCity; the cancel popup has only its
        // close button.
        Btn(ui.BuyCityPanel, "BuyButton", "Beli", cities.BuyCity);
        ui.CancelBuyCityPanel = Popup(canvas, "CancelBuyCityPanel", "Koin juragan belum cukup untuk membuka kota ini.", () => ui.ShowCancelBuyCity(false));

        // News, highlight and the announcement that opens at every start.
        NewsController news = ui.NewsController = Ui.Node("News", canvas).AddComponent<NewsController>();
        ui.NewsPanel = Popup(canvas, "NewsPanel", "Berita", () => ui.ShowNews(false));
        // Viewer adds a NewsViewer to the News object on each call, so that object carries two
        // viewers: the news one here and the highlight one below.
        news.NewsViewer = Viewer(news.gameObject, ui.NewsPanel);
        ui.HighLightPanel = Popup(canvas, "HighLightPanel", "Sorotan", () => ui.ShowHighLight(false));
        news.HighlightNewsViewer = Viewer(news.gameObject, ui.HighLightPanel);
        news.HighlightNewsViewer.IsHighlightNews = true;
        // The highlights open only when a page is left that the player did not turn off.
        Btn(m, "HighlightButton", "Sorotan", () => { news.HighlightNewsViewer.GenerateNews(); news.StartCoroutine("WaitHighlightGenerated"); });
        ui.AnnouncementPanel = Popup(canvas, "AnnouncementPanel", "Pengumuman", () => ui.ShowAnnouncement(false));
        // The announcement pages are children of the scroll content that Snap creates; the first
        // page is plain text, and the second has a HardcodedNewsItem whose button opens its Url.
        GameObject pages = Snap(ui.AnnouncementPanel).GetComponent<ScrollRect>().content.gameObject;
        Ui.Label("Text", Ui.Node("Welcome", pages), "Selamat datang, juragan! Tap di atas untuk mengisi angkot dan kumpulkan setoran.");
        GameObject page = Ui.Node("Fantasista", pages);
        Ui.Label("Text", page, "Main juga Fantasista, jadilah legenda sepakbola dunia!");
        HardcodedNewsItem hardcoded = page.AddComponent<HardcodedNewsItem>();
        hardcoded.Url = "https://play.google.com/store/apps/details?id=com.example.partnergame";
        Btn(page, "CheckNowButton", "Cek Sekarang", hardcoded.CheckNowButtonClicked);

        // Coupons (Zentevik), cloud save and load.
        KuponController kupon = new GameObject("KuponController", typeof(KuponConn)).AddComponent<KuponController>();
        kupon.KuponConn = kupon.GetComponent<KuponConn>();
        ui.ZentevikGetPanel = Popup(canvas, "ZentevikGetPanel", "Dapatkan kupon Zentevik", () => ui.ShowZentevikGet(false));
        kupon.PromoText = Ui.Label("Promo", ui.ZentevikGetPanel, "");
        kupon.ClaimButton = Btn(ui.ZentevikGetPanel, "ClaimButton", "Ambil Kupon", kupon.ClaimKupon);
        ui.ZentevikUsePanel = Popup(canvas, "ZentevikUsePanel", "Kupon Zentevik", () => ui.ShowZentevikUse(false));
        kupon.KuponIdText = Ui.Label("KuponId", ui.ZentevikUsePanel, "");
        kupon.PromoNameText = Ui.Label("PromoName", ui.ZentevikUsePanel, "");
        kupon.InfoText = Ui.Label("Info", ui.ZentevikUsePanel, "");
        kupon.ExpiredDateText = Ui.Label("ExpiredDate", ui.ZentevikUsePanel, "");
        Btn(ui.ZentevikUsePanel, "UseButton", "Pakai", kupon.UseKupon);
        ui.ZentevikAdsPanel = Popup(canvas, "ZentevikAdsPanel", "Tonton video untuk mendapat kupon", () => ui.ShowZentevikAds(false));
        // The confirm popup closes through ShowAlfaConfirm(false), and its extra button calls
        // ConfirmUseKupon.
        ui.ZentevikConfirmPanel = Popup(canvas, "ZentevikConfirmPanel", "Tunjukkan kupon ke kasir Zentevik. Pakai kupon sekarang?", () => ui.ShowAlfaConfirm(false));
        Btn(ui.ZentevikConfirmPanel, "YesButton", "Pakai", kupon.ConfirmUseKupon);
        ui.SavePanel = Popup(canvas, "SavePanel", "Simpan progres ke cloud?", () => ui.ShowSavePanel(false));
        // SaveButtons pairs the save button with the popup's close button, found by the name
        // "CloseButton" that Popup gives it. A click on save calls ShowSavePanel(false),
        // ShowSaveLoadPanel(true) and then CloudSave, in that order.
        ui.SaveButtons = new[] { Btn(ui.SavePanel, "SaveButton", "Simpan", () => { ui.ShowSavePanel(false); ui.ShowSaveLoadPanel(true); menu.CloudSave(); }),
            ui.SavePanel.transform.Find("CloseButton").GetComponent<Button>() };
        ui.LoadPanel = Popup(canvas, "LoadPanel", "Muat progres dari cloud? Progres saat ini akan diganti.", () => ui.ShowLoadPanel(false));
        // The load popup follows the same pattern and ends in CloudLoad.
        ui.LoadButtons = new[] { Btn(ui.LoadPanel, "LoadButton", "Muat", () => { ui.ShowLoadPanel(false); ui.ShowSaveLoadPanel(true); menu.CloudLoad(); }),
            ui.LoadPanel.transform.Find("CloseButton").GetComponent<Button>() };
        ui.LoadSuccessPanel = Panel("LoadSuccessPanel", canvas);
        Ui.Label("Text", ui.LoadSuccessPanel, "Progres berhasil dimuat. Game akan dimulai ulang.");
        Btn(ui.LoadSuccessPanel, "OkButton", "OK", menu.ReloadGameFromCloudLoad);
        ui.SaveLoadPanel = Panel("SaveLoadPanel", canvas);
        Ui.Label("Text", ui.SaveLoadPanel, "Mohon tunggu...");
        ConflictCloudLoad conflict = ui.ConflictCloudLoadPopup = Ui.Node("ConflictCloudLoad", canvas).AddComponent<ConflictCloudLoad>();
        conflict.NotifPanel = Panel("Panel", conflict.gameObject);
        conflict.TitleText = Ui.Label("Title", conflict.NotifPanel, "");
        conflict.NotifText = Ui.Label("Text", conflict.NotifPanel, "");
        // AcceptButton gets no listener here, unlike the reject button, which calls
        // ShowNotif(false).
        conflict.AcceptButton = Ui.Button("AcceptButton", conflict.NotifPanel, "Lanjutkan");
        Btn(conflict.NotifPanel, "RejectButton", "Tidak", () => conflict.ShowNotif(false));

        // The tako's ad offer and its tutorial.
        FlyingMultiplierController tako = ui.TakoController = new GameObject("Tako", typeof(BoxCollider2D)).AddComponent<FlyingMultiplierController>();
        tako.transform.position = new Vector3(0, 4, 0);
        ui.adPanel = Panel("AdPanel", canvas);
        // The ad panel holds both offers, PassiveX2 and InstantIncome, as sibling nodes.
        tako.PassiveX2 = Ui.Node("PassiveX2", ui.adPanel);
        Ui.Label("Text", tako.PassiveX2, "Tonton video untuk pendapatan 2x lipat selama 5 menit?");
        tako.InstantIncome = Ui.Node("InstantIncome", ui.adPanel);
        Ui.Label("Text", tako.InstantIncome, "Tonton video untuk mendapat setoran kilat, atau ambil yang kecil saja:");
        tako.IncomeVideo = Ui.Label("IncomeVideo", tako.InstantIncome, "");
        tako.IncomeCancel = Ui.Label("IncomeCancel", tako.InstantIncome, "");
        Btn(ui.adPanel, "YesButton", "Tonton", ads.ShowTakoVideo);
        // Declining closes the ad panel first and then calls RejectTako.
        Btn(ui.adPanel, "NoButton", "Tidak", () => { ui.OpenAdPanel(false); tako.RejectTako(); });
        TakoTutorialManager takoTutorial = tako.Tutorial = Ui.Node("TakoTutorial", canvas).AddComponent<TakoTutorialManager>();
        // Built with Panel rather than Pages: page 0 has no button of its own and carries a 720 by
        // 200 spotlight, while page 1's button calls CloseTutorial.
        takoTutorial.TutorialPages = new[] { Panel("Page0", takoTutorial.gameObject), Panel("Page1", takoTutorial.gameObject) };
        Ui.Label("Text", takoTutorial.TutorialPages[0], "Ada tako terbang! Tap tako itu.");
        takoTutorial.Spotlight = (RectTransform)Ui.Node("Spotlight", takoTutorial.TutorialPages[0]).transform;
        takoTutorial.Spotlight.sizeDelta = new Vector2(720, 200);
        Ui.Label("Text", takoTutorial.TutorialPages[1], "Tako memberi pendapatan 2x lipat atau setoran kilat setelah menonton video.");
        Btn(takoTutorial.TutorialPages[1], "CloseButton", "Mengerti", takoTutorial.CloseTutorial);
        tako.CanvasUI = canvasRect;
        tako.TopUI = (RectTransform)top.transform;
        // SpineObject is a child skeleton at the tako's origin, with a single fly animation.
        tako.SpineObject = Skel("Spine", tako.gameObject);
        tako.SpineAnimations = new[] { "c_tako_01_fly" };
        tako.WaitingTime = 60;
        tako.BonusTime = 300;
        tako.AdsManager = ads;
        tako.IAP = iap;

        // The main and city tutorials.
        TutorialManager tutorial = Ui.Node("Tutorial", canvas).AddComponent<TutorialManager>();
        // Pages gives every page a next button bound to the same NextPage, here and for the city
        // tutorial.
        tutorial.TutorialPages = Pages(tutorial.gameObject, tutorial.NextPage,
            "Hebat, juragan sudah punya 30 koin! Buka Toko untuk membeli usaha di terminal.",
            "Setiap usaha memberi setoran per detik, walaupun juragan tidak tap.");
        TutorialCityManager cityTutorial = Ui.Node("CityTutorial", canvas).AddComponent<TutorialCityManager>();
        cityTutorial.TutorialPages = Pages(cityTutorial.gameObject, cityTutorial.NextPage,
            "Di sini juragan bisa pindah ke terminal di kota lain.",
            "Kota yang masih terkunci bisa dibeli dengan koin. Setiap kota punya progres sendiri.");

        // THR eggs, the celengan offer, the Lebaran icon and the multiplier bubbles.
        THRController thr = ui.ThrController = Ui.Node("THR", canvas).AddComponent<THRController>();
        ((RectTransform)thr.transform).sizeDelta = new Vector2(600, 100);
        thr.transform.localPosition = new Vector3(0, 400, 0);
        thr.ThrTime = 10;
        thr.TapController = tap;
        // The pool sits on the THR object and uses that same object as its parent.
        thr.pool = thr.gameObject.AddComponent<THRPool>();
        thr.pool.parent = thr.gameObject;
        using (Host.AssetScope())
        {
            // The egg template is a parentless Image with a Button whose listener calls the
            // template's own OnClick; like the tap points, it is built inside Host.AssetScope.
            THRObject egg = Ui.Node("Telur", null, typeof(Image)).AddComponent<THRObject>();
            egg.gameObject.AddComponent<Button>().onClick.AddListener(egg.OnClick);
            thr.pool.pooledObj = egg.gameObject;
        }
        CelenganAdsOffer offer = tap.AdsOffer = Ui.Node("CelenganOffer", canvas, typeof(Image)).AddComponent<CelenganAdsOffer>();
        offer.TapController = tap;
        offer.thrController = thr;
        offer.adsManager = ads;
        // Each text comes in two versions, the plain one and the NoAds one, and CelenganAdsOffer
        // holds both.
        offer.content = "Celengan juragan penuh! Tonton video supaya THR yang keluar 10x lipat?";
        offer.contentNoAds = "Celengan juragan penuh! Ambil THR 10x lipat sekarang?";
        offer.confirmText = "Tonton Video";
        offer.confirmNoAdsText = "Ambil 10x";
        offer.rejectText = "Ambil Biasa";
        offer.contentText = Ui.Label("Content", offer.gameObject, "");
        // The confirm button gets an empty label, whose Text is then fetched so the offer can set
        // it; the sub-text label and the video icon are added to the same button.
        Button confirm = Btn(offer.gameObject, "ConfirmButton", "", offer.AccepOffer);
        offer.confirmButtonText = confirm.GetComponentInChildren<Text>();
        offer.confirmButtonSubText = Ui.Label("SubText", confirm.gameObject, "");
        offer.videoImage = Img("VideoIcon", confirm.gameObject);
        offer.rejectButtonText = Btn(offer.gameObject, "RejectButton", "", offer.RejectOffer).GetComponentInChildren<Text>();
        // The X button and the reject button both call RejectOffer.
        offer.cancelButton = Btn(offer.gameObject, "CancelButton", "X", offer.RejectOffer);
        // bonusText is placed under the THR object, not under the offer.
        offer.bonusText = Ui.Label("BoostedText", thr.gameObject, "THR 10x lipat!");

        LebaranBonusTapController lebaran = new GameObject("LebaranBonusTapController").AddComponent<LebaranBonusTapController>();
        LebaranIconController lebaranIcon = Ui.Node("LebaranIcon", top).AddComponent<LebaranIconController>();
        lebaranIcon.BonusIcon = lebaranIcon.gameObject.AddComponent<SkeletonGraphic>();
        lebaranIcon.TimerHolder = Ui.Node("Timer", lebaranIcon.gameObject);
        lebaranIcon.Timer = Ui.Label("Text", lebaranIcon.TimerHolder, "00:00:00");

        GameMultiplierManager multiplier = ui.MultiplierController = new GameObject("GameMultiplierManager").AddComponent<GameMultiplierManager>();
        GameObject bubbles = Ui.Node("Multiplier", canvas);
        // BubbleObj and BubbleAnimation run in parallel: index 0 is the regular bubble and index 1
        // is BubbleMudik.
        multiplier.BubbleObj = new[] { Ui.Node("Bubble", bubbles), Ui.Node("BubbleMudik", bubbles) };
        multiplier.BubbleAnimation = new[] { multiplier.BubbleObj[0].AddComponent<SkeletonGraphic>(), multiplier.BubbleObj[1].AddComponent<SkeletonGraphic>() };
        multiplier.PermanentAnimation = Ui.Node("Permanent", bubbles).AddComponent<SkeletonGraphic>();
        // The kenek, MLA and kenek-text skeletons sit at local (-1.5, -1.5), (-2.5, -1.5) and
        // (-1.5, 0) under the manager.
        multiplier.KenekAnimation = Skel("Kenek", multiplier.gameObject, -1.5f, -1.5f);
        multiplier.MLAAnimator = Skel("MLA", multiplier.gameObject, -2.5f, -1.5f);
        multiplier.KenekTextAnimation = Skel("KenekText", multiplier.gameObject, -1.5f, 0);
        multiplier.KenekAssets = new SkeletonDataAsset[CityCodes.Length];
        for (int c = 0; c < CityCodes.Length; c++)
        {
            // One empty SkeletonDataAsset per city, named after its code, e.g.
            // "kenek_KotaRoma_SkeletonData" for city 1; KenekAssets is indexed like CityCodes.
            multiplier.KenekAssets[c] = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            multiplier.KenekAssets[c].name = "kenek" + CityCodes[c] + "_SkeletonData";
        }
        multiplier.MultiplierThreshold = new float[] { 3, 5, 7, 9, 11 };
        multiplier.StarPool = Place("Stars", multiplier.gameObject).AddComponent<StarPool>();
        // The same arrangement as the THR pool: the star pool's parent is its own object.
        multiplier.StarPool.parent = multiplier.StarPool.gameObject;
        using (Host.AssetScope())
        {
            // A parentless star template, built inside Host.AssetScope, with its speed, start x
            // and height set.
            StarMover star = Place("Star", null).AddComponent<StarMover>();
            star.gameObject.AddComponent<SpriteRenderer>();
            star.Speed = 3;
            star.StartX = 5;
            star.Height = 3;
            multiplier.StarPool.pooledObj = star.gameObject;
        }
        multiplier.TakoController = tako;
        multiplier.UIMan = ui;

        SpecialEffectController effects = new GameObject("SpecialEffect").AddComponent<SpecialEffectController>();
        // Receives the canvas's MultiplierController (ui.MudikController), not the
        // GameMultiplierManager built above.
        effects.MultiplierController = mudik;
        effects.ShineAnimation = Skel("Shine", effects.gameObject);
        // The effect background and the MudikText bubble start inactive.
        effects.BG = Hidden(Place("BG", effects.gameObject));
        effects.BGAnimation = effects.BG.AddComponent<SkeletonAnimation>();
        effects.MudikText = Hidden(Ui.Node("MudikText", bubbles));
        effects.MudikTextAnimation = effects.MudikText.AddComponent<SkeletonGraphic>();

        // The cheat panel hides itself in a release build.
        GameObject cheats = Ui.Node("CheatPanel", canvas, typeof(CheatPanelViewer));

        // The tapped angkot with its three vehicles, and the kenek that takes the taps.
        Angkot angkot = new GameObject("Angkot").AddComponent<Angkot>();
        // The vehicle is a template, built without a parent inside Host.AssetScope with its
        // containers, skeletons and three door anchors; the angkot gets three copies of it below.
        GameObject vehicle;
        using (Host.AssetScope())
        {
            vehicle = Place("Car", null);
            vehicle.AddComponent<Animation>();
            Vehicle car = vehicle.AddComponent<Vehicle>();
            car.AngkotContainer = Place("AngkotContainer", vehicle);
            car.AngkotSkeleton = Skel("Angkot", car.AngkotContainer);
            car.BusSkeleton = Skel("Bus", car.AngkotContainer);
            car.PenumpangSkeleton = Skel("Penumpang", car.AngkotContainer);
            car.UpgradesSkeleton = new[] { Skel("Wifi", car.AngkotContainer) };
            car.RocketContainer = Place("RocketContainer", vehicle);
            car.RocketBodySkeleton = Skel("RocketBody", car.RocketContainer);
            car.RocketPassengerSkeleton = Skel("RocketPassenger", car.RocketContainer);
            car.RocketBodyPrefix = "c_rocket_";
            car.DoorAngkot = Place("DoorAngkot", vehicle, 0.8f, -0.4f).transform;
            car.DoorBus = Place("DoorBus", vehicle, 1.2f, -0.4f).transform;
            car.DoorRocket = Place("DoorRocket", vehicle, 0, -0.6f).transform;
        }
        Vehicle[] cars = new Vehicle[3];
        string[] carNames = { "PrimaryCar", "SecondaryCar", "ThirdCar" };
        for (int i = 0; i < 3; i++)
        {
            // Instantiate copies the whole hierarchy under the angkot and points the copied
            // Vehicle's fields at the copy's own children; each copy is renamed so that
            // PrimaryCar, SecondaryCar and ThirdCar can be told apart.
            cars[i] = Object.Instantiate(vehicle, angkot.transform).GetComponent<Vehicle>();
            cars[i].name = carNames[i];
        }
        angkot.PrimaryCar = cars[0];
        angkot.SecondaryCar = cars[1];
        angkot.ThirdCar = cars[2];
        // Anchors along y = -1, local to the angkot: right at x 8, queue at 5, middle at 0 and
        // left at -8.
        angkot.AngkotRightAnchor = Place("RightAnchor", angkot.gameObject, 8, -1).transform;
        angkot.AngkotMiddleAnchor = Place("MiddleAnchor", angkot.gameObject, 0, -1).transform;
        angkot.AngkotLeftAnchor = Place("LeftAnchor", angkot.gameObject, -8, -1).transform;
        angkot.AngkotQueueAnchor = Place("QueueAnchor", angkot.gameObject, 5, -1).transform;
        Kenek kenek = new GameObject("Kenek").AddComponent<Kenek>();
        // The kenek's GamePrice gets only its base price, 10.
        kenek.Price = new GamePrice { BasePrice = 10 };

        // The managers, the clicker last.
        OfflineManager offline = new GameObject("OfflineManager").AddComponent<OfflineManager>();
        // TimeCheatPrevention lives on a child of the offline manager.
        offline.TimeChecker = Place("Time Checker", offline.gameObject).AddComponent<TimeCheatPrevention>();
        KenekOfflineManager kenekOffline = new GameObject("KenekOfflineManager").AddComponent<KenekOfflineManager>();
        // The offline kenek walker sits at (0, -2.8) and has one walk animation.
        kenekOffline.KenekOffline = Place("KenekOffline", kenekOffline.gameObject, 0, -2.8f).AddComponent<RandomCharacterMover>();
        kenekOffline.KenekOffline.RandomCharacter = kenekOffline.KenekOffline.gameObject.AddComponent<SkeletonAnimation>();
        kenekOffline.KenekOffline.RandomCharacterAnimations = new[] { "c_kenekoffline_01_walk" };

        PlayServiceController playService = menu.PlayServiceController = new GameObject("PlayServiceController").AddComponent<PlayServiceController>();
        // StatisticManager receives the value labels from the statistics rows and is wired to the
        // menu, the tap counter and the play-service controller.
        StatisticManager statistic = ui.StatisticManager = new GameObject("StatisticManager").AddComponent<StatisticManager>();
        statistic.StatisticValues = values;
        statistic.MenuController = menu;
        statistic.TapController = tap;
        statistic.PlayServiceController = playService;

        // These objects are created and left to their own components; no reference is kept here,
        // except to GameManager, which ClickerManager receives.
        new GameObject("FbManager").AddComponent<FbManager>();
        new GameObject("OnyxController").AddComponent<OnyxController>();
        new GameObject("NewsRequest").AddComponent<NewsRequest>();
        new GameObject("MoreGamesRequest").AddComponent<MoreGamesRequest>();
        // Reporter is added by the constructor, and ReporterGUI goes next to it.
        new GameObject("Reporter", typeof(Reporter)).AddComponent<ReporterGUI>();
        SellaVan.GameManager game = new GameObject("GameManager").AddComponent<SellaVan.GameManager>();

        AdmobController admob = new GameObject("AdmobController").AddComponent<AdmobController>();
        admob.UIManager = ui;
        admob.AdmobSpace = ui.AdmobSpace;
        admob.UIRect = canvasRect;
        // The banner rect is a child of AdmobSpace, and the default banner button in the same
        // space calls ClickDefault.
        admob.BannerRect = (RectTransform)Ui.Node("Banner", ui.AdmobSpace).transform;
        admob.DefaultBanner = Btn(ui.AdmobSpace, "DefaultBanner", "Main game lainnya dari kami!", admob.ClickDefault).gameObject;

        // ClickerManager is stored on BonusManager in the same statement and receives the game,
        // UI, offline, tako, kenek and angkot references below.
        ClickerManager clicker = bonus.ClickerManager = new GameObject("ClickerManager").AddComponent<ClickerManager>();
        clicker.Game = game;
        clicker.UIMan = ui;
        clicker.OfflineMan = offline;
        clicker.TakoController = tako;
        // The same array as CityCodes, not a copy, so the paths that ClickerManager loads and
        // those that RegisterGamePrefabs registers come from one table.
        clicker.CityCodeList = CityCodes;
        clicker.KenekInstance = kenek;
        clicker.AngkotInstance = angkot;
        clicker.OfflinePrice = new GamePrice();
        clicker.BonusJamWording = "Terima kasih sudah membeli [Nama item]! Berikut tambahan pendapatan untuk terminalmu";
        multiplier.ClickerManager = clicker;
        // The cheat buttons live in the cheat panel and call ClickerManager directly.
        Btn(cheats, "CoinCheat", "Coin Cheat", clicker.AddIncomeCheat);
        Btn(cheats, "CoinCheat10", "Coin Cheat x10", clicker.AddIncomeCheat10);

        // Analytics is built last and gets references to seven of the controllers above;
        // GoogleAnalyticsV4 is added by the constructor and fetched back.
        MyAnalytics analytics = new GameObject("MyAnalytics", typeof(GoogleAnalyticsV4)).AddComponent<MyAnalytics>();
        analytics.GoogleAnalytics = analytics.GetComponent<GoogleAnalyticsV4>();
        analytics.StatisticManager = statistic;
        analytics.AdsManager = ads;
        analytics.BonusManager = bonus;
        analytics.MenuController = menu;
        analytics.ClickerManager = clicker;
        analytics.IAP = iap;
        analytics.TakoController = tako;
    }

    static GameObject Hidden(GameObject go)
    {
        // Returns the same object, so a creation can be wrapped inline.
        go.SetActive(false);
        return go;
    }

    static GameObject Panel(string name, GameObject parent)
    {
        // Every panel starts inactive and carries an Image.
        return Hidden(Ui.Node(name, parent, typeof(Image)));
    }

    /// <summary>
    /// A closed popup with its text and a close button.
    /// </summary>
    static GameObject Popup(GameObject parent, string name, string text, UnityAction close)
    {
        GameObject panel = Panel(name, parent);
        Ui.Label("Text", panel, text);
        // The name CloseButton is what the save and load setup finds with transform.Find.
        Btn(panel, "CloseButton", "Tutup", close);
        return panel;
    }

    static Button Btn(GameObject parent, string name, string label, UnityAction action)
    {
        Button button = Ui.Button(name, parent, label);
        // Returns the Button so callers can keep it or reach its GameObject.
        button.onClick.AddListener(action);
        return button;
    }

    static Image Img(string name, GameObject parent)
    {
        return Ui.Node(name, parent).AddComponent<Image>();
    }

    static GameObject Indicator(Button button)
    {
        // The indicator is an inactive Image child of the button it marks.
        return Hidden(Ui.Node("Indicator", button.gameObject, typeof(Image)));
    }

    static HelpButtonController Help(GameObject parent, string text)
    {
        Button button = Ui.Button("HelpButton", parent, "?");
        HelpButtonController help = button.gameObject.AddComponent<HelpButtonController>();
        // The help panel is created under the parent, beside the ? button, and starts inactive;
        // HelpTextObj is the label's GameObject.
        help.HelpPanel = Panel("HelpPanel", parent);
        help.HelpText = Ui.Label("Text", help.HelpPanel, text);
        help.HelpTextObj = help.HelpText.gameObject;
        button.onClick.AddListener(help.ShowHelpPanel);
        return help;
    }

    static Item Row(GameObject parent, string name, string itemName, string help)
    {
        Item item = Ui.Node(name, parent).AddComponent<Item>();
        item.itemName = itemName;
        item.itemNameDisplay = Ui.Label("Name", item.gameObject, itemName);
        item.itemPriceDisplay = Ui.Label("Price", item.gameObject, "0");
        item.cpsDisplay = Ui.Label("Rate", item.gameObject, "");
        item.itemIcon = Img("Icon", item.gameObject);
        item.itemPriceIcon = Img("CoinIcon", item.gameObject);
        // The buy button is returned without a listener; BuildGame adds one for the two fixed rows
        // only.
        item.buyButton = Ui.Button("BuyButton", item.gameObject, "Beli");
        item.HelpButton = Help(item.gameObject, help);
        return item;
    }

    /// <summary>
    /// Tutorial pages, each closed, with its text and a next button.
    /// </summary>
    static GameObject[] Pages(GameObject parent, UnityAction next, params string[] texts)
    {
        GameObject[] pages = new GameObject[texts.Length];
        for (int i = 0; i < texts.Length; i++)
        {
            pages[i] = Panel("Page" + i, parent);
            Ui.Label("Text", pages[i], texts[i]);
            // Every page's next button calls the same action.
            Btn(pages[i], "NextButton", "Lanjut", next);
        }
        return pages;
    }

    /// <summary>
    /// Pages that scroll one at a time under "Pages/Content", with the previous and next buttons.
    /// </summary>
    static ScrollSnapRect Snap(GameObject panel)
    {
        ScrollSnapRect snap = Ui.Node("Pages", panel).AddComponent<ScrollSnapRect>();
        snap.GetComponent<ScrollRect>().content = (RectTransform)Ui.Node("Content", snap.gameObject).transform;
        // The previous and next buttons go on the panel, beside the Pages node rather than inside
        // it.
        snap.PrevButton = Btn(panel, "PrevButton", "<", snap.PreviousPage);
        snap.NextButton = Btn(panel, "NextButton", ">", snap.NextPage);
        return snap;
    }

    static NewsViewer Viewer(GameObject holder, GameObject panel)
    {
        NewsViewer viewer = holder.AddComponent<NewsViewer>();
        // Once built, the pages are numbered (the host finds them by name) and the view opens at the
        // first.
        ScrollSnapRect snap = Snap(panel);
        viewer.ItemParent = snap.GetComponent<ScrollRect>().content.gameObject;
        viewer.OnPageAdded += () =>
        {
            // Only the first NewsCount children are renamed: with three news items the children
            // become Page0, Page1 and Page2.
            for (int i = 0; i < viewer.NewsCount; i++) viewer.ItemParent.transform.GetChild(i).name = "Page" + i;
            snap.SetPage(0);
        };
        viewer.PageSelectionParent = Ui.Node("Dots", panel);
        // Dot is a single Image under Dots, and the empty-news page starts hidden.
        viewer.PageSelection = Ui.Node("Dot", viewer.PageSelectionParent, typeof(Image));
        viewer.NewsEmptyPage = Hidden(Ui.Node("Empty", panel));
        Ui.Label("Text", viewer.NewsEmptyPage, "Belum ada berita.");
        return viewer;
    }
}
