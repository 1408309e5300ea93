// Stand-in for the Google Play games plug-in's PlayGamesPlatform: the local social platform plus a default leaderboard for the UI.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		private static PlayGamesPlatform instance;

		public string DefaultLeaderboardForUI { get; private set; }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = instance ??= new PlayGamesPlatform();
			return instance;
		}

		public void SetDefaultLeaderboardForUI(string leaderboardId) { DefaultLeaderboardForUI = leaderboardId; }

		public override void ShowLeaderboardUI()
		{
			if (DefaultLeaderboardForUI == null) base.ShowLeaderboardUI();
			else Debug.Log("GPGS: leaderboard UI: " + Describe(DefaultLeaderboardForUI));
		}
	}
}
