/*
 * Applies a cloud save given as an array of strings. Element 0 holds the played time, element 2
 * the profile fields, element 4 the quest state, and elements from 5 on the per-map save files.
 * LoadCloudData goes ahead only when the cloud time is not behind the local time. It then builds a
 * new profile, restores quests and map files, sets up the map and reloads and saves globally. The
 * field parsers share the static cursor index, which each of them resets. GetDataFromStringArr
 * advances it, so fields must be read in exactly the order they were written.
 */
using System;
using System.IO;
using UnityEngine;

public static class OldCloudSaves {

    private const char charForSplit = ';';
    private const char charForSplitInside = '/';
    /// <summary>
    /// Shared read position into the current split array; LoadBaseCloud and LoadQuestsCloud reset
    /// it to 0 before reading.
    /// </summary>
    private static int index;

    /// <summary>
    /// Returns true when the cloud data was applied and false when local data is kept or an
    /// InvalidCastException forced a full local reload. A malformed element 0 makes TimeSpan.Parse
    /// throw before any try block.
    /// </summary>
    public static bool LoadCloudData(string[] cloudDataSplit) {
        TimeSpan cloudGameTime = TimeSpan.Parse(cloudDataSplit[0]);
        TimeSpan localGameTime = GetLocalGameTime();

        Debug.Log($"cloudGameTime={cloudGameTime}, localGameTime={localGameTime}");

        // Equal times fall through, so a tie is resolved in favour of the cloud.
        if (localGameTime > cloudGameTime) {
            Debug.Log("Using local saves");
            return false;
        }

        H_Core.timeInGame = cloudGameTime;
        Debug.Log("Using cloud saves");
        SavesManager.Instance.Settings.timeInGame = cloudGameTime;

        Debug.Log("!!Tempest data is started to load");
        try {
            Debug.Log("!!Tempest cloud data base");
            // A new profile gets CheckValues defaults first. If LoadBaseCloud throws partway
            // through, the fields read so far stay, the rest keep their defaults, and the profile
            // is installed anyway.
            var profile = new SaveDataProfile();
            profile.CheckValues();
            try {
                LoadBaseCloud(cloudDataSplit[2], profile);
            }
            catch (Exception ex) {
                Debug.LogError(ex);
            }
            SavesManager.Instance.SetProfile(profile);

            Debug.Log("!!Tempest cloud data quests");
            try {
                LoadQuestsCloud(cloudDataSplit[4]);
            }
            catch (Exception ex) {
                Debug.LogError(ex);
            }

            // A player ship is created only when none exists; its second argument is a random
            // number from -49999998 to -1, because the integer Random.Range excludes its maximum.
            if (T_Core.MyShip == null) {
                T_Core.MySelf.InitShipAsPlayer(0,
                    -UnityEngine.Random.Range(1, 49999999),
                    ConfigPanel.FlagIndex,
                    ConfigPanel.FracIndex,
                    0, 0, 180, true);
            }

            Debug.Log("!!Tempest cloud data map");
            try {
                // LoadMaps gets the whole array, since it reads every element from index 5 on.
                LoadMaps(cloudDataSplit);
            }
            catch (Exception ex) {
                Debug.LogError(ex);
            }

            float X = 0;
            float Z = 0;
            // LoadMap fills X and Z, which are then passed on to AfterLoadSetup.
            SaveLoadUtils.LoadMap(ref X, ref Z);
            SaveLoadUtils.AfterLoadSetup(true, true, true, true, X, Z);
        }
        catch (InvalidCastException) {
            H_Core.GLOBAL_LOAD(true, true, true, true);
            return false;
        }

        // After a successful load the tutorial is left and MyShip is cleared. The tutorial flags
        // are then set, a partial GLOBAL_LOAD runs, and all four parts are saved.
        if (TUT.TUT_enabled) {
            TUT.singletone.ExitTutorial();
            T_Core.MyShip = null;
        }
        H_Core.isTutorEnabled = false;
        SetTutorCloud();
        H_Core.GLOBAL_LOAD(false, false, true, false);
        H_Core.GLOBAL_SAVE(true, true, true, true);
        H_Core.DisableTimeScale();
        Debug.Log("!!Tempest data is loaded");
        return true;
    }

