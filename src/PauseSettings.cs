/*
 * Drives the in-game settings panel: it binds the popup lists, toggles and text inputs to the
 * camera, tracer, grass, weather, HUD and handedness subsystems, and keeps every choice in one
 * JSON object keyed by the eSettings names. Initialize first strips popup items the membership
 * level cannot use, then loads the JSON from PlayerPrefs or writes defaults into it, then pushes
 * each stored value back into its widget and calls the matching Set method. Each Set method
 * records its value with SaveSetting and, once _initialized is true, writes the whole JSON string
 * to PlayerPrefs under a per-user key. A final pass locks some controls depending on the current
 * game type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using Security;
using DalviRelWrapper;

/// <summary>
/// The first instance to wake becomes the static instance. Most widget and manager fields are
/// assigned in the inspector and are used without null checks, so a missing reference throws at the
/// first call that touches it.
/// </summary>
public class PauseSettings : MonoBehaviour
{
    #region Private and Protected Data   

    // Camera Angles
    private const string CCameraAngle45Degree = "45 DEGREE";
    /// <summary>
    /// These strings are compared with == and Equals against popup item text and are stored as-is
    /// in the settings JSON, so they must match the popup items exactly, including case and
    /// spacing.
    /// </summary>
    private const string CCameraAngleDynamic = "DYNAMIC";
    private const string CCameraAngleFirstPerson = "FIRST PERSON";
    private const string CCameraAngleDownrange = "DOWNRANGE";
    private const string CCameraAngleFollowBall = "FOLLOW BALL";
    
    // Tracers
    private const string CTracerOneTracer = "SINGLE SHOT";
    /// <summary>
    /// SetTracers maps these labels to TracerManager.TRACER_AMOUNT; any other label falls back to
    /// ONE.
    /// </summary>
    private const string CTracerFiveTracers = "5 SHOTS";
    private const string CTracerFiftyTracers = "50 SHOTS";

    // Ground Conditions
    private const string CConditionsNormal = "NORMAL";
    /// <summary>
    /// These are the popup items that membership filtering may remove; the chosen text is passed
    /// straight to GrassManager.ChangeMaterial.
    /// </summary>
    private const string CConditionsSoft = "SOFT";
    private const string CConditionsFirm = "FIRM";

    // Wind
    private const string CWindDefaultValue = "NORTH";

    // Wind Speed
    private const string CWindSpeedDefaultValue = "0";

    // Humidity
    private const string CHumidityDefaultValue = "50%";

    // Altitude
    private const string CAltitudeDefaultValue = "500";

    // Tracers to display
    private TracerManager.TRACER_AMOUNT _tracersToDisplay = TracerManager.TRACER_AMOUNT.ONE;

    // Persistent user profile hand setting
    private bool bProfileLeftHandFlag;

    #endregion

    #region Public Data Members

    public UIButtonDelegate resetButton;
    public CGolfCamera golfCamera;

    public GameObject pin;
    public GameObject centerline;
    public UILabel pinToggleLabel;
    public UIPopupList cameraAngleMenu;
    public UIPopupList tracerMenu;
    public UIPopupList conditionsMenu;
    public UIPopupList windSpeedMenu;
    public UIPopupList windDirectionMenu;
    public UIPopupList humidityMenu;
    public UIInput tempInput;
    public UIInput altitudeInput;

    public SliderToggle centerlineToggle;
    public SliderToggle alignmentOnToggle;
    public SliderToggle rangeMarkersOnToggle;
    public UIToggle RangeMarkersNguiToggle;
    public UIToggle AlignmentNguiToggle;
    public UIToggle CenterLineNguiToggle;
    public UIToggle leftHandToggle;
    public UIToggle rightHandToggle;
    public UIToggle sideSpinToggle;
    public UIToggle axisSpinToggle;
    public UIToggle totalDistanceToggle;
    public UIToggle carryDistanceToggle;
    public UIToggle yardsDistanceUnitsToggle;
    public UIToggle metersDistanceUnitsToggle;

    public UISprite alignmentToggleSlidder;
    public UILabel alignOnLabel;
    public UILabel alignOffLabel;
    public GameObject alignToggleBGOn;
    public GameObject alignToggleBGOff;

    public UISprite pinToggleSlider;
    /// <summary>
    /// Local x positions of the slider sprites: ToggleLeftX marks the on state and ToggleRightX
    /// marks the off state, for both the pin toggle and the alignment toggle.
    /// </summary>
    public float ToggleLeftX;   
    public float ToggleRightX;       
    public UILabel toggleOnLabel;
    public UILabel toggleOffLabel;
    public GameObject pinToggleBackgroundOn;
    public GameObject pinToggleBackgroundOff;

    public CGameManager GameManager;

    public UILabel CameraAngleTitleLabel;
    public UILabel TracersTitleLabel;
    public UILabel HandTitleLabel;
    public UILabel RangeTitleLabel;
    public UILabel CenterLineTitleLabel;
    public UILabel AlignmentTitleLabel;

    // Default values
    private string cameraDefaultValue = CCameraAngleFirstPerson;
    /// <summary>
    /// Start reassigns this to the single-shot label, so a Reset after Start always restores one
    /// tracer.
    /// </summary>
    private string tracersDefaultValue = CTracerOneTracer;
    private string courseDefaultValue = "Normal";
    private string groundConditionsDefaultValue = "FIRM";
    /// <summary>
    /// The default wind direction is stored as given and passed to WeatherManager.SetWindDirection,
    /// so it has to be a value that popup and manager both accept.
    /// </summary>
    private string windDefaultValue = "NONE";
    private string windSpeedDefaultValue = CWindSpeedDefaultValue;
    private string humidityDefaultValue = CHumidityDefaultValue;
    private string altitudeDefaultValue = CAltitudeDefaultValue;

    /// <summary>
    /// Boolean defaults are kept as strings because every setting is stored as a JSON string; the
    /// Try*Setting helpers turn them back into bools with Boolean.TryParse.
    /// </summary>
    private string alignmentDefaultValue = "false";
    private string rangeMarkersDefaultValue = "true";
    private string centerlineDefaultValue = "true";
    /// <summary>
    /// "false" makes the left-hand toggle off and the right-hand toggle on, because
    /// TryChangeToggleSetting gives the left toggle the parsed value and the right toggle its
    /// negation.
    /// </summary>
    private string handToggleDefaultValue = "false";
    private string ballSpinToggleDefaultValue = "true";
    private string distanceToggleDefaultValue = "true";
    /// <summary>
    /// "true" selects the yards toggle and clears the meters toggle; likewise
    /// distanceToggleDefaultValue selects total over carry, and ballSpinToggleDefaultValue selects
    /// side spin over axis spin.
    /// </summary>
    private string distanceUnitsDefaultValue = "true";
    private string temperatureDefaultValue = "70";

    #endregion

    #region Private Functions

    /// <summary>
    /// Looked up lazily from the tracked "HudPanel" object the first time a distance or spin
    /// setting is applied, then reused.
    /// </summary>
    private NumericDisplays mainHUD;
    
    // Last loaded values for hand setting
    private string HandToggleLoadedValue = string.Empty;

    // Last loaded values for spin setting
    private string SpinToggleLoadedValue = string.Empty;

    // Last loaded values for distance units setting
    private string DistanceUnitsLoadedValue = string.Empty;

    // Last loaded values for distance setting
    private string DistanceToggleLoadedValue = string.Empty;

    // Callback Delegates
    private EventDelegate camerasED = new EventDelegate();
    /// <summary>
    /// Each delegate is bound in Start to a method of this class by name and added to one popup's
    /// onChange list.
    /// </summary>
    private EventDelegate tracerED = new EventDelegate();
    private EventDelegate grassED = new EventDelegate();
    private EventDelegate windSpeedED = new EventDelegate();
    private EventDelegate windDirectionED = new EventDelegate();
    private EventDelegate humidityED = new EventDelegate();
    private EventDelegate pinED = new EventDelegate();

    // Settings Data
    private JSONObject JsonSettings = new JSONObject();

    private bool savingSessionSettingsToPlayerPrefsIsEnabled;

    /// <summary>
    /// Set at the start of the first load attempt, so each instance tries PlayerPrefs at most once;
    /// a second Initialize finds it set and falls through to LoadDefaults.
    /// </summary>
    private bool loadingSessionSettingsFromPlayerPrefsAlreadyHappened;

    #endregion

    /// <summary>
    /// Holds the first PauseSettings whose Awake ran; later instances do not replace it.
    /// </summary>
    public static PauseSettings instance
    {
        get { return _instance; }
    }
    private static PauseSettings _instance = null;

    /// <summary>
    /// Read-only view of the tracer count last chosen in SetTracers.
    /// </summary>
    public TracerManager.TRACER_AMOUNT tracersToDisplay
    {
        get { return _tracersToDisplay; }
    }

    private static Dictionary<string, int> stateIndexLookup;


    #region Unity Functions

    /// <summary>
    /// Forces the centerline slider back to its on default and shows the centerline object before
    /// any saved settings are applied.
    /// </summary>
    void Awake()
    {
        if (_instance == null) {
            _instance = this;
        }
        centerlineToggle.defaultValue = true;
        centerlineToggle.Reset();
        
        centerline.SetActive(true);
    }

    // Use this for initialization
    void Start()
    {
        // The reset button is optional; when present it calls Reset, which rewrites defaults and
        // reapplies them.
        if (resetButton != null) { 
            resetButton.SetCallbackDelegate(Reset);
        }

        // Lets hard set the tracers to display value before anything else happens here or anywhere else in the game.
        tracersDefaultValue = CTracerOneTracer;

		// NGUI's EventDelegate.Set finds the method by its name string, so renaming SetCamera or
		// the other handlers silently breaks these popup bindings.
		camerasED.Set(this, "SetCamera");
        cameraAngleMenu.onChange.Add(camerasED);

        tracerED.Set(this, "SetTracers");
        tracerMenu.onChange.Add(tracerED);

		grassED.Set(this, "SetCourseCondition");
        conditionsMenu.onChange.Add(grassED);

		windSpeedED.Set(this, "SetWindSpeed");
        windSpeedMenu.onChange.Add(windSpeedED);

		windDirectionED.Set(this, "SetWindDirection");
        windDirectionMenu.onChange.Add(windDirectionED);

		humidityED.Set(this, "SetHumidity");
        humidityMenu.onChange.Add(humidityED);
    }

    /// <summary>
    /// Stays false until Initialize has loaded or defaulted the settings;
    /// SaveSessionSettingsToPlayerPrefsIfEnabled writes nothing while it is false, so the Set calls
    /// made during membership filtering cannot overwrite PlayerPrefs.
    /// </summary>
    private bool _initialized;

    /// <summary>
    /// Practice mode keeps every control open. Skills Assessment pins tracers to fifty shots and
    /// locks handedness. Every other game type forces a first-person-independent lock of camera and
    /// tracers, turns range markers, centerline and alignment off, and dims their titles.
    /// </summary>
    void BlockCertainItemsDependingOnGameMode()
    {
        if (CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.Practice) {
            return;
        }
        // The translucent black tint marks a control as locked; only the title labels are tinted,
        // while the widgets themselves are disabled separately.
        Color lockColor = new Color(0f, 0, 0, .3f * 0.39215686274509803921568627450980f);
        if (CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.SkillsAssessment) {
            // Setting the value before disabling the menu lets the popup report the fifty-shot
            // choice to its listeners.
            tracerMenu.value = CTracerFiftyTracers;
            tracerMenu.enabled = false;
            TracersTitleLabel.color = lockColor;
            HandTitleLabel.color = lockColor;
            DisableHandToggle();

            return;
        }

        // Reached for every game type other than Practice and Skills Assessment.
        cameraAngleMenu.enabled = false;
        tracerMenu.value = CTracerOneTracer;
        tracerMenu.enabled = false;

        RangeMarkersNguiToggle.Set(false);
        RangeMarkersNguiToggle.enabled = false;

        CenterLineNguiToggle.Set(false);
        CenterLineNguiToggle.enabled = false;

        AlignmentNguiToggle.Set(false);
        AlignmentNguiToggle.enabled = false;

        CameraAngleTitleLabel.color = lockColor;
        TracersTitleLabel.color = lockColor;
        HandTitleLabel.color = lockColor;

        RangeTitleLabel.color = lockColor;
        CenterLineTitleLabel.color = lockColor;
        AlignmentTitleLabel.color = lockColor;

        DisableHandToggle();

    }

    /// <summary>
    /// Turns off the colliders so neither hand toggle can be clicked; it throws instead of skipping
    /// when a toggle has no BoxCollider.
    /// </summary>
    void DisableHandToggle()
    {
        BoxCollider rightCollider = rightHandToggle.gameObject.GetComponent<BoxCollider>();
        if (rightCollider == null) {
            throw new System.Exception("No collider for right hand toogle in settings");
        }
        rightCollider.enabled = false;

        BoxCollider leftCollider = leftHandToggle.gameObject.GetComponent<BoxCollider>();
        if (leftCollider == null) {
            throw new System.Exception("No collider for left hand toogle in settings");
        }
        leftCollider.enabled = false;

    }

    /// <summary>
    /// Copies the profile's current handedness into the two toggles (left gets the bool, right its
    /// negation) and then saves and applies it through SetHandness.
    /// </summary>
    public void UpdateHandnessValue()
    {
        TryChangeToggleSetting(
            ApplicationDataManager.instance.GetPlayerHandednessIsLefty().ToString(),
            leftHandToggle,
            rightHandToggle);
        SetHandness();
    }

    /// <summary>
    /// The order matters: profile handedness is read first so the hand default and the post-load
    /// override can use it; membership filtering runs before loading so removed popup items are
    /// gone before values are applied; _initialized is set before SetFromCurrentSettings so the
    /// applied values are written back to PlayerPrefs.
    /// </summary>
    public void Initialize()
    {
        // Get player profile
        if (ApplicationDataManager.instance != null && ApplicationDataManager.instance.isUserLoggedIn) {
            bProfileLeftHandFlag = ApplicationDataManager.instance.GetPlayerHandednessIsLefty();
        }

        // Runs while JsonSettings may still be empty, so the popups can end up empty here until
        // SetFromCurrentSettings assigns stored values.
        SetMembershipFlags();

        // Returns false when no saved JSON exists for this user key, when loading already ran
        // once, or when reading throws; in each case defaults are written into JsonSettings.
        if (!TryLoadSessionSettingsFromPlayerPrefs()) {
            LoadDefaults();
        }

        // From here on every Set method also persists the JSON to PlayerPrefs.
        _initialized = true;

        SetFromCurrentSettings();
        // Runs last so game-mode locks override values that were just loaded; for example Skills
        // Assessment replaces a saved "5 SHOTS" with "50 SHOTS".
        BlockCertainItemsDependingOnGameMode();
    }

    /// <summary>
    /// Pushes each stored string into its widget and then calls the matching Set method, which
    /// stores the value again and applies it. Camera, tracer, range marker, centerline, alignment,
    /// hand and distance-unit settings are applied only in Practice; Skills Assessment applies only
    /// its own camera key and the profile handedness. Ground, weather, main distance and spin
    /// settings are applied for every game type.
    /// </summary>
    void SetFromCurrentSettings()
    {
        // Load saved options and set default if no save options
        if (isPracticeMode) {
            cameraAngleMenu.value = GetSetting(eSettings.eCameraValue);
            SetCamera();

            tracerMenu.value = GetSetting(eSettings.eTracesValue);
            SetTracers();

            TryChangeSliderSetting(
                GetSetting(eSettings.eRangeMarkersValue),
                rangeMarkersOnToggle);
            ToggleRangeMarkers();
            TryChangeSliderSetting(
                GetSetting(eSettings.eCenterLineValue),
                centerlineToggle);
            SetCenterline();
            TryChangeSliderSetting(
                GetSetting(eSettings.eAlignmentValue),
                alignmentOnToggle);
            SetAlignment();

            TryChangeToggleSetting(
                GetSetting(eSettings.eHandToggleValue),
                leftHandToggle,
                rightHandToggle);
            SetHandness();

            TryChangeToggleSetting(
                GetSetting(eSettings.eDistanseUnitValue),
                yardsDistanceUnitsToggle,
                metersDistanceUnitsToggle);
            SetDistanceUnits();

        }
        else if (isSAMode) {
            // Skills Assessment keeps its camera under a separate key; when nothing is stored yet
            // it starts with the follow-ball view.
            string saCameraValue = GetSetting(eSettings.eSACameraValue);
            if (String.IsNullOrEmpty(saCameraValue)) {
                saCameraValue = CCameraAngleFollowBall;
            }
            cameraAngleMenu.value = saCameraValue;
            SetCamera();

            // In Skills Assessment the hand setting comes from the profile rather than from the
            // session JSON.
            UpdateHandnessValue();
        }

        // Each popup value is assigned first because the Set methods read the widget, not the
        // argument.
        conditionsMenu.value = GetSetting(eSettings.egroundConditionsValue);
        SetCourseCondition();

        windDirectionMenu.value = GetSetting(eSettings.eWindValue);
        SetWindDirection();

        windSpeedMenu.value = GetSetting(eSettings.eWindSpeedValue);
        SetWindSpeed();

        humidityMenu.value = GetSetting(eSettings.eHumidityValue);
        SetHumidity();

        altitudeInput.value = GetSetting(eSettings.eAltidudeValue);
        SetAltitude();

        tempInput.value = GetSetting(eSettings.eTempInput);
        SetTemp();

        // The stored "True" or "False" selects total (left toggle) or carry (right toggle);
        // unparsable text leaves both toggles as they were.
        TryChangeToggleSetting(
            GetSetting(eSettings.eDistanseToggleValue),
            totalDistanceToggle,
            carryDistanceToggle);
        SetMainDistDisplay();

        TryChangeToggleSetting(
            GetSetting(eSettings.eBallSpinToggleValue),
            sideSpinToggle,
            axisSpinToggle);
        ToggleSpinObjects();

    }

    // Load default values
    void LoadDefaults()
    {
        // Writes default strings into JsonSettings only; nothing reaches the widgets or
        // PlayerPrefs until SetFromCurrentSettings applies them.
        LoadCameraDefault();
        LoadTracersDefault();
        LoadCourseConditionsDefault();
        LoadWindBlowingDefault();
        LoadWindSpeedDefault();
        LoadHumidityDefault();
        LoadAltitudeDefault();
        LoadTemperatureDefault();
        LoadRangeMarkersDefault();
        LoadCenterlineDefault();
        LoadAlignmentDefault();
        LoadHandnessDefault();
        LoadDistanceUnitsDefault();
        LoadMainDistanceDefault();
        LoadBallSpinDefault();
    }

    // Load default camera value and save to PlayerPrefs 
    void LoadCameraDefault()
    {
        SaveSetting(eSettings.eCameraValue, cameraDefaultValue);
    }
    // Load default tracers value and save to PlayerPrefs
    void LoadTracersDefault()
    {
        SaveSetting(eSettings.eTracesValue, tracersDefaultValue);
    }

    // Load default course condition value and save to
    // PlayerPrefs
    void LoadCourseConditionsDefault()
    {
        SaveSetting(eSettings.egroundConditionsValue, groundConditionsDefaultValue);
    }

    // Load default wind value and save to PlayerPrefs
    void LoadWindBlowingDefault()
    {
        SaveSetting(eSettings.eWindValue, windDefaultValue);
    }

    // Load default wind speed value and save to PlayerPrefs 
    void LoadWindSpeedDefault()
    {
        SaveSetting(eSettings.eWindSpeedValue, windSpeedDefaultValue);
    }

    // Load default humidity value and save to PlayerPrefs
    void LoadHumidityDefault()
    {
        SaveSetting(eSettings.eHumidityValue, humidityDefaultValue);
    }

    // Load default altitude value and save to
    // PlayerPrefs
    void LoadAltitudeDefault()
    {
        SaveSetting(eSettings.eAltidudeValue, altitudeDefaultValue);
    }

    // Load default temperature value and save to PlayerPrefs
    void LoadTemperatureDefault()
    {
        SaveSetting(eSettings.eTempInput, temperatureDefaultValue);
    }

    // Load default range marker toggle and save to PlayerPrefs
    void LoadRangeMarkersDefault()
    {
        SaveSetting(eSettings.eRangeMarkersValue, rangeMarkersDefaultValue);
    }

    // Load default centerline value and save to PlayerPrefs
    void LoadCenterlineDefault()
    {
        SaveSetting(eSettings.eCenterLineValue, centerlineDefaultValue);
    }

    // Load default alignment stick value and save to PlayerPrefs
    void LoadAlignmentDefault()
    {
        SaveSetting(eSettings.eAlignmentValue, alignmentDefaultValue);
    }

    // Load default hand and save to PlayerPrefs
    void LoadHandnessDefault()
    {
        // Handedness has no fixed default: it comes from the logged-in profile, or from
        // handToggleDefaultValue when no user is logged in.
        LoadHandnessFromProfile();
    }

    // Load default distance units preferences
    void LoadDistanceUnitsDefault()
    {
        SaveSetting(eSettings.eDistanseUnitValue, distanceUnitsDefaultValue);
    }

    // Load default main distance HUD value
    void LoadMainDistanceDefault()
    {
        SaveSetting(eSettings.eDistanseToggleValue, distanceToggleDefaultValue);
    }

    // Load spinning balls value and save to PlayerPrefs
    void LoadBallSpinDefault()
    {
        SaveSetting(eSettings.eBallSpinToggleValue, ballSpinToggleDefaultValue);
    }

    // Sets profile hand setting (overwrites session settings if saved)
    void LoadHandnessFromProfile()
    {
        // bProfileLeftHandFlag is filled in Initialize only for a logged-in user, so the logged-in
        // branch relies on Initialize having run first.
        string handness;
        if (ApplicationDataManager.instance != null && ApplicationDataManager.instance.isUserLoggedIn) {
            AppLog.Log("PauseSettings: persistent profile hand setting: " + bProfileLeftHandFlag);
            handness = bProfileLeftHandFlag.ToString();
        } else {
            handness = handToggleDefaultValue;
        }
        SaveSetting(eSettings.eHandToggleValue, handness);
    }

    /// <summary>
    /// Session settings are stored as one JSON string under "&lt;email&gt;|JsonSessionSettings" for
    /// a logged-in user with a profile, or "NoLoggedInUser|JsonSessionSettings" otherwise; the same
    /// key is built in SaveSessionSettingsToPlayerPrefsIfEnabled and must stay in step with it.
    /// </summary>
    bool TryLoadSessionSettingsFromPlayerPrefs()
    {
        // A repeat call reports no settings so that Initialize falls back to defaults.
        if (loadingSessionSettingsFromPlayerPrefsAlreadyHappened) {
            Debug.Log("No settings");
            return false;
        }

        string settingsKey;
        const string sessionSettingsSuffix = "|JsonSessionSettings";

        try {
            // Marked before any work, so even an attempt that throws counts as the one allowed
            // load.
            loadingSessionSettingsFromPlayerPrefsAlreadyHappened = true;
            bool userLoggedIn = ApplicationDataManager.instance.currentPlayerProfile != null && ApplicationDataManager.instance.isUserLoggedIn;
            if (userLoggedIn) {
                settingsKey = ApplicationDataManager.instance.currentPlayerProfile.email + sessionSettingsSuffix;

            } else {
                settingsKey = "NoLoggedInUser" + sessionSettingsSuffix;
            }

            if (PlayerPrefs.HasKey(settingsKey)) {
                string savedSettings = PlayerPrefs.GetString(settingsKey);
                // Replaces the whole settings object; keys missing from the saved JSON then read
                // as empty strings through GetSetting.
                JsonSettings = new JSONObject(savedSettings);

                if (userLoggedIn) {
                    // For a logged-in user the profile's handedness wins over the saved session
                    // value.
                    SaveSetting(eSettings.eHandToggleValue, bProfileLeftHandFlag.ToString());
                }
                return true;
            }
            else {
                return false;
            }
        } catch (Exception e) {
            // Any failure, such as a missing ApplicationDataManager or unparsable JSON, is logged
            // and treated as no saved settings.
            AppLog.Log("Exception: in LoadSettingsFromPlayerPrefs - " + e.Message);
            return false;
        }
    }

    /// <summary>
    /// Serializes the entire JSON object on every call, so one change rewrites all settings for the
    /// current user key.
    /// </summary>
    void SaveSessionSettingsToPlayerPrefsIfEnabled()
    {
        // Blocks writes during the Set calls made inside Initialize before loading finished.
        if (!_initialized) {
            return;
        }

        string settingsKey;
        const string sessionSettingsSuffix = "|JsonSessionSettings";

        bool userLoggedIn = ApplicationDataManager.instance.currentPlayerProfile != null && ApplicationDataManager.instance.isUserLoggedIn;
        if (userLoggedIn) {
            settingsKey = ApplicationDataManager.instance.currentPlayerProfile.email + sessionSettingsSuffix;

        } else {
            settingsKey = "NoLoggedInUser" + sessionSettingsSuffix;
        }

        // Uses the user at the moment of the call, so settings changed after a login or logout go
        // to the new user's key.
        PlayerPrefs.SetString(settingsKey, JsonSettings.ToString ());
    }

    /// <summary>
    /// Removes popup items the current membership cannot use, then reselects a stored value if it
    /// survived, and applies the result.
    /// </summary>
    void SetMembershipFlags()
    {
        //Check for membership level and remove unrequired elements 
        // Camera
        SetMembershipFlagsCamera(cameraAngleMenu);

        // Tracers
        SetMembershipFlagsTracers(tracerMenu);

        // Ground Conditions
        SetMembershipFlagsGroundConditions(conditionsMenu);
    }

    /// <summary>
    /// Leaves the object visible but stops clicks on it when the feature flag is not granted.
    /// </summary>
    void CheckToRemoveBoxCollider(GameObject obj, STSWMMSFeatureFlagType flag)
    {
        if (!MembershipManager.GetAccess(flag)) {
            BoxCollider collider = obj.GetComponent<BoxCollider>();
            if (collider != null) {
                collider.enabled = false;
            }
        }
    }

    /// <summary>
    /// Clears the selection after filtering so that a stored camera not among the remaining items
    /// is not kept.
    /// </summary>
    void SetMembershipFlagsCamera(UIPopupList popUp)
    {
        RemoveItemFromPopup(popUp.items, DalviRelWrapper.STSWMMSFeatureFlagType.Settings_CameraAngle_Dynamic, CCameraAngleDynamic);
        RemoveItemFromPopup(popUp.items, DalviRelWrapper.STSWMMSFeatureFlagType.Settings_CameraAngle_FirstPerson, CCameraAngleFirstPerson);
        RemoveItemFromPopup(popUp.items, DalviRelWrapper.STSWMMSFeatureFlagType.Settings_CameraAngle_DownRange, CCameraAngleDownrange);
        RemoveItemFromPopup(popUp.items, DalviRelWrapper.STSWMMSFeatureFlagType.Settings_CameraAngle_FollowTheBall, CCameraAngleFollowBall);
        RemoveItemFromPopup(popUp.items, DalviRelWrapper.STSWMMSFeatureFlagType.Settings_CameraAngle_45Degree, CCameraAngle45Degree);
        // If no remaining item matches the stored value, the popup stays empty and SetCamera falls
        // back to the stored setting.
        popUp.value = string.Empty;

        // If there are any combos left, see if the saved setting is one of them.
        for (int index = 0; index < popUp.items.Count; ++index) {
            // Example: stored "DYNAMIC" with the dynamic item removed finds no match, so the popup
            // stays empty.
            if (GetSetting(eSettings.eCameraValue).Equals(popUp.items[index])) {
                popUp.value = popUp.items[index];
            }
        }
        // Applies and stores whatever camera is now selected.
        SetCamera();
    }

    /// <summary>
    /// Unlike the camera filter, the current popup value is not cleared first, so it stays as it
    /// was when the stored value is not among the remaining items.
    /// </summary>
    void SetMembershipFlagsTracers(UIPopupList popUp)
    {
        RemoveItemFromPopup(popUp.items, DalviRelWrapper.STSWMMSFeatureFlagType.Settings_Tracers_AllShots, CTracerFiftyTracers);
        RemoveItemFromPopup(popUp.items, DalviRelWrapper.STSWMMSFeatureFlagType.Settings_Tracers_Last5, CTracerFiveTracers);
        RemoveItemFromPopup(popUp.items, DalviRelWrapper.STSWMMSFeatureFlagType.Settings_Tracers_SingleShot, CTracerOneTracer);
        // If there are any combos left, see if the saved setting is one of them.
        for (int index = 0; index < popUp.items.Count; ++index) {
            // GetSetting returns an empty string for a missing key, so no item matches before any
            // settings are loaded.
            if (GetSetting(eSettings.eTracesValue).Equals(popUp.items[index])) {
                popUp.value = popUp.items[index];
            }
        }
        SetTracers();
    }

    void SetMembershipFlagsGroundConditions(UIPopupList popUp)
    {
        RemoveItemFromPopup(popUp.items, DalviRelWrapper.STSWMMSFeatureFlagType.Settings_GroundConditions_Normal, CConditionsNormal);
        RemoveItemFromPopup(popUp.items, DalviRelWrapper.STSWMMSFeatureFlagType.Settings_GroundConditions_Soft, CConditionsSoft);
        RemoveItemFromPopup(popUp.items, DalviRelWrapper.STSWMMSFeatureFlagType.Settings_GroundConditions_Firm, CConditionsFirm);
        // If there are any combos left, see if the saved setting is one of them.
        for (int index = 0; index < popUp.items.Count; ++index) {
            if (GetSetting(eSettings.egroundConditionsValue).Equals(popUp.items[index])) {
                popUp.value = popUp.items[index];
            }
        }
        SetCourseCondition();
    }

    /// <summary>
    /// Removes the first item equal to cmpString only when the flag is not granted; a missing item
    /// is ignored.
    /// </summary>
    void RemoveItemFromPopup(List<string> popupItems,
        DalviRelWrapper.STSWMMSFeatureFlagType flag, string cmpString)
    {
        if (!MembershipManager.GetAccess(flag)) {
            // Searches from index 0 with exact, case-sensitive string equality.
            int idx = popupItems.FindIndex(0, (s) => s == cmpString);
            if (idx >= 0 && popupItems.Count > idx) {
                popupItems.RemoveAt(idx);
            }
        }
    }

    /// <summary>
    /// Assigns the default strings straight to the popups without storing them or calling the Set
    /// methods.
    /// </summary>
    void ResetValues()
    {
        // Pop-up Lists
        cameraAngleMenu.value = cameraDefaultValue;

        tracerMenu.value = tracersDefaultValue;
        conditionsMenu.value = courseDefaultValue;
        windDirectionMenu.value = windDefaultValue;
        windSpeedMenu.value = windSpeedDefaultValue;
        humidityMenu.value = humidityDefaultValue;
    }

    #endregion Unity Functions (Implied)


    #region Public Functions

    /// <summary>
    /// Stores the selection under the Skills Assessment key in that mode and under the normal
    /// camera key otherwise, then maps the label to a camera behavior for both the golf camera and
    /// the game manager.
    /// </summary>
    public void SetCamera()
    {
        // An empty popup, as left by membership filtering, falls back to the stored value for the
        // current mode.
        if (cameraAngleMenu.value == string.Empty) {
            cameraAngleMenu.value = isSAMode ? GetSetting(eSettings.eSACameraValue) : GetSetting(eSettings.eCameraValue);
        }
        SaveSetting(isSAMode ? eSettings.eSACameraValue : eSettings.eCameraValue, cameraAngleMenu.value);
        SaveSessionSettingsToPlayerPrefsIfEnabled();        

		// Clears any earlier user override first, so only the 45-degree case ends with an override
		// active.
		golfCamera.RemoveOverride();
		switch (cameraAngleMenu.value) {
			case CCameraAngleFirstPerson:
				golfCamera.SetCameraBehavior (CGolfCamera.CAMERA_BEHAVIOR.CAMERA_STATIC_USER_PERSPECTIVE);
                GameManager.SetupPlayCamera(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_STATIC_USER_PERSPECTIVE);
				break;
			case CCameraAngleDownrange:
				golfCamera.SetCameraBehavior (CGolfCamera.CAMERA_BEHAVIOR.CAMERA_STATIC_USER_PERSPECTIVE);
                GameManager.SetupPlayCamera(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_STATIC_DOWNRANGE, false);
				break;
			case CCameraAngleFollowBall:
				golfCamera.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_STATIC_USER_PERSPECTIVE);
                GameManager.SetupPlayCamera(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_FOLLOW_BEHIND_BALL, false);
				break;
			case CCameraAngle45Degree:
				// The 45-degree view is set as a user override rather than as a base behavior,
				// which is why RemoveOverride runs before the switch.
				golfCamera.UserOverride(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_45_DEGREES);
                GameManager.SetupPlayCamera(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_45_DEGREES, false);
				break;
			case CCameraAngleDynamic:
				golfCamera.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_STATIC_USER_PERSPECTIVE);
				GameManager.SetupPlayCamera(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_LAND_DYNAMIC);
				break;
			// An empty or unknown label only removes the override and leaves the previous camera
			// behavior in place.
			default:
				golfCamera.RemoveOverride();
				break;
		}
	}

    /// <summary>
    /// Both mode checks read the game manager on each access, so they follow mode changes without
    /// caching.
    /// </summary>
    private bool isSAMode
    {
        get
        {
            return CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.SkillsAssessment;
        }
    }

    private bool isPracticeMode
    {
        get
        {
            return CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.Practice;
        }
    }

    /// <summary>
    /// Example: "5 SHOTS" gives FIVE; any unknown label gives ONE, but the label itself is still
    /// stored as-is.
    /// </summary>
    public void SetTracers()
    {
        // "NONE" is treated as no choice and replaced by the stored tracer value.
        if (tracerMenu.value == "NONE") {
            tracerMenu.value = GetSetting(eSettings.eTracesValue);
        }

        if (tracerMenu.value == CTracerFiftyTracers) {
            _tracersToDisplay = TracerManager.TRACER_AMOUNT.FIFTY;
        } else if (tracerMenu.value == CTracerFiveTracers) {
            _tracersToDisplay = TracerManager.TRACER_AMOUNT.FIVE;
        } else if (tracerMenu.value == CTracerOneTracer) {
            _tracersToDisplay = TracerManager.TRACER_AMOUNT.ONE;
        } else {
            // Any other label maps to one tracer.
            _tracersToDisplay = TracerManager.TRACER_AMOUNT.ONE;
        }

        SaveSetting(eSettings.eTracesValue, tracerMenu.value);
        SaveSessionSettingsToPlayerPrefsIfEnabled();
        // The tracer manager is updated after storing, so it sees the same value that was saved.
        TracerManager.instance.ChangeTracerDisplay(_tracersToDisplay);
    }

    /// <summary>
    /// Set the grass type and save the settings for later
    /// Method Name: SetCourseCondition
    /// Method Access: public
    /// </summary>
	public void SetCourseCondition()
    {
        // Stores first, then swaps the grass material to the selected condition name.
        SaveSetting(eSettings.egroundConditionsValue, conditionsMenu.value);
        SaveSessionSettingsToPlayerPrefsIfEnabled();

        // Overrides started by StartOverridingGroundConditions change only the material and the
        // popup text, not this stored value.
        GrassManager.instance.ChangeMaterial(conditionsMenu.value);
    }

    /// <summary>
    /// Wind speed gazebo function to save wind speed
    /// </summary>
    public void SetWindSpeed()
    {
        // Without wind access the popup is put back to the stored value, so the store below writes
        // the old value again and the weather is left unchanged.
        if (MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Settings_Environmental_Wind)) {
            WeatherManager.instance.SetWindSpeed(windSpeedMenu.value);
        } else {
            // A missing stored value gives an empty string, which then becomes the popup value.
            windSpeedMenu.value = GetSetting(eSettings.eWindSpeedValue);
        }

        SaveSetting(eSettings.eWindSpeedValue, windSpeedMenu.value);
        SaveSessionSettingsToPlayerPrefsIfEnabled();
    }

    /// <summary>
    /// Wind direction gazebo function
    /// </summary>
    public void SetWindDirection()
    {
        SaveSetting(eSettings.eWindValue, windDirectionMenu.value);
        SaveSessionSettingsToPlayerPrefsIfEnabled();

        WeatherManager.instance.SetWindDirection(windDirectionMenu.value);
    }

    /// <summary>
    /// Humidity Gazebo function
    /// </summary>
    public void SetHumidity()
    {
        // Same pattern as wind speed: without access the stored humidity is restored and
        // rewritten, and the weather manager is not called.
        if (MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Settings_Environmental_Humidity)) {
            WeatherManager.instance.SetHumidity(humidityMenu.value);
        } else {
            humidityMenu.value = GetSetting(eSettings.eHumidityValue);
        }

        SaveSetting(eSettings.eHumidityValue, humidityMenu.value);

        SaveSessionSettingsToPlayerPrefsIfEnabled();
    }


    /// <summary>
    /// Altitude Gazebo function
    /// </summary>
    public void SetAltitude()
    {
        float altitude;

        try {
            // Altitude text that cannot be parsed is treated as 0. The input's text is what is
            // saved, so without access the older saved value stays.
            altitude = float.Parse(altitudeInput.value);
        } catch (Exception) {
            altitude = 0.0f;
        }

        // With access the parsed number goes to the weather manager, while the raw input text is
        // what gets stored.
        if (MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Settings_Environmental_Altitude)) {
            WeatherManager.instance.SetAltitude(altitude);
        } else {
            // Without access the input text is replaced by the stored value, so the parsed number
            // above goes unused.
            altitudeInput.value = GetSetting(eSettings.eAltidudeValue);
        }
        SaveSetting(eSettings.eAltidudeValue, altitudeInput.value);
        SaveSessionSettingsToPlayerPrefsIfEnabled();
    }

    /// <summary>
    /// Tempurature gazebo function
    /// </summary>
    public void SetTemp()
    {
        try
        {
            // Parsing happens inside the call, so text that is not a number throws before the
            // weather manager sees any value.
            WeatherManager.instance.SetTemp(float.Parse(tempInput.value));
        } catch
        {
            // On bad input the method returns before storing, so the previously stored temperature
            // stays.
            return;
        }

        SaveSetting(eSettings.eTempInput, tempInput.value);
        SaveSessionSettingsToPlayerPrefsIfEnabled();
    }

    public void SetAlignment()
    {
        // Stored as "True" or "False" from the slider state.
        SaveSetting(eSettings.eAlignmentValue, alignmentOnToggle.GetValue().ToString());
        SaveSessionSettingsToPlayerPrefsIfEnabled();

        if (alignmentOnToggle != null) {
            SecurityWrapperService.Instance.SetAlignmentMode(alignmentOnToggle.GetValue());
        }

        // The notification UI is optional at runtime; when it is missing, only a log line is
        // written.
        if (AlignmentModeNotificationUI.Instance != null) {
            AlignmentModeNotificationUI.Instance.Setup(alignmentOnToggle.GetValue());
        } else {
            AppLog.Log("Pause Settings, error, AlignmentModeNotificationUI is null");
        }
    }

    void SetDistanceUnits()
    {
        // The yards toggle state decides the units: true means yards, false means meters.
        SetDistanceUnitsEx(yardsDistanceUnitsToggle.value);
    }

    /// <summary>
    /// Saves the choice. The units appear to be read by NumericDisplays when it refreshes.
    /// </summary>
    private void SetDistanceUnitsEx(bool theValue)
    {       
        SaveSetting(eSettings.eDistanseUnitValue, theValue.ToString());
        SaveSessionSettingsToPlayerPrefsIfEnabled();
        // The HUD is found on first use and cached in mainHUD for later calls.
        if (mainHUD == null) {
            mainHUD = CManagerTrackedGameObjects.instance.FindGameObject("HudPanel").GetComponent<NumericDisplays>();
        }
        // Refreshes HUD values and the offline label so they are redrawn in the newly saved units.
        mainHUD.UpdateCurrentAvg();
        mainHUD.SetOfflineLabel();
    }

    /// <summary>
    /// The total toggle state decides the display: true means total distance, false means carry.
    /// </summary>
    public void SetMainDistDisplay()
    {
        SetMainDistDisplayEx(totalDistanceToggle.value);
    }

    /// <summary>
    /// This method to get called when the main distance button is pressed
    /// </summary>
    public void SetMainDistDisplayEx(bool theValue)
    {
        SaveSetting(eSettings.eDistanseToggleValue, theValue.ToString());
        SaveSessionSettingsToPlayerPrefsIfEnabled();
        if (mainHUD == null) {
            mainHUD = CManagerTrackedGameObjects.instance.FindGameObject("HudPanel").GetComponent<NumericDisplays>();
        }
        // True shows total distance on the HUD; false shows carry.
        if (theValue) {
            mainHUD.SwitchToTotal();
        } else {
            mainHUD.SwitchToCarry();
        }
    }


    /// <summary>
    /// Toggle centerline on or off
    /// </summary>
    public void SetCenterline()
    {
        // Stores the slider state before showing or hiding the centerline object.
        SaveSetting(eSettings.eCenterLineValue, centerlineToggle.GetValue().ToString());
        SaveSessionSettingsToPlayerPrefsIfEnabled();
        
        if (centerlineToggle != null) {
            // The centerline object follows the slider, and MoveToggle refreshes the slider's
            // position.
            centerline.SetActive(centerlineToggle.GetValue());
            centerlineToggle.MoveToggle();
        }
    }

    //This is the function that is used to set where the user is standing, either left or right if handed
    public void SetHandness()
    {
        // The left-hand toggle state is what gets stored: true means left-handed.
        SetHandnessEx(leftHandToggle.value);
    }

    public void SetHandnessEx(bool theValue)
    {
        SaveSetting(eSettings.eHandToggleValue, theValue.ToString());
        SaveSessionSettingsToPlayerPrefsIfEnabled();

        // Without golfer-orientation access the hand toggles' parent object is hidden, and the
        // profile is not updated.
        if (MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Settings_GolferOrientation)) {
            if (ApplicationDataManager.instance != null) {
                AppLog.Log("PauseSettings: set session hand setting: " + theValue);
                // The false argument is passed along with the session value;
                // OnPracticeModeShutDown later calls the same setter without it to put back the
                // profile value.
                ApplicationDataManager.instance.SetPlayerHandednessIsLefty(theValue, false);
            }
        }
        else {
            // Hides the parent that holds both hand toggles.
            leftHandToggle.gameObject.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Replaces the range-marker target and its label without changing the target's visibility.
    /// </summary>
    public void SetToggle(GameObject toggleObject, string toggleLabel)
    {
        pin = toggleObject;
        pinToggleLabel.text = toggleLabel;
    }

    /// <summary>
    /// Moves the slider to ToggleLeftX and shows the on label and background when range markers are
    /// on, or to ToggleRightX with the off visuals otherwise; this runs only when both pin and
    /// slider exist, and then it also stores and applies the range-marker state.
    /// </summary>
    public void MoveToggle()
    {
        if (pin != null && pinToggleSlider != null) {           
            if (rangeMarkersOnToggle.GetValue()) {
                // Only x changes; y and z keep the slider's current local position.
                pinToggleSlider.transform.localPosition = new Vector3(ToggleLeftX, pinToggleSlider.transform.localPosition.y, pinToggleSlider.transform.localPosition.z);
                if (toggleOnLabel != null && toggleOffLabel != null) {
                    toggleOnLabel.gameObject.SetActive(true);
                    toggleOffLabel.gameObject.SetActive(false);
                }
                if (pinToggleBackgroundOn) {
                    pinToggleBackgroundOn.SetActive(true);
                }
                if (pinToggleBackgroundOff) {
                    pinToggleBackgroundOff.SetActive(false);
                }
            }
            else {
                pinToggleSlider.transform.localPosition = new Vector3(ToggleRightX, pinToggleSlider.transform.localPosition.y, pinToggleSlider.transform.localPosition.z);
                if (toggleOnLabel != null && toggleOffLabel != null) {
                    toggleOffLabel.gameObject.SetActive(true);
                    toggleOnLabel.gameObject.SetActive(false);
                }
                if (pinToggleBackgroundOn) {
                    pinToggleBackgroundOn.SetActive(false);
                }
                if (pinToggleBackgroundOff) {
                    pinToggleBackgroundOff.SetActive(true);
                }
            }
            // Stores the range-marker setting and shows or hides the pin to match.
            ToggleRangeMarkers();
        }
    }

    /// <summary>
    /// Stores and applies the alignment state, moves the alignment slider, and then updates the
    /// optional sprite, labels and backgrounds using the same on-left, off-right layout as the pin
    /// toggle.
    /// </summary>
    public void MoveAlignmentToggle()
    {     
        SetAlignment();
        alignmentOnToggle.MoveToggle();

        if (alignmentToggleSlidder != null) {
            
            SetAlignment();
            if (alignmentOnToggle.GetValue()) {

                alignmentToggleSlidder.transform.localPosition = new Vector3(ToggleLeftX, alignmentToggleSlidder.transform.localPosition.y, 
                    alignmentToggleSlidder.transform.localPosition.z);

                if (alignOnLabel != null && alignOffLabel != null) {
                    alignOnLabel.gameObject.SetActive(true);
                    alignOffLabel.gameObject.SetActive(false);
                }
                if (alignToggleBGOn) {
                    alignToggleBGOn.SetActive(true);
                }
                if (alignToggleBGOff) {
                    alignToggleBGOff.SetActive(false);
                }
            }
            else {
                alignmentToggleSlidder.transform.localPosition = new Vector3(ToggleRightX, alignmentToggleSlidder.transform.localPosition.y, 
                    alignmentToggleSlidder.transform.localPosition.z);

                if (alignOnLabel != null && alignOffLabel != null) {
                    alignOffLabel.gameObject.SetActive(true);
                    alignOnLabel.gameObject.SetActive(false);
                }
                if (alignToggleBGOn) {
                    alignToggleBGOn.SetActive(false);
                }
                if (alignToggleBGOff) {
                    alignToggleBGOff.SetActive(true);
                }
            }
        }        
    }

    /// <summary>
    /// Stores the state, moves the slider, and shows the current pin only while range markers are
    /// on.
    /// </summary>
    public void ToggleRangeMarkers()
    {
        SaveSetting(eSettings.eRangeMarkersValue, rangeMarkersOnToggle.GetValue().ToString());
        SaveSessionSettingsToPlayerPrefsIfEnabled();

        // Refreshes the slider graphic after the value is stored.
        rangeMarkersOnToggle.MoveToggle();

        // A pin may not be set yet; then only the setting and the slider change.
        if (pin != null) {
            pin.SetActive(rangeMarkersOnToggle.GetValue());
        }
    }

    /// <summary>
    /// A new pin takes the current range-marker visibility at once, so switching pins keeps the
    /// marker state.
    /// </summary>
    public void SetNewPin(GameObject newPin)
    {
        pin = newPin;
        if (pin != null) { 
            pin.SetActive(rangeMarkersOnToggle.GetValue());
        }
    }

    /// <summary>
    /// Overwrites JsonSettings with defaults and reapplies them through the same path as
    /// Initialize; since _initialized is already true, the defaults are also written to
    /// PlayerPrefs.
    /// </summary>
    public void Reset()
    {
        LoadDefaults();
        SetFromCurrentSettings();
    }

    #endregion Public Functions

    #region Private Helper Functions
  
    /// <summary>
    /// Sets a popup value and asks the child UpdateMenuItemName component to refresh its text; it
    /// throws if no such child exists.
    /// </summary>
    private void UpdatePopups(UIPopupList popupList, string defaultValue)
    {
        popupList.value = defaultValue;
        popupList.GetComponentInChildren<UpdateMenuItemName>().ChangeTxt();
    }

    /// <summary>
    /// Missing keys give an empty string rather than null, so callers can call Equals on the
    /// result.
    /// </summary>
    private string GetSetting(eSettings setting)
    {
        if (JsonSettings.HasField(setting.ToString()))
        {
            // Reads the node's string payload; every setting is stored as a JSON string.
            return JsonSettings[setting.ToString()].str;
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Replaces an existing field's node or adds a new field, so each key appears once.
    /// </summary>
    private void SaveSetting(eSettings setting, string value)
    {
        if (JsonSettings.HasField(setting.ToString()))
        {
            // Assigning a fresh string node replaces whatever was stored under the key.
            JsonSettings[setting.ToString()] = JSONObject.CreateStringObject(value);
        }
        else
        {
            JsonSettings.AddField(setting.ToString(), value);
        }
    }

    /// <summary>
    /// The side-spin toggle state decides the dials: true shows side spin, false shows spin axis.
    /// </summary>
    public void ToggleSpinObjects()
    {
        ToggleSpinObjectsEx(sideSpinToggle.value);
    }

    public void ToggleSpinObjectsEx(bool theValue)
    {
        SaveSetting(eSettings.eBallSpinToggleValue, theValue.ToString());
        SaveSessionSettingsToPlayerPrefsIfEnabled();

        // The choice is stored even without access, but the HUD dials change only when the feature
        // is granted.
        if (MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Settings_SideSpinSideAxis))
        {
            if (mainHUD == null)
            {
                mainHUD = CManagerTrackedGameObjects.instance.FindGameObject("HudPanel").GetComponent<NumericDisplays>();

            }
            if (theValue)
            {
                mainHUD.ToggleOnBallSpinDials();
            }
            else
            {
                mainHUD.ToggleOnSpinAxisDials();
            }
        }
        else
        {
            // Without access the spin toggles' parent is hidden.
            sideSpinToggle.gameObject.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Parses "True" or "False" case-insensitively and, on success, sets the slider and moves its
    /// graphic; unparsable text leaves the slider as it was.
    /// </summary>
    private bool TryChangeSliderSetting(string source, SliderToggle toggle)
    {
        bool value = toggle.GetValue();
        // Parsing is culture-independent and ignores surrounding whitespace.
        if (Boolean.TryParse(source, out value)){
            toggle.SetValue(value);
            toggle.MoveToggle();
        }
        return value;
    }

    /// <summary>
    /// The two toggles work as a pair: for example source "True" turns the left toggle on and the
    /// right off. Unparsable text, including an empty missing setting, leaves both untouched.
    /// </summary>
    private bool TryChangeToggleSetting(string source, UIToggle leftToggle, UIToggle rightToggle)
    {
        bool value = leftToggle.value;
        // Callers in this file do not use the returned value.
        if (Boolean.TryParse(source, out value)){
            leftToggle.Set(value);
            rightToggle.Set(!value);
        }
        return value;
    }

    /// <summary>
    /// Puts the profile's handedness back into the data manager so a session-only change made in
    /// practice does not carry over.
    /// </summary>
    public void OnPracticeModeShutDown()
    {
        // Restore persistent user profile hand setting after Settings screen are closed
        AppLog.Log("PauseSettings: Practice shut down, returning persistent hand setting:" + bProfileLeftHandFlag);
        ApplicationDataManager.instance.SetPlayerHandednessIsLefty(bProfileLeftHandFlag);
    }

    #endregion

    /// <summary>
    /// Holds the user's ground condition while an override is active; empty means no override is
    /// stored.
    /// </summary>
    String savedGroundConditionSetting;

    /// <summary>
    /// Example: with "SOFT" selected, overriding to "FIRM" saves "SOFT", locks the popup and shows
    /// firm grass; a second override to "NORMAL" keeps the saved "SOFT", so stopping restores the
    /// user's choice.
    /// </summary>
    public void StartOverridingGroundConditions(string overrideValue)
    {
        // Overriding to the value already shown is a no-op and saves nothing, so a later stop has
        // nothing to restore.
        if (conditionsMenu.value.Equals(overrideValue)) {
            return;
        }

        // Only the first override saves the user's value, so nested overrides restore the
        // original.
        if (String.IsNullOrEmpty(savedGroundConditionSetting)) {
            savedGroundConditionSetting = conditionsMenu.value;
        }

        // Disabling the popup's collider keeps the user from changing the condition during the
        // override.
        conditionsMenu.GetComponent<Collider>().enabled = false;
        conditionsMenu.value = overrideValue;
        // The material changes without SaveSetting, so the stored session value stays the user's
        // choice.
        GrassManager.instance.ChangeMaterial(overrideValue);
    }

    /// <summary>
    /// Always re-enables the popup, even when nothing was saved to restore.
    /// </summary>
    public void StopOverridingGroundConditions()
    {
        conditionsMenu.GetComponent<Collider>().enabled = true;
        if (String.IsNullOrEmpty(savedGroundConditionSetting))
        { 
            return;
        }

        // Restores the saved value and clears it so the next override can save again.
        conditionsMenu.value = savedGroundConditionSetting;
        savedGroundConditionSetting = string.Empty;
        GrassManager.instance.ChangeMaterial(conditionsMenu.value);
    }

    /// <summary>
    /// The member names, turned into strings with ToString, are the JSON keys saved to PlayerPrefs,
    /// so renaming a member drops the value stored under its old name.
    /// </summary>
    private enum eSettings
    {
        eCameraValue,
        eTracesValue,
        eAlignmentValue,
        eRangeMarkersValue,
        egroundConditionsValue,
        eWindValue,
        eWindSpeedValue,
        eHumidityValue,
        eAltidudeValue,
        eTempInput,
        eCenterLineValue,
        eHandToggleValue,
        eBallSpinToggleValue,
        eDistanseToggleValue,
        eDistanseUnitValue,
        eSACameraValue,
        eLast
    }

}
