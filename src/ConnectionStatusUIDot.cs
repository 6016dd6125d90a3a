/*
 * Shows the box connection state as a dot, a spinner and a label. Update compares the shared
 * ConnectedStatus state with the last one drawn and calls DoStateMachine on a change, which moves
 * this object sideways and switches which sprites are shown. The spinner turns while a waiting
 * state is active, and a three-second timer hides the label and connected dot once the connection
 * has held that long.
 */
using UnityEngine;

public class ConnectionStatusUIDot : MonoBehaviour
{
    public GameObject connectedDot;
    public GameObject notConnectedDot;
    public GameObject spinSprite;
    public UILabel connectionLabel;

    string connectedLabel = "CONNECTED";
    /// <summary>
    /// The bracketed hex prefix is an NGUI colour tag, so this text shows red.
    /// </summary>
    string disConnectedLabel = "[ff0000]NOT CONNECTED";
    string searchingLabel = "LOOKING FOR CONNECTION...";
    string checkingLicenseLabel = "CHECKING LICENSE FILES...";

    /// <summary>
    /// Local x positions per state; only x is changed, y and z are kept from the current transform.
    /// </summary>
    float xConnectedPos = 95;
    float xDisconnectedPos = 75;
    float xSearchingPos = 28;
    float xLicenseCheckPos = 28;

    /// <summary>
    /// The state last drawn; Update redraws only when the shared state differs from it.
    /// </summary>
    private ConnectedStatus.BOX_CONNECTION_STATE oldState;

    private bool spinning;

    private Transform _cachedTransform;

    private CKitchenTimer connectDisappearTimer;

    // Use this for initialization
    void Start()
    {
        _cachedTransform = transform;

        spinning = false;
        spinSprite.SetActive(false);

        connectedDot.SetActive(false);
        notConnectedDot.SetActive(true);

        // Starts in the disconnected look until DoStateMachine, called next, draws the real state.
        connectionLabel.text = disConnectedLabel;

        // Three seconds of CONNECTED before the label and dot are hidden.
        connectDisappearTimer = new CKitchenTimer(3.0f);

        DoStateMachine();
    }

    // Update is called once per frame
    void Update()
    {
        if (oldState != ConnectedStatus.Instance.currentState)
        {
            if (ConnectedStatus.Instance.currentState == ConnectedStatus.BOX_CONNECTION_STATE.CONNECTED)
            {
                // Reset happens only on a change into CONNECTED; if the state is already CONNECTED
                // at Start, no reset occurs and the countdown runs from timer creation.
                connectDisappearTimer.Reset();
            }
            DoStateMachine();
        }
        if (spinning)
        {
            // Scaled by frame time this is -360 degrees per second, one full turn each second
            // about the z axis.
            float rot = -360.0f;
            rot *= Time.deltaTime;

            spinSprite.transform.Rotate(Vector3.forward, rot);
        }

        //if connected for longer than this time, then the label will disappear.
        connectDisappearTimer.UpdateDeltaTime();
        // The timer advances every frame, but its end is acted on only while CONNECTED; the label
        // and dot stay hidden until a new state is drawn.
        if(ConnectedStatus.Instance.currentState == ConnectedStatus.BOX_CONNECTION_STATE.CONNECTED)
        {
            if (connectDisappearTimer.isDone)
            {
                connectionLabel.text = string.Empty;
                connectedDot.SetActive(false);
            }
        }
    }

    void DoStateMachine()
    {
        // Recorded first so the next Update sees no change until the shared state moves again.
        oldState = ConnectedStatus.Instance.currentState;
        switch (ConnectedStatus.Instance.currentState)
        {
            case ConnectedStatus.BOX_CONNECTION_STATE.CONNECTED:
                _cachedTransform.localPosition = new Vector3(xConnectedPos, _cachedTransform.localPosition.y, _cachedTransform.localPosition.z);

                
                spinning = false;
                notConnectedDot.SetActive(false);
                spinSprite.SetActive(false);
                connectedDot.SetActive(true);
                connectionLabel.text = connectedLabel;
                break;

            case ConnectedStatus.BOX_CONNECTION_STATE.DISCONNECTED:
                _cachedTransform.localPosition = new Vector3(xDisconnectedPos, _cachedTransform.localPosition.y, _cachedTransform.localPosition.z);

                spinning = false;
                spinSprite.SetActive(false);
                connectedDot.SetActive(false);
                notConnectedDot.SetActive(true);
                connectionLabel.text = disConnectedLabel;
                break;

            // UPDATING shares the searching text and position but does not set the spinner colour,
            // so it keeps the colour last given by SEARCHING or LICENSE_CHECKING.
            case ConnectedStatus.BOX_CONNECTION_STATE.UPDATING:
                _cachedTransform.localPosition = new Vector3(xSearchingPos, _cachedTransform.localPosition.y, _cachedTransform.localPosition.z);

                spinning = true;
                notConnectedDot.SetActive(false);

                connectedDot.SetActive(false);

                // Zeroing the rotation makes each waiting state start its turn from the same
                // angle.
                spinSprite.transform.localEulerAngles = Vector3.zero;
                spinSprite.SetActive(true);
                connectionLabel.text = searchingLabel;
                break;

            case ConnectedStatus.BOX_CONNECTION_STATE.SEARCHING:
                _cachedTransform.localPosition = new Vector3(xSearchingPos, _cachedTransform.localPosition.y, _cachedTransform.localPosition.z);

                spinning = true;
                notConnectedDot.SetActive(false);

                connectedDot.SetActive(false);

                spinSprite.transform.localEulerAngles = Vector3.zero;
                spinSprite.SetActive(true);
                spinSprite.GetComponent<UISprite>().color = new Color(168/255f, 1, 30/255f);
                connectionLabel.text = searchingLabel;
                break;

            case ConnectedStatus.BOX_CONNECTION_STATE.LICENSE_CHECKING:
                _cachedTransform.localPosition = new Vector3(xLicenseCheckPos, _cachedTransform.localPosition.y, _cachedTransform.localPosition.z);

                spinning = true;
                notConnectedDot.SetActive(false);

                connectedDot.SetActive(false);

                spinSprite.transform.localEulerAngles = Vector3.zero;
                spinSprite.SetActive(true);
                spinSprite.GetComponent<UISprite>().color = Color.yellow;
                connectionLabel.text = checkingLicenseLabel;
                break;
        }
    }
}
