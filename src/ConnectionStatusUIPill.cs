/*
 * Each frame sets a connection pill from the shared ConnectedStatus state: license checking shows
 * a yellow "PLEASE WAIT" pill, any other non-connected state a white "NOT CONNECTED" one, and
 * CONNECTED turns on the connected pill.
 */
using UnityEngine;

public class ConnectionStatusUIPill : MonoBehaviour
{
    public GameObject connectedPill;
    public UILabel connectionLabel;

    string offlineLabel = "NOT CONNECTED";
    string licenseCheckLabel = "PLEASE WAIT";
    string onlineLabel = "CONNECTED";

    string directLabel = "DIRECT MODE";
    string bridgeLabel = "NETWORK MODE";

    private ConnectedStatus.BOX_CONNECTION_STATE currentState;

    private bool bridgeMode;
    private bool oldBridgeMode;

    private UISprite disconnectedPill;

    // Use this for initialization
    void Start()
    {
        // The disconnected pill is this object's own sprite, so the script must sit on a UISprite.
        disconnectedPill = GetComponent<UISprite>();

    }

    // Update is called once per frame
    void Update()
    {
        if (ConnectedStatus.Instance.currentState == ConnectedStatus.BOX_CONNECTION_STATE.LICENSE_CHECKING)
        {
            connectedPill.SetActive(false);
            connectionLabel.text = licenseCheckLabel;
            disconnectedPill.color = Color.yellow;
            currentState = ConnectedStatus.Instance.currentState;

        }
        else if(ConnectedStatus.Instance.currentState != ConnectedStatus.BOX_CONNECTION_STATE.CONNECTED)
        {
            connectedPill.SetActive(false);
            connectionLabel.text = offlineLabel;
            disconnectedPill.color = Color.white;
            currentState = ConnectedStatus.Instance.currentState;
        }
        else
        {
            // The disconnected pill's colour is left as last set, yellow or white, while
            // connected.
            currentState = ConnectedStatus.Instance.currentState;

            connectedPill.SetActive(true);

            connectionLabel.text = onlineLabel;
        }
    }


}
