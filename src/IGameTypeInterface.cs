using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// An abstract base class representing the interface of the IGameType Interface
/// </summary>
public abstract class IGameTypeInterface
{
    // Challenge Game ExitPopup buttons
    private const string RestartChallengeGameButtonName = "REPEAT CHALLENGE";
    private const string NewChallengeGameButtonName = "NEW CHALLENGE";

    #region ENUMS

    /// <summary>
    /// Types of Teeing/Puting distance positions
    /// </summary>
    public enum TEEING_POSITION
    {
        FRONT,
        MIDDLE,
        CHAMPIONSHIP
    }
    
    protected enum GAME_TYPE
    {
        SINGLE_PLAYER = 1,
        MULTI_PLAYER = 2
    }
    
    /// <summary>
    /// Type of Round Times
    /// </summary>
    public enum ROUND_TYPE
    {
        ROUND_ROBIN
    }
    
    /// <summary>
    /// Types of Score types
    /// </summary>
    public enum SCORE_TYPE
    {
        POINTS,
        YARDS,
    }

    #endregion //ENUMS

    #region CONSTANTS

    protected const float clubLengthMeters = 1.1684f;
    protected const int topThree = 3;

    #endregion //CONSTANTS

    #region MEMBERS

    //controllers and ref gameobjects

    protected Vector3 cameraOffset;
    protected CBall currentBall;
    protected GameObject tee;
    protected GameObject pin;
    protected CGolfCamera golfCameraManager;
    
    //session activity
    protected Data.Activity activity;
    protected Data.Activity subActivity;
    //teeing position
    protected Vector3 teeFrontLocation;
    protected Vector3 teeMiddleLocation;
    protected Vector3 teeChampionshipLocation;
    
    //round data

    /// <summary>
    /// Gets the current round, ie. round 2 of 3 of multiple golfers.
    /// </summary>
    protected uint currentRound
    {
        get { return _iCurrentRound; }
    }
    private uint _iCurrentRound;
    /// <summary>
    /// Number of rounds to play through. Ie. 3 rounds of 2 players.
    /// </summary>
    protected uint totalRoundsToPlay;
    /// <summary>
    /// When true, all rounds have been played. Otherwise, false.
    /// </summary>
    protected bool allRoundsComplete;
    /// <summary>
    /// Number of turns per round, ie. 3 (player one takes three shots for one round)
    /// </summary>
    protected uint turnsPerRound;

    /// <summary>
    /// Type of game that allows one or more players
    /// </summary>
    protected GAME_TYPE gamePlayersType = GAME_TYPE.SINGLE_PLAYER;
    /// <summary>
    /// Gets a value indicating whether this instance is a single player game type.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is single player; otherwise, <c>false</c>.
    /// </value>
    public bool isSinglePlayer
    {
        get
        {
            if (gamePlayersType == GAME_TYPE.SINGLE_PLAYER)
            {
                return true;
            }
            return false;
        }
    }
    
    /// <summary>
    /// List of players
    /// </summary>
    protected List<PLAYER> players;
    /// <summary>
    /// Previous player currently taking their turn of one or more multi player
    /// </summary>
    protected uint prevPlayerTurn = 0;
    /// <summary>
    /// Player currently taking their turn of one or more multiple players and their turns
    /// </summary>
    protected uint playerTurn
    {
        get { return _iPlayerTurn; }
    }
    private uint _iPlayerTurn = 1;

    /// <summary>
    /// The last shots score, ie.(carry distance in yards) of the shot
    /// </summary>
    protected float lastShotScore;

    protected bool isReplay = false;

    protected Dictionary<int, object[]> bestShotsScore = new Dictionary<int, object[]>();

    protected bool isModifyShotDataAvailable = false;
    /// <summary>
    /// Gets a value indicating whether [shot data can be manually modified].
    /// </summary>
    /// <value>
    /// <c>true</c> if [modify shot data] allowed; otherwise, <c>false</c>.
    /// </value>
    public bool modifyShotData
    {
        get { return isModifyShotDataAvailable; }
    }

    protected IList<CBall> previousBalls;
    private CBall originalBall;
    private CBall replayBall;

    //ui elements
    protected DistanceLineManager distanceLine;
    protected CKitchenTimer ktWatchWinnerScreen;
    protected CKitchenTimer ktWatchBall;
    protected CKitchenTimer KTWatchNextUp;
    protected CGolfCamera.CAMERA_BEHAVIOR _CameraBehaviour;
    protected bool ballHasLanded = false;
    protected bool ignoreBallLand = false;

    protected GameObject uiDialsHUD;
    protected CGameScoreCard scoreCard;
    protected CLeaderboardUIManager leaderboardUIManager;
    protected UILabel winnerName;
    protected GameObject uiClubSelect;
    protected UIPanel uiLeaderboardExitButtons;
    protected MiniScoreBoardManager uiMiniScoreBoard;
    protected UI_PillPanelManager uiPillPanel;
    protected GameObject uiLaunchButton;

