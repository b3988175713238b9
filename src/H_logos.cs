/*
 * Runs the startup sequence: splash logos, an Android storage-permission check, a one-time
 * terms-of-use prompt, then an asynchronous load of build scene 1 with a progress bar. Logos
 * advance in a LeanTween loop. OnFadeInComplete fades the antibag overlay to opaque after a delay.
 * OnFadeOutComplete then swaps to the next logo and fades the overlay back to clear, which calls
 * OnFadeInComplete again. The allowSkip flag lets a key or click jump to the next logo. After the
 * last logo, the permission callbacks reach OnSplashScreensEnded only on a granted branch, and
 * that leads through CheckTermsOfUseAccepted to ToMainMenu and LoadGame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;

public class H_logos : MonoBehaviour
{
    private int Logos;

    /// <summary>
    /// Delay in seconds before the next fade to black starts: 1 for the first logo (set in Awake),
    /// then Show_Logo_Time for every later one.
    /// </summary>
    float show_Logos = 0;
    public float Show_Logo_Time;
    public GameObject[] loadingScreenObjects;
    public Slider LoadtingPbar;

    public GameObject[] logos;
    [SerializeField] private GameObject[] android_logos;

    /// <summary>
    /// Full-screen overlay whose Image alpha is tweened between 0 and 1 to hide each logo swap;
    /// Start also registers it as H_blackScreen.singletone.
    /// </summary>
    public H_blackScreen antibag;

    /// <summary>
    /// Set once by LoadGame; non-null means the main scene load has begun, and Update then copies
    /// its progress to LoadtingPbar.
    /// </summary>
    private AsyncOperation loadOp = null;
    private int currentLogo = 0;

    [SerializeField] private float FadingSpeed_In;
    [SerializeField] private float FadingSpeed_Out;

    /// <summary>
    /// True only while a logo is showing and no skip is running; it is cleared after the last logo
    /// so input cannot restart the tween chain during the permission step.
    /// </summary>
    private bool allowSkip;
    UniAndroidPermission permissionsManager;
    /// <summary>
    /// Set while the OBB downloader runs, so the next regained focus repeats CheckObb.
    /// </summary>
    private bool isWaitingForDownloader;

    public Transform[] emoji;
    public GameObject[] emoji_anims;

    /// <summary>
    /// Registered in Awake for every log message, but only LogType.Exception quits the application;
    /// the LogError written here is of type Error, so it does not re-trigger the handler.
    /// </summary>
    static void HandleExceptions(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            Debug.LogError("Exception has been thrown. This can cause saving problems, so game will now exit!");
            Application.Quit();
        }
    }

    public static void OpenAgreementUrl()
    {
        Application.OpenURL(agreement_url);
    }


    void Awake()
    {
        Application.logMessageReceived += HandleExceptions;

        // Every logo starts hidden except the first, which is visible from the first frame; logos
        // then refers to this same array.
        foreach (var item in android_logos) item.SetActive(false);
        android_logos[0].SetActive(true);
        logos = android_logos;

        antibag.GetComponent<Image>().SetAlpha(0);
        show_Logos = 1;

        UnityRemoteSettings.CheckInited();
    }

    void Start()
    {
        // Random.Range with int bounds excludes the upper bound, so any index from 0 to Length-1
        // can be picked.
        if (emoji_anims != null)
        {
            var i = UnityEngine.Random.Range(0, emoji_anims.Length);
            if (emoji_anims[i] != null)
                emoji_anims[i].SetActive(true);
        }

        // Only when the animation at index 3 is the active one is a random emoji sprite copied
        // onto the Image of that animation's third child.
        if (emoji_anims != null && emoji_anims[3] != null && emoji != null && emoji_anims[3].activeSelf)
        {
            var emoji_i = UnityEngine.Random.Range(0, emoji.Length);
            if (emoji[emoji_i] != null)
                emoji_anims[3].transform.GetChild(2).GetComponent<Image>().sprite = emoji[emoji_i].GetComponent<Image>().sprite;
        }

        H_blackScreen.singletone = antibag;
      
        // The overlay object stays active so it can be tweened, but its H_blackScreen component
        // stays disabled until ToMainMenu; it starts as fully transparent black.
        antibag.gameObject.SetActive(true);
        antibag.enabled = false;
        permissionsManager = UniAndroidPermission.Instance;

        antibag.GetComponent<Image>().color = new Color(0f, 0, 0, 0);

        UniAndroidPermission.Instance.SetNormalTheme();
        BeginSplashScreens();
    }

    void BeginSplashScreens()
    {
        allowSkip = true;
        // Starts the chain with the fade to black, so the first logo stays visible for show_Logos
        // seconds before it fades.
        OnFadeInComplete();
    }


    /// <summary>
    /// Runs once the overlay is opaque. It hides the current logo, advances the index, and either
    /// reveals the next logo under the overlay and fades back to clear, or hands over to the
    /// permission check. With three logos, after logo 2 currentLogo becomes 3, which equals Length,
    /// so RequestPermission runs.
    /// </summary>
    void OnFadeOutComplete()
    {
        show_Logos = Show_Logo_Time;
        logos[currentLogo].SetActive(false);
        currentLogo++;

        if (currentLogo < logos.Length)
        {
            logos[currentLogo].SetActive(true);
            LeanTween.alpha(antibag.transform as RectTransform, 0, FadingSpeed_Out).setOnComplete(OnFadeInComplete);
            allowSkip = true;
        }
        else
        {
            allowSkip = false;
            RequestPermission();
        }
    }

    void OnSplashScreensEnded()
    {
        CheckTermsOfUseAccepted();
    }

    void OnFadeInComplete()
    {
        // Its completion calls OnFadeOutComplete, which closes the loop.
        LeanTween.alpha(antibag.transform as RectTransform, 1, FadingSpeed_In).setDelay(show_Logos).setOnComplete(OnFadeOutComplete);
    }

    void ToMainMenu()
    {
        Debug.Log("ToMainMenu");
        if (loadingScreenObjects != null)
        {
            foreach (var item in loadingScreenObjects)
            {
                if (item != null)
                    item.SetActive(true);
            }
        }
        antibag.enabled = true;
        LoadGame();
    }

    void LoadGame()
    {
        Debug.Log("LoadGame");
        // Stops a second LoadSceneAsync if ToMainMenu is reached twice, for example by repeated
        // accept clicks.
        if (loadOp != null)
            return;

        loadOp = SceneManager.LoadSceneAsync(1);
    }

    void Update()
    {
        if (loadOp != null && !loadOp.isDone)
        {
            LoadtingPbar.value = loadOp.progress;
        }

        // A skip cancels every running LeanTween tween, not only the overlay's, then fades to
        // opaque with no delay; OnFadeOutComplete sets allowSkip again once the next logo is
        // showing.
        if (allowSkip && (Input.anyKey || Input.GetMouseButtonDown(0)))
        {
            LeanTween.cancelAll();
            LeanTween.alpha(antibag.transform as RectTransform, 1, FadingSpeed_In).setOnComplete(OnFadeOutComplete);
            allowSkip = false;
        }
    }

    [SerializeField] private GameObject termsOfUseWindow;

    private const string IsTermsOfUseAcceptedKey = "IsTermsOfUseAccepted";
    private const string agreement_url = "https://www.studio.example/terms";

    void CheckTermsOfUseAccepted()
    {
        // The flag defaults to false, so the window is shown on a first run.
        var prefsAccepted = PlayerPrefsExtra.GetBool(IsTermsOfUseAcceptedKey, false);
        if (!prefsAccepted)
        {
            Debug.Log("Showing terms");
            // Localization is loaded and the saved language is applied before the window becomes
            // active.
            H_Localization.LoadLanguages(false);
            H_Localization.SetLang((int)SaveDataSettings.SelectLanguage());

            termsOfUseWindow.SetActive(true);
        }
        else
        {
            Debug.Log("Terms already accepted");
            ToMainMenu();
        }
    }

    public void OnTermsOfUseReadClick()
    {
        OpenAgreementUrl();
    }

    public void OnTermsOfUseAcceptClick()
    {
        termsOfUseWindow.SetActive(false);
        // The flag is saved before loading starts, so later runs go straight to ToMainMenu.
        PlayerPrefsExtra.SetBool(IsTermsOfUseAcceptedKey, true);
        ToMainMenu();
    }


    /// <summary>
    /// A null expansion path only logs an error. A missing main OBB starts the downloader and
    /// defers the check to OnApplicationFocus. A present OBB goes on to the terms check.
    /// </summary>
    public void CheckObb()
    {
        String expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null)
        {
            Debug.LogError("External storage is not available!");
        }
        else
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            Debug.Log("Unity Main = ..." + (mainPath == null ? " NOT AVAILABLE" : mainPath.Substring(expPath.Length)));
            if (mainPath == null)
            {
                Debug.Log("Obb file is missing. Starting downloader...");
                isWaitingForDownloader = true;
                GooglePlayDownloader.FetchOBB();
            }
            else
            {
                Debug.Log("Obb file found. Loading game...");
                CheckTermsOfUseAccepted();
            }
        }
    }
    void OnApplicationFocus(bool focus)
    {
        if (focus && isWaitingForDownloader)
        {
            // The flag is cleared before rechecking so that one focus event runs one check;
            // CheckObb sets it again if the file is still missing.
            isWaitingForDownloader = false;
            CheckObb();
        }
    }
    /// <summary>
    /// Picks a step from two saved flags. Permission already granted ends the splash stage. No flag
    /// set shows the first explanation. Only the first flag set shows the second. Both set goes
    /// straight to the settings prompt.
    /// </summary>
    public void RequestPermission()
    {
        if (permissionsManager.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE))
        {
            OnSplashScreensEnded();
        }
        else
        {
            bool wasAsked = PlayerPrefsExtra.GetBool(UniAndroidPermission.PERMISSIONS_WAS_ASKED_FIRST_TIME, false);
            if (!wasAsked)
            {
                permissionsManager.messageBox(permissionsManager.GetString("perm_storage"), permissionsManager.GetString("Ok"), OnFirstMessageAnswered);
            }
            else
            {
                bool wasAskedSecond = PlayerPrefsExtra.GetBool(UniAndroidPermission.PERMISSIONS_WAS_ASKED_SECOND_TIME, false);
                if (!wasAskedSecond)
                {
                    permissionsManager.messageBox(permissionsManager.GetString("perm_storage"), permissionsManager.GetString("Ok"), OnSecondMessageAnswered);
                }
                else
                {
                    GotoSettings();
                }
            }
        }
    }

    public void OnFirstMessageAnswered()
    {
        Debug.Log("Unity OnFirstMessageAnswered");
        // Whether access is granted or denied, the first-time flag is saved so the next launch
        // starts at the second stage; a denial at once shows the explanation again, wired to
        // OnSecondMessageAnswered.
        permissionsManager.RequestPremission(AndroidPermission.WRITE_EXTERNAL_STORAGE, () =>
        {
            Debug.Log("Unity OnFirstMessageAnswered permit callback");
            PlayerPrefsExtra.SetBool(UniAndroidPermission.PERMISSIONS_WAS_ASKED_FIRST_TIME, true);
            OnSplashScreensEnded();
        }, () =>
        {
            Debug.Log("Unity OnFirstMessageAnswered not permit callback");
            PlayerPrefsExtra.SetBool(UniAndroidPermission.PERMISSIONS_WAS_ASKED_FIRST_TIME, true);
            permissionsManager.messageBox(permissionsManager.GetString("perm_storage"), permissionsManager.GetString("Ok"), OnSecondMessageAnswered);
        });
    }

    public void OnSecondMessageAnswered()
    {
        Debug.Log("Unity OnSecondMessageAnswered");
        // When a rationale should be shown, the permission is asked for again, and a denial loops
        // back here through another message box. Otherwise the permission is only checked, and if
        // it is still missing the user is sent to the settings prompt.
        if (permissionsManager.shouldShowRequestPermissionRationale(AndroidPermission.WRITE_EXTERNAL_STORAGE))
        {
            Debug.Log("Unity OnSecondMessageAnswered shouldShowRequestPermissionRationale true");
            permissionsManager.RequestPremission(AndroidPermission.WRITE_EXTERNAL_STORAGE, () =>
            {
                Debug.Log("Unity OnSecondMessageAnswered RequestPremission true");
                PlayerPrefsExtra.SetBool(UniAndroidPermission.PERMISSIONS_WAS_ASKED_SECOND_TIME, true);
                OnSplashScreensEnded();
            }, () =>
            {
                Debug.Log("Unity OnSecondMessageAnswered RequestPremission false");
                PlayerPrefsExtra.SetBool(UniAndroidPermission.PERMISSIONS_WAS_ASKED_SECOND_TIME, true);
                permissionsManager.messageBox(permissionsManager.GetString("perm_storage"), permissionsManager.GetString("Ok"), OnSecondMessageAnswered);
            });
        }
        else
        {
            Debug.Log("Unity OnSecondMessageAnswered shouldShowRequestPermissionRationale false");
            if (UniAndroidPermission.Instance.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE))
            {
                Debug.Log("Unity OnSecondMessageAnswered IsPermitted true");
                OnSplashScreensEnded();
            }
            else
            {
                Debug.Log("Unity OnSecondMessageAnswered IsPermitted false");
                GotoSettings();
            }
        }
    }

    public void GotoSettings()
    {
        Debug.Log("Unity GotoSettings C#");
        permissionsManager.messageBox(permissionsManager.GetString("perm_storage") + " " + permissionsManager.GetString("perm_msg_add"), permissionsManager.GetString("perm_settings"), OnGotoSettingsAnswered);
    }

    public void OnGotoSettingsAnswered()
    {
        // After returning from settings, OnSecondMessageAnswered runs again, so the check repeats
        // until the permission is granted.
        permissionsManager.gotoSettings(OnSecondMessageAnswered);
    }
}
