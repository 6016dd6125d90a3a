/*
 * Runs the sign-up, device-pairing and password-reset screens, stepping through them with a screen
 * counter and validating input before each step. AccountRegistrationStart remembers the opening
 * screen and checks connectivity. MoveForward and MoveBackward then walk the SCREEN_ORDER values,
 * showing one screen at a time after TurnOffAllScreens hides the rest. CreateAccount packs the
 * validated fields into a request, and AccountCreated logs the new user in. RegisterDevice sends
 * the device ESN, with RegisterDeviceDone and ConnectionCallBack handling success, failure and
 * retry. Start must run before any screen method, because it builds the screen list and loads the
 * code tables that validation and GenerateParameters read.
 */
using System.Collections;
using System.Collections.Generic;
using Network;
using Security;
using UnityEngine;

public class UIRegistration : MonoBehaviour
{
    /// <summary>
    /// Both are found by tracked-object name in Start, and both are also entries in allScreens, so
    /// TurnOffAllScreens hides them too.
    /// </summary>
    private LoginManager loginManager;
    private MainMenu mainMenu;
    
    /// <summary>
    /// The screen that opened the registration or forgot-password flow. It is shown again at the
    /// CALLER step and on cancel, and stays null until one of the two start methods sets it.
    /// </summary>
    private GameObject callingScreen;
    /// <summary>
    /// Holds a SCREEN_ORDER value as an int; MoveForward and MoveBackward change it by one and
    /// clamp it to the CALLER..REG_5 range.
    /// </summary>
    private int screenIterator;
     
    #region screens * input * text
    public UIInput FirstName;
    public UIInput LastName;
    public UIInput Telephone;
    public UIInput Email; 
    public UIPopupList WhereFindUs;
    public UIToggle Male;
    public UIToggle Female;

    public UIToggle leftHandToggle;
    public UIToggle rightHandToggle;

    public UIInput Address1;
    public UIInput Address2;
    public UIInput City;
    public UIPopupList Country;
    public UIPopupList State;
    public UIInput Zip; 
    public UILabel EmailUsernameReg;
    public UIButton EmailUsernameRegReturnToReg1;


    public UIInput RegistrationPassword;
    public UIInput RegistrationPasswordRetype; 
    public GameObject FNameError;
    public GameObject LNameError;
    public GameObject EmailError;

    public UILabel FnameCaprion;
    public UILabel FnameText;
    public UILabel LnameCaption;
    public UILabel LnameText;
    public UILabel EmailCaption;
    public UILabel EmailText;
 
    public GameObject Address1Error;
    public GameObject CityError;
    public GameObject CountryError;
    public GameObject StateError;
    public GameObject ZipError;

    public GameObject StateDisabled;
    public GameObject ZipDisabled;

    public UILabel AddressTextError;
    public UILabel AddressCaptionError;
    public UILabel CityTextError;
    public UILabel CityCaptionError;
    public UILabel CountryTextError;
    public UILabel CountryCaptionError;
    public UILabel StateTextError;
    public UILabel StateCaptiextError;
    public UILabel ZipTextError;
    public UILabel ZipCaptionError;


    public GameObject UsernameEmailError;
	public GameObject PasswordRetypeError1;
	public GameObject PasswordRetypeError2;

	public UILabel UsernameErrorText;
	public UILabel UsernameErrorCaption;
	public UILabel PasswordRetypeCaption1;
	public UILabel PasswordRetypeCaption2;
	public UILabel PasswordRetypeCaption3;
	public UILabel PasswordRetypeCaption4;

	public UIToggle TOS;
	public GameObject TOSError;

	public UILabel DeviceCode;
	public UILabel SkipDeviceRegistration;
	public GameObject Loader;
	public GameObject CheckMark;

	public UILabel AlreadyRegisteredLabel;
	public UILabel RegistrationSuccessfulLabel;
	public UIButton ChangeDeviceAloneButton;
	public UIButton ChangeDeviceDoneButton;

	public UIButton DoneButton;

	public GameObject ResetPasswordError;
	public UILabel ResetPasswordCaption;
	public UILabel ResetPasswordTest;
	public UIInput ResetPasswordEmail;
	public UILabel PasswordSentLabel;


    public GameObject ForgotPassword_1;
    public GameObject ForgotPassword_2;
    public GameObject Registration_1;
    public GameObject Registration_2;
    public GameObject Registration_3;
    public GameObject Registration_4;
    public GameObject Registration_5;

	public GameObject ResetPassword_1;
	public GameObject ResetPassword_2;
    
    public GameObject NoConnectionScreen;   

