/*
 * Shows a connection indicator with one tint while the licence is being checked and another once
 * connected, and hides it in any other state. Once connected, it sends the logged-in player's
 * handedness once per connection.
 */
using UnityEngine;

using Security;

public class ConnectionButtonToggle : MonoBehaviour
{
    public GameObject connectedState;

    bool _isHandSet = false;

    // Update is called once per frame
    void Update()
    {
        if (ConnectedStatus.Instance.currentState == ConnectedStatus.BOX_CONNECTION_STATE.LICENSE_CHECKING)
        {
            if (!connectedState.activeInHierarchy) connectedState.SetActive(true);
            connectedState.GetComponent<UISprite>().color = new Color(186 / 255.0f, 177 / 255.0f, 3 / 255.0f);
        }
        else if (ConnectedStatus.Instance.currentState == ConnectedStatus.BOX_CONNECTION_STATE.CONNECTED)
        {
            SetCorrectHand();

            if (!connectedState.activeInHierarchy) connectedState.SetActive(true);
            connectedState.GetComponent<UISprite>().color = new Color(139 / 255.0f, 197 / 255.0f, 0 / 255.0f);
        }
        else
        {
            // Clearing the flag on disconnect lets handedness be sent again on the next
            // connection.
            _isHandSet = false;
            if (connectedState.activeInHierarchy) connectedState.SetActive(false);
        }
    }

	void SetCorrectHand()
	{
		if (!ApplicationDataManager.instance.isUserLoggedIn) return;
		// The flag is set before sending, so later frames skip it; with no logged-in user, nothing
		// is sent and a later frame tries again.
		if ( _isHandSet ) return;
		_isHandSet = true;
	
		SecurityWrapperService.Instance.SetHandedness(ApplicationDataManager.instance.GetPlayerHandednessIsLefty());
	}
}
