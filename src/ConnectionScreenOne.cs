/*
 * Runs the first connection screen. Each frame it sweeps the arrow sprite's fill back and forth,
 * and about once a second it asks ConnectionScreens whether a device is connected, moving to
 * screen two when it is. A debug button skips straight to screen two and is shown only in
 * debug-without-device mode.
 */
using UnityEngine;
using Security;

public class ConnectionScreenOne : MonoBehaviour {
    public UISprite arrowIndicator;
    private float timeSinceCheck = 0;

    public UIButton debugSkipButton;
    public UIWidget ConnectionScreenMsg;
    public UIWidget RegistrationScreenMsg;

    void Start()
    {
        debugSkipButton.gameObject.SetActive(ConnectionScreens.instance.isDebugWithoutDevice);

        arrowIndicator.invert = false;
        arrowIndicator.fillAmount = 1;
    }

    void Update() {
        timeSinceCheck += Time.deltaTime;

        // Fill grows at one unit per second until it reaches 1, then the direction flips and it
        // shrinks to 0, so each sweep takes about one second.
        if (arrowIndicator.invert == false) {
            if (arrowIndicator.fillAmount >= 1) {
                arrowIndicator.invert = !arrowIndicator.invert;
            }

            arrowIndicator.fillAmount += 1 * Time.deltaTime;
        }
        else {
            if (arrowIndicator.fillAmount <= 0) {
                arrowIndicator.invert = !arrowIndicator.invert;
            }

            arrowIndicator.fillAmount -= 1 * Time.deltaTime;
        }

        // The timer resets whether or not the device is connected.
        if (timeSinceCheck > 1.0f) {
            if (ConnectionScreens.instance.IsConnected())
            {
                ConnectionScreens.instance.SetScreen_02();
            }

            timeSinceCheck = 0.0f;
        }
    }

    public void AttemptDebugConnectSkip() {
        ConnectionScreens.instance.SetScreen_02();
    }

    /// <summary>
    /// Exactly one of the two messages is shown: the registration text when the screen is reached
    /// from registration, otherwise the connection text.
    /// </summary>
    public void SetConnectMessageFromRegistration(bool fromRegistration)
    {
        RegistrationScreenMsg.gameObject.SetActive(fromRegistration);
        ConnectionScreenMsg.gameObject.SetActive(!fromRegistration);
    }
}