    #endregion //MEMBERS

    #region INIT
    
	/// <summary>
	/// Initializes a new instance of the <see cref="IGameTypeInterface"/> class.
	/// </summary>
    public IGameTypeInterface()
    {
        previousBalls = new List<CBall>();

        _iPlayerTurn = 1;
        _iCurrentRound = 1;

        allRoundsComplete = false;

        tee = CManagerTrackedGameObjects.instance.FindGameObject("Prop_Tee");
        pin = CManagerTrackedGameObjects.instance.FindGameObject("PinManager");

        ktWatchBall = new CKitchenTimer(2.0f);
        ktWatchWinnerScreen = new CKitchenTimer(2.0f);
        KTWatchNextUp = new CKitchenTimer(2.0f);

        uiDialsHUD = CManagerTrackedGameObjects.instance.FindGameObject("HudPanel");
        NumericDisplays.instance.SetPanels();

        if (CGameManager.instance.currentGameType != CGameManager.GAME_RULES_TYPE.Practice || CGameManager.instance.currentGameType != CGameManager.GAME_RULES_TYPE.SkillsAssessment)
        {
            // always fade out the practice game
            PanelFade.instance.FadeOut();
        }
        winnerName = CManagerTrackedGameObjects.instance.FindGameObject("Label_WinnerName").GetComponent<UILabel>();
        winnerName.gameObject.transform.parent.gameObject.SetActive(false);

        scoreCard = CGameScoreCard.instance;
        leaderboardUIManager = CLeaderboardUIManager.instance;
        
        UI_PreShot.instance.SetActive(false);

        uiLaunchButton = CManagerTrackedGameObjects.instance.FindGameObject("Panel_LaunchButton");
        uiLaunchButton.SetActive(false);

        uiClubSelect = CManagerTrackedGameObjects.instance.FindGameObject("ClubPopUpPrefab");
        uiClubSelect.SetActive(false);

        uiLeaderboardExitButtons =
            CManagerTrackedGameObjects.instance.FindGameObject("Panel_UI_ChallengesLBandExit").GetComponent<UIPanel>();
        uiLeaderboardExitButtons.gameObject.SetActive(true);

        uiMiniScoreBoard = CManagerTrackedGameObjects.instance.FindGameObject("Panel_MiniScoreBoard").GetComponent<MiniScoreBoardManager>();

        uiPillPanel = CManagerTrackedGameObjects.instance.FindGameObject("Panel_UI_PreAndPostShotPill").GetComponent<UI_PillPanelManager>();
        uiPillPanel.Display(false);

        golfCameraManager = CManagerTrackedGameObjects.instance.FindGameObject("Camera").GetComponent<CGolfCamera>();

        // make sure pause button is active
        CManagerTrackedGameObjects.instance.FindGameObject("PauseButton").gameObject.SetActive(true);
    }
	
	#endregion //INIT

    #region Properties

    /// <summary>
    /// Reflects if the sub-system wants to shut down
    /// </summary>
    private bool _isShutdown = false;

    /// <summary>
    /// Returns whether or not the system is shutting down.
    /// </summary>
    public bool isSoftShutdown
    {
        get
        {
            return _isSoftShutdown;
        }
    }

    /// <summary>
    /// Reflects if the sub-system is shutting down
    /// </summary>
    private bool _isSoftShutdown = false;

    /// <summary>
    /// Returns whether or not the system is shutting down.
    /// </summary>
    public bool isShutdown
    {
        get
        {
            return _isShutdown;
        }
    }

    /// <summary>
    /// Reflects if the game is over, and the system should show a report card
    /// </summary>
    private bool _isGameOver = false;
    
    /// <summary>
    /// Returns whether or not the game is over.
    /// </summary>
    public bool isGameOver
    {
        get
        {
            return _isGameOver;
        }
    }

    #endregion Properties

    #region METHODS
    
    /// <summary>
    /// ADVANCED: Options for the game.
    /// </summary>
    public virtual bool Options()
    {
        return true;
    }

