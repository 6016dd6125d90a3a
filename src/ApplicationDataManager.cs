using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The signed-in player's state, shared by every screen: the profile and how it was built (online
/// from the account service, or offline from the local database), login and offline state, the
/// service session id, handedness and the device's ESNs. It lives on its own object that survives
/// scene loads, and hands the account service's answers on to the login and registration screens.
/// </summary>
public class ApplicationDataManager : MonoBehaviour
{
	private const string GuestIsLeftyKey = "OfflineModeIsLefty";
	private const string OfflineModeKey = "OfflineMode";

	private static ApplicationDataManager _instance;

	private List<string> _previousUsedEsnList = new List<string>();
	// Handedness chosen for this session only (Pause settings, skills assessment); null when none.
	private bool? _sessionIsLefty;
	private string _registrationUserName;
	private bool _registrationIsLefty;

	public static ApplicationDataManager instance
	{
		get
		{
			if (_instance == null)
			{
				var go = new GameObject("ApplicationDataManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<ApplicationDataManager>();
			}
			return _instance;
		}
	}

	public PlayerProfile currentPlayerProfile { get; private set; }

	public bool isUserLoggedIn { get; private set; }

	public bool isProfileFinishedBuilding { get; private set; }

	public bool isOfflineMode { get; private set; }

	public string SessionId { get; private set; }

	/// <summary>
	/// Clubs start empty instead of with the default set when true.
	/// </summary>
	public bool UseAPIForTest;

	public string WeatherLocationText = string.Empty;

	/// <summary>
	/// The connected device's ESN; empty when none is connected.
	/// </summary>
	public string ESN
	{
		get
		{
			Security.SecurityWrapperService device = Security.SecurityWrapperService.Instance;
			return device.IsConnected ? device.ESN : string.Empty;
		}
	}

	/// <summary>
	/// The last of the ESNs the account service lists for the player.
	/// </summary>
	public string PreviousESN
	{
		get { return _previousUsedEsnList.Count > 0 ? _previousUsedEsnList[_previousUsedEsnList.Count - 1] : string.Empty; }
	}

	private void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(this);
			return;
		}
		_instance = this;
		SessionId = string.Empty;

