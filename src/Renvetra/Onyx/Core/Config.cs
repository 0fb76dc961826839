namespace Renvetra.Onyx.Core
{
    /// <summary>
    /// SDK-wide settings. SecretKey is the key some market and leaderboard calls send as ApiKey
    /// instead of the game key given to OnyxManager.Init.
    /// </summary>
    public static class Config
    {
        public static string SecretKey = "YOUR_ONYX_SECRET_KEY";
    }
}
