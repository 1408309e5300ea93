using UnityEngine;
using System;

/// <summary>
/// Report score web service action.
/// </summary>
public class ReportScoreWebServiceAction : AWebServiceAction {

	private string playerId = string.Empty;
	private string result = string.Empty;
	private string difficulty = string.Empty;
	private string platform = string.Empty;

	/// <summary>
	/// Initializes a new instance of the <see cref="ReportScoreWebServiceAction"/> class.
	/// </summary>
	/// <param name="responseHandler">Response handler.</param>
	/// <param name="_playerId">_player identifier.</param>
	/// <param name="_result">_result.</param>
	/// <param name="_difficulty">_difficulty.</param>
	/// <param name="_platform">_platform.</param>
	public ReportScoreWebServiceAction(Action<ServerResponse> responseHandler, string _playerId, string _result, string _difficulty, string _platform) {
		OnResponseHandler = responseHandler;
		playerId = _playerId;
		result = _result;
		difficulty = _difficulty;
		platform = _platform;
	}

	/// <summary>
	/// Gets the request string.
	/// </summary>
	/// <returns>The request string.</returns>
	public override string GetRequestString ()
	{
		return string.Format("report&player_id={0}&result={1}&difficulty={2}&ver={3}", playerId, 
			result, 
			difficulty, 
			platform);
	}
}
