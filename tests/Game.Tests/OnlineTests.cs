/*
 * Drives the clicker's online features through the engine host: Google Play sign-in, saved-game
 * cloud save and load, score and achievement reporting, and Facebook login with its one-time
 * reward and the Onyx login that follows. Each test calls Start from ClickerTest, then acts
 * through menu methods or clicks on named scene paths. It waits with RunUntil for panels or log
 * lines. SignIn repeats the splash screen's setup, including the autologin and needsignout prefs.
 * Dispose applies any pending cloud load so that static state cannot reach the next test.
 */
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Renvetra.Onyx.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The clicker's online jobs (issue 7, jobs 1-3): cloud save and load, Google Play scores, Facebook and Onyx login.</summary>
    public class OnlineTests : ClickerTest
    {
        static MenuController Menu { get { return UI.MenuController; } }
        /// <summary>
        /// Shown reads only the object's own activeSelf flag, so an object under a hidden parent
        /// still counts as shown.
        /// </summary>
        static bool Shown(string path) { return Host.Find(path).activeSelf; }

        /// <summary>A loaded save waits in a static until a splash applies it: apply it here, so it cannot reach another test's splash.</summary>
        public override void Dispose()
        {
            if (PlayServiceController.IsHasSaveToLoad) PlayServiceController.OverrideDataWithCloud();
            base.Dispose();
        }

        /// <summary>Signs the local player in to Google Play as the splash screen does, with its flags.</summary>
        static void SignIn()
        {
            // Saved games are enabled in the client configuration before Activate, since cloud
            // save and load use them.
            PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build());
            PlayGamesPlatform.Activate();
            GooglePlayGames.OurUtils.PlayGamesHelperObject.CreateObject();
            Social.localUser.Authenticate(null);
            PlayerPrefs.SetInt("autologin", 1);
            PlayerPrefs.SetInt("needsignout", 1);
        }

        static void Notified(string text)
        {
            // The text doubles as the failure message, so a timeout names the notice that never
            // appeared. OK then closes the panel.
            Assert.True(RunUntil(() => Shown("Canvas/NotifPanel") && Text("Canvas/NotifPanel/Text") == text), text);
            Click("Canvas/NotifPanel/OkButton");
        }

        [Fact]
        public void CloudSaveThenLoadBringsTheSaveBackThroughTheSplash()
        {
            SignIn();
            Start();
            Give(500);
            Menu.CloudSave();
            Notified("Juragan berhasil melakukan save game!");
            // The upgrade after the save sets tm_alv to 1. Finding 0 after the load therefore
            // shows that the cloud copy replaced the local data.
            Clicker.UpgradeAngkot();
            Clicker.SaveData();
            Assert.Equal(1, ObscuredPrefs.GetInt("tm_alv", 0));
            Menu.CloudLoad();
            Assert.True(RunUntil(() => Shown("Canvas/LoadSuccessPanel")));
            Assert.True(PlayServiceController.IsHasSaveToLoad);
            Click("Canvas/LoadSuccessPanel/OkButton");
            // OK on the load panel turns autosave on and leads through the splash back to
            // MainMenu. On the way the waiting save is applied and its flag is cleared.
            Assert.Equal(1, PlayerPrefs.GetInt(PlayServiceController.AUTOSAVE_ACTIVATED));
            Assert.True(RunUntil(() => Scene == "MainMenu", 30f));
            Assert.False(PlayServiceController.IsHasSaveToLoad);
            Assert.Equal(0, ObscuredPrefs.GetInt("tm_alv", 0));
            Assert.Equal("500000", ObscuredPrefs.GetString("tm_co", ""));
        }

        [Fact]
        public void NotSignedInSaveAndLoadReportTheFailure()
        {
            Start();
            Menu.CloudSave();
            Notified("Gagal melakukan save game. Pastikan juragan terhubung dengan internet atau sudah login Google ya.");
            Menu.CloudLoad();
            Notified("Gagal melakukan load game. Pastikan juragan terhubung dengan internet atau sudah login Google ya.");
            Assert.False(Shown("Canvas/LoadSuccessPanel") || PlayServiceController.IsHasSaveToLoad);
        }

        [Fact]
        public void ASaveNewerThanTheLocalGameIsOfferedWithItsTime()
        {
            SignIn();
            Start();
            Menu.CloudSave();
            Notified("Juragan berhasil melakukan save game!");
            Start();
            Host.Run(1);
            Assert.False(Shown("Canvas/ConflictCloudLoad/Panel"));
            // Clearing prefs but keeping the tutorial flag leaves the local game behind the cloud
            // copy, so the next start offers that copy.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("tm_tutorial_finished", 1);
            Start();
            Assert.True(RunUntil(() => Shown("Canvas/ConflictCloudLoad/Panel")));
            // The save is one .bin file under gpgs_saves. The second tab-separated field of its
            // first line holds the save time in Unix seconds, which the panel shows in bold as
            // local dd/MM/yyyy HH:mm.
            string save = Directory.GetFiles(Path.Combine(DataPath, "gpgs_saves"), "*.bin", SearchOption.AllDirectories).Single();
            long time = long.Parse(File.ReadAllLines(save)[0].Split('\t')[1]);
            Assert.Contains("<b>" + new DateTime(1970, 1, 1).AddSeconds(time).ToLocalTime().ToString("dd/MM/yyyy HH:mm") + "</b>", Text("Canvas/ConflictCloudLoad/Panel/Text"));
            Click("Canvas/ConflictCloudLoad/Panel/AcceptButton");
            Assert.True(Shown("Canvas/LoadSuccessPanel") && PlayServiceController.IsHasSaveToLoad);
        }

        [Fact]
        public void WithAutosaveOnAPauseSavesToTheCloud()
        {
            SignIn();
            Start();
            Host.Pause(true);
            Host.Pause(false);
            Host.Run(1);
            // Without autosave a pause and resume writes no cloud save line. After ActiveAutoSave,
            // one pause and resume yields exactly one success.
            Assert.Equal(0, Count("Cloud save: "));
            Menu.PlayServiceController.ActiveAutoSave();
            Host.Pause(true);
            Host.Pause(false);
            Assert.True(RunUntil(() => Count("Cloud save: Success") == 1));
        }

        [Fact]
        public void EverySavePostsTheCityScoresAndTiersUnlockAchievements()
        {
            SignIn();
            Start();
            Tap();
            Give(1000000);
            Clicker.UpgradePassive(1);
            Host.Run(1.1f);
            Clicker.SaveData();
            Menu.PlayServiceController.ShowLeaderboard();
            Menu.PlayServiceController.ShowAchievement();
            // all_coin 1000001 is the one tap plus the 1000000 given, and current coin is 100
            // below it after UpgradePassive(1). The leaderboard line is second to last and the
            // achievement line is last.
            Assert.Equal("[Social] leaderboards of Pemain: leaderboard_all_coin = 1000001, leaderboard_current_coin = 999901, leaderboard_coin_per_second = 2, leaderboard_total_tap = 1", Host.Log[Host.Log.Count - 2]);
            Assert.Equal("[Social] achievements of Pemain: achievement_calon_pengusaha unlocked", Host.Log.Last());
        }

        [Fact]
        public void ScoresGoOnlyWhenSignedInToTheCitysBoards()
        {
            PlayerPrefs.SetInt("tm_city", 1);
            Start();
            Clicker.SaveData();
            Assert.Equal(0, Count("[Social] ReportScore"));
            SignIn();
            Clicker.SaveData();
            // City 1 sends all four scores to boards ending in _kotaroma, and nothing is sent
            // before sign-in. Give alone, without a save, already reports the city's achievement
            // at 100.
            Assert.Equal(4, Count("[Social] ReportScore"));
            Assert.Equal(4, Count("_kotaroma: recorded"));
            Give(1000000);
            Assert.Equal(1, Count("ReportProgress achievement_calon_pengusaha_kotaroma 100: recorded"));
        }

        [Fact]
        public void FacebookLoginPaysOnceThenLogsInToOnyxByFacebook()
        {
            Start();
            bool onyx = false;
            OnyxController.Instance.OnLoginOnyxSuccessed += () => onyx = true;
            Click("Canvas/BottomBar/MenuButton");
            Click("Canvas/MenuPanel/LoginButton");
            Assert.True(RunUntil(() => onyx && Shown("Canvas/MenuPanel/CloudSaveButton")));
            Assert.Equal(3888000, Coins);
            Assert.Equal(AccessToken.CurrentAccessToken.UserId, OnyxManager.Instance.User.Profile.FbId);
            Assert.False(Shown("Canvas/MenuPanel/LoginButton"));
            Assert.True(Shown("Canvas/MenuPanel/LeaderboardButton") && Shown("Canvas/MenuPanel/AchievementButton") && Shown("Canvas/MenuPanel/CloudLoadButton"));
            // A second Facebook login leaves Coins at 3888000, so the login reward is paid only
            // once.
            FB.LogOut();
            FbManager.Instance.Login();
            Host.Run(1);
            Assert.Equal(3888000, Coins);
        }

        [Fact]
        public void WithTheServerStoppedTheOnyxLoginFailsAndTheSocialButtonsStayHidden()
        {
            Start();
            Servers.StandInServer.Stop();
            bool failed = false;
            // The handler stores !IsSuccess, so only a failing result ends the wait. The Facebook
            // login itself still succeeds with the server stopped.
            OnyxController.Instance.OnLoginOnyxFailed += r => failed = !r.IsSuccess;
            FbManager.Instance.Login();
            Assert.True(RunUntil(() => failed));
            Assert.True(FbManager.Instance.IsFbLoggedIn && Shown("Canvas/MenuPanel/LoginButton"));
            Assert.False(OnyxManager.Instance.User.IsAuthenticated || Shown("Canvas/MenuPanel/CloudSaveButton"));
        }
    }
}