	/// <summary>
	/// Built in Start; TurnOffAllScreens loops over it, so a screen method that runs before Start
	/// hits a null list.
	/// </summary>
	private List<GameObject> allScreens;

	Color normalTextColor = Color.white;
	Color ErrorTextColor = Color.white;
    #endregion

    /// <summary>
    /// MIN and MAX are bounds, not screens: MoveForward clamps to MAX-1 (REG_5) and MoveBackward to
    /// MIN+1 (CALLER).
    /// </summary>
    private enum SCREEN_ORDER
    {
        MIN,
        CALLER,
        REG_1,
        REG_2,
        REG_3,
        REG_4,
        REG_5,
        MAX,
    }

    public ConnectionScreensNew connectionScreensObject;
    public bool BypassConnectionScreens;
    private static UIRegistration instance;
    /// <summary>
    /// When true, both registration checks advance even on errors, and CreateAccount calls
    /// AccountCreated at once as if creation had succeeded.
    /// </summary>
    bool debugSkipForward = false;//Debug For Skiping the Screens


    public UIRegistration() { }
    
    /// <summary>
    /// Returns the first UIRegistration whose Awake ran, or null before any has.
    /// </summary>
    public static UIRegistration Instance()
    {
        return instance;
    }

    void Awake()
    {
        // Later instances leave the static reference alone and are not destroyed.
        if (instance == null)
            instance = this;
    }

	/// <summary>
	/// ReadConfigs runs first so the country and state dictionaries exist before any dropdown or
	/// account request uses them. The return-to-first-screen button starts hidden and is shown only
	/// after an email error from the server.
	/// </summary>
	void Start ()
    {
        
        this.ReadConfigs();

        mainMenu = CManagerTrackedGameObjects.instance.FindGameObject("Main_UI").GetComponent<MainMenu>();
        loginManager = CManagerTrackedGameObjects.instance.FindGameObject("Login").GetComponent<LoginManager>();
          
		allScreens = new List<GameObject>();
		allScreens.Add(loginManager.gameObject);
		allScreens.Add(mainMenu.gameObject );
		allScreens.Add(loginManager.gameObject ); 
		allScreens.Add(ForgotPassword_1 );
		allScreens.Add(ForgotPassword_2 );
		allScreens.Add(Registration_1 );
		allScreens.Add(Registration_2 );
		allScreens.Add(Registration_3 );
		allScreens.Add(Registration_4 );
		allScreens.Add(Registration_5 );
		allScreens.Add(ResetPassword_1 );
		allScreens.Add(ResetPassword_2 );
		allScreens.Add(NoConnectionScreen );

		EmailUsernameRegReturnToReg1.gameObject.SetActive(false);
	}


    #region config initialization

    void ReadConfigs()
    {
        ReadCountryCodes();
        ReadStateCodes();
    }

    private void ReadCountryCodes()
    {
        // Loads a JSON text asset from Resources. If it is missing, an empty dictionary is kept so
        // GenerateParameters' ContainsKey lookups still work and simply leave out the country.
        TextAsset countryNames =
                Resources.Load<TextAsset>("Configs/CountryCodes");

        if (countryNames == null)
        {
            AppLog.Log("Error. Config CountryCodes was not found!");
            _countryCodes = new Dictionary<string, string>();
            return;
        }

        JSONObject countryJSON = new JSONObject(countryNames.text);
        // Keys are the display names that CountryValueChange stores; values are the codes sent as
        // "country".
        _countryCodes = countryJSON.ToDictionary();
    }

    /// <summary>
    /// Same loading as ReadCountryCodes, for the table GenerateParameters uses to map the chosen
    /// state name to "shipping_state".
    /// </summary>
    private void ReadStateCodes()
    {
        TextAsset stateNames =
                Resources.Load<TextAsset>("Configs/StateCodes");

        if (stateNames == null)
        {
            AppLog.Log("Error. Config StateCodes was not found!");
            _stateCodes = new Dictionary<string, string>();
            return;
        }

        JSONObject stateJSON = new JSONObject(stateNames.text);
        _stateCodes = stateJSON.ToDictionary();
    }


    private Dictionary<string, string> _countryCodes;
    private Dictionary<string, string> _stateCodes;

    /// <summary>
    /// Written only by the dropdown callbacks, after carriage returns are stripped; they stay empty
    /// until a dropdown reports a value.
    /// </summary>
    private string _CurrentCountryValue = string.Empty;
    private string _CurrentStateValue = string.Empty;

    #endregion

