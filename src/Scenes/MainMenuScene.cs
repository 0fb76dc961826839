/*
 * Builds the main menu scene in code and hands each piece to MainMenuManager as a field. The
 * Google Play buttons live under one menu node. Icon slots for more games go under
 * MoreGamesManager, and a dialog template goes to GeneralPopup. The Exit button reaches that popup
 * only through GeneralPopup.Instance, at the moment it is clicked.
 */
using SellaVan;
using SellaVan.MoreGames;
using SellaVan.UI;
using SellaVan.Util;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    /// <summary>
    /// The main menu: play, Google Play sign-in and its menu (leaderboard, achievements, logout,
    /// close), the more-games icons, and an exit button that asks through the general popup.
    /// </summary>
    static void BuildMainMenu()
    {
        GameObject canvas = Ui.Node("Canvas", null, typeof(Canvas));
        MainMenuManager menu = new GameObject("MainMenuManager").AddComponent<MainMenuManager>();
        menu.PlayButton = Ui.Button("Play", canvas, "Main");
        menu.GooglePlayButton = Ui.Button("GooglePlay", canvas, "Google Play");
        // Leaderboard, achievement, logout and close are parented to this node, so showing or
        // hiding it moves all four together.
        menu.GooglePlayMenu = Ui.Node("GooglePlayMenu", canvas, typeof(Image));
        menu.LeaderboardButton = Ui.Button("Leaderboard", menu.GooglePlayMenu, "Papan Skor");
        menu.AchievementButton = Ui.Button("Achievement", menu.GooglePlayMenu, "Pencapaian");
        menu.LogoutButton = Ui.Button("Logout", menu.GooglePlayMenu, "Keluar Akun");
        // The close button is given the Google Play menu it sits in as its ObjectToClose.
        Ui.Button("Close", menu.GooglePlayMenu, "Tutup").gameObject.AddComponent<CloseButton>().ObjectToClose = menu.GooglePlayMenu;

        MoreGamesManager moreGames = Ui.Node("MoreGames", canvas).AddComponent<MoreGamesManager>();
        moreGames.MoreGamesHandler = moreGames.gameObject.AddComponent<MoreGames>();
        // Three icon slots, each a RawImage plus a Button, are placed under the more-games node.
        moreGames.Icons = Ui.Icons(moreGames.gameObject, 3);

        GeneralPopup popup = new GameObject("GeneralPopup").AddComponent<GeneralPopup>();
        using (Host.AssetScope())
        {
            // With a null parent the template stays outside the canvas and is referenced only
            // through PopupPrefab.
            UIGeneralPopup prefab = Ui.Node("Popup", null, typeof(Image)).AddComponent<UIGeneralPopup>();
            prefab.Title = Ui.Label("Title", prefab.gameObject, "");
            prefab.Content = Ui.Label("Content", prefab.gameObject, "");
            prefab.PositiveButton = Ui.Button("OK", prefab.gameObject, "OK");
            // Ui.Button puts its caption in a child Text, so this finds the OK caption that Show
            // relabels.
            prefab.PositiveLabel = prefab.PositiveButton.GetComponentInChildren<Text>();
            prefab.NegativeButton = Ui.Button("Cancel", prefab.gameObject, "Batal");
            popup.PopupPrefab = prefab.gameObject;
        }
        Ui.Button("Exit", canvas, "Keluar").onClick.AddListener(() =>
            GeneralPopup.Instance.ShowPopup("Keluar", "Yakin ingin keluar dari permainan?", Application.Quit, null));
    }
}