    /// <summary>
    /// Reads a fixed, ordered field list split on '/'. A missing field comes back as an empty
    /// string, so int.Parse throws a FormatException, which ends the method; LoadCloudData catches
    /// it. The fixed part holds 10 trophies, 10 hull and sail pairs, 30 achievements, 9 fractions,
    /// 64 slots and 1200 item triples.
    /// </summary>
    public static void LoadBaseCloud(string cloudDataSplit, SaveDataProfile profile) {
        index = 0;
        string[] split = cloudDataSplit.Split('/');
        // Float fields replace H_Core.rep_it with H_Core.rep_on before float.Parse.
        profile.respawnPosX = float.Parse(GetDataFromStringArr(split).Replace(H_Core.rep_it, H_Core.rep_on));
        profile.respawnPosX = float.Parse(GetDataFromStringArr(split).Replace(H_Core.rep_it, H_Core.rep_on));
        profile.respawnMap = int.Parse(GetDataFromStringArr(split));
        //skills
        profile.skills.repairValue = int.Parse(GetDataFromStringArr(split));
        profile.skills.repairLimit = int.Parse(GetDataFromStringArr(split));
        profile.skills.healChance = int.Parse(GetDataFromStringArr(split));
        profile.skills.healAuto = int.Parse(GetDataFromStringArr(split));
        profile.skills.shootDistance = int.Parse(GetDataFromStringArr(split));
        profile.skills.shootPrecision = int.Parse(GetDataFromStringArr(split));
        profile.skills.artefactEnergy = int.Parse(GetDataFromStringArr(split));
        profile.skills.artefactPower = int.Parse(GetDataFromStringArr(split));
        profile.skills.sailsManeurity = int.Parse(GetDataFromStringArr(split));
        profile.skills.sailsSpeed = int.Parse(GetDataFromStringArr(split));
        profile.skills.abordageDefence = int.Parse(GetDataFromStringArr(split));
        profile.skills.abordageDamage = int.Parse(GetDataFromStringArr(split));

        profile.currentArtefactPower = int.Parse(GetDataFromStringArr(split));
        profile.lastVisitedTown = GetDataFromStringArr(split);

        //трофеи
        for (int i = 0; i < 10; i++) {
            profile.trophyCounter[i] = int.Parse(GetDataFromStringArr(split));
        }

        profile.map.year = int.Parse(GetDataFromStringArr(split));
        profile.map.month = int.Parse(GetDataFromStringArr(split));
        profile.map.day = int.Parse(GetDataFromStringArr(split));

        profile.depositAmount = int.Parse(GetDataFromStringArr(split));
        profile.map.time = float.Parse(GetDataFromStringArr(split).Replace(H_Core.rep_it, H_Core.rep_on));
        profile.map.currentMapNumber = int.Parse(GetDataFromStringArr(split));
        profile.goldAmount = int.Parse(GetDataFromStringArr(split));
        profile.piastresAmount = int.Parse(GetDataFromStringArr(split));
        for (int i = 0; i < 10; i++) {
            profile.shipCaseHP[i] = int.Parse(GetDataFromStringArr(split));
            profile.shipSailsHP[i] = int.Parse(GetDataFromStringArr(split));
        }

        profile.statistics.HAWK_far_shoot = int.Parse(GetDataFromStringArr(split));
        profile.statistics.RAM_hits = int.Parse(GetDataFromStringArr(split));
        profile.statistics.SPIDER_knipp_canonb = int.Parse(GetDataFromStringArr(split));
        profile.statistics.SNAKE_pois_canonb = int.Parse(GetDataFromStringArr(split));
        profile.statistics.distancePassed = int.Parse(GetDataFromStringArr(split));
        profile.statistics.questsDone = int.Parse(GetDataFromStringArr(split));
        profile.statistics.legendsDone = int.Parse(GetDataFromStringArr(split));
        profile.statistics.totalGold = int.Parse(GetDataFromStringArr(split));
        profile.statistics.totalTrade = int.Parse(GetDataFromStringArr(split));
        profile.statistics.canonballsShoot = int.Parse(GetDataFromStringArr(split));
        profile.statistics.canonballsMiss = int.Parse(GetDataFromStringArr(split));
        profile.statistics.kills = int.Parse(GetDataFromStringArr(split));
        profile.statistics.lose = int.Parse(GetDataFromStringArr(split));
        profile.statistics.abordagesTotal = int.Parse(GetDataFromStringArr(split));
        profile.statistics.abordagesFailed = int.Parse(GetDataFromStringArr(split));
        profile.statistics.timesEscaped = int.Parse(GetDataFromStringArr(split));
        profile.statistics.towersDestroyed = int.Parse(GetDataFromStringArr(split));
        profile.statistics.monstersKilled = int.Parse(GetDataFromStringArr(split));

        for (int i = 0; i < 30; i++) {
            profile.achievements.achievementValues[i] = int.Parse(GetDataFromStringArr(split));
        }

        for (int i = 0; i < 9; i++) {
            profile.fractions.fractionToPlayer[i] = int.Parse(GetDataFromStringArr(split));
        }

        // Every slot first gets BuyedPerkSlot set to true. Only slots whose perk link equals their
        // own Auto_InedxNumber, and that are not officer slots, read an extra bool token. The
        // number of tokens per slot therefore varies, and ConfigPanel.Singleton must hold at least
        // 64 slots.
        for (int i = 0; i < 64; i++) {
            profile.allSlotsEqIndx[i] = int.Parse(GetDataFromStringArr(split));
            ConfigPanel.Singleton.AllSlots_New[i].BuyedPerkSlot = true;
            if (ConfigPanel.Singleton.AllSlots_New[i].MyPerkLink_1 == ConfigPanel.Singleton.AllSlots_New[i].Auto_InedxNumber ||
                ConfigPanel.Singleton.AllSlots_New[i].MyPerkLink_2 == ConfigPanel.Singleton.AllSlots_New[i].Auto_InedxNumber) {
                if (ConfigPanel.Singleton.AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Abordage &&
                    ConfigPanel.Singleton.AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Canon &&
                    ConfigPanel.Singleton.AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Parus) {
                    ConfigPanel.Singleton.AllSlots_New[i].BuyedPerkSlot = bool.Parse(GetDataFromStringArr(split));
                }
            }
        }

        //Предметы 
        for (int i = 0; i < 1200; i++) {
            profile.itemCount[i] = int.Parse(GetDataFromStringArr(split));
            profile.itemProduct[i] = int.Parse(GetDataFromStringArr(split));
            profile.itemWhere[i] = int.Parse(GetDataFromStringArr(split));
        }

        bool adress_1 = true;
        bool adress_2 = false;
        //DLC
        int useNextData = split.Length - index;
        // When exactly five tokens remain, they are scanned for the marker. If it is found, the
        // DLC flags are set and the method returns, skipping the optional tail. If not, index ends
        // at split.Length and every guarded read below is skipped.
        if(useNextData == 5)
        {
            while (index < split.Length)
            {
                if (GetDataFromStringArr(split).Contains("chptd1"))
                {
                    SavesManager.Profile.purchases.dlc_unlock = 1;
                    H_Core.DLC_LANDING = H_Core.DLC_CHINE = true;
                    H_Core.OnDlc1Enabled();
                    H_Core.OnDlc2Enabled();

                    return;
                }
            }

        }

        // From here, reads are guarded by index < split.Length, so a shorter string leaves the
        // remaining fields at their CheckValues defaults.
        if (index < split.Length) {
            profile.teamPay = int.Parse(GetDataFromStringArr(split));
        }

        //analitics
        if (adress_1) {
            //analitics
            if (index < split.Length)
                profile.analitics.battlesLost = int.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.analitics.battlesStarted = int.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.analitics.artefactsCount = int.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.advertisements.freeUsageTimePercs = float.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.advertisements.freeUsageTimeSpeedUp = float.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.purchases.mapsPurchased = int.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.purchases.shipsPurchased = int.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.purchases.legendsPurchased = int.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.purchases.fullVersionPurchased = int.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.purchases.noAdsPurchased = int.Parse(GetDataFromStringArr(split));
            // Only the value 1 counts as true; any other integer gives false.
            if (index < split.Length)
                profile.purchases.wasGoldPurchased = int.Parse(GetDataFromStringArr(split)) == 1 ? true : false;
            if (index < split.Length)
                profile.analitics.purchaseSum = float.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.analitics.resetsMade = int.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.analitics.sessionNumber = int.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.analitics.timesPurchased = int.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.advertisements.wasInShop = bool.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.advertisements.messagesHealLeft = int.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.advertisements.messagesPercLeft = int.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.advertisements.messagesSpeedUpLeft = int.Parse(GetDataFromStringArr(split));
            bool skiped = false;
            // Read without a guard, but TryParse turns a missing or malformed token into false.
            if (bool.TryParse(GetDataFromStringArr(split), out skiped)) {
                NEW_UI_aditional.tutorWasSkiped = skiped;
            }
            else {
                NEW_UI_aditional.tutorWasSkiped = false;
            }
        }

        for (int i = 0; i < 20; i++) {
            if (index < split.Length)
                profile.totemBuffs[i] = int.Parse(GetDataFromStringArr(split));
        }

        // Hull and sail values for slots 10 to 19 follow the first ten, which were read earlier.
        for (int i = 10; i < 20; i++)
        {
            if (index < split.Length)
                profile.shipCaseHP[i] = int.Parse(GetDataFromStringArr(split));
            if (index < split.Length)
                profile.shipSailsHP[i] = int.Parse(GetDataFromStringArr(split));
        }
        // Past the end this is an empty string, so the exact-match test below fails and the DLC
        // stays as it was.
        string col = GetDataFromStringArr(split);

        if (col == "chptd1") {
            SavesManager.Profile.purchases.dlc_unlock = 1;
            H_Core.DLC_LANDING = H_Core.DLC_CHINE = true;
            H_Core.OnDlc1Enabled();
            H_Core.OnDlc2Enabled();
        }

        if (adress_2) {
            float temp1;
            if (float.TryParse(GetDataFromStringArr(split), out temp1)) {
                profile.purchases.doublePiastresTimeRemains = temp1;
            }
            DateTime temp2;
            if (DateTime.TryParse(GetDataFromStringArr(split), out temp2)) {
                profile.saveDate = temp2;
            }
        }
    }

