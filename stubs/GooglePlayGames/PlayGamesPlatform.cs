// Stands in for GooglePlayGames, the Google Play Games plug-in (sign-in, cloud saves, achievements).
// Sign-in always succeeds, cloud saves are kept as files in a cloud folder of their own (`cloud` beside
// the program, not the phone's `persistent`) that outlive a run, and achievement calls are logged.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }

    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            /// <summary>
            /// In this stub EnableSavedGames does nothing and Build returns an empty configuration,
            /// while the real builder records the option.
            /// </summary>
            public Builder EnableSavedGames() { return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy { UseLongestPlaytime }
    public enum SavedGameRequestStatus { Success }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public class Builder
        {
            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;
        /// The cloud's folder of saved games; a test or the host may point it elsewhere.
        public static string CloudPath = Path.Combine(AppContext.BaseDirectory, "cloud");
        public static PlayGamesPlatform Instance { get; private set; }

        public ILocalUser localUser { get; private set; }
        public ISavedGameClient SavedGame { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null) Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        PlayGamesPlatform()
        {
            localUser = new LocalUser();
            SavedGame = new SavedGameClient();
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            Debug.Log("PlayGames: IncrementAchievement " + achievementID + " by " + steps);
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("PlayGames: ReportProgress " + achievementID + " " + progress);
            callback(true);
        }

        /// <summary>
        /// This stub only logs; the real platform opens the achievements screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGames: ShowAchievementsUI");
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
        }

        class SavedGameClient : ISavedGameClient
        {
            /// <summary>
            /// This stub ignores the data source and conflict strategy and always reports Success,
            /// unlike the real client, which opens the saved game on Google's servers and can
            /// report failure.
            /// </summary>
            public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
            {
                completedCallback(SavedGameRequestStatus.Success, new Metadata { Filename = filename });
            }

            public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
            {
                string path = Path.Combine(CloudPath, metadata.Filename);
                completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
            }

            public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                Directory.CreateDirectory(CloudPath);
                File.WriteAllBytes(Path.Combine(CloudPath, metadata.Filename), updatedBinaryData);
                callback(SavedGameRequestStatus.Success, metadata);
            }
        }
    }
}
