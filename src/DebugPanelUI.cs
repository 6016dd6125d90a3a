/*
 * Holds inspector-assigned references to the NGUI widgets of a debug panel and contains no logic
 * of its own. Buttons are exposed as UIEventListener so whichever script holds this component can
 * attach onClick handlers, toggles and inputs carry the values the user sets, and labels only
 * receive text. The two large groups of toggles and inputs sit in nested serializable classes, so
 * each group is stored under a single field and shows as one foldout in the inspector.
 */
using System;
using UnityEngine;

public class DebugPanelUI : MonoBehaviour
{
    /// <summary>
    /// Top-level object of the panel. Every field here is public and also marked SerializeField;
    /// Unity serializes public fields anyway, so the attribute only makes the intent explicit.
    /// Nothing in this class activates or reads these objects.
    /// </summary>
    [SerializeField]
    public GameObject Root;

    /// <summary>
    /// Buttons are typed as UIEventListener rather than UIButton, so a caller subscribes with
    /// onClick += handler, the same pattern MenuPopupUI uses for the buttons it generates.
    /// </summary>
    [SerializeField]
    public UIEventListener CloseButton;

    [SerializeField]
    public UIEventListener SaveChangesButton;

    [SerializeField]
    public UIEventListener SaveAsDefaultButton;

    [SerializeField]
    public UIEventListener LoadDefaultButton;

    [SerializeField]
    public UIEventListener ShowButton;

    [SerializeField]
    public UIEventListener SendCurrentLogsButton;

    [SerializeField]
    public UIEventListener SendPrevLogsButton;

    [SerializeField]
    public UIEventListener ArmBoxButton;

    [SerializeField]
    public UIEventListener DisarmBoxButton;

    [SerializeField]
    public UIEventListener MakeShotButton;

    [SerializeField]
    public UIEventListener ConnectToButton;

    [SerializeField]
    public UIEventListener TestPDFButton;

    [SerializeField]
    public UIEventListener LoadMMSButton;

    /// <summary>
    /// UIToggle.value is a bool holding the checked state; setting it from code to a different
    /// value also runs the toggle's onChange callbacks.
    /// </summary>
    [SerializeField]
    public UIToggle AutoConnectionToggle;

    [SerializeField]
    public UIToggle AutoArmToggle;

    /// <summary>
    /// Plain labels: counts and dates arrive as already formatted text, so nothing here keeps them
    /// as numbers, and reading one back means parsing the label text.
    /// </summary>
    [SerializeField]
    public UILabel LocalTotalShotsCounter;

    [SerializeField]
    public UILabel DeviceTotalShotsCounter;

    [SerializeField]
    public UILabel LastSaveDate;

    /// <summary>
    /// UIPopupList.value is the selected item's string, so the chosen entry is known only by its
    /// display text.
    /// </summary>
    [SerializeField]
    public UIPopupList MMSServerPopupList;

    [SerializeField]
    public UIInput MMSServiceInput;

    /// <summary>
    /// Unity creates the nested instances during deserialization, so MMSDataToggles and
    /// MMSDataInputs themselves are not null on a loaded component; any widget slot inside them
    /// that was left unassigned in the inspector still is.
    /// </summary>
    [SerializeField]
    public UIMMSDataToggles MMSDataToggles;

    [SerializeField]
    public UIMMSDataInputs MMSDataInputs;

    #region StaticData

    /// <summary>
    /// Without [Serializable], Unity would not store this plain class inside the MonoBehaviour, and
    /// every toggle reference assigned in the inspector would be lost on load.
    /// </summary>
    [Serializable]
    public class UIMMSDataToggles
    {
        public UIToggle OverrideMmsDataToggle;

        public UIToggle RegisteredToggle;
        public UIToggle NewUnitToggle;

        public UIToggle ModulePracticeToggle;
        public UIToggle ModuleChallengesToggle;
        public UIToggle ModuleCoursePlayToggle;
        public UIToggle ModuleGameImprovemenToggle;
        public UIToggle ModuleProfileToggle;
        public UIToggle ModuleMenusToggle;
        public UIToggle ModuleSettingsToggle;

        public UIToggle ChallengesClosestToPinToggle;
        public UIToggle ChallengesLongDriveToggle;
        public UIToggle ChallengesTargetsToggle;
        public UIToggle ChallengesHitTheCartGuyToggle;
        public UIToggle ChallengesBreakingWindowsToggle;
        public UIToggle ChallengesBattleshipToggle;

