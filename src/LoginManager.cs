/*
 * Drives the login screen. On start it goes straight to the dashboard, queues an auto-login from a
 * remembered username, or shows the form. A submission is checked online through User, or offline
 * by comparing a hash of the typed password with one saved in PlayerPrefs for a user found in the
 * local database. Online replies come back through RespondToSessionGUID_Callback, which saves the
 * hash and starts building the player profile. FixedUpdate then polls ApplicationDataManager and
 * calls LoginComplete once the profile is built.
 */
using UnityEngine;

public class LoginManager : MonoBehaviour 
{
	/// <summary>
	/// User-facing messages that AuthenticationError shows for each failure path.
	/// </summary>
	const string  sError_NoNetwork 					= "Username and password cannot be verified.\nPlease check your network and try again."; 
	const string  sError_BlankData 					= "Username or password empty.\nPlease fill in Username and Password before submitting.";
	const string  sError_CredentialsFailed 			= "Username and password were invalid.\nPlease check your username and password and try again.";
	const string  sError_UserNotInDB 				= "Username did not match previously logged in users.\nPlease log in online through this app at least once.";
	const string  sError_AutoLoginNotSupported		= "Network not found.  Auto Login requires an internet connection to work.\n Either verify you have a valid internet connection or provide your password for Offline Login.";
	const string  sError_GUIDEmpty 					= "Unknown Error, Data returned NULL";
	const string  sError_LoginError					= "Network Error: Please disconnect from the internet and Log In,\nor try again later.";
		                            
	/// <summary>
	/// PlayerPrefs key prefix; the username is appended, so each user has a separate stored
	/// password hash.
	/// </summary>
	public const string sES2HashedPass				= "hashedPassword_";
	/// <summary>
	/// PlayerPrefs key holding the remembered username; an empty value means no auto-login on the
	/// next start.
	/// </summary>
	public const string sES2_REMEMBER_ME            = "RememberMe";
	const string sES2_AUTO_LOGIN					= "AutoLogin";

	public UIInput userNameField;
	public UIInput passwordField;
	public UIToggle rememberMe;

	                                  
	/// <summary>
	/// Trimmed form values. hashedPassWord holds a stored hash used by auto-login, or one passed in
	/// through SetUsernameAndPassword.
	/// </summary>
	string selviZo360UserName;
	string selviZo360PassWord;
	string hashedPassWord;

	public UIButton buttonSubmitCredentials;
	public UIButton buttonForgotPassword;
	public UIButton buttonCreateAccount;
	public UIButton buttonRegisterLater;

	public UISprite userNameErrorBG;
	public UISprite passwordErrorBG;
	public UILabel userNamePasswordErrorString;

	GameObject dashboard;

	/// <summary>
	/// attemptAutoLogin is set in Start and polled in FixedUpdate. authenticationWaiting is true
	/// from sending an online request until its callback, and it blocks repeat submissions.
	/// </summary>
	bool attemptAutoLogin = false;
	bool authenticationWaiting = false;

	bool interfaceEnabled = true;
	GameObject uiWrapper;
	GameObject loadingScreen;
	// Use this for initialization
	void Awake()
	{
		// The value is unused; the line only touches the instance before Start runs.
		NetworkInternetVerification noUse = NetworkInternetVerification.instance;
	}
	void Start () 
	{
		// Scene objects are looked up by name in the tracked-object registry, so these names must
		// match the scene.
		dashboard = CManagerTrackedGameObjects.instance.FindGameObject("Main_UI");
		uiWrapper = CManagerTrackedGameObjects.instance.FindGameObject("UIWrapper");
		loadingScreen = CManagerTrackedGameObjects.instance.FindGameObject("LoadingScreen");

		ClearAuthenticationError();
		dashboard.SetActive(false);


		// There are three start paths. A logged-in user goes straight to the dashboard. A
		// remembered username schedules auto-login with its stored hash, which stays empty if none
		// is saved, and the loading screen stays up. Otherwise the loading screen is hidden so the
		// form shows.
		if (ApplicationDataManager.instance.isUserLoggedIn){
			this.gameObject.SetActive(false);
			dashboard.SetActive(true);
		}
		else if (!string.IsNullOrEmpty(PlayerPrefs.GetString(sES2_REMEMBER_ME, string.Empty)))
		{
			attemptAutoLogin = true;
			userNameField.value = PlayerPrefs.GetString(sES2_REMEMBER_ME);
			rememberMe.value = true;
			
			selviZo360UserName = userNameField.value.Trim();
			hashedPassWord = string.Empty;
			if (!string.IsNullOrEmpty(PlayerPrefs.GetString(sES2HashedPass + selviZo360UserName, string.Empty)))
			{
				hashedPassWord = PlayerPrefs.GetString(sES2HashedPass + selviZo360UserName, string.Empty);
			}
		}
		else
		{
			loadingScreen.SetActive(false);
		}
	}

