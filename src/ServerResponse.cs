/*
 * Carries the outcome of a web request. Each constructor sets all four fields, so unused strings
 * are empty rather than null and errorCode stays NONE unless the error constructor sets it.
 */
using UnityEngine;

public class ServerResponse {

	public bool Success;
	public WebServiceErrorCode errorCode;
	public string errorMessage;
	public string result;

	public ServerResponse() {
		Success = true;
		errorCode = WebServiceErrorCode.NONE;
		errorMessage = string.Empty;
		result = string.Empty;
	}
	public ServerResponse(bool _success, string _result) {
		Success = _success;
		result = _result;
		errorCode = WebServiceErrorCode.NONE;
		errorMessage = string.Empty;
	}

	public ServerResponse(bool _success, WebServiceErrorCode _errorCode, string _errorMessage) {
		Success = _success;
		errorCode = _errorCode;
		errorMessage = _errorMessage;
		result = string.Empty;
	}
}
