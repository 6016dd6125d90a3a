/*
 * Runs a connection wizard that links the app to a box, either directly or by bridging the box
 * onto a Wi‑Fi network whose name, security type and password the user enters. Opening either mode
 * shows the direct screen, where Update polls the box state about once a second and ConnectionWait
 * then calls OpenNetworkConnectionScreen, which either shows the credentials screen or leaves the
 * wizard. Submitting credentials switches Update into an attempt state that sends the config once,
 * counts down a timeout and, once the service reports it is connected and not discovering, saves
 * the values to PlayerPrefs. The shouldBridge, timeSinceCheck and networkEntryState fields carry
 * this flow between frames and coroutines, and leaving the wizard goes back to registration or to
 * the main menu depending on how it was opened.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Security;

public class ConnectionScreensNew : MonoBehaviour 
{
    /// <summary>
    /// Set by the first instance to run Awake; later instances do not replace it.
    /// </summary>
    private static ConnectionScreensNew _instance;
    public GameObject connectionSelectionScreen;
    public GameObject directConnectionScreen;
    public GameObject networkCredentialsScreen;
    /// <summary>
    /// Built lazily by InitializeScreenList so screens can be switched even before Start has run.
    /// </summary>
    List<GameObject> screens;

    public MainMenu MainUI;
    public UIRegistration registrationScreens;

    public GameObject networkConnectButton;
    public GameObject networkCreateButtons;

    /// <summary>
    /// Chosen when a mode is opened; true sends a connected box on to the credentials screen, false
    /// ends the wizard once the box connects.
    /// </summary>
    bool shouldBridge;

    public UISprite arrowIndicator;
    /// <summary>
    /// Seconds since the last connection poll; setting it negative delays the next poll, since a
    /// poll needs it above 1.
    /// </summary>
    float timeSinceCheck;
    /// <summary>
    /// Decides whether ReturnToQueryRegistration goes back to device registration or to the main
    /// menu.
    /// </summary>
    bool isFromRegistration;

    public UIInput networkName;
    public UIPopupList networkSecurityTypes;
    public UIInput password;
    public UIButton submitButton;
    public UIButton submitButtonNew;
    public UIButton newNetworkButton;
    public UILabel userFeedbackLabel;

    public UISprite networkNameBG;
    public UISprite passwordBG;

    static string sNone = "None";
    static string sWEP = "WEP";
    static string sWEP_OPEN = "WEP Open";
    static string sWPA = "WPA";
    static string sWPA2 = "WPA2";
    static string sBlank = string.Empty;
    /// <summary>
    /// Placeholder text in the name field, treated the same as an empty name during validation.
    /// </summary>
    static string sTapMessage = "Tap to Enter Network Name";

    static string sEnterNetworkDataMessage = "This network will be used to pair your device with the application.";

    /// <summary>
    /// The bracketed codes are label markup that shows the text in red, and [-] ends the colour.
    /// </summary>
    static string sNetworkTimeOutErrorMessage = "[FF0000] Connection timed out.  Please check your information and try again. [-]";
    static string sNetworkDataErrorMessage = "[FF0000] You have entered incorrect information. [-]";
    static string sNetworkNameEmptyError = "[FF0000] Network name cannot be left empty. [-]";
    static string sPasswordEmptyError = "[FF0000] Password cannot be left empty. [-]";
    static string sAttemptingNetworkConnectionMessage = "Attempting connection. Please wait.";

    /// <summary>
    /// Seconds an attempt may run before it is reported as timed out.
    /// </summary>
    static float waitTime = 60;
    static float retryTime = 1;

    NETWORK_ENTRY_STATE networkEntryState;

    float waitTimer;
    float retryTimer;

    /// <summary>
    /// Opened by each valid submit and closed by the first Update that sends the config, so each
    /// submit sends it only once.
    /// </summary>
    bool connectGateOpen;
    /// <summary>
    /// Written by BridgeConnect and read each frame while an attempt runs.
    /// </summary>
    DalviRelWrapper.RIPEErrType ripeError;

    int timedOutCount;
    public float connectionSuccessTimer = 2f;
    int timedOut = 60;

    /// <summary>
    /// DATA_MODIFY leaves the form idle and editable; ATTEMPT_CONNECTION makes Update work on the
    /// submitted values each frame.
    /// </summary>
    enum NETWORK_ENTRY_STATE
    {
        DATA_MODIFY,
        ATTEMPT_CONNECTION
    }

    // Provides a global reference for other objects to find this instance
    public static ConnectionScreensNew instance
    {
        get
        {
            return _instance;
        }
    }

    // Hides the main menu while the connection screens are shown
    void OnEnable()
    {
        // Runs each time this object is activated, e.g. by ActivateFromRegistration or
        // OpenConnectionSelection; SkipToMain shows the menu again.
        MainUI.gameObject.SetActive(false);
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void Start()
    {
        arrowIndicator.invert = false;
        arrowIndicator.fillAmount = 1f;

        userFeedbackLabel.text = sEnterNetworkDataMessage;

        // TurnOffAllScreens also builds the list, so it may already exist by the time Start runs.
        InitializeScreenList();
    }

    void Update()
    {
        // The arrow fill moves one unit per second and turns around at full and at empty, giving a
        // one-second sweep each way.
        if(directConnectionScreen.gameObject.activeInHierarchy)
        {
            timeSinceCheck += Time.deltaTime;
            if (!arrowIndicator.invert)
            {
                if (arrowIndicator.fillAmount >= 1f)
                {
                    arrowIndicator.invert = !arrowIndicator.invert;
                }
                arrowIndicator.fillAmount += 1f * Time.deltaTime;
            }
            else
            {
                if (arrowIndicator.fillAmount <= 0f)
                {
                    arrowIndicator.invert = !arrowIndicator.invert;
                }
                arrowIndicator.fillAmount -= 1f * Time.deltaTime;
            }



            // With timeSinceCheck set to -1 by the open methods, the first poll comes about two
            // seconds after the screen opens.
            if (timeSinceCheck > 1f)
            {
                if (IsConnected())
                {
                    // ConnectionWait pushes timeSinceCheck negative, so repeated frames here do
                    // not start a second wait while one is pending.
                    StartCoroutine(ConnectionWait(connectionSuccessTimer));
                }
                else
                {
                    timeSinceCheck = 0;
                }
            }
        }
        if(networkCredentialsScreen.gameObject.activeInHierarchy)
        {
            switch (networkEntryState)
            {
                case NETWORK_ENTRY_STATE.ATTEMPT_CONNECTION:
                    // First things first, we send the network config our way before anything else
                    if (connectGateOpen)
                    {
                        connectGateOpen = false;
                        BridgeConnect(networkName.value, networkSecurityTypes.value, password.value, out ripeError);
                    }

                    waitTimer += Time.deltaTime;

                    // Checked before the result so an attempt that runs past 60 seconds unlocks
                    // the form, shows the error, and returns to the main menu five seconds later.
                    if (waitTimer >= waitTime)
                    {
                        userFeedbackLabel.text = sNetworkTimeOutErrorMessage;
                        networkEntryState = NETWORK_ENTRY_STATE.DATA_MODIFY;
                        AllowDataModify(true);
                        StartCoroutine(ExitToMainMenuWait(5));
                    }
                    else
                    {
                        // Example: with waitTimer at 12.4 the label reads "Attempting connection.
                        // Please wait...48 sec", since N0 rounds 47.6 to 48.
                        userFeedbackLabel.text = sAttemptingNetworkConnectionMessage + string.Format("..{0:N0} sec", (waitTime - waitTimer));
                    }

                    // Update the error box depending on what error code is being spat out.
                    switch (ripeError)
                    {
                        case DalviRelWrapper.RIPEErrType.RIPE_ERR_SUCCESS:
                            {
                                // Breaks out while the service is still discovering or not yet
                                // connected, so the success steps repeat their check each frame
                                // until both clear or the timeout fires.
                                if (checkDiscoveringState()) break;
                                Debug.Log("Connected To RIPE CSN");
                                // Saved values are what LoadNetwork reads back the next time the
                                // credentials screen opens.
                                PlayerPrefs.SetString("NetworkName", networkName.value);
                                PlayerPrefs.SetString("Security", networkSecurityTypes.value);
                                PlayerPrefs.SetString("Password", password.value);
                                // Once we know we hit this, we finish the connection attempt.
                                networkEntryState = NETWORK_ENTRY_STATE.DATA_MODIFY;
                                ResetErrorColors();
                                // Cleared so the OpenNetworkConnectionScreen call that follows
                                // ConnectionWait leaves the wizard rather than showing the
                                // credentials form again.
                                shouldBridge = false;

                                // Wait a little bit, then determine useful information for the end users
                                StartCoroutine(ConnectionWait(connectionSuccessTimer));
                                AllowDataModify(true);
                                break;
                            }
                    }
                    break;

                case NETWORK_ENTRY_STATE.DATA_MODIFY:
                    break;
            }
        }
    }

    // Opens the first wizard screen
    public void OpenDirectMode()
    {
        // Direct mode never bridges, so a connected box goes straight to
        // ReturnToQueryRegistration.
        SecurityWrapperService.Instance.ForceDirectConnect();
        timeSinceCheck = -1;
        TurnOffAllScreens();
        directConnectionScreen.SetActive(true);
        shouldBridge = false;
    }

    // Opens the network mode
    public void OpenNetworkMode()
    {
        Debug.Log("OpenNetworkMode");
        // Takes the box out of forced AP mode only when it is in it; either way the direct screen
        // is shown first and bridging follows once it connects.
        if (SecurityWrapperService.Instance.IsBoxForcedInAPMode)
        {
            SecurityWrapperService.Instance.ForceNetworkConnect();
        }
        timeSinceCheck = -1;
        TurnOffAllScreens();
        directConnectionScreen.SetActive(true);
        shouldBridge = true;
    }

    void OpenNetworkConnectionScreen()
    {
        Debug.Log("OpenNetworkConnectionScreen");
        // When not connected, it calls itself again through ConnectionWait every
        // connectionSuccessTimer seconds until the box state becomes CONNECTED.
        if (ConnectedStatus.Instance.currentState == ConnectedStatus.BOX_CONNECTION_STATE.CONNECTED)
        {
            Debug.Log("OpenNetworkConnectionScreen : Box Connected");
            if (shouldBridge)
            {
                Debug.Log("OpenNetworkConnectionScreen : Bridge");
                LoadDirectConnect();
                TurnOffAllScreens();
                networkCredentialsScreen.SetActive(true);
            }
            else
            {
                Debug.Log("OpenNetworkConnectionScreen : Register");
                ReturnToQueryRegistration();
            }
        }
        else
        {
            StartCoroutine(ConnectionWait(connectionSuccessTimer));
        }
    }

    public void LoadDirectConnect()
    {
        // With a saved network the user picks between it and a new one; without one only the plain
        // connect button is shown.
        if (LoadNetwork())
        {
            networkConnectButton.SetActive(false);
            networkCreateButtons.SetActive(true);
        }
        else
        {
            networkConnectButton.SetActive(true);
            networkCreateButtons.SetActive(false);
        }
    }

    bool LoadNetwork()
    {
        // A saved network needs a name and a security type, plus a password unless the type is
        // "None"; any missing part leaves the form untouched and returns false.
        bool hasSavedNetwork = true;
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("NetworkName", string.Empty))) hasSavedNetwork = false;
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("Security", string.Empty))) hasSavedNetwork = false;
        if (PlayerPrefs.GetString("Security", string.Empty) != sNone && string.IsNullOrEmpty(PlayerPrefs.GetString("Password", string.Empty))) hasSavedNetwork = false;

        if (hasSavedNetwork)
        {
            networkName.value = PlayerPrefs.GetString("NetworkName", string.Empty);
            networkSecurityTypes.value = PlayerPrefs.GetString("Security", string.Empty);
            password.value = PlayerPrefs.GetString("Password", string.Empty);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Maps the popup text to an encryption type, with any unmatched text sent as no encryption,
    /// then sends the config through the security service; the out value is set to success after
    /// the send.
    /// </summary>
    public void BridgeConnect(string networkName, string securityType, string networkPassword, out DalviRelWrapper.RIPEErrType ripeError)
    {
        // determine the security type
        int security;
        if (securityType.Equals(sNone))        security = (int)DalviRelWrapper.RIPEEncryptionType.RIPE_ENC_NONE;
        else if (securityType.Equals(sWEP))    security = (int)DalviRelWrapper.RIPEEncryptionType.RIPE_ENC_WEP;
        else if (securityType.Equals(sWEP_OPEN))    security = (int)DalviRelWrapper.RIPEEncryptionType.RIPE_ENC_WEP_OPEN;
        else if (securityType.Equals(sWPA))    security = (int)DalviRelWrapper.RIPEEncryptionType.RIPE_ENC_WPA;
        else if (securityType.Equals("WPA2 (recommended)")) security = (int)DalviRelWrapper.RIPEEncryptionType.RIPE_ENC_WPA2;
        else security = (int)DalviRelWrapper.RIPEEncryptionType.RIPE_ENC_NONE;

        SecurityWrapperService.Instance.BoxSetNetworkConfig(
            new DalviRelWrapper.RIPENetworkConfigType
            {
                encryptionType = (DalviRelWrapper.RIPEEncryptionType)security,
                SSID = networkName,
                password = networkPassword,
                nodeToConfig = 1 // gateway
            }
        );

        ripeError = DalviRelWrapper.RIPEErrType.RIPE_ERR_SUCCESS;
    }

    public bool checkDiscoveringState()
    {
        // True while discovery is running or the service reports no connection, which holds back
        // the success steps in Update.
        return SecurityWrapperService.Instance.IsDiscovering || !SecurityWrapperService.Instance.IsConnected;
    }

    public bool IsConnected()
    {
        if (ConnectedStatus.Instance.currentState == ConnectedStatus.BOX_CONNECTION_STATE.CONNECTED) return true;
        return false;
    }

    // This is used when we start from the "Cancel" button on a popup
    public void ActivateFromDashboard()
    {
        isFromRegistration = false;
        OpenConnectionSelection();
    }

    // this is used when we go from registration
    public void ActivateFromRegistration()
    {
        isFromRegistration = true;
        gameObject.SetActive(true);
        OpenNetworkMode();
    }

    // Opens the first screen
    void OpenConnectionSelection()
    {
        TurnOffAllScreens();
        connectionSelectionScreen.SetActive(true);
        gameObject.SetActive(true);
    }

    public void ReturnToQueryRegistration()
    {
        if (isFromRegistration)
        {
            registrationScreens.UICALL_ReturnToDeviceRegistration();
            gameObject.SetActive(false);
        }
        else
        {
            SkipToMain();
        }
    }

    /// <summary>
    /// After a one-second delay it always returns to device registration, whatever
    /// isFromRegistration holds.
    /// </summary>
    public IEnumerator ReturnToReg()
    {
        yield return new WaitForSeconds(1);
        registrationScreens.UICALL_ReturnToDeviceRegistration();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits two seconds, logs whether the internet is reachable, counts the timeout, then routes
    /// out through ReturnToQueryRegistration.
    /// </summary>
    public IEnumerator RegisterDeviceTimeOut()
    {
        yield return new WaitForSeconds(2);

        Debug.Log("Connection screen connections status: " + NetworkInternetVerification.instance.VerifyInternetAvailability());

        timedOutCount++;
        ReturnToQueryRegistration(); // We decided to kick people out of registration if they timed out on trying to register their device.
    }

	// Closes the connection screens and exits out
	public void SkipToMain()
	{
		gameObject.SetActive(false);
		MainUI.gameObject.SetActive(true);
	}

    IEnumerator ConnectionWait(float time)
    {
        // The next check comes only after this wait, so one wait runs at a time.
        timeSinceCheck = -time;
        yield return new WaitForSeconds(time);
        OpenNetworkConnectionScreen();
    }

    IEnumerator ExitToMainMenuWait(float time)
    {
        yield return new WaitForSeconds(time);
        // Gives the timeout error five seconds on screen before the wizard closes.
        SkipToMain();
    }

    public void ResetErrorColors()
    {
        networkNameBG.color = Color.white;
        passwordBG.color = Color.white;
    }

    public void NewNetwork()
    {
        networkName.value = string.Empty;
        networkSecurityTypes.value = sNone;
        password.value = string.Empty;
        networkConnectButton.SetActive(true);
        networkCreateButtons.SetActive(false);
    }

    /// <summary>
    /// When validation fails the form stays editable and AllFieldsValid has already marked the bad
    /// fields and set the message.
    /// </summary>
    public void AttemptNetworkSubmit()
    {
        ResetErrorColors();

        if (AllFieldsValid())
        {
            AllowDataModify(false);
            networkEntryState = NETWORK_ENTRY_STATE.ATTEMPT_CONNECTION;
            userFeedbackLabel.text = sAttemptingNetworkConnectionMessage;
            waitTimer = 0f;
            // retryTimer is set here but Update does not read it.
            retryTimer = retryTime;
            connectGateOpen = true;
            networkConnectButton.SetActive(false);
            // Both button groups are hidden while the attempt runs.
            networkCreateButtons.SetActive(false);
        }
    }

    /// <summary>
    /// Checks both fields before returning so each bad field turns red; if both fail the label
    /// shows the name error because it is written last.
    /// </summary>
    bool AllFieldsValid()
    {
        bool nameValid = true;
        if (networkSecurityTypes.value != sNone)
        {
            bool passwordValid = true;

            if (password.value == sBlank)
            {
                userFeedbackLabel.text = sPasswordEmptyError;
                passwordBG.color = Color.red;
                passwordValid = false;
            }

            if (networkName.value == sTapMessage || networkName.value == sBlank)
            {
                userFeedbackLabel.text = sNetworkNameEmptyError;
                networkNameBG.color = Color.red;
                nameValid = false;
            }

            return nameValid && passwordValid;
        }
        else
        {
            if (networkName.value == sTapMessage || networkName.value == sBlank)
            {
                userFeedbackLabel.text = sNetworkNameEmptyError;
                networkNameBG.color = Color.red;
                nameValid = false;
            }
            return nameValid;
        }
    }

    /// <summary>
    /// Locks the form during an attempt; timeout and success both call it with true to unlock it
    /// again.
    /// </summary>
    void AllowDataModify(bool allow)
    {
        networkName.enabled = allow;
        networkSecurityTypes.enabled = allow;
        password.enabled = allow;
        submitButton.isEnabled = allow;
        submitButtonNew.isEnabled = allow;
        newNetworkButton.isEnabled = allow;
    }

    void PasswordValueSubmit()
    {
        // Runs the same validation and submit path as the submit buttons.
        AttemptNetworkSubmit();
    }

    void InitializeScreenList()
    {
        if(screens == null)
        {
            screens = new List<GameObject>();
            screens.Add(connectionSelectionScreen);
            screens.Add(directConnectionScreen);
            screens.Add(networkCredentialsScreen);
        }
    }

    /// <summary>
    /// Builds the list first because ActivateFromDashboard and ActivateFromRegistration can switch
    /// screens before Start has run.
    /// </summary>
    void TurnOffAllScreens()
    {
        InitializeScreenList();
        foreach (GameObject screen in screens)
        {
            screen.gameObject.SetActive(false);
        }
    }
}
