/*
 * Turns game events such as login, sign-up, currency flow, achievements, quests, leaderboards and
 * scene loads into analytics calls. Each event goes to both LogEventGA and LogEventFirebase,
 * except scene changes, which go to LogEventGA only. Init hooks SceneManager.sceneLoaded once,
 * guarded by _initialized, so repeated calls do not add more handlers. The Send methods build
 * colon-separated names for LogEventGA by string concatenation, and they pass fixed event names
 * with parallel parameter-name and value arrays to LogEventFirebase.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Renvetra.Onyx.Unity
{
    public class AnalyticsManager
    {
        /// <summary>
        /// These strings are meant as the method argument of SendLogin and SendRegister, which pass
        /// it through unchanged as the Firebase method or sign_up_method parameter.
        /// </summary>
        public const String METHOD_EMAIL = "email";
        public const String METHOD_GOOGLE = "google";
        public const String METHOD_FACEBOOK = "facebook";

        /// <summary>
        /// It is set only at the end of Init and nothing resets it, so the sceneLoaded handler is
        /// attached at most once per instance.
        /// </summary>
        private bool _initialized;

        public void Init()
        {
            if (_initialized) return;

            // The handler captures this instance and stays subscribed because nothing removes it,
            // so every later scene load, additive ones included, sends a scene event.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                SendSceneChange(scene.name);
            };

            _initialized = true;
        }

        internal void GameStarted()
        {
            LogEventGA("Onyx:Game:Start");
            LogEventFirebase("app_open");
        }

        internal void SendLogin(String method)
        {
            LogEventGA("Onyx:Auth:Login");
            LogEventFirebase("login", "method", method);
        }

        internal void SendRegister(string method)
        {
            LogEventGA("Onyx:Auth:Register");
            LogEventFirebase("sign_up", "sign_up_method", method);
        }

        internal void SendCurrencyEarn(string name, long value)
        {
            // The name and value go out as separate GA events; for name "gold" and value 50 this
            // yields Onyx:Monetize:Currency:gold:Earn and Onyx:Monetize:Currency:50:Earn:Value.
            LogEventGA("Onyx:Monetize:Currency:" + name + ":Earn");
            LogEventGA("Onyx:Monetize:Currency:" + value + ":Earn:Value");
            LogEventFirebase("earn_virtual_currency", new String[] { "virtual_currency_name", "virtual_currency_value" }, new object[] { name, value });
        }

        internal void SendCurrencySpend(string name, long value, string item)
        {
            LogEventGA("Onyx:Monetize:Currency:" + name + ":Spend");
            LogEventGA("Onyx:Monetize:Currency:" + value + ":Spend:Value");
            LogEventGA("Onyx:Monetize:Currency:" + name + ":Spend:Item:" + item);
            // The two arrays are matched by index, so item_name pairs with item and
            // virtual_currency_value with value; reordering one array without the other mislabels
            // the values.
            LogEventFirebase("spend_virtual_currency", new String[] { "virtual_currency_name", "item_name", "virtual_currency_value" }, new object[] { name, item, value });
        }

        internal void SendAchievementView()
        {
            LogEventGA("Onyx:Achievement:View");
            LogEventFirebase("view_achievement");
        }

        internal void SendAchievementViewDetail(String achievementId, String achievementName)
        {
            // Only the name goes into the GA event, so two achievements with the same name are not
            // told apart there, while the Firebase event also carries the id.
            LogEventGA("Onyx:Achievement:View Detail:" + achievementName);
            LogEventFirebase("view_detail_achievement", new String[] { "achievement_id", "achievement_name" }, new object[] { achievementId, achievementName });
        }

        internal void SendAchievementUnlock(String achievementId, String achievementName)
        {
            LogEventGA("Onyx:Achievement:Unlocked:" + achievementName);
            LogEventFirebase("unlock_achievement", new String[] { "achievement_id", "achievement_name" }, new object[] { achievementId, achievementName });
        }

        internal void SendQuestView()
        {
            LogEventGA("Onyx:Quest:View");
            LogEventFirebase("view_quest");
        }

        internal void SendQuestViewDetail(String questId, String questName)
        {
            LogEventGA("Onyx:Quest:View Detail:" + questName);
            LogEventFirebase("view_detail_quest", new String[] { "quest_id", "quest_name" }, new object[] { questId, questName });
        }

        internal void SendQuestUnlock(String questId, String questName)
        {
            LogEventGA("Onyx:Quest:Unlocked:" + questName);
            LogEventFirebase("unlock_quest", new String[] { "quest_id", "quest_name" }, new object[] { questId, questName });
        }

        internal void SendLeaderboardView(string leaderboardId, string leaderboardName)
        {
            LogEventGA("Onyx:Leaderboard:View:" + leaderboardName);
            LogEventFirebase("view_leaderboard", new String[] { "leaderboard_id", "leaderboard_name" }, new object[] { leaderboardId, leaderboardName });
        }

        internal void SendSceneChange(String sceneName)
        {
            LogEventGA("Onyx:Scene:" + sceneName);
        }

        private void LogEventGA(string eventName)
        {
        }

        private void LogEventGA(string eventName, float eventValue)
        {
        }

        private void LogEventFirebase(string eventName)
        {
        }

        private void LogEventFirebase(string eventName, string eventParam, double paramValue)
        {
        }

        private void LogEventFirebase(string eventName, string eventParam, Int32 paramValue)
        {
        }

        private void LogEventFirebase(string eventName, string eventParam, long paramValue)
        {
        }

        private void LogEventFirebase(string eventName, string eventParam, string paramValue)
        {
        }

        private void LogEventFirebase(string eventName, string[] eventParams, object[] paramValues)
        {
        }
    }
}
