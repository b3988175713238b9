/*
 * Settings window for the mobile build. Awake shows the Android controls and destroys the iOS-only
 * ones. OnStart fills the dropdowns from the saved settings and the resolution list. Open copies
 * the current SaveDataSettings into every control. The UI callbacks forward user changes to
 * H_Settings, H_Localization and the social and purchase services.
 */
using UnityEngine;
using UnityEngine.UI;
using Models;



public class Settings_mobile : BaseWindow
{
	public static Settings_mobile singletone;
	
	public Dropdown Language;
	public Dropdown Resolution;
	public GameObject ResolutionTXT;
	public GameObject agreementButton;
	public Dropdown WaterQ;
	public Dropdown Difficulty;
	public Toggle SndToggle, MusToggle, Wheel, Autoshoot, ClickToSwim, CamFallow;
	public Slider CamSens, CamCinemat;
	public GameObject ResetSaves_btn;
	public GameObject Close_btn;
	
	/// <summary>
	/// Set on pointer down and consumed by the next SetResolution, so only a change the user starts
	/// passes true to H_Settings.
	/// </summary>
	private bool wasManualSetResolution = false;

	[SerializeField] private GameObject googlePlayButton;
	[SerializeField] private GameObject androidAchievesButton;
	[SerializeField] private GameObject iosAchievesButton;
	[SerializeField] private GameObject iosRestorePurchasesButton;
	[SerializeField] private GameObject iosCloudSaveOnButton;
	[SerializeField] private GameObject iosCloudSaveOffButton;
	[SerializeField] private H_Achieves achievementsWindow = default;
	[SerializeField] private BaseWindow creditsWindow = default;
	[SerializeField] private GameObject[] socialButtons;

	private void Awake()
	{
		singletone = this;
		
		// Removes the second water-quality option before any code refers to the dropdown's options
		// by index.
		WaterQ.options.RemoveAt(1);
		Resolution.gameObject.SetActive(true);
		ResolutionTXT.SetActive(true);

		googlePlayButton.SetActive(true);
		androidAchievesButton.SetActive(true);
		
		Destroy(iosAchievesButton);
		Destroy(iosRestorePurchasesButton);
		Destroy(iosCloudSaveOnButton);
		Destroy(iosCloudSaveOffButton);
		Destroy(agreementButton);
	}



	/// <summary>
	/// The language is only changed when it differs from the saved one. Option captions are then
	/// re-localized with their current text as fallback, and the global map is told to refresh its
	/// date text.
	/// </summary>
	public void SetLanguage()
	{
		if (Language.value != SavesManager.Instance.Settings.lang)
			H_Localization.SetLang(Language.value);
		
		Language.captionText.text = Language.options[Language.value].text;

		WaterQ.options[0].text = H_Localization.GetTextLang("low", WaterQ.options[0].text);
		WaterQ.options[1].text = H_Localization.GetTextLang("high", WaterQ.options[1].text);
		WaterQ.captionText.text = WaterQ.options[WaterQ.value].text;

		Difficulty.options[0].text = H_Localization.GetTextLang("low", Difficulty.options[0].text);
		Difficulty.options[1].text = H_Localization.GetTextLang("mid", Difficulty.options[1].text);
		Difficulty.options[2].text = H_Localization.GetTextLang("high", Difficulty.options[2].text);
		Difficulty.captionText.text = Difficulty.options[Difficulty.value].text;

		NewGlobalMap.singletone.RefreshDate();
	}

	/// <summary>
	/// The flag is cleared after each call, so a value set from code later reports a non-manual
	/// change.
	/// </summary>
	public void SetResolution()
	{
		H_Settings.singletone.SetResolution(Resolution.value, wasManualSetResolution);
		wasManualSetResolution = false;
		ResolutionChanged();
	}

	public void ResolutionItemOnPointerDown()
	{
		wasManualSetResolution = true;
	}

	/// <summary>
	/// Maps Difficulty dropdown indices to multipliers: index 0 gives 0.6, 1 gives 1, 2 gives 1.4.
	/// </summary>
	private float[] difficultyParam = new float[] { 0.6f, 1f, 1.4f };
	public void SetDifficulty()
	{
		H_Settings.singletone.SetDifficulty(difficultyParam[Difficulty.value]);
	}

	/// <summary>
	/// Each toggle sets the volume to full or mute; no in-between level is kept.
	/// </summary>
	public void OnMusicChanged(bool enabled)
	{
		if (enabled)
		{
			H_Settings.singletone.SetGlobalVolumeMusic(1f);
		}
		else
		{
			H_Settings.singletone.SetGlobalVolumeMusic(0f);
		}
	}

	public void OnSoundChanged(bool enabled)
	{
		if (enabled)
		{
			H_Settings.singletone.SetGlobalVolumeGame(1f);
		}
		else
		{
			H_Settings.singletone.SetGlobalVolumeGame(0f);
		}
	}

	public override void Close()
	{
		base.Close();
	}

