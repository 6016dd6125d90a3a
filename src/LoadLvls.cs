/*
 * Routes main-menu buttons to gameplay, menu panels or other scenes, gating most routes on device
 * connectivity and membership access. A gated handler first checks access with
 * MembershipManager.GetAccess, records the chosen mode in locked_Level and calls VerifyESN.
 * VerifyESN then checks the connection and hands off to LoadLevel, which configures
 * CGameSelectManager and calls Load. Load shows the loading panel and swaps scenes two seconds
 * later. Denied access opens the upgrade window with the matching menu button, and failed
 * connectivity shows a label that hides itself after five seconds.
 */
using UnityEngine;
using System.Collections;

public class LoadLvls : MonoBehaviour
{
	public const string SplashLevelName = "SplashScene";
	public const string MainMenuLevelName = "Main";
	public const string GameLevelName = "OLD_DrivingRange_Mountain";
    
    /// <summary>
    /// Written by each gated handler just before VerifyESN and read only by LoadLevel. It starts as
    /// NONE, which LoadLevel's switch has no case for, so nothing loads from that state.
    /// </summary>
    private ESN_LOCKED_LEVELS locked_Level;

	/// <summary>
	/// Shows the loading panel at once, while the scene change itself waits in a coroutine on this
	/// component.
	/// </summary>
	public void Load(string name)
	{
        MonoSingleton<UIData>.Singleton.LoadingPanelData.Show();
        StartCoroutine(LoadLevelDelayed (name));
	}

    /// <summary>
    /// Waits two seconds, clears UIData, then loads the scene by name.
    /// ShowDeviceConnectivityWarning calls StopAllCoroutines on this same component, so a warning
    /// raised during the wait cancels the pending load.
    /// </summary>
    public IEnumerator LoadLevelDelayed(string name)
    {
        yield return new WaitForSeconds(2f);
        MonoSingleton<UIData>.Singleton.ClearAll();
        UnityEngine.SceneManagement.SceneManager.LoadScene(name);
    }