		Messenger<string>.AddListener(MESSAGE_EVENTS.GET_SESSION_GUI, OnSessionGuid);
		Messenger<Dictionary<string, string>>.AddListener(MESSAGE_EVENTS.CREATE_ACCOUNT, OnAccountCreated);
		Messenger<string>.AddListener(MESSAGE_EVENTS.RESET_PASSWORD, OnPasswordReset);
		Messenger<Dictionary<string, string>>.AddListener(MESSAGE_EVENTS.REGISTER_DALVIREL, OnDeviceRegistered);
	}

	private void OnDestroy()
	{
		if (_instance != this)
		{
			return;
		}
		Messenger<string>.RemoveListener(MESSAGE_EVENTS.GET_SESSION_GUI, OnSessionGuid);
		Messenger<Dictionary<string, string>>.RemoveListener(MESSAGE_EVENTS.CREATE_ACCOUNT, OnAccountCreated);
		Messenger<string>.RemoveListener(MESSAGE_EVENTS.RESET_PASSWORD, OnPasswordReset);
		Messenger<Dictionary<string, string>>.RemoveListener(MESSAGE_EVENTS.REGISTER_DALVIREL, OnDeviceRegistered);
	}

	#region Login state

	public void SetOfflineModeTo(bool isOffline)
	{
		isOfflineMode = isOffline;
		PlayerPrefs.SetInt(OfflineModeKey, isOffline ? 1 : 0);
	}

	/// <summary>
	/// Logging out forgets the profile, so that a new login builds it again.
	/// </summary>
	public void SetUserLoggedInStatus(bool isLoggedIn)
	{
		isUserLoggedIn = isLoggedIn;
		if (!isLoggedIn)
		{
			isProfileFinishedBuilding = false;
			currentPlayerProfile = null;
			_sessionIsLefty = null;
		}
	}

	/// <summary>
	/// Begins the signed-in player's session: settings chosen for an earlier session are dropped.
	/// </summary>
	public void StartSession()
	{
		_sessionIsLefty = null;
		AppLog.Log(string.Format("Session started for {0} ({1})", currentPlayerProfile.selviZoUserName,
			isOfflineMode ? "offline" : "online"), true);
	}

	public void UpdateSessionId(string sessionId)
	{
		SessionId = sessionId;
	}

	public void ResetSessionId()
	{
		SessionId = string.Empty;
	}

	#endregion

	#region Profile

	/// <summary>
	/// Offline the profile comes from the user's local row at once. Online the account service
	/// fills it: Account.GetUserInfo, then CALLBACK_BuildPlayerProfile asks for the player's ESNs,
	/// then CALLBACK_BuildPlayerProfileFinal stores it locally. isProfileFinishedBuilding tells the
	/// login screen when it is done.
	/// </summary>
	public void BuildPlayerProfile(string userName)
	{
		isProfileFinishedBuilding = false;
		currentPlayerProfile = new PlayerProfile();
		currentPlayerProfile.selviZoUserName = userName;

		if (isOfflineMode)
		{
			Data.User user = DatabaseManager.FindUser(userName);
			if (user != null)
			{
				SetProfileFromUser(currentPlayerProfile, user);
			}
			isProfileFinishedBuilding = true;
		}
		else
		{
			Account.Instance.GetUserInfo(currentPlayerProfile);
		}
	}

	public void CALLBACK_BuildPlayerProfile()
	{
		currentPlayerProfile.esnUserId = currentPlayerProfile.customerID;
		User.GetUserEsnList(currentPlayerProfile.customerID);
	}

	public void CALLBACK_BuildPlayerProfileFinal()
	{
		if (string.IsNullOrEmpty(currentPlayerProfile.handedness) &&
			string.Equals(currentPlayerProfile.selviZoUserName, _registrationUserName, StringComparison.OrdinalIgnoreCase))
		{
			currentPlayerProfile.handedness = _registrationIsLefty ? PlayerProfile.SPlayerIsLefty : PlayerProfile.SPlayerIsRighty;
		}
		SaveProfileToLocalUser(false);
		isProfileFinishedBuilding = true;
	}

	public void CALLBACK_GetUserInfoError(string error)
	{
		AppLog.LogError("Building the player profile failed: " + error, true);
		currentPlayerProfile = null;
		LoginManager login = FindTracked<LoginManager>("Login");
		if (login != null)
		{
			login.BuildPlayerProfileError();
		}
	}

	/// <summary>
	/// The profile is complete without the ESN list, so the login goes on.
	/// </summary>
	public void CALLBACK_GetCustomerEsnsError(string error)
	{
		AppLog.LogError("Getting the player's ESNs failed: " + error, true);
		CALLBACK_BuildPlayerProfileFinal();
	}

	public void SetPreviousUsedESNList(List<string> esnList)
	{
		_previousUsedEsnList = esnList;
	}

	/// <summary>
	/// Kept for the profile of the account being created, in case the service gives no handedness.
	/// </summary>
	public void SetUserDataFromRegistration(string userName, bool isLefty)
	{
		_registrationUserName = userName.Trim();
		_registrationIsLefty = isLefty;
	}

	public void CreateDalviRelAccount()
	{
		if (isUserLoggedIn && !isOfflineMode && currentPlayerProfile != null)
		{
			User.CreateDalviRelAccount(currentPlayerProfile);
		}
	}

	public void UpdateDalviRelAccount()
	{
		if (isUserLoggedIn && !isOfflineMode && currentPlayerProfile != null)
		{
			User.UpdateDalviRelUserData(currentPlayerProfile);
		}
	}

	/// <summary>
	/// A new id for a locally made record (challenge score, activity, shot).
	/// </summary>
	public int GenerateLocalEsnID()
	{
		return DatabaseManager.GenerateLocalId();
	}

	private static void SetProfileFromUser(PlayerProfile profile, Data.User user)
	{
		profile.customerID = user.Id.ToString();
		profile.esnUserId = profile.customerID;
		profile.selviZoUserName = user.UserName ?? string.Empty;
		profile.firstName = user.FirstName ?? string.Empty;
		profile.lastName = user.LastName ?? string.Empty;
		profile.email = user.Email ?? string.Empty;
		profile.handedness = user.Dexterity ?? string.Empty;
		profile.gender = user.Gender ?? string.Empty;
		profile.birthdate = user.BirthDate == DateTime.MinValue ? string.Empty : user.BirthDate.ToString("yyyy-MM-dd");
		profile.Phone = user.Phone ?? string.Empty;
		profile.Country = user.Country ?? string.Empty;
	}

	/// <summary>
	/// Keeps the profile in the local User row, which offline login reads.
	/// </summary>
	private void SaveProfileToLocalUser(bool isChangedLocally)
	{
		int customerId;
		if (!int.TryParse(currentPlayerProfile.customerID, out customerId))
		{
			return;
		}
		Data.User user = Data.DataEntry.GetInstance<Data.User>(customerId);
		user.UserName = currentPlayerProfile.selviZoUserName;
		user.FirstName = currentPlayerProfile.firstName;
		user.LastName = currentPlayerProfile.lastName;
		user.Email = currentPlayerProfile.email;
		user.Dexterity = currentPlayerProfile.handedness;
		user.Gender = currentPlayerProfile.gender;
		DateTime birthDate;
		if (DateTime.TryParse(currentPlayerProfile.birthdate, out birthDate))
		{
			user.BirthDate = birthDate;
		}
		user.Phone = currentPlayerProfile.Phone;
		user.Country = currentPlayerProfile.Country;
		if (isChangedLocally)
		{
			user.IsDirty = true;
		}
		else
		{
			user.IsOnServer = true;
		}
		DatabaseManager.InsertOrUpdate(user);
	}

	#endregion

	#region Handedness

	/// <summary>
	/// The session's handedness if one was set, else the profile's, else the guest's choice.
	/// </summary>
	public bool GetPlayerHandednessIsLefty()
	{
		if (_sessionIsLefty.HasValue)
		{
			return _sessionIsLefty.Value;
		}
		if (currentPlayerProfile != null)
		{
			return currentPlayerProfile.isLefty;
		}
		return PlayerPrefsX.GetBool(GuestIsLeftyKey, false);
	}

	/// <summary>
	/// isPersistent: the player's own setting, kept in the profile (local row, and the account
	/// service when online) or, with no profile, the guest's choice; it also ends a session setting.
	/// Otherwise the value holds for this session only.
	/// </summary>
	public void SetPlayerHandednessIsLefty(bool isLefty, bool isPersistent = false)
	{
		if (!isPersistent)
		{
			_sessionIsLefty = isLefty;
			return;
		}

		_sessionIsLefty = null;
		if (currentPlayerProfile == null)
		{
			PlayerPrefsX.SetBool(GuestIsLeftyKey, isLefty);
			return;
		}
		currentPlayerProfile.handedness = isLefty ? PlayerProfile.SPlayerIsLefty : PlayerProfile.SPlayerIsRighty;
		SaveProfileToLocalUser(true);
		UpdateDalviRelAccount();
	}

	#endregion

	/// <summary>
	/// A material for a tracer of the given colour, as a replay ball takes over its original's.
	/// </summary>
	public Material GetTracerMaterialByColor(Color color)
	{
		Material material = new Material(Shader.Find("Unlit/Color"));
		material.color = color;
		return material;
	}

	#region Account service answers

	private void OnSessionGuid(string sessionGuid)
	{
		LoginManager login = FindTracked<LoginManager>("Login");
		if (login != null)
		{
			login.RespondToSessionGUID_Callback(sessionGuid);
		}
	}

	private void OnAccountCreated(Dictionary<string, string> answer)
	{
		UIRegistration registration = UIRegistration.Instance();
		if (registration != null)
		{
			string message = answer["message"];
			registration.AccountCreated(message, !message.StartsWith("ERROR"));
		}
	}

	private void OnPasswordReset(string message)
	{
		UIRegistration registration = UIRegistration.Instance();
		if (registration != null)
		{
			registration.ResetPasswordReturned(message, !message.StartsWith("ERROR"));
		}
	}

	/// <summary>
	/// null: no answer, so the registration is tried again; an error entry: refused.
	/// </summary>
	private void OnDeviceRegistered(Dictionary<string, string> answer)
	{
		UIRegistration registration = UIRegistration.Instance();
		if (registration == null)
		{
			return;
		}
		if (answer == null)
		{
			registration.RegisterDeviceDoneTryAgain("The device registration got no answer.");
		}
		else if (answer.ContainsKey("registrationError"))
		{
			registration.RegisterDeviceDone(false, answer["message"]);
		}
		else
		{
			registration.RegisterDeviceDone(true, string.Empty);
		}
	}

	private static T FindTracked<T>(string name) where T : Component
	{
		GameObject go = CManagerTrackedGameObjects.instance.FindGameObject(name);
		return go == null ? null : go.GetComponent<T>();
	}

	#endregion
}
