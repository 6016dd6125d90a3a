/*
 * Keeps one lazily created instance that drives the leaderboard panel, choosing a single-player
 * layout when exactly one entry is set up and a multiplayer layout otherwise. SetupUILeaderboard
 * stores the entry count, sort direction and round count. The single-player path fills a
 * final-results board with the player's track scores and the top stored shots. The multiplayer
 * path clones a master row once per entry and fills rank, name and score from the score card's
 * ranked players. SwitchToEndGameLeaderboard swaps in end-game versions of the board or master row
 * and rebuilds from the stored settings, and DisableEndGameLeaderboard points back to the in-game
 * ones.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Data;

public class CLeaderboardUIManager
{

	/// <summary>
	/// Number of top-shot rows the single-player board fills, blank rows included; it is also the
	/// row limit passed to the score query.
	/// </summary>
	private const int TOP_SHOTS_TO_DISPLAY = 8;
	
	/// <summary>
	/// Titles for the multiplayer score column, picked in DoMPSetUp from the score card's points
	/// type.
	/// </summary>
	private const string sPoints = "SCORE";
	private const string sPinDistance = "PIN DISTANCE";
	private const string sDistance = "DISTANCE";

	private static CLeaderboardUIManager _instance = null;

	private GameObject uiLeaderboard;
	private GameObject mpLeaderboardParent;
	private GameObject mpLeaderboardParentEndGame;
	private GameObject uiLeaderboardEntryMaster;
	private GameObject uiLeaderboardEntryMasterEndGame;
	private CGFinalResultsUIManager uiFinalResultsBoard;
	private CGFinalResultsUIManager uiFinalResultsBoardEndGame;

	
	/// <summary>
	/// Row clones built by DoMPSetUp in display order; the row at index i shows the player ranked
	/// i+1.
	/// </summary>
	private IList<GameObject> leaderboardEntries;
	/// <summary>
	/// Entry count from the last setup; a value of exactly 1 selects single-player mode, and it
	/// caps how many rows DoPopulateLeaderboardMP fills.
	/// </summary>
	private uint dataEntries;
	private bool descendingSortDirection;
	private bool isSPGameMode;
	private uint roundsToPlay;
	/// <summary>
	/// Local y of the master row, used as the top row's position; each further row sits one sprite
	/// height lower.
	/// </summary>
	private float leaderboardEntryNGUIStartLocation;

	/// <summary>
	/// Built on first access; Destroy clears it, so the next access builds a new instance that
	/// looks up the scene objects again.
	/// </summary>
	public static CLeaderboardUIManager instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new CLeaderboardUIManager();	
			}
			return _instance;
		}
	}

	private CLeaderboardUIManager()	{
		
		uiLeaderboard = CManagerTrackedGameObjects.instance.FindGameObject("Panel_Leaderboard");
		uiLeaderboardEntryMaster = CManagerTrackedGameObjects.instance.FindGameObject("LeaderboardEntry_Master");
		uiLeaderboardEntryMasterEndGame = CManagerTrackedGameObjects.instance.FindGameObject("LeaderboardEntry_Master_EndGame");
		mpLeaderboardParent = CManagerTrackedGameObjects.instance.FindGameObject("MP_Leaderboard");
		mpLeaderboardParentEndGame = CManagerTrackedGameObjects.instance.FindGameObject("MP_Leaderboard_EndGame");
		uiFinalResultsBoard = CManagerTrackedGameObjects.instance.FindGameObject("SP_FinalResults").GetComponent<CGFinalResultsUIManager>();
		uiFinalResultsBoardEndGame = CManagerTrackedGameObjects.instance.FindGameObject("SP_FinalResults_EndGame").GetComponent<CGFinalResultsUIManager>();

		// Read before anything is hidden; the master rows stay inactive because they only serve as
		// templates for cloning, and the panel stays off until DisplayScreen shows it.
		leaderboardEntryNGUIStartLocation = uiLeaderboardEntryMaster.transform.localPosition.y;
		
		uiLeaderboard.SetActive(false);
		uiLeaderboardEntryMaster.SetActive(false);
		uiLeaderboardEntryMasterEndGame.SetActive(false);
		uiFinalResultsBoardEndGame.gameObject.SetActive(false); 
		
		dataEntries = 0;
	}

	/// <summary>
	/// True only while the panel and all of its parents are active.
	/// </summary>
	public bool isDisplaying
	{
		get	
		{
			return uiLeaderboard.activeInHierarchy;
		}
	}

	/// <summary>
	/// Uses the mode from the last setup: single-player hides the current board and points back to
	/// the in-game one, while multiplayer reloads the in-game master row and its start height and
	/// hides both multiplayer parents.
	/// </summary>
	public void DisableEndGameLeaderboard()
	{

		if(isSPGameMode)
		{
			uiFinalResultsBoard.gameObject.SetActive(false);
			uiFinalResultsBoard = CManagerTrackedGameObjects.instance.FindGameObject("SP_FinalResults").GetComponent<CGFinalResultsUIManager>();
		}
		else
		{
			uiLeaderboardEntryMaster = CManagerTrackedGameObjects.instance.FindGameObject("LeaderboardEntry_Master");
			leaderboardEntryNGUIStartLocation = uiLeaderboardEntryMaster.transform.localPosition.y;
			mpLeaderboardParent.SetActive(false);
			mpLeaderboardParentEndGame.SetActive(false);
		}
	}
	
	public void SwitchToEndGameLeaderboard()
	{
		if(isSPGameMode)
		{
			uiFinalResultsBoard.gameObject.SetActive(false); 
			uiFinalResultsBoard = uiFinalResultsBoardEndGame;
			uiFinalResultsBoard.gameObject.SetActive(true); 
			mpLeaderboardParent.SetActive(false);
			mpLeaderboardParentEndGame.SetActive(false);
		}
		else
		{
			// Rows built after this are cloned from the end-game master, so its start height must
			// be read before the rebuild below.
			uiLeaderboardEntryMaster = uiLeaderboardEntryMasterEndGame;
			leaderboardEntryNGUIStartLocation = uiLeaderboardEntryMaster.transform.localPosition.y;
			mpLeaderboardParent.SetActive(false);
			mpLeaderboardParentEndGame.SetActive(true);
		}
		
		// Rebuilds with the stored entry count, sort direction and rounds, then shows the panel.
		ResetUILaederboard();
		DisplayScreen (true);
	}
	
	public void ResetUILaederboard()
	{
		SetupUILeaderboard(dataEntries, descendingSortDirection, roundsToPlay);
	}


	/// <summary>
	/// Every call replaces the stored settings that ResetUILaederboard later repeats. For example,
	/// entries = 4 gives multiplayer with four rows and entries = 1 gives single-player; entries =
	/// 0 also takes the multiplayer path and builds no rows.
	/// </summary>
	public void SetupUILeaderboard(uint entries, bool sortDescending, uint rounds)
	{
		descendingSortDirection = sortDescending;
		dataEntries = entries;
		
		if(entries == 1)
		{
			isSPGameMode = true;
		}
		else
		{
			isSPGameMode = false;
		}

		roundsToPlay = rounds;
		
		if(isSPGameMode)
		{
			DoSPSetUp(CGameScoreCard.instance.pointsType);
		}
		else 
		{
			DoMPSetUp();
		}
	}


	private void DoSPSetUp(CGameScoreCard.POINTS_TYPE pointsType)
	{
		// This path fills the board straight away and does not call CreateFinalResultsByScore as
		// PopulateLeaderboard does.
		uiFinalResultsBoard.SetUp((int)roundsToPlay, pointsType);
		DoPopulateLeaderboardSP();
	}

	private void DoMPSetUp()
	{
		
		//set up title
		switch(CGameScoreCard.instance.pointsType)
		{
		case CGameScoreCard.POINTS_TYPE.POINTS:
			CManagerTrackedGameObjects.instance.FindGameObject("Label_PinDistance").GetComponent<UILabel>().text = sPoints; 
			break;
		case CGameScoreCard.POINTS_TYPE.YARDS:
			CManagerTrackedGameObjects.instance.FindGameObject("Label_PinDistance").GetComponent<UILabel>().text = sDistance;
			break;
		case CGameScoreCard.POINTS_TYPE.INCHES:
			CManagerTrackedGameObjects.instance.FindGameObject("Label_PinDistance").GetComponent<UILabel>().text = sPinDistance;
			break;
		}

		//clean up old game objects leaderboard entries
		if(leaderboardEntries == null)
		{
			leaderboardEntries = new List<GameObject>((int)dataEntries);
		}
		
		if(leaderboardEntries.Count != 0)
		{
			for(int i = 0; i < leaderboardEntries.Count; i++)
			{
				UnityEngine.Object.Destroy(leaderboardEntries[i]);
				leaderboardEntries[i] = null;	
			}
			
			leaderboardEntries.Clear();
		}
		
		//instantiate new ones based on the number of entries to display
		for(uint i = 0; i < dataEntries; i++)
		{
			GameObject entry = MonoBehaviour.Instantiate(uiLeaderboardEntryMaster);
			
			//get object space num multiply by index and set the next position
			float rowHeight = entry.GetComponent<UISprite>().height;
			// For example, a start y of 100 and a row height of 40 place three rows at 100, 60 and
			// 20.
			float yLocation = leaderboardEntryNGUIStartLocation - (rowHeight * i);
		
			// Clones share the master's parent, so local position and unit scale are relative to
			// the same container; each stays hidden until populated.
			entry.transform.parent = uiLeaderboardEntryMaster.transform.parent;
			entry.transform.localPosition = new Vector3(0f , yLocation, 0f);
			entry.transform.localScale = new Vector3(1f, 1f, 1f);
		
			leaderboardEntries.Add(entry);
			leaderboardEntries[(int)i].SetActive(false);
		}
		
		//finally call populate
		PopulateLeaderboard(dataEntries, descendingSortDirection);
	}

	public void PopulateLeaderboard(uint entriesToDisplay, bool sortDescending)
	{
		// The score card rebuilds its results in the requested direction before either path reads
		// from it.
		if(sortDescending)
		{
			CGameScoreCard.instance.CreateFinalResultsByScore(CGameScoreCard.SORT_DIRECTION.DESCENDING);
		}
		else
		{
			CGameScoreCard.instance.CreateFinalResultsByScore(CGameScoreCard.SORT_DIRECTION.ASCENDING);
		}
		
		if(isSPGameMode)
		{
			DoPopulateLeaderboardSP();
		}
		else
		{
			DoPopulateLeaderboardMP( entriesToDisplay );
		}
	}
	
	private void DoPopulateLeaderboardSP()
	{
		//set up hole task list panel
		IList<float> currentTrackScores = CGameScoreCard.instance.GetTrackSheetScores(CGameScoreCard.instance.player1_Name);
		float bestScore = CGameScoreCard.instance.GetHighestScoreByPlayer(CGameScoreCard.instance.player1_Name);
		// Old shot panels are cleared before the player's per-shot scores and best score are
		// written.
		uiFinalResultsBoard.CleanShotPanels();
		uiFinalResultsBoard.UpdateShots(currentTrackScores, bestScore, CGameScoreCard.instance.pointsType);
		
		//set up top shots board
		List<ScoreListObject> shots = new List<ScoreListObject>();
		// Highest scores come first by default; only closest-to-pin queries in ascending order.
		bool sortDescending = true; 
		if(CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.ClosestToPin)
		{
			//sortDescending should be false because we want shorter distances first
			sortDescending = false; 
			
			shots = DatabaseManager.GetTopScores(
				Activity.GetChallengesSubTypeForGameRulesType(CGameManager.instance.currentGameType), 
				TOP_SHOTS_TO_DISPLAY, CGameManager.ConvertGameTypeToQueryAggregateFunc(CGameManager.instance.currentGameType),
				sortDescending
			);
		}
		else
		{
			shots = DatabaseManager.GetTopScores( 
				Activity.GetChallengesSubTypeForGameRulesType(CGameManager.instance.currentGameType),
				TOP_SHOTS_TO_DISPLAY,
				CGameManager.ConvertGameTypeToQueryAggregateFunc(CGameManager.instance.currentGameType),
				sortDescending
			);
		}
		
		// Every row is written: rows past the end of the query results, or whose stored score is
		// near zero, are blanked.
		for(int i = 0; i < TOP_SHOTS_TO_DISPLAY; i ++)
		{
			if(i >= shots.Count)
			{
				uiFinalResultsBoard.UpdateRow(i, string.Empty, string.Empty, false);
				continue;
			}
			
			if(shots[i].highScore.NearEquals(0))
			{
				uiFinalResultsBoard.UpdateRow(i, string.Empty, string.Empty, false);
			}
			else
			{
				string score = CGameScoreCard.GetFormattedScore(shots[i].highScore, CGameScoreCard.instance.pointsType);
				// Written as month/day/year with no zero padding.
				string date = shots[i].date.Month.ToString() + "/" + shots[i].date.Day.ToString() + "/" + shots[i].date.Year.ToString();
				
				// A highlight is only considered when the player has track scores this session.
				if(currentTrackScores.Count > 0)
				{
					uiFinalResultsBoard.UpdateRow(i, date, score, 
					                              IsCurrentPlayerBestShot(shots[i].highScore, bestScore, shots[i].date));
				}
				else
				{
					uiFinalResultsBoard.UpdateRow(i, date, score, false);			
				}
			}
		}
	}
	
	/// <summary>
	/// A stored shot counts as the player's new best when its score nearly equals bestScore and its
	/// date is less than two minutes before the score card's current date; a matching score saved
	/// 90 seconds earlier is highlighted, and one saved 3 minutes earlier is not.
	/// </summary>
	private bool IsCurrentPlayerBestShot(float score, float bestScore, DateTime date)
	{
		bool isRecentShot = (CGameScoreCard.instance.CurrentDate - date).TotalMinutes < 2;
		return bestScore.NearEquals(score) && isRecentShot;
	}
	
	private void DoPopulateLeaderboardMP(uint entriesToDisplay)
	{		
		//check to see if user is requesting more than the max possible to display
		if(entriesToDisplay > dataEntries)
		{
			entriesToDisplay = dataEntries;
		}
		
		//set up leaderboards
		UILabel[] textObjects = new UILabel[uiLeaderboardEntryMaster.GetComponentsInChildren<UILabel>(true).Length];
		for(uint i = 0; i < entriesToDisplay; i++)
		{
			// Labels are fetched from each row, inactive ones included, and matched by object
			// name.
			textObjects = leaderboardEntries[(int)i].GetComponentsInChildren<UILabel>(true);
			//ignore the top entry as that has the currect player. 
			//Set the highlight plate to off.
			if(i != 0)
			{
				Transform highlight = leaderboardEntries[(int)i].transform.FindChild ("BackgroundHighlight");
				if(highlight)
				{
					highlight.gameObject.SetActive (false);
				}
			}
			
			leaderboardEntries[(int)i].SetActive(true);
			
			// Row i shows the i-th ranked player with rank i+1, and that player's highest score is
			// formatted for the points type.
			IList<PLAYER> rankedPlayers = CGameScoreCard.instance.RankedPlayers;
			
			for(int j = 0; j < textObjects.Length; j++)
			{
				textObjects[j].gameObject.SetActive(true);
				if(textObjects[j].gameObject.name == "Rank")
				{
					textObjects[j].text = (string.Empty + (i + 1));
				}
				else if(textObjects[j].gameObject.name == "PlayerName")
				{
					textObjects[j].text = rankedPlayers[(int)i].playerName;
				}
				else if(textObjects[j].gameObject.name == "Score")
				{
					textObjects[j].text = CGameScoreCard.GetFormattedScore( CGameScoreCard.instance.GetHighestScoreByPlayer(rankedPlayers[(int)i].playerName), CGameScoreCard.instance.pointsType );
				}
			}
		}
	}
	
	public void DisplayScreen(bool display)
	{
		uiLeaderboard.SetActive(display);
	}

	/// <summary>
	/// Only drops the static reference; the scene objects and row clones are left as they are.
	/// </summary>
	public void Destroy()
	{
		_instance = null;
	}
}
