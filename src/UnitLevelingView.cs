/*
 * Shows the device level button on a CONNECTED state and hides it on DISCONNECTED, and while its
 * view is open rewrites the roll and tilt labels every frame from SecurityWrapperService.
 */
using Security;
using UnityEngine;

public class UnitLevelingView : MonoBehaviour
{
    public const string DegreeSymbol = "°";
    public GameObject DeviceLevelButton;
    public GameObject View;
    public UILabel RollLabel;
    public UILabel TiltLabel;

    private bool _isActive;

    public static UnitLevelingView InstanceView { get; private set; }

    private void Awake()
    {
        // Each Awake overwrites InstanceView, so the last component to wake is the one exposed.
        InstanceView = this;
        DeviceLevelButton.SetActive(false);
    }

    private void Update()
    {
        // Any connection state other than these two leaves the button as it was.
        if (!DeviceLevelButton.activeSelf && ConnectedStatus.Instance.currentState == ConnectedStatus.BOX_CONNECTION_STATE.CONNECTED)
        {
            DeviceLevelButton.SetActive(true);
        }

        if (DeviceLevelButton.activeSelf && ConnectedStatus.Instance.currentState == ConnectedStatus.BOX_CONNECTION_STATE.DISCONNECTED)
        {
            DeviceLevelButton.SetActive(false);
        }

        if (_isActive)
        {
            // The :0 format rounds to whole degrees; for example, a roll of 2.6 shows as "3 °".
            RollLabel.text = $"{SecurityWrapperService.Instance.BoxRoll:0} {DegreeSymbol}";
            TiltLabel.text = $"{SecurityWrapperService.Instance.BoxTilt:0} {DegreeSymbol}";
        }
    }

    public void LevelButtonClicked()
    {
        Show();
    }

    public void Show()
    {
        _isActive = true;
        View.SetActive(true);
    }

    public void Hide()
    {
        _isActive = false;
        View.SetActive(false);
    }
}
