/*
 * Sends queued web service actions one at a time as HTTP GET requests and returns each result to
 * its action. The constructor hands RequestProcessing to Job.Make; that loop checks the queue once
 * a second and runs ProcessAction for one action at a time. ProcessAction fetches the base URL
 * plus the action's request string. HandleRequestResult then builds a ServerResponse, notifies the
 * action and clears isProcessing so the next action can start.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class WebServiceRequestsManager {

	/// <summary>
	/// Request strings are appended straight onto this base, which ends with the action= query key.
	/// </summary>
	private static string actionFormat = Environment.GetEnvironmentVariable("GAMESTATS_URL") ?? "http://game-stats.example/religion/gamestats.php?action=";

	private Queue<AWebServiceAction> actionsQueue = new Queue<AWebServiceAction>();

	private bool isProcessing;
	private Job requestsProcess;

	private bool connected = true;

	/// <summary>
	/// Initializes a new instance of the <see cref="WebServiceRequestsManager"/> class.
	/// </summary>
	public WebServiceRequestsManager() {
		requestsProcess = Job.Make(RequestProcessing(), true);
	}

	/// <summary>
	/// Adds the request.
	/// </summary>
	/// <param name="_request">_request.</param>
	public void AddRequest(AWebServiceAction _request) {
		actionsQueue.Enqueue(_request);
	}

	/// <summary>
	/// Requests the processing.
	/// </summary>
	/// <returns>The processing.</returns>
	private IEnumerator RequestProcessing() {
		while(true) {
			// isProcessing is cleared only in HandleRequestResult, so the loop waits while a
			// request is still in flight.
			if(isProcessing || actionsQueue.Count == 0) {
				yield return new WaitForSeconds(1.0f);
				continue;
			}
			isProcessing = true;
			AWebServiceAction _action = actionsQueue.Dequeue();
			Debug.Log("_________SendingRequest: " + _action.ToString() + " in queue: " + actionsQueue.Count + " __________");
			yield return Job.Make(ProcessAction(_action), true);
		}
	}

	/// <summary>
	/// Processes the action.
	/// </summary>
	/// <returns>The action.</returns>
	/// <param name="_action">_action.</param>
	private IEnumerator ProcessAction(AWebServiceAction _action) {
		string url = actionFormat + _action.GetRequestString();
		Debug.Log("Request: " + url);
		WWW _www = new WWW(url);
		yield return _www;
		HandleRequestResult(_action, _www);
	}

	/// <summary>
	/// Handles the request result.
	/// </summary>
	/// <param name="_action">_action.</param>
	/// <param name="_result">_result.</param>
	private void HandleRequestResult(AWebServiceAction _action, WWW _result) {
		ServerResponse response = new ServerResponse();
		// A transport error becomes ERROR_CONNECTION and an empty body becomes ERROR_REQUEST; any
		// non-empty body counts as success and becomes the result.
		if(_result.error != null) {
			Debug.LogError("Action request failed: " + _result.error);
			response.Success = false;
			response.errorCode = WebServiceErrorCode.ERROR_CONNECTION;
			response.errorMessage = "Failed to connect to server";
		}else {
			Debug.Log("Result: " + _result.text);
			if(!string.IsNullOrEmpty(_result.text)) {
				response.Success = true;
				response.result = _result.text;
			}else {
				response.Success = false;
				response.errorCode = WebServiceErrorCode.ERROR_REQUEST;
				response.errorMessage = "Webservice request failed";
			}
		}
		if(!response.Success) {
			Debug.Log("Action: " + _action.GetRequestString() + " thrown: " + response.errorCode + " message: " + response.errorMessage);
			if(response.errorCode == WebServiceErrorCode.ERROR_CONNECTION) {
				Debug.Log("Connection failed");
				connected = false;
			}
		}
		_action.NotifyResult(response);
		isProcessing = false;
	}
}