	void FixedUpdate()
	{
		// Runs on every fixed step while the flag is set, because AttemptAutoLogin returns early
		// without clearing it while the connection check is pending.
		if (attemptAutoLogin)
		{
			AttemptAutoLogin();
		}
		// Finishes login once the profile is built, whichever path started it. LoginComplete sets
		// isUserLoggedIn, so this runs only once.
		if (ApplicationDataManager.instance.isProfileFinishedBuilding && !ApplicationDataManager.instance.isUserLoggedIn)
		{
			LoginComplete();
		}
	}

	/// <summary>
	/// Takes a hash rather than a plain password. It forces rememberMe on first so that
	/// RememberMeOnLogin saves the username, then stores the hash so a later start can auto-login.
	/// </summary>
	public void SetUsernameAndPassword(string username, string hashed_pass){

		selviZo360UserName = username;
		hashedPassWord = hashed_pass;
		userNameField.value = username;
		rememberMe.value = true;
		RememberMeOnLogin();
		PlayerPrefs.SetString(sES2HashedPass + selviZo360UserName, hashedPassWord);
	}

	public void UICALL_CreateAccount()
	{
		UIRegistration.Instance().AccountRegistrationStart(this.gameObject);
	}

	public void UICALL_ForgotPassword()
	{
		UIRegistration.Instance().ForgotPassWordStart(this.gameObject);
	}

	/// <summary>
	/// Hides the form behind the loading screen. With a verified connection it sends the stored
	/// hash for online checking. Without one it looks the username up in the local database and, if
	/// found, builds that user's profile in offline mode.
	/// </summary>
	public void AttemptAutoLogin()
	{
		ToggleUI(false);
		bool hasInternetConnection = NetworkInternetVerification.instance.VerifyInternetAvailability() == NetworkInternetVerification.NET_STATES.VERIFIED_ONLINE;
		// While the check is still pending it returns and FixedUpdate retries on the next step;
		// any other non-online state is handled as offline.
		if (!hasInternetConnection && NetworkInternetVerification.instance.VerifyInternetAvailability() == NetworkInternetVerification.NET_STATES.VERIFICATION_WAIT)
		{
			return; // wait until we have the results
		}
		// else Can't verify internet access
		if (hasInternetConnection == true)
		{
			AuthenticationError(false, string.Empty);
			authenticationWaiting = true;
			User.Instance.AuthenticateUserHash(selviZo360UserName, hashedPassWord); 
		}
		else
		{
			UserLoginData userCheck = DatabaseManager.SearchForUserBySelviZoUserName(selviZo360UserName);
			if (userCheck != null)
			{
				// The database record's username replaces the typed one before the profile is
				// built.
				selviZo360UserName = userCheck.JalviTiaUserName;
				// We are operating in Non-Authenticated Mode, remember user logged in as non-authenticated
				ApplicationDataManager.instance.SetOfflineModeTo(true);
				ApplicationDataManager.instance.BuildPlayerProfile(selviZo360UserName); 
			}
			else
			{
				AuthenticationError(true, sError_UserNotInDB);
			}
		}
		attemptAutoLogin = false;
	}


