/*
 * Drives the main menu screen. On each enable it picks which of two panels to show, practice or
 * challenges, and greys out every feature button the current membership cannot use. It stays
 * subscribed to membership updates until it is destroyed, so the greying follows later changes
 * even while the menu is hidden. Leaving for the connection flow hands control to the connection
 * screens and then hides the menu itself.
 */
using UnityEngine;
using DalviRelWrapper;

/// <summary>
/// Main menu screen.
/// </summary>
public class MainMenu : MonoBehaviour 
{
    public ConnectionScreensNew connectionScreens;
    public GameObject practiceChallengePanel;
    public GameObject challengesPanel;
	public GameObject DebugOpenDeviceRegistration;
	public GameObject GameImprovementPanel;

	public ButtonSwitchColor buttonPractice;
	public ButtonSwitchColor buttonChallenges;
	public ButtonSwitchColor buttonChallengeLongDrive;
	public ButtonSwitchColor buttonChallengeTargetPractice;
	public ButtonSwitchColor buttonChallengeClosestToPin;
	public ButtonSwitchColor buttonGameImprovement;
	public ButtonSwitchColor buttonProfile;
	public ButtonSwitchColor buttonSkillsAssessment;
    public UILabel connectivityUserFeedback;
	void Start()
    {
        connectionScreens.gameObject.SetActive(false);
		DebugOpenDeviceRegistration.SetActive(DebugVirtualDevice.instance.isActive);
	}
	
	void OnEnable()
	{
		LoadCorrectPanel();

		// Subscribes before the first refresh so a membership update arriving later still regreys
		// the buttons; the handler from an earlier enable is taken off first, so it is added once.
		MembershipManager.OnMMSUpdated -= SetGrayingOutForFeatureButtons;
		MembershipManager.OnMMSUpdated += SetGrayingOutForFeatureButtons;
		SetGrayingOutForFeatureButtons ();
	}
	
	void OnDestroy()
    {
		// Unsubscribed only on destroy, so a hidden menu keeps its buttons up to date.
		MembershipManager.OnMMSUpdated -= SetGrayingOutForFeatureButtons;
	}

	/// <summary>
	/// Each button is greyed exactly when its feature flag denies access, so a button is re-enabled
	/// as well as disabled whenever this runs.
	/// </summary>
	private void SetGrayingOutForFeatureButtons()
	{
		buttonPractice.SetIsGrayedOut (!MembershipManager.GetAccess (STSWMMSFeatureFlagType.Module_Practice));
		buttonChallenges.SetIsGrayedOut (!MembershipManager.GetAccess (STSWMMSFeatureFlagType.Module_Challenges));
		buttonChallengeLongDrive.SetIsGrayedOut (!MembershipManager.GetAccess (STSWMMSFeatureFlagType.Challenges_LongDrive));
		buttonChallengeTargetPractice.SetIsGrayedOut (!MembershipManager.GetAccess (STSWMMSFeatureFlagType.Challenges_Targets));
		buttonChallengeClosestToPin.SetIsGrayedOut (!MembershipManager.GetAccess (STSWMMSFeatureFlagType.Challenges_ClosestToPin));
		buttonProfile.SetIsGrayedOut (!MembershipManager.GetAccess (STSWMMSFeatureFlagType.Module_Profile));
		buttonGameImprovement.SetIsGrayedOut (!MembershipManager.GetAccess (STSWMMSFeatureFlagType.Module_GameImprovement));
		buttonSkillsAssessment.SetIsGrayedOut (!MembershipManager.GetAccess (STSWMMSFeatureFlagType.GameImprovement_SkillsAssessment));



	}

	/// <summary>
	/// Reads the flag from CGameSelectManager, not from MainMenuPanelManager; true shows only the
	/// challenges panel and false shows only the practice panel.
	/// </summary>
	public void LoadCorrectPanel()
	{
		if(CGameSelectManager.ChallengePanelValue)
		{
			practiceChallengePanel.SetActive(false);
			challengesPanel.SetActive(true);
		}
		else
		{
			challengesPanel.SetActive(false);
			practiceChallengePanel.SetActive(true);
		}
	}
  

	public void ActivateConnectionFromDashboard ()
    {
        // The connection screens are activated before this menu deactivates itself, so the next
        // OnEnable reruns the panel choice and the greying when the menu comes back.
        connectionScreens.ActivateFromDashboard ();
        gameObject.SetActive (false);
    }
}
/// <summary>
/// Lazily created plain-object singleton; the first read of instance builds it, and its flag starts
/// false.
/// </summary>
public class MainMenuPanelManager
{
    private static MainMenuPanelManager _instance=null;
    public bool ChallengePanelValue = false;
    public static MainMenuPanelManager instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new MainMenuPanelManager();
            }
            return _instance;
        }
    }
}
