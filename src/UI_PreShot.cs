/*
 * Builds and refreshes the pre-shot panel that shows the player's name, the shot number and a grid
 * of per-round score cards. The lazily created singleton finds its tracked scene objects once and
 * hides the panel and both round-master templates. The first SetScoresForRoundsAndTurns clones one
 * template per round and lays the clones out in rows of three; later calls only update the labels
 * and the card scores. Reset destroys the clones so the next call rebuilds the grid, and Destroy
 * also clears the singleton so the next access to instance looks the scene objects up again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_PreShot // : Shows UI panel for the pre shot
{
	GameObject panel_UI_RoundsAndTurns; 
	
	UILabel playerNameLabel;
    UILabel shotNumLabel;

    UILabel scoreLabel;

    //GameRound_Master
    GameObject panel_UI_GameRoundMaster;
    GameObject panel_UI_GameRoundMasterMini;
	
	/// <summary>
	/// Runs on first access to instance, so every named object must already be tracked by then. The
	/// two round-master objects are hidden because they are only cloned as templates, never shown
	/// themselves.
	/// </summary>
	private UI_PreShot()
    {
        panel_UI_RoundsAndTurns = CManagerTrackedGameObjects.instance.FindGameObject("Panel_UI_RoundsAndTurns");
        panel_UI_RoundsAndTurns.SetActive(false);
		
		playerNameLabel = CManagerTrackedGameObjects.instance.FindGameObject("PlayerName").GetComponent<UILabel>();
        shotNumLabel = CManagerTrackedGameObjects.instance.FindGameObject("NextShotLabel").GetComponent<UILabel>();

        
        panel_UI_GameRoundMaster = CManagerTrackedGameObjects.instance.FindGameObject("GameRound_Master");

        panel_UI_GameRoundMasterMini = CManagerTrackedGameObjects.instance.FindGameObject("GameRound_Master_mini");
        panel_UI_GameRoundMaster.SetActive(false);
        panel_UI_GameRoundMasterMini.SetActive(false);

    }
	
	private static UI_PreShot _instance = null;
	public static UI_PreShot instance
	{
		// Created on first read; after Destroy the next read builds a fresh instance.
		get { if (_instance == null) { _instance = new UI_PreShot(); } return _instance; }
	}
	
	public bool isActive
	{
		get { return panel_UI_RoundsAndTurns.activeInHierarchy; }
    }

    public void SetActive(bool active)
    {
        panel_UI_RoundsAndTurns.SetActive(active);
    }

    /// <summary>
    /// Gates the one-time grid build; roundsScoreCards stays null until the first build.
    /// </summary>
    bool roundsPanelInitialized = false;
    IList<CMiniScoreCard> roundsScoreCards;
    float padding = 3f;

    /// <summary>
    /// maxRounds and the units label only matter on the build after construction or Reset; later
    /// calls reuse the existing cards. roundScores may be shorter than the grid, and cards past its
    /// Count keep their last state.
    /// </summary>
    public void SetScoresForRoundsAndTurns(string playerName, IList<float> roundScores, int maxRounds, CGameScoreCard.POINTS_TYPE pointsType, uint currentRound)
    {
        GameObject gamePanelParent = panel_UI_GameRoundMaster;

        if (!roundsPanelInitialized)
        {
            float roundXPos = 0;
            float roundYPos = 0;
            float x = gamePanelParent.transform.localPosition.x;
            float y = gamePanelParent.transform.localPosition.y;
            float panelHeight = 124;

            // Exactly six rounds switches to the mini template, and the layout starts from that
            // template's position.
            if (maxRounds == 6) 
            {
                gamePanelParent = panel_UI_GameRoundMasterMini;
                x = gamePanelParent.transform.localPosition.x; 
                y = gamePanelParent.transform.localPosition.y; 
               
            }

            // INCHES, like any other type not matched below, leaves the units label empty.
            string scoreTypeDisplay = string.Empty;
            if (pointsType == CGameScoreCard.POINTS_TYPE.YARDS)
            {
                scoreTypeDisplay = YardsConverter.Instance.GetUnits("YDS");
            }
            else if (pointsType == CGameScoreCard.POINTS_TYPE.POINTS)
            {
                scoreTypeDisplay = "PTS";
            }
            else if (pointsType == CGameScoreCard.POINTS_TYPE.INCHES)
            {
                scoreTypeDisplay = string.Empty;
            }
            roundsScoreCards = new List<CMiniScoreCard>();
            int columnNum = 0;
            for (int i = 0; i < maxRounds; i++)
            {
                roundsScoreCards.Add(new CMiniScoreCard());
                roundsScoreCards[i].SetUp(gamePanelParent, scoreTypeDisplay);
                roundsScoreCards[i].roundNum = (uint) (i + 1);
                // Row layout traced for six rounds: i=0..2 sit at y with x offsets of
                // (width+3)*0,1,2; at i=3 columnNum resets to 0 and the row drops to
                // y-(124*1+3)=y-127; i=4 and i=5 fill columns 1 and 2.
                if (i >= 3) //add 3 per row
                {
                    if (i % 3 == 0)
                        columnNum = 0;
                    // The card's own localPosition.x is zero here because SetUp just reset it, so
                    // only the template x and the column offset count.
                    roundXPos = x + roundsScoreCards[i].localPosition.x + (roundsScoreCards[i].panelWidth + padding) * columnNum;
                    // Integer division i/3 gives the row index; padding is subtracted once, not
                    // per row.
                    roundYPos = y - ((panelHeight * (i / 3)) + padding);
                    columnNum++;
                }
                else
                {
                    roundXPos = x + roundsScoreCards[i].localPosition.x + (roundsScoreCards[i].panelWidth + padding) * i;
                    roundYPos = (y);
                }

                roundsScoreCards[i].localPosition = new Vector3(roundXPos, roundYPos, 0);
            }

            roundsPanelInitialized = true;
        }

        shotNumLabel.text = "SHOT " + currentRound;

        playerNameLabel.text = playerName.ToUpper();

        // A score below zero shows that card's no-score panel instead of a value.
        for (int i = 0; i < roundScores.Count; i++)
        {
            roundsScoreCards[i].SetScore(roundScores[i], pointsType);
        }
    }

    /// <summary>
    /// Does nothing when no grid exists; afterwards the next SetScoresForRoundsAndTurns builds a
    /// new grid.
    /// </summary>
    public void Reset()
    {
        ////get rid of old score panels.
        if (roundsPanelInitialized)
        {
            for (int i = 0; i < roundsScoreCards.Count; i++)
            {
                roundsScoreCards[i].Destroy();
            }
            roundsScoreCards.Clear();

            roundsPanelInitialized = false;
        }
    }

    /// <summary>
    /// The next access to instance runs the constructor again, which re-finds the objects and hides
    /// the panel.
    /// </summary>
    public void Destroy() 
    {
        Reset();
        _instance = null;
    }

    /// <summary>
    /// Wraps one clone of a round-master template and the child objects found through its
    /// UI_GameRoundPanelObjects list.
    /// </summary>
    class CMiniScoreCard
    {
        GameObject panelParent;

        UILabel roundNumLabel;

        UILabel scoreLabel;
        GameObject panelNoScore;
        GameObject panelScore;

        UILabel scoreTypeLabel;

        public Vector3 localPosition
        {
            get { return panelParent.transform.localPosition; }
            set { panelParent.transform.localPosition = value; }
        }

        public uint panelWidth
        {
            // Width comes from the UISprite on the parent of the round-number label.
            get { return (uint)roundNumLabel.gameObject.transform.parent.gameObject.GetComponent<UISprite>().width; }
            set 
            {
                // Sets the same width on three sprites so the round, score and no-score
                // backgrounds stay aligned.
                roundNumLabel.gameObject.transform.parent.gameObject.GetComponent<UISprite>().width = (int)value;
                scoreLabel.gameObject.transform.parent.gameObject.GetComponent<UISprite>().width = (int)value;
                panelNoScore.GetComponent<UISprite>().width = (int)value;
            }
        }

        public uint roundNum
        {
            // Write-only; the round number is shown only as label text.
            set { roundNumLabel.text = ""+value; }
        }

        public string scoreType
        {
            set { scoreTypeLabel.text = "" + value; }
        }

        public bool isActive
        {
            get { return panelParent.activeInHierarchy; }
        }

        public void SetUp(GameObject prefabMaster, string scoreTypeDisplay)
        {
            // The clone is made active and placed under the template's own parent. Its scale and
            // position are then reset so the caller's layout offsets start from zero.
            panelParent = GameObject.Instantiate<GameObject>(prefabMaster);
            panelParent.SetActive(true);
            panelParent.transform.parent = prefabMaster.transform.parent;

            panelParent.transform.localScale = Vector3.one;
            panelParent.transform.localPosition = Vector3.zero;
            
            
            UI_GameRoundPanelObjects panelObjects = panelParent.GetComponent<UI_GameRoundPanelObjects>();

            roundNumLabel = FindObjectFromList("Label_RoundNum", panelObjects.panelObjects).GetComponent<UILabel>();
            
            panelNoScore = FindObjectFromList("Texture_RoundScore_None", panelObjects.panelObjects);
            // Every new card starts in the no-score state until SetScore receives a value of zero
            // or more.
            panelNoScore.SetActive(true);
            panelScore = FindObjectFromList("Texture_RoundScore", panelObjects.panelObjects);
            panelScore.SetActive(false);


            scoreLabel = FindObjectFromList("Label_RoundScore", panelObjects.panelObjects).GetComponent<UILabel>();

            scoreTypeLabel = FindObjectFromList("Label_RoundScoreType", panelObjects.panelObjects).GetComponent<UILabel>();
            scoreTypeLabel.text = scoreTypeDisplay;
            


        }

        /// <summary>
        /// Linear search by exact name; returns the first match, or logs and returns null when no
        /// entry matches.
        /// </summary>
        GameObject FindObjectFromList(string name, GameObject[] list)
        {
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i].name == name) return list[i];
            }

            Debug.Log("Failure");
            return null;
        }

        public void SetScore(float score, CGameScoreCard.POINTS_TYPE pointsType)
        {
            // Negative scores mean no score yet.
            if (score < 0f)
            {
                panelNoScore.SetActive(true);
                panelScore.SetActive(false);
                return;
            }
            else
            {
                if (pointsType == CGameScoreCard.POINTS_TYPE.INCHES)
                {
                    // Only INCHES goes through GetFormattedScore; other types print the raw float,
                    // so 12.5 shows as "12.5".
                    scoreLabel.text = CGameScoreCard.GetFormattedScore(score, CGameScoreCard.POINTS_TYPE.INCHES);
                }
                else
                {
                    scoreLabel.text = "" + score;
                }
                panelNoScore.SetActive(false);
                panelScore.SetActive(true);
            }
           
        }


        //Active or Not 
        public void SetActive(bool active)
        {
            panelParent.SetActive (active);
        }

        public void Destroy()
        {
            // Removes the clone only; the template it was copied from stays in the scene.
            GameObject.Destroy(panelParent);
        }

    }
}
