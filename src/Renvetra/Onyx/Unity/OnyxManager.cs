using Renvetra.Onyx.Core.Messages;
using UnityEngine;

namespace Renvetra.Onyx.Unity
{
    /// <summary>
    /// Entry point of the SDK: the game's id and key, the signed-in session and token, and one
    /// manager per service. It lives on its own object, kept across scene loads, which also runs the
    /// SDK's web requests.
    /// </summary>
    public class OnyxManager : MonoBehaviour
    {
        private static OnyxManager _instance;

        public string GameId = "0";
        public string SessionId = string.Empty;
        public string _apiKey = string.Empty;
        public TokenMessage _token;
        public string _tokenStr = string.Empty;
        public OnyxCron _cron;

        public UserManager User = new UserManager();
        public LeaderboardManager Leaderboard = new LeaderboardManager();
        public AchievementManager Achievement = new AchievementManager();
        public MarketManager Market = new MarketManager();
        public QuestManager Quest = new QuestManager();

        public static OnyxManager Instance
        {
            get
            {
                // Made on first use; a fresh one after the old object is gone.
                if (_instance == null)
                {
                    GameObject go = new GameObject("Onyx");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<OnyxManager>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Keeps the game id and key, starts the timer service and restores a saved login.
        /// </summary>
        public void Init(string gameId, string gameKey)
        {
            GameId = gameId;
            _apiKey = gameKey;

            if (_cron == null)
            {
                _cron = new GameObject("OnyxCron").AddComponent<OnyxCron>();
            }

            User.Init();
        }
    }
}
