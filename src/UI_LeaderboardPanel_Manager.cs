/*
 * Shows the single-player or multiplayer in-game leaderboard on top of other UI, and brings that
 * UI back when dismissed. Activate hides and records each panel in uiPanels that is active in the
 * hierarchy. Dismiss turns those recorded panels back on, so Activate must come before Dismiss.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_LeaderboardPanel_Manager : MonoBehaviour {

    public GameObject inGame_SP_Leaderboard;
    public GameObject inGame_MP_Leaderboard;

    public GameObject endGame_SP_Leaderboard;
    public GameObject endGame_MP_Leaderboard;

    public List<GameObject> uiPanels = new List<GameObject>();

    private List<GameObject> activePanels = new List<GameObject>();

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void Activate()
    {
        GetPanels();
        gameObject.SetActive(true);
        // The mode is read from the game manager on every call. Dismiss hides the board that
        // Activate showed only if the mode has not changed in between.
        if (CGameManager.instance.isSinglePlayer)
        {
            inGame_SP_Leaderboard.SetActive(true);
            inGame_MP_Leaderboard.SetActive(false);
        }
        else
        {
            inGame_SP_Leaderboard.SetActive(false);
            inGame_MP_Leaderboard.SetActive(true);
        }
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
        if (CGameManager.instance.isSinglePlayer)
        {
            inGame_SP_Leaderboard.SetActive(false);
        }
        else
        {
            inGame_MP_Leaderboard.SetActive(false);
        }
        OpenPanels();
    }

    private void GetPanels()
    {
        activePanels.Clear();
        foreach(GameObject uiPanel in uiPanels)
        {
            // Only panels that are visible in the hierarchy are recorded. A panel whose parent is
            // hidden is left alone and stays hidden after Dismiss.
            if(uiPanel.activeInHierarchy)
            {
                activePanels.Add(uiPanel);
                uiPanel.SetActive(false);
            }
        }
    }

    private void OpenPanels()
    {
        if (activePanels.Count >= 1)
        {
            foreach (GameObject uiPanel in activePanels)
            {
                uiPanel.SetActive(true);
            }
        }
    }

	
}