    /// <summary>
    /// Marks the tutorial as completed with step -1; camera rotation by mouse or touch is enabled
    /// only when the global map is not shown.
    /// </summary>
    private static void SetTutorCloud() {
        SavesManager.Instance.Settings.tutorial.Completed = true;
        SavesManager.Instance.Settings.tutorial.step = -1;
        if (!NewGlobalMap.MapShowed) {
            H_camera.CurCamera.Rot_By_LMB_or_Finger = true;
            H_camera.CurCamera.Rot_By_RMB_or_TwoFingers = true;
        }
    }

    /// <summary>
    /// Reads events in NewEventsList order: EXE, ENABLE, the two day counters and two bools, then
    /// per-stage values. When tokens run out, the empty string fails TryParse and the loop stops,
    /// leaving later events untouched. Every other field uses Parse and throws on bad data.
    /// </summary>
    public static void LoadQuestsCloud(string cloudDataSplit) {
        index = 0;
        string[] split = cloudDataSplit.Split(charForSplitInside);

        foreach (NewEvent newEvent in Events.Singletone.NewEventsList) {
            Debug.Log(newEvent.ToString());
            if (split.Length < index) {
                break;
            }
            else {
                int temp1 = 0;
                if (int.TryParse(GetDataFromStringArr(split), out temp1))
                    newEvent.EXE.Set(temp1);
                else
                    break;
                newEvent.debug_EXE = newEvent.EXE.Get();
                newEvent.ENABLE.Set(int.Parse(GetDataFromStringArr(split)));
                newEvent.DaysTo_Block.Set(int.Parse(GetDataFromStringArr(split)));
                newEvent.DaysTo_Unblock.Set(int.Parse(GetDataFromStringArr(split)));
                newEvent.NewQwestInJournal = bool.Parse(GetDataFromStringArr(split));
                newEvent.ShowOnMap = bool.Parse(GetDataFromStringArr(split));
                // Stages with an index above EXE have their visual hidden: EXE = 2 hides the
                // visuals of stages 3 and up. Stages read an int only when param_int_save or
                // param_journ_save is not NONE, plus one bool per param_bool entry, so the string
                // must match the current event definitions.
                for (int i = 0; i < newEvent.SCR.Count; i++) {
                    if (newEvent.SCR[i].visualComponent != null)
                        if (i > newEvent.EXE.Get()) {
                            newEvent.SCR[i].visualComponent.SetActive(false);
                        }
                    if (newEvent.SCR[i].param_int_save != NewStageSpecial.ParamSaves.NONE)
                        newEvent.SCR[i].param_int_save.Set(int.Parse(GetDataFromStringArr(split)));

                    if (newEvent.SCR[i].param_journ_save != NewStageSpecial.ParamSaves.NONE)
                        newEvent.SCR[i].param_journ_save.Set(int.Parse(GetDataFromStringArr(split)));

                    if (newEvent.SCR[i].param_bool.Count > 0) {
                        for (int x = 0; x < newEvent.SCR[i].param_bool.Count; x++) {
                            newEvent.SCR[i].param_bool[x] = bool.Parse(GetDataFromStringArr(split));
                        }
                    }
                }
            }
        }
    }