	/// <summary>
	/// Logs in by one of three routes: a debug bypass with preset credentials, online checking when
	/// the network is verified, or an offline comparison against the locally stored hash.
	/// </summary>
	public void UICALL_SubmitCredentials()
	{
		AppLog.Log("Send login request", true);
		loadingScreen.SetActive(true);
		// A request is already in flight and its callback will finish the flow, so this submission
		// is dropped after the loading screen is shown.
		if (authenticationWaiting == true)
		{
			return;
		}
		ClearAuthenticationError();
		
		if (UserAuthenticationDebugManager.Instance.DoNotUseWebAuthentication) 
		{
			userNameField.value = UserAuthenticationDebugManager.Instance.UserName;
			passwordField.value = UserAuthenticationDebugManager.Instance.UserPassword;
		}
		
		selviZo360UserName = userNameField.value.Trim(); 
		selviZo360PassWord = passwordField.value.Trim(); 
		// Both values are trimmed first, so input made only of spaces counts as empty.
		if (selviZo360UserName == string.Empty || selviZo360PassWord == string.Empty) 
		{
			AppLog.Log ("Login::UICALL_SubmitCredentials, User name or Password in login form empty", true);
			AuthenticationError(true, sError_BlankData);
		}
		else 
		{
			// special case for quick login without verifying connection
			if (UserAuthenticationDebugManager.Instance.DoNotUseWebAuthentication)
			{
				AppLog.Log("Login::UICALL_SubmitCredentials, DoNotUseWebAuthentication", true);
				ApplicationDataManager.instance.SetOfflineModeTo(true);
				ApplicationDataManager.instance.BuildPlayerProfile(selviZo360UserName); 
				LoginComplete();
			}
			else if (NetworkInternetVerification.instance.VerifyInternetAvailability() == NetworkInternetVerification.NET_STATES.VERIFIED_ONLINE)
			{
				AppLog.Log ("Login::UICALL_SubmitCredentials, Send authentication request, internet reachable", true);
				AuthenticationError(false, string.Empty);
				authenticationWaiting = true;
				User.Instance.AuthenticateUser(selviZo360UserName, selviZo360PassWord);
			}
			else 
			{
				// failed to connect to authentication servers, check local database for creds match
				AppLog.Log ("Login::UICALL_SubmitCredentials, Internet not reachable, during login process", true);
				UserLoginData userCheck = DatabaseManager.SearchForUserBySelviZoUserName(selviZo360UserName);
				if (userCheck != null)
				{
					selviZo360UserName = userCheck.JalviTiaUserName;
					// convert password so to hash and see if we match
					string hashPW = User.ConvertPasswordToHash(selviZo360PassWord);
					// check local credentials
					string localHashedPW = string.Empty;
					// Looks for the hash under the database username first, then under a key built
					// from the record's email.
					if (!string.IsNullOrEmpty(PlayerPrefs.GetString(sES2HashedPass + selviZo360UserName, string.Empty)))
					{
						localHashedPW = PlayerPrefs.GetString(sES2HashedPass + selviZo360UserName, string.Empty);
					}
					else if (!string.IsNullOrEmpty(PlayerPrefs.GetString(sES2HashedPass + userCheck.Email, string.Empty)))
					{
						localHashedPW = PlayerPrefs.GetString(sES2HashedPass + userCheck.Email, string.Empty);
					}
					// if no match throw to UI, else we are set... move onto next step
					if (localHashedPW == hashPW)
					{
						// We are operating in Non-Authenticated Mode, remember user logged in as non-authenticated
						ApplicationDataManager.instance.SetOfflineModeTo(true);
						ApplicationDataManager.instance.BuildPlayerProfile(selviZo360UserName); 
						LoginComplete();
					}
					else
					{
						AuthenticationError(true, sError_CredentialsFailed);
					}
				}
				else
				{
					AppLog.Log ("Login::UICALL_SubmitCredentials, We could not find the user by username", true);
					AuthenticationError(true, sError_UserNotInDB);
				}
			}
		}
	}

	public void UICALL_RegisterLater()
	{
		// Opens the dashboard in offline mode without building a profile or marking the user
		// logged in.
		ApplicationDataManager.instance.SetOfflineModeTo(true);
		this.gameObject.SetActive(false);
		dashboard.SetActive(true);
	}

	void ClearAuthenticationError()
	{
		AuthenticationError(false, string.Empty);
	}

