using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardIos : MonoBehaviour
{
	private static readonly string leaderboardName = "com.talrinix.game.tempest.arenascores";

	public static void AddScoreToLeaderboard(long score)
	{
		Debug.Log("Achievements: OpenGameCenter");
		if (Social.localUser.authenticated)
		{
			// The leaderboard ID passed here is the leaderboardName field.
			Social.ReportScore (score, leaderboardName, HighScoreCheck);
		}
		else
		{
			// Not signed in: asks to log in and then reports the score if login
			// succeeded.
			H_Menu.singletone.LoginInSocialNetwork(success =>
			{
				if (success)
					Social.ReportScore (score, leaderboardName, HighScoreCheck);
			});
		}
	}
	
	static void HighScoreCheck(bool result)
	{
		if (result)
			Debug.Log("score submission successful");
		else
			Debug.Log("score submission failed");
	}

	public void ShowLeaderboard()
	{
		Debug.Log("Achievements: OpenGameCenter");
		if (Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
		}
		else
		{
			// The leaderboard UI is opened after the login callback whatever its result.
			H_Menu.singletone.LoginInSocialNetwork(success =>
			{				
				Social.ShowLeaderboardUI();
			});
		}
	}
}
