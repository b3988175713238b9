/*
 * Keeps the game's local save files under the platform's persistent data folder and moves data
 * between those files and the running game. Save writes settings, profile, the current map's ship
 * position and fog, and quest state, each on request, at most once per cooldown and never in
 * tournament mode. Load reads them back, then AfterLoadSetup pushes the values into scene objects.
 * When any older text save is found, Load instead converts it through LoadOldSaves into fresh
 * profile, settings and event records, applies them, deletes the old files and writes the newer
 * format. The static saveIndex is a cursor shared by the old-format readers, so each converter
 * resets it before walking its own line list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SimpleFogOfWar;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Random = UnityEngine.Random;

public class SaveLoadUtils
{
    /// <summary>
    /// Cached absolute save folder, filled on the first access to SaveDirectory and kept for the
    /// rest of the process.
    /// </summary>
    private static string saveDirectory = null;

    /// <summary>
    /// Per-map files are named "nw_save1" plus the map number, so index n in this array is map n;
    /// for example, map 2 is stored as nw_save12.save. The tutorial map file nw_save20.save is not
    /// listed, so DeleteMapFiles and SaveMaps leave it alone.
    /// </summary>
    private static readonly string[] MAP_FILES = new string[]
    {
        "nw_save10.save", "nw_save11.save", "nw_save12.save", "nw_save13.save"
    };

    public static bool HaveGogSaves = false;
    public static bool HaveSaves = false;

    private static string defPathForSaves = "default";
    /// <summary>
    /// Read position in whichever old-format line list is being converted. GetDataFromStringArr
    /// advances it, and each converter sets it to 0 before reading.
    /// </summary>
    private static int saveIndex = 0;

    /// <summary>
    /// The base directory for all save files.
    /// </summary>
    private static string SaveDirectory
    {
        get
        {
            // The folder is resolved and created only once. Because the result is cached, a folder
            // removed later in the session is not recreated here.
            if (saveDirectory == null)
            {

                saveDirectory = Path.GetFullPath(Application.persistentDataPath);

                if (!Directory.Exists(saveDirectory))
                {
                    Directory.CreateDirectory(saveDirectory);
                }
            }
            return saveDirectory;
        }
    }

    /// <summary>
    /// Joins the save folder, an optional subfolder and a file name. A non-null folder is created
    /// on every call, which Directory.CreateDirectory treats as a no-op when it already exists. A
    /// null or empty fileName returns just the directory, so GetPersistentFilePath(null, "maps")
    /// gives the path of the maps subfolder.
    /// </summary>
    public static string GetPersistentFilePath(string fileName, string folder = null)
    {
        string directory = SaveDirectory;
        if (folder != null)
        {
            directory = Path.Combine(SaveDirectory, folder);
            Directory.CreateDirectory(directory);
        }

        if (string.IsNullOrEmpty(fileName))
        {
            return directory;
        }

        return Path.Combine(directory, fileName);
    }

    /// <summary>
    /// Each flag selects one part to write. A cloud upload may run first, independent of the local
    /// write. The local write runs only when the one-second cooldown has reached zero and
    /// tournament mode is off.
    /// </summary>
    public static void Save(bool save_settings, bool save_base, bool save_map, bool save_quests)
    {
        // A cloud upload needs cloud data already loaded, the cooldown below zero and an
        // authenticated Social user. The cooldown is then set to 30 seconds, so calls within that
        // window skip the upload.
        bool save_cloud = AndroidCloudSave.IsDataLoaded;

        if (save_cloud && ((H_Core.cloudSaveCooldown < 0f) && Social.localUser.authenticated))
        {   
            H_Core.cloudSaveCooldown = 30f;
            AndroidCloudSave.SaveToCloud();
        }

        if (H_Core.save_culldown_1sec <= 0f && !H_Network.TournamentMode)
        {
            // Set before writing, so later calls do nothing until this value is brought back to
            // zero or below; nothing in this method lowers it.
            H_Core.save_culldown_1sec = 1.0f;

            // The loader indicator is switched on here; this method never switches it off.
            H_InterfacePresetup.singletone.Loader.SetActive(true);

            if (save_settings)
            {
                // The play time so far, read back at the next start (H_Core.Start).
                SavesManager.Instance.Settings.timeInGame = OldCloudSaves.GetLocalGameTime();
                SavesManager.Instance.SaveSettings();
            }

            if (save_base && !TUT.TUT_enabled)
            {
                // Achievement slot 28 holds 100 minus morale, and OnAfterLoad reverses the
                // calculation. Morale 75 is stored as 25 and read back as 75.
                SavesManager.Profile.achievements.achievementValues[28].Set(100 - (int)NewControlling.singletone.Morale.value);

                // Copies each slot's bought flag into the profile by index, so buyedPerkSlots must
                // be at least as long as AllSlots_New.
                for (int i = 0; i < ConfigPanel.Singleton.AllSlots_New.Length; i++)
                {
                    SavesManager.Profile.buyedPerkSlots[i] = ConfigPanel.Singleton.AllSlots_New[i].BuyedPerkSlot;
                }

                // Marks the current gameplay time as saved and remembers the session time at this
                // save, before the profile is written.
                float mainGameplayTime = H_Core.MainGameplayTime;
                H_Core.mainGameplayTimeInSave = mainGameplayTime;
                H_Core.mainGameplayTimeSessionLastSaved = H_Core.mainGameplayTimeSession;
                SavesManager.Instance.SaveProfile();
            }

            // The map file is written only in main gameplay, with the global map and the fog
            // system ready. The tutorial never writes a map here.
            if (save_map && !TUT.TUT_enabled && NewGlobalMap.singletone != null && FogOfWarSystem.initialized && H_Core.Main_Gameplay)
            {
                // FileMode.Create truncates any older file; with currentMapNumber 3 the path ends
                // in nw_save13.save. The layout is: Int32 version, ship X and Z as floats, fog
                // resolution as Int32, fog byte count as Int32, then the fog bytes. LoadMap reads
                // the values back in this order.
                FileStream Tfile = new FileStream(GetPersistentFilePath("nw_save1" + SavesManager.Profile.map.currentMapNumber + ".save"), FileMode.Create);
                BinaryWriter br = new BinaryWriter(Tfile);
                br.Write(1); //VER_SAVE

                br.Write(NewGlobalMap.singletone.ShipPointVirtual.x);
                br.Write(NewGlobalMap.singletone.ShipPointVirtual.z);

                var fogData = FogOfWarSystem.Instance.GetPersistentData();
                br.Write((int)FogOfWarSystem.Instance.Resolution);
                br.Write(fogData.Length);
                br.Write(fogData);
                
                br.Close();
                Tfile.Close();
            }

            if(save_quests && !TUT.TUT_enabled)
            {
                // Quest state is rebuilt from the live event list by GetEventsSaveData on each
                // save.
                SavesManager.Instance.SaveEvents(GetEventsSaveData());
            }
        }
    }

    /// <summary>
    /// Snapshots each entry of Events.Singletone.NewEventsList, in list order, into a
    /// SaveDataEvents container. ENABLE is stored as a bool that is true only when it equals 1.
    /// Each script step in SCR contributes one SaveDataCommand with its saved int, journal value
    /// and bool list, so commands has exactly SCR.Count entries.
    /// </summary>
    public static SaveDataEvents GetEventsSaveData()
    {
        SaveDataEvents result = new SaveDataEvents();

        foreach (NewEvent event_in_game in Events.Singletone.NewEventsList)
        {
            SaveDataEvent saveDataEvent = new SaveDataEvent(event_in_game.ID,
                                                        event_in_game.ENABLE == 1,
                                                        event_in_game.EXE,
                                                        event_in_game.DaysTo_Block,
                                                        event_in_game.DaysTo_Unblock,
                                                        event_in_game.NewQwestInJournal,
                                                        event_in_game.ShowOnMap);

            SaveDataCommand[] commands = new SaveDataCommand[event_in_game.SCR.Count];

            for(int i = 0; i < event_in_game.SCR.Count; i++)
            {
                commands[i] = new SaveDataCommand(event_in_game.SCR[i].param_int_save, 
                                                       event_in_game.SCR[i].param_journ_save, 
                                                       event_in_game.SCR[i].param_bool);
            }

            saveDataEvent.commands = commands;
            result.events.Add(saveDataEvent);
        }

        return result;
    }

    /// <summary>
    /// Restores saved state. The path depends on whether any old text save (nw_save2, nw_settings
    /// or nw_save0) exists.
    /// </summary>
    public static void Load(bool load_settings, bool load_base, bool load_map, bool load_quests)
    {
        Debug.Log("GLOBAL LOAD from NW!");
        float LoadCrdX = 0.0f;
        float LoadCrdZ = 0.0f;

        // On the conversion path, profile and settings start from fresh records, are filled from
        // the old files, and become current before LoadMap, which reads the map number from the
        // current profile. AfterLoadSetup then receives true for every part, whatever flags were
        // passed.
        if (File.Exists(GetPersistentFilePath("nw_save2.save")) || File.Exists(GetPersistentFilePath("nw_settings.save")) || File.Exists(GetPersistentFilePath("nw_save0.save")))
        {
            SaveDataProfile profile = SavesManager.Instance.CreateProfile();
            SaveDataSettings settings = SavesManager.Instance.CreateSettings();
            SaveDataEvents events = new SaveDataEvents();

            LoadOldSaves(profile, settings, events);

            SavesManager.Instance.SetProfile(profile);
            SavesManager.Instance.SetSettings(settings);

            // The player ship must exist before AfterLoadSetup, because OnAfterLoad reads its
            // CaseIndex and sets its HP. The id is the negative of Random.Range(1, 49999999), so
            // it falls between -49999998 and -1.
            if (T_Core.MyShip == null)
            {
                T_Core.MySelf.InitShipAsPlayer(0, -Random.Range(1, 49999999), ConfigPanel.FlagIndex, ConfigPanel.FracIndex, 0f, 0f, 180f);
            }

            if(load_map)
            {
                LoadMap(ref LoadCrdX, ref LoadCrdZ);
            }

            AfterLoadSetup(true, true, true, true, LoadCrdX, LoadCrdZ);

            // Removing the three old files makes the next Load take the normal path, and the
            // converted data is then written in the newer format. The converted events reach only
            // SaveEvents, since ConvertOldEvents has already written the old values into the live
            // events.
            File.Delete(GetPersistentFilePath("nw_save2.save"));
            File.Delete(GetPersistentFilePath("nw_settings.save"));
            File.Delete(GetPersistentFilePath("nw_save0.save"));
            SavesManager.Instance.SaveSettings();
            SavesManager.Instance.SaveProfile();
            SavesManager.Instance.SaveEvents(events);
        }
        else
        {
            // On the normal path, only the flagged parts are read, and AfterLoadSetup refreshes
            // only those parts.
            if (load_settings)
            {
                SavesManager.Instance.LoadSettings();
            }
            if (load_base)
            { 
                SavesManager.Instance.LoadProfile(TUT.TUT_enabled);
            }

            if (T_Core.MyShip == null)
            {  
                T_Core.MySelf.InitShipAsPlayer(0, -Random.Range(1, 49999999), ConfigPanel.FlagIndex, ConfigPanel.FracIndex, 0f, 0f, 180f);
            }

            if (load_map)
            {
                LoadMap(ref LoadCrdX, ref LoadCrdZ);
            }

            if (load_quests)
            {
                SavesManager.Instance.LoadEvents(TUT.TUT_enabled);
            }

            AfterLoadSetup(load_base, load_settings, load_quests, load_map, LoadCrdX, LoadCrdZ);
        }
    }

    /// <summary>
    /// Removes each per-map file listed in MAP_FILES. File.Delete does not throw for a file that is
    /// absent, so maps never saved are simply passed over.
    /// </summary>
    internal static void DeleteMapFiles()
    {
        foreach (string file in MAP_FILES)
        {
            string filePath = GetPersistentFilePath(file);
            
            File.Delete(filePath);
        }
    }
    
    /// <summary>
    /// Fills LoadCrdX and LoadCrdZ with the saved ship position and loads the fog of war. It reads
    /// the current map's file, or nw_save20.save in the tutorial. With no file, or on any exception
    /// while reading, the position falls back to H_Core.GetDefaultShipPosition, called with map -1
    /// in the tutorial.
    /// </summary>
    public static void LoadMap(ref float LoadCrdX, ref float LoadCrdZ)
    {
        string saveFileName = string.Empty;
        if (TUT.TUT_enabled)
        {
            saveFileName = GetPersistentFilePath("nw_save20.save");
        }
        else
        {
            saveFileName = GetPersistentFilePath("nw_save1" + SavesManager.Profile.map.currentMapNumber + ".save");
        }

        if (File.Exists(saveFileName))
        {
            // Opened read-only with FileShare.None, so no other handle can open the file until
            // this stream is closed.
            FileStream inputStream = new FileStream(saveFileName, FileMode.Open, FileAccess.Read, FileShare.None);
            BinaryReader reader = new BinaryReader(inputStream);

            int saveVersion = 0;

            try
            {
                // The first four bytes select the format. Binary saves start with a small version
                // number. An old text file's first four characters, read as a little-endian Int32,
                // give at least 16777216 whenever the fourth byte is non-zero, so they land in the
                // branch for values above 99999.
                saveVersion = reader.ReadInt32();
                // magic value check for the old map (when we were reading the whole file as text)
                if (saveVersion > 99999)
                {
                    // Both the reader and the stream are closed before the file is reopened as
                    // text, because the FileShare.None handle would otherwise block File.OpenText.
                    reader.Close();
                    inputStream.Close();

                    StreamReader fileInput = File.OpenText(saveFileName);
                
                    // The old text layout is an X line, a Z line, then 512 fog values with one per
                    // line, read as 16 rows of 32.
                    LoadCrdX = float.Parse(fileInput.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
                    LoadCrdZ = float.Parse(fileInput.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
                
                    float[] oldFogData = new float[512]; // array for reading map fog of war
                    int index = 0;

                    for (int J = 0; J <= 15; J++)
                    {
                        for (int i = 0; i <= 31; i++)
                        {
                            float FOW = 1;
                            FOW = float.Parse(fileInput.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
                            oldFogData[index] = FOW;
                            index++;
                        }
                    }
                    fileInput.Close();
                         
                    FogOfWarSystem.Instance.LoadFromOldData(oldFogData);
                }
                else if(saveVersion < 1)
                {
                    // Versions below 1 leave both the position and the fog layout to
                    // FogOfWarSystem.LoadFromSaveVersion, which reads from the same reader.
                    FogOfWarSystem.Instance.LoadFromSaveVersion(saveVersion, reader, ref LoadCrdX, ref LoadCrdZ);
                    reader.Close();
                    inputStream.Close();
                }
                else
                {
                    // Versions 1 to 99999 use the layout written by Save: X, Z, resolution, byte
                    // count and then that many fog bytes. The resolution is set before the fog
                    // bytes are passed on, in the same order Save wrote them.
                    LoadCrdX = reader.ReadSingle();
                    LoadCrdZ = reader.ReadSingle();
                    int resolution = reader.ReadInt32();
                    int length = reader.ReadInt32();
                    FogOfWarSystem.Instance.SetResolution(resolution);
                    FogOfWarSystem.Instance.LoadPersistentData(reader.ReadBytes(length));
                    reader.Close();
                    inputStream.Close();
                }
            }
            catch (Exception)
            {
                // Any parse or read error lands here. The position is replaced by the map's
                // default even if it was read before the failure.
                Vector2 defaultShipPosition = H_Core.GetDefaultShipPosition(TUT.TUT_enabled ? -1 : SavesManager.Profile.map.currentMapNumber);
                LoadCrdX = defaultShipPosition.x;
                LoadCrdZ = defaultShipPosition.y;
                reader.Close();
                inputStream.Close();
            }
        }
        else
        {
            Vector2 defaultShipPosition = H_Core.GetDefaultShipPosition(TUT.TUT_enabled ? -1 : SavesManager.Profile.map.currentMapNumber);
            LoadCrdX = defaultShipPosition.x;
            LoadCrdZ = defaultShipPosition.y;
        }
    }

    /// <summary>
    /// Packs each existing per-map file into data for cloud storage. A file's whole content is
    /// Base64-encoded into data.maps, and its index in MAP_FILES, which is also its map number,
    /// goes into data.mapsIDs at the same position. Missing files are skipped, so with only
    /// nw_save10 and nw_save12 present, both arrays hold two entries and the IDs are 0 and 2.
    /// </summary>
    public static void SaveMaps(CloudDataContainer data)
    {
        List<string> savedMaps = new List<string>(MAP_FILES.Length);
        List<int> savedIDs = new List<int>(MAP_FILES.Length);

        for (int i = 0; i < MAP_FILES.Length; i++)
        {
            string saveFile = GetPersistentFilePath(MAP_FILES[i]);
            string mapData = string.Empty;

            if (File.Exists(saveFile))
            {
                // Files are opened one at a time, and the using blocks dispose of them even when a
                // read throws.
                using (FileStream fsSource = new FileStream(saveFile,
                    FileMode.Open))
                {
                    // Read the source file into a byte array.
                    using (BinaryReader br = new BinaryReader(fsSource))
                    {
                        byte[] bytes = br.ReadBytes(Convert.ToInt32(fsSource.Length));
                        savedMaps.Add(Convert.ToBase64String(bytes));
                        savedIDs.Add(i);
                    }
                }
            }
        }

        data.maps = savedMaps.ToArray();
        data.mapsIDs = savedIDs.ToArray();
    }

    /// <summary>
    /// Applies loaded values to the scene. Profile, settings and quest values go through
    /// OnAfterLoad when any of those flags is set. The map flag moves the ship point, its virtual
    /// point and the selection marker to the loaded position.
    /// </summary>
    public static void AfterLoadSetup(bool load_base, bool load_settings, bool load_quests, bool load_map, float LoadCrdX, float LoadCrdZ)
    {
        if (load_settings || load_base || load_quests)
        {
            OnAfterLoad(load_base, load_settings, load_quests);
        }

        if (load_map)
        {
            // With decreaseXPonStart set, the loaded position is replaced by the fixed point
            // (0.13, 0.13).
            if (H_Core.decreaseXPonStart)
            {
                LoadCrdX = 0.13f;
                LoadCrdZ = 0.13f;
            }

            // All three positions receive the same point, with Y set to 0.
            var MySelectionTransform = NewGlobalMap.singletone.MySelection;
            var nglMap = NewGlobalMap.singletone;
            var pos = new Vector3(LoadCrdX, 0f, LoadCrdZ);
            NewGlobalMap.singletone.ShipPoint.position = pos;
            nglMap.ShipPointVirtual=pos = pos;
            MySelectionTransform.position = pos;
        }

        // Runs whether or not the map was loaded. The full XP count read from the profile is taken
        // away through ChangeXpPoints, and the flag is cleared so this happens only on the first
        // load that sees it.
        if (H_Core.decreaseXPonStart)
        {
            int xpPoints = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, 0);
            SavesManager.Profile.ChangeXpPoints(-xpPoints, false);
            
            H_Core.decreaseXPonStart = false;
        }
    }

    /// <summary>
    /// Pushes profile, settings and quest values into UI and game systems. The final block, from
    /// ship parameters to the clock, runs on every call whatever flags are set.
    /// </summary>
    private static void OnAfterLoad(bool load_base, bool load_settings, bool load_quests)
    {
        if (load_base)
        {
            // Inverse of the store in Save: morale is 100 minus achievement 28, so a stored 25
            // restores morale 75.
            NewControlling.singletone.Morale.value = (int)(100 - SavesManager.Profile.achievements.achievementValues[28]);
            NewControlling.singletone.TeamPayment.text = SavesManager.Profile.teamPay.ToString();

            Analytics.singletone.DataLoad();
            Journal.singletone.Recalc_Reputation();
            NewControlling.singletone.ChangeMorale(0, 0, 0);
            ConfigPanel.Singleton.GoldOutput.text = SavesManager.Profile.goldAmount.Get().ToString();
            Explore.Singletone.ExitBoarding(false, true);
        }

        if (load_settings)
        {
            // Settings take effect immediately: antialiasing, language, stereo 3D camera values
            // and volumes. The split-vertical flag takes the same TV3DRender value as Stereo3D.
            QualitySettings.antiAliasing = SavesManager.Instance.Settings.antiAliasing;
            H_Localization.LoadLanguages();
            H_Localization.SetLang(SavesManager.Instance.Settings.lang);
            H_camera.Stereo3D = SavesManager.Instance.Settings.TV3DRender;
            H_camera.Stereo3D_eyeDst = SavesManager.Instance.Settings.eyeDistance;
            H_camera.Stereo3D_depth = SavesManager.Instance.Settings.addDepth;
            H_camera.Stereo3D_splitVertical = SavesManager.Instance.Settings.TV3DRender;

            // The current camera, if there is one, is told to reset its stereo setup after the
            // values change.
            if (H_camera.CurCamera != null)
            {
                H_camera.CurCamera.ResetStereo3D();
            }

            // Volumes are rounded to whole numbers before being applied; for example, 63.6 becomes
            // 64.
            H_Settings.singletone.SetGlobalVolumeGame(Mathf.Round(SavesManager.Instance.Settings.soundVolume));
            H_Settings.singletone.SetGlobalVolumeMusic(Mathf.Round(SavesManager.Instance.Settings.musicVolume));
        }

        if (load_quests)
        {
            H_Core.ActivateDlcQuests();
        }

        ConfigPanel.CalculateShipParametrs();
        // The player name passes through H_Localization.AntiBlackword before it is stored for
        // sending.
        H_profile.SENDPlayerName = H_Localization.AntiBlackword(SavesManager.Profile.playerName);
        H_UI_Resizer.singletone.CallFixedUpdate();
        SavesManager.Profile.RefreshPiastresView();

        ConfigPanel.Singleton.RefreshXpPointsView();

        // Ship HP arrays are indexed from 0 while CaseIndex is offset by one, so case 1 reads
        // element 0.
        T_Core.MyShip.case_HP = SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1];
        T_Core.MyShip.parus_HP = SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1];

        // The clock shows whole hours only; a map time of 13.7 gives "13:00".
        int hour = (int)SavesManager.Profile.map.time;
        NewGlobalMap.singletone.Timer.text = hour.ToString("0") + ":00";
    }

    /// <summary>
    /// Settings are converted first and also fill profile fields such as the player name. The
    /// profile comes next, and it sets the map number that LoadMap needs later. Events come last.
    /// Each reader resets saveIndex for its own line list.
    /// </summary>
    public static void LoadOldSaves(SaveDataProfile profile, SaveDataSettings settings, SaveDataEvents events)
    {
        ConvertOldSettings(profile, settings);
        ConvertOldProfile(profile);
        ConvertOldEvents(events);
    }

    /// <summary>
    /// Converts nw_save2.save, a text file read fully into memory, into both the live events and
    /// the SaveDataEvents list. Each event takes its values in list order, so the file must list
    /// events in the same order as NewEventsList.
    /// </summary>
    private static void ConvertOldEvents(SaveDataEvents events)
    {
        if (File.Exists(GetPersistentFilePath("nw_save2.save")))
        {
            StreamReader qstFile = File.OpenText(GetPersistentFilePath("nw_save2.save"));
            List<string> questinableData = new List<string>(3000);

            while (!qstFile.EndOfStream)
            {
                questinableData.Add(qstFile.ReadLine());
            }
            qstFile.Close();

            saveIndex = 0;

            bool firstTime = true;
            // Used here only as the receiver of LoadOldSave calls, which are passed the line list
            // and the shared cursor.
            int_z zero = (int_z)0;

            for (int i = 0; i < Events.Singletone.NewEventsList.Count; i++)
            {
                NewEvent newEvent = Events.Singletone.NewEventsList[i];

                // Reading stops at the first event whose EXE read leaves the cursor at or past the
                // end. That event and all later ones keep their fields from the EXE value onward
                // and are not added to the result.
                newEvent.EXE = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
                if (saveIndex >= questinableData.Count)
                {
                    Debug.Log("NO DATA FOR THIS QWEST YET!");
                    break;
                }
                newEvent.debug_EXE = newEvent.EXE.Get();
                newEvent.ENABLE = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
                newEvent.DaysTo_Block = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
                newEvent.DaysTo_Unblock = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
                // Uses bool.Parse, which throws FormatException on the empty string returned once
                // the lines run out.
                newEvent.NewQwestInJournal = bool.Parse(GetDataFromStringArr(questinableData));
                //ответ на вопрос: показать на экране?
                if (firstTime)
                {
                    bool showOnMap = false;

                    // Some files have a ShowOnMap line and some do not. If the first attempt does
                    // not parse as a bool, that line belongs to the next field, so the cursor
                    // steps back and no later event looks for it. While parsing succeeds, every
                    // event reads one such line.
                    if (bool.TryParse(GetDataFromStringArr(questinableData), out showOnMap))
                    {
                        newEvent.ShowOnMap = showOnMap;
                    }
                    else
                    {
                        firstTime = false;
                        --saveIndex;
                    }
                }

                SaveDataEvent saveDataEvent = new SaveDataEvent(newEvent.ID, 
                                                                newEvent.ENABLE == 1, 
                                                                newEvent.EXE, 
                                                                newEvent.DaysTo_Block, 
                                                                newEvent.DaysTo_Unblock, 
                                                                newEvent.NewQwestInJournal, 
                                                                newEvent.ShowOnMap);

                SaveDataCommand[] commands = new SaveDataCommand[newEvent.SCR.Count];

                for (int j = 0; j < newEvent.SCR.Count; j++)
                {
                    // Steps after the current EXE position have their visual components hidden.
                    if (newEvent.SCR[j].visualComponent!=null && j > newEvent.EXE.Get())
                    {
                        newEvent.SCR[j].visualComponent.SetActive(false);
                    }
                    // Fields holding -1 in the event definition are skipped: no line is read for
                    // them, and they stay -1.
                    if ((int)newEvent.SCR[j].param_int_save != -1)
                    {
                        newEvent.SCR[j].param_int_save = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
                    }
                    if ((int)newEvent.SCR[j].param_journ_save != -1)
                    {
                        newEvent.SCR[j].param_journ_save = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
                    }

                    if (newEvent.SCR[j].param_bool.Count > 0)
                    {
                        // Reads one line per entry of param_bool, so the list length in the
                        // definition must match the file.
                        for (int ound = 0; ound < newEvent.SCR[j].param_bool.Count; ound++)
                        {
                            newEvent.SCR[j].param_bool[ound] = bool.Parse(GetDataFromStringArr(questinableData));
                        }
                    }

                    commands[j] = new SaveDataCommand(newEvent.SCR[j].param_int_save,
                                                      newEvent.SCR[j].param_journ_save,
                                                      newEvent.SCR[j].param_bool);
                }

                saveDataEvent.commands = commands;
                events.events.Add(saveDataEvent);
            }
        }
    }

    /// <summary>
    /// Converts nw_settings.save, a text file with one value per line in a fixed order, into
    /// settings and a few profile fields. Autoshoot and clickToSwim are stored inverted, so a file
    /// line "False" turns autoshoot on. Everything after the network region forms a tail, and the
    /// tail's length decides which further fields are present.
    /// </summary>
    private static void ConvertOldSettings(SaveDataProfile profile, SaveDataSettings settings)
    {
        if (File.Exists(GetPersistentFilePath("nw_settings.save")))
        {
            StreamReader fileInput = File.OpenText(GetPersistentFilePath("nw_settings.save"));

            profile.playerName = fileInput.ReadLine();
            settings.language = (GameLanguage)int.Parse(fileInput.ReadLine());
            settings.mainCameraSensitivity = float.Parse(fileInput.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
            settings.cinematicCameraDuration = int.Parse(fileInput.ReadLine());
            settings.lockCursorInWindow = bool.Parse(fileInput.ReadLine());
            settings.mapTimeSpeed = float.Parse(fileInput.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
            settings.musicVolume = float.Parse(fileInput.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
            settings.soundVolume = float.Parse(fileInput.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
            // The music and sound toggles in the mobile settings UI are switched on only for
            // volumes above 0.
            Settings_mobile.singletone.MusToggle.isOn = settings.musicVolume > 0;
            Settings_mobile.singletone.SndToggle.isOn = settings.soundVolume > 0;
            settings.autoshoot = !bool.Parse(fileInput.ReadLine());
            settings.cameraFollow = bool.Parse(fileInput.ReadLine());
            settings.clickToSwim = !bool.Parse(fileInput.ReadLine());
            settings.difficulty = float.Parse(fileInput.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
            settings.invertedX = bool.Parse(fileInput.ReadLine());
            settings.invertedY = bool.Parse(fileInput.ReadLine());
            settings.invertedZoom = bool.Parse(fileInput.ReadLine());
            settings.touchControls = bool.Parse(fileInput.ReadLine());
            settings.touchControls = true;
            bool doUseThrottle = bool.Parse(fileInput.ReadLine());
            settings.waterQuality = int.Parse(fileInput.ReadLine());
            settings.UISize = int.Parse(fileInput.ReadLine());
            settings.wheelEnabled = bool.Parse(fileInput.ReadLine());
            profile.tutorialAsked = bool.Parse(fileInput.ReadLine());
            profile.difficultyAsked = bool.Parse(fileInput.ReadLine());

            // Key bindings 0 to 39 come from this fixed block. Bindings 40 to 43 come from the
            // tail in the igor layout.
            for (int i = 0; i < 40; i++)
            {
                settings.keys[i] = int.Parse(fileInput.ReadLine());
            }

            settings.TV3DRender = bool.Parse(fileInput.ReadLine());
            settings.eyeDistance = float.Parse(fileInput.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
            settings.addDepth = float.Parse(fileInput.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));

            settings.antiAliasing = int.Parse(fileInput.ReadLine());
            QualitySettings.antiAliasing = settings.antiAliasing;
            settings.networkAutofind = bool.Parse(fileInput.ReadLine());
            settings.networkOpenGame = bool.Parse(fileInput.ReadLine());
            settings.networkAllAlly = bool.Parse(fileInput.ReadLine());
            settings.networkRegion = int.Parse(fileInput.ReadLine());

            List<string> questinableData = new List<string>();
            while (!fileInput.EndOfStream)
            {
                questinableData.Add(fileInput.ReadLine());
            }

            fileInput.Close();

            // A file without a tail stops here, and the tutorial, gamepad, play time and purchase
            // fields keep the values already in the passed records.
            if (questinableData.Count == 0)
            {
                return;
            }

            bool grigoriy = false;
            bool boba = false;
            bool igor = true;
            bool old_boba = false;

            Debug.Log("questinableData.Count="+questinableData.Count);
            // Tail length selects the layout. With 31 lines, igor stays on and old_boba is added:
            // 1 lightnings, 24 gamepad, 1 shadows, 1 play time and 4 keys make 31. With 73 lines,
            // grigoriy and boba apply. With exactly 10 lines, or more than 30 other than 31 and
            // 73, only grigoriy applies. Any other length uses igor only.
            if (questinableData.Count == 31)
            {
                old_boba = true;
            }
            else if (questinableData.Count == 73)
            {
                boba = true;
                grigoriy = true;
                igor = false;
            }
            else if (questinableData.Count > 30 || questinableData.Count == 10)
            {
                grigoriy = true;
                igor = false;
            }                       

            saveIndex = 0;

            if (grigoriy)
            {
                // Ten tutorial lines: nine bools, then the step value. A 10-line tail is used up
                // here, so the play-time read below gets an empty string and timeInGame becomes
                // TimeSpan.Zero.
                settings.tutorial.TUT_shooting = bool.Parse(GetDataFromStringArr(questinableData));
                settings.tutorial.TUT_town_go = bool.Parse(GetDataFromStringArr(questinableData));
                settings.tutorial.TUT_team_main = bool.Parse(GetDataFromStringArr(questinableData));

                // A true TUT_team_main also sets TUT_mail; a false one leaves TUT_mail as it was.
                if (settings.tutorial.TUT_team_main)
                {
                    settings.tutorial.TUT_mail = true;
                }
                settings.tutorial.TUT_team_toverna = bool.Parse(GetDataFromStringArr(questinableData));
                settings.tutorial.TUT_team_upgrade = bool.Parse(GetDataFromStringArr(questinableData));
                settings.tutorial.TUT_swimming = bool.Parse(GetDataFromStringArr(questinableData));
                settings.tutorial.TUT_journal = bool.Parse(GetDataFromStringArr(questinableData));
                settings.tutorial.TUT_battle_event = bool.Parse(GetDataFromStringArr(questinableData));
                settings.tutorial.TUT_market = bool.Parse(GetDataFromStringArr(questinableData));
                settings.tutorial.step = float.Parse(GetDataFromStringArr(questinableData));
            }

            if (igor)
            {
                // Each igor field is read only while lines remain, so a short tail leaves the
                // remaining fields unchanged instead of failing.
                if (saveIndex < questinableData.Count)
                {
                    settings.lightnings = bool.Parse(GetDataFromStringArr(questinableData));
                }
                for (int i = 0; i < 24; i++)
                {
                    if (saveIndex < questinableData.Count)
                    {
                        settings.gamepadMap[i] = int.Parse(GetDataFromStringArr(questinableData));
                    }
                }
                if (saveIndex < questinableData.Count)
                {
                    settings.shadowsOnLand = bool.Parse(GetDataFromStringArr(questinableData));
                }
            }

            if (grigoriy || old_boba)
            {
                // A missing or unreadable play time falls back to TimeSpan.Zero instead of
                // throwing.
                if(!TimeSpan.TryParse(GetDataFromStringArr(questinableData), out settings.timeInGame))
                {
                    settings.timeInGame = TimeSpan.Zero;
                }
            }

            // Purchase, analytics and advertising fields. Most reads are guarded one by one, so a
            // tail that ends early leaves later fields unchanged.
            if (boba)
            {
                int_z zero = (int_z)0;
                if (saveIndex < questinableData.Count)
                {
                    profile.purchases.mapsPurchased = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
                }
                if (saveIndex < questinableData.Count)
                {
                    profile.purchases.shipsPurchased = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
                }
                if (saveIndex < questinableData.Count)
                {
                    profile.purchases.legendsPurchased = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
                }
                if (saveIndex < questinableData.Count)
                {
                    profile.purchases.fullVersionPurchased = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
                }
                if (saveIndex < questinableData.Count)
                {
                    profile.purchases.noAdsPurchased = (int_z)zero.LoadOldSave(questinableData, ref saveIndex);
                }
                if (saveIndex < questinableData.Count)
                {
                    // wasGoldPurchased is true only when the stored value equals 1.
                    profile.purchases.wasGoldPurchased = 1 == zero.LoadOldSave(questinableData, ref saveIndex);
                }
                if (saveIndex < questinableData.Count)
                {
                    profile.analitics.battlesLost = int.Parse(GetDataFromStringArr(questinableData));
                }
                if (saveIndex < questinableData.Count)
                {
                    profile.analitics.battlesStarted = int.Parse(GetDataFromStringArr(questinableData));
                }
                if (saveIndex < questinableData.Count)
                {
                    profile.analitics.artefactsCount = int.Parse(GetDataFromStringArr(questinableData));
                }
                if (saveIndex < questinableData.Count)
                {
                    profile.advertisements.freeUsageTimePercs = float.Parse(GetDataFromStringArr(questinableData));
                }
                if (saveIndex < questinableData.Count)
                {
                    profile.advertisements.freeUsageTimeSpeedUp = float.Parse(GetDataFromStringArr(questinableData));
                }

                float x = 0f;

                // purchaseSum uses TryParse without a cursor check, so a missing line gives an
                // empty string and leaves it unchanged.
                if (float.TryParse(GetDataFromStringArr(questinableData), out x))
                {
                    profile.analitics.purchaseSum = x;
                }
                if (saveIndex < questinableData.Count)
                {
                    profile.analitics.resetsMade = int.Parse(GetDataFromStringArr(questinableData));
                }
                if (saveIndex < questinableData.Count)
                {
                    profile.analitics.sessionNumber = int.Parse(GetDataFromStringArr(questinableData));
                }
                if (saveIndex < questinableData.Count)
                {
                    profile.analitics.timesPurchased = int.Parse(GetDataFromStringArr(questinableData));
                }
                if (saveIndex < questinableData.Count)
                {
                    profile.advertisements.wasInShop = bool.Parse(GetDataFromStringArr(questinableData));
                }
                if (saveIndex < questinableData.Count)
                {
                    profile.advertisements.messagesHealLeft = int.Parse(GetDataFromStringArr(questinableData));
                }
                if (saveIndex < questinableData.Count)
                {
                    profile.advertisements.messagesPercLeft = int.Parse(GetDataFromStringArr(questinableData));
                }
                if (saveIndex < questinableData.Count)
                {
                    profile.advertisements.messagesSpeedUpLeft = int.Parse(GetDataFromStringArr(questinableData));
                }
            }

            if (igor)
            {
                // Keys 40 to 43 come last in the igor layout.
                for (int i = 40; i < 44; i++)
                {
                    if (saveIndex < questinableData.Count)
                    {
                        settings.keys[i] = int.Parse(GetDataFromStringArr(questinableData));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the line at saveIndex and moves the shared cursor one step. Past the end it returns
    /// an empty string without moving, so every later read also gets an empty string.
    /// </summary>
    private static string GetDataFromStringArr(List<string> stringArr)
    {
        if (saveIndex >= stringArr.Count)
        {
            return string.Empty;
        }
        string s = stringArr[saveIndex];
        saveIndex++;
        return s;
    }

    /// <summary>
    /// Converts two old files into the profile. nw_p1.save is scanned line by line for a marker
    /// line that sets the profile's DLC unlock value and both DLC flags, then runs their enable
    /// callbacks. nw_save0.save is a long fixed sequence of values followed by an optional tail.
    /// </summary>
    private static void ConvertOldProfile(SaveDataProfile profile)
    {
        string SaveAsset_FINAL = GetPersistentFilePath("nw_p1.save");

        if (File.Exists(SaveAsset_FINAL))
        {
            using (StreamReader stringReader = new StreamReader(SaveAsset_FINAL))
            {
                while (stringReader.Peek() != -1)
                {
                    switch (stringReader.ReadLine())
                    {
                        case "chptd1":

                            profile.purchases.dlc_unlock = (int_z)1;
                            H_Core.DLC_LANDING = H_Core.DLC_CHINE = true;
                            H_Core.OnDlc1Enabled();
                            H_Core.OnDlc2Enabled();
                            break;
                    }
                }
            }
        }


        string SaveAsset_ASTRA = GetPersistentFilePath("nw_save0.save");

        if (File.Exists(SaveAsset_ASTRA))
        {
            // The fixed part is read strictly in order, so each loop count below must match the
            // file exactly: 10 trophies, 10 ship HP pairs, 30 achievements, 9 fractions, 64 slots
            // and 1200 item entries of count, product and location.
            StreamReader fileInput1 = File.OpenText(GetPersistentFilePath("nw_save0.save"));

            int_z dataKeeper = (int_z)0;
            profile.respawnPosX = float.Parse(fileInput1.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
            profile.respawnPosX = float.Parse(fileInput1.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
            profile.respawnMap = int.Parse(fileInput1.ReadLine());
            profile.skills.repairValue = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.skills.repairLimit = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.skills.healChance = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.skills.healAuto = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.skills.shootDistance = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.skills.shootPrecision = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.skills.artefactEnergy = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.skills.artefactPower = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.skills.sailsManeurity = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.skills.sailsSpeed = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.skills.abordageDefence = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.skills.abordageDamage = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.currentArtefactPower = int.Parse(fileInput1.ReadLine());
            profile.lastVisitedTown = fileInput1.ReadLine();
            for (int i = 0; i < 10; i++)
            {
                profile.trophyCounter[i] = (int_z)dataKeeper.LoadOldSave(fileInput1);
            }
            profile.map.year = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.map.month = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.map.day = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.depositAmount = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.map.time = float.Parse(fileInput1.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
            profile.map.currentMapNumber = int.Parse(fileInput1.ReadLine());
            profile.goldAmount = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.piastresAmount = (int_z)dataKeeper.LoadOldSave(fileInput1);
            // Ship HP is stored as interleaved case and sails pairs for ships 0 to 9. Ships 10 to
            // 19 come from the tail.
            for (int i = 0; i < 10; i++)
            {
                profile.shipCaseHP[i] = (int_z)dataKeeper.LoadOldSave(fileInput1);
                profile.shipSailsHP[i] = (int_z)dataKeeper.LoadOldSave(fileInput1);
            }
            profile.statistics.HAWK_far_shoot = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.statistics.RAM_hits = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.statistics.SPIDER_knipp_canonb = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.statistics.SNAKE_pois_canonb = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.statistics.distancePassed = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.statistics.questsDone = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.statistics.legendsDone = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.statistics.totalGold = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.statistics.totalTrade = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.statistics.canonballsShoot = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.statistics.canonballsMiss = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.statistics.kills = (int_z)dataKeeper.LoadOldSave(fileInput1);

            profile.statistics.lose = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.statistics.abordagesTotal = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.statistics.abordagesFailed = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.statistics.timesEscaped = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.statistics.towersDestroyed = (int_z)dataKeeper.LoadOldSave(fileInput1);
            profile.statistics.monstersKilled = (int_z)dataKeeper.LoadOldSave(fileInput1);

            for (int i = 0; i < 30; i++)
            {
                profile.achievements.achievementValues[i] = (int_z)dataKeeper.LoadOldSave(fileInput1);
            }
            for (int i = 0; i < 9; i++)
            {
                profile.fractions.fractionToPlayer[i] = (int_z)dataKeeper.LoadOldSave(fileInput1);
            }
            // Every slot is first marked as bought. Only a slot whose perk link points to its own
            // index, and whose type is none of the three officer types, has its own bought line in
            // the file, and that line then overrides the mark.
            for (int i = 0; i < 64; i++)
            {
                profile.allSlotsEqIndx[i] = (int_z)dataKeeper.LoadOldSave(fileInput1);
                ConfigPanel.Singleton.AllSlots_New[i].BuyedPerkSlot = true;


                if (ConfigPanel.Singleton.AllSlots_New[i].MyPerkLink_1 == ConfigPanel.Singleton.AllSlots_New[i].Auto_InedxNumber || ConfigPanel.Singleton.AllSlots_New[i].MyPerkLink_2 == ConfigPanel.Singleton.AllSlots_New[i].Auto_InedxNumber)
                {
                    if (ConfigPanel.Singleton.AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Abordage && ConfigPanel.Singleton.AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Canon && ConfigPanel.Singleton.AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Parus)
                    {
                        ConfigPanel.Singleton.AllSlots_New[i].BuyedPerkSlot = bool.Parse(fileInput1.ReadLine());
                    }
                }
            }
            for (int i = 0; i < 1200; i++)
            {
                profile.itemCount[i] = (int_z)dataKeeper.LoadOldSave(fileInput1);
                profile.itemProduct[i] = (int_z)dataKeeper.LoadOldSave(fileInput1);
                profile.itemWhere[i] = (int_z)dataKeeper.LoadOldSave(fileInput1);
            }

            // The remaining lines form the tail. An empty tail leaves teamPay, play time and the
            // extra ship HP unchanged.
            List<string> questinableData = new List<string>(321);
            while (!fileInput1.EndOfStream)
            {
                questinableData.Add(fileInput1.ReadLine());
            }
            fileInput1.Close();

            if (questinableData.Count == 0)
            {
                return;
            }

            bool fixUpgrade = false;
            bool totemFix = false;
            bool hasNewFileSize = true;

            // Tail length picks the layout: exactly 10 lines carry play time and rate-me timing,
            // exactly 3 carry the same without the new block, and other lengths carry totem buffs
            // and extra ship HP.
            if (questinableData.Count == 10)
            {
                fixUpgrade = true;
                hasNewFileSize = false;
            }
            if (questinableData.Count == 3)
            {
                totemFix = true;
                hasNewFileSize = false;
            }

            saveIndex = 0;

            // teamPay is the first tail line in every layout.
            if (saveIndex < questinableData.Count)
            {
                profile.teamPay = int.Parse(GetDataFromStringArr(questinableData));
            }

            // Play time and the rate-me delay are read only in the 10-line and 3-line layouts.
            if (fixUpgrade || totemFix)
            {
                if (saveIndex < questinableData.Count)
                {
                    H_Core.mainGameplayTimeInSave = float.Parse(GetDataFromStringArr(questinableData));
                }

                float timeToShow = 1800f;

                // A rate-me delay saved in PlayerPrefs takes precedence over the file value and is
                // deleted, so it is used only once. Without either source, 1800 is used.
                if(PlayerPrefs.HasKey("RateMeDialog.TimeToShow"))
                {
                    timeToShow = PlayerPrefs.GetFloat("RateMeDialog.TimeToShow", 1800f);
                    PlayerPrefs.DeleteKey("RateMeDialog.TimeToShow");                    
                }
                else if (saveIndex < questinableData.Count)
                {
                    timeToShow = float.Parse(GetDataFromStringArr(questinableData));
                }

                NEW_UI_aditional.singletne.UI_RateMeDialog.TimeToShow = timeToShow;
            }
            // Other tail lengths carry 20 totem buffs, then ship 10's case HP, then case and sails
            // pairs for ships 11 to 19, each read only while lines remain.
            if (hasNewFileSize)
            {
                for (int i = 0; i < 20; i++)
                {
                    if (saveIndex < questinableData.Count)
                    {
                        profile.totemBuffs[i] = (int_z)dataKeeper.LoadOldSave(questinableData, ref saveIndex);
                    }
                }

                if (saveIndex < questinableData.Count)
                {
                    profile.shipCaseHP[10] = (int_z)dataKeeper.LoadOldSave(questinableData, ref saveIndex);
                }
                // A missing or zero case HP for ship 10 becomes 10000.
                if ((int)profile.shipCaseHP[10] == 0)
                {
                    profile.shipCaseHP[10] = (int_z)10000;
                }
                for (int i = 11; i < 20; i++)
                {
                    if (saveIndex < questinableData.Count)
                    {
                        profile.shipCaseHP[i] = (int_z)dataKeeper.LoadOldSave(questinableData, ref saveIndex);
                    }
                    if (saveIndex < questinableData.Count)
                    {
                        profile.shipSailsHP[i] = (int_z)dataKeeper.LoadOldSave(questinableData, ref saveIndex);
                    }
                }
            }
        }
    }

    public static void PROCREATE_FILES(bool ResetSaves = false)
    {      
    }    
}
