using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Google Play Games reports. Achievements and leaderboards are named by their constant names
/// ("ACHIEVEMENT_ID_SALARY_3", "LEADERBOARD_ID_DEVIL_DOME"), which are passed on as the ids.
/// </summary>
public static class csGoogleplayGameServiceManager
{
	public static void GoogleAchievement(float _percent, string _achievementName)
	{
		PlayGamesPlatform.Instance.ReportProgress(_achievementName, _percent, (bool _success) =>
		{
			Debug.Log("GoogleAchievement " + _achievementName + " === " + _success);
		});
	}

	public static void SendLeaderBoardScore(long _score, string _leaderboardName)
	{
		PlayGamesPlatform.Instance.ReportScore(_score, _leaderboardName, (bool _success) =>
		{
			Debug.Log("SendLeaderBoardScore " + _leaderboardName + " " + _score + " === " + _success);
		});
	}
}
