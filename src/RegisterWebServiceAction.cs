/*
 * Builds the register request string; for version v1 it gives "register&ver=v1".
 */
using UnityEngine;
using System;

public class RegisterWebServiceAction : AWebServiceAction {

	private string platformName = string.Empty;

	public RegisterWebServiceAction(Action<ServerResponse> responseHandler, string platform) {
		OnResponseHandler = responseHandler;
		platformName = platform;
	}

	public override string GetRequestString ()
	{
		return string.Format("{0}{1}{2}", "register", 
			"&ver=", platformName);
	}


}
