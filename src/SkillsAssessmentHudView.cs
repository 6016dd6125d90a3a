/*
 * Shows and hides the skills assessment HUD in a short and a full layout and exposes the labels
 * that the controller writes. The controller is injected through Setup, and the setup button calls
 * back into it to reopen the settings screen.
 */
using UnityEngine;

public class SkillsAssessmentHudView : MonoBehaviour
{
    public GameObject PGHud;
    public GameObject SAHud;

    public GameObject ShortVersionGameObject;
    public GameObject FullVersionGameObject;

    public UILabel TargetNumberLabel;
    public UILabel TargetDistanceLabel;
    public UILabel AccuracyLabel;
    public UILabel AccuracyUnitsLabel;
    public UILabel HitsLabel;
    public UILabel MissessLabel;

    private SkillsAssessmentController _controller;

    public void Setup(SkillsAssessmentController controller)
    {
        _controller = controller;
    }

    private void Awake()
    {
        // The HUD starts hidden until the controller shows it.
        Hide();
    }

    public void Hide()
    {
        ChangeAvailability(false, false, false);
    }

    public void ShowLite()
    {
        // Swaps the HUD shown alongside this one to the skills assessment one.
        PGHud.SetActive(false);
        SAHud.SetActive(true);

        ChangeAvailability(true, true, false);
    }

    public void ShowExtended()
    {
        ChangeAvailability(true, false, true);
    }

    private void ChangeAvailability(bool showPanel, bool showShort, bool showFull)
    {
        // Sets the panel itself and both layout objects to the requested states.
        gameObject.SetActive(showPanel);
        ShortVersionGameObject.SetActive(showShort);
        FullVersionGameObject.SetActive(showFull);
    }

    public void SetupClicked()
    {
        _controller.ShowSettingsClicked();
    }
}
