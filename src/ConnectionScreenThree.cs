/*
 * Collects a network name, security type and password, validates them, and runs a connection
 * attempt as a two-state machine driven from Update. AttemptNetworkSubmit locks the inputs and
 * switches to ATTEMPT_CONNECTION. Later Update calls submit once, then either drop back to
 * DATA_MODIFY with an error message or hand the network name to ConnectionScreens and move to
 * screen five.
 */
using UnityEngine;

public class ConnectionScreenThree : MonoBehaviour
{
	public UIInput networkName;
	public UIPopupList networkSecurityTypes;
	public UIInput password;
	public UIButton submitButton;
	public UILabel userFeedbackLabel;
	public UISprite networkNameBG;
	public UISprite passwordBG;
	public GameObject waitMarqueeAndCheckMark;

    public GameObject debugSkipButton;
    bool skipForDebugSake;

	static string sNone = "None";
	static string sWEP = "WEP";
	static string sWEP_OPEN = "WEP Open";
	static string sWPA = "WPA";
	static string sWPA2 = "WPA2";
	static string sBlank = string.Empty;
	static string sTapMessage = "Tap to Enter Network Name";
	static string sEnterNetworkDataMessage = "This network will be used to pair your device with the application.";
	static string sNetworkTimeOutErrorMessage = "[FF0000] Connection timed out.  Please check your information and try again. [-]";
	static string sNetworkDataErrorMessage = "[FF0000] You have entered incorrect information. [-]";
	static string sNetworkNameEmptyError = "[FF0000] Network name cannot be left empty. [-]";
	static string sPasswordEmptyError = "[FF0000] Password cannot be left empty. [-]";
	static string sAttemptingNetworkConnectionMessage = "Attempting connection. Please wait.";

	enum NETWORK_ENTRY_STATE
	{
		DATA_MODIFY,
		ATTEMPT_CONNECTION
	}
	
	NETWORK_ENTRY_STATE networkEntryState;
	static float waitTime = 60f;
	static float retryTime = 1f;
	float waitTimer;
	float retryTimer;
	/// <summary>
	/// Opened by AttemptNetworkSubmit and closed on the first attempt frame, so Submit is called
	/// only once per attempt.
	/// </summary>
	bool connectGateOpen;
	DalviRelWrapper.RIPEErrType ripeError;

	void Awake()
	{
	}

	void Start()
	{
		networkSecurityTypes.onChange.Add( new EventDelegate( SecurityValueChange ) );
		password.onSubmit.Add( new EventDelegate( PasswordValueSubmit ) );
		userFeedbackLabel.text = sEnterNetworkDataMessage;
		
		waitMarqueeAndCheckMark.SetActive( false );
        debugSkipButton.SetActive(ConnectionScreens.instance.isDebugWithoutDevice);
	}

	public void ResetScreen()
	{
		networkNameBG.color = Color.white;
		passwordBG.color = Color.white;
	}

