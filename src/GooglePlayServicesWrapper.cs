/*
 * Wraps Unity's Social API with Google Play Games as the active platform, and Initialize must run
 * first so that Social.Active is a PlayGamesPlatform. When no user is signed in, score reporting,
 * the UI calls and silent achievement reporting try to sign in first and then proceed if that
 * succeeds; ReportAchievement just reports failure instead. Authenticate stores the outcome in the
 * GOOGLE_PLAY_ENABLED preference, which ReportAchievementSILENT checks before doing anything.
 */
using UnityEngine;

using GooglePlayGames;

public class GooglePlayServicesWrapper {

	public static readonly string ACHIEVEMENT_LEVEL_1 = "YOUR_ACHIEVEMENT_LEVEL_1_ID";
	public static readonly string ACHIEVEMENT_LEVEL_2 = "YOUR_ACHIEVEMENT_LEVEL_2_ID";
	public static readonly string ACHIEVEMENT_LEVEL_3 = "YOUR_ACHIEVEMENT_LEVEL_3_ID";
	public static readonly string ACHIEVEMENT_LEVEL_4 = "YOUR_ACHIEVEMENT_LEVEL_4_ID";
	public static readonly string ACHIEVEMENT_LEVEL_5 = "YOUR_ACHIEVEMENT_LEVEL_5_ID";
	public static readonly string ACHIEVEMENT_LEVEL_6 = "YOUR_ACHIEVEMENT_LEVEL_6_ID";
	public static readonly string ACHIEVEMENT_NEW_MISSIONARY = "YOUR_ACHIEVEMENT_NEW_MISSIONARY_ID"; //first game
	private const string MAIN_LEADERBOARD_ID = "YOUR_MAIN_LEADERBOARD_ID";

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public static void Initialize() {
		// Activate installs the plugin as Social.Active, so the cast in the next statement only
		// works after this call.
		PlayGamesPlatform.Activate();
		(UnityEngine.Social.Active as PlayGamesPlatform)
			.SetDefaultLeaderboardForUI(MAIN_LEADERBOARD_ID);
	}

	/// <summary>
	/// Gets the level ID.
	/// </summary>
	/// <returns>The level ID.</returns>
	/// <param name="_level">_level.</param>
	public static string GetAchievementLevelID(int _level) {
		// Levels map in reverse: 1 gives LEVEL_6, 2-3 LEVEL_5, 4-5 LEVEL_4, 6-7 LEVEL_3, 8
		// LEVEL_2, and 9 or more, 0 or a negative level give LEVEL_1.
		if(_level == 1) {
			return ACHIEVEMENT_LEVEL_6;
		}
		else if(_level >= 2 && _level <= 3) {
			return ACHIEVEMENT_LEVEL_5;
		}
		else if(_level >= 4 && _level <= 5) {
			return ACHIEVEMENT_LEVEL_4;
		}
		else if(_level >= 6 && _level <= 7) {
			return ACHIEVEMENT_LEVEL_3;
		}
		else if(_level == 8) {
			return ACHIEVEMENT_LEVEL_2;
		}
		return ACHIEVEMENT_LEVEL_1;
	}

	public static void ShowAchievements() {
		if(!isLoggedIn()) {
			// If sign-in fails, nothing is shown and the caller gets no signal.
			Authenticate(delegate (bool _complete) {
				if (_complete) {
					Social.ShowAchievementsUI();
				}else {
					return;
				}
			});
		}else {
			Social.ShowAchievementsUI();
		}
	}

	public static void ShowLeaderboard() {
		if(!isLoggedIn()) {
			Authenticate(delegate (bool _complete) {
				if (_complete) {
					Social.ShowLeaderboardUI();
				}else {
					return;
				}
			});
		}else {
			Social.ShowLeaderboardUI();
		}
	}

	public static void ReportScore(int score, string leaderboardId = MAIN_LEADERBOARD_ID, System.Action<bool> OnCompleted = null) {
		if(!isLoggedIn()) {
			// After a successful sign-in the method calls itself and now takes the logged-in
			// branch; a failed sign-in goes straight to OnCompleted(false).
			Authenticate(delegate (bool _complete) {
				if (_complete) {
					ReportScore(score, leaderboardId, OnCompleted);
				}else if(OnCompleted != null) {
					OnCompleted(false);
				}
			});
		}else {
			Social.ReportScore(score, leaderboardId, success => {
				if(success) {
					UnityEngine.Debug.Log("GPGS: Score reported to leaderboard");
					if(OnCompleted != null) {
						OnCompleted(true);
					}
				}else {
					UnityEngine.Debug.LogError("GPGS: Failed to report score");
					if(OnCompleted != null) {
						OnCompleted(false);
					}
				}
			});
		}
	}

	public static void ReportAchievement(string achievementId, float progress, System.Action<bool> OnCompleted = null) {
			// Unlike the other reporters, this one never asks the user to sign in, and a
			// signed-out user gets false at once.
			if(!isLoggedIn()) {
				if(OnCompleted != null) {
					OnCompleted(false);
				}
				return;
			}
			Social.ReportProgress(achievementId, progress, success => {
				if(success) {
					UnityEngine.Debug.Log("GPGS: Achievement unlocked");
					if(OnCompleted != null) {
						OnCompleted(true);
					}
				}else {
					UnityEngine.Debug.LogError("GPGS: Failed to unlock achievement");
					if(OnCompleted != null) {
						OnCompleted(false);
					}
				}
			});
	}

	public static void ReportAchievementSILENT(string achievementId, float progress, System.Action<bool> OnCompleted = null) {
		// A missing key reads as 0, so unless an earlier Authenticate succeeded this returns at
		// once without calling OnCompleted and without asking the user to sign in.
		if(PlayerPrefs.GetInt("GOOGLE_PLAY_ENABLED") != 1) {
			return;
		}
		if(!isLoggedIn()) {
			Authenticate(delegate (bool _complete) {
				if (_complete) {
					ReportAchievementSILENT(achievementId, progress, OnCompleted);
				}else if(OnCompleted != null) {
					OnCompleted(false);
				}
			});
			return;
		}
		Social.ReportProgress(achievementId, progress, success => {
			if(success) {
				PlayerPrefs.SetInt("IS_FIRST_PLAY", 1);
				PlayerPrefs.Save();
				UnityEngine.Debug.Log("GPGS: Achievement unlocked");
				if(OnCompleted != null) {
					OnCompleted(true);
				}
			}else {
				UnityEngine.Debug.LogError("GPGS: Failed to unlock achievement");
				if(OnCompleted != null) {
					OnCompleted(false);
				}
			}
		});
	}

	public static void Authenticate(System.Action<bool> OnAuthentication = null) {
		Social.localUser.Authenticate((bool success) => {
			if(success) {
				// ReportAchievementSILENT tests these values, and only 1 lets it go on; 2 records
				// a failed sign-in.
				PlayerPrefs.SetInt("GOOGLE_PLAY_ENABLED", 1);
				PlayerPrefs.Save();
				UnityEngine.Debug.Log("GPGS: User authenticated");
				if(OnAuthentication != null) {
					OnAuthentication(true);
				}
			}else {
				PlayerPrefs.SetInt("GOOGLE_PLAY_ENABLED", 2);
				PlayerPrefs.Save();
				UnityEngine.Debug.LogError("GPGS: Authentication failed");
				if(OnAuthentication != null) {
					OnAuthentication(false);
				}
			}
		});
	}

	public static bool isLoggedIn() {
		return Social.localUser.authenticated;
	}
}
