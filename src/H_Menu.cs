using System;
using System.Collections;
using System.Collections.Generic;
using FyberPlugin;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class H_Menu : MonoBehaviour
{
    [SerializeField]
    private GameObject DLC_LANDING_BG;
    [SerializeField]
    private GameObject DLC_CHINA_BG;
    [SerializeField]
    private GameObject DEFAULT_TOWN_BG;

    public GameObject Tutorial_Shine;

    public static H_Menu singletone;
    public GameObject Menu;
    public GameObject Profile;
    public GameObject Play_btn;
    public GameObject Resume_btn;
    public GameObject exitButton;
    public GameObject exitButtonDecor;
    public GameObject bottomDecor;
    public GameObject bottomDecor2;
    public GameObject UserMainUI;
    public BaseWindow SettingsMobile;
    public Text versionText;
    const string standartName = "NoNameCaptain";
    private const string wasGCLoginOfferKey = "WasGCLoginOffer";
    private const string LastGCLoginSuccessKey = "LastGCLoginSuccess";
    public static bool WasAskTutor;
    public static bool WasAskDifficulty;

    public bool LastGCLoginSuccess
    {
        get
        {
            return PlayerPrefsExtra.GetBool(LastGCLoginSuccessKey, false);
        }
        set
        {
            PlayerPrefsExtra.SetBool(LastGCLoginSuccessKey, value);
        }
    }


    public static bool UnderMainMenu = true;

    public void MM_CallMenu()
    {
        if (UnderMainMenu)
            return;
        NEW_UI_aditional.singletne.UI_main_menu_grey.gameObject.SetActive(true);
        if (H_camera.CurCamera.Rot_By_MouseMove_lock_cursor)
        {
            if (SavesManager.Instance.Settings.lockCursorInWindow)
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.lockState = CursorLockMode.Confined;

            }
            else
            {
                Cursor.lockState = CursorLockMode.None;
            }
            H_input.Show_Cursor();
        }
        SettingsMobile.Open();
        GUIWindowsController.Instance.Push(SettingsMobile, true);
        UnderMainMenu = true;
        MM_ResumeOrPause(true);
        H_Core.GLOBAL_SAVE(true, true, true, true);
    }

    public void MM_Play()
    {
        UnderMainMenu = false;
        H_Core.H_delegate FuncJustDoIT = delegate ()
        {
            MapLoader.singletone.LOAD_MAP(SavesManager.Profile.map.currentMapNumber);
            T_Core.MyShip.transform.position = new Vector3(0f, 0f, 0f);
            Play_btn.SetActive(false);
            H_Core.Main_Gameplay = true;
            H_InterfacePresetup.singletone.StarterUserUI.SetActive(true);
            H_InterfacePresetup.singletone.NewTutorial.SetActive(false);
            T_Core.MyShip.transform.rotation = Quaternion.Euler(0, 122, 0);
            T_Core.MyShip.Ship_RotationCurr360 = 122;
            Destroy(GameObject.Find("_MainMenuBG"));
        };

        H_Core.H_delegate showMap = delegate()
        {
            if(SavesManager.Profile.difficultyAsked == false)
            {
                SavesManager.Profile.difficultyAsked = true;
                H_Core.H_delegate easy = () => { H_Settings.singletone.SetDifficulty(0.6f); NewGlobalMap.singletone.ShowMap(true, FuncJustDoIT); };
                H_Core.H_delegate normal = () => { H_Settings.singletone.SetDifficulty(1f); NewGlobalMap.singletone.ShowMap(true, FuncJustDoIT); };
                H_Core.H_delegate hard = () => { H_Settings.singletone.SetDifficulty(1.4f); NewGlobalMap.singletone.ShowMap(true, FuncJustDoIT); };
                normal();
            }
            else
            {
                NewGlobalMap.singletone.ShowMap(true, FuncJustDoIT);
            }
        };

#if UNITY_ANDROID || UNITY_IOS
        if (H_Core.isTutorEnabled == true && SavesManager.Instance.Settings.tutorial.TUT_shooting == false)
        {
            SavesManager.Profile.tutorialAsked = true;
            MM_PlayTutorial();
        }
        else
#endif
        {
            showMap();
        }
        Tutorial_Shine.SetActive(false);
    }

    public void MM_PlayTutorial()
    {
        Tutorial_Shine.SetActive(false);
        UnderMainMenu = false;

        var settings = SavesManager.Instance.Settings.tutorial;
        settings.TUT_shooting = false;
        settings.TUT_team_main = false;
        settings.TUT_team_toverna = false;
        settings.TUT_team_upgrade = false;
        settings.TUT_swimming = false;
        settings.TUT_journal = false;
        settings.TUT_market = false;
        settings.step = 0;
        TownDetector.EnterCount = 0;
        H_Core.GLOBAL_SAVE(save_base: true);
        if (H_Core.Main_Gameplay == false)
        {
            H_Core.H_delegate FuncJustDoIT = delegate ()
            {
                SavesManager.Profile.tutorialAsked = true;
                H_Core.GLOBAL_SAVE(save_map: true);
                TUT.TUT_enabled = true;


                H_Core.GLOBAL_LOAD(false, true, true, true);

                MapLoader.singletone.LOAD_MAP(0);
                T_Core.MyShip.transform.position = new Vector3(0f, 0f, 0f);
                Play_btn.SetActive(false);
                Resume_btn.SetActive(true);
                H_Core.Main_Gameplay = true;
                H_InterfacePresetup.singletone.StarterUserUI.SetActive(true);
                H_InterfacePresetup.singletone.NewTutorial.SetActive(true);
                T_Core.MyShip.transform.rotation = Quaternion.Euler(0, 122, 0);
                T_Core.MyShip.Ship_RotationCurr360 = 122;
                Destroy(GameObject.Find("_MainMenuBG"));
            };
            NewGlobalMap.singletone.ShowMap(true, FuncJustDoIT);
        }
        else
        {
            if (TUT.TUT_enabled == true)
            {
                H_Core.STRICT_LOAD(LoadTutor: true, LoadReset: false);
                H_InterfacePresetup.singletone.NewTutorial.SetActive(false);
            }
            else
            {
                H_Core.STRICT_LOAD(LoadTutor: true, LoadReset: false);
            }
        }
    }
    public void MM_ResumeOrPause(bool isPause)
    {
        if (H_Network.InRoom == false || (Explore.ExploreMode == true && Explore.AbordageMode == false))
        {
            H_Core.Pause = isPause;

            foreach (Cloth WinCloth in FindObjectsOfType(typeof(Cloth)))
            {
                WinCloth.enabled = !isPause;
            }
        }
        else
        {
            H_Core.Pause = false;
        }

        if (isPause == false)
        {
            UnderMainMenu = false;

            if (H_camera.CurCamera.Rot_By_MouseMove_lock_cursor &&
                !NewControlling.singletone.BoardingResult.activeSelf &&
                !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf &&
                !NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf &&
                !NEW_UI_aditional.singletne.UI_conf_team.activeSelf)
            {
                H_input.Hide_Cursor();
                Cursor.lockState = CursorLockMode.Locked;
            }
            else if (SavesManager.Instance.Settings.lockCursorInWindow)
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.lockState = CursorLockMode.Confined;
            }
            else
            {
                Cursor.lockState = CursorLockMode.None;
            }
        }
    }




    public void MM_Exit()
    {
        Application.Quit();
    }








    IEnumerator InitSocial()
    {
        Debug.Log("GPGS CreateConfig");
        PlayGamesClientConfiguration ClientConfiguration = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        Debug.Log("GPGS Init");
        PlayGamesPlatform.InitializeInstance(ClientConfiguration);
        Debug.Log("GPGS Activate");
        PlayGamesPlatform.Activate();

        if (H_profile.singletone != null)
        {
            H_profile.singletone.PlayerName.text = standartName;
        }
        H_profile.SENDPlayerName = standartName;

        yield return null;

#if UNITY_ANDROID
        bool waitForSocial = LastGCLoginSuccess || !PlayerPrefsExtra.GetBool(wasGCLoginOfferKey, false);
        if (waitForSocial)
        {
            LoginInSocialNetwork();
            PlayerPrefsExtra.SetBool(wasGCLoginOfferKey, true);
        }
        else
#endif
        {
            MM_Play();
        }
#if UNITY_ANDROID || UNITY_IOS
        gameObject.SetActive(false);
#endif
    }

    private void OnEnable()
    {
        
    }

    private void OnDisable()
    {
        
    }

    public void CloseCredits()
    {
        if (H_Core.Pause)
        {
            UserMainUI.GetComponent<CanvasGroup>().interactable = true;
        }
    }

    void Awake()
    {
        singletone = this;
    }

    void Start()
    {
        if (H_Core.DLC_LANDING)
        {
            DLC_LANDING_BG.SetActive(true);
        }

        if (H_Core.DLC_CHINE)
        {
            DLC_CHINA_BG.SetActive(true);
            DEFAULT_TOWN_BG.SetActive(false);
        }

        versionText.text = Application.version;
        StartCoroutine(InitSocial());
    }


    void Update()
    {
        if(SavesManager.Profile.tutorialAsked && Tutorial_Shine.activeSelf)
        {
            Tutorial_Shine.SetActive(false);
        }
    }

#region social
    public void LoginInSocialNetwork(Action<bool> callback = null)
    {
        Debug.Log("Social login");
        Social.localUser.Authenticate((bool success) => { OnSocialLoginResult(success, callback); });
    }

    private void OnSocialLoginResult(bool success, Action<bool> callback)
    {
        Debug.Log("Social login success " + success);
        LastGCLoginSuccess = success;

        if (success)
        {
            SavesManager.Profile.playerName = Social.localUser.userName;
            H_profile.SENDPlayerName = H_Localization.AntiBlackword(SavesManager.Profile.playerName);
        }

        if (callback != null)
        {
            callback(success);
        }

        if (success)
        {
            AndroidCloudSave.LoadFromCloud();
        }
        else
        {
            if (!TUT.TUT_enabled)
            {
                MM_Play();
            }
        }
    }
#endregion
}
