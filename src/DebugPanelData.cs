/*
 * Runs a Unity debug panel that shows, edits and stores a copy of the membership data held by
 * SecurityWrapperService, and also offers device and test actions. SignOnEvents must run first to
 * attach the button handlers. Show then pulls the service data into MMSDataStruct and copies it
 * into the panel controls, and each call to Update refreshes the shot counters and, while the
 * connection list is visible, rebuilds it every two seconds. Saving goes the other way:
 * SaveMMSFromPanelTo reads the controls back into a struct, and its ToString text is stored in
 * PlayerPrefs under "MMSData" or "DefaultMMSData". Emulator file paths are also kept in
 * PlayerPrefs, and the other buttons arm, disarm, connect, fire random test shots, send logs or
 * export a test PDF.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Security;
using DalviRelWrapper;
using UnityEngine;

/// <summary>
/// Serializable lets a Unity component that holds this object save its public fields, such as Ui
/// and the two data structs, and show them in the Inspector.
/// </summary>
[Serializable]
public class DebugPanelData
{
    /// <summary>
    /// Starts true and is set to true again by Show. OnMMSServerChanged clears it on the next popup
    /// change event and ignores that event, so only changes after the first one reach the rest of
    /// that handler.
    /// </summary>
    private bool _ignorePopupListEvent = true;

    /// <summary>
    /// Buttons are created on demand by UpdateConnectionPanel and reused on later rebuilds. Index i
    /// holds the button for the i-th box in the most recent listing, and the list only grows.
    /// </summary>
    private List<UIEventListener> _connectButtons = new List<UIEventListener>();
    public DebugPanelUI Ui;
    /// <summary>
    /// Working copy of the membership data. UpdateLocalMMSData fills it from the service,
    /// SetMMSDataValues shows it, and SaveChanges writes the controls back into it and stores it
    /// under "MMSData".
    /// </summary>
    public MMSDataStructForInspector MMSDataStruct;
    /// <summary>
    /// A separate struct that only OnSaveAsDefaultClick writes and only OnLoadDefaultClick reads,
    /// so saving or loading defaults never touches MMSDataStruct directly.
    /// </summary>
    public MMSDataStructForInspector DefaultMMSDataStruct;

    /// <summary>
    /// Only read here, when SetMMSDataValues copies it into the override toggle. SaveChanges stores
    /// the toggle's value as "OverrideMMS", not this field, and does not update this field.
    /// </summary>
    public bool OverrideMMSData;
    /// <summary>
    /// Created in SignOnEvents around OnMMSServerChanged. Hide removes this stored instance from
    /// the popup list's onChange list.
    /// </summary>
    private EventDelegate popUpListEventDelegate;

    /// <summary>
    /// Set by Hide and cleared by Show. While it is set, UpdateValues leaves the shot counters
    /// untouched. It starts false, so the counters refresh even before the first Show.
    /// </summary>
    private bool _isHidden;
    /// <summary>
    /// Time.time of the last connection-list rebuild or Show call. Update compares it with
    /// _updateInterval, in seconds.
    /// </summary>
    private float _prevUpdateTime;
    private float _updateInterval = 2.0f;

    /// <summary>
    /// Created on the first Test PDF click and reused on every later click.
    /// </summary>
    private SaPdfExportController saPdfExportController;

    /// <summary>
    /// Refreshes the counters on every call. Example: if Show ran at Time.time 10.0 and the
    /// connection panel is open, the first rebuild happens on the first call after 12.0, and the
    /// next one about two seconds after that.
    /// </summary>
    public void Update()
    {
        UpdateValues();
        if (Ui.ConnectionPanel.activeSelf && (Time.time - _prevUpdateTime > _updateInterval))
        {
            UpdateConnectionPanel();
            _prevUpdateTime = Time.time;
        }
    }

    /// <summary>
    /// Forwards to the static ShotsEmulatorController. No emulator path is passed from here.
    /// </summary>
    private void EmulateShots()
    {
        ShotsEmulatorController.EmulateShots();
    }

    /// <summary>
    /// Handlers are assigned with "=", so calling this again replaces each handler instead of
    /// adding a second one. It must run before the buttons respond, and before Hide, which removes
    /// popUpListEventDelegate.
    /// </summary>
    public void SignOnEvents()
    {
        Ui.ShowButton.onClick = OnShowButtonClicked;
        Ui.CloseButton.onClick = OnHideButtonClicked;
        Ui.SaveChangesButton.onClick = OnSaveChangesClick;
        Ui.SaveAsDefaultButton.onClick = OnSaveAsDefaultClick;
        Ui.LoadDefaultButton.onClick = OnLoadDefaultClick;
        Ui.SendCurrentLogsButton.onClick = OnSendCurrentLogsClick;
        Ui.SendPrevLogsButton.onClick = OnSendPreviousLogsClick;
        Ui.ArmBoxButton.onClick = OnArmBoxButtonClick;
        Ui.DisarmBoxButton.onClick = OnDisarmBoxButtonClick;
        Ui.MakeShotButton.onClick = OnMakeShotButtonClick;
        Ui.ConnectToButton.onClick = OnConnectToButtonClick;
        
        Ui.TestPDFButton.onClick = PdfTestClick;
        Ui.LoadMMSButton.onClick = OnLoadMMSButtonClick;

        Ui.SaveEmulatorButton.onClick = OnSaveEmulatorClicked;
        Ui.ResetEmulatorButton.onClick = OnResetEmulatorClicked;

        // The emulate-shots listener is wired the same way as the buttons, but the shots go
        // through EmulateShots rather than through the service.
        Ui.EmulateShotsEventListener.onClick = OnEmulateShotsClick;

        // Only the panel toggle button gets this parameter. The per-box buttons carry a box name
        // in their parameter, which OnConnectToDeviceClick reads.
        Ui.ConnectToButton.parameter = false;

        // The delegate is created here but not added to any onChange list in this class. Hide
        // removes it.
        popUpListEventDelegate = new EventDelegate(OnMMSServerChanged);
    }

    private void OnEmulateShotsClick(GameObject go)
    {
        EmulateShots();
    }

    /// <summary>
    /// Both default paths sit under Application.persistentDataPath with fixed file names. Passing
    /// null is fine because OnSaveEmulatorClicked ignores its argument.
    /// </summary>
    private void OnResetEmulatorClicked(GameObject go)
    {
        var input = Application.persistentDataPath + "/ShotsToEmulateInput.csv";
        var output = Application.persistentDataPath + "/ShotsToEmulateOutput.csv";

        Ui.EmulatorUiInput.value = input;
        Ui.EmulatorUiOutput.value = output;

        // Saving straight away makes the stored PlayerPrefs match the reset fields, so
        // LoadEmulatorValues finds both keys afterwards.
        OnSaveEmulatorClicked(null);
    }

    /// <summary>
    /// Stores the field text exactly as it is, even when empty. LoadEmulatorValues treats an empty
    /// stored value as missing and resets both paths.
    /// </summary>
    private void OnSaveEmulatorClicked(GameObject go)
    {
        PlayerPrefs.SetString("EmulatorInput", Ui.EmulatorUiInput.value);
        PlayerPrefs.SetString("EmulatorOutput", Ui.EmulatorUiOutput.value);
    }

    /// <summary>
    /// Shows the stored paths only when both keys hold non-empty text. If either one is missing,
    /// both fields are reset to the defaults and stored, so the input path and the output path are
    /// never taken from different sources.
    /// </summary>
    public void LoadEmulatorValues()
    {
        var input = PlayerPrefs.GetString("EmulatorInput");
        if (String.IsNullOrEmpty(input))
        {
            OnResetEmulatorClicked(null);
            OnSaveEmulatorClicked(null);
            return;
        }

        var output = PlayerPrefs.GetString("EmulatorOutput");
        if (String.IsNullOrEmpty(output))
        {
            OnResetEmulatorClicked(null);
            OnSaveEmulatorClicked(null);
            return;
        }

        // Reached only when both stored values are present, so the fields match PlayerPrefs.
        Ui.EmulatorUiInput.value = input;
        Ui.EmulatorUiOutput.value = output;
    }

    /// <summary>
    /// Sets the timer before the early return, so calling Show on a panel that is already visible
    /// still delays the next connection rebuild by the full interval.
    /// </summary>
    public void Show()
    {
        _prevUpdateTime = Time.time;
        // An already visible panel returns here, so its controls, including unsaved edits, are not
        // overwritten by a second Show.
        if (Ui.Panel.activeSelf)
        {
            return;
        }
        // Cleared before UpdateValues runs below, otherwise that call would skip the counters.
        _isHidden = false;
        _ignorePopupListEvent = true;
        Ui.Panel.SetActive(true);    
        // Must run before SetMMSDataValues so the controls show the service's current data. When
        // the service has no data or no flags, MMSDataStruct keeps whatever it held before.
        UpdateLocalMMSData();

        SetMMSDataValues(MMSDataStruct);
        UpdateValues();
    }

    /// <summary>
    /// Does not save edits. The controls keep their values while hidden, but the next Show replaces
    /// them with data from MMSDataStruct.
    /// </summary>
    public void Hide()
    {
        _isHidden = true;        
        // Uses the same delegate instance that SignOnEvents created, so this needs SignOnEvents to
        // have run.
        Ui.MMSServerPopupList.onChange.Remove(popUpListEventDelegate);

        EventDelegate.Remove(Ui.AutoConnectionToggle.onChange, OnAutoConnectionClicked);
        EventDelegate.Remove(Ui.AutoArmToggle.onChange, OnAutoArmClicked);
        
        Ui.Panel.SetActive(false);
    }

    /// <summary>
    /// Copies every field of the service's MMSData into MMSDataStruct. It changes nothing when the
    /// data or its FeatureFlags are null, so a partial copy never happens.
    /// </summary>
    private void UpdateLocalMMSData()
    {
        DalviRelWrapper.DalviRelSW.MMSData localMmsData = SecurityWrapperService.Instance.MMSData;
        if (localMmsData == null || localMmsData.FeatureFlags == null)
        {
            return;
        }

        // The raw flag bits are loaded into the named-flag object, and FeatureFlags is then
        // rebuilt from that object, so both views of the flags agree, just as at the end of
        // SaveMMSFromPanelTo.
        MMSDataStruct.mFeatureFlags.SetBitArray(localMmsData.FeatureFlags);
        MMSDataStruct.FeatureFlags = MMSDataStruct.mFeatureFlags.GetBitArray();
        MMSDataStruct.CustomerId = localMmsData.CustomerID;
        MMSDataStruct.DataFormatVersion = localMmsData.DataFormatVersion;
        MMSDataStruct.DeviceStatusFlag = localMmsData.DeviceStatusFlag;
        MMSDataStruct.EsnVerificationCode = localMmsData.ESNVerificationCode;
        MMSDataStruct.FirstUseDate = localMmsData.FirstUseDate;
        MMSDataStruct.GraceDays = localMmsData.GraceDays;
        MMSDataStruct.InitialRegistrationDate = localMmsData.InitialRegistrationDate;
        MMSDataStruct.MemberFirstName = localMmsData.MemberFirstName;
        MMSDataStruct.MemberLastName = localMmsData.MemberLastName;
        MMSDataStruct.MemberPhone = localMmsData.MemberPhone;
        MMSDataStruct.MembershipExpireDate = localMmsData.MembershipExpireDate;
        MMSDataStruct.MembershipPackDate = localMmsData.MembershipPackDate;
        MMSDataStruct.MembershipName = localMmsData.MembershipName;
        MMSDataStruct.MembershipType = localMmsData.MembershipType;
        MMSDataStruct.NewSystemGraceDays = localMmsData.NewSystemGraceDays;
        MMSDataStruct.NewUnit = localMmsData.NewUnit;
        MMSDataStruct.QuickAccessCode = localMmsData.QuickAccessCode;
        MMSDataStruct.Registered = localMmsData.Registered;
        MMSDataStruct.TotalShotsTaken = localMmsData.TotalShotsTaken;
        MMSDataStruct.TotalShotsTakenLastUpdatedDate = localMmsData.TotalShotsTakenLastUpdatedDate;
        MMSDataStruct.UnitType = localMmsData.UnitType;
    }

    /// <summary>
    /// Shows two counts side by side: the one inside the service's MMSData and the service's own
    /// TotalShotsTaken.
    /// </summary>
    private void UpdateValues()
    {
        if (Ui == null)
        {
            return;
        }

        if (_isHidden)
        {
            return;
        }

        // Without MMSData the device counter keeps its last text, while the local counter below is
        // still refreshed.
        if (SecurityWrapperService.Instance.MMSData != null)
        {
            Ui.DeviceTotalShotsCounter.text = SecurityWrapperService.Instance.MMSData.TotalShotsTaken.ToString();
        }
        Ui.LocalTotalShotsCounter.text = SecurityWrapperService.Instance.TotalShotsTaken.ToString();
    }

    /// <summary>
    /// Copies one data struct into the panel controls. Each toggle must stay paired with the same
    /// flag used in SaveMMSFromPanelTo, or a save would move a value to the wrong flag. Some
    /// pairings differ by name, such as ProfileClubsToggle with Profile_About and DalviRelFlag76 to
    /// 78 with named flags.
    /// </summary>
    private void SetMMSDataValues(MMSDataStructForInspector mms)
    {        
        // This toggle takes the class field rather than anything in mms, so loading the default
        // struct does not change the override setting.
        Ui.MMSDataToggles.OverrideMmsDataToggle.value=OverrideMMSData;
        Ui.MMSDataToggles.ModulePracticeToggle.value = mms.mFeatureFlags.Module_Practice;
        Ui.MMSDataToggles.ModuleChallengesToggle.value = mms.mFeatureFlags.Module_Challenges;
        Ui.MMSDataToggles.ModuleCoursePlayToggle.value = mms.mFeatureFlags.Module_CoursePlay;
        Ui.MMSDataToggles.ModuleGameImprovemenToggle.value = mms.mFeatureFlags.Module_GameImprovement;
        Ui.MMSDataToggles.ModuleProfileToggle.value = mms.mFeatureFlags.Module_Profile;
        Ui.MMSDataToggles.ModuleMenusToggle.value = mms.mFeatureFlags.Module_Menus;
        Ui.MMSDataToggles.ModuleSettingsToggle.value = mms.mFeatureFlags.Module_Settings;
        Ui.MMSDataToggles.ChallengesClosestToPinToggle.value = mms.mFeatureFlags.Challenges_ClosestToPin;
        Ui.MMSDataToggles.ChallengesLongDriveToggle.value = mms.mFeatureFlags.Challenges_LongDrive;
        Ui.MMSDataToggles.ChallengesTargetsToggle.value = mms.mFeatureFlags.Challenges_Targets;
        Ui.MMSDataToggles.ChallengesHitTheCartGuyToggle.value = mms.mFeatureFlags.Challenges_HitTheCartGuy;
        Ui.MMSDataToggles.ChallengesBreakingWindowsToggle.value = mms.mFeatureFlags.Challenges_BreakingWindows;
        Ui.MMSDataToggles.ChallengesBattleshipToggle.value = mms.mFeatureFlags.Challenges_Battleship;
        Ui.MMSDataToggles.MenusSessionHistoryToggle.value = mms.mFeatureFlags.Menus_SessionHistory;
        Ui.MMSDataToggles.MenusNumericDisplayToggle.value = mms.mFeatureFlags.Menus_NumericDisplay;
        Ui.MMSDataToggles.MenusSettingsToggle.value = mms.mFeatureFlags.Menus_Settings;
        Ui.MMSDataToggles.SettingsCameraAngleDynamicToggle.value = mms.mFeatureFlags.Settings_CameraAngle_Dynamic;
        Ui.MMSDataToggles.SettingsCameraAngleFirstPersonToggle.value = mms.mFeatureFlags.Settings_CameraAngle_FirstPerson;
        Ui.MMSDataToggles.SettingsCameraAngleDownRangeToggle.value = mms.mFeatureFlags.Settings_CameraAngle_DownRange;
        Ui.MMSDataToggles.SettingsCameraAngleFollowTheBallToggle.value = mms.mFeatureFlags.Settings_CameraAngle_FollowTheBall;
        Ui.MMSDataToggles.SettingsCameraAngle45DegreeToggle.value = mms.mFeatureFlags.Settings_CameraAngle_45Degree;
        Ui.MMSDataToggles.SettingsTracersAllShotsToggle.value = mms.mFeatureFlags.Settings_Tracers_AllShots;
        Ui.MMSDataToggles.SettingsTracersLast5Toggle.value = mms.mFeatureFlags.Settings_Tracers_Last5;
        Ui.MMSDataToggles.SettingsTracersSingleShotToggle.value = mms.mFeatureFlags.Settings_Tracers_SingleShot;
        Ui.MMSDataToggles.SettingsGroundConditionsNormalToggle.value = mms.mFeatureFlags.Settings_GroundConditions_Normal;
        Ui.MMSDataToggles.SettingsGroundConditionsSoftToggle.value = mms.mFeatureFlags.Settings_GroundConditions_Soft;
        Ui.MMSDataToggles.SettingsGroundConditionsFirmToggle.value = mms.mFeatureFlags.Settings_GroundConditions_Firm;
        Ui.MMSDataToggles.SettingsEnvironmentalWindToggle.value = mms.mFeatureFlags.Settings_Environmental_Wind;
        Ui.MMSDataToggles.SettingsEnvironmentalHumidityToggle.value = mms.mFeatureFlags.Settings_Environmental_Humidity;
        Ui.MMSDataToggles.SettingsEnvironmentalAltitudeToggle.value = mms.mFeatureFlags.Settings_Environmental_Altitude;
        Ui.MMSDataToggles.SettingsGolferOrientationToggle.value = mms.mFeatureFlags.Settings_GolferOrientation;
        Ui.MMSDataToggles.SettingsSideSpinSideAxisToggle.value = mms.mFeatureFlags.Settings_SideSpinSideAxis;
        Ui.MMSDataToggles.ProfileMainToggle.value = mms.mFeatureFlags.Profile_Main;
        Ui.MMSDataToggles.ProfileHistoryToggle.value = mms.mFeatureFlags.Profile_History;
        Ui.MMSDataToggles.ProfileClubsToggle.value = mms.mFeatureFlags.Profile_About;
        Ui.MMSDataToggles.ProfileStatsToggle.value = mms.mFeatureFlags.Profile_Stats;
        Ui.MMSDataToggles.ProfileSelviZo360LinkToggle.value = mms.mFeatureFlags.Profile_SelviZo360Link;
        Ui.MMSDataToggles.CoursePlayWGTCTTHSingleToggle.value = mms.mFeatureFlags.CoursePlay_WGT_CTTH_SingleCourse;
        Ui.MMSDataToggles.CoursePlayWGTCTTHAllToggle.value = mms.mFeatureFlags.CoursePlay_WGT_CTTH_AllCourses;
        Ui.MMSDataToggles.CoursePlayWGTStrokePlayAllToggle.value = mms.mFeatureFlags.CoursePlay_WGT_StrokePlay_AllCourses;
        Ui.MMSDataToggles.CoursePlayWGTFeatureFlag1Toggle.value = mms.mFeatureFlags.CoursePlay_WGT_FeatureFlag1;
        Ui.MMSDataToggles.CoursePlayWGTFeatureFlag2Toggle.value = mms.mFeatureFlags.CoursePlay_WGT_FeatureFlag2;
        Ui.MMSDataToggles.CoursePlayTruGolfTeaserWareToggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_TeaserWare;
        Ui.MMSDataToggles.CoursePlayTruGolfConsumerSubscriptionToggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_ConsumerSubscription;
        Ui.MMSDataToggles.CoursePlayTruGolfCommercialSubscriptionToggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_CommercialSubscribtion;
        Ui.MMSDataToggles.CoursePlayTruGolfFutureToggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_Future;
        Ui.MMSDataToggles.CoursePlayTruGolfStandardPack0Toggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_StandardPack0;
        Ui.MMSDataToggles.CoursePlayTruGolfCoursePack1Toggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack1;
        Ui.MMSDataToggles.CoursePlayTruGolfCoursePack2Toggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack2;
        Ui.MMSDataToggles.CoursePlayTruGolfCoursePack3Toggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack3;
        Ui.MMSDataToggles.CoursePlayTruGolfCoursePack4Toggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack4;
        Ui.MMSDataToggles.CoursePlayTruGolfCoursePack5Toggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack5;
        Ui.MMSDataToggles.CoursePlayTruGolfCoursePack6Toggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack6;
        Ui.MMSDataToggles.CoursePlayTruGolfCoursePack7Toggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack7;
        Ui.MMSDataToggles.CoursePlayTruGolfCoursePack8Toggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack8;
        Ui.MMSDataToggles.CoursePlayTruGolfCoursePack9Toggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack9_future;
        Ui.MMSDataToggles.CoursePlayTruGolfCoursePack10Toggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack10_future;
        Ui.MMSDataToggles.CoursePlayTruGolfCoursePack11Toggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack11_future;
        Ui.MMSDataToggles.CoursePlayTruGolfCoursePack12Toggle.value = mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack12_future;
        Ui.MMSDataToggles.GameImprovementFittingCenterToggle.value = mms.mFeatureFlags.GameImprovement_FittingCenter;
        Ui.MMSDataToggles.GameImprovementSkyProToggle.value = mms.mFeatureFlags.GameImprovement_SkyPro;
        Ui.MMSDataToggles.CoursePlayPerfectGolfConsumerMembershipToggle.value = mms.mFeatureFlags.CoursePlay_PerfectGolf_ConsumerMembership;
        Ui.MMSDataToggles.CoursePlayPerfectGolfFeatureFlag1Toggle.value = mms.mFeatureFlags.CoursePlay_PerfectGolf_FutureFlag1;
        Ui.MMSDataToggles.CoursePlayPerfectGolfFeatureFlag2Toggle.value = mms.mFeatureFlags.CoursePlay_PerfectGolf_FutureFlag2;
        Ui.MMSDataToggles.CoursePlayPerfectGolfFeatureFlag3Toggle.value = mms.mFeatureFlags.CoursePlay_PerfectGolf_FutureFlag3;
        Ui.MMSDataToggles.CoursePlayProTeeUnitedFullToggle.value = mms.mFeatureFlags.CoursePlay_ProTeeUnited_FullMembershipNoRestrictions;
        Ui.MMSDataToggles.CoursePlayProTeeUnitedFeatureFlag1Toggle.value = mms.mFeatureFlags.CoursePlay_ProTeeUnited_FutureFlag1;
        Ui.MMSDataToggles.CoursePlayProTeeUnitedFeatureFlag2Toggle.value = mms.mFeatureFlags.CoursePlay_ProTeeUnited_FutureFlag2;
        Ui.MMSDataToggles.CoursePlayProTeeUnitedFeatureFlag3Toggle.value = mms.mFeatureFlags.CoursePlay_ProTeeUnited_FutureFlag3;
        Ui.MMSDataToggles.CoursePlayProTeeUnitedFeatureFlag4Toggle.value = mms.mFeatureFlags.CoursePlay_ProTeeUnited_FutureFlag4;
        Ui.MMSDataToggles.CoursePlayProTeeUnitedFeatureFlag5Toggle.value = mms.mFeatureFlags.CoursePlay_ProTeeUnited_FutureFlag5;
        Ui.MMSDataToggles.CoursePlayTBD1Toggle.value = mms.mFeatureFlags.CoursePlay_TBD_1;
        Ui.MMSDataToggles.CoursePlayTBD2Toggle.value = mms.mFeatureFlags.CoursePlay_TBD_2;
        Ui.MMSDataToggles.CoursePlayTBD3Toggle.value = mms.mFeatureFlags.CoursePlay_TBD_3;
        Ui.MMSDataToggles.CoursePlayTBD4Toggle.value = mms.mFeatureFlags.CoursePlay_TBD_4;
        Ui.MMSDataToggles.ModuleClubCompareToggle.value = mms.mFeatureFlags.Module_ClubCompare;
        Ui.MMSDataToggles.DalviRelFlag76Toggle.value = mms.mFeatureFlags.Watch_Me;
        Ui.MMSDataToggles.DalviRelFlag77Toggle.value = mms.mFeatureFlags.GameImprovement_SkillsAssessment;
        Ui.MMSDataToggles.DalviRelFlag78Toggle.value = mms.mFeatureFlags.Settings_SkillsAssessmentExportEnabled;
        Ui.MMSDataToggles.DalviRelFlag79Toggle.value = mms.mFeatureFlags.DalviRelFlag79;
        Ui.MMSDataToggles.DalviRelFlag80Toggle.value = mms.mFeatureFlags.DalviRelFlag80;
        Ui.MMSDataToggles.DalviRelFlag81Toggle.value = mms.mFeatureFlags.DalviRelFlag81;
        Ui.MMSDataToggles.DalviRelFlag82Toggle.value = mms.mFeatureFlags.DalviRelFlag82;
        Ui.MMSDataToggles.DalviRelFlag83Toggle.value = mms.mFeatureFlags.DalviRelFlag83;
        Ui.MMSDataToggles.DalviRelFlag84Toggle.value = mms.mFeatureFlags.DalviRelFlag84;
        Ui.MMSDataToggles.DalviRelFlag85Toggle.value = mms.mFeatureFlags.DalviRelFlag85;
        Ui.MMSDataToggles.DalviRelFlag86Toggle.value = mms.mFeatureFlags.DalviRelFlag86;
        Ui.MMSDataToggles.DalviRelFlag87Toggle.value = mms.mFeatureFlags.DalviRelFlag87;
        Ui.MMSDataToggles.DalviRelFlag88Toggle.value = mms.mFeatureFlags.DalviRelFlag88;
        Ui.MMSDataToggles.DalviRelFlag89Toggle.value = mms.mFeatureFlags.DalviRelFlag89;
        Ui.MMSDataToggles.DalviRelFlag90Toggle.value = mms.mFeatureFlags.DalviRelFlag90;
        Ui.MMSDataToggles.DalviRelFlag91Toggle.value = mms.mFeatureFlags.DalviRelFlag91;
        Ui.MMSDataToggles.DalviRelFlag92Toggle.value = mms.mFeatureFlags.DalviRelFlag92;
        Ui.MMSDataToggles.DalviRelFlag93Toggle.value = mms.mFeatureFlags.DalviRelFlag93;
        Ui.MMSDataToggles.DalviRelFlag94Toggle.value = mms.mFeatureFlags.DalviRelFlag94;
        Ui.MMSDataToggles.DalviRelFlag95Toggle.value = mms.mFeatureFlags.DalviRelFlag95;
        Ui.MMSDataToggles.DalviRelFlag96Toggle.value = mms.mFeatureFlags.DalviRelFlag96;
        Ui.MMSDataToggles.DalviRelFlag97Toggle.value = mms.mFeatureFlags.DalviRelFlag97;
        Ui.MMSDataToggles.DalviRelFlag98Toggle.value = mms.mFeatureFlags.DalviRelFlag98;
        Ui.MMSDataToggles.DalviRelFlag99Toggle.value = mms.mFeatureFlags.DalviRelFlag99;
        Ui.MMSDataToggles.DalviRelFlag100Toggle.value = mms.mFeatureFlags.DalviRelFlag100;
        Ui.MMSDataToggles.DalviRelFlag101Toggle.value = mms.mFeatureFlags.DalviRelFlag101;
        Ui.MMSDataToggles.DalviRelFlag102Toggle.value = mms.mFeatureFlags.DalviRelFlag102;
        Ui.MMSDataToggles.DalviRelFlag103Toggle.value = mms.mFeatureFlags.DalviRelFlag103;
        Ui.MMSDataToggles.DalviRelFlag104Toggle.value = mms.mFeatureFlags.DalviRelFlag104;
        Ui.MMSDataToggles.DalviRelFlag105Toggle.value = mms.mFeatureFlags.DalviRelFlag105;
        Ui.MMSDataToggles.DalviRelFlag106Toggle.value = mms.mFeatureFlags.DalviRelFlag106;
        Ui.MMSDataToggles.DalviRelFlag107Toggle.value = mms.mFeatureFlags.DalviRelFlag107;
        Ui.MMSDataToggles.DalviRelFlag108Toggle.value = mms.mFeatureFlags.DalviRelFlag108;
        Ui.MMSDataToggles.DalviRelFlag109Toggle.value = mms.mFeatureFlags.DalviRelFlag109;
        Ui.MMSDataToggles.DalviRelFlag110Toggle.value = mms.mFeatureFlags.DalviRelFlag110;
        Ui.MMSDataToggles.DalviRelFlag111Toggle.value = mms.mFeatureFlags.DalviRelFlag111;
        // Registered and NewUnit are plain fields of the struct, not part of mFeatureFlags, so the
        // bit array does not carry them.
        Ui.MMSDataToggles.RegisteredToggle.value = mms.Registered;
        Ui.MMSDataToggles.NewUnitToggle.value = mms.NewUnit;


        // Dates go through the string properties, and null becomes empty so the input shows blank.
        // LastLicenseCheckDateInput is paired with SMembershipPackDate here and in
        // SaveMMSFromPanelTo.
        Ui.MMSDataInputs.LastLicenseCheckDateInput.value = mms.SMembershipPackDate ?? string.Empty;
        Ui.MMSDataInputs.ExpirationDateInput.value = mms.SMembershipExpireDate ?? string.Empty;
        Ui.MMSDataInputs.InitialRegistrationDateInput.value = mms.SInitialRegistrationDate ?? string.Empty;
        Ui.MMSDataInputs.FirstUseDateInput.value = mms.SFirstUseDate ?? string.Empty;
        Ui.MMSDataInputs.TotalShotsSaveDateInput.value = mms.STotalShotsTakenLastUpdatedDate ?? string.Empty;
        // Numeric fields are shown as text and parsed back on save by ConvertToInt, so a value
        // survives a round trip only if it fits the field's type.
        Ui.MMSDataInputs.CustomerIdInput.value = mms.CustomerId.ToString();
        Ui.MMSDataInputs.MembershipTypeInput.value = mms.MembershipType.ToString();
        Ui.MMSDataInputs.MembershipNameInput.value = mms.MembershipName ?? string.Empty;
        Ui.MMSDataInputs.UnitTypeInput.value = mms.UnitType ?? string.Empty;
        Ui.MMSDataInputs.QuickAccessCodeInput.value = mms.QuickAccessCode ?? string.Empty;
        Ui.MMSDataInputs.MemberFirstNameInput.value = mms.MemberFirstName ?? string.Empty;
        Ui.MMSDataInputs.MemberLastNameInput.value = mms.MemberLastName ?? string.Empty;
        Ui.MMSDataInputs.MemberPhoneInput.value = mms.MemberPhone ?? string.Empty;
        Ui.MMSDataInputs.EsnVerificationCodeInput.value = mms.EsnVerificationCode ?? string.Empty;
        Ui.MMSDataInputs.DeviceStatusInput.value = mms.DeviceStatusFlag.ToString();
        Ui.MMSDataInputs.GraceDaysInput.value = mms.GraceDays.ToString();
        Ui.MMSDataInputs.NewSystemGraceDaysInput.value = mms.NewSystemGraceDays.ToString();
        Ui.MMSDataInputs.TotalShotsTakenInput.value = mms.TotalShotsTaken.ToString();

    }

    /// <summary>
    /// Reverse of SetMMSDataValues: it writes each named flag on mFeatureFlags, then the plain
    /// fields, and finally rebuilds FeatureFlags. It never reads the override toggle; SaveChanges
    /// stores that separately.
    /// </summary>
    private void SaveMMSFromPanelTo(MMSDataStructForInspector mms)
    {
        mms.mFeatureFlags.Module_Practice = Ui.MMSDataToggles.ModulePracticeToggle.value;
        mms.mFeatureFlags.Module_Challenges = Ui.MMSDataToggles.ModuleChallengesToggle.value;
        mms.mFeatureFlags.Module_CoursePlay = Ui.MMSDataToggles.ModuleCoursePlayToggle.value;
        mms.mFeatureFlags.Module_GameImprovement = Ui.MMSDataToggles.ModuleGameImprovemenToggle.value;
        mms.mFeatureFlags.Module_Profile = Ui.MMSDataToggles.ModuleProfileToggle.value;
        mms.mFeatureFlags.Module_Menus = Ui.MMSDataToggles.ModuleMenusToggle.value;
        mms.mFeatureFlags.Module_Settings = Ui.MMSDataToggles.ModuleSettingsToggle.value;
        mms.mFeatureFlags.Challenges_ClosestToPin = Ui.MMSDataToggles.ChallengesClosestToPinToggle.value;
        mms.mFeatureFlags.Challenges_LongDrive = Ui.MMSDataToggles.ChallengesLongDriveToggle.value;
        mms.mFeatureFlags.Challenges_Targets = Ui.MMSDataToggles.ChallengesTargetsToggle.value;
        mms.mFeatureFlags.Challenges_HitTheCartGuy = Ui.MMSDataToggles.ChallengesHitTheCartGuyToggle.value;
        mms.mFeatureFlags.Challenges_BreakingWindows = Ui.MMSDataToggles.ChallengesBreakingWindowsToggle.value;
        mms.mFeatureFlags.Challenges_Battleship = Ui.MMSDataToggles.ChallengesBattleshipToggle.value;
        mms.mFeatureFlags.Menus_SessionHistory = Ui.MMSDataToggles.MenusSessionHistoryToggle.value;
        mms.mFeatureFlags.Menus_NumericDisplay = Ui.MMSDataToggles.MenusNumericDisplayToggle.value;
        mms.mFeatureFlags.Menus_Settings = Ui.MMSDataToggles.MenusSettingsToggle.value;
        mms.mFeatureFlags.Settings_CameraAngle_Dynamic = Ui.MMSDataToggles.SettingsCameraAngleDynamicToggle.value;
        mms.mFeatureFlags.Settings_CameraAngle_FirstPerson = Ui.MMSDataToggles.SettingsCameraAngleFirstPersonToggle.value;
        mms.mFeatureFlags.Settings_CameraAngle_DownRange = Ui.MMSDataToggles.SettingsCameraAngleDownRangeToggle.value;
        mms.mFeatureFlags.Settings_CameraAngle_FollowTheBall = Ui.MMSDataToggles.SettingsCameraAngleFollowTheBallToggle.value;
        mms.mFeatureFlags.Settings_CameraAngle_45Degree = Ui.MMSDataToggles.SettingsCameraAngle45DegreeToggle.value;
        mms.mFeatureFlags.Settings_Tracers_AllShots = Ui.MMSDataToggles.SettingsTracersAllShotsToggle.value;
        mms.mFeatureFlags.Settings_Tracers_Last5 = Ui.MMSDataToggles.SettingsTracersLast5Toggle.value;
        mms.mFeatureFlags.Settings_Tracers_SingleShot = Ui.MMSDataToggles.SettingsTracersSingleShotToggle.value;
        mms.mFeatureFlags.Settings_GroundConditions_Normal = Ui.MMSDataToggles.SettingsGroundConditionsNormalToggle.value;
        mms.mFeatureFlags.Settings_GroundConditions_Soft = Ui.MMSDataToggles.SettingsGroundConditionsSoftToggle.value;
        mms.mFeatureFlags.Settings_GroundConditions_Firm = Ui.MMSDataToggles.SettingsGroundConditionsFirmToggle.value;
        mms.mFeatureFlags.Settings_Environmental_Wind = Ui.MMSDataToggles.SettingsEnvironmentalWindToggle.value;
        mms.mFeatureFlags.Settings_Environmental_Humidity = Ui.MMSDataToggles.SettingsEnvironmentalHumidityToggle.value;
        mms.mFeatureFlags.Settings_Environmental_Altitude = Ui.MMSDataToggles.SettingsEnvironmentalAltitudeToggle.value;
        mms.mFeatureFlags.Settings_GolferOrientation = Ui.MMSDataToggles.SettingsGolferOrientationToggle.value;
        mms.mFeatureFlags.Settings_SideSpinSideAxis = Ui.MMSDataToggles.SettingsSideSpinSideAxisToggle.value;
        mms.mFeatureFlags.Profile_Main = Ui.MMSDataToggles.ProfileMainToggle.value;
        mms.mFeatureFlags.Profile_History = Ui.MMSDataToggles.ProfileHistoryToggle.value;
        mms.mFeatureFlags.Profile_About = Ui.MMSDataToggles.ProfileClubsToggle.value;
        mms.mFeatureFlags.Profile_Stats = Ui.MMSDataToggles.ProfileStatsToggle.value;
        mms.mFeatureFlags.Profile_SelviZo360Link = Ui.MMSDataToggles.ProfileSelviZo360LinkToggle.value;
        mms.mFeatureFlags.CoursePlay_WGT_CTTH_SingleCourse = Ui.MMSDataToggles.CoursePlayWGTCTTHSingleToggle.value;
        mms.mFeatureFlags.CoursePlay_WGT_CTTH_AllCourses = Ui.MMSDataToggles.CoursePlayWGTCTTHAllToggle.value;
        mms.mFeatureFlags.CoursePlay_WGT_StrokePlay_AllCourses = Ui.MMSDataToggles.CoursePlayWGTStrokePlayAllToggle.value;
        mms.mFeatureFlags.CoursePlay_WGT_FeatureFlag1 = Ui.MMSDataToggles.CoursePlayWGTFeatureFlag1Toggle.value;
        mms.mFeatureFlags.CoursePlay_WGT_FeatureFlag2 = Ui.MMSDataToggles.CoursePlayWGTFeatureFlag2Toggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_TeaserWare = Ui.MMSDataToggles.CoursePlayTruGolfTeaserWareToggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_ConsumerSubscription = Ui.MMSDataToggles.CoursePlayTruGolfConsumerSubscriptionToggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_CommercialSubscribtion = Ui.MMSDataToggles.CoursePlayTruGolfCommercialSubscriptionToggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_Future = Ui.MMSDataToggles.CoursePlayTruGolfFutureToggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_StandardPack0 = Ui.MMSDataToggles.CoursePlayTruGolfStandardPack0Toggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack1 = Ui.MMSDataToggles.CoursePlayTruGolfCoursePack1Toggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack2 = Ui.MMSDataToggles.CoursePlayTruGolfCoursePack2Toggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack3 = Ui.MMSDataToggles.CoursePlayTruGolfCoursePack3Toggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack4 = Ui.MMSDataToggles.CoursePlayTruGolfCoursePack4Toggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack5 = Ui.MMSDataToggles.CoursePlayTruGolfCoursePack5Toggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack6 = Ui.MMSDataToggles.CoursePlayTruGolfCoursePack6Toggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack7 = Ui.MMSDataToggles.CoursePlayTruGolfCoursePack7Toggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack8 = Ui.MMSDataToggles.CoursePlayTruGolfCoursePack8Toggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack9_future = Ui.MMSDataToggles.CoursePlayTruGolfCoursePack9Toggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack10_future = Ui.MMSDataToggles.CoursePlayTruGolfCoursePack10Toggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack11_future = Ui.MMSDataToggles.CoursePlayTruGolfCoursePack11Toggle.value;
        mms.mFeatureFlags.CoursePlay_TruGolf_CoursePack12_future = Ui.MMSDataToggles.CoursePlayTruGolfCoursePack12Toggle.value;
        mms.mFeatureFlags.GameImprovement_FittingCenter = Ui.MMSDataToggles.GameImprovementFittingCenterToggle.value;
        mms.mFeatureFlags.GameImprovement_SkyPro = Ui.MMSDataToggles.GameImprovementSkyProToggle.value;
        mms.mFeatureFlags.CoursePlay_PerfectGolf_ConsumerMembership = Ui.MMSDataToggles.CoursePlayPerfectGolfConsumerMembershipToggle.value;
        mms.mFeatureFlags.CoursePlay_PerfectGolf_FutureFlag1 = Ui.MMSDataToggles.CoursePlayPerfectGolfFeatureFlag1Toggle.value;
        mms.mFeatureFlags.CoursePlay_PerfectGolf_FutureFlag2 = Ui.MMSDataToggles.CoursePlayPerfectGolfFeatureFlag2Toggle.value;
        mms.mFeatureFlags.CoursePlay_PerfectGolf_FutureFlag3 = Ui.MMSDataToggles.CoursePlayPerfectGolfFeatureFlag3Toggle.value;
        mms.mFeatureFlags.CoursePlay_ProTeeUnited_FullMembershipNoRestrictions = Ui.MMSDataToggles.CoursePlayProTeeUnitedFullToggle.value;
        mms.mFeatureFlags.CoursePlay_ProTeeUnited_FutureFlag1 = Ui.MMSDataToggles.CoursePlayProTeeUnitedFeatureFlag1Toggle.value;
        mms.mFeatureFlags.CoursePlay_ProTeeUnited_FutureFlag2 = Ui.MMSDataToggles.CoursePlayProTeeUnitedFeatureFlag2Toggle.value;
        mms.mFeatureFlags.CoursePlay_ProTeeUnited_FutureFlag3 = Ui.MMSDataToggles.CoursePlayProTeeUnitedFeatureFlag3Toggle.value;
        mms.mFeatureFlags.CoursePlay_ProTeeUnited_FutureFlag4 = Ui.MMSDataToggles.CoursePlayProTeeUnitedFeatureFlag4Toggle.value;
        mms.mFeatureFlags.CoursePlay_ProTeeUnited_FutureFlag5 = Ui.MMSDataToggles.CoursePlayProTeeUnitedFeatureFlag5Toggle.value;
        mms.mFeatureFlags.CoursePlay_TBD_1 = Ui.MMSDataToggles.CoursePlayTBD1Toggle.value;
        mms.mFeatureFlags.CoursePlay_TBD_2 = Ui.MMSDataToggles.CoursePlayTBD2Toggle.value;
        mms.mFeatureFlags.CoursePlay_TBD_3 = Ui.MMSDataToggles.CoursePlayTBD3Toggle.value;
        mms.mFeatureFlags.CoursePlay_TBD_4 = Ui.MMSDataToggles.CoursePlayTBD4Toggle.value;
        mms.mFeatureFlags.Module_ClubCompare = Ui.MMSDataToggles.ModuleClubCompareToggle.value;
        mms.mFeatureFlags.Watch_Me = Ui.MMSDataToggles.DalviRelFlag76Toggle.value;
        mms.mFeatureFlags.GameImprovement_SkillsAssessment = Ui.MMSDataToggles.DalviRelFlag77Toggle.value;
        mms.mFeatureFlags.Settings_SkillsAssessmentExportEnabled = Ui.MMSDataToggles.DalviRelFlag78Toggle.value;
        mms.mFeatureFlags.DalviRelFlag79 = Ui.MMSDataToggles.DalviRelFlag79Toggle.value;
        mms.mFeatureFlags.DalviRelFlag80 = Ui.MMSDataToggles.DalviRelFlag80Toggle.value;
        mms.mFeatureFlags.DalviRelFlag81 = Ui.MMSDataToggles.DalviRelFlag81Toggle.value;
        mms.mFeatureFlags.DalviRelFlag82 = Ui.MMSDataToggles.DalviRelFlag82Toggle.value;
        mms.mFeatureFlags.DalviRelFlag83 = Ui.MMSDataToggles.DalviRelFlag83Toggle.value;
        mms.mFeatureFlags.DalviRelFlag84 = Ui.MMSDataToggles.DalviRelFlag84Toggle.value;
        mms.mFeatureFlags.DalviRelFlag85 = Ui.MMSDataToggles.DalviRelFlag85Toggle.value;
        mms.mFeatureFlags.DalviRelFlag86 = Ui.MMSDataToggles.DalviRelFlag86Toggle.value;
        mms.mFeatureFlags.DalviRelFlag87 = Ui.MMSDataToggles.DalviRelFlag87Toggle.value;
        mms.mFeatureFlags.DalviRelFlag88 = Ui.MMSDataToggles.DalviRelFlag88Toggle.value;
        mms.mFeatureFlags.DalviRelFlag89 = Ui.MMSDataToggles.DalviRelFlag89Toggle.value;
        mms.mFeatureFlags.DalviRelFlag90 = Ui.MMSDataToggles.DalviRelFlag90Toggle.value;
        mms.mFeatureFlags.DalviRelFlag91 = Ui.MMSDataToggles.DalviRelFlag91Toggle.value;
        mms.mFeatureFlags.DalviRelFlag92 = Ui.MMSDataToggles.DalviRelFlag92Toggle.value;
        mms.mFeatureFlags.DalviRelFlag93 = Ui.MMSDataToggles.DalviRelFlag93Toggle.value;
        mms.mFeatureFlags.DalviRelFlag94 = Ui.MMSDataToggles.DalviRelFlag94Toggle.value;
        mms.mFeatureFlags.DalviRelFlag95 = Ui.MMSDataToggles.DalviRelFlag95Toggle.value;
        mms.mFeatureFlags.DalviRelFlag96 = Ui.MMSDataToggles.DalviRelFlag96Toggle.value;
        mms.mFeatureFlags.DalviRelFlag97 = Ui.MMSDataToggles.DalviRelFlag97Toggle.value;
        mms.mFeatureFlags.DalviRelFlag98 = Ui.MMSDataToggles.DalviRelFlag98Toggle.value;
        mms.mFeatureFlags.DalviRelFlag99 = Ui.MMSDataToggles.DalviRelFlag99Toggle.value;
        mms.mFeatureFlags.DalviRelFlag100 = Ui.MMSDataToggles.DalviRelFlag100Toggle.value;
        mms.mFeatureFlags.DalviRelFlag101 = Ui.MMSDataToggles.DalviRelFlag101Toggle.value;
        mms.mFeatureFlags.DalviRelFlag102 = Ui.MMSDataToggles.DalviRelFlag102Toggle.value;
        mms.mFeatureFlags.DalviRelFlag103 = Ui.MMSDataToggles.DalviRelFlag103Toggle.value;
        mms.mFeatureFlags.DalviRelFlag104 = Ui.MMSDataToggles.DalviRelFlag104Toggle.value;
        mms.mFeatureFlags.DalviRelFlag105 = Ui.MMSDataToggles.DalviRelFlag105Toggle.value;
        mms.mFeatureFlags.DalviRelFlag106 = Ui.MMSDataToggles.DalviRelFlag106Toggle.value;
        mms.mFeatureFlags.DalviRelFlag107 = Ui.MMSDataToggles.DalviRelFlag107Toggle.value;
        mms.mFeatureFlags.DalviRelFlag108 = Ui.MMSDataToggles.DalviRelFlag108Toggle.value;
        mms.mFeatureFlags.DalviRelFlag109 = Ui.MMSDataToggles.DalviRelFlag109Toggle.value;
        mms.mFeatureFlags.DalviRelFlag110 = Ui.MMSDataToggles.DalviRelFlag110Toggle.value;
        mms.mFeatureFlags.DalviRelFlag111 = Ui.MMSDataToggles.DalviRelFlag111Toggle.value;
        mms.Registered = Ui.MMSDataToggles.RegisteredToggle.value;
        mms.NewUnit = Ui.MMSDataToggles.NewUnitToggle.value;

        // Date text is copied exactly as typed, with no parsing or format check here.
        mms.SMembershipPackDate = Ui.MMSDataInputs.LastLicenseCheckDateInput.value;
        mms.SMembershipExpireDate = Ui.MMSDataInputs.ExpirationDateInput.value;
        mms.SInitialRegistrationDate = Ui.MMSDataInputs.InitialRegistrationDateInput.value;
        mms.SFirstUseDate = Ui.MMSDataInputs.FirstUseDateInput.value;
        mms.STotalShotsTakenLastUpdatedDate = Ui.MMSDataInputs.TotalShotsSaveDateInput.value;
        // Text that isn't a whole number becomes 0 through ConvertToInt, for example "abc" gives a
        // CustomerId of 0.
        mms.CustomerId = ConvertToInt(Ui.MMSDataInputs.CustomerIdInput.value);
        // In an unchecked context the byte cast keeps only the low 8 bits: "300" gives 44 and "-1"
        // gives 255.
        mms.MembershipType = (byte)ConvertToInt(Ui.MMSDataInputs.MembershipTypeInput.value);
        mms.MembershipName = Ui.MMSDataInputs.MembershipNameInput.value;
        mms.UnitType = Ui.MMSDataInputs.UnitTypeInput.value;
        mms.QuickAccessCode = Ui.MMSDataInputs.QuickAccessCodeInput.value;
        mms.MemberFirstName = Ui.MMSDataInputs.MemberFirstNameInput.value;
        mms.MemberLastName = Ui.MMSDataInputs.MemberLastNameInput.value;
        mms.MemberPhone = Ui.MMSDataInputs.MemberPhoneInput.value;
        mms.EsnVerificationCode = Ui.MMSDataInputs.EsnVerificationCodeInput.value;
        mms.DeviceStatusFlag = (byte)ConvertToInt(Ui.MMSDataInputs.DeviceStatusInput.value);
        // The short cast wraps in the same way: "40000" gives -25536, that is 40000 minus 65536.
        mms.GraceDays = (short)ConvertToInt(Ui.MMSDataInputs.GraceDaysInput.value);
        mms.NewSystemGraceDays = (short)ConvertToInt(Ui.MMSDataInputs.NewSystemGraceDaysInput.value);
        mms.TotalShotsTaken = (short)ConvertToInt(Ui.MMSDataInputs.TotalShotsTakenInput.value);
        // Must stay last so the rebuilt FeatureFlags include every flag set above. Without it,
        // FeatureFlags would keep the values it had before the save.
        mms.FeatureFlags = mms.mFeatureFlags.GetBitArray();
    }

    /// <summary>
    /// The struct is filled from the controls before ToString runs, so the stored text reflects the
    /// current controls. The override toggle is stored as 1 or 0 under its own key.
    /// </summary>
    private void SaveChanges()
    {
        SaveMMSFromPanelTo(MMSDataStruct);
        string mmsDataStructString = MMSDataStruct.ToString();
        PlayerPrefs.SetString("MMSData", mmsDataStructString);
        PlayerPrefs.SetInt("OverrideMMS", Ui.MMSDataToggles.OverrideMmsDataToggle.value ? 1 : 0);
    }

    /// <summary>
    /// Int32.TryParse fails on null, empty, non-numeric or out-of-range text and then gives 0. For
    /// example "12" gives 12, while "" or "3000000000" gives 0.
    /// </summary>
    private int ConvertToInt(string value)
    {
        int result;
        bool success = Int32.TryParse(value, out result);
        return success ? result : 0;
    }

    /// <summary>
    /// Hides every button first so buttons left over from a longer previous list disappear. A box
    /// without a button yet gets a new one in the connection panel; the onClick assignment replaces
    /// any earlier handler.
    /// </summary>
    private void UpdateConnectionPanel()
    {
        for (var i = 0; i < _connectButtons.Count; i++)
        {
            NGUITools.SetActive(_connectButtons[i].gameObject, false);
        }
        // The service's list is read again on each rebuild, so boxes that appear or disappear show
        // up at the next interval.
        var boxList = SecurityWrapperService.Instance.BoxList;
        var buttonNumber = 0;
        foreach (RIPECommBoxDataParamsType item in boxList)
        {
            // The counter only equals Count when every existing button is already in use. Example:
            // with 2 buttons and 3 boxes, buttons 0 and 1 are reused and button 2 is created, so
            // indexes keep matching.
            if (buttonNumber == _connectButtons.Count)
            {
                // Each new button is a bare GameObject carrying a UIEventListener for clicks and a
                // UILabel for the box name, placed under the connection panel.
                var button = new GameObject("ConnectTo" + buttonNumber, typeof(UIEventListener), typeof(UILabel));
                button.transform.parent = Ui.ConnectionPanel.transform;
                _connectButtons.Add(button.GetComponent<UIEventListener>());
            }
            NGUITools.SetActive(_connectButtons[buttonNumber].gameObject, true);
            var label = _connectButtons[buttonNumber].GetComponent<UILabel>();
            label.text = item.boxName;

            // The box name stored in the parameter is what OnConnectToDeviceClick reads back and
            // passes to ConnectToDevice.
            _connectButtons[buttonNumber].parameter = item.boxName;
            _connectButtons[buttonNumber].onClick = OnConnectToDeviceClick;
            buttonNumber++;
        }
    }

    private void SetEmulatorDefaults(string input, string output)
    {
        Ui.EmulatorUiInput.value = input;
        Ui.EmulatorUiOutput.value = output;
    }

    /// <summary>
    /// Returns the field's current text, which may differ from PlayerPrefs if it was edited but not
    /// saved.
    /// </summary>
    public string GetInputPath()
    {
        return Ui.EmulatorUiInput.value;
    }

    public string GetOutputPath()
    {
        return Ui.EmulatorUiOutput.value;
    }

    /// <summary>
    /// Hiding the connection panel after connecting also stops Update from rebuilding the list
    /// until the panel is shown again.
    /// </summary>
    private void OnConnectToDeviceClick(GameObject go)
    {
        var listener = go.GetComponent<UIEventListener>();
        // The cast assumes the parameter is the string set by UpdateConnectionPanel.
        var mmsServer = (string)listener.parameter;
        SecurityWrapperService.Instance.ConnectToDevice(mmsServer);
        NGUITools.SetActive(Ui.ConnectionPanel, false);
    }

    private void OnAutoConnectionClicked()
    {
    }

    private void OnAutoArmClicked()
    {
    }


    private void OnShowButtonClicked(GameObject go)
    {
        Show();
    }

    private void OnHideButtonClicked(GameObject go)
    {
        Hide();
    }

    private void OnSaveChangesClick(GameObject go)
    {
        SaveChanges();
    }

    /// <summary>
    /// Writes only the default struct and "DefaultMMSData". MMSDataStruct, "MMSData" and the
    /// override setting stay as they were.
    /// </summary>
    private void OnSaveAsDefaultClick(GameObject go)
    {
        SaveMMSFromPanelTo(DefaultMMSDataStruct);
        var mmsDataStructString = DefaultMMSDataStruct.ToString();
        PlayerPrefs.SetString("DefaultMMSData", mmsDataStructString);
    }

    /// <summary>
    /// Changes only the controls. The defaults become active data only after a later Save Changes,
    /// and the override toggle is reset to the OverrideMMSData field.
    /// </summary>
    private void OnLoadDefaultClick(GameObject go)
    {
        SetMMSDataValues(DefaultMMSDataStruct);
    }

    /// <summary>
    /// The true argument selects the current log; the previous-log handler below passes false.
    /// forceLog writes the note whatever the logging settings are.
    /// </summary>
    public void OnSendCurrentLogsClick(GameObject go)
    {
        AppLog.Log("Send current log to email", forceLog:true);
        AppLog.SendToEmail(true);
    }

    private void OnSendPreviousLogsClick(GameObject go)
    {
        AppLog.Log("Send previous log to email", forceLog: true);
        AppLog.SendToEmail(false);
    }

    /// <summary>
    /// Swallows the first change after Show, then reads the popup's current value on later changes.
    /// </summary>
    private void OnMMSServerChanged()
    {
        if (this._ignorePopupListEvent)
        {
            this._ignorePopupListEvent = false;
            return;
        }
        string text = UIPopupList.current.value;
    }

    private void OnArmBoxButtonClick(GameObject go)
    {
        SecurityWrapperService.Instance.ArmBox();
    }

    private void OnDisarmBoxButtonClick(GameObject go)
    {
        SecurityWrapperService.Instance.DisarmBox();
    }

    /// <summary>
    /// Each value is drawn on its own with UnityEngine.Random.Range over inclusive float bounds.
    /// For example, the speed falls between 15 and 70 and the launch angle between 1 and 25.
    /// </summary>
    private void OnMakeShotButtonClick(GameObject go)
    {
        var service = SecurityWrapperService.Instance;
        var speed = new RIPESpeedParamsType
        {
            horizontalAngle = UnityEngine.Random.Range(-5.0f, 5.0f), launchAngle = UnityEngine.Random.Range(1.0f, 25.0f), totalSpeed = UnityEngine.Random.Range(15.0f, 70f)
        };
        // The spin axis is fixed at 0.3, and the total spin is drawn independently of the back
        // spin and side spin.
        var spin = new RIPESpinParamsType
        {
            backSpin = UnityEngine.Random.Range(-6000.0f, 6000.0f), sideSpin = UnityEngine.Random.Range(-3000.0f, 3000.0f), spinAxis = 0.3f, totalSpin = UnityEngine.Random.Range(-7000.0f, 7000.0f)
        };
        // Carry and max height are sent as zero, so the shot carries only speed and spin values.
        var flight = new RIPEFlightParamsType
        {
            carry = 0.0f, maxHeight = 0.0f
        };
        service.MakeTestShot(speed, spin, flight);
    }

    /// <summary>
    /// Only flips visibility. The list itself is rebuilt by Update once more than two seconds have
    /// passed since the last rebuild or Show.
    /// </summary>
    private void OnConnectToButtonClick(GameObject go)
    {
        NGUITools.SetActive(Ui.ConnectionPanel, !Ui.ConnectionPanel.activeSelf);
    }

    /// <summary>
    /// Finds the WidgetScreenshot under the first entry of UIRoot.list and captures the close
    /// button's widget. The export continues in ScreenshotCallback once the image arrives.
    /// </summary>
    private void PdfTestClick(GameObject go)
    {
        if (saPdfExportController==null)
        {
            saPdfExportController = new SaPdfExportController();
        }
        var screenshotter = UIRoot.list[0].GetComponentInChildren<WidgetScreenshot>();
        screenshotter.MakeScreenshotOf(Ui.CloseButton.GetComponent<UIWidget>(), ScreenshotCallback);
    }

    /// <summary>
    /// Fills the overview template with no values as page 1, puts the captured image on it once the
    /// fill has finished, and then saves the final document, so the saved document holds this image.
    /// </summary>
    private void ScreenshotCallback(Texture2D texture2D)
    {
        // This class is not a MonoBehaviour, so the coroutine runs on Ui, which must stay active
        // for the export to finish.
        Ui.StartCoroutine(ExportTestPdf(texture2D));
    }

    private IEnumerator ExportTestPdf(Texture2D texture2D)
    {
        // Waiting on the nested coroutine makes sure the template exists before the image is
        // added, and the empty dictionary gives no field values.
        yield return Ui.StartCoroutine(saPdfExportController.Service.AddAndFillTemplate("Game Improvement_Export_OVERVIEW.pdf", new Dictionary<string, string>()));
        saPdfExportController.AddImage(texture2D);
        saPdfExportController.SaveFinalDocument();
    }

    /// <summary>
    /// Adds each of the four fixed strings to the service's ESN cache, in array order, one
    /// AddEsnToCache call each.
    /// </summary>
    private void OnLoadMMSButtonClick(GameObject go)
    {
        var array = new[] { "REE20RAGP36B", "REE20RCFS03A", "REE20RAYO53E", "REE20RAJK38D" };
        foreach (var item in array)
        {
            SecurityWrapperService.Instance.AddEsnToCache(item);
        }
    }
}
