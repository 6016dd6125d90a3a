/*
 * Drives the target-practice HUD panel. It switches between a short and a full layout, shows
 * accuracy, hit, miss, field and distance labels, and colours the settings button by state. Button
 * clicks go back to the controller given in Setup, gated by membership access and login.
 */
using System;
using UnityEngine;

public class TargetPracticeHudView : MonoBehaviour {

    public GameObject ShortVersionGameObject;
    public GameObject FullVersionGameObject;

    public UILabel AccuracyLabel;
    public UILabel HitsLabel;
    public UILabel MissesLabel;
    public UILabel FieldNameLabel;
    public UILabel DistanceLabel;

    public UISprite SettingsButton;

    public ButtonSwitchColor SettingsButtonSwitchColor;

    private TargetPracticeController _targetPracticeController;

    /// <summary>
    /// Hidden until the controller calls ShowLite or ShowExtended.
    /// </summary>
    private void Awake()
    {
        Hide();
    }

    public void Setup(TargetPracticeController targetPracticeController)
    {
        _targetPracticeController = targetPracticeController;
        // Greys the settings button when the membership lacks challenge-module access.
        SettingsButtonSwitchColor.SetIsGrayedOut(!MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Module_Challenges));
    }

    public void ShowLite()
    {
        ChangeButtonColorToInActive();
        ChangeAvailability(showPanel: true, showShort: true, showFull: false);
    }

    /// <summary>
    /// Resets the counters to "-" until the first statistics update arrives.
    /// </summary>
    public void ShowExtended()
    {
        ChangeButtonColorToActive();
        ChangeAvailability(showPanel: true, showShort: false, showFull: true);
        AccuracyLabel.text = "-";
        HitsLabel.text = "-";
        MissesLabel.text = "-";
    }

    /// <summary>
    /// Deactivates the whole panel; the child states only matter once it is shown again.
    /// </summary>
    public void Hide()
    {
        ChangeAvailability(showPanel: false, showShort: true);
    }

    private void ChangeAvailability(bool showPanel, bool showShort = false, bool showFull = false)
    {
        gameObject.SetActive(showPanel);
        ShortVersionGameObject.SetActive(showShort);
        FullVersionGameObject.SetActive(showFull);
    }

    public void CloseButtonClicked()
    {
        _targetPracticeController.TurnOffTargetPractice();
    }

    /// <summary>
    /// Without challenge access, the upgrade window opens with no title or text. With access but no
    /// login, it shows a login warning instead of opening settings.
    /// </summary>
    public void OpenSettings()
    {
        if (MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Module_Challenges))
        {
            if (!ApplicationDataManager.instance.isUserLoggedIn)
            {
                MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Show(SettingsButtonSwitchColor.gameObject, "WARNING", "You must log in to use Practice Greens", 3);
            }
            else
            {
                _targetPracticeController.OpenSettings();
            }
        }
        else
        {
            MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Show(SettingsButtonSwitchColor.gameObject, null, null, 3);
        }
    }

    public void UpdateStatistics(TargetGreenPerformanceData targetGreenPerfomanceData)
    {
        // Accuracy is a fraction shown as a rounded percentage, so 0.75 shows "75".
        AccuracyLabel.text = String.Format("{0}", Mathf.RoundToInt(targetGreenPerfomanceData.Accuracy * 100));
        HitsLabel.text = String.Format("{0}", targetGreenPerfomanceData.Hits);
        MissesLabel.text = String.Format("{0}", targetGreenPerfomanceData.Misses);
    }

    public void UpdateTargetStatistics(string fieldName, float fieldDistance)
    {
        FieldNameLabel.text = String.Format("{0}", fieldName);
        // Rounds the distance and appends the units text, so 149.6 shows "150 " plus units.
        DistanceLabel.text = String.Format("{0} ", Mathf.RoundToInt(fieldDistance)) + YardsConverter.Instance.GetUnits("YDS");
    }

    /// <summary>
    /// Green marks a running target session; the inactive colour is plain white.
    /// </summary>
    public void ChangeButtonColorToActive()
    {
        SettingsButton.color = new Color32(140, 198, 2, 255);
    }
    private void ChangeButtonColorToInActive()
    {
        SettingsButton.color = new Color32(255, 255, 255, 255);
    }
}