	/// <summary>
	/// Values are shown from saved data each time the window opens. Difficulty is found by exact
	/// float match, e.g. a saved 1.4 selects index 2; with no match, the dropdown keeps its
	/// previous value.
	/// </summary>
	public override void Open()
	{
		base.Open();
		SaveDataSettings data = SavesManager.Instance.Settings;
		Language.value = data.lang;
		Language.RefreshShownValue();
		WaterQ.value = data.waterQuality;
		WaterQ.RefreshShownValue();
		SndToggle.isOn = data.soundVolume > 0;
		MusToggle.isOn = data.musicVolume > 0;
		Wheel.isOn = data.wheelEnabled;
		CamCinemat.value = data.cinematicCameraDuration;
		CamSens.value = data.mainCameraSensitivity;
		Autoshoot.isOn = data.autoshoot;
		ClickToSwim.isOn = data.clickToSwim;
		CamFallow.isOn = data.cameraFollow;

		for (int i = 0; i < difficultyParam.Length; i++)
			if (difficultyParam[i] == data.difficulty)
				Difficulty.value = i;

		Difficulty.RefreshShownValue();
		
		Resolution.RefreshShownValue();

		// Refreshes the login and achievements buttons, since the sign-in state may have changed
		// while the window was closed.
		googlePlayButton.GetComponentInChildren<GPGSButton>().UpdateState();
		androidAchievesButton.GetComponentInChildren<AchievementsButton>().UpdateButton();
	}

	public void onGPGSButtonClicked()
	{
		googlePlayButton.GetComponentInChildren<GPGSButton>().OnClick();	
	}

	public void onAchievementsButtonClicked()
	{
		if (Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
	}

	/// <summary>
	/// Pushes before opening so that the settings window is hidden and the credits window lands on
	/// top of the stack.
	/// </summary>
	public void OnCredirtsButtonClicked()
	{
		GUIWindowsController.Instance.Push(creditsWindow, true);
		creditsWindow.Open();
	}

	public void OnCloudSaveButtonClicked()
	{
	}

	public void onVKButtonClicked()
	{
		openUrl("https://vk.com/tempest_game");
	}

	public void onFBButtonClicked()
	{
		openUrl("https://www.facebook.com/tempest.game/");
	}

	/// <summary>
	/// The URL opens after a one-second LeanTween delay counted in real time, so game time scaling
	/// does not stretch it; null or empty URLs are ignored.
	/// </summary>
	private void openUrl(string url)
	{
		LeanTween.delayedCall(1, () =>
		{
			if (!string.IsNullOrEmpty(url)) 
			{
				Application.OpenURL (url);
			} 
		}).setUseEstimatedTime (true);
	}
	
	/// <summary>
	/// Options are appended to whatever the Resolution dropdown already holds, one per entry in
	/// H_Settings' list. The saved index comes from the "resolSelected" PlayerPrefs key, defaulting
	/// to 0.
	/// </summary>
	public void OnStart()
	{	
		Language.value = SavesManager.Instance.Settings.lang;
		WaterQ.value = SavesManager.Instance.Settings.waterQuality;
		for (int i = 0; i < difficultyParam.Length; i++)
			if (difficultyParam[i] == SavesManager.Instance.Settings.difficulty)
				Difficulty.value = i;
		

		H_Settings.singletone.ResetSaves_btn = ResetSaves_btn;
		var resCount = H_Settings.ResoultionCount;
		for (var i = 0; i < resCount; i++)
		{
			var res = H_Settings.GetResolution(i);
			Resolution.options.Add(new Dropdown.OptionData()
			{
				text = res.x + "x" + res.y,
			});
		}
		int saved_resolution = PlayerPrefs.GetInt("resolSelected", 0);
		var resolution = H_Settings.GetResolution(saved_resolution);
		Resolution.value = saved_resolution;
		Resolution.captionText.text = resolution.x + "x" + resolution.y;
		ResolutionChanged();
	}
	
	public void OnRestorePurchasersClicked()
	{
		// The restore runs only if the connectivity check succeeds and a Purchaser instance
		// exists; on failure, a localized message is shown instead.
		InternetChecker.Instance.Check(success =>
		{
			if (success)
			{
				if (Purchaser.Instance)
				{
					Purchaser.Instance.RestorePurchases();
				}
			}
			else
			{
				H_Message.ShowMessage("no_internet_connection", "Ok");
			}
		});
	}

	/// <summary>
	/// Unlike OnStart, this clears the options first and rebuilds exactly eight entries from
	/// H_Settings' width and height lists. The saved index must therefore be below 8.
	/// </summary>
	public void ResolutionUpdate()
	{
		Resolution.options.Clear();
		for (var i = 0; i < 8; i++)
		{
			Resolution.options.Add(new Dropdown.OptionData()
			{
				text = H_Settings.Resolution_List_W[i] + "x" + H_Settings.Resolution_List_H[i]
			});
		}
		
		int saved_resolution = PlayerPrefs.GetInt("resolSelected", 0);
		Resolution.value = saved_resolution;
		Resolution.captionText.text = H_Settings.Resolution_List_W[saved_resolution] + "x" +
		                              H_Settings.Resolution_List_H[saved_resolution];
		ResolutionChanged();
	}

	/// <summary>
	/// Keeps the caption's localization holder pointing at the resolution text, presumably so
	/// re-localization does not overwrite it.
	/// </summary>
	private void ResolutionChanged()
	{
		var locaHolder = Resolution.captionText.GetComponent<H_locaHolder>();
		if (locaHolder != null)
		{
			locaHolder.LocaLink = Resolution.captionText.text;
		}
	}
}
