/*
 * Holds the service addresses in one shared, lazily created instance: a base address for each
 * service and relative endpoint paths grouped by service. All values are public instance fields,
 * so anything that reads them through Instance sees any change made to that object.
 */
namespace Renvetra.Onyx.Unity.Utils
{
    public class ServerApiUrl
    {

        private static ServerApiUrl _instance;

        /// <summary>
        /// Base addresses, one per service; each path below starts with a slash and holds no host.
        /// </summary>
        public string ServerUrl = "https://services.example/central";
        public string ServerLeaderboardUrl = "https://services.example/leaderboard";
        public string ServerAchievementUrl = "https://services.example/achievement";
        public string ServerVoucherUrl = "https://services.example/voucher";
        public string ServerMarketUrl = "https://services.example/market";

        // leaderboard
        public string LeaderboardSubmitScore = "/v1/api/leaderboard/SubmitScore";
        public string LeaderboardGetUserHighestScore = "/v1/api/leaderboard/GetUserHighestScore";
        public string LeaderboardGetLeaderboard = "/v1/api/leaderboard/GetPage";
        public string LeaderboardGetLeaderboardData = "/v1/api/leaderboard/GetData";

        // login
        public string LoginRegister = "/v1/api/login/Register";
        public string LoginLogin = "/v1/api/login/Login";
        public string LoginGoogleLogin = "/v1/api/login/GoogleLogin";
        public string LoginCheckSession = "/v1/api/login/CheckSession";
        public string LoginGetToken = "/v1/api/login/GetToken";

        // Achievement
        public string AchievementSubmitProgress = "/v1/api/achievement/SubmitProgress";
        public string AchievementGetAchievement = "/v1/api/achievement/GetAchievement";

        // Voucher
        public string VoucherClaim = "/v1/api/voucher/Claim";
        public string VoucherGetVoucherClaimedHistory = "/v1/api/voucher/GetVoucherClaimHistory";

        /// <summary>
        /// Created with the defaults above on first access; every later access returns that same
        /// object.
        /// </summary>
        public static ServerApiUrl Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ServerApiUrl();
                }
                return _instance;
            }
        }
    }
}
