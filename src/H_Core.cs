using UnityEngine;
using System;

public class H_Core : MonoBehaviour
{
    public static bool decreaseXPonStart = false;
    public static bool isTutorEnabled = true;
    [SerializeField] private GameObject cheatsPanel;
    [SerializeField] private GameObject cheatsPanelDlc;
    [SerializeField] private GameObject cheatsBtnDlc;
    [SerializeField] private GameObject cheatsBtnArena;

    public static event Action UserSlowMoChanged = () => { };

    public static char rep_it = ',';
    public static char rep_on = '.';
    public static TimeSpan timeInGame;
    public static bool DEV_MODE = false;

    public static bool DLC_LANDING = false;
    public static bool DLC_CHINE = false;
    public static bool DLC_TOWN = false;
    public static bool ENABLED_GOLD = false;

    /// <summary> Секунди з завантаження у головне меню на пер. збереженні
    /// </summary>
    public static float mainGameplayTimeInSave;
    /// <summary> Кількість часу з момента завантаження у головне меню
    /// </summary>
    public static float MainGameplayTime => mainGameplayTimeInSave + mainGameplayTimeSession - mainGameplayTimeSessionLastSaved;
    public static float ScreenAspectRatio => (float)((double)Screen.width / (double)Screen.height);
    public static bool IsIphoneX => false;

    /// <summary> Гра у меню чи у гейплеї
    /// </summary>
    public static bool Main_Gameplay = false;
    public static bool Pause = false;
    public static float TF = 0.017f;
    private static float PrevTime = 0; 

    /// <summary> Множник швидкодії після інтерполяції
    /// </summary>
    private static float SystemSlowMo = 1;
    /// <summary> Цільовий множник швидкодії
    /// </summary>
    public static float UserSlowMo = 1f;
    
    
    public static bool WasHack = true;

    public static float save_culldown_1sec = 0f;
    public static float cloudSaveCooldown = 0f;
    /// <summary> Час початку сесії
    /// </summary>
    public static DateTime startSessionTime;
    /// <summary> Оновлюється лише при збереженні у хмарку - для того, щоб не зменшувався лічильник
    /// секунд у грі при скалові останньої сесії і відновленні з хмарки
    /// </summary>
    public static float mainGameplayTimeSessionLastSaved;
    /// <summary> Кількість секунд після першого входу в гру
    /// </summary>
    public static float mainGameplayTimeSession;

    public Texture TelegraphNormal;
    public Texture TelegraphHide;
    public static bool IsLogoSceneFinished = false;
    public static H_Core Singletoon;
    private bool wasPausedOnFocusLost;

    public GameObject TutorialGAMEOBJECT;
    public GameObject WheelGAMEOBJECT; // фортуна

