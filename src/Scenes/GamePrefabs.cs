/*
 * Builds in code the prefabs that the game later loads from Resources, one set per city, and
 * registers each under its Resources path while Host.AssetScope is open. Place and Skel are the
 * building blocks: each creates a named object, parents it when a parent is given and sets its
 * local position. The upgrade tables run in parallel: UpgradeNames and UpgradeSounds are indexed
 * by city and then slot, while UpgradeRates, UpgradePrices and the four NoVisual tables are
 * indexed by slot alone and shared by both cities.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    /// <summary>
    /// The city codes ClickerManager appends to each Resources path (MyAnalytics.City names the
    /// same two cities) and each city's terminal: its upgrades (name, coins per second, base
    /// price, sound) and the no-visual upgrades with the upgrade that unlocks each.
    /// </summary>
    static readonly string[] CityCodes = { "", "_KotaRoma" };
    /// <summary>
    /// TerminalPrefab sizes a city's upgrades from its row here and reads UpgradeRates,
    /// UpgradePrices and that city's UpgradeSounds row at the same slot, so those arrays need at
    /// least as many entries as the longest row.
    /// </summary>
    static readonly string[][] UpgradeNames =
    {
        new[] { "Pedagang Asongan", "Kios Koran", "Tukang Cuanki" },
        new[] { "Penjual Gelato", "Kios Suvenir", "Pemandu Wisata" },
    };
    static readonly SoundEffectManager.SFXType[][] UpgradeSounds =
    {
        new[] { SoundEffectManager.SFXType.Penjual, SoundEffectManager.SFXType.Koran, SoundEffectManager.SFXType.Cuanki },
        new[] { SoundEffectManager.SFXType.EsKrim, SoundEffectManager.SFXType.Kios, SoundEffectManager.SFXType.Pariwisata },
    };
    static readonly float[] UpgradeRates = { 0.1f, 1f, 8f };
    static readonly long[] UpgradePrices = { 15, 100, 1100 };
    /// <summary>
    /// TerminalNoVisualPrefab sizes from NoVisualNames and reads the tips, rates and prices at the
    /// same slot; BuildGame also uses NoVisualNames for the shop size and NoVisualTips for the help
    /// text.
    /// </summary>
    static readonly string[] NoVisualNames = { "Toilet Umum", "Loket Tiket" };
    static readonly string[] NoVisualTips = { "Toilet bersih bikin penumpang betah menunggu.", "Penumpang beli tiket tanpa antre." };
    static readonly float[] NoVisualRates = { 2f, 20f };
    static readonly long[] NoVisualPrices = { 500, 6000 };

    /// <summary>
    /// The Resources prefabs ClickerManager.Awake loads for each city code: the terminal with its
    /// upgrades, the no-visual terminal, the background, the passengers and the sound effects.
    /// </summary>
    static void RegisterGamePrefabs()
    {
        using (Host.AssetScope())
        {
            // Each path is its base name with the city code appended, e.g.
            // "BG/Background_KotaRoma" for city 1; the two terminal builders take the city index,
            // and the others take only the code.
            for (int c = 0; c < CityCodes.Length; c++)
            {
                string code = CityCodes[c];
                Resources.Register("Terminal/Terminal" + code, TerminalPrefab(c));
                Resources.Register("TerminalNoVisual/Terminal No Visual" + code, TerminalNoVisualPrefab(c));
                Resources.Register("BG/Background" + code, BackgroundPrefab(code));
                Resources.Register("Passenger/Passenger Manager" + code, PassengersPrefab(code));
                Resources.Register("SFX/SFX Manager" + code, SoundsPrefab(code));
            }
            // The news item does not depend on the city, so it is registered once, after the loop.
            Resources.Register("News/NewsItem", NewsItemPrefab());
        }
    }

    static GameObject Place(string name, GameObject parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // With no parent the object stays at the scene root; SetParent with false keeps local
        // values, and localPosition is set after parenting, so x and y are relative to the parent.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static SkeletonAnimation Skel(string name, GameObject parent, float x = 0, float y = 0)
    {
        // Adds only the SkeletonAnimation; callers add a MeshRenderer or collider themselves where
        // they need one.
        return Place(name, parent, x, y).AddComponent<SkeletonAnimation>();
    }

    static GameObject TerminalPrefab(int city)
    {
        GameObject root = Place("Terminal", null);
        Terminal terminal = root.AddComponent<Terminal>();
        terminal.PlantSpine = new[] { Skel("Plant", root, -3, 1), Skel("Plant", root, 3, 1) };
        terminal.Upgrades = new TerminalUpgrade[UpgradeNames[city].Length];
        for (int i = 0; i < terminal.Upgrades.Length; i++)
        {
            // Slots are 3 units apart, starting at x = -3, and alternate in height: slot 0 is at
            // (-3, 1.5), slot 1 at (0, 0.5) and slot 2 at (3, 1.5); IsUpperLocation below is true
            // for the same even slots.
            TerminalUpgrade upgrade = Skel(UpgradeNames[city][i], root, -3 + 3 * i, i % 2 == 0 ? 1.5f : 0.5f).gameObject.AddComponent<TerminalUpgrade>();
            upgrade.SpineAnimation = upgrade.GetComponent<SkeletonAnimation>();
            upgrade.gameObject.AddComponent<MeshRenderer>();
            upgrade.NameLabel = UpgradeNames[city][i];
            upgrade.BaseIncomeRate = UpgradeRates[i];
            // Only the base price is set; the other GamePrice members keep their defaults.
            upgrade.Price = new GamePrice { BasePrice = UpgradePrices[i] };
            upgrade.SfxType = UpgradeSounds[city][i];
            // The icon path joins the slot and the city code, e.g. slot 2 of city 1 loads
            // "Icon/upgrade_2_KotaRoma".
            upgrade.Icon = Resources.Load<Sprite>("Icon/upgrade_" + i + CityCodes[city]);
            upgrade.IsUpperLocation = i % 2 == 0;
            terminal.Upgrades[i] = upgrade;
        }
        TerminalUpgradeVFXPool pool = root.AddComponent<TerminalUpgradeVFXPool>();
        // The pool gets a VFX child as its parent object and, separately, a parentless Upgrade VFX
        // template carrying a skeleton and a renderer; TerminalUpgradeVFX reaches the pool through
        // VFXPool.
        pool.parent = Place("VFX", root);
        pool.pooledObj = Place("Upgrade VFX", null);
        pool.pooledObj.AddComponent<SkeletonAnimation>();
        pool.pooledObj.AddComponent<MeshRenderer>();
        root.AddComponent<TerminalUpgradeVFX>().VFXPool = pool;
        return root;
    }

    static GameObject TerminalNoVisualPrefab(int city)
    {
        GameObject root = Place("Terminal No Visual", null);
        // Unlike the visual terminal, this one uses the same slot tables for both cities; only the
        // icon path, "Icon/novisual_" plus slot plus city code, changes.
        TerminalNoVisual terminal = root.AddComponent<TerminalNoVisual>();
        terminal.Upgrades = new TerminalUpgradeNoVisual[NoVisualNames.Length];
        for (int i = 0; i < NoVisualNames.Length; i++)
        {
            TerminalUpgradeNoVisual upgrade = Place(NoVisualNames[i], root).AddComponent<TerminalUpgradeNoVisual>();
            upgrade.NameLabel = NoVisualNames[i];
            upgrade.ToolTipText = NoVisualTips[i];
            upgrade.BaseIncomeRate = NoVisualRates[i];
            upgrade.Price = new GamePrice { BasePrice = NoVisualPrices[i] };
            upgrade.Icon = Resources.Load<Sprite>("Icon/novisual_" + i + CityCodes[city]);
            terminal.Upgrades[i] = upgrade;
        }
        return root;
    }

    static GameObject BackgroundPrefab(string code)
    {
        GameObject root = Place("Background", null);
        root.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("BG/bg_terminal" + code);
        // A single walker at (0, -2.5) is the only character that RandomPasserbyController is
        // given.
        RandomCharacterMover walker = Place("Pejalan", root, 0, -2.5f).AddComponent<RandomCharacterMover>();
        walker.RandomCharacter = walker.gameObject.AddComponent<SkeletonAnimation>();
        walker.RandomCharacterAnimations = new[] { "c_pejalan_01_walk" };
        walker.LebaranVoice = walker.gameObject.AddComponent<LebaranCharacterVoiceController>();
        // Clip prepends "SFX/", so city 1's second voice loads from "SFX/Lebaran2_KotaRoma".
        walker.LebaranVoice.Voice = new[] { Clip("Lebaran1" + code), Clip("Lebaran2" + code) };
        root.AddComponent<RandomPasserbyController>().RandomCharacters = new[] { walker };
        // The busker sits at (3.5, -0.5) with a BoxCollider2D; of its two animation names, the
        // idle one comes first and the tap one second.
        OnTapCharacter busker = Skel("Pengamen", root, 3.5f, -0.5f).gameObject.AddComponent<OnTapCharacter>();
        busker.gameObject.AddComponent<BoxCollider2D>();
        busker.SpineAnimation = busker.GetComponent<SkeletonAnimation>();
        busker.SpineAnimationName = new[] { "c_pengamen_01_idle", "c_pengamen_01_tap" };
        busker.SFXType = SoundEffectManager.SFXType.Pengamen;
        return root;
    }

    static GameObject PassengersPrefab(string code)
    {
        GameObject root = Place("Passenger Manager", null);
        PassengerManager manager = root.AddComponent<PassengerManager>();
        // The two passenger templates are created without a parent, outside the manager's
        // hierarchy, and are reached only through Passengers.
        manager.Passengers = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // One passenger is drawn by Spine parts, the other by sprites.
            GameObject p = Place("Penumpang", null);
            Passenger passenger = p.AddComponent<Passenger>();
            if (i == 0)
            {
                PassengerVisualElmt body = Skel("Body", p).gameObject.AddComponent<PassengerVisualElmt>();
                body.SpineAnimation = body.GetComponent<SkeletonAnimation>();
                body.AdditionalSpineAnimation = new SkeletonAnimation[0];
                body.NumVariation = 3;
                passenger.DynamicVisual = p.AddComponent<PassengerVisual>();
                passenger.DynamicVisual.Element = new[] { body };
            }
            else
            {
                passenger.StaticVisual = p.AddComponent<PassengerVisualStatic>();
                passenger.StaticVisual.Visual = p.AddComponent<SpriteRenderer>();
                // Two sprites per city, e.g. "Passenger/penumpang_b_KotaRoma" for city 1.
                passenger.StaticVisual.Sprites = new[] { Resources.Load<Sprite>("Passenger/penumpang_a" + code), Resources.Load<Sprite>("Passenger/penumpang_b" + code) };
            }
            manager.Passengers[i] = p;
        }
        manager.Routes = new Route[2];
        for (int i = 0; i < 2; i++)
        {
            // Route 0 runs from (-4, -3) to (-1.5, -2), and route 1 mirrors it from (4, -3) to
            // (1.5, -2), in coordinates local to each route object.
            float side = i == 0 ? -1 : 1;
            Route route = Place("Route", root).AddComponent<Route>();
            route.Path = new[] { Place("Start", route.gameObject, 4 * side, -3).transform, Place("Curb", route.gameObject, 1.5f * side, -2).transform };
            manager.Routes[i] = route;
        }
        return root;
    }

    /// <summary>
    /// Every clip field of the sound manager gets its clip (arrays two, as Angkot and Bus need);
    /// music and ambience loops last a minute.
    /// </summary>
    static GameObject SoundsPrefab(string code)
    {
        GameObject root = Place("SFX Manager", null);
        SoundEffectManager sfx = root.AddComponent<SoundEffectManager>();
        sfx.AudioSource = Place("Effects", root).AddComponent<AudioSource>();
        sfx.BGMSource = Place("Music", root).AddComponent<AudioSource>();
        sfx.KenekSource = Place("Kenek", root).AddComponent<AudioSource>();
        // GetFields returns the public fields. Each AudioClip field loads the clip named after the
        // field plus the city code, and each AudioClip[] field gets two clips with 1 and 2 before
        // the code, e.g. BGMSound for city 1 becomes "SFX/BGMSound1_KotaRoma" and
        // "SFX/BGMSound2_KotaRoma". Fields of other types are left alone.
        foreach (var field in typeof(SoundEffectManager).GetFields())
        {
            if (field.FieldType == typeof(AudioClip)) field.SetValue(sfx, Clip(field.Name + code));
            if (field.FieldType == typeof(AudioClip[])) field.SetValue(sfx, new[] { Clip(field.Name + 1 + code), Clip(field.Name + 2 + code) });
        }
        // Runs after the loop because it reads the clips that the loop has just assigned,
        // including BGMSound's two entries.
        foreach (AudioClip loop in new[] { sfx.BGMSound[0], sfx.BGMSound[1], sfx.BGMMudik, sfx.AmbienceNormal, sfx.AmbienceMudik }) loop.length = 60;
        return root;
    }

    /// <summary>
    /// Every sound path is "SFX/" plus the name; BackgroundPrefab's voices use it as well.
    /// </summary>
    static AudioClip Clip(string name) { return Resources.Load<AudioClip>("SFX/" + name); }

    static GameObject NewsItemPrefab()
    {
        NewsItem item = Ui.Node("NewsItem", null).AddComponent<NewsItem>();
        GameObject root = item.gameObject;
        item.NewsImage = Img("Image", root);
        item.CheckNowButtonHolder = Ui.Node("CheckNow", root);
        Ui.Button("Button", item.CheckNowButtonHolder, "Cek Sekarang").onClick.AddListener(item.OKButtonClicked);
        item.CloseButtonHolder = Ui.Node("Close", root);
        // Only the close holder starts inactive; the check-now, don't-show-again and more-games
        // holders stay active.
        item.CloseButtonHolder.SetActive(false);
        Ui.Button("Button", item.CloseButtonHolder, "Tutup").onClick.AddListener(item.CloseButtonClicked);
        item.DontShowAgainIndicatorHolder = Ui.Node("DontShowAgain", root);
        item.DontShowAgainIndicator = Ui.Node("Toggle", item.DontShowAgainIndicatorHolder).AddComponent<Toggle>();
        Ui.Label("Text", item.DontShowAgainIndicatorHolder, "Jangan tampilkan lagi");
        item.MoreGamesHolder = Ui.Node("MoreGames", root);
        item.MoreGamesViewer = item.MoreGamesHolder.AddComponent<MoreGamesViewer>();
        item.MoreGamesViewer.Items = new MoreGamesItem[3];
        // Three more-games buttons, each given a MoreGamesItem whose GameIcon is the button's own
        // Image.
        for (int i = 0; i < 3; i++)
        {
            Button game = Ui.Button("Game" + i, item.MoreGamesHolder, "");
            item.MoreGamesViewer.Items[i] = game.gameObject.AddComponent<MoreGamesItem>();
            item.MoreGamesViewer.Items[i].GameIcon = game.GetComponent<Image>();
            // Bound to the item made in this pass, so each button opens its own entry.
            game.onClick.AddListener(item.MoreGamesViewer.Items[i].OpenGame);
        }
        return root;
    }
}