    public static void LoadMaps(string[] cloudDataSplit) {
        // Element i holds map i - 5 and is written to nw_save1{i-5}.save; element 7, for example,
        // goes to nw_save12.save. An empty element leaves the existing file as it is.
        for (int i = 5; i < cloudDataSplit.Length; i++) {
            int mapNumber = i - 5;
            if (string.IsNullOrEmpty(cloudDataSplit[i])) {
                continue;
            }
            string localPath = SaveLoadUtils.GetPersistentFilePath($"nw_save1{mapNumber}.save");
            try {
                // FileMode.Create overwrites the file with the decoded bytes. If Base64 decoding
                // or the write throws, the raw text is written to the same path instead.
                var bytes = Convert.FromBase64String(cloudDataSplit[i]);
                using (var s = new FileStream(localPath, FileMode.Create))
                using (var writer = new BinaryWriter(s)) {
                    writer.Write(bytes);
                }
            }
            catch (Exception ex) {
                Debug.Log("Cloud load maps exception: " + ex);
                // we can try to load it as string
                File.WriteAllText(localPath, cloudDataSplit[i]);
            }
        }
    }

    /// <summary>
    /// Once past the end, it returns an empty string without moving index, so every later call also
    /// returns empty: Parse then throws and TryParse returns false.
    /// </summary>
    private static string GetDataFromStringArr(string[] stringArr) {
        if (index >= stringArr.Length) {
            return string.Empty;
        }
        string s = stringArr[index];
        index++;
        return s;
    }

    /// <summary>
    /// Local played time is the time since H_Core.startSessionTime on the local clock, plus the
    /// stored H_Core.timeInGame.
    /// </summary>
    public static TimeSpan GetLocalGameTime() {
        return DateTime.Now - H_Core.startSessionTime + H_Core.timeInGame;
    }
}