    public static void GetReplaceChar()
    {
        string dotSample = "12.2455";
        string commaSample = "12,2456";
        float parsed;
        if (float.TryParse(dotSample, out parsed) && parsed < 13)
        {
            H_Core.rep_it = ',';
            H_Core.rep_on = '.';
        }
        if (float.TryParse(commaSample, out parsed) && parsed < 13)
        {
            H_Core.rep_it = '.';
            H_Core.rep_on = ',';
        }
        UnityEngine.Debug.Log("replace " + H_Core.rep_it + " on " + H_Core.rep_on);
    }
    public static void SetSlowMo(float TargetTimeScale)
    {
        UserSlowMo = TargetTimeScale;
        UserSlowMoChanged();
    }
    public static void DisableTimeScale()
    {
        SetSlowMo(1);
        Pause = false;
    }
    public void SetSlowMo_nonstatc(float TargetTimeScale)
    {
        SetSlowMo(TargetTimeScale);
    }
    public static void ToggleSlowMo()
    {
        Pause = !Pause;
    }
    public static void ResetTutor(bool resetAllTutor)
    {
        decreaseXPonStart = true;
        H_Core.Main_Gameplay = false;
        Transform t = NewGlobalMap.singletone.MySelection;
        NewGlobalMap.singletone.ShipPoint.position = t.position = NewGlobalMap.singletone.ShipPointVirtual = new Vector3(-0.13f, 0, -0.13f);
        var tutorial = SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial;
        if (resetAllTutor)
        {
            TUT.TUT_town_enabled = false;
            tutorial.TUT_town_go = TUT.TUT_town_enabled;
            TUT.TUT_team_enabled = false;
            tutorial.TUT_mail = TUT.TUT_mail;
            tutorial.TUT_team_main = false;
            tutorial.TUT_team_toverna = false;
            tutorial.TUT_team_upgrade = false;
            TUT.TUT_swimming_enabled = false;
            tutorial.TUT_swimming = TUT.TUT_swimming;

            TUT.TUT_journal_enabled = false;
            tutorial.TUT_journal = TUT.TUT_journal;
            TUT.TUT_market_enabled = false;
            tutorial.TUT_market = TUT.TUT_market;

            tutorial.TUT_battle_event = false;
        }
        MapLoader.singletone.LOAD_MAP(0);
    }
    public static void GLOBAL_SAVE(bool save_settings = true, bool save_base = true, bool save_map = true, bool save_quests = true)
    {
        UnityEngine.Debug.Log("GLOBAL_SAVE(" + save_settings + "," 
            + save_base + "," + save_map + "," + save_quests + ")");
        SaveLoadUtils.Save(save_settings, save_base, save_map, save_quests);
    }
    public static void STRICT_LOAD(bool LoadTutor, bool LoadReset, bool resetAllTutor = true)
    {

        H_blackScreen.CallBlackScreen(() => STRICT_LOAD_INSTANT(LoadTutor, LoadReset, resetAllTutor));
    }
    public static void STRICT_LOAD_INSTANT(bool LoadTutor, bool LoadReset, bool resetAllTutor = true)
    {
        try
        {
            //clear fight icons
            Events.Singletone.FightBAR_icon[0].GetComponent<UnityEngine.UI.Button>().interactable = false;
            Events.Singletone.FightBAR_auto[0].SetActive(false);
            Events.Singletone.FightBAR_appearTARG[0] = -145;

            Events.Singletone.FightBAR_icon[1].GetComponent<UnityEngine.UI.Button>().interactable = false;
            Events.Singletone.FightBAR_auto[1].SetActive(false);
            Events.Singletone.FightBAR_appearTARG[1] = -145;

            Events.Singletone.FightBAR_icon[2].GetComponent<UnityEngine.UI.Button>().interactable = false;
            Events.Singletone.FightBAR_auto[2].SetActive(false);
            Events.Singletone.FightBAR_appearTARG[2] = -145;
            Events.FightBAR_cnt = 0;

            Events.Singletone.FightBAR_Delegate[0] = () => { };
            Events.Singletone.FightBAR_Delegate[1] = () => { };
            Events.Singletone.FightBAR_Delegate[2] = () => { };
            Events.Singletone.FightBAR_DelegateAuto[0] = () => { };
            Events.Singletone.FightBAR_DelegateAuto[1] = () => { };
            Events.Singletone.FightBAR_DelegateAuto[2] = () => { };
            //clear fight icons (end)

            NewGlobalMap.singletone.ClearOpenWorld();

            if (LoadTutor)
            {
                SingletonMonoBehaviour<SavesManager>.Instance.ResetEvents();
                TUT.TUT_enabled = true;
                TUT.proc = 0;
                H_InterfacePresetup.singletone.NewTutorial.SetActive(true);
                T_Core.MyShip.transform.rotation = Quaternion.Euler(0, 122, 0);
                T_Core.MyShip.Ship_RotationCurr360 = 122;
            }

            if (H_Core.Main_Gameplay)
            {
                Pause = false;
                Cloth[] allCloth = GameObject.FindObjectsOfType(typeof(Cloth)) as Cloth[];
                foreach (var item in allCloth) item.enabled = true;
            }

            if (!LoadTutor)
            {
                TUT.singletone.ExitTutorial();
            }

            if (LoadReset)
            {
                int[] backup_achievements = SavesManager.Profile.achievements.MakeBackup();
                SaveDataProfile oldProfile = SavesManager.Profile;
                SingletonMonoBehaviour<SavesManager>.Instance.ResetEvents();
                SaveDataProfile profile = SingletonMonoBehaviour<SavesManager>.Instance.CreateProfile();
                profile.playerName = oldProfile.playerName;
                profile.tutorialAsked = oldProfile.tutorialAsked;
                profile.difficultyAsked = oldProfile.difficultyAsked;
                profile.achievements.RestoreBackup(backup_achievements);
                profile.purchases = oldProfile.purchases;
                SingletonMonoBehaviour<SavesManager>.Instance.SetProfile(profile);

                GLOBAL_SAVE();
                SaveLoadUtils.DeleteMapFiles();
            }

            GLOBAL_LOAD(true, true, true, true);
            if (H_Core.Main_Gameplay)
            {
                MapLoader.singletone.LOAD_MAP(SavesManager.Profile.map.currentMapNumber);
            }

            if (LoadReset)
            {
                H_Core.ResetTutor(resetAllTutor);
                GameObject.Find("Settings_Interface").GetComponent<H_Settings>().SettingsWindow.SetActive(false);
#if UNITY_ANDROID
                // No main menu on Android (H_Menu.InitSocial switched it off): back into play, as the Play of its start does.
                H_Menu.singletone.MM_ResumeOrPause(false);
                MapLoader.singletone.LOAD_MAP(SavesManager.Profile.map.currentMapNumber);
                H_Core.Main_Gameplay = true;
#else
                GameObject.Find("Menu_Interface").GetComponent<H_Menu>().Menu.SetActive(true);
                GameObject.Find("Menu_Interface").GetComponent<H_Menu>().MM_ResumeOrPause(false);
                if (H_Core.Main_Gameplay)
                {
                    GameObject.Find("Menu_Interface").GetComponent<H_Menu>().Menu.SetActive(false);
                }
#endif
            }

            if (H_Core.Main_Gameplay) NEW_UI_aditional.singletne.UI_InfoBar.SetActive(true);

            NewGlobalMap.singletone.LastMapLoaded = 0;



            //needed to load
            NewGlobalMap.AllowSpounLoot = true;
            NewGlobalMap.MapMouseRotAVG = 0;
            NewGlobalMap.MapTrack = new Vector3[600];
            NewGlobalMap.MapTrackIterator = 0;
            NewGlobalMap.singletone.RefreshDate();
            NewGlobalMap.FallowShip = true;
            Events.LockFightInOpenWorld = 0;
            PointOnMap.ClickedTown = false;
            NewGlobalMap.AnyMapMovement = false;
            Events.InTown = false;
            Events.InTown_serv_repair = false;
            Events.InTown_serv_reconfig = false;
            Events.InTown_serv_storage = false;
            Events.InTown_serv_market = false;
            Events.InTown_serv_OFFER = 1;
            Events.InTown_SAVEINDEX = -1;
            Events.InTown_serv_tabern = false;

            if (H_Core.Main_Gameplay)
            {
                if (NewGlobalMap.MapShowed == false)
                {
                    if (H_input.MouseMoveCam_ON)
                    {
                        H_input.MouseMoveCam_ON = false;
                        GameObject.Find("Settings_Interface").GetComponent<H_Settings>().zoomCam.Rot_By_MouseMove = false;
                        GameObject.Find("Settings_Interface").GetComponent<H_Settings>().zoomCam.Rot_By_MouseMove_lock_cursor = false;
                        GameObject.Find("Settings_Interface").GetComponent<H_Settings>().mainCam.Rot_By_MouseMove = false;
                        GameObject.Find("Settings_Interface").GetComponent<H_Settings>().mainCam.Rot_By_MouseMove_lock_cursor = false;
                        H_input.Show_Cursor();
                        var setting = SingletonMonoBehaviour<SavesManager>.Instance.Settings;
                        if (setting.lockCursorInWindow)
                        {
                            Cursor.lockState = CursorLockMode.None;
                            Cursor.lockState = CursorLockMode.Confined;
                        }
                        else
                        {
                            Cursor.lockState = CursorLockMode.None;
                        }
                    }
                    NewControlling.SetZoom(false);
                    H_camera.ChangeCamera("H_Camera_Map");
                    NewGlobalMap.MapShowed = true;
                    NewGlobalMap.MapTargetShowed = true;

                    if (UnityEngine.Random.Range(0, 100) > 50) H_Sound_Music.playTrack(2); else H_Sound_Music.playTrack(11);
                    T_Core.MyShip.GetComponent<Collider>().enabled = false;
                    T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = true;
                    NewGlobalMap.singletone.gameObject.SetActive(true);

                    

                    

                    Explore.DestroySeaContent();
                    // As when the map opens (NewGlobalMap.OnMapShow), a ship sunk at sea is afloat again on the map.
                    if (T_Core.MyShip.DEFEATED)
                        T_Core.HEAL_SHIP(false);
                }
            }

            if (H_Core.Main_Gameplay)
            {

                ConfigPanel.Singleton.AvailableQwestsCounter.gameObject.SetActive(false);
                ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);
                ConfigPanel.Singleton.CurrentHelpDataMobile = NewGlobalMap.singletone.HelpData;

                Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false);

                Transform t = NewGlobalMap.singletone.MySelection;
                NewGlobalMap.singletone.ShipPoint.position = t.position = new Vector3(NewGlobalMap.singletone.ShipPointVirtual.x, 0, NewGlobalMap.singletone.ShipPointVirtual.z);
                NewGlobalMap.OpenWrldLastCrd = NewGlobalMap.singletone.ShipPoint.position * NewGlobalMap.SCALE_COORD;
                T_Core.MyShip.transform.position = NewGlobalMap.OpenWrldLastCrd;

                Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false);