    /// <summary>
    /// Sets up players.
    /// </summary>
    /// <param name="playersToSetUp">Number of players</param>
    ///<remarks>See <see cref="IGameTypeInterface"/> For the current implementation.</remarks>
    public virtual bool SetUp(int playersToSetUp)
    {
        CSimulationManager.instance.timeLeft = 2.0f;

        bool isLoggedIn = false;
        if (ApplicationDataManager.instance.isUserLoggedIn)
        {
            isLoggedIn = true;
        }

        // In multiplayer, player 1 is the signed-in user, or a default name. The other players get
        // ids and names built from their 1-based index.
        if (playersToSetUp > 1)
        {
            gamePlayersType = GAME_TYPE.MULTI_PLAYER;
            if (isLoggedIn)
            {
                string playerName = ApplicationDataManager.instance.currentPlayerProfile.firstName + " " + ApplicationDataManager.instance.currentPlayerProfile.lastName;
                
                if (playerName.Trim() == string.Empty)
                {
                    playerName = "Player1";
                }

                AddPlayerToGame(ApplicationDataManager.instance.currentPlayerProfile.esnUserId, playerName, 
                                UI_Options.instance.GetPlayerHandedness(1));
            }
            else
            {
                AddPlayerToGame("ID1234", "Player1", UI_Options.instance.GetPlayerHandedness(1));
            }
            
            for (int i = 2; i <= playersToSetUp; ++i)
            {
                AddPlayerToGame("ID_" + i, "Player" + i, UI_Options.instance.GetPlayerHandedness(i));
            }
        }
        else
        {
            gamePlayersType = GAME_TYPE.SINGLE_PLAYER;

            if (isLoggedIn)
            {
                string playerName = ApplicationDataManager.instance.currentPlayerProfile.firstName + " " + ApplicationDataManager.instance.currentPlayerProfile.lastName;

                // An empty profile name, which comes out as a single space, falls back to
                // "Player1". A name that is not empty is shown in upper case.
                if (string.IsNullOrEmpty(playerName) || playerName.Trim() == string.Empty)
                {
                    playerName = "Player1";
                }
                else
                {
                    playerName = playerName.ToUpper();
                }

                AddPlayerToGame(ApplicationDataManager.instance.currentPlayerProfile.esnUserId, playerName, 
                                ApplicationDataManager.instance.GetPlayerHandednessIsLefty());
            }
            else
            {
                AddPlayerToGame("ID1234", "Player1", false);
            }
        }

        uiMiniScoreBoard.SetUp(gamePlayersType == GAME_TYPE.SINGLE_PLAYER);

        return true;
    }
    
    public virtual void ActivityStart()
    {
        activity = SessionAndActivityManager.Instance.CreateActivity();
    }
    
    public virtual void ActivityClose()
    {
        if (activity == null)
        {
            return;
        }
        
        SessionAndActivityManager.Instance.FinishMainActivity();
        activity = null;
    }
    
    public virtual void CreateSubactivity()
    {
    }
    
    public virtual void CloseSubactivity()
    {
    }
    
    public virtual void UpdateSubActivity()
    {
    }

	/// <summary>
	/// Sets up the tee and handedness.
	/// </summary>
	///<remarks>See <see cref="IGameTypeInterface"/> For the current implementation.</remarks>
    public virtual bool PrepTee()
    {
        // The first player's handedness comes from the signed-in profile, not from the players
        // list.
        if (isSinglePlayer || _iPlayerTurn == 1)
        {
            CSimulationManager.instance.UpdateHMPlayerHandedness(ApplicationDataManager.instance.GetPlayerHandednessIsLefty());
        }
        else
        {
            // Turns are 1-based and players is 0-based, hence the -1. Player 1 in a multiplayer
            // game uses the profile handedness instead, as does a single player.
            CSimulationManager.instance.UpdateHMPlayerHandedness(players[(int)_iPlayerTurn-1].isLHanded);
        }

        if (!uiLeaderboardExitButtons.gameObject.activeInHierarchy)
        {
            uiLeaderboardExitButtons.gameObject.SetActive(true);
        }

        uiMiniScoreBoard.Display(true);
        
        // The replay ball must be destroyed and the original ball shown again before a new ball is
        // created. Otherwise the replay ball, which is the recycled current ball, would stay in
        // the scene.
        if (isReplay)
        {
            CleanUpReplay();
        }

        // Creating the ball also clears ballHasLanded and retargets the camera, so the landing
        // logic in WatchShot fires once per new ball.
        CreateNewBall();

        if (CGameManager.instance.currentGameType != CGameManager.GAME_RULES_TYPE.Practice)
        {
            NumericDisplays.instance.ForceDistanceDisplayZero(true);
        }

        return true;
    }

    protected void CreateNewBall()
    {
        currentBall = CSimulationManager.instance.GetNewBall();
        ballHasLanded = false;
        golfCameraManager.SetTarget(currentBall.gameObject);
    }

	/// <summary>
	/// Does nothing, move the tee.
	/// </summary>
	/// <returns></returns>
	///<remarks>See <see cref="IGameTypeInterface"/> For the current implementation.</remarks>
    public virtual bool MoveTee()
    {
        return true;
    }