	void Update()
	{
		switch( networkEntryState )
		{
			case NETWORK_ENTRY_STATE.ATTEMPT_CONNECTION:

				if( connectGateOpen )
				{
					connectGateOpen = false;
                    // ConnectionScreens.Submit sets ripeError to success in the shown code, so the
                    // success branch below runs in this same frame.
                    ConnectionScreens.instance.Submit(networkName.value, networkSecurityTypes.value, password.value, out ripeError);
					if( ripeError != DalviRelWrapper.RIPEErrType.RIPE_ERR_SUCCESS ) waitTimer = waitTime;
				}
				
				// The attempt gives up after 60 seconds, or at once when Submit returned an error.
				// Nothing returns after this branch, so the spinner rotation and the success check
				// still run in that same frame.
				waitTimer += Time.deltaTime;
				if( waitTimer >= waitTime )
				{
					// A success code here means the full wait elapsed, so it reports a timeout;
					// any other code means Submit rejected the data.
					userFeedbackLabel.text = ripeError == DalviRelWrapper.RIPEErrType.RIPE_ERR_SUCCESS ? sNetworkTimeOutErrorMessage : sNetworkDataErrorMessage;
					networkEntryState = NETWORK_ENTRY_STATE.DATA_MODIFY;
					AllowDataModify( true );
					waitMarqueeAndCheckMark.SetActive( false );
					waitMarqueeAndCheckMark.transform.localEulerAngles = Vector3.zero;
				}

				// Minus 360 degrees per second: at 60 frames per second, a deltaTime of about
				// 0.0167 gives about minus 6 degrees per frame.
				float zRotate = -360;
				zRotate *= Time.deltaTime;
				waitMarqueeAndCheckMark.transform.Rotate( Vector3.forward, zRotate );

                Debug.Log("checking ripe error in UI " + ripeError);
				// In debug mode without a device, the attempt also succeeds once the service is no
				// longer discovering.
				if( ripeError == DalviRelWrapper.RIPEErrType.RIPE_ERR_SUCCESS || ( skipForDebugSake && ! ConnectionScreens.instance.checkDiscoveringState() ) )
				{
					// The placeholder label is filled before screen five is activated; resetting
					// to DATA_MODIFY leaves this screen idle and editable if it is shown again.
					ConnectionScreens.instance.networkNamePlaceholder.text = networkName.value;
					ConnectionScreens.instance.SetScreen_05();
					networkEntryState = NETWORK_ENTRY_STATE.DATA_MODIFY;
					waitMarqueeAndCheckMark.SetActive( false );
					waitMarqueeAndCheckMark.transform.localEulerAngles = Vector3.zero;
					ResetScreen();
					AllowDataModify( true );
				}
				break;

			case NETWORK_ENTRY_STATE.DATA_MODIFY:
				break;
		}

	}

	public void AttemptNetworkSubmit()
	{
		ResetScreen();
		if( AllFieldsValid() )
		{
			AllowDataModify( false );
			networkEntryState = NETWORK_ENTRY_STATE.ATTEMPT_CONNECTION;
			userFeedbackLabel.text = sAttemptingNetworkConnectionMessage;
			waitMarqueeAndCheckMark.SetActive( true );
			
			waitTimer = 0;
			retryTimer = retryTime;
			connectGateOpen = true;
		}
	}

	/// <summary>
	/// A password is required only when the security type is not None. For secured networks both
	/// checks run so both backgrounds can turn red, but the label keeps the last error: with an
	/// empty password and an empty name it shows the name error.
	/// </summary>
	bool AllFieldsValid()
	{
		bool nameValid = true;
		
		if( networkSecurityTypes.value != sNone )
		{
			bool passwordValid = true;
			if( password.value == sBlank )
			{
				userFeedbackLabel.text = sPasswordEmptyError;
				passwordBG.color = Color.red;
				passwordValid = false;
			}

			if( networkName.value == sTapMessage ||
			    networkName.value == sBlank )
			{
				userFeedbackLabel.text = sNetworkNameEmptyError;
				networkNameBG.color = Color.red;
				nameValid = false;
			}

			return nameValid && passwordValid;
		}

		if( networkName.value == sTapMessage ||
		    networkName.value == sBlank )
		{
			userFeedbackLabel.text = sNetworkNameEmptyError;
			networkNameBG.color = Color.red;
			nameValid = false;
		}
		return nameValid;
	}

	void AllowDataModify( bool allow )
	{
		networkName.enabled = allow;
		networkSecurityTypes.enabled = allow;
		password.enabled = allow;
		submitButton.isEnabled = allow;
	}

	/// <summary>
	/// With None the submit button is shown and the password hidden; for any other type the
	/// password field replaces the button, and submitting it calls AttemptNetworkSubmit through
	/// PasswordValueSubmit.
	/// </summary>
	void SecurityValueChange()
	{
		if( networkSecurityTypes.value == sNone )
		{
			submitButton.gameObject.SetActive( true );
			password.gameObject.SetActive( false );
		}
		else
		{
			submitButton.gameObject.SetActive( false );
			password.gameObject.SetActive( true );
		}
	}

	void PasswordValueSubmit()
	{
		AttemptNetworkSubmit();
	}

	public void SkipForDebug()
	{
		AttemptNetworkSubmit();
		skipForDebugSake = true;
	}

	void OnEnable()
	{
		SecurityValueChange();
	}
}
