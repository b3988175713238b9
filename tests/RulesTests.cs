/*
 * Tests of profile and settings saving, start-up flow, world-map rules, cloud-save checks,
 * localisation, ship-list parsing, math helpers and neural-network training, each driving game
 * code and asserting one outcome. Many tests share static game state: the profile at
 * SavesManager.Profile, settings, files under Application.persistentDataPath, H_Core timers and
 * the active scene. They drive the game through inherited GameTest helpers, such as Run's steps
 * ("frames N", "key K", "call Type Method args", "quit"), ToWorldMap, SkipTutorial and PassHours.
 * Order matters inside a test: state is set, saved or stepped, then read back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BelroRa.Water.Extensions;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
    /// <summary>
    /// Each call adds a new GameObject; the profile it saves and loads is static, so every manager
    /// shares it.
    /// </summary>
    static SavesManager NewSavesManager() => new GameObject("SavesManager").AddComponent<SavesManager>();

    /// <summary>
    /// Searches every subfolder. Single throws unless exactly one profile.tsf exists, so each call
    /// also checks that no stale copy is left behind.
    /// </summary>
    static string ProfileFile() => Directory.GetFiles(Application.persistentDataPath, "profile.tsf", SearchOption.AllDirectories).Single();

    [Theory]
    [InlineData("data", false)]
    [InlineData("header", false)]
    [InlineData("crlf", true)]
    public void Job03_ProfileWithBrokenHashOrHeaderLoadsAsDefaults(string change, bool kept)
    {
        var saves = NewSavesManager();
        SavesManager.Profile.playerName = "Anne";
        saves.SaveProfile();
        var text = File.ReadAllText(ProfileFile());
        // "data" changes the saved name, and "header" replaces the first character. "crlf"
        // rewrites every line end as CRLF, which the expected result treats as harmless.
        text = change == "data" ? text.Replace("Anne", "Anna") : change == "header" ? "X" + text.Substring(1) : text.Replace("\n", "\r\n");
        File.WriteAllText(ProfileFile(), text);
        // Reads the edited file back into the static profile; a rejected file must leave the name
        // empty rather than "Anne".
        saves.LoadProfile();
        Assert.Equal(kept ? "Anne" : "", SavesManager.Profile.playerName);
    }

    [Fact]
    public void Job03_SavesKeepThreeDatedBackupsAndReuseAFreshOne()
    {
        var saves = NewSavesManager();
        // Five dated folders, one to five days old, named in the format the backups use so the
        // saver treats them as existing backups.
        for (int day = 1; day <= 5; day++)
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, DateTime.Now.AddDays(-day).ToString("yyyy-MM-dd-HH-mm-ss")));
        SavesManager.Profile.playerName = "Anne";
        saves.SaveProfile();
        // A second save must reuse the folder just made rather than add a fourth.
        saves.SaveProfile();
        // GetDirectories lists every folder under the data path, so the test assumes only backup
        // folders are there. The zero-padded name format sorts oldest to newest.
        var folders = Directory.GetDirectories(Application.persistentDataPath).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        // Rounding the day offset absorbs the seconds since the folders were made; one day ago
        // gives about -1.00001, which rounds to -1. The two oldest of the six folders must be
        // gone.
        Assert.Equal(new[] { -2, -1, 0 }, folders.Select(f => (int)Math.Round((DateTime.ParseExact(f, "yyyy-MM-dd-HH-mm-ss", null) - DateTime.Now).TotalDays)));
        // The live profile sits in the newest folder.
        Assert.StartsWith(Path.Combine(Application.persistentDataPath, folders[2]), ProfileFile());
        saves.LoadProfile();
        Assert.Equal("Anne", SavesManager.Profile.playerName);
    }

    [Fact]
    public void Job06_SettingsCheckValuesRepairsKeysAndPresets()
    {
        var fresh = new SaveDataSettings();
        fresh.CheckValues();
        // Changing fresh's array after its repair must not change another instance's defaults,
        // which the next check reads.
        fresh.keys[0] = (int)KeyCode.Z;
        var other = new SaveDataSettings { tutorial = null };
        other.CheckValues();
        Assert.Equal((int)KeyCode.W, other.keys[0]);
        Assert.Equal(8, other.gamepadMap[0]);
        Assert.NotNull(other.tutorial);

        // A one-key array, as an older save might hold, is padded to the full length. The stored
        // key is kept, and missing slots get defaults (slot 1 becomes S).
        var old = new SaveDataSettings { keys = new[] { (int)KeyCode.Z } };
        old.CheckValues();
        Assert.Equal(fresh.keys.Length, old.keys.Length);
        Assert.Equal(new[] { (int)KeyCode.Z, (int)KeyCode.S }, old.keys.Take(2));

        // An array longer than the defaults keeps its length; CheckValues does not truncate.
        var longer = new SaveDataSettings { keys = new int[fresh.keys.Length + 3] };
        longer.CheckValues();
        Assert.Equal(fresh.keys.Length + 3, longer.keys.Length);
    }

    [Theory]
    [InlineData("ru-RU", GameLanguage.Russian)]
    [InlineData("uk-UA", GameLanguage.Russian)]
    [InlineData("es-ES", GameLanguage.French)]
    [InlineData("de-DE", GameLanguage.German)]
    [InlineData("zh-TW", GameLanguage.Chinese)]
    [InlineData("ja-JP", GameLanguage.English)]
    public void Job07_MissingSettingsTakeTheSystemLanguage(string culture, GameLanguage expected)
    {
        var before = CultureInfo.CurrentUICulture;
        // The UI culture is process-wide, so the finally block restores it even when an assertion
        // fails.
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try
        {
            var saves = NewSavesManager();
            saves.LoadSettings();
            Assert.Equal(expected, saves.Settings.language);
        }
        finally { CultureInfo.CurrentUICulture = before; }
    }

    [Theory]
    [InlineData(false, false)]
    [InlineData(true, true)]
    public void Job01_TapsSkipTheLogos(bool tap, bool termsShown)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        // With no tap, "frames 1" takes each key step's place, so both runs follow the same step
        // pattern; only the two Space presses differ.
        Run("frames 2", tap ? "key Space" : "frames 1", "frames 40", tap ? "key Space" : "frames 1", "frames 40");
        Assert.Equal(termsShown, Scenes.Find("termsOfUseWindow").activeSelf);
    }

    [Fact]
    public void Job01_AcceptedTermsAreNotAskedAgainAndAnExceptionQuits()
    {
        // With the terms already accepted, the game should move past scene 0 to build index 1
        // without showing them.
        PlayerPrefsExtra.SetBool("IsTermsOfUseAccepted", true);
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Run("frames 600");
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.False(Application.quitRequested);
        // After this the test expects a logged exception to request a quit.
        Debug.LogException(new InvalidOperationException("test"));
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void Job02_NameNeedsThreeLettersAndTheMenuPausesAndSaves()
    {
        ToWorldMap();
        var profile = H_profile.singletone;
        // A two-letter name must keep the close button disabled; five letters enable it.
        profile.PlayerName.text = "Al";
        Run("call H_profile OnPlayerNameChanged");
        Assert.False(profile.Close.interactable);
        profile.PlayerName.text = "Alice";
        // Confirming saves the name, and the menu call pauses the game, so time scale drops to
        // zero.
        Run("call H_profile OnPlayerNameChanged", "call H_profile OnConfirmClick", "frames 90", "call Menu_Interface MM_CallMenu", "frames 1");
        Assert.True(profile.Close.interactable);
        Assert.True(H_Core.Pause);
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("\"Alice\"", File.ReadAllText(ProfileFile()));
    }

    [Fact]
    public void Job03_PausingTheAppSavesAndABrokenMapFileGivesTheStartPosition()
    {
        ToWorldMap();
        SavesManager.Profile.piastresAmount.Set(4321);
        var map = NewGlobalMap.singletone;
        map.ShipPointVirtual = new Vector3(0.5f, 0f, 0.4f);
        // The start's quit leaves the app as the player does: the game saves on the pause.
        Run("frames 90", "quit");
        Assert.Contains("4321", File.ReadAllText(ProfileFile()));
        // The position is cleared so the load below has to restore 0.5, 0.4 from disk.
        map.ShipPointVirtual = Vector3.zero;
        H_Core.GLOBAL_LOAD(false, false, true, false);
        Assert.Equal((0.5f, 0.4f), (map.ShipPointVirtual.x, map.ShipPointVirtual.z));

        // A five-byte file replaces the map save; loading must fall back to the start position and
        // not throw.
        File.WriteAllBytes(Path.Combine(DataPath, "nw_save10.save"), new byte[] { 1, 0, 0, 0, 7 });
        H_Core.GLOBAL_LOAD(false, false, true, false);
        var start = H_Core.GetDefaultShipPosition(0);
        // The start position's x and y map onto the ship's x and z on the sea plane.
        Assert.Equal((start.x, start.y), (map.ShipPointVirtual.x, map.ShipPointVirtual.z));
    }

    [Theory]
    [InlineData("older")]
    [InlineData("hash")]
    [InlineData("map not writable")]
    public void Job04_OlderOrBrokenCloudSaveIsRefused(string fault)
    {
        ToWorldMap();
        SavesManager.Profile.piastresAmount.Set(777);
        // Ten hours for the two non-"older" cases makes the cloud save newer than the two hours
        // set below, so only the named fault can cause the refusal.
        H_Core.timeInGame = TimeSpan.FromHours(fault == "older" ? 0 : 10);
        var cloud = SavesManager.Instance.CreateCloudSave();
        if (fault == "hash") cloud = cloud.Replace("777", "778");
        if (fault == "map not writable")
        {
            var map = Path.Combine(DataPath, "nw_save10.save");
            File.Delete(map);
            // A directory with the map file's name makes writing that file fail.
            Directory.CreateDirectory(map);
        }
        SavesManager.Profile.piastresAmount.Set(5);
        H_Core.timeInGame = TimeSpan.FromHours(2);
        // A refused load must leave the profile untouched: the money stays at 5, not 777.
        Assert.False(SavesManager.Instance.LoadCloudSave(cloud));
        Assert.Equal(5, SavesManager.Profile.piastresAmount.Get());
    }

    [Fact]
    public void Job07_TextsFallBackToEnglishOrTheKeyAndNamesAreMasked()
    {
        H_Localization.SetLang((int)GameLanguage.French);
        // A key untranslated in French falls back to its English text; an unknown key returns the
        // key itself.
        Assert.Equal("Pirate raid", H_Localization.GetTextLang("Pirate_Raid"));
        Assert.Equal("no_such_key", H_Localization.GetTextLang("no_such_key"));
        H_Localization.SetLang((int)GameLanguage.Russian);
        Assert.Equal("января", H_Localization.GetTextLang("month1"));
        // The masked word is replaced by one asterisk per letter, four here.
        Assert.Equal("Bob****", H_Localization.AntiBlackword("BobShit"));
    }

    [Theory]
    [InlineData(-5f, -5f, 0, 0)]
    [InlineData(5f, 5f, 139, 69)]
    [InlineData(-2.21f, 1.07f, 0, 69)]
    [InlineData(0.3f, -0.3f, 79, 25)]
    public void Job08_WorldToGridClampsToTheMap(float x, float y, int gx, int gy)
    {
        Assert.Equal((gx, gy), (NewGlobalMap.WrldToGridX(x), NewGlobalMap.WrldToGridY(y)));
        // The unclamped conversion may sit one cell below the clamped one.
        Assert.InRange(NewGlobalMap.RealWrldToGridX(x), gx - 1, gx);
    }

    [Fact]
    public void Job08_EveryDayOfALongVoyagePaysTheCrewMoreAsMoraleFallsAndCountsEventsDown()
    {
        ToWorldMap();
        // Ten crew of the lowest rank, so daily pay has a crew to pay.
        SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 10);
        var events = Events.Singletone.NewEventsList;
        var blocked = events.First(e => e.ENABLE.Get() == 1 && !e.IS_LEGEND);
        var unblocked = events.First(e => e.ENABLE.Get() == 0);
        blocked.DaysTo_Block.Set(2);
        unblocked.DaysTo_Unblock.Set(1);
        // teamPay accumulates across days, so 10, 30, 60 means daily rises of 10, 20 and 30 as
        // morale falls from 70 to 20.
        foreach (var (morale, pay) in new[] { (70, 10), (50, 30), (20, 60) })
        {
            NewControlling.singletone.Morale.value = morale;
            // Resetting the clock each time lets each step add the same 47.5 units from the same
            // start.
            SavesManager.Profile.map.time = 1f;
            NewGlobalMap.DayProcAdd(47.5f, false);
            Assert.Equal(pay, SavesManager.Profile.teamPay);
        }
        Assert.Equal(0.5f, SavesManager.Profile.map.time, 3);
        Assert.Equal("7 June 1715", SavesManager.Profile.map.GetDate());
        // The event blocked after two days is disabled, and the event unblocked after one day is
        // enabled.
        Assert.Equal((0, 1), (blocked.ENABLE.Get(), unblocked.ENABLE.Get()));
    }

    [Fact]
    public void Job09_AutoResolveIsRefusedUnderTheReloadDebuffElseItFightsForYou()
    {
        ToWorldMap();
        SkipTutorial();
        SavesManager.Instance.Settings.tutorial.TUT_market = true;
        // Forty-eight hours on the map are expected to bring an encounter, shown as the fight bar.
        PassHours(48);
        Run("call M_Event_ResultWin AcceptBtnAct");
        var ship = T_Core.MyShip;
        // Under the reload debuff auto-resolve must do nothing: the bar stays and the hull keeps
        // full HP.
        ship.debuf_C_reload = true;
        Run("call Events FightBarActAuto 0");
        Assert.Equal((1, ship.Max_HP_case.Get()), (Events.FightBAR_cnt, ship.case_HP.Get()));
        ship.debuf_C_reload = false;
        Run("call Events FightBarActAuto 0", "frames 30");
        Assert.Equal(0, Events.FightBAR_cnt);
        Assert.True(ship.case_HP.Get() < ship.Max_HP_case.Get());
        PassHours(1);
        // The settled pirate patrol is left with no pending execution an hour later.
        Assert.Equal(0, Events.Singletone.NewEventsList.First(e => e.ID == "Pirate_Patrol").EXE.Get());
    }

    [Theory]
    [InlineData(1, 1000)]
    [InlineData(2, 3000)]
    [InlineData(5, 15000)]
    public void Job17_ArenaWaveBonusGrowsWithEachWave(int wave, int points)
    {
        // The three points follow 1000 times the wave's triangular number: 1, 3 and 15.
        Assert.Equal(points, ExploreLandingArena.GetPointsForWave(wave));
    }

    [Theory]
    [InlineData("\n")]
    [InlineData("\r\n")]
    public void Job23_ShipListParsesEntriesCopiesAndTheEndMarker(string lineEnd)
    {
        // Only the enemy list is served from this text; every other resource path gets null. The
        // same entries are tried with both line endings.
        Resources.Provider = (path, type) => path == "ShipsListEnemy" ? new TextAsset(string.Join(lineEnd,
            "<Добавить>", "ID A", "Корпус 3", "Фракция 2", "Лут L1", "Абордаж_урон 4 9", "Корпус_HP 700",
            "Артефакт X", "Артефакт Nope", "Артефакт X", "Артефакт X", "Артефакт X", "Артефакт X",
            "<Копировать_предыдущий>", "ID B", "Меткость_по_нам 40",
            "<Конец_файла>", "<Добавить>", "ID C")) : null;
        var tovars = new List<Tovar> { new Tovar { _ID = "X" } };
        var loot = new List<Loot> { new Loot { ID = "L0" }, new Loot { ID = "L1" } };
        var ships = ShipListLoader.GetShipParams(tovars, loot);
        // The end marker stops parsing, so the entry after it, C, never appears.
        Assert.Equal(new[] { "A", "B" }, ships.Select(s => s.ID));
        var a = ships[0];
        // The hull index is read as 3 but stored as 2. Precision defaults to 100 when absent.
        Assert.Equal((2, 2, 4, 9, 700, 100, -1), (a.CaseIndex, a.Fraction, a.Base_Abord_min, a.Base_Abord_max, a.Base_MaxHP_Case, a._PrecissionOnUs, a.MyArrayNumber));
        Assert.Same(loot[1], a.ShipLoot);
        // The unknown artefact ID leaves no null among A's artefacts; every one refers to the
        // single X item.
        Assert.All(a.ArtefactOnBoard, t => Assert.Same(tovars[0], t));
        var b = ships[1];
        // B copies A's hull index and HP, overrides only precision, and gets its own array number.
        // Its artefact slots stay empty.
        Assert.Equal((2, 700, 40, -2), (b.CaseIndex, b.Base_MaxHP_Case, b._PrecissionOnUs, b.MyArrayNumber));
        Assert.All(b.ArtefactOnBoard, Assert.Null);
    }

    [Fact]
    public void Job10_MathTablesAnglesAndFades()
    {
        new GameObject("H_math").AddComponent<H_math>();
        // One engine step after adding the component, before any table lookup.
        EngineLoop.Step();
        // One radian is about 57.3 degrees; the result matches sin 57°, so lookups are expected at
        // whole-degree steps.
        Assert.Equal(Mathf.Sin(57 * Mathf.Deg2Rad), H_math.RADsin(1f), 5);
        // Negative and over-360 angles wrap: -90 reads as 270 and 390 as 30.
        Assert.Equal(Mathf.Sin(270 * Mathf.Deg2Rad), H_math.GRADsin(-90f), 5);
        Assert.Equal(Mathf.Cos(30 * Mathf.Deg2Rad), H_math.GRADcos(390f), 5);
        Assert.Equal(0f, H_math.GetAngle2D(0, 0, 0, -1), 5);
        Assert.Equal(Mathf.PI / 2, H_math.GetAngle2D(1, 0, 0, 0), 5);

        float v = 5f;
        H_math.Limit(ref v, 0f, 3f);
        Assert.Equal(3f, v);
        H_math.Fade(ref v, 3.1f, 1000f);
        Assert.Equal(3.1f, v);

        // 350° to 10°: the short way goes up through 360°; within a step the angle snaps to the target.
        Assert.True(H_math.AngularInterpol_RAD_noTimeFactor(350 * Mathf.Deg2Rad, 10 * Mathf.Deg2Rad, 0.01f) > 0);
        float who = 350 * Mathf.Deg2Rad;
        // The target is given one turn (2π) above 10°, yet the angle ends at 10° itself.
        H_math.AngularInterpol_RAD(ref who, 10 * Mathf.Deg2Rad + H_math.PI2, 1000f);
        Assert.Equal(10 * Mathf.Deg2Rad, who, 5);
        float deg = 350f;
        H_math.AngularFlow_GRAD(ref deg, 10f);
        // One flow step from 350° toward 10° moves upward, the short way through 360.
        Assert.InRange(deg, 351f, 360f);
    }

    [Fact]
    public void Job39_NeuralNetworkTrainingLowersItsError()
    {
        var net = ScriptableObject.CreateInstance<NeuralNetwork>();
        net.Setup(2, 6, 1);
        var source = ScriptableObject.CreateInstance<NeuralNetwork>();
        // Copies the untrained network before training, so the last assertion can show that
        // training changed only net.
        source.Setup(net);
        var trainer = new NeuralNetworkTrainer(net);
        // Targets 0.9 when the first input is larger and 0.1 otherwise, giving the network a
        // comparison to learn.
        Action<NeuralNetworkTrainer.TrainingData, System.Random> sample = (d, r) =>
        {
            d.Inputs[0] = (float)r.NextDouble();
            d.Inputs[1] = (float)r.NextDouble();
            d.Outputs[0] = d.Inputs[0] > d.Inputs[1] ? 0.9f : 0.1f;
        };
        trainer.Train(2, 0.05f, 500, sample);
        float first = trainer.TotalError;
        for (int i = 0; i < 20; i++) trainer.Train(2, 0.05f, 500, sample);
        // Twenty more training calls must at least halve the error recorded after the first; the
        // message prints both values.
        Assert.True(trainer.TotalError < first / 2, first + " -> " + trainer.TotalError);

        // Called before Compute on the trained network.
        net.PrepareThread();
        float trained = net.Compute(new[] { 0.9f, 0.1f })[0];
        Assert.True(trained > 0.6f && net.Compute(new[] { 0.1f, 0.9f })[0] < 0.4f);
        Assert.NotEqual(trained, source.Compute(new[] { 0.9f, 0.1f })[0]);
    }
}
