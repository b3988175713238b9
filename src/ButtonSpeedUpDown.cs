/*
 * Drives a speed toggle button. When the user's slow-motion value is at most 1, speeding up
 * requires the SpeedUp rewarded video to have been seen; otherwise pressing resets the time scale
 * to 1. While enabled, the label follows language and slow-motion change events, and a wait icon
 * greys the button icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSpeedUpDown : MonoBehaviour
{
#region PUBLIC

	[HideInInspector] public static ButtonSpeedUpDown singletone;

	[SerializeField] Text textButton = null;
	[SerializeField] GameObject title = null;
	[SerializeField] GameObject percentText = null;
	[SerializeField] GameObject icon = null;
	[SerializeField] GameObject waitAdvIcon = null;

	public void SetSlowMo_nonstatc(float TargetTimeScale)
	{
		if (H_Core.UserSlowMo <= 1.0f)
		{
			// The wait icon is shown before asking whether the reward video has been seen.
			UpdateAdvIcon(true);
			if (! Advertising.singleton.IfRewardVideoSeen(Advertising.RewardType.SpeedUp, TargetTimeScale))
			{
				Debug.Log("IfRewardVideoSeen(...): false");

				return;
			}
			else
			{
				Debug.Log("IfRewardVideoSeen(...): true");
				H_Core.Singletoon.SetSlowMo_nonstatc(TargetTimeScale);
			}
		}
		else
			H_Core.Singletoon.SetSlowMo_nonstatc(1.0f);
	}

#endregion

#region PRIVATE

	Image iconImg;

	// Use this for initialization
	void Start()
	{
		// The static reference is unset until this object's Start runs.
		ButtonSpeedUpDown.singletone = this;

		title.SetActive(false);
		percentText.SetActive(false);

		iconImg = icon.GetComponent<Image>();

		waitAdvIcon.SetActive(false);

		// Start and OnEnable both refresh the label, so it is correct whichever runs last.
		UpdateText();
	}

	void OnEnable()
	{
		H_Localization.LanguageChanged += UpdateText;
		H_Core.UserSlowMoChanged += UpdateText;

		UpdateText();
	}

	void OnDisable()
	{
		H_Localization.LanguageChanged -= UpdateText;
		H_Core.UserSlowMoChanged -= UpdateText;
	}

	void UpdateText()
	{
		textButton.text = H_Core.UserSlowMo <= 1.0f ?
			H_Localization.GetTextLang("speed_up_mobile") :
			H_Localization.GetTextLang("slow_down_mobile");
	}

	public void UpdateAdvIcon(bool val)
	{
		if (val == true)
		{
			Debug.Log("show waitAdv");

			waitAdvIcon.SetActive(true);

			// iconImg is only assigned in Start, so earlier calls skip the tint.
			if (iconImg != null)
			{
				iconImg.color = Color.gray;
			}
		}
		else
		{
			Debug.Log("hide waitAdv");

			waitAdvIcon.SetActive(false);

			if (iconImg != null)
			{
				iconImg.color = Color.white;
			}
		}
	}
#endregion
}
