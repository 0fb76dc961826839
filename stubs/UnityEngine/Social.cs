// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): one local
// player on this device who signs in at once; scores (best kept) and achievement progress are
// kept in memory and in prefs/social_local.txt under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform _active;
        /// <summary>
        /// With nothing set, Active is the Local platform on every platform here, while Unity picks
        /// the platform's own service, such as Game Center on iOS.
        /// </summary>
        public static ISocialPlatform Active { get { return _active ?? (_active = new Local()); } set { _active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string userName { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>The device's local platform. Its state is static: every view shares the one player.</summary>
    public class Local : ISocialPlatform
    {
        class User : ILocalUser
        {
            public string userName { get { return "Pemain"; } }
            public string id { get { Load(); return _playerId; } }
            public bool authenticated { get { return SignedIn; } }
            public void Authenticate(Action<bool> callback)
            {
                Load();
                _signedIn = true;
                Debug.Log("[Social] signed in as " + userName + " (" + _playerId + ")");
                if (callback != null) callback(true);
            }
        }

        static readonly User _user = new User();
        static bool _signedIn;
        static string _loadedFrom, _playerId;
        static readonly Dictionary<string, long> _scores = new Dictionary<string, long>();
        static readonly Dictionary<string, double> _achievements = new Dictionary<string, double>();

        // Signed in only for the data folder it signed in with: a test's new folder is a new run.
        static bool SignedIn { get { return _signedIn && _loadedFrom == FilePath; } }
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs", "social_local.txt"); } }

        // Reads the records of the current data folder once (a test's new folder starts afresh).
        static void Load()
        {
            if (_loadedFrom == FilePath) return;
            _loadedFrom = FilePath;
            _scores.Clear(); _achievements.Clear(); _playerId = null; _signedIn = false;
            if (File.Exists(FilePath))
                foreach (string[] f in File.ReadAllLines(FilePath).Select(l => l.Split('\t')))
                {
                    if (f[0] == "player") _playerId = f[1];
                    else if (f[0] == "score") _scores[f[1]] = long.Parse(f[2]);
                    else if (f[0] == "achievement") _achievements[f[1]] = double.Parse(f[2], System.Globalization.CultureInfo.InvariantCulture);
                }
            if (_playerId == null) { _playerId = "g" + new System.Random().Next(100000000, int.MaxValue); Save(); }
        }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, new[] { "player\t" + _playerId }
                .Concat(_scores.Select(s => "score\t" + s.Key + "\t" + s.Value))
                .Concat(_achievements.Select(a => "achievement\t" + a.Key + "\t" + a.Value.ToString(System.Globalization.CultureInfo.InvariantCulture))));
        }

        protected static void SignOutLocalUser() { _signedIn = false; Debug.Log("[Social] signed out"); }

        public ILocalUser localUser { get { return _user; } }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = SignedIn && !string.IsNullOrEmpty(board);
            if (ok)
            {
                Load();
                long best;
                if (!_scores.TryGetValue(board, out best) || score > best) _scores[board] = score;
                Save();
            }
            Debug.Log("[Social] ReportScore " + score + " to " + board + ": " + (ok ? "recorded" : "failed, not signed in"));
            if (callback != null) callback(ok);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = SignedIn && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                Load();
                double old;
                if (!_achievements.TryGetValue(achievementID, out old) || progress > old) _achievements[achievementID] = Math.Min(progress, 100d);
                Save();
            }
            Debug.Log("[Social] ReportProgress " + achievementID + " " + progress + ": " + (ok ? "recorded" : "failed, not signed in"));
            if (callback != null) callback(ok);
        }

        public void ShowLeaderboardUI()
        {
            if (!SignedIn) { Debug.Log("[Social] leaderboards: not signed in"); return; }
            Load();
            Debug.Log("[Social] leaderboards of " + _user.userName + ": " + (_scores.Count == 0 ? "no scores"
                : string.Join(", ", _scores.Select(s => s.Key + " = " + s.Value).ToArray())));
        }

        public void ShowAchievementsUI()
        {
            if (!SignedIn) { Debug.Log("[Social] achievements: not signed in"); return; }
            Load();
            Debug.Log("[Social] achievements of " + _user.userName + ": " + (_achievements.Count == 0 ? "none"
                : string.Join(", ", _achievements.Select(a => a.Key + (a.Value >= 100d ? " unlocked" : " " + a.Value + "%")).ToArray())));
        }
    }
}
