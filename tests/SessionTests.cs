/*
 * End-to-end session tests that drive the game through Run script commands (frames, call, click,
 * key, drag, show) and then assert on scene, profile, settings and saved files. Each test starts
 * from a state built by the GameTest helpers ToMenu or ToWorldMap. The restart tests call Start on
 * a save folder to check what the next launch reads back. Many tests end by asserting
 * Application.quitRequested is false, so any path that asks the application to quit fails the
 * test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SessionTests : GameTest
{
    [Fact]
    public void Job01_SplashChainReachesSceneOneAfterTheTermsAreAccepted()
    {
        // Build index 0 starts the splash chain. The 600 frames let it run until it stops at the
        // terms window, still in scene 0.
        SceneManager.LoadScene(0);
        Run("frames 600");
        Assert.True(Scenes.Find("termsOfUseWindow").activeSelf);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // Only the accept handler moves the chain on. After 300 frames the active scene must be
        // build index 1, and the acceptance must be stored as a PlayerPrefs bool.
        Run("call Logos OnTermsOfUseAcceptClick", "frames 300");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(PlayerPrefsExtra.GetBool("IsTermsOfUseAccepted"));
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void Job02_FirstStartSignsInAndPlayStartsTheTutorialAtNormalDifficulty()
    {
        // A first start is expected to sign in, enable the tutorial, keep difficulty at 1 and
        // leave no main menu background object behind.
        ToMenu();
        Assert.True(Social.localUser.authenticated);
        Assert.True(H_Core.Main_Gameplay);
        Assert.True(TUT.TUT_enabled);
        Assert.True(TUT.singletone.gameObject.activeInHierarchy);
        Assert.Equal(1f, SavesManager.Instance.Settings.difficulty);
        Assert.Null(GameObject.Find("_MainMenuBG"));
    }

    [Fact]
    public void Job03_SaveThenLoadGivesBackTheProfile()
    {
        ToWorldMap();
        // These values differ from a fresh profile, so the assertions after the load can only pass
        // if the saved copy was read back.
        SavesManager.Profile.playerName = "Anne";
        SavesManager.Profile.piastresAmount.Set(1234);
        // The arena, as the cargo quest's end opens it.
        Events.Singletone.NewEventsList.Find(e => e.ID == "Arena").ENABLE.Set(1);
        // The 90 frames run before the save. The in-memory name and piastres are then overwritten,
        // so GLOBAL_LOAD must restore them from disk.
        Run("frames 90");
        H_Core.GLOBAL_SAVE();
        SavesManager.Profile.playerName = "Bob";
        SavesManager.Profile.piastresAmount.Set(0);
        H_Core.GLOBAL_LOAD(true, true, true, true);
        Assert.Equal("Anne", SavesManager.Profile.playerName);
        Assert.Equal(1234, SavesManager.Profile.piastresAmount.Get());
        // A restart on the same save folder: the saved events are loaded after the starter ones are set up.
        Start(DataPath);
        ToWorldMap();
        // The Arena flag was set to 1 before the save, so reading 1 after the restart shows that
        // the saved events won over the starter ones.
        Assert.Equal(1, Events.Singletone.NewEventsList.Find(e => e.ID == "Arena").ENABLE.Get());
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void Job04_ACloudSaveFromAnotherSaveFolderIsAppliedInFullAtSignIn()
    {
        var cloud = Path.Combine(DataPath, "account");
        // The cloud folder is a subfolder of the test's save folder. The finally block clears the
        // variable so later tests run without it.
        System.Environment.SetEnvironmentVariable("GAME_CLOUD_PATH", cloud);
        try
        {
            ToWorldMap();
            // Sailing to Janetta; a cloud save waits 30 s after the last one.
            Run("click Janetta_0", "frames 1900", "call Menu_Interface MM_CallMenu", "frames 60");
            var place = NewGlobalMap.singletone.ShipPoint.position;
            // The clock must already differ from its starting text. Otherwise the equal clock
            // after the second start would prove nothing.
            var clock = Scenes.Find("Timer").GetComponent<UnityEngine.UI.Text>().text;
            Assert.NotEqual("9:00", clock);
            string saved = Path.Combine(cloud, "TempestCloudSavesAndroidLiteNew.bytes"), second = Path.Combine(DataPath, "second"),
                settings = Path.Combine(second, "Settings", "settings.tsf");
            // Reads the whole file as text, takes the first quoted "timeInGame" value found by the
            // regex, and parses it as a TimeSpan.
            TimeSpan PlayTime(string file) => TimeSpan.Parse(Regex.Match(File.ReadAllText(file), "\"timeInGame\":\"([^\"]+)\"").Groups[1].Value);
            var played = PlayTime(saved);

            // A second device: a fresh save folder on the same account; its cloud save adds its play time to the first's.
            Start(second);
            ToMenu();
            // The second device must show the first device's clock and a ship within 0.03 units of
            // where it stood. That shows the cloud save was applied in full.
            Assert.Equal(clock, Scenes.Find("Timer").GetComponent<UnityEngine.UI.Text>().text);
            Assert.InRange((NewGlobalMap.singletone.ShipPoint.position - place).magnitude, 0f, 0.03f);
            Assert.True(SavesManager.Instance.Settings.tutorial.Completed);
            Assert.False(TUT.TUT_enabled);
            Assert.True(PlayTime(saved) > played);
            played = PlayTime(saved);
            Run("frames 600"); // a save between two cloud saves keeps the play time so far for the next start
            H_Core.GLOBAL_SAVE();
            // A local save between cloud saves must write a play time above the last cloud value
            // into the second folder's settings file.
            Assert.True(PlayTime(settings) > played);
            played = PlayTime(settings);

            // Its next start: no tutorial, and its cloud save holds the play time of both sessions.
            Start(second);
            ToMenu();
            Assert.False(TUT.TUT_enabled);
            // After another start, the cloud save must hold more play time than the local save
            // wrote, so both sessions are counted.
            Assert.True(PlayTime(saved) > played);
            Assert.False(Application.quitRequested);
        }
        finally { System.Environment.SetEnvironmentVariable("GAME_CLOUD_PATH", null); }
    }

    [Fact]
    public void Job05_ResetKeepsTheNameAndPurchases()
    {
        ToWorldMap();
        // Sets a name, a map purchase, piastres and the first achievement value before the reset,
        // so each assertion below can tell what was kept and what was cleared.
        SavesManager.Profile.playerName = "Anne";
        SavesManager.Profile.purchases.mapsPurchased.Set(1);
        SavesManager.Profile.piastresAmount.Set(9999);
        SavesManager.Profile.achievements.achievementValues[0].Set(5);
        // Opens the menu, asks for a reset and confirms it with the message's first button. The
        // 120 frames let the reset finish.
        Run("call Menu_Interface MM_CallMenu", "frames 90", "call Settings_Interface ResetSaves", "call H_Message Act_Btn_1", "frames 120");
        Assert.Equal("Anne", SavesManager.Profile.playerName);
        Assert.Equal(1, SavesManager.Profile.purchases.mapsPurchased.Get());
        Assert.Equal(5, SavesManager.Profile.achievements.achievementValues[0].Get());
        Assert.NotEqual(9999, SavesManager.Profile.piastresAmount.Get());
        Assert.False(TUT.TUT_enabled);
        Assert.True(SavesManager.Instance.Settings.tutorial.Completed);
        PlaysOnAtSea();
        // After a restart on the same folder, the map and main gameplay must be back with the
        // tutorial still off.
        Start(DataPath);
        ToMenu();
        Assert.True(NewGlobalMap.MapShowed && H_Core.Main_Gameplay);
        Assert.False(TUT.TUT_enabled);
    }

    [Fact]
    public void Job06_TheMenuOpensTheSettingsWhereASettingIsAppliedAtOnceAndSavedOnClose()
    {
        ToWorldMap();
        Run("frames 90", "call Menu_Interface MM_CallMenu", "frames 5");
        Assert.True(Settings_mobile.singletone.IsOpened());
        // The controls page must label KeyTitle43 with the C key.
        Assert.Contains("KeyTitle43: C", Run("call Settings_Interface ShowControlls", "show KeyTitle43"));
        // Sound off must take effect at once: the listener volume reads 0 before the settings are
        // closed.
        Run("call Settings_mobile OnSoundChanged false", "call Settings_Interface SetDifficulty 1.4", "frames 90");
        Assert.Equal(0f, AudioListener.volume);
        Run("call Settings_Interface CloseSettings");
        // A new SavesManager reads the settings from disk. The pair (0, 1.4) therefore proves that
        // closing the settings wrote them out, not just that the live instance changed.
        var saves = new GameObject("Reader").AddComponent<SavesManager>();
        saves.LoadSettings();
        Assert.Equal((0f, 1.4f), (saves.Settings.soundVolume, saves.Settings.difficulty));
    }

    [Fact]
    public void Job07_LanguageChangeRereadsTheTexts()
    {
        ToWorldMap();
        Assert.Equal("1 June 1715", Scenes.Find("DateOutput").GetComponent<UnityEngine.UI.Text>().text);
        // Language index 0 must switch to Russian and re-render the date text without any frames
        // in between.
        Run("call Settings_Interface SetLanguage 0");
        Assert.Equal("1 июня 1715", Scenes.Find("DateOutput").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(GameLanguage.Russian, SavesManager.Instance.Settings.language);
    }

    [Fact]
    public void Job08_SailingToAMapPointMovesTheShipOpensTheFogAndAdvancesTheDate()
    {
        ToWorldMap();
        SkipTutorial();
        var map = NewGlobalMap.singletone;
        var start = map.ShipPointVirtual;
        // The mouse is placed at the screen point of a spot 0.3 units east of the ship, so the
        // click sails east.
        Input.mousePosition = H_camera.CurCamera.GetComponent<Camera>().WorldToScreenPoint(start + new Vector3(0.3f, 0f, 0f));
        // At 23.5 hours, half an hour of sailing crosses midnight. That is why the date must read
        // 2 June afterwards.
        SavesManager.Profile.map.time = 23.5f;
        float explored = Journal.singletone.AreaDiscovered;
        Run("key Mouse0", "frames 300");
        // The ship must have moved east by 0.02 to 0.3 units, and the discovered area must have
        // grown by at least 0.05.
        Assert.InRange(map.ShipPointVirtual.x - start.x, 0.02f, 0.3f);
        Assert.InRange(Journal.singletone.AreaDiscovered, explored + 0.05f, 100f);
        Assert.Equal("2 June 1715", Scenes.Find("DateOutput").GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void Job09_EncounterBarLeadsIntoABattle()
    {
        ToWorldMap();
        SkipTutorial();
        // The market lesson is marked done so it does not interrupt; PassHours(48) then gives time
        // for an encounter to show in bar slot 0.
        SavesManager.Instance.Settings.tutorial.TUT_market = true;
        PassHours(48);
        Assert.True(Events.Singletone.FightBAR[0].activeSelf);
        Run("call M_Event_ResultWin AcceptBtnAct", "call Events FightBarAct 0", "frames 180");
        // Accepting the encounter must leave the map for a battle that has an AI ship with faction
        // index 100 or above, and RequestEscape must be 1.
        Assert.False(NewGlobalMap.MapShowed);
        Assert.Contains(Ship.ShipsArray, s => s.is_AI && s.FracIndex >= 100);
        Assert.Equal(1, Events.RequestEscape);
        Assert.False(Application.quitRequested);
    }
}