	public void LoadPracticeLevel()
	{
		// MMS readiness is checked before any membership query, so when it is not ready only the
		// warning appears. The three challenge handlers skip this early check, and VerifyESN tests
		// IsMMSReady for them.
		if( Security.SecurityWrapperService.Instance.IsMMSReady == false )
        {
            ShowDeviceConnectivityWarning();
            return;
        }

		if(MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Module_Practice))
        {
            locked_Level = ESN_LOCKED_LEVELS.PRACTICE;
	        VerifyESN();
        }
		else
        	MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Show(CManagerTrackedGameObjects.instance.FindGameObject("Main_UI").GetComponent<MainMenu>().buttonPractice.gameObject);
	}
    /// <summary>
    /// Switches panels inside the main menu rather than loading a scene: the dashboard panel is
    /// hidden and the challenges panel is shown.
    /// </summary>
    public void LoadChallengeSelector()
    {
        if (Security.SecurityWrapperService.Instance.IsMMSReady == false)
        {
            ShowDeviceConnectivityWarning();
            return;
        }

        if (MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Module_Challenges))
        {
            SetMainDashboardActive(false);
            SetChallengesPanelActive(true);
        }
        else
            MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Show(CManagerTrackedGameObjects.instance.FindGameObject("Main_UI").GetComponent<MainMenu>().buttonChallenges.gameObject);
    }
    /// <summary>
    /// Same gating as LoadChallengeSelector, but it reveals the game-improvement panel instead.
    /// </summary>
    public void LoadGameImprovementSelector()
    {
        if (Security.SecurityWrapperService.Instance.IsMMSReady == false)
        {
            ShowDeviceConnectivityWarning();
            return;
        }

        if (MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Module_GameImprovement))
        {
            SetMainDashboardActive(false);
            SetGameImprovementPanelActive(true);
        }
        else
            MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Show(CManagerTrackedGameObjects.instance.FindGameObject("Main_UI").GetComponent<MainMenu>().buttonGameImprovement.gameObject);
    }

    public void LoadLongDrivChallenge()
    {
        if (MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Challenges_LongDrive))
        {
            locked_Level = ESN_LOCKED_LEVELS.LONG_DRIVE;
            VerifyESN();
        }
		else
        	MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Show(CManagerTrackedGameObjects.instance.FindGameObject("Main_UI").GetComponent<MainMenu>().buttonChallengeLongDrive.gameObject);
    }

    public void LoadTargetPracticeChallenge()
    {
        if (MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Challenges_Targets))
        {
            locked_Level = ESN_LOCKED_LEVELS.TARGET_PRACTICE;
            VerifyESN();
        }
		else
        	MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Show(CManagerTrackedGameObjects.instance.FindGameObject("Main_UI").GetComponent<MainMenu>().buttonChallengeTargetPractice.gameObject);
    }
    public void LoadClosestToPinChallenge()
    {
        if (MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Challenges_ClosestToPin))
        {
            locked_Level = ESN_LOCKED_LEVELS.CLOSEST_TO_PIN;
            VerifyESN();
        }
		else
        	MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData.Show(CManagerTrackedGameObjects.instance.FindGameObject("Main_UI").GetComponent<MainMenu>().buttonChallengeClosestToPin.gameObject);
    }
    
    /// <summary>
    /// Has no membership check, so only the connectivity test in VerifyESN gates it.
    /// </summary>
    public void LoadSkillsAssessment()
    {
        locked_Level = ESN_LOCKED_LEVELS.SKILLS_ASSESSMENT;
        VerifyESN();
    }

    /// <summary>
    /// Only the panel reference is null-checked. FindGameObject("Main_UI") and
    /// GetComponent&lt;MainMenu&gt;() are used without checks here and in the other helpers.
    /// </summary>
    void SetGameImprovementPanelActive(bool status)
    {
        var gameImprovementPanel = CManagerTrackedGameObjects.instance.FindGameObject("Main_UI").GetComponent<MainMenu>().GameImprovementPanel;
		if (gameImprovementPanel != null)
            NGUITools.SetActive(gameImprovementPanel, status);
    }
	static void SetChallengesPanelActive(bool status)
	{
        var challengePanel = CManagerTrackedGameObjects.instance.FindGameObject("Main_UI").GetComponent<MainMenu>().challengesPanel;
		if(challengePanel != null)
            NGUITools.SetActive(challengePanel, status);
	}
	static void SetMainDashboardActive(bool status)
	{
        var practicePanel = CManagerTrackedGameObjects.instance.FindGameObject("Main_UI").GetComponent<MainMenu>().practiceChallengePanel;
		if(practicePanel != null)
            NGUITools.SetActive(practicePanel, status);
	}
    /// <summary>
    /// Both conditions must hold, the box state CONNECTED and MMS ready. Only then is the account
    /// created, and that happens before LoadLevel so it runs ahead of the scene request.
    /// </summary>
    private void VerifyESN()
    {
        if(ConnectedStatus.Instance.currentState == ConnectedStatus.BOX_CONNECTION_STATE.CONNECTED && Security.SecurityWrapperService.Instance.IsMMSReady == true)
        {
            ApplicationDataManager.instance.CreateDalviRelAccount();
            LoadLevel();
        }
        else
        {
            ShowDeviceConnectivityWarning();
        }
    }
    /// <summary>
    /// StopAllCoroutines restarts the five-second hide timer when the warning is shown repeatedly,
    /// but it also stops any LoadLevelDelayed still waiting on this component.
    /// </summary>
    private void ShowDeviceConnectivityWarning()
    {
        UILabel warningLabel = CManagerTrackedGameObjects.instance.FindGameObject("Main_UI").GetComponent<MainMenu>().connectivityUserFeedback;
        warningLabel.gameObject.SetActive(true);
        warningLabel.text = "Please Verify Device Connectivity";
        StopAllCoroutines();
        StartCoroutine(HideObjectThrough(5f, warningLabel.gameObject));
    }

    IEnumerator HideObjectThrough(float seconds, GameObject go)
    {
        yield return new WaitForSeconds(seconds);
        go.SetActive(false);
    }

    /// <summary>
    /// Each case selects a game mode, sets ChallengePanelValue (true only for closest-to-pin and
    /// long drive) and loads the same GameLevelName scene.
    /// </summary>
    void LoadLevel()
    {
        switch (locked_Level)
        {
            case ESN_LOCKED_LEVELS.PRACTICE:
                CGameSelectManager.instance.SetGameModePractice();
                CGameSelectManager.ChallengePanelValue = false;
                Load(GameLevelName);
                // Runs immediately after Load returns, because Load only starts the coroutine. The
                // requests queue is therefore paused while the scene change is still two seconds
                // away.
                APIBaseClass.PauseRequestsQueue();
                break;
            case ESN_LOCKED_LEVELS.CLOSEST_TO_PIN:
                CGameSelectManager.instance.SetGameModeClosestToPin();
                CGameSelectManager.ChallengePanelValue = true;
                Load(GameLevelName);
                break;
            case ESN_LOCKED_LEVELS.LONG_DRIVE:
                CGameSelectManager.instance.SetGameModeLongDrive();
                CGameSelectManager.ChallengePanelValue = true;
                Load(GameLevelName);
                break;
            case ESN_LOCKED_LEVELS.TARGET_PRACTICE:
                CGameSelectManager.instance.SetGameModeTarget();
                CGameSelectManager.ChallengePanelValue = false;
                Load(GameLevelName);
                break;
            case ESN_LOCKED_LEVELS.SKILLS_ASSESSMENT:
                CGameSelectManager.instance.SetModeSkillsAssessment();
                CGameSelectManager.ChallengePanelValue = false;
                Load(GameLevelName);
                break;
        }
    }
	
	/// <summary>
	/// Loads at once, with no loading panel, delay or UIData.ClearAll, unlike Load.
	/// </summary>
	public void LoadProfileLevel()
	{
        UnityEngine.SceneManagement.SceneManager.LoadScene("Profile");
	}
    public void LoadWiFiConfig()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("WiFi Config");
    }

    /// <summary>
    /// Members after NONE each map to one LoadLevel case.
    /// </summary>
    private enum ESN_LOCKED_LEVELS
    {
        NONE,
        PRACTICE,
        LONG_DRIVE,
        CLOSEST_TO_PIN,
        TARGET_PRACTICE,
        SKILLS_ASSESSMENT
    }
}
