/*
 * Runs the target-practice settings panel. When shown, it restores the last chosen green field,
 * its difficulty tab and the shot distance from PlayerPrefs. Toggles and a slider then change
 * these values, and Apply saves them and passes the field and distance to the controller. Setup
 * must run before Show, Apply, CloseClicked or the performance tab, because the controller and the
 * performance view are assigned only there. The distance is held only as the slider's 0..1 value
 * and is mapped to and from the minMaxDistance range.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class TargetPracticeSettingsView : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs keys for the saved choices; when a key is absent, loading falls back to its
    /// default, so renaming a key drops what was saved under it.
    /// </summary>
    private const string DistanceKey = "TargetGreensLastUsedDistanceSettings";
    private const string FieldComplexityKey = "TargetGreensFieldComplexitySettings";
    private const string SelectedFieldKey = "TargetGreensSelectedFieldSettings";

    private TargetPracticeController _targetPracticeController;
    /// <summary>
    /// Field currently selected; written to PlayerPrefs and sent to the controller on Apply.
    /// </summary>
    private TargetGreenField _targetGreenField;
    /// <summary>
    /// Difficulty tab currently shown, set by the tab handlers and saved on Apply.
    /// </summary>
    private FieldComplexity _fieldComplexity;

    private TargetPracticePerformanceView _performanceView;

    #region UI Items

    [SerializeField] private UIToggle _settingsToggle;
    [SerializeField] private UIToggle _performanceToggle;

    [SerializeField] private UIToggle _easyTargetSizeToggle;
    [SerializeField] private UIToggle _mediumTargetSizeToggle;
    [SerializeField] private UIToggle _hardTargetSizeToggle;


    [SerializeField] private UIToggle _easy1Toggle;
    [SerializeField] private UIToggle _easy2Toggle;
    [SerializeField] private UIToggle _easy3Toggle;
    [SerializeField] private UIToggle _med1Toggle;
    [SerializeField] private UIToggle _med2Toggle;
    [SerializeField] private UIToggle _med3Toggle;
    [SerializeField] private UIToggle _hard1Toggle;
    [SerializeField] private UIToggle _hard2Toggle;
    [SerializeField] private UIToggle _hard3Toggle;

    [SerializeField] private GameObject _settingsGameObject;
    [SerializeField] private GameObject _performanceGameObject;

    [SerializeField] private GameObject EasyModeFieldSelector;
    [SerializeField] private GameObject MediumModeFieldSelector;
    [SerializeField] private GameObject HardModeFieldSelector;

    public UISlider distanceSlider;
    public UILabel distanceSliderLabel;
    /// <summary>
    /// x is the distance at slider value 0 and y the distance at 1, so the default range spans 10
    /// to 300.
    /// </summary>
    public Vector2 minMaxDistance = new Vector2(10, 300);

    [SerializeField] private UIGrid _performanceItemsRootGrid;
    [SerializeField] private UIScrollView _performanceScrollView;
    [SerializeField] private UILabel _performancePracticeNameLabel;

    #endregion

    #region Settings

    /// <summary>
    /// Registration here is paired with removal in OnDestroy for the same game object.
    /// </summary>
    private void Awake()
    {
        UIOfflinePanelAutoHide.Instance.AddAutoHideTriggerPanel(gameObject);
    }

    private void OnDestroy()
    {
        UIOfflinePanelAutoHide.Instance.RemoveAutoHideTriggerPanel(gameObject);
    }

    public void Setup(TargetPracticeController targetPracticeController)
    {
        _targetPracticeController = targetPracticeController;
        // The performance view is built from the serialized grid, scroll view and label, so
        // UpdatePerformance depends on Setup having run.
        _performanceView = new TargetPracticePerformanceView(_performanceItemsRootGrid, _performanceScrollView, _performancePracticeNameLabel);
    }

    /// <summary>
    /// The order is: activate, restore the field and tab toggles, force the settings tab, then
    /// place the slider. With the default range, the fallback distance 155 gives slider value
    /// (155-10)/(300-10) = 0.5.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        LoadLastUsedField();
        _settingsToggle.value = true;
        SettingsClicked();

        setSliderPositionToDistance(PlayerPrefs.GetFloat(DistanceKey, 155));
    }

    private void LoadLastUsedField()
    {
        // Default for when parsing fails; a missing key also yields Easy1, because the GetString
        // fallback is its name.
        _targetGreenField = TargetGreenField.Easy1;

        try
        {
            // Enum.Parse throws ArgumentException for text that names no member, while a numeric
            // string parses even when no member has that value, in which case no switch case below
            // matches and every field toggle stays off.
            _targetGreenField = (TargetGreenField)System.Enum.Parse(typeof(TargetGreenField), PlayerPrefs.GetString(SelectedFieldKey, TargetGreenField.Easy1.ToString()));
        }
        catch (System.ArgumentException)
        {
            // This acts only if the easy tab toggle is already on; _targetGreenField keeps Easy1,
            // because the failed parse assigned nothing.
            OnEasyFieldsClicked();
            // The unreadable value is dropped and the first easy field is restored instead.
            Debug.LogError("Target Greens, field loaded incorrectly from PlayerPrefs");
            PlayerPrefs.DeleteKey(SelectedFieldKey);
        }
        // All nine field toggles are cleared first, so only the one chosen below ends up on.
        _easy1Toggle.value = false;
        _easy2Toggle.value = false;
        _easy3Toggle.value = false;
        _med1Toggle.value = false;
        _med2Toggle.value = false;
        _med3Toggle.value = false;
        _hard1Toggle.value = false;
        _hard2Toggle.value = false;
        _hard3Toggle.value = false;

        // Each case turns on its tab toggle before calling the tab handler, because the handler
        // reads that toggle and does nothing while it is off. For Med2: the medium tab toggle goes
        // on, the medium selector shows, _fieldComplexity becomes Medium, then _med2Toggle goes on
        // and Medium5Clicked sets Med2.
        switch (_targetGreenField)
        {
            case TargetGreenField.Easy1:
                ChangeTooglesState(true, false, false);
                OnEasyFieldsClicked();
                _easy1Toggle.value = true;
                Easy1Clicked();
                break;
            case TargetGreenField.Easy2:
                ChangeTooglesState(true, false, false);
                OnEasyFieldsClicked();
                _easy2Toggle.value = true;
                Easy2Clicked();
                break;
            case TargetGreenField.Easy3:
                ChangeTooglesState(true, false, false);
                OnEasyFieldsClicked();
                _easy3Toggle.value = true;
                Easy3Clicked();
                break;
            case TargetGreenField.Med1:
                ChangeTooglesState(false, true, false);
                OnMediumFieldsClicked();
                _med1Toggle.value = true;
                Medium4Clicked();
                break;
            case TargetGreenField.Med2:
                ChangeTooglesState(false, true, false);
                OnMediumFieldsClicked();
                _med2Toggle.value = true;
                Medium5Clicked();
                break;
            case TargetGreenField.Med3:
                ChangeTooglesState(false, true, false);
                OnMediumFieldsClicked();
                _med3Toggle.value = true;
                Medium6Clicked();
                break;
            case TargetGreenField.Hard1:
                ChangeTooglesState(false, false, true);
                OnHardFieldsClicked();
                _hard1Toggle.value = true;
                Hard7Clicked();
                break;
            case TargetGreenField.Hard2:
                ChangeTooglesState(false, false, true);
                OnHardFieldsClicked();
                _hard2Toggle.value = true;
                Hard8Clicked();
                break;
            case TargetGreenField.Hard3:
                ChangeTooglesState(false, false, true);
                OnHardFieldsClicked();
                _hard3Toggle.value = true;
                Hard9Clicked();
                break;
        }
    }

    /// <summary>
    /// Uses the same parse-and-fallback pattern for the difficulty tab alone; it sets the tab
    /// toggles and selector visibility but not the field toggles or _targetGreenField.
    /// </summary>
    private void LoadLastUsedFieldsType()
    {
        FieldComplexity fieldComplexity = FieldComplexity.Easy;
        try
        {
            fieldComplexity = (FieldComplexity)System.Enum.Parse(typeof(FieldComplexity), PlayerPrefs.GetString(FieldComplexityKey, FieldComplexity.Easy.ToString()));
        }
        catch (System.ArgumentException)
        {
            OnEasyFieldsClicked();
            Debug.LogError("Target Greens, complexity loaded incorrectly from PlayerPrefs");
            PlayerPrefs.DeleteKey(FieldComplexityKey);
        }

        switch (fieldComplexity)
        {
            case FieldComplexity.Easy:
                ChangeTooglesState(true, false, false);
                OnEasyFieldsClicked();
                break;
            case FieldComplexity.Medium:
                ChangeTooglesState(false, true, false);
                OnMediumFieldsClicked();
                break;
            case FieldComplexity.Hard:
                ChangeTooglesState(false, false, true);
                OnHardFieldsClicked();
                break;
        }
    }

    /// <summary>
    /// Sets the three tab toggles directly; every caller shown passes exactly one true.
    /// </summary>
    private void ChangeTooglesState(bool easy, bool med, bool hard)
    {
        _easyTargetSizeToggle.value = easy;
        _mediumTargetSizeToggle.value = med;
        _hardTargetSizeToggle.value = hard;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Acts only while the easy tab toggle is on, so a call made while that toggle is off leaves
    /// _fieldComplexity and the selectors unchanged.
    /// </summary>
    public void OnEasyFieldsClicked()
    {
        if (_easyTargetSizeToggle.value)
        {
            _fieldComplexity = FieldComplexity.Easy;
            ChangeFieldSelectorVisibility(true, false, false);
        }
    }

    public void OnMediumFieldsClicked()
    {
        if (_mediumTargetSizeToggle.value)
        {
            _fieldComplexity = FieldComplexity.Medium;
            ChangeFieldSelectorVisibility(false, true, false);
        }
    }

    public void OnHardFieldsClicked()
    {
        if (_hardTargetSizeToggle.value)
        {
            _fieldComplexity = FieldComplexity.Hard;
            ChangeFieldSelectorVisibility(false, false, true);
        }
    }


    /// <summary>
    /// The saved distance is the unrounded float from the slider, while the label shows it rounded;
    /// both enum values are stored by name, which is what the loaders parse back.
    /// </summary>
    public void Apply()
    {
        PlayerPrefs.SetFloat(DistanceKey, distanceFromSliderPosition);
        PlayerPrefs.SetString(FieldComplexityKey, _fieldComplexity.ToString());
        PlayerPrefs.SetString(SelectedFieldKey, _targetGreenField.ToString());
        _targetPracticeController.ApplySettings(_targetGreenField, distanceFromSliderPosition);
    }

    public void CloseClicked()
    {
        _targetPracticeController.HideSettings();
    }

    /// <summary>
    /// Opens the settings panel only when its toggle is on.
    /// </summary>
    public void SettingsClicked()
    {
        if (_settingsToggle.value)
        {
            SetSettingsActive(true);
        }
    }

    /// <summary>
    /// The performance list is loaded and shown only for a logged-in user; otherwise the method
    /// returns without changing which panel is visible.
    /// </summary>
    public void PerformanceClicked()
    {
        if (_performanceToggle.value)
        {
            if (!ApplicationDataManager.instance.isUserLoggedIn)
            {
                return;
            }

            UpdatePerformance();
            SetSettingsActive(false);
        }
    }

    /// <summary>
    /// The settings and performance panels are always set to opposite states.
    /// </summary>
    private void SetSettingsActive(bool status)
    {
        _settingsGameObject.SetActive(status);
        _performanceGameObject.SetActive(!status);
    }

    /// <summary>
    /// Shows the selector of the active difficulty tab and hides the other two.
    /// </summary>
    private void ChangeFieldSelectorVisibility(bool easy, bool medium, bool hard)
    {
        EasyModeFieldSelector.SetActive(easy);
        MediumModeFieldSelector.SetActive(medium);
        HardModeFieldSelector.SetActive(hard);
    }

    /// <summary>
    /// Each of the nine field handlers sets _targetGreenField only while its own toggle is on.
    /// Their numbers run 1 to 9 across tabs, so Medium4Clicked selects Med1 and Hard9Clicked
    /// selects Hard3.
    /// </summary>
    public void Easy1Clicked()
    {
        if (_easy1Toggle.value)
        {
            _targetGreenField = TargetGreenField.Easy1;
        }
    }

    public void Easy2Clicked()
    {
        if (_easy2Toggle.value)
        {
            _targetGreenField = TargetGreenField.Easy2;
        }
    }

    public void Easy3Clicked()
    {
        if (_easy3Toggle.value)
        {
            _targetGreenField = TargetGreenField.Easy3;
        }
    }

    public void Medium4Clicked()
    {
        if (_med1Toggle.value)
        {
            _targetGreenField = TargetGreenField.Med1;
        }
    }

    public void Medium5Clicked()
    {
        if (_med2Toggle.value)
        {
            _targetGreenField = TargetGreenField.Med2;
        }
    }

    public void Medium6Clicked()
    {
        if (_med3Toggle.value)
        {
            _targetGreenField = TargetGreenField.Med3;
        }
    }

    public void Hard7Clicked()
    {
        if (_hard1Toggle.value)
        {
            _targetGreenField = TargetGreenField.Hard1;
        }
    }

    public void Hard8Clicked()
    {
        if (_hard2Toggle.value)
        {
            _targetGreenField = TargetGreenField.Hard2;
        }
    }

    public void Hard9Clicked()
    {
        if (_hard3Toggle.value)
        {
            _targetGreenField = TargetGreenField.Hard3;
        }
    }

    /// <summary>
    /// Shows the distance rounded to a whole number. For slider value 0.25: 290 * 0.25 + 10 = 82.5,
    /// and Mathf.RoundToInt gives 82, since halves round to the even number.
    /// </summary>
    public void UpdateSlider()
    {
        if (distanceSliderLabel != null &&
           distanceSlider != null)
        {
            distanceSliderLabel.text = Mathf.RoundToInt(distanceFromSliderPosition).ToString();
        }
    }

    /// <summary>
    /// Steps through distance rather than slider value, so each press moves one unit whatever the
    /// range; clamping keeps 300 + 1 at 300.
    /// </summary>
    public void IncrementSlider()
    {
        setSliderPositionToDistance(distanceFromSliderPosition + 1);
    }

    public void DecrementSlider()
    {
        setSliderPositionToDistance(distanceFromSliderPosition - 1); ;
    }

    /// <summary>
    /// Linear map from slider value to distance: value 0 gives minMaxDistance.x, value 1 gives
    /// minMaxDistance.y.
    /// </summary>
    private float distanceFromSliderPosition
    {
        get
        {
            return ((minMaxDistance.y - minMaxDistance.x) * distanceSlider.value) + minMaxDistance.x;
        }
    }

    /// <summary>
    /// Clamps the distance into the range, then inverts the linear map. For 82 with the default
    /// range: (82-10)/290 ≈ 0.248.
    /// </summary>
    private void setSliderPositionToDistance(float distance)
    {
        if (distance < minMaxDistance.x)
        {
            distance = minMaxDistance.x;
        }

        if (distance > minMaxDistance.y)
        {
            distance = minMaxDistance.y;
        }

        distanceSlider.value = (distance - minMaxDistance.x) / (minMaxDistance.y - minMaxDistance.x);
    }

    #endregion

    /// <summary>
    /// The heading uses today's weekday name, abbreviated month and two-digit day, formatted with
    /// en-US culture, so it reads in English whatever the device's culture is.
    /// </summary>
    private void UpdatePerformance()
    {
        List<TargetGreenPerformanceData> performance = _targetPracticeController.GetPerfomanceList();
        _performanceView.UpdatePerformance(performance, string.Format("PRACTICE: {0}", System.DateTime.Now.ToString("dddd, MMM dd", CultureInfo.CreateSpecificCulture("en-US"))));
    }
}
