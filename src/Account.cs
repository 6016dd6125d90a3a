/*
 * Sends account-creation and user-info requests to a web service through a singleton that is
 * created on first use and built on APIBaseClass's request queue. CreateAccount builds a request
 * from the caller's fields and queues it. ResponseCreateAccount then writes a result "message"
 * into the caller's dictionary, broadcasts it, raises CreateAccountResponced and clears the busy
 * flag. GetUserInfo queues a session-keyed request whose handler fills the given PlayerProfile and
 * notifies ApplicationDataManager. Both response handlers call EndWebServiceCall.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Account : APIBaseClass 
{
	private static Account _singleton;
	private Dictionary<string, string> _regParams;
	/// <summary>
	/// Set just before a create request is queued and cleared at the end of its handler; while it
	/// is set, further CreateAccount calls return without doing anything.
	/// </summary>
	private bool _isWaitingForAccountCreate;

	public static Account Instance
	{
		get
		{
			// The instance is created on first access, and every later access returns that same
			// instance.
			return _singleton ?? (_singleton = new Account());
		}
	}

	private Account()
	{
		// The constructor is the only way the singleton comes into being, so the queue is
		// initialized before any request can be added to it.
		InitializeQueueMemory();
	}

	public event Action<bool, string> CreateAccountResponced;

	public void CreateAccount(Dictionary<string, string> parameters)
	{
		if(_isWaitingForAccountCreate)
		{
			return;
		}

		// Kept so the response handler can broadcast the caller's own dictionary with its "message"
		// entry set.
		_regParams = parameters;

		// Indexing a missing required key throws KeyNotFoundException before the busy flag is set,
		// so no request is queued.
		Dictionary<string, string> param = new Dictionary<string, string>
			                                   {
				                                   {"username", parameters["username"]},
				                                   {"hashed_pw", parameters["hashed_pw"]},
				                                   {"email", parameters["email"]},
				                                   {"gender", parameters["gender"]},
				                                   {"firstname", parameters["firstname"]},
				                                   {"lastname", parameters["lastname"]},
				                                   {"dev", "YOUR_API_DEV_KEY"},
				                                   {"dexterity", parameters["dexterity"]}
			                                   };

		if (parameters.ContainsKey("country"))
		{
			param.Add("country", parameters["country"]);
		}

		if (parameters.ContainsKey("phone_number"))
		{
			param.Add("phone_number", parameters["phone_number"]);
		}
		if (parameters.ContainsKey("lead_source"))
		{
			param.Add("lead_source", parameters["lead_source"]);
		}
		// If any shipping key is present, all five are sent, with the absent ones as empty
		// strings. For example, if only shipping_city is given, the request carries that city plus
		// four empty shipping fields.
		if (parameters.ContainsKey("shipping_address1") || parameters.ContainsKey("shipping_address2") ||
		    parameters.ContainsKey("shipping_city") || parameters.ContainsKey("shipping_state") ||
		    parameters.ContainsKey("shipping_postal_code"))
		{
			param.Add("shipping_address1", parameters.ContainsKey("shipping_address1") ? parameters["shipping_address1"] : string.Empty);
			param.Add("shipping_address2", parameters.ContainsKey("shipping_address2") ? parameters["shipping_address2"] : string.Empty);
			param.Add("shipping_city", parameters.ContainsKey("shipping_city") ? parameters["shipping_city"] : string.Empty);
			param.Add("shipping_state", parameters.ContainsKey("shipping_state") ? parameters["shipping_state"] : string.Empty);
			param.Add("shipping_postal_code", parameters.ContainsKey("shipping_postal_code") ? parameters["shipping_postal_code"] : string.Empty);
		}

		_isWaitingForAccountCreate = true;

		AddToQueue(ServerRequest.CreateAccount, param, ResponseCreateAccount);
	}

	public void GetUserInfo(PlayerProfile profile)
	{

		// The profile is captured in the lambda, so the response handler knows which object to
		// fill.
		AddToQueue( ServerRequest.GetUserInfo, new Dictionary<string, string> 
			                                   { 
				                                   {"session", ApplicationDataManager.instance.SessionId},
			                                       {"dev", "YOUR_API_DEV_KEY"},
			                                   }, response => ResponseGetUserInfo(response,profile) );
	}

	private void ResponseCreateAccount(WebServiceResponse response)
	{
		string message;
		var error = string.Empty;

		if (response.Success)
		{		
			var guid = response.Data["session-guid"].str;
			// On success the message is the session guid itself; an empty or null guid replaces it
			// with an "ERROR:" text.
			message = guid;

			if (string.IsNullOrEmpty(guid))
			{
				error = "Unknown error - Account did not create";
				message = string.Format("ERROR:{0}.", error);
			}
		}
		else
		{	
			error = response.Message;
			message = "ERROR:" + error;
		}

		// This is null only if no CreateAccount call came before this response; in that case a new
		// dictionary carries just the message.
		if(_regParams == null)
		{
			_regParams = new Dictionary<string, string>();
		}
		_regParams["message"] = message;

		Messenger<Dictionary<string, string>>.Broadcast(MESSAGE_EVENTS.CREATE_ACCOUNT, _regParams);
		
		EndWebServiceCall();
		
		if(CreateAccountResponced != null)
		{
			CreateAccountResponced(response.Success, error);
		}

		// The flag is cleared last, so a CreateAccount call made from the broadcast or event
		// handlers above is ignored.
		_isWaitingForAccountCreate = false;
	}

	
	private void ResponseGetUserInfo(WebServiceResponse response, PlayerProfile profile)
	{
		
		// This is called before the success check, so the call ends on both the error path and the
		// success path.
		EndWebServiceCall();
		
		if (!response.Success) {
			
			ApplicationDataManager.instance.CALLBACK_GetUserInfoError("ERROR: " + response.Message);
			return;
		}
		
		var dict = response.Data.ToDictionary ();
		
		profile.selviZoUserName = VerifyStringFromDictionary ("username", dict);
		profile.email = VerifyStringFromDictionary ("email", dict);
		profile.customerID = VerifyStringFromDictionary ("customerid", dict);
		profile.firstName = VerifyStringFromDictionary ("firstName", dict);
		profile.lastName = VerifyStringFromDictionary ("lastName", dict);
		profile.handedness = VerifyStringFromDictionary ("dexterity", dict);
		
		// The value is only logged and is not stored on the profile.
		string utcTime = VerifyStringFromDictionary("DATE_UPDATED", dict);

		Debug.Log ("Received date from server: " + utcTime);
		
		ApplicationDataManager.instance.CALLBACK_BuildPlayerProfile ();
	}
	
}
