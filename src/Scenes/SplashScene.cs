/*
 * Builds the splash scene in code. SplashScrManager gets the update and no-connection popups,
 * whose buttons call its methods. A VersionManager and Google analytics are added on its own
 * object. A separate push-notification controller gets a player-id button and a VIP button.
 */
using SellaVan;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    /// <summary>
    /// The splash screen: the update and no-connection popups, the version
    /// check, analytics and push notifications (with buttons for the player id and the VIP tag).
    /// </summary>
    static void BuildSplash()
    {
        GameObject canvas = Ui.Node("Canvas", null, typeof(Canvas));
        SplashScrManager splash = new GameObject("SplashScrManager").AddComponent<SplashScrManager>();
        splash.PopupNeedUpdate = Ui.Node("PopupNeedUpdate", canvas, typeof(Image));
        Ui.Label("Text", splash.PopupNeedUpdate, "Versi baru sudah tersedia. Perbarui untuk lanjut bermain.");
        Ui.Button("Update", splash.PopupNeedUpdate, "Perbarui").onClick.AddListener(splash.DoUpdateVersion);
        splash.PopupNoConnection = Ui.Node("PopupNoConnection", canvas, typeof(Image));
        Ui.Label("Text", splash.PopupNoConnection, "Tidak ada koneksi internet.");
        // Retry runs CheckVersion again, so the check can repeat after a failed connection.
        Ui.Button("Retry", splash.PopupNoConnection, "Coba Lagi").onClick.AddListener(splash.CheckVersion);
        // VersionManager shares the splash manager's object and is reached through VerChecker.
        splash.VerChecker = splash.gameObject.AddComponent<VersionManager>();
        splash.GoogleAnalytics = splash.gameObject.AddComponent<GoogleAnalyticsV4>();

        PushNotifController push = new GameObject("PushNotifController").AddComponent<PushNotifController>();
        push.OneSignalId = "YOUR_ONESIGNAL_APP_ID";
        Ui.Button("PushId", canvas, "ID Pemain").onClick.AddListener(push.GetInstanceID);
        // A lambda is used because SendTagVIP takes an argument and a UnityAction passes none.
        Ui.Button("PushVip", canvas, "VIP").onClick.AddListener(() => push.SendTagVIP(true));
    }
}