        public UIToggle MenusSessionHistoryToggle;
        public UIToggle MenusNumericDisplayToggle;
        public UIToggle MenusSettingsToggle;

        public UIToggle SettingsCameraAngleDynamicToggle;
        public UIToggle SettingsCameraAngleFirstPersonToggle;
        public UIToggle SettingsCameraAngleDownRangeToggle;
        public UIToggle SettingsCameraAngleFollowTheBallToggle;
        public UIToggle SettingsCameraAngle45DegreeToggle;

        public UIToggle SettingsTracersAllShotsToggle;
        public UIToggle SettingsTracersLast5Toggle;
        public UIToggle SettingsTracersSingleShotToggle;

        public UIToggle SettingsGroundConditionsNormalToggle;
        public UIToggle SettingsGroundConditionsSoftToggle;
        public UIToggle SettingsGroundConditionsFirmToggle;

        public UIToggle SettingsEnvironmentalWindToggle;
        public UIToggle SettingsEnvironmentalHumidityToggle;
        public UIToggle SettingsEnvironmentalAltitudeToggle;

        public UIToggle SettingsGolferOrientationToggle;
        public UIToggle SettingsSideSpinSideAxisToggle;

        public UIToggle ProfileMainToggle;
        public UIToggle ProfileHistoryToggle;
        public UIToggle ProfileClubsToggle;
        public UIToggle ProfileStatsToggle;
        public UIToggle ProfileSelviZo360LinkToggle;

        public UIToggle CoursePlayWGTCTTHSingleToggle;
        public UIToggle CoursePlayWGTCTTHAllToggle;
        public UIToggle CoursePlayWGTStrokePlayAllToggle;
        public UIToggle CoursePlayWGTFeatureFlag1Toggle;
        public UIToggle CoursePlayWGTFeatureFlag2Toggle;

        public UIToggle CoursePlayTruGolfTeaserWareToggle;
        public UIToggle CoursePlayTruGolfConsumerSubscriptionToggle;
        public UIToggle CoursePlayTruGolfCommercialSubscriptionToggle;
        public UIToggle CoursePlayTruGolfFutureToggle;
        public UIToggle CoursePlayTruGolfStandardPack0Toggle;
        public UIToggle CoursePlayTruGolfCoursePack1Toggle;
        public UIToggle CoursePlayTruGolfCoursePack2Toggle;
        public UIToggle CoursePlayTruGolfCoursePack3Toggle;
        public UIToggle CoursePlayTruGolfCoursePack4Toggle;
        public UIToggle CoursePlayTruGolfCoursePack5Toggle;
        public UIToggle CoursePlayTruGolfCoursePack6Toggle;
        public UIToggle CoursePlayTruGolfCoursePack7Toggle;
        public UIToggle CoursePlayTruGolfCoursePack8Toggle;
        public UIToggle CoursePlayTruGolfCoursePack9Toggle;
        public UIToggle CoursePlayTruGolfCoursePack10Toggle;
        public UIToggle CoursePlayTruGolfCoursePack11Toggle;
        public UIToggle CoursePlayTruGolfCoursePack12Toggle;

        public UIToggle GameImprovementFittingCenterToggle;
        public UIToggle GameImprovementSkyProToggle;

        public UIToggle CoursePlayPerfectGolfConsumerMembershipToggle;
        public UIToggle CoursePlayPerfectGolfFeatureFlag1Toggle;
        public UIToggle CoursePlayPerfectGolfFeatureFlag2Toggle;
        public UIToggle CoursePlayPerfectGolfFeatureFlag3Toggle;

        public UIToggle CoursePlayProTeeUnitedFullToggle;
        public UIToggle CoursePlayProTeeUnitedFeatureFlag1Toggle;
        public UIToggle CoursePlayProTeeUnitedFeatureFlag2Toggle;
        public UIToggle CoursePlayProTeeUnitedFeatureFlag3Toggle;
        public UIToggle CoursePlayProTeeUnitedFeatureFlag4Toggle;
        public UIToggle CoursePlayProTeeUnitedFeatureFlag5Toggle;

        public UIToggle CoursePlayTBD1Toggle;
        public UIToggle CoursePlayTBD2Toggle;
        public UIToggle CoursePlayTBD3Toggle;
        public UIToggle CoursePlayTBD4Toggle;

        public UIToggle ModuleClubCompareToggle;
        
