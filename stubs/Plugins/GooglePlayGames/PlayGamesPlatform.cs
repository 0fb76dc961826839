// Stand-in for the Google Play Games plugin (play-games-plugin-for-unity): PlayGamesPlatform over
// the Social stand-in's local player (sign-in, sign-out, an id token), its client configuration,
// and the saved-games client, which keeps the signed-in player's saves in files under
// Application.persistentDataPath/gpgs_saves/<player id>/. Not signed in, every saved-game call
// fails with AuthenticationError, and InternalError unless the configuration enabled saved games.
// Answers come on the next frame.
using System;
using System.IO;
using System.Text.RegularExpressions;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.OurUtils;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        static PlayGamesPlatform _instance;
        PlayGamesClientConfiguration _config = PlayGamesClientConfiguration.DefaultConfiguration;
        readonly SavedGameClient _savedGame = new SavedGameClient();

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get { return _instance ?? (_instance = new PlayGamesPlatform()); } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Instance._config = configuration; }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            if (DebugLogEnabled) Debug.Log("[GPGS] activated, saved games " + (Instance._config.EnableSavedGames ? "on" : "off"));
            return Instance;
        }

        public ISavedGameClient SavedGame { get { return _savedGame; } }
        internal static bool SavedGamesEnabled { get { return Instance._config.EnableSavedGames; } }

        public void SignOut() { SignOutLocalUser(); }

        // The local player's id token: null while not signed in.
        public string GetIdToken() { return localUser.authenticated ? "local-id-token." + localUser.id : null; }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            bool _savedGames;
            public Builder EnableSavedGames() { _savedGames = true; return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { EnableSavedGames = _savedGames }; }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }
    public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged, UseMostRecentlySaved }

    /// <summary>
    /// Empty here, unlike the plugin's interface, which exposes the save's filename, open state,
    /// description, total play time and last modification time.
    /// </summary>
    public interface ISavedGameMetadata { }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    public struct SavedGameMetadataUpdate
    {
        public string UpdatedDescription { get; private set; }

        public class Builder
        {
            string _description;
            public Builder WithUpdatedDescription(string description) { _description = description; return this; }
            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { UpdatedDescription = _description }; }
        }
    }

    class SavedGameMetadata : ISavedGameMetadata
    {
        public bool IsOpen;
        public string Filename, Player;
    }

    // One save = <name>.bin, the data; a commit prints its description (debug log on).
    class SavedGameClient : ISavedGameClient
    {
        static string Folder(string player) { return Path.Combine(Path.Combine(Application.persistentDataPath, "gpgs_saves"), player); }

        static void Answer<T>(Action<SavedGameRequestStatus, T> callback, SavedGameRequestStatus status, T value)
        {
            if (PlayGamesPlatform.DebugLogEnabled) Debug.Log("[GPGS] saved game: " + status);
            if (callback != null) PlayGamesHelperObject.RunOnGameThread(() => callback(status, value));
        }

        // Checks sign-in and that the metadata is this player's open save; returns the error or null.
        static SavedGameRequestStatus? Check(ISavedGameMetadata metadata, out SavedGameMetadata meta)
        {
            meta = metadata as SavedGameMetadata;
            if (!Social.localUser.authenticated) return SavedGameRequestStatus.AuthenticationError;
            if (meta == null || !meta.IsOpen || meta.Player != Social.localUser.id) return SavedGameRequestStatus.BadInputError;
            return null;
        }

        /// <summary>
        /// The data source and conflict strategy are ignored. Each save is one local file, so no
        /// conflict ever arises to resolve, unlike on the service.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!Social.localUser.authenticated) { Answer<ISavedGameMetadata>(callback, SavedGameRequestStatus.AuthenticationError, null); return; }
            if (!PlayGamesPlatform.SavedGamesEnabled) { Debug.LogError("[GPGS] saved games were not enabled in the configuration"); Answer<ISavedGameMetadata>(callback, SavedGameRequestStatus.InternalError, null); return; }
            if (filename == null || !Regex.IsMatch(filename, @"^[a-zA-Z0-9\-._~]{1,100}$")) { Answer<ISavedGameMetadata>(callback, SavedGameRequestStatus.BadInputError, null); return; }
            Answer<ISavedGameMetadata>(callback, SavedGameRequestStatus.Success, new SavedGameMetadata { IsOpen = true, Filename = filename, Player = Social.localUser.id });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            SavedGameMetadata meta;
            SavedGameRequestStatus? error = Check(metadata, out meta);
            if (error != null) { Answer<byte[]>(completedCallback, error.Value, null); return; }
            string file = Path.Combine(Folder(meta.Player), meta.Filename + ".bin");
            Answer(completedCallback, SavedGameRequestStatus.Success, File.Exists(file) ? File.ReadAllBytes(file) : new byte[0]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedGameMetadata meta;
            SavedGameRequestStatus? error = Check(metadata, out meta);
            if (error == null && updatedBinaryData == null) error = SavedGameRequestStatus.BadInputError;
            if (error != null) { Answer<ISavedGameMetadata>(callback, error.Value, null); return; }
            string folder = Folder(meta.Player);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, meta.Filename + ".bin"), updatedBinaryData);
            // The description is only logged, never stored with the save, while the plugin keeps
            // it in the save's metadata along with the other updated fields.
            if (PlayGamesPlatform.DebugLogEnabled) Debug.Log("[GPGS] saved " + meta.Filename + ": " + updateForMetadata.UpdatedDescription);
            meta.IsOpen = false; // a committed save must be opened again before the next call, as on the device
            Answer<ISavedGameMetadata>(callback, SavedGameRequestStatus.Success, new SavedGameMetadata { Filename = meta.Filename, Player = meta.Player });
        }
    }
}
