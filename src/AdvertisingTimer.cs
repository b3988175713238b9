/*
 * Shows an ad countdown label, with a background image that is visible only while the label has
 * text, and a separately toggled watch-ad image.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvertisingTimer : MonoBehaviour
{
	public string TimeText
	{
		get { return timeText.text; }
		set
		{
			timeText.text = value;
			timeBgImage.gameObject.SetActive(! string.IsNullOrEmpty(timeText.text));
		}
	}

	public bool WatchAdVisibility
	{
		get { return watchAdImage.gameObject.activeSelf; }
		set { watchAdImage.gameObject.SetActive(value); }
	}

	[SerializeField] Image timeBgImage = null;
	[SerializeField] Text timeText = null;
	[SerializeField] Image watchAdImage = null;

	void Awake()
	{
		// Clearing the text on wake also hides the background image through the setter.
		TimeText = string.Empty;
	}
}