    /// <summary>
    /// Guards ConnectionCallBack so repeated RegisterDeviceDoneTryAgain calls start only one
    /// 30-second wait; the coroutine sets it back to true when it finishes.
    /// </summary>
    bool checkOnce = true;

	/// <summary>
	/// Waits 30 seconds, then re-arms checkOnce before branching so a later failure can schedule
	/// another wait. If reachability is not verified, it hides everything and hands control to the
	/// connection screens; otherwise it starts pairing again.
	/// </summary>
	IEnumerator ConnectionCallBack() 
	{
		yield return new WaitForSeconds (30);
        UnityEngine.Debug.Log("Kick back to connection screen"); 
		this.checkOnce = true;  
        if (InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
        {
            TurnOffAllScreens(); 
            connectionScreensObject.ActivateFromRegistration(); 
        }  
		else
		{ 
			RegisterDevice ();
		}   
	}

    private void TurnOffAllScreens()
    {
        foreach (GameObject screen in allScreens)
        {
            screen.SetActive(false);
        }
    }

	//button transitions only
	public void ForgotPassWordStart(GameObject caller)
	{
		// Stored so UICALL_CancelForgotPassword can bring this screen back.
		callingScreen = caller; 
		TurnOffAllScreens();
		ForgotPassword_1.SetActive(true);
	}

	/// <summary>
	/// Needs a prior ForgotPassWordStart or AccountRegistrationStart, since callingScreen is null
	/// until one of them runs.
	/// </summary>
	public void UICALL_CancelForgotPassword()
	{
		TurnOffAllScreens();
				
		callingScreen.gameObject.SetActive(true);
	}

    /// <summary>
    /// Setting the counter to CALLER and then calling MoveForward makes Registration_1 the first
    /// screen shown. BypassConnectionScreens skips the online check, and offline users get
    /// NoConnectionScreen instead.
    /// </summary>
    public void AccountRegistrationStart(GameObject caller)
    {         
        callingScreen = caller;
        TurnOffAllScreens(); 
        if (NetworkInternetVerification.instance.VerifyInternetAvailability() == NetworkInternetVerification.NET_STATES.VERIFIED_ONLINE || BypassConnectionScreens)
        {
            screenIterator = (int)SCREEN_ORDER.CALLER;
            MoveForward();
        }  
        else
        {    
            NoConnectionScreen.SetActive(true);
        }
    }

	/// <summary>
	/// Pairs only when the security service reports a connection and reachability is NetVerified;
	/// if either fails, control goes to the connection screens.
	/// </summary>
	public void CanRegisterDevice(){
        UnityEngine.Debug.Log("CanRegisterDevice Connection Status: " + NetworkInternetVerification.instance.VerifyInternetAvailability());
        UnityEngine.Debug.Log("CanRegisterDevice Internet Status: " + InternetReachabilityVerifier.Instance.status); 


        if (SecurityWrapperService.Instance.IsConnected && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
        {
            RegisterDevice();
        }
        else
        { 
            UnityEngine.Debug.Log("Kick back from CanRegisterDevice");
            TurnOffAllScreens(); 
            connectionScreensObject.ActivateFromRegistration();
        }
    }

    /// <summary>
    /// Shows the first device screen and starts pairing at once, while
    /// UICALL_OpenDeviceRegistration below only shows the screen.
    /// </summary>
    public void OpenDeviceRegistration()
    {
        TurnOffAllScreens(); 
        screenIterator = (int)SCREEN_ORDER.REG_4;
        Registration_4.SetActive(true);  
		CanRegisterDevice ();                 
    }

	public void UICALL_OpenDeviceRegistration()
	{
		TurnOffAllScreens(); 
		screenIterator = (int)SCREEN_ORDER.REG_4;
		Registration_4.SetActive(true);     
	}

	/// <summary>
	/// Registration_5 is made active before RegisterDevice, so RegisterDevice's active check sees
	/// it and does not advance the counter again.
	/// </summary>
	public void UICALL_ReturnToDeviceRegistration()
	{
		TurnOffAllScreens(); 
		screenIterator = (int)SCREEN_ORDER.REG_5;
		Registration_5.SetActive(true);    
		RegisterDevice ();  		              
	}

    /// <summary>
    /// Clears the status widgets, then advances one screen unless Registration_5 is already active.
    /// For example, from REG_4 set by OpenDeviceRegistration it moves to REG_5. The label shows the
    /// service ESN before any substitution, so it stays blank when a random ESN from
    /// DebugVirtualDevice is sent instead. The loader stays visible until a result handler hides
    /// it.
    /// </summary>
    public void RegisterDevice()
    {        
        RegisterResetElements();
		if (!Registration_5.activeInHierarchy)
        {
            TurnOffAllScreens();
            MoveForward();
        }
        string deviceESN = SecurityWrapperService.Instance.ESN;
        DeviceCode.text = deviceESN;
        if (string.IsNullOrEmpty(deviceESN))
        {
            deviceESN = DebugVirtualDevice.instance.GetRandomESN();
        }
        Network.Registration.Instance.RegisterSkytrack(deviceESN, ApplicationDataManager.instance.currentPlayerProfile.customerID);
        Loader.SetActive(true);
    }

    /// <summary>
    /// Result handler for pairing. Success shows the check mark, Done button and success label;
    /// failure shows the server message and the skip option.
    /// </summary>
    public void RegisterDeviceDone(bool IsRegistered, string message)
    {
		if (IsRegistered) {
			CheckMark.SetActive (true); 
			Loader.SetActive (false); 
			DoneButton.gameObject.SetActive( true);
			RegistrationSuccessfulLabel.gameObject.SetActive( true);
			SkipDeviceRegistration.gameObject.SetActive (false);
		} else {
			AlreadyRegisteredLabel.gameObject.SetActive (true);
			AlreadyRegisteredLabel.text = message;
			Loader.SetActive (false);
			SkipDeviceRegistration.gameObject.SetActive (true);
		}
    }

    /// <summary>
    /// Called after a failed pairing attempt. Online or not, it defers to ConnectionCallBack, which
    /// tries again after its 30-second wait, or opens the connection screens when offline.
    /// </summary>
    public void RegisterDeviceDoneTryAgain(string message)
    {

        AlreadyRegisteredLabel.gameObject.SetActive(true);
        AlreadyRegisteredLabel.text = message;
        SkipDeviceRegistration.gameObject.SetActive(true);
  
        // The message is shown first, so the user sees the failure text during the 30-second wait.
        if (this.checkOnce)
        {
            this.checkOnce = false;
            StartCoroutine(this.ConnectionCallBack());
        }
    }

    /// <summary>
    /// Leaves the flow for the main menu when a user is logged in, otherwise for the login screen.
    /// </summary>
    public void OpenMainMenuOrLogin()
    {
        TurnOffAllScreens();
        if (ApplicationDataManager.instance.isUserLoggedIn)
            mainMenu.gameObject.SetActive(true);
        else
            loginManager.gameObject.SetActive(true);
    }

	/// <summary>
	/// Hides every status element so each pairing attempt starts with only the loader to come. The
	/// change-device buttons are hidden here and not shown anywhere in this class.
	/// </summary>
	private void RegisterResetElements(){
		CheckMark.SetActive (false);
		Loader.SetActive (false);
		DoneButton.gameObject.SetActive( false);
		ChangeDeviceDoneButton.gameObject.SetActive (false);
		RegistrationSuccessfulLabel.gameObject.SetActive( false);
		SkipDeviceRegistration.gameObject.SetActive (false);
		AlreadyRegisteredLabel.gameObject.SetActive (false);
		ChangeDeviceAloneButton.gameObject.SetActive (false);  
		SkipDeviceRegistration.gameObject.SetActive (false);   
	}

    #region edit box functions
    
    /// <summary>
    /// The error check returns true when something is wrong, so the counter only advances, from
    /// REG_1 to REG_2, when it returns false.
    /// </summary>
    public void Registration1_Check()
    {
		if (!PersonalInfoScreen1_ErrorCheck() || debugSkipForward ) 
        {
            TurnOffAllScreens();
            MoveForward();
        }
    }

    public void Registration2_Check()
    {
		// Clears the terms toggle before validating, so the terms must be accepted again on the
		// next screen after each pass through here.
		TOS.value = false;   
		if (!PersonalInfoScreen2_ErrorCheck() || debugSkipForward ) 
        {
            TurnOffAllScreens();
            MoveForward();
        }
    }

	/// <summary>
	/// Reached from the email error button. Setting the counter to REG_1 makes the next MoveForward
	/// land on REG_2.
	/// </summary>
	public void UICALL_ReturnToRegistration1(){
		TurnOffAllScreens();
		screenIterator = (int)SCREEN_ORDER.REG_1;
		Registration_1.SetActive(true);
		UsernameEmailError.SetActive (false);
		EmailUsernameRegReturnToReg1.gameObject.SetActive(false);
		TOS.value = false; 
	}

	/// <summary>
	/// Needs at least eight entries. Left shows 0-2 and 7, right shows 3-6, and neither shows only
	/// 3 and 7.
	/// </summary>
	public GameObject[] handnessToggleObjects;

	public void SetHandness()
	{
		// Left wins when both toggles are on. The choice is saved through ApplicationDataManager
		// only when that instance exists; the object layout changes either way.
		if (leftHandToggle.value)
		{ 
			if(ApplicationDataManager.instance != null)
			{
				ApplicationDataManager.instance.SetPlayerHandednessIsLefty(true, true);
			}
			handnessToggleObjects[0].SetActive(true);
			handnessToggleObjects[1].SetActive(true);
			handnessToggleObjects[2].SetActive(true);         
			handnessToggleObjects[3].SetActive(false);         
			handnessToggleObjects[4].SetActive(false);         
			handnessToggleObjects[5].SetActive(false);         
			handnessToggleObjects[6].SetActive(false);  
			handnessToggleObjects[7].SetActive(true); 


		} 
		else if (rightHandToggle.value )
		{
			if(ApplicationDataManager.instance != null)
			{
				ApplicationDataManager.instance.SetPlayerHandednessIsLefty(false, true);
			}
			handnessToggleObjects[0].SetActive(false);
			handnessToggleObjects[1].SetActive(false);
			handnessToggleObjects[2].SetActive(false);         
			handnessToggleObjects[3].SetActive(true);         
			handnessToggleObjects[4].SetActive(true);         
			handnessToggleObjects[5].SetActive(true);         
			handnessToggleObjects[6].SetActive(true); 
			handnessToggleObjects[7].SetActive(false); 

		}
		else //not set
		{    
			handnessToggleObjects[0].SetActive(false);
			handnessToggleObjects[1].SetActive(false);
			handnessToggleObjects[2].SetActive(false);     
			handnessToggleObjects[3].SetActive(true);    
			handnessToggleObjects[4].SetActive(false);    
			handnessToggleObjects[5].SetActive(false);      
			handnessToggleObjects[6].SetActive(false);  
			handnessToggleObjects[7].SetActive(true);  
		}         
	}

	/// <summary>
	/// Shows or hides both retype markers together and recolours all four captions with the given
	/// colour.
	/// </summary>
	private void PasswordRetypeError(bool iserror, Color textcolor){
		PasswordRetypeError1.SetActive (iserror);
		PasswordRetypeError2.SetActive (iserror);  
		PasswordRetypeCaption1.color = textcolor;
		PasswordRetypeCaption2.color = textcolor;
		PasswordRetypeCaption3.color  =textcolor;
		PasswordRetypeCaption4.color  = textcolor;	
	}
     
	/// <summary>
	/// Returns true when any field fails. Every marker and colour is reset first, so fields fixed
	/// since the last try lose their error state. A valid email is copied to EmailUsernameReg,
	/// which CreateAccount and GenerateParameters use as the username.
	/// </summary>
	private bool PersonalInfoScreen1_ErrorCheck()
    {  
		bool error = false; 
		FNameError.SetActive (false); 
		LNameError.SetActive (false);
		EmailError.SetActive (false); 
		 
		FnameCaprion.color = normalTextColor;
		FnameText.color  = normalTextColor;
		LnameCaption.color = normalTextColor;
		LnameText.color = normalTextColor;
		EmailCaption.color = normalTextColor;
		EmailText.color = normalTextColor;

		if (FirstName.value.Trim() == string.Empty )
        {
			FNameError.SetActive (true);  
			 
			FnameCaprion.color = this.ErrorTextColor;
			FnameText.color = this.ErrorTextColor;
			error = true;
        }

        if (this.LastName.value.Trim() == string.Empty)
        { 
			LNameError.SetActive (true);    

			LnameCaption.color = this.ErrorTextColor;
			LnameText.color = this.ErrorTextColor;
			error = true;
        }
          
		// The emptiness test trims but the validator gets the raw value. On failure the input is
		// overwritten with the error text itself.
		if ((Email.value.Trim() == string.Empty) || !Validator.EmailIsValid(Email.value)){
			 
			EmailCaption.color = this.ErrorTextColor;
			EmailText.color = this.ErrorTextColor;
			EmailError.SetActive (true);  
			Email.value = "Invalid Email!"; 

			error = true;
		}
		else
		{  
			EmailUsernameReg.text = Email.value;
			UsernameEmailError.SetActive (false);  
			EmailUsernameRegReturnToReg1.gameObject.SetActive(false);
		}  
       
		// Missing gender or handedness only sets the result and shows no marker.
		if (!Male.value && !Female.value){ 
			error = true; 
		}
		if (!leftHandToggle.value && !rightHandToggle.value){ 
			error = true; 
		}  

		return error;        
    }
     

	/// <summary>
	/// Address 1 and city are always required; Address 2 and phone are never checked; zip and state
	/// are required only for the United States.
	/// </summary>
	private bool PersonalInfoScreen2_ErrorCheck()
    {   
		bool error = false; 
		Address1Error.SetActive (false);
		CityError.SetActive (false); 
		CountryError.SetActive (false); 
		StateError.SetActive (false);
		ZipError.SetActive (false);			 

		AddressTextError.color = normalTextColor;
		AddressCaptionError.color = normalTextColor; 
		CityTextError.color = normalTextColor; 
		CityCaptionError.color = normalTextColor; 
		CountryTextError.color  = normalTextColor; 
		CountryCaptionError.color = normalTextColor;
		StateTextError.color = normalTextColor;
		StateCaptiextError.color = normalTextColor;
		ZipTextError.color = normalTextColor;
		ZipCaptionError.color  = normalTextColor;
		

		if (Address1.value.Trim() == string.Empty){  
			
			Address1Error.SetActive (true);  

			AddressTextError.color = ErrorTextColor;
			AddressCaptionError.color = ErrorTextColor; 

			error = true;
		}

		if (City.value.Trim() == string.Empty){ 
 			
			CityError.SetActive (true); 

			CityTextError.color = ErrorTextColor; 
			CityCaptionError.color = ErrorTextColor; 
			error = true;
		}

		// Matches only the dropdown's placeholder text. An empty value, where the dropdown never
		// reported a choice, does not match and passes this check.
		if (_CurrentCountryValue == "Tap to Select"){      

			_CurrentCountryValue = _CurrentCountryValue.Replace ("\r", string.Empty);
			
			CountryError.SetActive (true); 

			CountryTextError.color = ErrorTextColor; 
			CountryCaptionError.color = ErrorTextColor; 
			error = true;
		}

        // For example, with this country selected and a zip of "  ", the trimmed zip is empty, so
        // the zip marker shows and the check fails.
        if (_CurrentCountryValue == "United States of America")
        {
			if (this.Zip.value.Trim() == string.Empty){   
				
				ZipError.SetActive (true); 

				ZipTextError.color = ErrorTextColor;
				ZipCaptionError.color = ErrorTextColor;
				error = true;
			}

			if (_CurrentStateValue.Trim() == string.Empty || _CurrentStateValue == "Tap to Select"){     
				
				StateError.SetActive (true); 

				StateTextError.color = ErrorTextColor;
				StateCaptiextError.color = ErrorTextColor;

				error = true;
			}   
        }

        return error;
    }


    #region UI dropdown functions
	public void HeardFromUsValueChange(){

    }

	/// <summary>
	/// Strips carriage returns so the exact-name comparisons here and in validation match. Any
	/// other country disables the zip input, hides the zip and state labels and clears the stored
	/// state, so GenerateParameters leaves "shipping_state" out.
	/// </summary>
	public void CountryValueChange(string CurrentValue){

		_CurrentCountryValue = CurrentValue.Replace ("\r", string.Empty);
        if (_CurrentCountryValue.Equals("United States of America"))
        {
			ZipTextError.gameObject.SetActive(true);
			ZipCaptionError.gameObject.SetActive(true);
			StateTextError.gameObject.SetActive(true);
			StateCaptiextError.gameObject.SetActive(true); 
			Zip.enabled = true;
			StateDisabled.SetActive(false);
			ZipDisabled.SetActive(false);
        }
        else
        {
			ZipTextError.gameObject.SetActive(false); 
			ZipCaptionError.gameObject.SetActive(false); 
			StateTextError.gameObject.SetActive(false);
			StateCaptiextError.gameObject.SetActive(false); 
			Zip.enabled = false;
			_CurrentStateValue = string.Empty;
			StateDisabled.SetActive(true); 
			ZipDisabled.SetActive(true);
        }
    }

	/// <summary>
	/// Stores the state name with carriage returns removed, ready for the lookup in
	/// GenerateParameters.
	/// </summary>
	public void StateValueChange(string curValue){
		_CurrentStateValue = curValue.Replace ("\r", string.Empty);
    }

	/// <summary>
	/// Only hides the terms error marker; the toggle's value is checked later in CreateAccount.
	/// </summary>
	public void TOSCheck(){
		TOSError.SetActive (false);
	}

    #endregion

	/// <summary>
	/// An empty or whitespace email shows the error state without a request. Otherwise
	/// User.ResetPassword is called, and ResetPasswordReturned shows the outcome.
	/// </summary>
	public void ResetPassword(){
		if (this.ResetPasswordEmail.value.Trim() == string.Empty)
		{
			this.ResetPasswordError.SetActive (true);
			this.ResetPasswordCaption.color = this.ErrorTextColor;
			this.ResetPasswordTest.color = this.ErrorTextColor; 
		}
		else
		{ 
			this.ResetPasswordError.SetActive (false);
			this.ResetPasswordCaption.color = this.normalTextColor;
			this.ResetPasswordTest.color = this.normalTextColor;
			User.ResetPassword (this.ResetPasswordEmail.value); 
			 
		}
	}
     

    #endregion
    
    #region web requests
	/// <summary>
	/// Checks run in order and return at the first failure: terms, then a username from screen 1,
	/// then both passwords present and equal ("abc" vs "abd" fails). All markers are cleared first
	/// so only current errors show.
	/// </summary>
	public void CreateAccount(){

		if (debugSkipForward) { AccountCreated("bogus", false);}

		this.PasswordRetypeError (false, normalTextColor);
		UsernameErrorCaption.color = normalTextColor;
		UsernameEmailError.SetActive (false);  

		if (this.TOS.value){  
			TOSError.SetActive(false);


			if (EmailUsernameReg.text.Trim() == string.Empty){
				UsernameErrorCaption.color = this.ErrorTextColor;
				UsernameEmailError.SetActive (true);  
				return;
			} 

			if (string.IsNullOrEmpty(this.RegistrationPassword.value) || string.IsNullOrEmpty(this.RegistrationPasswordRetype.value) || (this.RegistrationPassword.value != this.RegistrationPasswordRetype.value) ) 
			{
				this.PasswordRetypeError(true, UnityEngine.Color.white);
				return;
			}
             
            bool isLefty = false;
            // The -1 default shows whether the key exists at all; with no stored value isLefty
            // stays false.
            if (PlayerPrefs.GetInt("OfflineModeIsLefty", -1) != -1)
            {
				isLefty = PlayerPrefsX.GetBool("OfflineModeIsLefty");
            }
			ApplicationDataManager.instance.SetUserDataFromRegistration(EmailUsernameReg.text, isLefty);

			Account.Instance.CreateAccount (GenerateParameters());
			// OnCreateAccountResponced removes itself when it runs, so each call adds one handler
			// for one response.
			Account.Instance.CreateAccountResponced += OnCreateAccountResponced;
		} 
		else
		{ 
			TOSError.SetActive(true);
		}       
    }

	/// <summary>
	/// Only logs the outcome; moving between screens after creation happens in AccountCreated.
	/// </summary>
	private void OnCreateAccountResponced (bool isSuccessfull, string errorMessage)
	{
		// remove event handler
		Account.Instance.CreateAccountResponced -= OnCreateAccountResponced; 	                                                                                                      
		if (isSuccessfull)
		{ 
			AppLog.Log ("Account is successfully created");
		}
		else
		{  
			AppLog.Log (string.Format("Error occured during account creation process: {0}", errorMessage));
		}
	}

    /// <summary>
    /// Builds the request with seven required keys plus optional ones, added only when non-empty.
    /// Spaces in names, lead source and address fields become %20, for example "New York" becomes
    /// "New%20York", while email, zip, phone and password are sent unchanged. Gender is "M" when
    /// Male is on and "F" otherwise.
    /// </summary>
    private Dictionary<string, string> GenerateParameters()
    {
        var parameters = new Dictionary<string, string>();

        parameters.Add("username", EmailUsernameReg.text);
        parameters.Add("password", RegistrationPassword.value);
        parameters.Add("hashed_pw", User.ConvertPasswordToHash(this.RegistrationPassword.value));
        parameters.Add("email", Email.value);
        parameters.Add("gender", (Male.value == true) ? "M" : "F");
        parameters.Add("firstname", FirstName.value.Replace(" ", "%20"));
        parameters.Add("lastname", LastName.value.Replace(" ", "%20"));

        parameters.Add("dexterity", (PlayerPrefsX.GetBool("OfflineModeIsLefty")) ? PlayerProfile.SPlayerIsLefty : PlayerProfile.SPlayerIsRighty);

        // optional fields
        if (!string.IsNullOrEmpty(WhereFindUs.value)
            && !WhereFindUs.value.Equals("Select..."))
            parameters.Add("lead_source", WhereFindUs.value.Replace(" ", "%20"));

        //to convert country to string code
        if (!string.IsNullOrEmpty(_CurrentCountryValue) && _countryCodes.ContainsKey(_CurrentCountryValue))
        {
            parameters.Add("country", _countryCodes[_CurrentCountryValue]);
        }

        if (!string.IsNullOrEmpty(Address1.value))
            parameters.Add("shipping_address1", Address1.value.Replace(" ", "%20"));

        if (!string.IsNullOrEmpty(Address2.value))
            parameters.Add("shipping_address2", Address2.value.Replace(" ", "%20"));

        if (!string.IsNullOrEmpty(City.value))
            parameters.Add("shipping_city", City.value.Replace(" ", "%20"));

        //to convert state to string code
        if (!string.IsNullOrEmpty(_CurrentStateValue) && _stateCodes.ContainsKey(_CurrentStateValue))
        {
            parameters.Add("shipping_state", _stateCodes[_CurrentStateValue]);
        }

        if (!string.IsNullOrEmpty(Zip.value))
            parameters.Add("shipping_postal_code", Zip.value);

        if (!string.IsNullOrEmpty(Telephone.value))
            parameters.Add("phone_number", Telephone.value);

        return parameters;
    }

    /// <summary>
    /// On success it gives the login manager the username and hashed password, tries an automatic
    /// login and shows the login screen. On an email-related failure it puts the server message in
    /// the username label and shows the button back to screen 1, where a valid email rewrites that
    /// label.
    /// </summary>
    public void AccountCreated(string Message, bool IsCreated)
    {
        if(IsCreated || debugSkipForward)
        {
            TurnOffAllScreens();
            loginManager.SetUsernameAndPassword(EmailUsernameReg.text, User.ConvertPasswordToHash(RegistrationPassword.value));
            loginManager.AttemptAutoLogin();
            loginManager.gameObject.SetActive(true);
        }  
        else
        {  
			if (Message.Contains("Email"))
            {                  
				EmailUsernameReg.text = Message;          

				UsernameErrorCaption.color = this.ErrorTextColor;
				UsernameEmailError.SetActive (true);
				EmailUsernameRegReturnToReg1.gameObject.SetActive(true);
            }

           if (Message.Contains("Password"))
            {// Password Error is not used only email takes care of all error messages!  
            }
       }
    }
  
	/// <summary>
	/// On success the confirmation label shows the address the reset went to and ResetPassword_2
	/// opens. On failure the error state shows and the server message replaces the email input.
	/// </summary>
	public void ResetPasswordReturned(string Message, bool IsReset){
		if (IsReset)
		{
			PasswordSentLabel.text = ResetPasswordEmail.value;
			TurnOffAllScreens(); 
			ResetPassword_2.SetActive(true);
		}
		else
		{
			ResetPasswordError.SetActive (true);
			ResetPasswordCaption.color = this.ErrorTextColor;
			ResetPasswordTest.color = this.ErrorTextColor;
			ResetPasswordEmail.value = Message;
		}
	}

    private void MoveForward()
    {
        // For example, at REG_5 (6) the counter goes to 7, which equals MAX, so it is clamped back
        // to 6 and Registration_5 stays shown.
        screenIterator++;
        if (screenIterator >= (int)SCREEN_ORDER.MAX)
            screenIterator = ((int)SCREEN_ORDER.MAX) - 1;
        MoveScreen(screenIterator);
    }
  
	public void MoveBackward(){
        	// At REG_1 (2) it steps to CALLER and reshows the opening screen. At CALLER it drops
        	// to 0, which is clamped back to 1, so it stays there.
        	screenIterator--;
        if (screenIterator <= (int)SCREEN_ORDER.MIN)
            screenIterator = ((int)SCREEN_ORDER.MIN) + 1;
        MoveScreen(screenIterator);
    }

    /// <summary>
    /// Hides everything, then shows the one screen for the index. MIN and MAX fall to the default
    /// case and show nothing, though the clamps in the two move methods keep them from being passed
    /// in.
    /// </summary>
    private void MoveScreen(int index)
    {
        SCREEN_ORDER screenIndex = (SCREEN_ORDER)index;
        TurnOffAllScreens();
        switch (screenIndex)
        {
			case SCREEN_ORDER.CALLER:     
				callingScreen.SetActive(true);
                break;
            case SCREEN_ORDER.REG_1:
                Registration_1.SetActive(true);
                break;
            case SCREEN_ORDER.REG_2:
                Registration_2.SetActive(true);
                break;
            case SCREEN_ORDER.REG_3:
                Registration_3.SetActive(true);
                break;
            case SCREEN_ORDER.REG_4:
                Registration_4.SetActive(true);
                break;
            case SCREEN_ORDER.REG_5:
                Registration_5.SetActive(true);
                break;
            default:
                break;
        }
    }
    
    #endregion
}
