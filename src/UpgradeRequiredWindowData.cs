/*
 * Shows an upgrade notice placed at the caller's position, using the default header and message
 * when none are given. A per-frame countdown in Update hides it once the delay runs out.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class UpgradeRequiredWindowData {
    public UpgradeRequiredWindowUI Ui;
    private float _delayTime;
    private bool _isHidden;

    private const string DefaultMessage = "You must upgrade to the Premium Package in order to access this area of the software.";
    private const string DefaultHeader = "UPGRADE REQUIRED";

    public void Show(GameObject callerObject, string header = null, string message = null, float delay = 3) {
        // A call made while the notice is visible is ignored.
        if(Ui.Root.activeSelf)
            return;
        _isHidden = false;
        if (header != null) {
            Ui.Header.text = header;
        } else {
            Ui.Header.text = DefaultHeader;
        }

        if (message != null) {
            Ui.WarningText.text = message;
        } else {
            Ui.WarningText.text = DefaultMessage;
        }

        Ui.Root.SetActive(true);

        if (callerObject != null) {
            Ui.Origin.position = callerObject.transform.position;
        }

        // When delay is 0 or less, the old countdown is kept. After a Hide it is already negative,
        // so the next Update hides the notice.
        if (delay > 0) {
            _delayTime = delay;
        }
    }

    private IEnumerator HideAfterDelay(float delay) {
        yield return new WaitForSeconds(delay);
        Hide();
    }

    public void Hide() {
        _isHidden = true;
        Ui.Root.SetActive(false);
        Ui.Origin.position = Vector3.zero;
        // A value below zero makes the countdown count as expired. Setting _isHidden keeps Update
        // from calling Hide again every frame.
        _delayTime = -0.1f;
    }

    public void Update() {
        _delayTime -= Time.deltaTime;
        if(_delayTime < 0 && !_isHidden)
            Hide();
    }
}
