/*
 * Runs a long-drive game in which each shot scores its carry plus roll in yards, or zero if the
 * ball finishes outside a band around the yard-marker object. The constructor finds the marker
 * template and sets up the pin scene. SetUp sizes the scorecard and reads the band width from the
 * difficulty option. Each turn then goes through PrepTee, TakeShot, WatchShot, ShowBallMarker and
 * PostShot. PrepTee fills the mini scoreboard from scorecard leaderboard places, and WatchShot
 * writes scores into the scorecard, indexed by round and by the 1-based playerTurn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Long drive shooting game logic.
/// </summary>
public class GameTypeLongDrive : IGameTypeInterface
{
    /// <summary>
    /// Long Drive game difficulty arranged as per number of yards.
    /// </summary>
    public enum LONGDRIVE_DIFFICULTY : int
    {
        /// <summary>
        /// Values are yards and are read back as the band width, so a larger value makes the game
        /// easier: EASY allows 250 yards either side of the marker, HARD only 150.
        /// </summary>
        EASY = 250,
        MEDIUM = 200,
        HARD = 150
    }

    /// <summary>
    /// Only Parent to Yard Markers.
    /// </summary>
    private GameObject yardMarkers;
    /// <summary>
    /// Holds every line object created by CreateLine and CreateOBLines.
    /// </summary>
    private List<GameObject> yardLines;

    /// <summary>
    /// Set in SetUp from the difficulty option, so WatchShot only has a meaningful band after SetUp
    /// has run.
    /// </summary>
    private float fieldWidthYards;
    /// <summary>
    /// With a 10-yard step and yardEnd exclusive, DrawRangeLines creates lines at 60, 70 … 340
    /// yards, which is 29 lines.
    /// </summary>
    private float yardStart = 60; // yards
    private float yardEnd = 350; // yards
    private float yardIncrements = 10;
    /// <summary>
    /// Used as the X scale of the two out-of-bounds lines.
    /// </summary>
    private float linethickness = 0.2f;

    /// <summary>
    /// Initializes a new instance of the <see cref="GameTypeLongDrive"/> class.
    /// </summary>
    public GameTypeLongDrive(float watchBallTimeSeconds, float postShotTimeSeconds, float winnerScreenTimeSeconds)
    {
        // set the timer values...
        ktWatchBall.OverideTimerToWaitValue(watchBallTimeSeconds, true);
        // postShotTimeSeconds is not applied to any timer here.
        ktWatchWinnerScreen.OverideTimerToWaitValue(winnerScreenTimeSeconds, true);
        
        // The tracked object found here serves as the template cloned for drawn lines and as the
        // centre of the in-bounds band in WatchShot.
        yardMarkers = CManagerTrackedGameObjects.instance.FindGameObject("YardLinePrefab");
        yardLines = new List<GameObject>();

        PinManager pinManager = pin.GetComponent<PinManager>();
        if (pinManager != null)
        { 
           // Hides pin, green and target rings so that only the yard markers are shown for a
           // distance game.
           pinManager.pinAndFlag.SetActive(false);
           pinManager.theGreen.SetActive(false);
           pinManager.targetRings.SetActive(false);
           pinManager.yardMarkers.SetActive(true);            
           pinManager.SetToggleToPin();
           pinManager.SetToggleToMarkers();
        }
    }
    public override bool SetUp(int playersPlaying)
    {
        base.SetUp(playersPlaying);
        // Rounds come from the options menu, and each round gives every player one shot.
        totalRoundsToPlay = ((uint)UI_OptionsManager.instance.NumberOfTurns);
        // The enum's yard value becomes the half-width of the in-bounds band, for example MEDIUM
        // gives 200.
        fieldWidthYards = ((int)UI_OptionsManager.instance.DifficultyLongDrive);

        // Scores are stored as yards, so the scorecard and pre-shot UI format them with the YDS
        // unit.
        scoreCard.SetUp(totalRoundsToPlay, players, CGameScoreCard.POINTS_TYPE.YARDS);
        leaderboardUIManager.SetupUILeaderboard((uint)playersPlaying, true, totalRoundsToPlay);
        uiPillPanel.SetUp(CGameManager.GAME_RULES_TYPE.LongDrive);

        //the point of this is to show the on tee held and flight balls at the same time.  
        TracerManager.instance.SetIncludeBallsOnTeeOrFlight(true);
        
        uiDialsHUD.SetActive(false);

        return true;
    }
    public override bool PrepTee()
    {
        base.PrepTee();
        TracerManager.instance.ChangeTracerDisplay(TracerManager.TRACER_AMOUNT.NONE);
        

        // checks if pre shot UI has been positioned
        if (UI_PreShot.instance.isActive == false)
        {
            UI_PreShot.instance.SetActive(true);

            // playerTurn is 1-based, so one is subtracted to index the players list.
            IList<float> playerScoreHistory = scoreCard.GetTrackSheetScores(players[(int)playerTurn - 1].playerName);
            UI_PreShot.instance.SetScoresForRoundsAndTurns(players[(int)playerTurn - 1].playerName, playerScoreHistory, (int)totalRoundsToPlay, CGameScoreCard.POINTS_TYPE.YARDS, currentRound);
        }

        if (gamePlayersType == IGameTypeInterface.GAME_TYPE.MULTI_PLAYER)
        {
            int amountOfRows = players.Count;
                // The mini scoreboard shows at most the top three places, even with more players.
                if (players.Count > 3)
                {
                    amountOfRows = 3;
                }

            for (int p = 0; p < amountOfRows; p++)
            {
                // Leaderboard places are 1-based, so row p shows place p + 1.
                string playerName = scoreCard.GetPlayerNameAtLeaderboardPlace((uint)(p + 1));
                float score = scoreCard.GetPlayerScoreAtLeaderboardPlace((uint)(p + 1));
                
                // A negative score marks an empty place, and its row is blanked rather than
                // showing a name.
                if (score < 0)
                {
                    uiMiniScoreBoard.UpdateDataRow(p, 1, string.Empty);
                    uiMiniScoreBoard.UpdateDataRow(p, 2, string.Empty);
                }
                else
                {
                    string scoreStr = string.Format("{0} {1}", score, YardsConverter.Instance.GetUnits("YDS"));
                    
                    uiMiniScoreBoard.UpdateDataRow(p, 1, playerName);
                    uiMiniScoreBoard.UpdateDataRow(p, 2, scoreStr);
                }
            }

        }
        else
        {
            // Single-player rows show the top three scorecard entries labelled by date and rank,
            // for example "1. <date>".
            for (int p = 0; p < 3; p++)
            {
                string date = scoreCard.GetDateAtLeaderboardPlace((uint)(p + 1));

                // Places with no entry return invalidEntry and are left blank.
                if (date == CGameScoreCard.invalidEntry)
                {
                    uiMiniScoreBoard.UpdateDataRow(p, 1, string.Empty);
                    uiMiniScoreBoard.UpdateDataRow(p, 2, string.Empty);
                }
                else
                {
                    uiMiniScoreBoard.UpdateDataRow(p, 1, (p + 1) + ". " + date);
                    uiMiniScoreBoard.UpdateDataRow(p, 2, string.Format("{0} {1}", scoreCard.GetPlayerScoreAtLeaderboardPlace((uint)(p + 1)), YardsConverter.Instance.GetUnits("YDS")));
                }
            }
        }

        uiDialsHUD.SetActive(false);        
        uiClubSelect.SetActive(true);
        
        return true;
    }
    public override bool TakeShot()
    {
        if (base.TakeShot())
        {
            // Hides all pre-shot panels while the ball flies and switches the tracer to a single
            // ball.
            leaderboardUIManager.DisplayScreen(false);
            uiMiniScoreBoard.Display(false);
			uiPillPanel.Display(false);
            uiDialsHUD.SetActive(false);
            uiClubSelect.SetActive(false);
            TracerManager.instance.ChangeTracerDisplay(TracerManager.TRACER_AMOUNT.ONE);
            

            return true;
        }
        else
        {
            return false;
        }
    }
    public override bool WatchShot()
    {
        // base.WatchShot returning true marks the one frame on which the shot is scored. Any other
        // frame returns false, and once the simulation has completed it also shows the post-shot
        // pill and dials.
        if (base.WatchShot())
        {
            //gets the final distance, using carry and compares that with range size
            TFlightData flight = CFlightDataStorage.instance.GetMostRecentFlight();
            // Carry and roll are rounded separately before adding, for example carry 231.6 and
            // roll 14.4 give 232 + 14 = 246.
            float playerScore = Mathf.RoundToInt(flight.carry) + Mathf.RoundToInt(flight.roll);

            // The ball's X must lie strictly within fieldWidthYards metres-converted on each side
            // of the marker, so HARD (150) allows ±137.16 m.
            if (currentBall.gameObject.transform.position.x < yardMarkers.gameObject.transform.position.x + (fieldWidthYards * 0.9144f)
                && currentBall.gameObject.transform.position.x > yardMarkers.gameObject.transform.position.x - (fieldWidthYards * 0.9144f))
            {
                // Round and turn are both 1-based and are converted to zero-based scorecard
                // indexes.
                scoreCard.AddTrackSheetScore(currentRound - 1, playerTurn - 1, playerScore);
            }
            else
            {
                // An out-of-bounds shot is recorded as 0 and also passed on as 0 for lastShotScore
                // and the challenge score.
                playerScore = 0;
                scoreCard.AddTrackSheetScore(currentRound - 1, playerTurn - 1, 0);
            }

            // ShowBallMarker reads this to decide whether the shot is a new personal best.
            lastShotScore = playerScore;

            UpdateChallengeScore(playerScore, true, "i");

            return true;
        }
        else if (CSimulationManager.instance.isSimulationComplete == true)
        {
            DoPillPostShot(false);
            uiDialsHUD.SetActive(true);
        }
        return false;
    }
    protected override void ShowBallMarker()
    {
        // Markers are only kept in multiplayer, one per player, keyed by prevPlayerTurn.
        if (gamePlayersType == IGameTypeInterface.GAME_TYPE.MULTI_PLAYER)
        {
            int currentPlayerIndex = (int)prevPlayerTurn;

            if (bestShotsScore.ContainsKey(currentPlayerIndex) == true)
            {
                // Each entry is an object array of { best score, ball holding the marker }, so
                // both elements are cast back here.
                float currentBestShotScore = (float)bestShotsScore[currentPlayerIndex][0];

                // Only a strictly longer shot replaces the best, so a tie keeps the earlier ball's
                // marker.
                if (lastShotScore > currentBestShotScore)
                {
                    CBall previousBall = (CBall)bestShotsScore[currentPlayerIndex][1];
                    // The old best ball's marker is hidden so that each player shows just one
                    // marker.
                    previousBall.HideMarker();

                    bestShotsScore[currentPlayerIndex] = new object[] { lastShotScore, currentBall };

                    currentBall.SetupMarker(currentPlayerIndex);
                    currentBall.ShowMarker();
                }
            }
            else
            {
                bestShotsScore[currentPlayerIndex] = new object[] { lastShotScore, currentBall };

                currentBall.SetupMarker(currentPlayerIndex);
                currentBall.ShowMarker();
            }
        }
    }
    public override bool PostShot()
    {
        // Counts shots taken so far across rounds, for example 2 players in round 3 on player 2's
        // turn gives 2 × 2 + 2 = 6.
        leaderboardUIManager.PopulateLeaderboard((uint)(players.Count * (currentRound - 1) + playerTurn), true);

        return base.PostShot();
    }
    public override void RequestShowExitPopup(GameExitPanelView exitPopUpView)
    {
        ShowChallengesExitPopup(exitPopUpView);
    }

    //no longer used due to pin markers being put in the scene
    private void DrawRangeLines()
    {
        // The template itself stays hidden while its parent is enabled, so only the clones appear.
        yardMarkers.gameObject.SetActive(false);
        yardMarkers.gameObject.transform.parent.gameObject.SetActive(true);
        
		float distance = yardStart;
		while (distance < yardEnd){
            CreateLine(fieldWidthYards, distance);
			distance += yardIncrements;
		}
        
        CreateOBLines();
		
    }

    private void CreateLine(float widthYards, float distanceYards){
        // Each line is a clone of the marker template under the same parent, so clones inherit its
        // appearance.
        GameObject yardLine = GameObject.Instantiate(yardMarkers);
        yardLine.SetActive(true); 
        yardLine.transform.parent = yardMarkers.transform.parent;
              
        float pos = yardMarkers.transform.position.z + distanceYards * 0.9144f;
		yardLine.transform.localPosition = new Vector3 (yardMarkers.transform.localPosition.x, yardMarkers.transform.localPosition.y, pos);
        
		// Line width spans the field width in metres, for example 200 yards gives 182.88.
		yardLine.transform.localScale = new Vector3 (widthYards * 0.9144f, 0.1f, 1);
        
        yardLines.Add(yardLine);
    }
    
    private void CreateOBLines(){
        // Half the field width in metres is the sideways offset of each out-of-bounds line from
        // the template.
        float obOffsetX = yardMarkers.transform.position.z + ((fieldWidthYards * 0.9144f) / 2);
        
        //Top OB line  - Note: 0.9144 changes yards to Unity metre
        GameObject OBLine = GameObject.Instantiate(yardMarkers);
        OBLine.SetActive(true); 
        OBLine.transform.parent = yardMarkers.transform.parent;
              
		// Centring the line at half of yardEnd in metres with a length of yardEnd makes it run
		// from 0 to 320.04 m.
		OBLine.transform.localPosition = new Vector3 (yardMarkers.transform.localPosition.x + obOffsetX, yardMarkers.transform.localPosition.y, (yardEnd * 0.9144f) / 2);
		OBLine.transform.localScale = new Vector3 (linethickness, yardEnd * 0.9144f, 1);
        
        yardLines.Add(OBLine);
        
        //Bottom OB line
		OBLine = GameObject.Instantiate(yardMarkers);
        OBLine.SetActive(true); 
        OBLine.transform.parent = yardMarkers.transform.parent;
        
		// Mirrors the top line on the opposite side of the template.
		OBLine.transform.localPosition = new Vector3 (yardMarkers.transform.localPosition.x - obOffsetX, yardMarkers.transform.localPosition.y, (yardEnd * 0.9144f) / 2);
		OBLine.transform.localScale = new Vector3 (linethickness, yardEnd * 0.9144f, 1);
        
        yardLines.Add(OBLine);
    }
}
