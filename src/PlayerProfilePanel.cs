/*
 * Fills the player profile panel when it is enabled: the login button label, the name label, and
 * the hand, distance and speed toggles, read from ApplicationDataManager and YardsConverter. The
 * toggle handlers write the chosen values back to those sources. The panel also shows one of four
 * sync-status indicators. Start shows the current SynchronizationManager state at once; after
 * that, Update applies a new state only once it has held for six seconds of unscaled time.
 */
using Data;
using UnityEngine;

public class PlayerProfilePanel : MonoBehaviour
{
	public UILabel logOutButtonLabel;
	public UILabel userNameLabel;
	public Toggle HandToggle;
	public Toggle MetersYardsToggle;
	public Toggle KPH_MPH_Toggle;
	public GameObject SyncInProgress;
	public GameObject SyncNotDone;
	public GameObject SyncError;
	public GameObject SyncDone;
	private static string sLogOut = "LOG OUT";
	private static string sLogIn = "LOG IN";

	private static string sDefaultName = "UNREGISTERED\nUSER";
	private static string sDefaultLocation = "LOCATION";

	/// <summary>
	/// Number of seconds a new sync state must stay unchanged before the indicators switch to it.
	/// </summary>
	private const float StateChangeDelay = 6f;
	/// <summary>
	/// Unscaled time at which _lastState last changed; it is reset on every change.
	/// </summary>
	private float _syncStateChangeTime;
	private SynchronizationState _lastState;
	/// <summary>
	/// Cleared on each state change and set once that state has been shown, so each state is
	/// applied only once after the delay.
	/// </summary>
	private bool _syncStateUpdated;
	
	
	private void Awake ()
	{
		// OnEnable and HandToggleChanged both use HandToggle without a null check.
		if (HandToggle == null)
		{
			throw new System.Exception ("Hand Toggle not set in Player Profile Panel");
		}	
	}
	
	private void Start ()
	{
		// Shows the starting state with no delay and records it, so Update reacts only to later
		// changes.
		ChangeSyncValue(_lastState = SynchronizationManager.State);
	}
	
	private void Update ()
	{
		UpdateSyncValue();
	}

	void OnEnable()
	{
		// Logged-out users get the LOG IN label and the placeholder name; the toggles keep their
		// current states, as they also do when the profile is null.
		if (!ApplicationDataManager.instance.isUserLoggedIn)
		{
			logOutButtonLabel.text = sLogIn;	
			
			userNameLabel.text = sDefaultName;
		}
		else
		{
			logOutButtonLabel.text = sLogOut;
			
			if (ApplicationDataManager.instance.currentPlayerProfile != null)
			{
				string fName = ApplicationDataManager.instance.currentPlayerProfile.firstName;
				string lName = ApplicationDataManager.instance.currentPlayerProfile.lastName;
				// The name falls back from first name to selviZoUserName and then to an error
				// text; null or whitespace-only counts as blank.
				if (fName == null || fName.Trim () == string.Empty)
				{
					fName = ApplicationDataManager.instance.currentPlayerProfile.selviZoUserName;
					
					if (fName == null || fName.Trim () == string.Empty)
					{
						Debug.Log ("User name returned blank.");
						fName = "Error getting name from DB.";
					}
				}
			

                // The space separator is always added, so first name "jo" with a null last name
                // gives "JO " with a trailing space.
                userNameLabel.text = fName.ToUpper() + " " + (string.IsNullOrEmpty(lName) ? string.Empty : lName.ToUpper());
				
				string location = ApplicationDataManager.instance.WeatherLocationText.Trim ();
				
				if (location == string.Empty)
				{
					location = sDefaultLocation;
				}
			
				bool isLefty = ApplicationDataManager.instance.GetPlayerHandednessIsLefty();
				if(isLefty) {
					// For each toggle, LEFT means left-handed, metric or KPH; the change handlers
					// below read the states back with the same mapping.
					HandToggle.SetState(Toggle.STATE.LEFT);
				} else {
					HandToggle.SetState(Toggle.STATE.RIGHT);
				}

			    if (YardsConverter.Instance.IsMetricsEnabled)
			        MetersYardsToggle.SetState(Toggle.STATE.LEFT);
			    else
			        MetersYardsToggle.SetState(Toggle.STATE.RIGHT);

                if (YardsConverter.Instance.IsKPHEnabled)
                    KPH_MPH_Toggle.SetState(Toggle.STATE.LEFT);
                else
                    KPH_MPH_Toggle.SetState(Toggle.STATE.RIGHT);
			}
		}
	}

	public void HandToggleChanged()
	{
		// Any state other than LEFT or RIGHT leaves handedness unchanged.
		if (HandToggle.ToggleState == Toggle.STATE.LEFT)
		{
			UpdateHand (true);
		}

		else if (HandToggle.ToggleState == Toggle.STATE.RIGHT)
		{
			UpdateHand (false);
		}
	}

	public void YardsMetersToggleChanged()
	{
	    // LEFT selects meters; any other state selects yards.
	    YardsConverter.Instance.IsMetricsEnabled = MetersYardsToggle.ToggleState == Toggle.STATE.LEFT;
	}

    public void MphKphToggleChanged()
    {
        YardsConverter.Instance.IsKPHEnabled = KPH_MPH_Toggle.ToggleState == Toggle.STATE.LEFT;
    }

	/// <summary>
	/// Stores handedness in ApplicationDataManager when an instance exists, and always forwards it
	/// to SecurityWrapperService, whether or not that instance exists.
	/// </summary>
	private void UpdateHand(bool isLeftHanded)
	{
		if (ApplicationDataManager.instance != null)
		{
			ApplicationDataManager.instance.SetPlayerHandednessIsLefty (isLeftHanded, true);
		}

		Security.SecurityWrapperService.Instance.SetHandedness(isLeftHanded);
	}
	
	public void OpenUrlClicked()
	{
		Application.OpenURL ("http://club.example/");
	}

    private void UpdateSyncValue()
	{
		// Any change restarts the delay, so a state must stay the same for StateChangeDelay
		// seconds before it is shown. For example, a change at t=10 that holds is shown on the
		// first frame after t=16.
		if (_lastState != SynchronizationManager.State)
		{
			_lastState = SynchronizationManager.State;
			// Unscaled time keeps the delay running even when Time.timeScale is zero.
			_syncStateChangeTime = Time.unscaledTime;
			_syncStateUpdated = false;
		}
		
		if (!_syncStateUpdated && (Time.unscaledTime - _syncStateChangeTime) > StateChangeDelay)
		{
			ChangeSyncValue(SynchronizationManager.State);
			_syncStateUpdated = true;
		}
	}

	private void ChangeSyncValue (SynchronizationState syncState)
	{
		// All indicators are hidden first, so exactly one is visible for the listed states; any
		// other value leaves them all hidden.
		SyncInProgress.gameObject.SetActive(false);
		SyncNotDone.gameObject.SetActive(false);
		SyncDone.gameObject.SetActive(false);
		SyncError.gameObject.SetActive(false);
		switch(syncState)
		{
			// Waiting is shown with the same indicator as Done.
			case SynchronizationState.Waiting:
			case SynchronizationState.Done:
				SyncDone.gameObject.SetActive(true);
				break;
			case SynchronizationState.Pushing:
			case SynchronizationState.InProgress:
			case SynchronizationState.Pulling:
				SyncInProgress.gameObject.SetActive(true);
				break;
			case SynchronizationState.NotPossible:
				SyncNotDone.gameObject.SetActive(true);
				break;
			case SynchronizationState.Error:
				SyncError.gameObject.SetActive(true);
				break;
		}
	}
}