        /// <summary>
        /// Thirty-six toggles numbered 76 through 111 differ only by number; as separate fields,
        /// each one is its own inspector slot and must be assigned individually.
        /// </summary>
        public UIToggle DalviRelFlag76Toggle;
        public UIToggle DalviRelFlag77Toggle;
        public UIToggle DalviRelFlag78Toggle;
        public UIToggle DalviRelFlag79Toggle;
        public UIToggle DalviRelFlag80Toggle;
        public UIToggle DalviRelFlag81Toggle;
        public UIToggle DalviRelFlag82Toggle;
        public UIToggle DalviRelFlag83Toggle;
        public UIToggle DalviRelFlag84Toggle;
        public UIToggle DalviRelFlag85Toggle;
        public UIToggle DalviRelFlag86Toggle;
        public UIToggle DalviRelFlag87Toggle;
        public UIToggle DalviRelFlag88Toggle;
        public UIToggle DalviRelFlag89Toggle;
        public UIToggle DalviRelFlag90Toggle;
        public UIToggle DalviRelFlag91Toggle;
        public UIToggle DalviRelFlag92Toggle;
        public UIToggle DalviRelFlag93Toggle;
        public UIToggle DalviRelFlag94Toggle;
        public UIToggle DalviRelFlag95Toggle;
        public UIToggle DalviRelFlag96Toggle;
        public UIToggle DalviRelFlag97Toggle;
        public UIToggle DalviRelFlag98Toggle;
        public UIToggle DalviRelFlag99Toggle;
        public UIToggle DalviRelFlag100Toggle;
        public UIToggle DalviRelFlag101Toggle;
        public UIToggle DalviRelFlag102Toggle;
        public UIToggle DalviRelFlag103Toggle;
        public UIToggle DalviRelFlag104Toggle;
        public UIToggle DalviRelFlag105Toggle;
        public UIToggle DalviRelFlag106Toggle;
        public UIToggle DalviRelFlag107Toggle;
        public UIToggle DalviRelFlag108Toggle;
        public UIToggle DalviRelFlag109Toggle;
        public UIToggle DalviRelFlag110Toggle;
        public UIToggle DalviRelFlag111Toggle;

    }

    /// <summary>
    /// UIInput.value is a string, so every entry in this group, dates and counts included, is text
    /// that whoever reads it must parse and validate.
    /// </summary>
    [Serializable]
    public class UIMMSDataInputs
    {
        public UIInput LastLicenseCheckDateInput;
        public UIInput ExpirationDateInput;
        public UIInput InitialRegistrationDateInput;
        public UIInput FirstUseDateInput;

        public UIInput TotalShotsSaveDateInput;

        public UIInput CustomerIdInput;
        public UIInput MembershipTypeInput;
        public UIInput MembershipNameInput;
        public UIInput UnitTypeInput;
        public UIInput QuickAccessCodeInput;

        public UIInput MemberFirstNameInput;
        public UIInput MemberLastNameInput;
        public UIInput MemberPhoneInput;

        public UIInput EsnVerificationCodeInput;

        public UIInput DeviceStatusInput;
        public UIInput GraceDaysInput;
        public UIInput NewSystemGraceDaysInput;
        
        /// <summary>
        /// The extra SerializeField matches the outer class's style; public fields of a
        /// serializable class are stored without it.
        /// </summary>
        [SerializeField]
        public UIInput TotalShotsTakenInput;
        
    }
    #endregion
    /// <summary>
    /// Panel and ConnectionPanel are references separate from Root; this class defines no link
    /// between them, so each one is shown or hidden on its own.
    /// </summary>
    [SerializeField]
    public GameObject Panel;

    [SerializeField]
    public GameObject ConnectionPanel;

    [SerializeField]
    public UIInput EmulatorUiInput;

    /// <summary>
    /// The output side is a UIInput too, not a UILabel, so it is an editable text field like
    /// EmulatorUiInput.
    /// </summary>
    [SerializeField]
    public UIInput EmulatorUiOutput;

    /// <summary>
    /// The save and reset buttons of the emulator section use the same UIEventListener onClick
    /// pattern as the panel buttons above.
    /// </summary>
    [SerializeField]
    public UIEventListener SaveEmulatorButton;

    [SerializeField]
    public UIEventListener ResetEmulatorButton;

    /// <summary>
    /// It is named as a listener rather than a button but is typed and subscribed the same way as
    /// the other UIEventListener fields.
    /// </summary>
    [SerializeField]
    public UIEventListener EmulateShotsEventListener;
}
