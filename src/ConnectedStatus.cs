/*
 * Polls the security wrapper service about once a second and turns its discovery and license flags
 * into a connection state that other code reads through the static Instance. Awake registers the
 * instance, Update accumulates frame time, and UpdateState does the mapping.
 */
using UnityEngine;

public class ConnectedStatus : MonoBehaviour {
    private const float timerMax = 1f;
    public enum BOX_CONNECTION_STATE {
        CONNECTED, 
        DISCONNECTED, 
        SEARCHING, 
        UPDATING,
        LICENSE_CHECKING,		// now performing license authentication
        LICENSE_CHECK_FAILED	// license auth fail
    }

    private BOX_CONNECTION_STATE state = BOX_CONNECTION_STATE.DISCONNECTED;
    private BOX_CONNECTION_STATE oldState = BOX_CONNECTION_STATE.DISCONNECTED; 
    /// <summary>
    /// Starting at timerMax makes the first Update poll at once instead of after one second.
    /// </summary>
    private float timer = timerMax;

    private static ConnectedStatus instance = null;
    public static ConnectedStatus Instance {
        get { return instance; }
    }

    public BOX_CONNECTION_STATE currentState {  
        get { return state; } 
    }

    void Awake() {
        // Only the first ConnectedStatus to wake becomes Instance; later ones still update but are
        // not reachable through it.
        if (instance == null) {
            instance = this;
        }
    }

    void Start () {
		
	}
	
	void Update () {

        timer += Time.deltaTime;
        if (timer >= timerMax) {
            UpdateState();
            // The timer is reset to zero, so any time past one second is dropped.
            timer = 0.0f;
        }
    }

    private void OnMmsDataStartCheck()
    {
    }

    public void UpdateState() {
        // Flags are checked in priority order, so discovery outranks a passed license and a passed
        // license outranks an ongoing check; UpdateState never sets UPDATING or
        // LICENSE_CHECK_FAILED.
        if ( Security.SecurityWrapperService.Instance.IsDiscovering ) {
            state = BOX_CONNECTION_STATE.SEARCHING; 
        }
        else if (Security.SecurityWrapperService.Instance.IsLicenseChecked) {
            state = BOX_CONNECTION_STATE.CONNECTED;
        }
        else if ( Security.SecurityWrapperService.Instance.IsLicenseChecking ) {
            state = BOX_CONNECTION_STATE.LICENSE_CHECKING;
        }
        else {
            state = BOX_CONNECTION_STATE.DISCONNECTED;
        }
    }

    public bool IsInApMode()
    {
        return false;
    }

    private void forceReverification()
    {
    }

}