	/// <summary>
	/// Shows or hides both field highlights and the message together. On error, ToggleUI brings the
	/// form back and hides the loading screen.
	/// </summary>
	void AuthenticationError(bool iserror, string errorMessage)
	{
		if (iserror){
			ToggleUI(true);
		}
		userNameErrorBG.gameObject.SetActive(iserror);
		passwordErrorBG.gameObject.SetActive(iserror);
		userNamePasswordErrorString.text = errorMessage;
		userNamePasswordErrorString.gameObject.SetActive(iserror);
	}

	public void BuildPlayerProfileError()
	{
		loadingScreen.SetActive(false);
		AuthenticationError(true, sError_LoginError);
	}

	/// <summary>
	/// Handles the online result. An empty string is an error. A string containing ERROR is split
	/// on colons and the part after the first colon is logged, so "ERROR:bad login" logs "bad
	/// login". Any other string is taken as the session id.
	/// </summary>
	public void RespondToSessionGUID_Callback(string sessionGUID)
	{
		if (sessionGUID.Length > 0)
		{
			if (sessionGUID.Contains("ERROR"))
			{
				loadingScreen.SetActive(false);
				string[] delimiter = {":"};
				string[] parts = sessionGUID.Split(delimiter, System.StringSplitOptions.None);
				string err = parts[1];
				AuthenticationError(true, sError_CredentialsFailed);
				Debug.Log(err);
			}
			else
			{
				string hashPassWord;
				// Auto-login has no typed password, so the existing hash is saved again; a manual
				// login hashes the typed password.
				if (string.IsNullOrEmpty(selviZo360PassWord))
				{
					hashPassWord = hashedPassWord;
				}
				else
				{
					hashPassWord = User.ConvertPasswordToHash(selviZo360PassWord);
				}
				PlayerPrefs.SetString(sES2HashedPass + selviZo360UserName, hashPassWord);
				ApplicationDataManager.instance.UpdateSessionId(sessionGUID);
				
				ApplicationDataManager.instance.SetOfflineModeTo(false);
				ApplicationDataManager.instance.BuildPlayerProfile(selviZo360UserName); 
			}
		}
		else
		{
			AuthenticationError(true, sError_GUIDEmpty);
		}
		// Cleared on every outcome so that a new submission is accepted.
		authenticationWaiting = false;
	}

	/// <summary>
	/// Setting the logged-in status also stops FixedUpdate from calling this again. The username is
	/// saved only if remember me is checked.
	/// </summary>
	private void LoginComplete(){
		ApplicationDataManager.instance.SetUserLoggedInStatus(true);
		ApplicationDataManager.instance.StartSession(); // only in login::LoginComplete
		
		this.gameObject.SetActive(false);
		dashboard.SetActive(true);
		RememberMeOnLogin();	
		loadingScreen.SetActive(false);
	}

	public void DoLogOut()
	{
		// Resets the stored offline flag to -1 only when a value is present.
		if(PlayerPrefs.GetInt("OfflineMode",-1) != -1) 
		{
			PlayerPrefs.SetInt("OfflineMode",-1);
		}
		ApplicationDataManager.instance.SetUserLoggedInStatus(false);
		
		ToggleUI(true);
		this.gameObject.SetActive(true);
		dashboard.gameObject.SetActive(false);
		
		// Clearing the remembered username stops the next start from attempting auto-login.
		ResetAutoLogin();
		
		ApplicationDataManager.instance.ResetSessionId();
	}

	private void RememberMeOnLogin()
	{
		if (rememberMe.value)
		{
			PlayerPrefs.SetString(sES2_REMEMBER_ME, userNameField.value);
		}
	}	
	
	/// <summary>
	/// Unchecking the box forgets the saved username at once; checking it saves nothing until login
	/// completes.
	/// </summary>
	public void UICALL_RememberMe()
	{
		if (!rememberMe.value)
		{
			ResetAutoLogin();	
		}
	}
	
	private void ResetAutoLogin()
	{
		PlayerPrefs.SetString(sES2_REMEMBER_ME, string.Empty);
	}

	/// <summary>
	/// true shows the form and hides the loading screen; false does the reverse.
	/// </summary>
	public void ToggleUI(bool value){
		uiWrapper.SetActive(value);
		loadingScreen.SetActive(!value);
	}
}
