/*
 * Styles an alert banner, switching its image and text between a green look and an enlarged red
 * look, and offers sprite-based marker variants for mobile.
 */
using UnityEngine;
using UnityEngine.UI;

public class Alert : RectTransformMonoBehaviour
{
	public string Text
	{
		get { return alertText.text; }
		set { alertText.text = value; }
	}

	bool greenState;

	public bool GreenState
	{
		get { return greenState; }
		set
		{
			greenState = value;

			if (greenState)
			{
				// Red is cleared first; RedState's setter restyles only when given true, so this
				// false assignment does not recurse back into GreenState.
				RedState = false;

				alertImage.color = greenImageColor;
				alertText.color = greenTextColor;
				alertText.transform.localScale = Vector3.one;
			}
		}
	}

	bool redState;

	public bool RedState
	{
		get { return redState; }
		set
		{
			redState = value;

			if (redState)
			{
				GreenState = false;

				alertImage.color = redImageColor;
				alertText.color = redTextColor;
				// The red text is scaled to 1.4; the green branch restores a scale of one.
				alertText.transform.localScale = new Vector3(1.4f, 1.4f);
			}
		}
	}

	[SerializeField] Image alertImage = null;
	[SerializeField] Text alertText = null;

	[SerializeField] Color greenImageColor;
	[SerializeField] Color greenTextColor;
	[SerializeField] Color redImageColor;
	[SerializeField] Color redTextColor;

	[SerializeField] Image imageInAlert = null;
	[SerializeField] Sprite green = null;
	[SerializeField] Sprite exclamatory = null;
	[SerializeField] Sprite red = null;

	protected override void Awake()
	{
		base.Awake();

		// The text object starts inactive, so a Text value set later is not visible until
		// something activates it.
		alertText.gameObject.SetActive(false);
	}

	public void GreenMarkerMobile()
	{
		// Tint is reset to white so the sprite shows in its own colours.
		alertImage.color = Color.white;
		alertImage.sprite = green;
		imageInAlert.sprite = exclamatory;
		imageInAlert.gameObject.SetActive(true);
	}

	public void RedMarkerMobile()
	{
		alertImage.color = Color.white;
		alertImage.sprite = red;
		imageInAlert.sprite = exclamatory;
		imageInAlert.gameObject.SetActive(true);
	}
}
