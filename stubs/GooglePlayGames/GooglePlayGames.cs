// Stand-in for the Google Play Games plugin: sign-in is a service, not rebuilt; saved games are kept as files by name under persistentDataPath/cloud,
// or under the folder that the environment variable GAME_CLOUD_PATH names (the account's cloud, shared by several save folders).
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        private static PlayGamesPlatform instance;

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public ISavedGameClient SavedGame { get; private set; }

        private PlayGamesPlatform() { SavedGame = new FileSavedGameClient(); }

        public PlayGamesClientConfiguration Configuration { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Instance.Configuration = configuration; }

        /// <summary>Makes this the platform behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void SignOut() { SignOutUser(); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            private bool savedGames;

            public Builder EnableSavedGames() { savedGames = true; return this; }

            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { EnableSavedGames = savedGames }; }
        }
    }

    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success, TimeoutError, InternalError, AuthenticationError, BadInputError }

    public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        string Description { get; }
        TimeSpan TotalTimePlayed { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public TimeSpan? UpdatedPlayedTime { get; private set; }
        public string UpdatedDescription { get; private set; }

        public struct Builder
        {
            private TimeSpan? playedTime;
            private string description;

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime) { playedTime = newPlayedTime; return this; }

            public Builder WithUpdatedDescription(string newDescription) { description = newDescription; return this; }

            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { UpdatedPlayedTime = playedTime, UpdatedDescription = description }; }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    /// <summary>Saved games as files: name.bytes holds the data, name.meta the play time (ticks) and the description.</summary>
    internal class FileSavedGameClient : ISavedGameClient
    {
        private class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public string Description { get; set; }
            public TimeSpan TotalTimePlayed { get; set; }
        }

        private static string PathOf(string filename, string extension)
        {
            string folder = Environment.GetEnvironmentVariable("GAME_CLOUD_PATH") ?? Path.Combine(Application.persistentDataPath, "cloud");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, filename + extension);
        }

        /// <summary>
        /// This ignores source and resolutionStrategy and calls back with Success before returning,
        /// because only one file exists and there is never a conflict. The real plugin answers
        /// asynchronously.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var metadata = new Metadata { Filename = filename, Description = string.Empty };
            string metaPath = PathOf(filename, ".meta");
            if (File.Exists(metaPath))
            {
                string[] lines = File.ReadAllLines(metaPath);
                metadata.TotalTimePlayed = TimeSpan.FromTicks(long.Parse(lines[0]));
                metadata.Description = lines.Length > 1 ? lines[1] : string.Empty;
            }
            callback(SavedGameRequestStatus.Success, metadata);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            string dataPath = PathOf(metadata.Filename, ".bytes");
            completedCallback(SavedGameRequestStatus.Success, File.Exists(dataPath) ? File.ReadAllBytes(dataPath) : new byte[0]);
        }

        /// <summary>
        /// This writes both files and calls back with Success at once. It doesn't check that the
        /// metadata came from an open call, whereas the real client returns an error for metadata
        /// that is not open.
        /// </summary>
        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var updated = new Metadata
            {
                Filename = metadata.Filename,
                Description = updateForMetadata.UpdatedDescription ?? metadata.Description,
                TotalTimePlayed = updateForMetadata.UpdatedPlayedTime ?? metadata.TotalTimePlayed
            };
            File.WriteAllBytes(PathOf(updated.Filename, ".bytes"), updatedBinaryData);
            File.WriteAllLines(PathOf(updated.Filename, ".meta"), new[] { updated.TotalTimePlayed.Ticks.ToString(), updated.Description });
            callback(SavedGameRequestStatus.Success, updated);
        }
    }
}
