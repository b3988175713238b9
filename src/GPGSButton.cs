/*
 * Drives the Google Play Games sign-in toggle. The icon shows the action a click will take: log
 * out when signed in, log in when not. OnClick signs out directly or starts a login through
 * H_Menu. In both cases it then refreshes its own icon and the linked AchievementsButton, and
 * stores the login result on H_Menu.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using GooglePlayGames;

public class GPGSButton : MonoBehaviour
{
	[SerializeField] private Sprite logInIcon = default;
	[SerializeField] private Sprite logOutIcon = default;
	[SerializeField] private Image image = default;
	[SerializeField] private AchievementsButton achievesButton = default;

	private void Start()
	{
		UpdateState();
	}

	public void UpdateState()
	{
		if (Social.localUser.authenticated)
		{
			image.sprite = logOutIcon;
		}
		else
		{
			image.sprite = logInIcon;
		}
	}

	/// <summary>
	/// Sign-out refreshes at once. Login is asynchronous, so the refresh and LastGCLoginSuccess are
	/// set inside the callback, with the reported success value.
	/// </summary>
	public void OnClick()
	{
		if (Social.localUser.authenticated)
		{
			PlayGamesPlatform.Instance.SignOut();
			UpdateState();
			achievesButton.UpdateButton();
			H_Menu.singletone.LastGCLoginSuccess = false;
		}
		else
		{
			H_Menu.singletone.LoginInSocialNetwork(success =>
			{
				UpdateState();
				achievesButton.UpdateButton();
				H_Menu.singletone.LastGCLoginSuccess = success;
			});
		}
	}
}