	/// <summary>
	/// General logic called at the beginning of each flight.
	/// </summary>
	///<remarks>See <see cref="IGameTypeInterface"/> For the current implementation.</remarks>
	///<returns>if a ball is launched</returns>
    public virtual bool TakeShot()
    {
        //Update the kitchen timer. stop when expired
        //figure out what player is up, set timer to the new name
        if (CGameManager.instance.currentGameType != CGameManager.GAME_RULES_TYPE.Practice)
        {
            // When the next-player timer is idle, the round and player pop-up is shown once and
            // the timer starts. The tutorial path hides the tutorial as well.
            if (KTWatchNextUp.getState() == CKitchenTimer.COUNTER_STATE.IDLE)
            {
                if (UI_Options.instance.IsTotorialActive())
                {
                    if (gamePlayersType == GAME_TYPE.MULTI_PLAYER)
                    {
                        NextPlayerPopUp.instance.SetPlayer("Round " + currentRound, 
                            CManagerTrackedGameObjects.instance.FindGameObject("PlayerName").GetComponent<UILabel>().text);
                        UI_Options.instance.TurnOffTutorial();
                    }
                    else
                    {
                        UI_Options.instance.FadeOutTutorial();
                    }
                }
                else
                {
                    if (gamePlayersType == GAME_TYPE.MULTI_PLAYER)
                    {
                        NextPlayerPopUp.instance.SetPlayerFade("Round " + currentRound,
                            CManagerTrackedGameObjects.instance.FindGameObject("PlayerName").GetComponent<UILabel>().text);
                    }
                }
                KTWatchNextUp.UpdateDeltaTime();
            }
        }
        if (CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.Practice)
        {
            if (KTWatchNextUp.getState() == CKitchenTimer.COUNTER_STATE.IDLE)
            {
                if (!uiLaunchButton.activeInHierarchy && CSimulationManager.instance.doSimulatedButtonShot)
                {
                    uiLaunchButton.SetActive(true);
                }
            }
        }
        else
        {
            // When the timer finishes, the pop-up is hidden and the launch button shown. DoOnce
            // keeps this from running on every frame.
            if (KTWatchNextUp.getState() == CKitchenTimer.COUNTER_STATE.DONE)
            {
                if (KTWatchNextUp.isDone)
                {
                    NextPlayerPopUp.instance.TurnOffPopUp();
                }

                if (CSimulationManager.instance.doSimulatedButtonShot)
                {
                    uiLaunchButton.SetActive(true); //show the button for the player to launch the ball
                }

                KTWatchNextUp.DoOnce();
            }
        }

        KTWatchNextUp.UpdateDeltaTime();

        // have we launched the ball?  If we have, cleanup some ui stuff
        if (CSimulationManager.instance.ballLaunched)
        {
            UI_PreShot.instance.SetActive(false);
            uiMiniScoreBoard.Display(false);
            uiDialsHUD.SetActive(false);
            uiLaunchButton.SetActive(false);
            if (distanceLine != null)
            {
                distanceLine.Hide();
            }

            uiPillPanel.Display(false);
            NumericDisplays.instance.ForceDistanceDisplayZero(false);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Allows dynamic changes to the camera while the ball(s) are flying.
    /// </summary>
    /// <param name="CamMode">Camera mode.</param>
    /// <param name="IsIgnoreBallLand">Is the camera mode applying to the start or end of the flight?</param>
    public virtual void ChangeCameraMode(CGolfCamera.CAMERA_BEHAVIOR CamMode, bool IsIgnoreBallLand)
    {
    }
    
	/// <summary>
	/// General logic called while a flight is in the process
	/// </summary>
	///<remarks>See <see cref="IGameTypeInterface"/> For the current implementation.</remarks>
	///<returns>is the simulation complete</returns>
    public virtual bool WatchShot()
    {
        if (CSimulationManager.instance.isSimulationComplete)
        {
            // show a panel fade in
            PanelFade.instance.FadeIn();
            if ((distanceLine != null) && !distanceLine.gameObject.activeInHierarchy)
            {
                distanceLine.ReAttach();
                distanceLine.Present();
            }

            ktWatchBall.UpdateDeltaTime();
            // Once the simulation is complete, the result stays on screen for the two seconds of
            // ktWatchBall before WatchShot returns true. The timer is reset so the next shot waits
            // again.
            if (ktWatchBall.isDone)
            {
                //RESET THE COUNTER FOR ANOTHER USE.
                ktWatchBall.Reset();

                if (distanceLine != null)
                {
                    distanceLine.Hide();
                }

                return true;
            }
        }
        else
        {
            // ballHasLanded makes the landing camera switch happen only once per ball.
            // ignoreBallLand lets a game mode skip it.
            if (currentBall.hasBallLanded && !ballHasLanded && !ignoreBallLand)
            {
                ballHasLanded = true;
                switch (CGameManager.instance.currentGameType)
                {
                    case CGameManager.GAME_RULES_TYPE.ClosestToPin:
                    {
                        break;
                    }
                    case CGameManager.GAME_RULES_TYPE.LongDrive:
                    {
                        break;
                    }
                    case CGameManager.GAME_RULES_TYPE.Bullseye:
                    {
                        break;
                    }
                    case CGameManager.GAME_RULES_TYPE.Practice:
                    case CGameManager.GAME_RULES_TYPE.SkillsAssessment:
                    {
                        // For practice, the camera is first put back to the user perspective and
                        // then switched to the chosen behavior. This forces a change even when the
                        // chosen behavior is the same as the current one.
                        golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_STATIC_USER_PERSPECTIVE);
                        golfCameraManager.SetCameraBehavior(_CameraBehaviour);
                        break;
                    }
                }
            }
            else if (currentBall.GetTrajectory().IsMidFlight())
            {
                switch (CGameManager.instance.currentGameType)
                {
                    case CGameManager.GAME_RULES_TYPE.Practice:
                    case CGameManager.GAME_RULES_TYPE.SkillsAssessment:
                    {
                        golfCameraManager.SetCameraBehavior(_CameraBehaviour);
                        break;
                    }
                    case CGameManager.GAME_RULES_TYPE.ClosestToPin:
                    {
                        // For closest to pin, the camera cuts to a static view behind where the
                        // ball is predicted to rest.
                        golfCameraManager.SetBehaviorStaticCutBehindBall(false, 
                            currentBall.GetTrajectory().GetRestingPosition());// pass target flight position 
                        break;
                    }
                    case CGameManager.GAME_RULES_TYPE.LongDrive:
                    {
                        break;
                    }
                }
            }
            else
            {
                // Long drive follows behind the ball before it reaches mid-flight.
                if (CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.LongDrive)
                    golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_FOLLOW_BEHIND_BALL);
            }
        }
        return false;
    }
    