                Events.Singletone.Refresh_small_icons(null);
            }

            if (SavesManager.Instance.Settings.tutorial.TUT_shooting == true && SavesManager.Instance.Settings.tutorial.TUT_town_go == false && NewGlobalMap.MapShowed == true)
            {
                TUT.TUT_town_enabled = true;
                TUT.proc = 1000;
                SavesManager.Instance.Settings.tutorial.step = 0;
                H_InterfacePresetup.singletone.NewTutorial.SetActive(true);
            }
            else
            {
                H_InterfacePresetup.singletone.NewTutorial.SetActive(TUT.TUT_enabled);
            }
            if (LoadReset)
            {
                mainGameplayTimeSessionLastSaved = mainGameplayTimeSession = mainGameplayTimeInSave = 0;
                GLOBAL_SAVE(false);
            }

            if (UI_Equip.isNewEquip)
            {
                ConfigPanel.Singleton.SelectorCONFIG.SetActive(false);
                ConfigPanel.Singleton.HideArtefConfig();
            }
        }
        catch (System.Exception e)
        {
#if UNITY_EDITOR
            Debug.LogWarning("STRICT_LOAD_INSTANT: " + e);
#endif
            Ship.ClearShips();
            NewGlobalMap.singletone.ClearOpenWorld();
            if (LoadReset)
            {
                SaveLoadUtils.PROCREATE_FILES();
                Events.Singletone.HideCurrentExeVisual();

            }
            GLOBAL_LOAD(true, true, true, true);

            if (H_Core.Main_Gameplay)
            {
                MapLoader.singletone.LOAD_MAP(SavesManager.Profile.map.currentMapNumber);
                NEW_UI_aditional.singletne.UI_InfoBar.SetActive(true);
            }
            H_camera.ChangeCamera("H_Camera_Map");
            NewGlobalMap.MapShowed = true;
            NewGlobalMap.MapTargetShowed = true;
            NewGlobalMap.singletone.gameObject.SetActive(true);

            if (SavesManager.Instance.Settings.tutorial.TUT_shooting == true && SavesManager.Instance.Settings.tutorial.TUT_town_go == false && NewGlobalMap.MapShowed == true)
            {
                TUT.TUT_town_enabled = true;
                TUT.proc = 1000;
                SavesManager.Instance.Settings.tutorial.step = 0;
                H_InterfacePresetup.singletone.NewTutorial.SetActive(true);
            }
            else
            {
                H_InterfacePresetup.singletone.NewTutorial.SetActive(TUT.TUT_enabled);
            }
        }
    }
    public static void GLOBAL_LOAD (bool load_settings, bool load_base, bool load_map, bool load_quests)
    {
        if (!IsLogoSceneFinished) {
            return;
        }
        SaveLoadUtils.Load(load_settings, load_base, load_map, load_quests);
    }
    private void Awake()
    {
        UnityRemoteSettings.CheckInited();
        startSessionTime = DateTime.Now;
        Singletoon = this;
        // check for already learned perks
        for (int i = 0; i < ConfigPanel.Singleton.AllSlots_New.Length; i++)
        {
            ConfigPanel.Singleton.AllSlots_New[i].BuyedPerkSlot = true;

            // check for downgrade
            for (int j = 0; j < ConfigPanel.Singleton.AllSlots_New.Length; j++)
            {
                if (ConfigPanel.Singleton.AllSlots_New[j].MyPerkLink_1 == ConfigPanel.Singleton.AllSlots_New[i].Auto_InedxNumber ||
                ConfigPanel.Singleton.AllSlots_New[j].MyPerkLink_2 == ConfigPanel.Singleton.AllSlots_New[i].Auto_InedxNumber)
                {
                    if (ConfigPanel.Singleton.AllSlots_New[j].EquipType != AWE_global.SlotType.Officer_Abordage &&
                        ConfigPanel.Singleton.AllSlots_New[j].EquipType != AWE_global.SlotType.Officer_Canon &&
                        ConfigPanel.Singleton.AllSlots_New[j].EquipType != AWE_global.SlotType.Officer_Parus)
                    {
                        ConfigPanel.Singleton.AllSlots_New[i].BuyedPerkSlot = false;
                    }
                }
            }
        }
        Destroy(FindObjectOfType<GlEsTools.GlEsTools>());
    }
    private void Start()
    {
        TUT.singletone.SubscribeEvents();
        
        Destroy(cheatsPanel);
        Destroy(cheatsBtnDlc);
        Destroy(cheatsPanelDlc);

        PrevTime = Time.realtimeSinceStartup;
        TF = 0.016f; //60  fps

        Screen.sleepTimeout = -1;
        IsLogoSceneFinished = true;
        GLOBAL_LOAD(true, true, false, true);
        timeInGame = SingletonMonoBehaviour<SavesManager>.Instance.Settings.timeInGame;
        H_Settings.singletone.SetWaterQ(SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality);
    }
    private void LateUpdate()
    {
        cloudSaveCooldown -= Time.unscaledDeltaTime;
        if (save_culldown_1sec > 0)
        {
            save_culldown_1sec -= TF;
            if (save_culldown_1sec <= 0)
            {
                H_InterfacePresetup.singletone.Loader.SetActive(false);
            }
        }

        TF = Time.realtimeSinceStartup - PrevTime;
        PrevTime = Time.realtimeSinceStartup;
        if (H_Core.TF > 0.05f)
            TF = 0.05f;
        else
        if (H_Core.TF < 0.001f)
            TF = 0.001f;

        if (Pause)
            SystemSlowMo = Time.timeScale = 0;
        else
            if (SystemSlowMo != UserSlowMo)
            {
                H_math.FadeTF(ref SystemSlowMo, UserSlowMo, 45f * Time.unscaledDeltaTime);
                Time.timeScale = SystemSlowMo;
            }

        if (H_Core.Main_Gameplay && !Pause && !TUT.TUT_enabled)
        {
            mainGameplayTimeSession += Time.unscaledDeltaTime;
        }
    }
    void OnApplicationPause (bool pause)
    {
        if (pause)
        {
            GLOBAL_SAVE();
            Singleton<AndroidNotificationsManager>.Instance.TryToSetupNotifications(MainGameplayTime);
        }
        else
            Singleton<AndroidNotificationsManager>.Instance.ClearNotifications();
    }
    void OnApplicationFocus(bool focus)
    {
        Debug.Log("AppFocus "+focus);
        if (!focus)
        {
            timeInGame = DateTime.Now - startSessionTime + timeInGame;
        }

        startSessionTime = DateTime.Now;

        if (Advertising.singleton.GetWasShownVideo() && focus) {
            Advertising.singleton.AdvOver();
        }

    }
    private void PauseOnFocusLost(bool focus)
    {   
        if (!focus && Pause)
        {
            wasPausedOnFocusLost = true;
            return;
        }
        if (focus && wasPausedOnFocusLost)
        {
            return;
        }

        wasPausedOnFocusLost = false;
        H_Menu.singletone.MM_ResumeOrPause(!focus);
    }
    public delegate void H_delegate();

    /// <summary>Fraction indices (SaveDataFractions.fractionToPlayer); 0 is the neutral one, shown in no standings list.</summary>
    public enum ID_FRACTION_TYPE { ID_NEUTRAL = 0 }
    public static Vector2 GetDefaultShipPosition(int mapNumber){
        switch(mapNumber){
            case -1: return new Vector2(0.13f, -0.26f);
            case  0: return new Vector2(-0.1086863f, -0.1626346f);
            case  1: return new Vector2(-2.07f, -0.36f);
            case  2: return new Vector2(0.6837712f, -1.041618f);
            case  3: return new Vector2(2.1f, -0.08f);
            default: return Vector2.zero;
        }
    }

    public static void OnDlc1Enabled()
    {
        if(!DLC_LANDING)return;
        foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
        {
            if ( newEvent.ID == "DLC_Land_INTO" ||
                 newEvent.ID == "DLC_Land_1" ||
                 newEvent.ID == "DLC_Land_2" ||
                 newEvent.ID == "DLC_Land_3" ||
                 newEvent.ID == "DLC_Land_4" ||
                 newEvent.ID == "DLC_Land_5" ||
                 newEvent.ID == "DLC_Land_6" ||
                 newEvent.ID == "DLC_Land_7" ||
                 newEvent.ID == "DLC_Land_8" ||
                 newEvent.ID == "DLC_Land_9" ||
                 newEvent.ID == "DLC_Land_10" ||
                 newEvent.ID == "DLC_Land_11" ||
                 newEvent.ID == "DLC_Land_12")
            {
                newEvent.ENABLE.Set(1);
            }
        }
    }
    public static void OnDlc2Enabled()
    {
        if (!DLC_CHINE) return;
        foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
        {
            if (newEvent.ID == "LegPrinc")
            {
                newEvent.ENABLE.Set(1);
            }
        }
    }
    public static void OnDlc3Enabled()
    {
        if (!DLC_TOWN) return;
        foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
        {
            if (newEvent.ID == "OurTown" || newEvent.ID == "DLC_Town_VisitTown")
            {
                newEvent.ENABLE.Set(1);
            }
        }
    }
    public static void ActivateDlcQuests()
    {
        if (DLC_LANDING) OnDlc1Enabled();
        if (DLC_CHINE) OnDlc2Enabled();
        if (DLC_TOWN) OnDlc3Enabled();
    }
}
