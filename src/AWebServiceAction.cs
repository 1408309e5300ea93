using UnityEngine;
using System;

public abstract class AWebServiceAction {

	protected Action<ServerResponse> OnResponseHandler;

	/// <summary>
	/// Gets the request string.
	/// </summary>
	/// <returns>The request string.</returns>
	public virtual string GetRequestString() {
		return "empty";
	}

	/// <summary>
	/// Notifies the result.
	/// </summary>
	/// <param name="_response">_response.</param>
	public void NotifyResult(ServerResponse _response) {
		if(OnResponseHandler != null) {
			OnResponseHandler(_response);
		}
	}

}
