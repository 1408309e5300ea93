// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (Unity 4.x API): a local sign-in that keeps reported scores and achievements.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		private static ISocialPlatform active;

		public static ISocialPlatform Active { get { return active ??= new Local(); } set { active = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Only sign-in is declared here, while Unity's ILocalUser also inherits the profile members of
	/// IUserProfile, such as userName and friends.
	/// </summary>
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	/// <summary>
	/// Unity's ISocialPlatform also declares the loading of scores, achievements and users and the
	/// creation of leaderboards, which this stub leaves out.
	/// </summary>
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	// The default platform: the local user signs in at once; scores (per leaderboard, in report order) and the highest progress per achievement are kept.
	public class Local : ISocialPlatform
	{
		private class User : ILocalUser
		{
			public bool authenticated { get; private set; }
			public void Authenticate(Action<bool> callback) { authenticated = true; Debug.Log("Social: local user signed in"); callback?.Invoke(true); }
		}

		private readonly User user = new User();
		public readonly Dictionary<string, List<long>> Scores = new Dictionary<string, List<long>>();
		public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

		public ILocalUser localUser { get { return user; } }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!SignedIn(callback)) return;
			if (!Scores.TryGetValue(board, out List<long> list)) Scores[board] = list = new List<long>();
			list.Add(score);
			Debug.Log("Social: score " + score + " reported to leaderboard " + board);
			callback?.Invoke(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!SignedIn(callback)) return;
			Achievements[achievementID] = Math.Max(progress, Achievements.GetValueOrDefault(achievementID));
			Debug.Log("Social: achievement " + achievementID + " progress " + progress);
			callback?.Invoke(true);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Social: achievements UI: " + string.Join(", ", Achievements.Select(a => a.Key + " " + a.Value + "%")));
		}

		public virtual void ShowLeaderboardUI()
		{
			Debug.Log("Social: leaderboards UI: " + string.Join("; ", Scores.Keys.Select(Describe)));
		}

		protected string Describe(string board)
		{
			return board + " [" + string.Join(", ", Scores.GetValueOrDefault(board) ?? new List<long>()) + "]";
		}

		private bool SignedIn(Action<bool> callback)
		{
			if (user.authenticated) return true;
			Debug.Log("Social: the local user is not signed in");
			callback?.Invoke(false);
			return false;
		}
	}
}
