/*
 * Shows an information window with a header, text and an optional action button. Hide, also
 * reached through onClick, deactivates the window and resets its origin position to zero.
 */
using UnityEngine;

[System.Serializable]
public class MainInformationWindowData {
    public bool UseThisWindow;
    public MainInformationWindowUI Ui;
    private bool _isDeviceConnected, _reconnecting, _isHidden = true;

    public void Update() {
    }

    public void Show(string header, string text, string buttonText = null) {
        _isHidden = false;
        Ui.Root.SetActive(true);
        Ui.Header.text = header;
        Ui.Text.text = text;

        // A null or empty buttonText hides the action button, so the window then has no button.
        if (string.IsNullOrEmpty(buttonText)) {
            NGUITools.SetActive(Ui.ActionButton.gameObject, false);
        } else {
            NGUITools.SetActive(Ui.ActionButton.gameObject, true);
            Ui.ButtonText.text = buttonText;
        }
    }

    public void Hide() {
        Debug.Log("Hide MainInformationWindow");
        _isHidden = true;
        Ui.gameObject.SetActive(false);
        Ui.Origin.position = Vector3.zero;
    }

    public void onClick(GameObject go) {
        Hide();
    }
}
