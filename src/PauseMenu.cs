/*
 * Runs the pause menu as a single instance that registers its GameObject with the offline panel
 * auto-hide service while it exists. Leaving goes through the game manager's exit popup when one
 * exists, otherwise straight to the "Main" scene. When disabled, it refreshes the offline dial
 * label through NumericDisplays.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared by DestroyInstance.
    /// </summary>
    public static PauseMenu Instance { get; private set; }

    public GameObject HUDOfflineGraph;

    public GameExitPanelView GameExitPanel;

    public bool IsActive = false;
    
    /// <summary>
    /// If leaving a session, opens up a confirmation message.
    /// </summary>
    public void LoadMainMenu()
    {
        if (CGameManager.instance != null)
        {
            CGameManager.instance.RequestShowExitPopup(GameExitPanel);
        }
        else
        {
            SceneManager.LoadScene("Main");
        }

		// Runs on both branches.
		APIBaseClass.ResumeRequestsQueue();
    }

    public void DestroyInstance()
    {
        Instance = null;
    }

	void Awake()
    {
        // Destroys the whole duplicate GameObject, so OnDestroy unregisters that object.
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            UIOfflinePanelAutoHide.Instance.AddAutoHideTriggerPanel(this.gameObject);
        }
    }

    void OnEnable()
    {
        IsActive = true;
    }

    void OnDisable()
    {
        IsActive = false;

        // NumericDisplays.instance is used without a null check.
        if (HUDOfflineGraph != null)
        {
            NumericDisplays.instance.SetOfflineLabel();
        }
    }

    void OnDestroy()
    {
        UIOfflinePanelAutoHide.Instance.RemoveAutoHideTriggerPanel(this.gameObject);
    }
}
