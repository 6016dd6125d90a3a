/*
 * Queues a device registration request and reports the outcome by broadcasting REGISTER_DALVIREL:
 * the response data on success, an error dictionary when a failure has code -1, and null for any
 * other failure.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Network {
public class Registration : APIBaseClass {

	private static Registration _singleton = null;
	private Registration(){
		// Runs once, when the lazily created singleton is first read, before any request is
		// queued.
		InitializeQueueMemory ();
	}

	public static Registration Instance {
		get { return _singleton ?? (_singleton = new Registration()); }
	}

	/// <summary>
	/// Queues the request rather than sending it at once; the answer arrives later through
	/// ResponseRegisterDalvirel.
	/// </summary>
	public void RegisterSkytrack(string esn, string customerId) {
		AddToQueue(ServerRequest.RegisterDalvirel, new Dictionary<string, string>{
			{"dev", "DEV_KEY_PLACEHOLDER"},
			{"esn",esn},
			{"customerid", customerId},
			{"sku", "DALVIRELACTIVATE"}
		}, ResponseRegisterDalvirel);
	}

	private static void ResponseRegisterDalvirel(WebServiceResponse response) {
		EndWebServiceCall();
		// Listeners must accept a null payload, because only a failure with code -1 carries the
		// code and message.
		if (!response.Success) {
			if(response.Code != -1){
				Messenger<Dictionary<string,string>>.Broadcast(MESSAGE_EVENTS.REGISTER_DALVIREL, null);
			}
			else{
				Messenger<Dictionary<string,string>>.Broadcast(MESSAGE_EVENTS.REGISTER_DALVIREL, new Dictionary<string,string>{{"registrationError", response.Code.ToString()},{"message",response.Message}});
			}
		} else {
			Dictionary<string, string> registrationData = response.Data.ToDictionary();
			Messenger<Dictionary<string,string>>.Broadcast(MESSAGE_EVENTS.REGISTER_DALVIREL, registrationData);
		}
	}
}
}
