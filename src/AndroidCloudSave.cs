/*
 * Loads and saves the game state through Google Play Games saved games. Every snapshot is opened
 * over the network only, and conflicts are resolved by keeping the version with the longest
 * playtime. A load opens SAVE_NAME and reads its bytes. If that read fails or returns nothing, it
 * retries once with OLD_SAVE_NAME. Data starting with "TSF" goes to SavesManager, while anything
 * else is split on ';' and passed to OldCloudSaves. A save needs IsDataLoaded and the tutorial
 * off, and commits the ASCII save text together with the local game time.
 */
using System;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class AndroidCloudSave
{
    /// <summary>
    /// Set only in LoadingFinished, which runs whether the load succeeded or not, so SaveToCloud
    /// writes nothing until a load attempt has ended.
    /// </summary>
    public static bool IsDataLoaded;

    private const string OLD_SAVE_NAME = "TempestCloudSavesForAndroidLite3";
    private const string SAVE_NAME = "TempestCloudSavesAndroidLiteNew";

    /// <summary>
    /// Set when the fallback to OLD_SAVE_NAME starts and cleared nowhere here, so the fallback read
    /// happens at most once.
    /// </summary>
    private static bool isLoadingOldSaves;
    /// <summary>
    /// Set by LoadFromCloud and SaveToCloud, and cleared by LoadingFinished, by a failed open in
    /// SaveCloudData and by OnSavedGameDataWritten; LoadFromCloud returns early while it is set.
    /// </summary>
    private static bool isWorking;

    public static void LoadFromCloud()
    {
        if (isWorking)
        {
            Debug.Log("LoadFromCloud: isWorking=true");
            return;
        }
        isWorking = true;
        TryToLoad(SAVE_NAME);
    }

    /// <summary>
    /// Shared by the first load and the old-name fallback, so both run through the same open, read
    /// and process chain.
    /// </summary>
    private static void TryToLoad(string fileName)
    {
        InitCloudData(fileName, new Action<bool, ISavedGameMetadata>(LoadCloudData));
    }

    public static void SaveToCloud()
    {
        if (isWorking)
        {
            Debug.Log("SaveToCloud: isWorking=true");
        }
        if (!IsDataLoaded || TUT.TUT_enabled)
        {
            return;
        }
        isWorking = true;
        // Play time and save text are captured now, before the asynchronous open, so the commit
        // writes the state as it was at this call.
        TimeSpan saveTime = OldCloudSaves.GetLocalGameTime();
        byte[] dataToSave = Encoding.ASCII.GetBytes(SavesManager.Instance.CreateCloudSave());
        InitCloudData(
            SAVE_NAME,
            (isSuccess,  savedGame) =>
            {
                SaveCloudData(isSuccess, saveTime, dataToSave, savedGame);
            });
    }

    private static void LoadingFinished()
    {
        IsDataLoaded = true;
        isWorking = false;
        if (!H_Core.Main_Gameplay)
        {
            H_Menu.singletone.MM_Play();
        }
    }

    /// <summary>
    /// Casts Social.Active to PlayGamesPlatform, so the Play Games platform must already be active;
    /// UseLongestPlaytime depends on the played time that SaveCloudData stores in the metadata.
    /// </summary>
    private static void InitCloudData(string fileName, Action<bool, ISavedGameMetadata> callback)
    {
        ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution
        (
            fileName,
            DataSource.ReadNetworkOnly,
            ConflictResolutionStrategy.UseLongestPlaytime,
            (status, savedGame) => { OnCloudDataInited(status, savedGame, callback); }
        );
    }

    private static void OnCloudDataInited(SavedGameRequestStatus status, ISavedGameMetadata savedGame, Action<bool, ISavedGameMetadata> callback)
    {
        Debug.Log("LoadCloudGameData: status=" + status);
        if (status == SavedGameRequestStatus.Success)
        {
            callback(true, savedGame);
        } else
        {
            // The metadata is passed on even on failure, but LoadCloudData and SaveCloudData do
            // not use it in that case.
            callback(false, savedGame);
        }
    }

    private static void LoadCloudData(bool isSuccess, ISavedGameMetadata savedGame)
    {
        Debug.Log("LoadCloudData: isSuccess=" + isSuccess);
        if (isSuccess)
        {
            ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(savedGame, OnSavedGameDataRead);
        } else
        {
            // A failed open ends loading directly; only an empty or failed read, seen in
            // ProcessSavedData, triggers the old-name fallback.
            LoadingFinished();
        }
    }

    private static void SaveCloudData(bool isSuccess, TimeSpan saveTime, byte[] dataToSave, ISavedGameMetadata savedGame)
    {
        Debug.Log("SaveCloudData: isSuccess=" + isSuccess);
        if (isSuccess)
        {
            SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
            builder = builder.WithUpdatedPlayedTime(saveTime)
                             .WithUpdatedDescription("TempestSaveGame");
            SavedGameMetadataUpdate updatedMetadata = builder.Build();
            ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(savedGame, updatedMetadata, dataToSave, OnSavedGameDataWritten);
        } else
        {
            isWorking = false;
        }
    }

    private static void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] savedData)
    {
        // The save is applied inside the black-screen callback rather than directly in the read
        // callback.
        H_blackScreen.CallBlackScreen(() => { ProcessSavedData(status, savedData); });
    }

    private const char charForSplit = ';';

    private static void ProcessSavedData(SavedGameRequestStatus status, byte[] savedData)
    {
        // Example: an empty SAVE_NAME read sets isLoadingOldSaves and reads OLD_SAVE_NAME; if that
        // read is also empty, this branch falls through to the shared finish below.
        if (status == SavedGameRequestStatus.Success && savedData.Length != 0)
        {
            string dataToString = Encoding.ASCII.GetString(savedData);
            Debug.Log("CloudSave loaded: " + dataToString);
            if (dataToString.StartsWith("TSF"))
            {
                SavesManager.Instance.LoadCloudSave(dataToString);
            } else
            {
            
                string[] line = dataToString.Split(charForSplit);
                OldCloudSaves.LoadCloudData(line);
            }

        } else
        {
            if (!isLoadingOldSaves)
            {
                isLoadingOldSaves = true;
                TryToLoad(OLD_SAVE_NAME);
                // Returning here keeps LoadingFinished from running before the fallback read
                // completes.
                return;
            }
        }
        
        Purchaser.Instance.CheckPurchases();
        if (H_Core.Main_Gameplay)
        {
            H_Core.STRICT_LOAD_INSTANT(false, false, true);
        }
        LoadingFinished();
    }

    private static void OnSavedGameDataWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        Debug.Log("OnSavedGameDataWritten: status=" + status);
        // Cleared whatever the status, so a failed commit does not block later loads.
        isWorking = false;
    }
}
