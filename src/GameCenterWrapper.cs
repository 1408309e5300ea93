/*
 * Static leaderboard and achievement entry points that take no action: ShowLeaderboard only logs,
 * the report methods never invoke their callbacks, and isLoggedIn always returns false.
 */
using UnityEngine;

public class GameCenterWrapper
{
	private const string MAIN_LEADERBOARD_ID = "godsim";

	public static void ShowLeaderboard()
	{
		Debug.Log("SHOW LEADER BOARD");
	}
	
	public static void ReportScore(long score, string leaderboard = MAIN_LEADERBOARD_ID, System.Action<bool> OnCompleted = null) 
	{
	}
	
	public static void ShowAchievements()
	{
	}
	
	public static void ReportAchievement(string achievementId, float percentage = 100, System.Action<bool> OnCompleted = null)
	{

	}
	
	public static void Authenticate(System.Action<bool> OnAuthentication = null)
	{
	}
	
	public static bool isLoggedIn()
	{
		return false;
	}
}