	/// <summary>
    /// Shows post results data and stores in the database.
	/// </summary>
    /// <remarks>See <see cref="IGameTypeInterface"/> For the current implementation.</remarks>
	/// <returns>Turn complete should be true only when all players have taken a turn</returns>
    public virtual bool PostShot()
    {
        PanelFade.instance.FadeOut();
        uiPillPanel.Display(false);
        KTWatchNextUp.Reset();

        // Turns are 1-based, so the last player has playerTurn equal to players.Count. With 3
        // players on turn 3, 3+1 > 3 ends the round and play wraps to player 1. On turn 1 or 2 the
        // turn just advances.
        if ((playerTurn+1) > players.Count)
        {
            // The round must advance before allRoundsComplete is checked, because AdvanceGameRound
            // is what sets that flag once the round count passes totalRoundsToPlay.
            AdvanceGameRound();
            if (allRoundsComplete)
            {
                SetGameOver();
                return true;
            }
            
            // This is reached only when more rounds remain. When the game is over the turn is left
            // as it was and the method returns early.
            ResetPlayerTurns();
        }
        else
        {
            AdvancePlayerTurns();
        }

        return true;
    }
    
	/// <summary>
	/// Resets the level or sets up for the next shot.
	/// </summary>
	///<remarks>See <see cref="IGameTypeInterface"/> For the current implementation.</remarks>
	///<returns> Should always be true</returns>
    public virtual bool SetNextShot()
    {
        // these if statments merely just simplify getting a new ball into the GC.
        if (currentBall != null)
        {
            AddCurrentBallToPrevBalls();
        	ShowBallMarker();
        }
        else
        {
            CreateNewBall();
        }

        golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_STATIC_USER_PERSPECTIVE);

