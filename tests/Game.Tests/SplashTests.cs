/*
 * Runs the splash scene from start to finish through the EngineTest Host. Each test loads build
 * index 0, steps frames with RunUntil, and then checks the scene, the PlayerPrefs keys, which
 * popups are active and the lines in Host.Log. Start is the shared entry point. It returns only
 * after the scene changes or one of the two blocking popups appears, so tests that expect a popup
 * can then act on it. Settings such as PlayerPrefs, the required version or the server state are
 * changed before Start, so the splash sees them while it runs.
 */
using System.Linq;
using System.Reflection;
using Renvetra.Onyx.Unity;
using SellaVan;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The SplashScreen scene (build index 0): sign-in, the token for Onyx, the version check, push (issue 4).</summary>
    public class SplashTests : EngineTest
    {
        /// <summary>Starts the program at scene 0 and runs until the splash leaves or stops on a popup.</summary>
        static void Start()
        {
            Host.LoadScene(0);
            Host.Frame();
            // The predicate also stops on either popup, so failure paths end without waiting the
            // full 30 seconds for a scene change that never comes.
            Assert.True(RunUntil(() => Scene != "SplashScreen" || Active("Canvas/PopupNeedUpdate") || Active("Canvas/PopupNoConnection"), 30f));
        }

        [Fact]
        public void FirstRunSignsInSendsTheTokenToOnyxOnceAndOpensTheMainMenu()
        {
            Start();
            Assert.Equal("MainMenu", Scene);
            // Polled instead of read once, since the key may only be set after the scene has
            // already switched.
            Assert.True(RunUntil(() => PlayerPrefs.GetInt("tokenkey") == 1));
            Assert.True(Social.localUser.authenticated && OnyxManager.Instance.User.IsAuthenticated);
            Assert.Equal("5", OnyxManager.Instance.GameId);
            // The default of -1 tells a missing key apart from a stored 0, so skiplogin must
            // actually be saved as 0.
            Assert.Equal(new[] { 1, 1, 0, 1 }, new[] { "firstrun", "autologin", "skiplogin", "needsignout" }.Select(k => PlayerPrefs.GetInt(k, -1)));
            Assert.Equal(1, Count("[GameAnalytics] design SplashScreenFirstRun"));
            Assert.Equal(1, Count("[GoogleAnalytics] event category=First Run action=SplashScreenLoginAccepted"));

            // Clearing the log makes the counts below cover only the second run, while the
            // PlayerPrefs saved by the first run stay in place.
            Host.Log.Clear();
            Start();
            Assert.Equal("MainMenu", Scene);
            Assert.True(Social.localUser.authenticated);
            // The sum is zero only if all four counts are zero: no first-run events, no sign-in
            // prompt, no sign-out and no second token fetch.
            Assert.Equal(0, Count("FirstRun") + Count("LoginAccepted") + Count("[Social] signed out") + Count("User Token retrieved"));
        }

        [Fact]
        public void ASkippedLoginGoesStraightToTheVersionCheck()
        {
            PlayerPrefs.SetInt("skiplogin", 1);
            Start();
            Assert.Equal("MainMenu", Scene);
            Assert.False(Social.localUser.authenticated);
            Assert.Equal(0, Count("[Social] signed in"));
        }

        [Fact]
        public void AnOlderAppShowsTheUpdatePopupWhoseButtonOpensTheStorePage()
        {
            // A required version above the app's own makes the check fail, so the splash stays
            // open behind the popup.
            Servers.GameRoutes.RequiredVersion = "1.1";
            Start();
            Assert.Equal("SplashScreen", Scene);
            Assert.True(Host.Click(Host.Find("Canvas/PopupNeedUpdate/Update")));
            Assert.False(Active("Canvas/PopupNeedUpdate"));
            // Single also asserts that exactly one URL was opened.
            Assert.Equal("market://details?id=" + Application.identifier, Host.OpenedUrls.Single());
        }

        [Fact]
        public void WithTheServerDownTheNoConnectionPopupRetriesIntoTheMainMenu()
        {
            Servers.StandInServer.Stop();
            Start();
            Assert.Equal("SplashScreen", Scene);
            // The server comes back only after the popup has appeared, so reaching the main menu
            // depends on the Retry click.
            Servers.StandInServer.Start();
            Assert.True(Host.Click(Host.Find("Canvas/PopupNoConnection/Retry")));
            Assert.False(Active("Canvas/PopupNoConnection"));
            Assert.True(RunUntil(() => Scene == "MainMenu"));
        }

        [Fact]
        public void AnUnreadableVersionAnswerDoesNotBlockPlay()
        {
            Host.LoadScene(0);
            Object.FindObjectOfType<VersionManager>().VersionUrl = "http://studio.example/news.php";
            Assert.True(RunUntil(() => Scene == "MainMenu"));
            Assert.Equal(1, Count("Version server answered"));
        }

        [Fact]
        public void PushNotificationsInitialiseKeepThePlayerIdAndSendTheVipTag()
        {
            Host.LoadScene(0);
            Host.Frame();
            string id = PlayerPrefs.GetString("onesignal_player_id");
            Assert.Equal(1, Count("[OneSignal] init app YOUR_ONESIGNAL_APP_ID project (none) with an opened handler, player id " + id));
            Assert.True(Host.Click(Host.Find("Canvas/PushId")) && Host.Click(Host.Find("Canvas/PushVip")));
            var push = Object.FindObjectOfType<PushNotifController>();
            // Reads the private _usrID field by reflection and compares it with the saved player
            // id.
            Assert.Equal(id, typeof(PushNotifController).GetField("_usrID", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(push));
            Assert.Contains("[OneSignal] tag is_test = True", Host.Log);
        }
    }
}
