/*
 * Owns the in-memory settings and profile and moves them, together with event state, between JSON
 * files, Resources text assets and one cloud save string. Each file starts with a header line
 * holding SAVE_ID, then a SHA-256 hex hash of the JSON (not for settings), followed by the JSON
 * itself. Parse accepts the data only when that header matches. Profile and event files live in
 * timestamp-named folders chosen by GetSaveFolder, which reads the newest folder on load and
 * rotates backups on save. Loaded objects get CheckValues, failures fall back to fresh objects,
 * and settings and profile loads are announced through InGameEventManager.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Security.Cryptography;
using Newtonsoft.Json;
using UnityEngine;

public class SavesManager : SingletonMonoBehaviour<SavesManager>
{
    /// <summary>
    /// Removes a carriage return left in headers split on '\n' from text assets or cloud strings
    /// with CRLF line endings.
    /// </summary>
    public readonly char[] TRIM_CHARS = new char[] { '\n', '\r' };
    public const string SAVE_ID = "TSF";

    [ShowInInspector]
    SaveDataSettings settings = new SaveDataSettings();

    [ShowInInspector]
    SaveDataProfile profile = new SaveDataProfile();

    public SaveDataSettings Settings { get { return settings; } }

    /// <summary>
    /// These static shortcuts read the current profile, so after SetProfile they return the new
    /// object.
    /// </summary>
    public static SaveDataProfile Profile { get { return Instance.profile; } }

    public static SaveDataSkills Skills { get { return Instance.profile.skills; } }

    public static SaveDataStatistics Statictics { get { return Instance.profile.statistics; } }

    public static SaveDataFractions Fractions { get { return Instance.profile.fractions; } }

    /// <summary>
    /// Returns a new checked profile without installing it; SetProfile does that.
    /// </summary>
    public SaveDataProfile CreateProfile()
    {
        var profileData = new SaveDataProfile();
        profileData.CheckValues();
        return profileData;
    }

    /// <summary>
    /// Static and set only by SetProfile; Subscribe uses it to call back listeners that register
    /// after the profile load.
    /// </summary>
    static bool isProfileLoaded = false;
    
    /// <summary>
    /// Unlike SetSettings, this replaces the settings without sending OnSettingsLoaded.
    /// </summary>
    public SaveDataSettings CreateSettings()
    {
        settings = new SaveDataSettings();
        settings.CheckValues();
        return settings;
    }

    public void SetSettings(SaveDataSettings settings)
    {
        this.settings = settings;
        InGameEventManager.SendEvent(InGameEvents.OnSettingsLoaded);
        Debug.Log("settings loaded");
    }

    public void SetProfile(SaveDataProfile profile)
    {
        this.profile = profile;
        InGameEventManager.SendEvent(InGameEvents.OnProfileLoaded);
        isProfileLoaded = true;
        Debug.Log("profile loaded");
    }

    /// <summary>
    /// The settings file carries no hash, so it is read with hashCheck false. A missing or
    /// unreadable file yields defaults with the OS language.
    /// </summary>
    public void LoadSettings()
    {
        var path = SaveLoadUtils.GetPersistentFilePath("settings.tsf", "Settings");
        settings = LoadFile<SaveDataSettings>(path, false);        
        if (settings == null)
        {
            settings = new SaveDataSettings();
            settings.language = SaveDataSettings.SelectLanguage();
        }
        settings.CheckValues();
        // A skipped, reset or cloud-restored tutorial stays done at the next start.
        if (settings.tutorial.Completed) H_Core.isTutorEnabled = false;
        InGameEventManager.SendEvent(InGameEvents.OnSettingsLoaded);
        Debug.Log("settings loaded");
    }

    private static string defPathForSaves = "default";

    public void LoadProfile(bool tutorialMode = false)
    {
        if (tutorialMode)
        {
            // The tutorial profile comes from a Resources asset read without a hash check; normal
            // play reads the newest backup folder with the check.
            profile = LoadFileFromResources<SaveDataProfile>("Tutorial/profile", false);
        }
        else
        {
            var path1 = SaveLoadUtils.GetPersistentFilePath("profile.tsf", GetSaveFolder(true));
            profile = LoadFile<SaveDataProfile>(path1);
        }
        // A missing or broken file, or one whose hash does not match, leaves null here, and a
        // blank profile takes its place.
        if (profile == null)
        {
            profile = new SaveDataProfile();
        }
        profile.CheckValues();
        SetProfile(profile);
        Debug.Log("profile loaded");
    }

    public void LoadEvents(bool tutorialMode = false)
    {
        if(serializationSettings == null)
        {
            CreateSerializationSettings();
        }
        // Populate fills members absent from the JSON with their default values, matching
        // SaveEvents, which leaves defaults out. The shared settings object is set back to Include
        // afterwards.
        serializationSettings.DefaultValueHandling = DefaultValueHandling.Populate;
        SaveDataEvents saveDataEvents = null;
        if (tutorialMode)
        {
            saveDataEvents = LoadFileFromResources<SaveDataEvents>("Tutorial/events", false);
        }
        else
        {
            var path = SaveLoadUtils.GetPersistentFilePath("events.tsf", GetSaveFolder(true));
            saveDataEvents = LoadFile<SaveDataEvents>(path);
        }
        serializationSettings.DefaultValueHandling = DefaultValueHandling.Include;
        ApplyLoadedEvents(saveDataEvents);
        Debug.Log("events loaded");
    }

    /// <summary>
    /// Overlays saved state onto events matched by id. Saved events unknown to Events are skipped,
    /// and saved commands beyond the local script length are ignored.
    /// </summary>
    void ApplyLoadedEvents(SaveDataEvents events)
    {
        if (events == null || events.events == null)
        {
            return;
        }
        foreach (var ev in events.events)
        {
            var localIndex = Events.Singletone.GetEventIndex(ev.id);
            if (localIndex == -1)
            {
                continue;
            }
            NewEvent localEvent = Events.Singletone.NewEventsList[localIndex];
            localEvent.EXE = ev.EXE;
            localEvent.debug_EXE = ev.EXE;
            localEvent.ENABLE = ev.enabled ? 1 : 0;
            localEvent.NewQwestInJournal = ev.newQwest;
            localEvent.DaysTo_Block = ev.toBlock;
            localEvent.DaysTo_Unblock = ev.toUnblock;
            localEvent.ShowOnMap = ev.showOnMap;
            for (int i=0;i<ev.commands.Length;i++)
            {
                if(i>= localEvent.SCR.Count)
                {
                    break;
                }
                CMD command = localEvent.SCR[i];
                var saveComand = ev.commands[i];
                // Visual objects of commands after the executed index are hidden.
                if (command.visualComponent != null && i>localEvent.EXE)
                {
                    command.visualComponent.SetActive(false);
                }
                // Saved parameters only overwrite slots the local command already has, and bool
                // lists are copied up to the shorter of the two lengths.
                if(command.param_int_save != null)
                {
                    command.param_int_save = saveComand.intP;
                }
                if (command.param_journ_save != null)
                {
                    command.param_journ_save = saveComand.journP;
                }
                if (command.param_bool.Count>0 && saveComand.boolP!=null)
                {
                    for(int j =0;j< command.param_bool.Count && j < saveComand.boolP.Count;j++)
                    {
                        command.param_bool[j] = saveComand.boolP[j];
                    }
                }
            }
        }
    }

    public void ResetEvents()
    {
        Events.Singletone.HideCurrentExeVisual();
        Events.Singletone.ResetEvents();
    }

    /// <summary>
    /// Returns true only when the cloud save was applied. Any failure ends in the catch and returns
    /// false: a string without a newline, a hash mismatch (Parse returns null, so the first member
    /// access throws), or any later error.
    /// </summary>
    public bool LoadCloudSave(string save)
    {
        try
        {
            var header = save.Substring(0, save.IndexOf('\n'));
            var data = save.Substring(header.Length+1);
            CloudDataContainer container = Parse<CloudDataContainer>(header, data, true);
            if(settings == null)
            {
                CreateSettings();
            }
            // Otherwise the local data stays, and a profile is still created if none exists.
            if (container.timeInGame < (DateTime.Now - H_Core.startSessionTime + H_Core.timeInGame))
            {
                if(profile == null)
                {
                    SetProfile(CreateProfile());
                }
                return false;
            }
            for (var i=0;i<container.maps.Length;i++)
            {
                // Each map is written to a file named from its id. An id that holds a path or
                // characters invalid in file names throws, which the catch turns into false.
                string map_file_name = "nw_save1" + container.mapsIDs[i] + ".save";
                if (map_file_name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || Path.GetFileName(map_file_name) != map_file_name)
                {
                    throw new InvalidDataException("Invalid map id in cloud save");
                }
                string map_save_path = SaveLoadUtils.GetPersistentFilePath(map_file_name);    
                // Map data arrives as Base64 and is written back as raw bytes, replacing any
                // existing file.
                byte[] bytes = Convert.FromBase64String(container.maps[i]);

                using (FileStream fsOut = new FileStream(map_save_path, FileMode.Create))
                {
                    using (BinaryWriter sw = new BinaryWriter(fsOut))
                    {
                        sw.Write(bytes);
                    }
                }
            }
            profile = container.profile;
            ApplyLoadedEvents(container.events);
            settings.difficulty = container.difficulty;
            // Play time is taken from the cloud save so later comparisons start from it, and the
            // tutorial is marked done.
            H_Core.timeInGame = settings.timeInGame = container.timeInGame;
            H_Core.isTutorEnabled = false;
            settings.tutorial.Completed = true;
            settings.tutorial.step = -1;
            // SetProfile runs after events and settings are applied, so OnProfileLoaded listeners
            // see the restored state.
            SetProfile(container.profile);
            // Creates the player ship with a random negative id when none exists, before the map
            // is loaded.
            if (T_Core.MyShip == null)
            {
                T_Core.MySelf.InitShipAsPlayer(0, -UnityEngine.Random.Range(1, 49999999), ConfigPanel.FlagIndex, ConfigPanel.FracIndex, 0f, 0f, 180f, true, false, 0f, false);
            }
            float LoadX = 0f;
            float LoadY = 0f;
            SaveLoadUtils.LoadMap(ref LoadX, ref LoadY);
            SaveLoadUtils.AfterLoadSetup(true, true, true, true, LoadX, LoadY);
            return true;
        }
        catch (Exception ex)
        {
            Debug.Log("Cloud save data is broken\n" + ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Builds the string LoadCloudSave reads: SAVE_ID, the data hash, a newline, then the JSON.
    /// Play time is first updated to include the running session.
    /// </summary>
    public string CreateCloudSave()
    {
        if (serializationSettings == null)
        {
            CreateSerializationSettings();
        }
        settings.timeInGame = (DateTime.Now - H_Core.startSessionTime + H_Core.timeInGame);
        CloudDataContainer container = new CloudDataContainer();
        container.profile = profile;
        container.events = SaveLoadUtils.GetEventsSaveData();
        SaveLoadUtils.SaveMaps(container);
        container.difficulty = settings.difficulty;
        container.timeInGame = settings.timeInGame;
        var data = JsonConvert.SerializeObject(container, serializationSettings);

        var result = SAVE_ID + GetHash(data) + "\n" + data;

        return result;
    }

    public void SaveSettings()
    {
        if (serializationSettings == null)
        {
            CreateSerializationSettings();
        }
        var data = JsonConvert.SerializeObject(settings, serializationSettings);
        var path = SaveLoadUtils.GetPersistentFilePath("settings.tsf", "Settings");
        var sw = File.CreateText(path);
        sw.Write(SAVE_ID + "\n" + data);
        sw.Close();
    }

    public void SaveEvents(SaveDataEvents e)
    {
        if (serializationSettings == null)
        {
            CreateSerializationSettings();
        }
        // Ignore leaves members equal to their defaults out of the events file; LoadEvents
        // restores them with Populate.
        serializationSettings.DefaultValueHandling = DefaultValueHandling.Ignore;
        var data = JsonConvert.SerializeObject(e, serializationSettings);
        serializationSettings.DefaultValueHandling = DefaultValueHandling.Include;
        var path = SaveLoadUtils.GetPersistentFilePath("events.tsf", GetSaveFolder(false));
        var sw = File.CreateText(path);
        sw.Write(SAVE_ID + GetHash(data) + "\n" + data);
        sw.Close();
    }

    public void SaveProfile()
    {
        if (serializationSettings == null)
        {
            CreateSerializationSettings();
        }
        var data = JsonConvert.SerializeObject(profile, serializationSettings);
        // GetSaveFolder(false) may delete old backup folders before this file is written.
        var path = SaveLoadUtils.GetPersistentFilePath("profile.tsf", GetSaveFolder(false));
        var sw = File.CreateText(path);
        sw.Write(SAVE_ID + GetHash(data) + "\n" + data);
        sw.Close();
    }

    /// <summary>
    /// Returns the SHA-256 of the UTF-8 bytes as 64 lowercase hex characters, the form stored after
    /// SAVE_ID.
    /// </summary>
    string GetHash(string data)
    {
        SHA256 hash = new SHA256Managed();
        byte[] hashBytes = hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(data), 0, System.Text.Encoding.UTF8.GetByteCount(data));
        string result = string.Empty;
        foreach (byte b in hashBytes)
        {
            result += b.ToString("x2");
        }
        return result;
    }

    /// <summary>
    /// Returns null when the file is missing, unreadable or rejected by Parse; errors are logged,
    /// not thrown. ReadLine drops the line break, so the header holds only SAVE_ID and the hash.
    /// </summary>
    T LoadFile<T>(string path, bool hashCheck=true) where T:SaveDataBase
    {
        T result = null;
        if (File.Exists(path))
        {
            try
            {
                var sr = File.OpenText(path);
                var header = sr.ReadLine();
                var data = sr.ReadToEnd();
                sr.Close();
                result = Parse<T>(header, data, hashCheck);
            }
            catch (Exception ex)
            {
                Debug.Log("Save file " + path + " broken\n" + ex.Message);
            }
        }
        return result;
    }

    T LoadFileFromResources<T>(string path, bool hashCheck = true) where T : SaveDataBase
    {
        T result = null;
        var textAsset = (UnityEngine.Resources.Load(path) as TextAsset);
        if (textAsset != null)
        {
            try
            {
                var header = textAsset.text.Substring(0, textAsset.text.IndexOf('\n'));
                var data = textAsset.text.Substring(header.Length+1);
                result = Parse<T>(header, data, hashCheck);
            }
            catch (Exception ex)
            {
                Debug.Log("Save file " + path + " broken\n" + ex.Message);
            }
        }
        return result;
    }

    JsonSerializerSettings serializationSettings;

    void CreateSerializationSettings()
    {
        serializationSettings = new JsonSerializerSettings();
        // IntZConverter applies to every save and parse that goes through this shared settings
        // object.
        serializationSettings.Converters.Add(new IntZConverter());
    }

    /// <summary>
    /// Returns null when the header does not start with SAVE_ID, or, with hashCheck, when the
    /// stored hash differs from the hash of data. Otherwise the object is deserialized and
    /// CheckValues is run.
    /// </summary>
    T Parse<T>(string header, string data, bool hashCheck = true) where T : SaveDataBase
    {
        if (serializationSettings == null)
        {
            CreateSerializationSettings();
        }
        T result = null;
        if (header.StartsWith(SAVE_ID))
        {
            if (hashCheck)
            {
                var localHash = header.Substring(SAVE_ID.Length);
                localHash = localHash.Trim(TRIM_CHARS);
                var hash = GetHash(data);
                if (localHash.Equals(hash))
                {
                    result = JsonConvert.DeserializeObject<T>(data, serializationSettings);
                    result.CheckValues();
                }
            }
            else
            {
                result = JsonConvert.DeserializeObject<T>(data, serializationSettings);
                result.CheckValues();
            }
        }
        return result;
    }

    private const string FOLDER_FORMAT = "yyyy-MM-dd-HH-mm-ss";
    private const int BACKUPS_COUNT = 3;

    /// <summary>
    /// Save folders are named by local time in FOLDER_FORMAT; names that do not parse are ignored
    /// and the rest are sorted newest first. For loading, the newest is returned, or a name for now
    /// when none exists. For saving, folders past the three newest are deleted, the newest is
    /// reused if under an hour old, and otherwise a name for now is returned. Example: at 10:30
    /// with folders from 07:00, 08:00, 09:00 and 10:00, the 07:00 folder is deleted and 10:00 is
    /// reused.
    /// </summary>
    private string GetSaveFolder(bool alwaysLatest = false)
    {
        List<DateTime> savesDates = new List<DateTime>(BACKUPS_COUNT);
        string[] directories = Directory.GetDirectories(SaveLoadUtils.GetPersistentFilePath(string.Empty));
        foreach(var directory in directories)
        {
            DateTime dateTime = new DateTime();
            if (DateTime.TryParseExact(new DirectoryInfo(directory).Name, FOLDER_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
            {
                savesDates.Add(dateTime);
            }
        }
        savesDates.Sort((a, b) => b.CompareTo(a));
        if (alwaysLatest)
        {
            if (savesDates.Count > 0)
            {
                return savesDates[0].ToString(FOLDER_FORMAT);
            }
            else
            {
                return DateTime.Now.ToString(FOLDER_FORMAT);
            }
        }
        if (savesDates.Count > BACKUPS_COUNT)
        {
            for (int i = savesDates.Count-1; i >= BACKUPS_COUNT; i--)
            {
                Directory.Delete(SaveLoadUtils.GetPersistentFilePath(savesDates[i].ToString(FOLDER_FORMAT)), true);
                savesDates.RemoveAt(i);
            }
        }
        if(savesDates.Count > 0)
        {
            var timeDifference = DateTime.Now - savesDates[0];
            if(timeDifference < TimeSpan.FromHours(1))
            {
                return savesDates[0].ToString(FOLDER_FORMAT);
            }
        }
        return DateTime.Now.ToString(FOLDER_FORMAT);
    }
    
    /// <summary>
    /// Registers the listener and, if a profile was already set, invokes it at once with null so it
    /// does not miss that load.
    /// </summary>
    public static void Subscribe(Action<object> onProfileLoaded)
    {
        InGameEventManager.Subsribe(InGameEvents.OnProfileLoaded, onProfileLoaded);
        if (isProfileLoaded)
        {
            onProfileLoaded.Invoke(null);
        }
    }

    public static void Unsubscribe(Action<object> onProfileLoaded)
    {
        InGameEventManager.Unsubsribe(InGameEvents.OnProfileLoaded, onProfileLoaded);
    }
}
