using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardIos : MonoBehaviour
{
	private readonly string leaderboardName = "com.talrinix.game.tempest.arenascores";

	public static void AddScoreToLeaderboard(long score)
	{
		Debug.Log("Achievements: OpenGameCenter");
		if (Social.localUser.authenticated)
		{
			// The leaderboard ID passed here is the literal shown, not the leaderboardName field.
			Social.ReportScore (score, "yourLeaderboardIDinQuotes", HighScoreCheck);
		}
		else
		{
			// Not signed in: asks to log in and then opens the achievements UI even if login
			// failed.
			H_Menu.singletone.LoginInSocialNetwork(success =>
			{
				Social.ShowAchievementsUI();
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
