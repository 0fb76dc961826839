/*
 * Exercises the Onyx SDK through its OnyxExample sample on the Samples scene against the test's
 * server: register and login by email, Google or Facebook, token storage and refresh,
 * leaderboards, achievements, profile, market, quests, vouchers and token serialization. Begin
 * loads the scene and runs one frame so the sample's Start initialises the SDK. SignUp registers
 * through it and returns OnyxManager.Instance. Results are awaited either through the sample's log
 * lines or through a callback handed to an SDK call, each with a 200-second limit.
 */
using System;
using System.Linq;
using System.Reflection;
using Renvetra.Onyx.Central.Core.Requests.Central.Quest;
using Renvetra.Onyx.Core.Messages;
using Renvetra.Onyx.Core.Messages.Responses;
using Renvetra.Onyx.Quest.Core.Messages;
using Renvetra.Onyx.Quest.Core.Responses;
using Renvetra.Onyx.Unity;
using Renvetra.Onyx.Unity.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Onyx SDK through its sample (OnyxExample), its panels and the stand-in backend.</summary>
    public class OnyxTests : EngineTest
    {
        /// <summary>
        /// Set by Begin and reused by SignUp, so a test that calls Begin first keeps the same
        /// sample.
        /// </summary>
        OnyxExample _sample;

        OnyxManager Onyx { get { return OnyxManager.Instance; } }

        /// <summary>Starts the program's sample object, as its scene does: Start runs Init.</summary>
        OnyxExample Begin()
        {
            Host.LoadScene("Samples");
            _sample = GameObject.Find("OnyxExample").GetComponent<OnyxExample>();
            Host.Frame();
            return _sample;
        }

        /// <summary>
        /// Waits for any log line containing logStart and returns the latest such line. A prefix
        /// that an earlier line already matches therefore returns at once.
        /// </summary>
        string Await(string logStart)
        {
            Assert.True(RunUntil(() => Host.Log.Any(l => l.Contains(logStart)), 200f), logStart);
            return Host.Log.Last(l => l.Contains(logStart));
        }

        /// <summary>
        /// Hands call a callback that stores its result, then waits until that result is non-null.
        /// A reply of null would run into the time limit.
        /// </summary>
        T Await<T>(Action<Action<T>> call) where T : class
        {
            T result = null;
            call(r => result = r);
            Assert.True(RunUntil(() => result != null, 200f));
            return result;
        }

        OnyxManager SignUp()
        {
            (_sample ?? Begin()).Register();
            // Registration must end authenticated with error code 0.
            Assert.EndsWith("register result True [0] - IsAuthenticated:True", Await("register result"));
            return Onyx;
        }

        [Fact]
        public void RegisterAndEmailLoginEndWithATokenAndLogoutClearsIt()
        {
            var onyx = SignUp();
            Assert.Equal(onyx.User.Profile.UserId, onyx._token.Data.UserId.ToString());
            Assert.Equal("pemain@example.com", onyx.User.Profile.Email);
            // The token string is kept under onyx-token in PlayerPrefs. Logout removes it together
            // with onyx-session.
            Assert.Equal(onyx._tokenStr, PlayerPrefs.GetString("onyx-token"));

            _sample.Logout();
            Assert.False(onyx.User.IsAuthenticated);
            Assert.Null(onyx._token);
            Assert.False(PlayerPrefs.HasKey("onyx-token") || PlayerPrefs.HasKey("onyx-session"));

            _sample.LoginEmail();
            Assert.EndsWith("login email result True [0] - IsAuthenticated:True", Await("login email result"));
            Assert.NotNull(onyx._token.Signature);
        }

        [Fact]
        public void NextStartRestoresTheLoginFromPlayerPrefs()
        {
            var userId = SignUp().User.Profile.UserId;
            // After Host.Reset the scenes are registered again and the sample begins anew, so the
            // login can come back only from what PlayerPrefs kept.
            Host.Reset();
            GameScenes.Register();
            var onyx = Begin().Onyx;
            Assert.True(onyx.User.IsAuthenticated);
            Assert.Equal(userId, onyx.User.Profile.UserId);
            Assert.Equal("pemain@example.com", onyx.User.Profile.Email);
            Assert.Equal(PlayerPrefs.GetString("onyx-token"), onyx._tokenStr);
        }

        [Fact]
        public void ATokenWithUnderFifteenMinutesLeftIsRefreshed()
        {
            var onyx = SignUp();
            var old = onyx._token;
            Host.SpeedHack = 100f;
            // A fresh token is not replaced within a 4-second wait at speed 100. Moving its expiry
            // to 10 minutes ahead puts it under the 15-minute mark. A new token with more than 30
            // minutes left then replaces it.
            Assert.False(RunUntil(() => onyx._token != old, 4f));
            old.Data.ExpiredDt = DateTime.Now.AddMinutes(10);
            Assert.True(RunUntil(() => onyx._token != old, 100f));
            Assert.True(onyx._token.Data.ExpiredDt > DateTime.Now.AddMinutes(30));
        }

        [Fact]
        public void WrongPasswordAndNoServerAnswerErrorCodes()
        {
            SignUp();
            _sample.Logout();
            _sample.Password = "salah";
            _sample.LoginEmail();
            Assert.EndsWith("login email result False [102] - IsAuthenticated:False", Await("login email result"));
            _sample.Password = "rahasia";
            _sample.LoginEmail();
            // The login reply is in before the server stops, so only the token request that follows fails.
            typeof(WWW).Assembly.GetType("UnityEngine.WebCall").GetMethod("AwaitPending", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Servers.StandInServer.Stop();
            // Each wait names the full [9000] result because the earlier [102] login line and the
            // true register line would already match a shorter prefix.
            Assert.EndsWith("login email result False [9000] - IsAuthenticated:False", Await("login email result False [9000]"));
            _sample.Register();
            Assert.Contains("result False [9000]", Await("register result False"));
        }

        [Fact]
        public void GoogleAndFacebookLoginsEndWithAToken()
        {
            var onyx = Begin().Onyx;
            _sample.LoginGoogle();
            Assert.EndsWith("login google result True [0] - IsAuthenticated:True", Await("login google result"));
            Assert.Equal("google-id-token", onyx.User.Profile.GoogleId);
            var googleUser = onyx.User.Profile.UserId;
            _sample.Logout();
            _sample.LoginFacebook();
            Assert.EndsWith("login facebook result True [0] - IsAuthenticated:True", Await("login facebook result"));
            Assert.Equal("100001", onyx.User.Profile.FbId);
            // The Google and Facebook logins end as two different users, each with its own token.
            Assert.NotEqual(googleUser, onyx.User.Profile.UserId);
            Assert.Equal(onyx.User.Profile.UserId, onyx._token.Data.UserId.ToString());
        }

        [Fact]
        public void LeaderboardLoadsAndRanksSubmittedScores()
        {
            SignUp();
            _sample.GetLeaderboard();
            _sample.LoadData();
            Await("Leaderboard loaded - 0");
            Assert.Equal("Papan Skor 1", _sample.leaderboard.Name);
            _sample.SubmitScore();
            Await("Leaderboard send score - 0");
            Assert.Equal(1, _sample.leaderboard.YourRank);
            // Submitting 400 after the first score leaves YourScore at 1000, so the higher score
            // is kept.
            _sample.scoreToBeSubmit = 400;
            _sample.SubmitScore();
            // The wait counts "send score - 0" lines, because Await would match the earlier one at
            // once.
            Assert.True(RunUntil(() => Host.Log.Count(l => l.Contains("send score - 0")) == 2, 200f));
            Assert.Equal(1000, _sample.leaderboard.YourScore);

            _sample.Logout();
            _sample.LoginGoogle();
            Await("login google result True");
            // A second player, signed in by Google, submits 2500. The page lists it above the
            // first player's 1000, and this player now ranks 1.
            _sample.scoreToBeSubmit = 2500;
            _sample.SubmitScore();
            Assert.True(RunUntil(() => Host.Log.Count(l => l.Contains("send score - 0")) == 3, 200f));
            _sample.LoadPage();
            Await("Load page done with 0");
            var rows = _sample.leaderboard.Pages[0].Rows;
            Assert.Equal(new long[] { 2500, 1000 }, rows.Select(r => r.Score));
            Assert.Equal(Onyx.User.Profile.UserId, rows[0].Profile.UserId);
            Assert.Equal(1, _sample.leaderboard.YourRank);
        }

        [Fact]
        public void AchievementsLoadAndTakeProgress()
        {
            var onyx = SignUp();
            _sample.ShowAchievementUI();
            Assert.NotNull(GameObject.Find("Achievement Panel UI(Clone)"));
            _sample.CreateAchievements();
            Assert.True(Await<ServerResponseMessage>(cb => _sample.achievements.LoadData(cb)).IsSuccess);
            Assert.Equal("Sopir Pemula", _sample.achievements.Achievements[0].Name);
            _sample.SubmitProgressAchievement();
            Await("SubmitProgressAchievement - 0 (True)");
            Assert.Equal(201, Await<ServerResponseMessage>(cb => onyx.Achievement.SendProgress("9", 1, cb)).ErrorCode);
        }

        [Fact]
        public void ProfileLoadsForTheSignedInPlayerOnly()
        {
            Begin().GetProfile();
            Assert.Contains("get profile result False [103]", Await("get profile result"));
            SignUp();
            _sample.GetProfile();
            Await("get profile result True [0]");
            Assert.Equal("pemain", Onyx.User.Profile.FirstName);
        }

        [Fact]
        public void MarketShowsCurrencySellsPacksAndRefusesOverspend()
        {
            var market = SignUp().Market;
            market.ShowMarketUI();
            var shop = GameObject.Find("Market UI(Clone)").GetComponent<ShopDemo>();
            // The shop is ready once the currency reads 1000 and both packs are listed.
            Assert.True(RunUntil(() => shop.MyCurrency.text == "1000" && shop.PackRegShopCollection.childCount == 2, 200f));
            var row = shop.PackRegShopCollection.GetChild(0);
            Assert.Equal("1 booster dan 5 permata", row.Find("Title").GetComponent<Text>().text);
            Assert.True(Host.Click(row.Find("Button").gameObject));
            Await("Buy pack success");

            // Buying the pack takes the currency from 1000 to 700. Spending 200 then leaves 500,
            // so asking for 501 fails with 202.
            Assert.Equal(700, Await<Renvetra.Onyx.Market.Core.Responses.UserCurrencyValueResponse>(cb => market.GetCurrencyValue("1", cb)).NewCurrencyValue);
            Assert.True(Await<ServerResponseMessage>(cb => market.SpendCurrencyValue("1", 200, cb)).IsSuccess);
            Assert.Equal(202, Await<ServerResponseMessage>(cb => market.SpendCurrencyValue("1", 501, cb)).ErrorCode);
            Assert.True(Await<ServerResponseMessage>(market.RegisterNewUserCurrency).IsSuccess);
            var inventory = market.CreateInventory();
            Await<ServerResponseMessage>(inventory.LoadData);
            // Loading the inventory twice still yields a single entry.
            Await<ServerResponseMessage>(inventory.LoadData);
            Assert.Equal("booster-2x", inventory.UserInventories.Single().ItemId);
            Host.Click(GameObject.Find("Market UI(Clone)/Close"));
            Host.Frame();
            Assert.Null(GameObject.Find("Market UI(Clone)"));
        }

        [Fact]
        public void QuestUiListsActiveQuestsAndProgressCompletesOne()
        {
            var onyx = SignUp();
            onyx.Quest.ShowQuestUI();
            var list = GameObject.Find("Quest UI(Clone)").GetComponent<QuestUi>().ParentEvents;
            Assert.True(RunUntil(() => list.childCount == 2, 200f));
            var item = list.GetChild(0).GetComponent<QuestItem>();
            Assert.Equal("Antar 5 penumpang", item.Desc.text);
            Assert.Equal("antar_penumpang x5\n", item.Events.text);

            var request = new UpdateQuestProgressRequest();
            var progress = Await<QuestProgressResponse>(cb =>
            {
                // The handler is attached before SendRequest, and the request carries the
                // manager's API key, session and token.
                request.OnComplete += r => cb(r);
                request.SendRequest(5, long.Parse(onyx.User.Profile.UserId), onyx._apiKey, onyx.SessionId, onyx._tokenStr,
                    new[] { new EventBatchData { EventId = "antar_penumpang", Count = 5 } });
            });
            Assert.True(progress.IsSuccess);
            // After the five events the reloaded quest list holds only q-2.
            var quests = onyx.Quest.GetQuest();
            Await<ServerResponseMessage>(quests.LoadData);
            Assert.Equal("q-2", quests.Quests.Single().QuestId);
        }

        [Fact]
        public void VoucherClaimsOnceAndShowsInHistory()
        {
            SignUp();
            var vouchers = new VoucherManager();
            var claim = vouchers.CreateClaim();
            Assert.True(Await<ServerResponseMessage>(cb => claim.Claim("ANGKOT100", cb)).IsSuccess);
            // Claiming the same code again gives 302, and an unknown code gives 301.
            Assert.Equal(302, Await<ServerResponseMessage>(cb => claim.Claim("ANGKOT100", cb)).ErrorCode);
            Assert.Equal(301, Await<ServerResponseMessage>(cb => claim.Claim("BUKAN-KODE", cb)).ErrorCode);
            var history = vouchers.CreateHistory();
            Await<ServerResponseMessage>(history.LoadData);
            Assert.Equal("ANGKOT100", history.Vouchers.Single().VoucherCode);
        }

        [Fact]
        public void TokenSerializeThenDeserializeGivesTheSameData()
        {
            var token = new TokenMessage { Signature = "abc", Data = new TokenData { EncryptedDeviceId = "dev", ExpiredDt = new DateTime(2030, 1, 2, 3, 4, 5, 600), GameId = 5, UserId = 1001 } };
            var copy = new TokenMessage();
            copy.Deserialize(token.Serialize());
            Assert.Equal(JSONObject.Type.OBJECT, new JSONObject(token.Serialize()).type);
            Assert.Equal("abc", copy.Signature);
            // Boxed values are compared, so GameId and UserId must come back as long and ExpiredDt
            // must keep its 600 milliseconds.
            Assert.Equal(new object[] { "dev", token.Data.ExpiredDt, 5L, 1001L },
                new object[] { copy.Data.EncryptedDeviceId, copy.Data.ExpiredDt, copy.Data.GameId, copy.Data.UserId });
        }
    }
}
