/*
 * Keeps a numeric player ID assigned by the server and sends score reports through its own
 * WebServiceRequestsManager queue. On Start it loads the ID from PlayerPrefs or queues a register
 * request whose handler saves the ID, and ReportScore sends nothing until an ID is present. Awake
 * publishes the instance statically and keeps it across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ServerScoreManager : MonoBehaviour {

	private static ServerScoreManager instance;
	public static ServerScoreManager Instance {
		get {
			return instance;
		}
	}
	private static string PLAYER_ID_KEY = "SERVER_PLAYER_ID";
	[SerializeField]
	private VersionName currentVersion;

	private WebServiceRequestsManager requestsManager;
	private string playerId = string.Empty;

	void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// Use this for initialization
	void Start() {
		requestsManager = new WebServiceRequestsManager();
		if(PlayerPrefs.HasKey(PLAYER_ID_KEY)) {
			playerId = PlayerPrefs.GetString(PLAYER_ID_KEY);
		}else {
			RegisterPlayer();
		}
	}

	private void RegisterPlayer() {
		requestsManager.AddRequest(new RegisterWebServiceAction(OnRegisterHandler, currentVersion.ToString()));
	}

	/// <summary>
	/// Reports the score.
	/// </summary>
	/// <param name="_result">_result.</param>
	/// <param name="_playerDifficultyLevels">_player difficulty levels.</param>
	public void ReportScore(int _result, List<float> _playerDifficultyLevels) {
		if(string.IsNullOrEmpty(playerId)) {
			return;
		}
		string result = _result.ToString();
		List<int> diff = new List<int>();
		for(int d = 0; d < _playerDifficultyLevels.Count; d++) {
			// Lerp clamps its factor, so each level becomes a digit from 0 to 9: 0.5 gives
			// floor(4.5) = 4, and 1.0 gives 9.
			diff.Add(Mathf.FloorToInt(Mathf.Lerp(0,9,_playerDifficultyLevels[d])));
		}
		// Sorts in descending order before the digits are joined; levels 0.2, 1.0 and 0.5 give 1,
		// 9 and 4, which become the string "941".
		diff.Sort(delegate (int _first, int _second) {
			if(_first > _second) {
				return -1;
			}
			return 1;
		});
		string difficultyLevels = string.Empty;
		for(int d = 0; d < diff.Count; d++) {
			difficultyLevels += diff[d].ToString();
		}
		requestsManager.AddRequest(new ReportScoreWebServiceAction(OnReportedScoreHandler, playerId, result, difficultyLevels, currentVersion.ToString()));
	}

	private void OnReportedScoreHandler(ServerResponse _response) {
		Debug.Log("ReportedScore: " + _response.Success);
	}

	private void OnRegisterHandler(ServerResponse _response) {
		if(!_response.Success) {
			return;
		}
		int idTest = -1;
		// Only a reply that parses as an int is stored, and the original text is kept rather than
		// the parsed value.
		if(int.TryParse(_response.result, out idTest)) {
			playerId = _response.result;
			PlayerPrefs.SetString(PLAYER_ID_KEY, playerId);
			PlayerPrefs.Save();
			Debug.Log("PlayerRegistered: " + playerId);
		}else {
			Debug.Log("Improper ID recived");
		}
	}
}
