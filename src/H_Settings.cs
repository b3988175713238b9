/*
 * Drives the settings screen. OnSettingsOpenned loads the UI toggles and sliders from
 * SavesManager's Settings object, and each UI callback writes one value back into that object,
 * applying it at once to cameras, audio, the cursor or quality settings where needed. Start and
 * RecalculateResolution fill the static width/height tables that GetResolution and the resolution
 * setters read, then reapply the index stored in PlayerPrefs. ListenKey and Update form a
 * key-capture loop that keeps the component enabled until a key is pressed or the capture is
 * cancelled. ResetSaves leads through a confirmation and a black screen to ResetProgress, which
 * deletes the land save files and runs the core load and save calls.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class H_Settings : MonoBehaviour
{
	public GameObject SettingsWindow;

	public GameObject agreementButton;

	/// <summary>
	/// Index last applied by the one-argument SetResolution. Index 8 and the two-argument overload
	/// leave it unchanged.
	/// </summary>
	private int currentResolutionNumber;

	[SerializeField]
	private Toggle TV3D_render;

	[SerializeField]
	private Slider Snd;

	[SerializeField]
	private Slider Mus;

	[SerializeField]
	private Slider Cam;

	[SerializeField]
	private Slider CamCinemat;

	[SerializeField]
	private Slider MapSpd;

	[SerializeField]
	private Slider EyeDst;

	[SerializeField]
	private Slider AddDepth;

	[SerializeField]
	private Slider UIsize;

	[SerializeField]
	private Toggle Wheel;

	[SerializeField]
	private Toggle InvX;

	[SerializeField]
	private Toggle InvY;

	[SerializeField]
	private Toggle InvZoom;

	[SerializeField]
	private Toggle Autoshoot;

	[SerializeField]
	private Toggle ClickToSwim;

	[SerializeField]
	private Toggle CamFallow;

	[SerializeField]
	private Toggle TouchCntrl;

	[SerializeField]
	private Toggle LockCursorInWindow;

	[SerializeField]
	private Toggle Lighting;

	[SerializeField]
	private Toggle ShadowsLanding;

	[SerializeField]
	private GameObject WheelInGame;

	[SerializeField]
	private GameObject waterTitle;

	[SerializeField]
	private Toggle[] WaterQ;

	[SerializeField]
	private Toggle[] Difficult;

	public GameObject ResetSaves_btn;

	public static H_Settings singletone;

	public Toggle[] AA;

	public Toggle[] Lang;

	public Toggle[] Resol;

	public AudioClip SoundTest;

	/// <summary>
	/// Number of filled entries in the two size tables: 4 when Start builds the scaled list, 8 when
	/// RecalculateResolution builds the fixed list.
	/// </summary>
	private static int Resolution_Count = 0;

	/// <summary>
	/// Static, so every instance and GetResolution share one table. Slots that were never filled
	/// stay 0, and ResetSettingsState uses that to disable their toggles.
	/// </summary>
	public static int[] Resolution_List_W = new int[8];

	public static int[] Resolution_List_H = new int[8];

	public const string SelectedResolutionKey = "resolSelected";

	public Text[] KeyTitle;

	public H_camera zoomCam;

	public H_camera mainCam;

	public H_camera cam_main;

	public H_camera cam_zoom;

	public H_camera cam_map;

	public static int ResoultionCount
	{
		get
		{
			return Resolution_Count;
		}
	}

	/// <summary>
	/// Has no bounds check of its own: i must be 0 to 7, and only indices below ResoultionCount
	/// hold real sizes.
	/// </summary>
	public static Vector2 GetResolution(int i)
	{
		return new Vector2(Resolution_List_W[i], Resolution_List_H[i]);
	}

	public int GetCurrentResolution()
	{
		return currentResolutionNumber;
	}

	/// <summary>
	/// Pushes the saved Settings into the widgets, so the screen shows the stored values each time
	/// it opens.
	/// </summary>
	public void OnSettingsOpenned()
	{
		SaveDataSettings settings = SingletonMonoBehaviour<SavesManager>.Instance.Settings;
		for (int i = 0; i < Lang.Length; i++)
		{
			Lang[i].isOn = (settings.lang == i);
		}
		// Difficulty is a float split across three toggles: 0.65 or less turns on the first,
		// exactly 1 the second, and 1.35 or more the third. A value such as 0.8 turns none of them
		// on.
		Difficult[0].isOn = (settings.difficulty <= 0.65f);
		Difficult[1].isOn = (settings.difficulty == 1f);
		Difficult[2].isOn = (settings.difficulty >= 1.35f);
		Wheel.isOn = WheelInGame.activeSelf;
		Cam.value = settings.mainCameraSensitivity;
		CamCinemat.value = settings.cinematicCameraDuration;
		MapSpd.value = settings.mapTimeSpeed;
		Mus.value = settings.musicVolume;
		Snd.value = settings.soundVolume;
		LockCursorInWindow.isOn = settings.lockCursorInWindow;
		Autoshoot.isOn = settings.autoshoot;
		CamFallow.isOn = settings.cameraFollow;
		ClickToSwim.isOn = settings.clickToSwim;
		InvX.isOn = settings.invertedX;
		InvY.isOn = settings.invertedY;
		InvZoom.isOn = settings.invertedZoom;
		TouchCntrl.isOn = settings.touchControls;
		// Replaces the value taken from WheelInGame a few lines up, so the saved flag decides the
		// toggle.
		Wheel.isOn = settings.wheelEnabled;
		Lighting.isOn = settings.lightnings;
		ShadowsLanding.isOn = settings.shadowsOnLand;
		TV3D_render.isOn = settings.TV3DRender;
		EyeDst.value = settings.eyeDistance;
		// The stereo sliders can only be changed while 3D rendering is on, matching what
		// SetTV3D_render does.
		EyeDst.interactable = settings.TV3DRender;
		AddDepth.value = settings.addDepth;
		AddDepth.interactable = settings.TV3DRender;
		// Turns on only the toggle whose index equals the saved quality. An out-of-range quality
		// leaves every water toggle off.
		for (int j = 0; j < WaterQ.Length; j++)
		{
			WaterQ[j].isOn = (j == settings.waterQuality);
		}
		UIsize.value = settings.UISize;
		// Reads the live quality setting, not the saved one. Only 0, 2 and 4 samples map to
		// toggles; any other level leaves the AA toggles as they were.
		switch (QualitySettings.antiAliasing)
		{
		case 0:
			AA[0].isOn = true;
			break;
		case 2:
			AA[1].isOn = true;
			break;
		case 4:
			AA[2].isOn = true;
			break;
		}
		// The land-shadow toggle is shown only when either DLC flag is set.
		ShadowsLanding.gameObject.SetActive(H_Core.DLC_LANDING || H_Core.DLC_CHINE);
	}

	/// <summary>
	/// Writes the flag into Settings and into both static stereo switches, then rebuilds stereo on
	/// the active camera if there is one.
	/// </summary>
	public void SetTV3D_render()
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.TV3DRender = TV3D_render.isOn;
		H_camera.Stereo3D = TV3D_render.isOn;
		H_camera.Stereo3D_splitVertical = TV3D_render.isOn;
		if (H_camera.CurCamera != null)
		{
			H_camera.CurCamera.ResetStereo3D();
		}
		EyeDst.interactable = TV3D_render.isOn;
		AddDepth.interactable = TV3D_render.isOn;
	}

	public void OnUIsizeChanged()
	{
		// The float slider value is truncated toward zero (for example, -120.7 is stored as -120).
		// The resizer then runs so the new size shows at once.
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.UISize = (int)UIsize.value;
		H_UI_Resizer.singletone.CallFixedUpdate();
	}

	/// <summary>
	/// Eye distance and depth follow the same path: store the value in Settings, copy it to
	/// H_camera's static field, and reapply it on the current camera when one exists.
	/// </summary>
	public void OnEyeDistanceChanged(float value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.eyeDistance = value;
		H_camera.Stereo3D_eyeDst = value;
		if (H_camera.CurCamera != null)
		{
			H_camera.CurCamera.Set3Dsettings();
		}
	}

	public void SetLightnings(bool value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.lightnings = value;
	}

	public void SetShadowsOnLand(bool value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.shadowsOnLand = value;
	}

	public void OnAddDepthChanged(float value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.addDepth = value;
		H_camera.Stereo3D_depth = value;
		if (H_camera.CurCamera != null)
		{
			H_camera.CurCamera.Set3Dsettings();
		}
	}

	public void SetCamFallow(bool value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.cameraFollow = value;
	}

	public void SetAutoshoot(bool value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.autoshoot = value;
	}

	public void SetMouseSwim(bool value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.clickToSwim = value;
	}

	/// <summary>
	/// Also shows or hides the two on-screen control backgrounds, as Start does from the saved
	/// flag.
	/// </summary>
	public void SetTouchControl(bool value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.touchControls = value;
		NewControlling.singletone.LeftBg.gameObject.SetActive(value);
		NewControlling.singletone.RightBg.gameObject.SetActive(value);
	}

	/// <summary>
	/// The value goes straight to QualitySettings. OnSettingsOpenned recognises only 0, 2 and 4
	/// when mapping it back to toggles.
	/// </summary>
	public void SetAA(int aa)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.antiAliasing = aa;
		QualitySettings.antiAliasing = aa;
	}

	public void SetInvX(bool value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedX = value;
	}

	public void SetInvY(bool value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedY = value;
	}

	public void SetDifficulty(float diff)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty = diff;
	}

	public void SetWheel(bool value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.wheelEnabled = value;
		WheelInGame.SetActive(value);
	}

	public void SetInvZoom(bool value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.invertedZoom = value;
	}

	public void SetCamSens(float value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.mainCameraSensitivity = value;
	}

	public void SetCamCinemat(float value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.cinematicCameraDuration = value;
	}

	public void SetMapSpeed(float value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.mapTimeSpeed = value;
	}

	/// <summary>
	/// Sound volume is the global listener volume. H_Sound_Music sets ignoreListenerVolume on music
	/// sources, so this slider does not scale music.
	/// </summary>
	public void SetGlobalVolumeGame(float value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.soundVolume = value;
		AudioListener.volume = value;
	}

	/// <summary>
	/// Confines the cursor only if it is currently free, and frees it only if it is confined, so a
	/// Locked cursor is left as it is.
	/// </summary>
	public void SetLockCursor(bool value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.lockCursorInWindow = value;
		if (value)
		{
			if (Cursor.lockState == CursorLockMode.None)
			{
				Cursor.lockState = CursorLockMode.None;
				Cursor.lockState = CursorLockMode.Confined;
			}
		}
		else if (Cursor.lockState == CursorLockMode.Confined)
		{
			Cursor.lockState = CursorLockMode.None;
		}
	}

	/// <summary>
	/// Only sources that are already playing get the new volume immediately. H_Sound_Music.Update
	/// also fades the selected track toward Settings.musicVolume every frame.
	/// </summary>
	public void SetGlobalVolumeMusic(float value)
	{
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.musicVolume = value;
		if (H_Sound_Music.singletone != null)
		{
			for (int i = 0; i < H_Sound_Music.singletone.AllTracks.Length; i++)
			{
				if (H_Sound_Music.singletone.AllTracks[i].isPlaying)
				{
					H_Sound_Music.singletone.AllTracks[i].volume = value;
				}
			}
		}
	}

	public void CloseSettings()
	{
		// The setters above change the Settings object in memory only; closing the window runs the
		// global save.
		H_Core.GLOBAL_SAVE();
	}

	/// <summary>
	/// -1 means no capture is in progress. Any other value is an index into both KeyTitle and
	/// Settings.keys.
	/// </summary>
	private int listenKey = -1;

	/// <summary>
	/// Shows "?" on the chosen label and enables the component so Update starts polling. The index
	/// must be valid for KeyTitle.
	/// </summary>
	public void ListenKey(int index)
	{
		listenKey = index;
		KeyTitle[listenKey].text = "?";
		base.enabled = true;
	}

	public void PlaySoundTest()
	{
		H_Sound_Music.PlayClipAt(SoundTest, Vector3.zero);
	}

	/// <summary>
	/// Resets nothing by itself; ConfirmReset receives the index of the button that was pressed.
	/// </summary>
	public void ResetSaves()
	{
		H_Message.ShowMessage("reset_question", "yes", "no", ConfirmReset);
	}

	private void ConfirmReset(int button)
	{
		// Only index 0 proceeds, and the reset then runs as the black-screen callback. Any other
		// button does nothing.
		if (button == 0)
		{
			H_blackScreen.CallBlackScreen(ResetProgress);
		}
	}

	/// <summary>
	/// Steps run in this order: tutorial flags are cleared and camera rotation is restored, the
	/// land save files are removed, then the core load and save calls run. Ship and character state
	/// are reset afterwards, so those values are the ones that remain.
	/// </summary>
	private void ResetProgress()
	{
		Analytics.singletone.EventProgressReset();
		GUIWindowsController.Instance.CloseAndPop();
		NEW_UI_aditional.tutorWasSkiped = true;
		// Collects the matching points first and clears them afterwards; only town points lose
		// their click highlight.
		List<PointOnMap> highlightedTowns = NewGlobalMap.singletone.PointsOnMap.FindAll((PointOnMap p) => p.ClickHighlight.activeSelf && p.IsTown);
		foreach (PointOnMap town in highlightedTowns)
		{
			town.ClickHighlight.SetActive(false);
		}
		TUT.singletone.ExitTutorial();
		H_Core.isTutorEnabled = false;
		TUT.TUT_enabled = false;
		TUT.Lock_RMB_rot = false;
		TUT.TUT_team_enabled = true;
		SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial.Completed = true;
		TUT.singletone.enabled = false;
		TUT.proc = -1;
		// Lock_RMB_rot is cleared above; the camera rotation flags are turned back on only when
		// the global map is not showing.
		if (!NewGlobalMap.MapShowed)
		{
			H_camera.CurCamera.Rot_By_LMB_or_Finger = true;
			H_camera.CurCamera.Rot_By_RMB_or_TwoFingers = true;
		}
		string[] landSaveFiles = new string[3]
		{
			"land1.save",
			"land2.save",
			"land3.save"
		};
		// Each land file is deleted only if it exists, so a missing file causes no error.
		foreach (string path in landSaveFiles)
		{
			string persistentFilePath = SaveLoadUtils.GetPersistentFilePath(path);
			if (System.IO.File.Exists(persistentFilePath))
			{
				System.IO.File.Delete(persistentFilePath);
			}
		}
		H_Core.STRICT_LOAD_INSTANT(false, true, false);
		H_Core.GLOBAL_SAVE();
		H_Core.GLOBAL_LOAD(true, true, true, true);
		// After the reload, clears the defeat and debuff flags and sets each HP pool to its
		// maximum.
		T_Core.MyShip.DEFEATED = false;
		T_Core.MyShip.ESC_SURREND = false;
		T_Core.MyShip.debuf_P_slow = false;
		T_Core.MyShip.debuf_C_reload = false;
		T_Core.MyShip.debuf_P_freez = false;
		T_Core.MyShip.case_HP.Set(T_Core.MyShip.Max_HP_case.Get());
		T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());
		T_Core.MyShip.parus_HP.Set(T_Core.MyShip.Max_HP_parus.Get());
		T_Core.MyShip.RefreshShipDamageView();
		Explore.Singletone.ResetCharacter();
		mainCam.Pan_As_Align_To_Object = Auto_camera.singletone.transform;
	}

	/// <summary>
	/// Turns off mouse-move camera rotation on both cameras and shows the cursor, then confines or
	/// frees the cursor according to the saved lockCursorInWindow flag.
	/// </summary>
	public void SetMouseMoveCam()
	{
		H_input.MouseMoveCam_ON = false;
		zoomCam.Rot_By_MouseMove = false;
		zoomCam.Rot_By_MouseMove_lock_cursor = false;
		mainCam.Rot_By_MouseMove = false;
		mainCam.Rot_By_MouseMove_lock_cursor = false;
		H_input.Show_Cursor();
		if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.lockCursorInWindow)
		{
			Cursor.lockState = CursorLockMode.None;
			Cursor.lockState = CursorLockMode.Confined;
		}
		else
		{
			Cursor.lockState = CursorLockMode.None;
		}
	}

	/// <summary>
	/// Unlike most setters here, it stores nothing in Settings; it only changes the live sea
	/// quality.
	/// </summary>
	public void SetWaterQ(int q)
	{
		T_Core.MySelf.Sea.ChangeQuality(q);
	}

	public void SetLanguage(int langIndex)
	{
		H_Localization.SetLang(langIndex);
	}

	/// <summary>
	/// Index 8 is special: it keeps the current screen size and uses Resol[8]'s toggle as the
	/// fullscreen flag. Other indices apply the table size in the current fullscreen mode. Neither
	/// path writes PlayerPrefs.
	/// </summary>
	public void SetResolution(int number)
	{
		if (number == 8)
		{
			Screen.SetResolution(Screen.width, Screen.height, Resol[8].isOn);
			return;
		}
		currentResolutionNumber = number;
		Screen.SetResolution(Resolution_List_W[number], Resolution_List_H[number], Screen.fullScreen);
	}

	/// <summary>
	/// The action applies the size and stores the index in PlayerPrefs. With confirmation, a yes/no
	/// message runs either the action or failure, and failure sets the mobile resolution control
	/// back to the stored index (0 if none). Does not touch currentResolutionNumber.
	/// </summary>
	public void SetResolution(int number, bool showConfirmation = false)
	{
		H_Core.H_delegate action = delegate
		{
			Screen.SetResolution(Resolution_List_W[number], Resolution_List_H[number], Screen.fullScreen);
			PlayerPrefs.SetInt("resolSelected", number);
		};
		H_Core.H_delegate failure = delegate
		{
			Settings_mobile.singletone.Resolution.value = PlayerPrefs.GetInt("resolSelected", 0);
		};
		if (showConfirmation)
		{
			H_Message.ShowMessage("resolution_change", "yes", "no", action, failure);
		}
		else
		{
			action();
		}
	}

	public void ResetSettingsState()
	{
		// Skips the last toggle. Turns on the toggle whose size matches the current screen, and
		// disables toggles whose table width is 0.
		for (int i = 0; i < Resol.Length - 1; i++)
		{
			if (Resolution_List_W[i] == Screen.width && Resolution_List_H[i] == Screen.height)
			{
				Resol[i].isOn = true;
			}
			Resol[i].enabled = (Resolution_List_W[i] != 0);
		}
		LockCursorInWindow.gameObject.SetActive(false);
	}

	private void Start()
	{
		Object.Destroy(agreementButton);
		NewControlling.singletone.LeftBg.gameObject.SetActive(SingletonMonoBehaviour<SavesManager>.Instance.Settings.touchControls);
		NewControlling.singletone.RightBg.gameObject.SetActive(SingletonMonoBehaviour<SavesManager>.Instance.Settings.touchControls);
		cam_main.SmoothPowerPanMin0 = 1;
		cam_main.SmoothPowerRotMin0 = 1;
		cam_zoom.SmoothPowerPanMin0 = 1;
		cam_zoom.SmoothPowerRotMin0 = 1;
		cam_map.SmoothPowerPanMin0 = 1;
		cam_map.SmoothPowerRotMin0 = 1;
		// Hides every resolution toggle first; each branch then shows only the entries it fills.
		// Resol must have at least nine elements because index 8 is used.
		for (int i = 0; i < Resol.Length; i++)
		{
			Resol[i].gameObject.SetActive(false);
		}
		// On the IsDex path the fixed eight-size list is used, and Settings_mobile.OnStart is not
		// called from here.
		if (H_input.IsDex)
		{
			RecalculateResolution();
			return;
		}
		Resol[8].gameObject.SetActive(false);
		// Builds four sizes scaled from the current screen. For a 1920 x 1080 screen these are
		// 1920 x 1080, 1536 x 864, 1248 x 702 and 960 x 540. Slots 4 to 7 keep whatever the static
		// table already held.
		Resolution_List_W[0] = Screen.width;
		Resolution_List_H[0] = Screen.height;
		Resol[0].gameObject.SetActive(true);
		Resolution_List_W[1] = Mathf.RoundToInt((float)Screen.width * 0.8f);
		Resolution_List_H[1] = Mathf.RoundToInt((float)Screen.height * 0.8f);
		Resol[1].gameObject.SetActive(true);
		Resolution_List_W[2] = Mathf.RoundToInt((float)Screen.width * 0.65f);
		Resolution_List_H[2] = Mathf.RoundToInt((float)Screen.height * 0.65f);
		Resol[2].gameObject.SetActive(true);
		Resolution_List_W[3] = Mathf.RoundToInt((float)Screen.width * 0.5f);
		Resolution_List_H[3] = Mathf.RoundToInt((float)Screen.height * 0.5f);
		Resol[3].gameObject.SetActive(true);
		Resolution_Count = 4;
		for (int j = 0; j < 4; j++)
		{
			// The label text lives in child 1 of each toggle.
			Resol[j].transform.GetChild(1).GetComponent<Text>().text = Resolution_List_W[j].ToString() + " x " + Resolution_List_H[j].ToString();
		}
		int number = PlayerPrefs.GetInt("resolSelected", 0);
		// With a single int argument, C# picks the overload without optional parameters. This
		// applies the size without confirmation and without writing PlayerPrefs.
		SetResolution(number);
		Settings_mobile.singletone.OnStart();
	}

	/// <summary>
	/// Sets the static instance before any Start runs. Also hides the touch toggle, widens the UI
	/// size slider down to -400, and forces vSyncCount to 2 (present on every second vertical
	/// blank).
	/// </summary>
	private void Awake()
	{
		singletone = this;
		if (TouchCntrl != null)
		{
			TouchCntrl.gameObject.SetActive(false);
		}
		singletone.UIsize.minValue = -400f;
		if (QualitySettings.vSyncCount != 2)
		{
			QualitySettings.vSyncCount = 2;
		}
		RemoveMaxWater();
	}

	/// <summary>
	/// Hides the fourth water option, then shifts the other three right by 53 units and the title
	/// by 47, using world-space positions.
	/// </summary>
	private void RemoveMaxWater()
	{
		WaterQ[3].gameObject.SetActive(false);
		WaterQ[2].gameObject.transform.position = new Vector2(WaterQ[2].gameObject.transform.position.x + 53f, WaterQ[2].gameObject.transform.position.y);
		WaterQ[1].gameObject.transform.position = new Vector2(WaterQ[1].gameObject.transform.position.x + 53f, WaterQ[1].gameObject.transform.position.y);
		WaterQ[0].gameObject.transform.position = new Vector2(WaterQ[0].gameObject.transform.position.x + 53f, WaterQ[0].gameObject.transform.position.y);
		waterTitle.transform.position = new Vector2(waterTitle.transform.position.x + 47f, waterTitle.transform.position.y);
	}

	/// <summary>
	/// The first scan tries integer codes from 0 up to the number of KeyCode names and stops at the
	/// first held key. A held code from 350 to 428 found by the second scan replaces that result.
	/// Returns KeyCode.None when no key is held.
	/// </summary>
	private KeyCode FetchKey()
	{
		int length = System.Enum.GetNames(typeof(KeyCode)).Length;
		KeyCode result = KeyCode.None;
		for (int i = 0; i < length; i++)
		{
			if (Input.GetKey((KeyCode)i))
			{
				result = (KeyCode)i;
				break;
			}
		}
		for (int j = 350; j < 429; j++)
		{
			if (Input.GetKey((KeyCode)j))
			{
				result = (KeyCode)j;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Return and Escape are checked before FetchKey, so they cancel the capture instead of being
	/// bound. Cancelling restores the label from the stored key.
	/// </summary>
	private void Update()
	{
		if (listenKey != -1)
		{
			if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.Escape))
			{
				KeyTitle[listenKey].text = ((KeyCode)SingletonMonoBehaviour<SavesManager>.Instance.Settings.keys[listenKey]).ToString();
				listenKey = -1;
				base.enabled = false;
				return;
			}
			KeyCode keyCode = FetchKey();
			// A captured key is written into Settings.keys at once, and the component disables
			// itself until the next ListenKey.
			if (keyCode != KeyCode.None)
			{
				SingletonMonoBehaviour<SavesManager>.Instance.Settings.keys[listenKey] = (int)keyCode;
				KeyTitle[listenKey].text = keyCode.ToString();
				listenKey = -1;
				base.enabled = false;
			}
		}
	}

	/// <summary>
	/// KeyTitle must have at least as many labels as Settings.keys has entries.
	/// </summary>
	public void ShowControlls()
	{
		int[] keys = SingletonMonoBehaviour<SavesManager>.Instance.Settings.keys;
		for (int i = 0; i < keys.Length; i++)
		{
			KeyTitle[i].text = ((KeyCode)keys[i]).ToString();
		}
	}

	/// <summary>
	/// Ends any pending capture without restoring its label; the stored keys are not changed here.
	/// </summary>
	public void SaveControls(bool save)
	{
		listenKey = -1;
		base.enabled = false;
	}

	public void SetVisResetSaves()
	{
		ResetSaves_btn.SetActive(true);
	}

	/// <summary>
	/// Fixed list of four base sizes, each followed by an 80% version: 1920 x 1080 and 1536 x 864,
	/// 1920 x 1200 and 1536 x 960, 1600 x 1200 and 1280 x 960, 1280 x 1024 and 1024 x 819 (819.2
	/// rounded).
	/// </summary>
	public void RecalculateResolution()
	{
		for (int i = 0; i < Resol.Length; i++)
		{
			Resol[i].gameObject.SetActive(false);
		}
		Resol[8].gameObject.SetActive(false);
		int width = 1920;
		int height = 1080;
		Resolution_List_W[0] = width;
		Resolution_List_H[0] = height;
		Resol[0].gameObject.SetActive(true);
		Resolution_List_W[1] = Mathf.RoundToInt(width * 0.8f);
		Resolution_List_H[1] = Mathf.RoundToInt(height * 0.8f);
		Resol[1].gameObject.SetActive(true);
		width = 1920;
		height = 1200;
		Resolution_List_W[2] = width;
		Resolution_List_H[2] = height;
		Resol[2].gameObject.SetActive(true);
		Resolution_List_W[3] = Mathf.RoundToInt(width * 0.8f);
		Resolution_List_H[3] = Mathf.RoundToInt(height * 0.8f);
		Resol[3].gameObject.SetActive(true);
		width = 1600;
		height = 1200;
		Resolution_List_W[4] = width;
		Resolution_List_H[4] = height;
		Resol[4].gameObject.SetActive(true);
		Resolution_List_W[5] = Mathf.RoundToInt(width * 0.8f);
		Resolution_List_H[5] = Mathf.RoundToInt(height * 0.8f);
		Resol[5].gameObject.SetActive(true);
		width = 1280;
		height = 1024;
		Resolution_List_W[6] = width;
		Resolution_List_H[6] = height;
		Resol[6].gameObject.SetActive(true);
		Resolution_List_W[7] = Mathf.RoundToInt(width * 0.8f);
		Resolution_List_H[7] = Mathf.RoundToInt(height * 0.8f);
		Resol[7].gameObject.SetActive(true);
		Resolution_Count = 8;
		for (int j = 0; j < 8; j++)
		{
			Resol[j].transform.GetChild(1).GetComponent<Text>().text = Resolution_List_W[j].ToString() + " x " + Resolution_List_H[j].ToString();
		}
		// Reapplies the stored index through the two-argument overload, which writes it back to
		// PlayerPrefs. Then syncs the toggles and the mobile control.
		int number = PlayerPrefs.GetInt("resolSelected", 0);
		SetResolution(number, false);
		ResetSettingsState();
		Settings_mobile.singletone.ResolutionUpdate();
	}
}