        CSimulationManager.instance.ResetScene();
        return true;
    }

    protected void AddCurrentBallToPrevBalls()
    {
        // A replay ball is never recorded as a previous ball, so it is not destroyed twice by
        // ClearAllBalls.
        if (isReplay)
        {
            return;
        }

        // The Contains check keeps SetNextShot from adding the same ball twice when it runs more
        // than once for one shot.
        if (currentBall != null && !previousBalls.Contains(currentBall))
        {
            previousBalls.Add(currentBall);
        }
    }

    /// <summary>
    /// Shows the game over results screen and does the final processing.
    /// </summary>
    /// <returns><c>true</c>, if a New challenge game is desired.</returns>
    /// <remarks>See <see cref="IGameTypeInterface"/> For the current implementation.</remarks>
    public virtual bool GameOver()
    {
        // The end-game leaderboard is switched to only while neither it nor the play-again panel
        // is showing, so the call is not repeated every frame.
        if (!UI_PlayAgainManager.instance.isActive && !leaderboardUIManager.isDisplaying)
        {
            CLeaderboardUIManager.instance.SwitchToEndGameLeaderboard();
        }
        
        // Play again restarts the same challenge in place, and true is returned to the caller.
        if (UI_PlayAgainManager.instance.isPlayAgain)
        {
            ResetCurrentChallengeGame();

            return true;
        }
        
        if (UI_PlayAgainManager.instance.isNewGame)
        {
            UI_PlayAgainManager.instance.Reset();
            // A new game ends this mode with a hard shutdown after the play-again state has been
            // cleared.
            RequestShutDown(false);
        }

        return false;
    }

    /// <summary>
    /// Resets the current challenge game.
    /// </summary>
    public void ResetCurrentChallengeGame()
    {
        CLeaderboardUIManager.instance.DisplayScreen(false);
        CLeaderboardUIManager.instance.DisableEndGameLeaderboard();
        UI_PlayAgainManager.instance.SetActive(false);
        UI_PlayAgainManager.instance.Reset();
        
        // reset the pre shot ui so that it can once again play
        UI_PreShot.instance.Reset();
        UI_PreShot.instance.SetActive(false);

        // ui resets
        CGameScoreCard.instance.ResetLeaderboard();
        leaderboardUIManager.ResetUILaederboard();
        if (distanceLine != null)
        {
            distanceLine.Hide();
        }
    
        // reset the round we are on
        ResetGameRound();
        ResetPlayerTurns();

        ResetGameOver();

        ktWatchBall.Reset(); 
        ktWatchWinnerScreen.Reset(); 
        KTWatchNextUp.Reset();
        
        // The old activity is finished and a new one started, so scores from the repeated
        // challenge go to a fresh activity.
        SessionAndActivityManager.Instance.FinishMainActivity();
        activity = SessionAndActivityManager.Instance.CreateActivity();
        
        // clear any shot data and records
        ClearAllBalls();

        // Best shots are cleared along with the balls so that the restarted game starts with no
        // records.
        bestShotsScore.Clear();
    }

    protected void ClearAllBalls()
    {
        // remove tall previous balls in the scene
        while (previousBalls.Count > 0)
        {
            if (previousBalls[0] != null)
            {
                CSimulationManager.instance.DestroyBall(previousBalls[0]);
            }
            else
            {
                previousBalls.RemoveAt(0);
            }
        }

        // destroy the current ball.
        CSimulationManager.instance.DestroyBall(currentBall);

        currentBall = null;
        // The final Clear empties the list even if DestroyBall left entries behind.
        previousBalls.Clear();
    }

    /// <summary>
    /// Removes the previous ball.
    /// </summary>
    /// <param name="ball">Ball.</param>
    public void RemovePrevBall(CBall ball)
    {
        if (ball == null)
        {
            return;
        }

        if (previousBalls.Contains(ball))
        {
            previousBalls.Remove(ball);
        }
        else
        {
            AppLog.LogError("Previous balls dont contain ball " + ball.gameObject.name, true);
        }
    }

	/// <summary>
	///  Moves the ball checkpoint displays to empty location
    ///  Destroys Ball
    ///  Resets Tracking Camera
    ///  Heads to background
	/// </summary>
	///<remarks>See <see cref="IGameTypeInterface"/> For the current implementation.</remarks>
    public virtual void ShutDown()
    {
        // no menus to linger around after the game ends
        MenuManager.SlideOutAll();

        Debug.Log("Start ShutDown");
        
        Debug.Log("Shutting down system");

        if(scoreCard != null)
        {
            scoreCard.Destroy();
        }
        if(leaderboardUIManager != null)
        {
            leaderboardUIManager.Destroy();
        }

        SessionAndActivityManager.Instance.FinishMainActivity();

        UI_OptionsManager.instance.Destroy();
        UI_PreShot.instance.Destroy();
        UI_PlayAgainManager.instance.Destroy();

        // clear any pause instance references
        if (PauseMenu.Instance != null)
        {
            PauseMenu.Instance.DestroyInstance();
        }

        // clear out all session data so simulation will reset properly.
        CFlightDataStorage.instance.ClearAllData();

        Debug.Log("End ShutDown");
    }

	/// <summary>
	/// Setups the camera.
	/// </summary>
	/// <param name="cameraManagerComponent">Camera manager component.</param>
    protected void setupCamera( CGolfCamera cameraManagerComponent )
	{
		if( cameraManagerComponent != null )
		{
			golfCameraManager = cameraManagerComponent;
			// The camera's position at setup is kept as the offset.
			cameraOffset = golfCameraManager.transform.position;
		}
		else
		{
			Debug.LogError( "Scene Camera setup failed! No CGolfCamera present! Prepare for bad things." );
		}
	}
	
	/// <summary>
	/// Adds the player to the game.
	/// </summary>
	/// <param name="esnUserID">User id.</param>
	/// <param name="firstName">Name.</param>
	/// <param name="isLefty">Whether the player is left handed.</param>
    protected void AddPlayerToGame( string esnUserID, string firstName, bool isLefty)
    {
        // The list is created on first use, so players stays null until SetUp adds someone.
        if (players == null)
        {
            players = new List<PLAYER>();
        }

        // The player is created with the current totalRoundsToPlay and turnsPerRound, so a
        // subclass must set these before calling SetUp.
        PLAYER newPlayer = new PLAYER(esnUserID, firstName, false, totalRoundsToPlay, turnsPerRound, isLefty);
        players.Add(newPlayer);
    }
    
    /// <summary>
    /// Advances the player turns.
    /// </summary>
    protected virtual void AdvancePlayerTurns()
    {
        // Same replay guard as AdvanceGameRound. Without it, a replayed shot would pass the turn
        // to the next player.
        if (isReplay) return;

        prevPlayerTurn = _iPlayerTurn;
        _iPlayerTurn++;
        // This wraps back to player 1 after the last player. With 2 players, turn 2 advances to 3,
        // which is reset to 1.
        if (_iPlayerTurn > players.Count)
        {
            _iPlayerTurn = 1;
        }
    }

	/// <summary>
	/// Resets the player turns.
	/// </summary>
    protected virtual void ResetPlayerTurns()
    {
        prevPlayerTurn = _iPlayerTurn;
        _iPlayerTurn = 1;
    }
    
    /// <summary>
    /// Advances the game round.
    /// </summary>
    protected virtual void AdvanceGameRound()
    {
        // During a replay, PostShot may still run, but neither the round nor the turn moves.
        // Replaying a shot therefore does not use up a turn.
        if (isReplay) return;

        _iCurrentRound++;
        // The round is clamped back to totalRoundsToPlay, so currentRound never reads past the
        // last round. With 3 rounds, the advance from round 3 gives 4, which is reset to 3 and
        // marks all rounds complete.
        if (_iCurrentRound > totalRoundsToPlay)
        {
            _iCurrentRound = totalRoundsToPlay;
            allRoundsComplete = true;
        }
    }

	/// <summary>
	/// Resets the game round.
	/// </summary>
    protected virtual void ResetGameRound()
    {
        _iCurrentRound = 1;
        allRoundsComplete = false;
    }

    /// <summary>
    /// Updates the challenge score for the main session activity.
    /// </summary>
    /// <param name="score">Score.</param> Shot score.
    /// <param name="max">If set to <c>true</c> max.</param> Best if this is max or min scroe
    protected void UpdateChallengeScore(float score, bool max, string units)
    {
        // Challenge scores are kept only for a signed-in single player with an open activity. In
        // every other case nothing is written.
        if (activity == null || !ApplicationDataManager.instance.isUserLoggedIn || !isSinglePlayer)
        {
            return;
        }

        //update the shot score to the actual score.
        //the shot shows up immediately for challenge activity
        Data.Shot shot = Data.DataEntry.GetInstance<Data.Shot>(CFlightDataStorage.instance.GetMostRecentFlight().esnShotId);
        shot.Score = score;
        DatabaseManager.InsertOrUpdate<Data.Shot>(shot);

        //update challenge score for this challenge
        Data.ChallengeScore challengeScore = activity.Challenges.FirstOrDefault(ch => ch.CustomerId == ApplicationDataManager.instance.currentPlayerProfile.customerID);

        if (challengeScore != null)
        {
            //check if this score is best for this user
            if ((max && score > challengeScore.Score) || (!max && score < challengeScore.Score))
            {
                challengeScore.Score = score;
            }
            
            challengeScore.IsDirty = true;
            DatabaseManager.Update<Data.ChallengeScore>(challengeScore);
        }
        else
        {
            // A new score gets an id generated on the device. It is linked to the activity and
            // stamped with the units.
            challengeScore = Data.DataEntry.GetInstance<Data.ChallengeScore>(ApplicationDataManager.instance.GenerateLocalEsnID());
            challengeScore.Activity = activity;
            challengeScore.Units = units;
            challengeScore.Score = score;
            challengeScore.IsDirty = true;
            DatabaseManager.Insert<Data.ChallengeScore>(challengeScore);
        }
    }


    /// <summary>
    /// Does the display and creates the replay ball.
    /// </summary>
    /// <param name="data">Data.</param>
    public void DoReplay(TFlightData data)
    {
        if (data.isValid)
        {
            isReplay = true;
            // originalBall is only set here. CleanUpReplay dereferences it, so it should only run
            // after a valid DoReplay.
            originalBall = data.ballRigidBody.gameObject.GetComponent<CBall>();
            // The original ball is hidden during the replay and is made visible again in
            // CleanUpReplay.
            originalBall.gameObject.SetActive(false);

            // No new ball is made for the replay. The ball already in the scene is reused, so
            // currentBall and replayBall refer to the same object until CleanUpReplay destroys it.
            replayBall = currentBall; //recycle the current ball in scene.
            replayBall.name = "Prop_Ball::Replay";
            replayBall.SetNewTracerMaterial(ApplicationDataManager.instance.GetTracerMaterialByColor(originalBall.tracerColor));

            CSimulationManager.instance.ReplayShot(data);
        }
    }

    /// <summary>
    /// Cleans up the replay ball and brings back the original ball back in view.
    /// </summary>
    public virtual void CleanUpReplay()
    {
        // Clearing the flag first lets the turn and round advances and AddCurrentBallToPrevBalls
        // run again after the replay.
        isReplay = false;
        CSimulationManager.instance.DestroyBall(replayBall);
        originalBall.gameObject.SetActive(true);
    }

    protected void MovePinToDistance(float distanceYards)
    {
        // The direction from tee to pin is kept and only the distance changes. If the pin sits on
        // the tee, this direction is zero.
        Vector3 teeToPinDir = pin.transform.position - tee.transform.position;
        teeToPinDir.Normalize();
        // Yards are converted to meters, since 1 yard is 0.9144 m. For example, 150 yd places the
        // pin 137.16 m from the tee along its current direction.
        teeToPinDir = teeToPinDir * (distanceYards * 0.9144f); // conversions
        
        pin.transform.position = tee.transform.position + teeToPinDir;
        // The pin's height is flattened to 0 so it stays at ground level.
        pin.transform.position = new Vector3(pin.transform.position.x, 0.0f, pin.transform.position.z);
    }

    /// <summary>
    /// Pill Panel has two bar, last shot data and the one to one.
    /// </summary>
    /// <param name="isDistanceToPin"></param>
    protected void DoPillPreShot(bool isDistanceToPin)
    {
        uiPillPanel.DoPreShot();
        uiPillPanel.Display(true);
        if (isDistanceToPin)
        {
            // Meters are converted to yards, since 1 m is 1.09361 yd. A 100 m distance from tee to
            // pin shows as 109 yards.
            uiPillPanel.UpdateDistanceYards(Mathf.RoundToInt((pin.transform.position - tee.transform.position).magnitude * 1.09361f));
        }
    }
    protected void DoPillPostShot(bool isDistanceToPin)
    {
        uiPillPanel.DoPostShot();
        uiPillPanel.Display(true);

        if (isDistanceToPin)
        {
            // After the shot, the distance shown is from where the ball rests to the pin.
            uiPillPanel.UpdateDistanceYards(Mathf.RoundToInt(CSimulationManager.instance.CalculateDistanceYards(pin.transform.position, currentBall.transform.position)));
        }
        else
        {
            TFlightData flightData = CFlightDataStorage.instance.GetMostRecentFlight();
            // Carry and roll are each rounded before they are added, so 120.6 + 10.6 shows 132
            // rather than 131.
            uiPillPanel.UpdateDistanceYards(Mathf.RoundToInt(flightData.carry) + Mathf.RoundToInt(flightData.roll));
        }
    }


    public virtual void RequestShowExitPopup(GameExitPanelView exitPopUpView)
    {
        CGameManager.instance.RequestShutdown(false);
    }

    /// <summary>
    /// Shows the challenges exit popup.
    /// </summary>
    /// <param name="exitPopupView">View and controller for ExitPopup object</param>
    protected void ShowChallengesExitPopup(GameExitPanelView exitPopupView)
    {
        exitPopupView.OnExitClick = delegate(GameObject go)
        {
            exitPopupView.gameObject.SetActive(false);
            CGameManager.instance.RequestShutdown(false);   
        };

        exitPopupView.OnNewGameClick = delegate(GameObject go)
        {
            MenuManager.SlideOutAll();
            exitPopupView.gameObject.SetActive(false);
            UI_PlayAgain.instance.NewGame();
        };
        
        exitPopupView.OnRepeatGameClick = delegate(GameObject go)
        {
            MenuManager.SlideOutAll();
            exitPopupView.gameObject.SetActive(false);
            UI_PlayAgain.instance.PlayAgain();
        };
        
        // The buttons are passed in the order new, repeat, exit.
        exitPopupView.Show(NewChallengeGameButtonName, RestartChallengeGameButtonName, "EXIT");
    }

    /// <summary>
    /// Requests for shut down.
    /// </summary>
    /// <param name="isSoftShutdown">if set to <c>true</c> [is soft shutdown].</param>
    public void RequestShutDown(bool isSoftShutdown = false)
    {
        // This only raises flags. The game manager reads isShutdown and isSoftShutdown to carry
        // out the shutdown.
        _isShutdown = true;
        _isSoftShutdown = isSoftShutdown;
    }

    /// <summary>
    /// Sets the game over.
    /// </summary>
    protected void SetGameOver()
    {
        _isGameOver = true;
    }

    /// <summary>
    /// Resets the game over.
    /// </summary>
    protected void ResetGameOver()
    {
        _isGameOver = false;
    }

    /// <summary>
    /// Forces child classes to implement function which shows the current micro game ball launch marker.
    /// </summary>
    protected abstract void ShowBallMarker();
    #endregion METHODS

    public bool doSimulatedDebugLaunch = true;
}
