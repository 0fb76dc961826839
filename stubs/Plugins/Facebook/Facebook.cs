// Stand-in for the Facebook SDK for Unity (Facebook.Unity), as FbManager uses it: Init completes
// on the next frame; the device's local Facebook user logs in on the next frame with a user id
// and an access token; logged out until then. The login is kept in prefs/facebook_local.txt under
// Application.persistentDataPath (user id, then the token while logged in), so a later run starts
// logged in, as on a phone.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; private set; }
        public string TokenString { get; private set; }
        internal AccessToken(string userId, string tokenString) { UserId = userId; TokenString = tokenString; }
    }

    public static class FB
    {
        class LoginResult : ILoginResult
        {
            public string Error { get; set; }
            public bool Cancelled { get { return false; } }
            public AccessToken AccessToken { get; set; }
        }

        static string _initializedFor;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs", "facebook_local.txt"); } }

        // Initialized for the data folder it was initialized with: a test's new folder is a new run.
        public static bool IsInitialized { get { return _initializedFor == FilePath; } }
        public static bool IsLoggedIn { get { return IsInitialized && AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete)
        {
            Host.NextFrame(() =>
            {
                _initializedFor = FilePath;
                string[] saved = File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0];
                AccessToken.CurrentAccessToken = saved.Length > 1 ? new AccessToken(saved[0], saved[1]) : null;
                Debug.Log("[Facebook] initialized, " + (IsLoggedIn ? "logged in as " + saved[0] : "logged out"));
                if (onInitComplete != null) onInitComplete();
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Host.NextFrame(() =>
            {
                var result = new LoginResult();
                if (!IsInitialized) result.Error = "FB.Init has not completed";
                else
                {
                    string userId = File.Exists(FilePath) ? File.ReadAllLines(FilePath)[0] : "10" + new System.Random().Next(100000000, int.MaxValue);
                    AccessToken.CurrentAccessToken = result.AccessToken = new AccessToken(userId, "local-fb-token." + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                    File.WriteAllLines(FilePath, new[] { userId, result.AccessToken.TokenString });
                }
                Debug.Log("[Facebook] login (" + string.Join(", ", new List<string>(permissions ?? new string[0]).ToArray()) + "): "
                    + (result.Error ?? "logged in as " + result.AccessToken.UserId));
                if (callback != null) callback(result);
            });
        }

        public static void LogOut()
        {
            if (AccessToken.CurrentAccessToken != null) File.WriteAllLines(FilePath, new[] { AccessToken.CurrentAccessToken.UserId });
            AccessToken.CurrentAccessToken = null;
            Debug.Log("[Facebook] logged out");
        }
    }
}
