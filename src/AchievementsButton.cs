/*
 * Shows whether achievements can be opened: on start, and whenever UpdateButton is called, the
 * button is enabled with one sprite if the local social user is authenticated, or disabled with
 * the other sprite if not.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class AchievementsButton : MonoBehaviour
{
	[SerializeField] private Sprite achievesEnabledSprite = default;
	[SerializeField] private Sprite achievesDisabledSprite = default;
	[SerializeField] private Button button = default;
	[SerializeField] private Image image = default;

	private void Start()
	{
		UpdateButton();
	}

	/// <summary>
	/// Reads the login state each time it is called, so callers must call it again after any
	/// sign-in or sign-out.
	/// </summary>
	public void UpdateButton()
	{
		if (Social.localUser.authenticated)
		{
			button.interactable = true;
			image.sprite = achievesEnabledSprite;
		}
		else
		{
			button.interactable = false;
			image.sprite = achievesDisabledSprite;
		}
	}
}
