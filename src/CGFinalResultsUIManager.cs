/*
 * Drives a final-results screen made of a row of per-shot score panels and eight ranked top-score
 * rows, all cloned from template objects under the templates' parents. SetUp must run first; it
 * labels the score column by points type and builds each list only if it does not exist yet.
 * UpdateShots and UpdateRow fill the clones, and CleanShotPanels blanks them in place. Hide
 * destroys the shot panels so the next SetUp rebuilds them for a new round count, while the rank
 * rows survive.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGFinalResultsUIManager : MonoBehaviour
{
    private enum SHOT_PANELS
    {
        THREE = 3,
        SIX = 6
    }

    public const int topScoreEntries = 8;

    private const string sPinDistance = "PIN DISTANCE";
    private const string sDistance = "DISTANCE";
    private const string sPoints = "POINTS";

    private const string shotLabel = "SHOT ";
    private const string TotalLabel = "TOTAL";

    public UIRankItem RankScores_Master;
    private List<UIRankItem> topScores;

    public UILabel scoreLabel;
    private int shotsToDisplay;
    public UIShotItem shotPanel_Master;
    public UIWidget _shotPanelBG;
    private List<UIShotItem> shotPanels;

    private CGameScoreCard.POINTS_TYPE _pointsType;

    public CGFinalResultsUIManager()
    {
    }

    public void SetUp(int rounds, CGameScoreCard.POINTS_TYPE pointsType)
    {
        _pointsType = pointsType;
        switch (pointsType)
        {
            case CGameScoreCard.POINTS_TYPE.INCHES:
                scoreLabel.text = sPinDistance;
                break;
            case CGameScoreCard.POINTS_TYPE.POINTS:
                scoreLabel.text = sPoints;
                break;
            case CGameScoreCard.POINTS_TYPE.YARDS:
                scoreLabel.text = sDistance;
                break;
        }

        // Set up ShotPanels
        if (shotPanels == null)
        {
            // POINTS mode adds one panel for the total. If the row no longer fits the background,
            // width becomes the background minus 20, split evenly. For example, 3 rounds, a
            // 200-wide template and a 700-wide background give 4 panels of (700-20)/4 = 170.
            shotPanels = new List<UIShotItem>();
            int panelWidth = shotPanel_Master.GetComponent<UIShotItem>().background.GetComponent<UISprite>().width;
            int panels = rounds;
            if (_pointsType == CGameScoreCard.POINTS_TYPE.POINTS)
            {
                panels++;
                // We have to recalulate panel width because we added a 4th/7th panel
                if (_shotPanelBG.width < panelWidth * (panels))
                {
                    panelWidth = (_shotPanelBG.width - 20) / panels;
                }
            }
            // Centres the row on zero: 4 panels of 170 give an offset of -(170*1.5) = -255, so
            // panels sit at -255, -85, 85 and 255.
            float localOffsetX = -(panelWidth * ((panels / 2.0f) - 0.5f));
            SpawnShotPanels(localOffsetX, panels, panelWidth);
        }

        // Set up RankScores
        if (topScores == null)
        {
            topScores = new List<UIRankItem>();
            for (int i = 0; i < topScoreEntries; i++)
            {
                GameObject instance = Instantiate(RankScores_Master.gameObject);
                instance.transform.parent = RankScores_Master.transform.parent;
                // Stacks rows downward by the template sprite's height and numbers them 1 to
                // topScoreEntries with empty date and score.
                instance.transform.localPosition = new Vector3(0, i * RankScores_Master.GetComponent<UISprite>().height * -1, 0);
                instance.transform.localScale = Vector3.one;
                instance.SetActive(true);
                UIRankItem rankScoreItem = instance.GetComponent<UIRankItem>();
                rankScoreItem.Rank.text = (i + 1).ToString();
                rankScoreItem.Date.text = string.Empty;
                rankScoreItem.Score.text = string.Empty;

                topScores.Add(rankScoreItem);
            }
        }
    }

    private void SpawnShotPanels(float localOffsetX, int count, int panelWidth)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject instance = Instantiate(shotPanel_Master.gameObject);
            instance.SetActive(true);
            instance.GetComponent<UIWidget>().width = panelWidth;
            UIShotItem shotPanel = instance.GetComponent<UIShotItem>();
            shotPanel.gameObject.transform.parent = shotPanel_Master.transform.parent;
            shotPanel.gameObject.transform.localPosition = Vector3.zero;
            shotPanel.gameObject.transform.localScale = Vector3.one;
            // Positioned after reparenting, so the x step of one panel width per index and the
            // template's y are relative to the template's parent.
            shotPanel.gameObject.transform.localPosition = new Vector3(localOffsetX + (panelWidth * i), shotPanel_Master.transform.localPosition.y, 0);
            shotPanel.shotNumber.text = shotLabel + (i + 1);
            shotPanels.Add(shotPanel);
            // Only the last spawned panel gets a right divider, closing the row.
            if(i == count -1)
            {
                shotPanel.EnableRightDivider();
            }
        }
    }

    public void UpdateRow(int whichRow, string date, string score, bool isNewBestScore)
    {
        // Indices outside the rank list are ignored; the list exists only after SetUp, so an
        // earlier call throws.
        if (whichRow < 0 || whichRow >= topScores.Count)
        {
            return;
        }
        topScores[whichRow].Date.text = date;
        topScores[whichRow].Score.text = score;
        // The best-entry mark shows only when no game manager exists or the game is over, so
        // mid-game updates never highlight.
        topScores[whichRow].SetBestEntry(isNewBestScore && (CGameManager.instance == null || CGameManager.instance.IsGameOver));
    }

    public void UpdateShots(IList<float> scores, float bestScore, CGameScoreCard.POINTS_TYPE scoreType)
    {
        // Each score fills the panel at its index, so scores must not outnumber the spawned
        // panels.
        for (int i = 0; i < scores.Count; i++)
        {
            if (i >= scores.Count)
            {
                break;
            }
            shotPanels[i].score.text = CGameScoreCard.GetFormattedScore(scores[i], scoreType);
			// Exact float equality, so every shot equal to bestScore is marked, under the same
			// game-over condition as UpdateRow.
			if(scores[i].Equals(bestScore))
			{
				if (CGameManager.instance == null || CGameManager.instance.IsGameOver)
				{
					shotPanels[i].MarkBestShot();
				}
			}
            if(i == scores.Count - 1)
            {
                shotPanels[i].EnableRightDivider();
            }

        }

        // In POINTS mode the extra last panel shows bestScore and is labelled TOTAL instead of a
        // shot number.
        if (_pointsType == CGameScoreCard.POINTS_TYPE.POINTS)
        {
            shotPanels[shotPanels.Count - 1].score.text = CGameScoreCard.GetFormattedScore(bestScore, scoreType);
            shotPanels[shotPanels.Count - 1].shotNumber.text = TotalLabel;
            shotPanels[shotPanels.Count - 1].EnableRightDivider();
        }

    }

    public void CleanShotPanels()
    {
        // Blanks text and highlights but keeps the objects and shot-number labels, so an earlier
        // TOTAL label stays.
        if (topScores != null)
        {
            foreach (UIRankItem rankItem in topScores)
            {
                rankItem.Date.text = string.Empty;
                rankItem.Score.text = string.Empty;
                rankItem.SetBestEntry(false);
            }
        }

        if (shotPanels != null)
        {
            foreach (UIShotItem shotItem in shotPanels)
            {
                shotItem.score.text = string.Empty;
                shotItem.bestShotHighlight.SetActive(false);
            }
        }
    }

    public void Show()
    {
        NGUITools.SetActive(gameObject, true);
    }

    public void Hide()
    {
        NGUITools.SetActive(gameObject, false);
        if (shotPanels == null)
        {
            return;
        }
        // Only shot panels are destroyed and their list nulled; rank rows remain for reuse.
        foreach (UIShotItem shotItem in shotPanels)
        {
            Destroy(shotItem.gameObject);
        }
        shotPanels.Clear();
        shotPanels = null;
    }

}
