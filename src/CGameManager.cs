using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the range scene: creates the game of the mode chosen on the dashboard (CGameSelectManager)
/// and drives it frame by frame: options (challenges), set-up, then for each shot tee, take,
/// watch, score and next shot, until the game is over or shut down; a shutdown goes back to the
/// "Main" scene, a soft one starts the mode again.
/// </summary>
public class CGameManager : MonoBehaviour
{
    public enum GAME_RULES_TYPE
    {
        None,
        Practice,
        ClosestToPin,
        Bullseye,
        LongDrive,
        SkillsAssessment
    }

    public enum DifficultyLevel
    {
        Easy = 1,
        Medium = 2,
        Hard = 3
    }

    private enum GAME_STATE
    {
        INIT,
        OPTIONS,
        SETUP,
        PREP_TEE,
        TAKE_SHOT,
        WATCH_SHOT,
        POST_SHOT,
        SET_NEXT_SHOT,
        GAME_OVER,
        SHUTDOWN,
        DONE
    }

    private const string MainMenuLevelName = "Main";

    public static CGameManager instance;

    // Seconds the landed ball, the shot result and the winner screen stay on view.
    public float watchBallTimeSeconds = 2.0f;
    public float postShotTimeSeconds = 2.0f;
    public float winnerScreenTimeSeconds = 2.0f;

    private GAME_RULES_TYPE _currentGameType = GAME_RULES_TYPE.Practice;
    public GAME_RULES_TYPE currentGameType
    {
        get { return _currentGameType; }
    }

    // The game being played; null until the first frame.
    private IGameTypeInterface _currentGame;

    private GAME_STATE state = GAME_STATE.INIT;
    private bool isReplayRequested;
    private CGolfCamera.CAMERA_BEHAVIOR playCameraBehavior = CGolfCamera.CAMERA_BEHAVIOR.CAMERA_STATIC_USER_PERSPECTIVE;
    private bool playCameraIgnoresBallLand = true;

    public bool IsGameOver
    {
        get { return _currentGame != null && _currentGame.isGameOver; }
    }

    public bool isSinglePlayer
    {
        get { return _currentGame == null || _currentGame.isSinglePlayer; }
    }

    /// <summary>
    /// A replay can start: the game waits for a shot and the last shot's ball is still there.
    /// </summary>
    public bool isReplayReady
    {
        get
        {
            TFlightData flight = CFlightDataStorage.instance.GetMostRecentFlight();
            return state == GAME_STATE.TAKE_SHOT && !CSimulationManager.instance.ballLaunched
                && flight != null && flight.isValid && flight.ballRigidBody != null;
        }
    }

    private bool isChallenge
    {
        get
        {
            return _currentGameType == GAME_RULES_TYPE.ClosestToPin || _currentGameType == GAME_RULES_TYPE.Bullseye
                || _currentGameType == GAME_RULES_TYPE.LongDrive;
        }
    }

    void Awake()
    {
        instance = this;
        if (CGameSelectManager.instance != null && CGameSelectManager.instance.gameSelected != GAME_RULES_TYPE.None)
        {
            _currentGameType = CGameSelectManager.instance.gameSelected;
        }
    }

    void Update()
    {
        if (_currentGame != null && _currentGame.isShutdown && state != GAME_STATE.DONE)
        {
            state = GAME_STATE.SHUTDOWN;
        }

        switch (state)
        {
            case GAME_STATE.INIT:
                // The game is made on the first frame, once every scene object has run its Start
                // (PanelFade sets its instance there).
                CreateGame();
                PauseSettings.instance.Initialize();
                if (_currentGameType == GAME_RULES_TYPE.SkillsAssessment)
                {
                    SkillsAssessmentView.Instance.Initialize();
                }
                break;

            case GAME_STATE.OPTIONS:
                _currentGame.Options();
                if (UI_OptionsManager.instance.shutDownRequested)
                {
                    _currentGame.RequestShutDown(false);
                }
                else if (UI_OptionsManager.instance.isReadyForGameStart)
                {
                    state = GAME_STATE.SETUP;
                }
                break;

            // The steps that run once move the state on first, so that a step that fails is not
            // run again on every frame.
            case GAME_STATE.SETUP:
                state = GAME_STATE.PREP_TEE;
                if (isChallenge)
                {
                    _currentGame.SetUp(UI_OptionsManager.instance.playersPlaying);
                }
                else
                {
                    _currentGame.SetUp(1);
                }
                // Skills Assessment starts its activity itself when its set-up is done.
                if (_currentGameType != GAME_RULES_TYPE.SkillsAssessment)
                {
                    _currentGame.ActivityStart();
                }
                break;

            case GAME_STATE.PREP_TEE:
                if (_currentGameType == GAME_RULES_TYPE.SkillsAssessment
                    && (SkillsAssessmentController.Instance == null || !SkillsAssessmentController.Instance.SetupCompleted))
                {
                    break;
                }
                state = GAME_STATE.TAKE_SHOT;
                _currentGame.PrepTee();
                _currentGame.MoveTee();
                break;

            case GAME_STATE.TAKE_SHOT:
                // The exit popup's repeat or new challenge ends the challenge before its last
                // round: GAME_OVER starts it again or shuts it down.
                if (isChallenge && (UI_PlayAgainManager.instance.isPlayAgain || UI_PlayAgainManager.instance.isNewGame))
                {
                    state = GAME_STATE.GAME_OVER;
                    break;
                }
                if (isReplayRequested)
                {
                    isReplayRequested = false;
                    if (!CSimulationManager.instance.ballLaunched)
                    {
                        _currentGame.DoReplay(CFlightDataStorage.instance.GetMostRecentFlight());
                    }
                }
                if (_currentGame.TakeShot())
                {
                    state = GAME_STATE.WATCH_SHOT;
                }
                break;

            case GAME_STATE.WATCH_SHOT:
                if (_currentGame.WatchShot())
                {
                    state = GAME_STATE.POST_SHOT;
                }
                break;

            case GAME_STATE.POST_SHOT:
                state = GAME_STATE.SET_NEXT_SHOT;
                _currentGame.PostShot();
                break;

            case GAME_STATE.SET_NEXT_SHOT:
                state = _currentGame.isGameOver ? GAME_STATE.GAME_OVER : GAME_STATE.PREP_TEE;
                _currentGame.SetNextShot();
                break;

            case GAME_STATE.GAME_OVER:
                // True when the same game starts again (play again, a new assessment).
                if (_currentGame.GameOver())
                {
                    state = GAME_STATE.PREP_TEE;
                }
                break;

            case GAME_STATE.SHUTDOWN:
                ShutDownGame();
                break;
        }
    }

    private void CreateGame()
    {
        state = isChallenge ? GAME_STATE.OPTIONS : GAME_STATE.SETUP;
        switch (_currentGameType)
        {
            case GAME_RULES_TYPE.ClosestToPin:
                _currentGame = new GameTypeClosestToPin(watchBallTimeSeconds, postShotTimeSeconds, winnerScreenTimeSeconds);
                break;
            case GAME_RULES_TYPE.Bullseye:
                _currentGame = new GameTypeTarget(watchBallTimeSeconds, postShotTimeSeconds, winnerScreenTimeSeconds);
                break;
            case GAME_RULES_TYPE.LongDrive:
                _currentGame = new GameTypeLongDrive(watchBallTimeSeconds, postShotTimeSeconds, winnerScreenTimeSeconds);
                break;
            case GAME_RULES_TYPE.SkillsAssessment:
                _currentGame = new GameTypeSkillsAssessment(watchBallTimeSeconds);
                break;
            default:
                _currentGame = new PracticeGameType();
                break;
        }
        _currentGame.ChangeCameraMode(playCameraBehavior, playCameraIgnoresBallLand);

        // The challenge settings panel asks for players and rules; the other modes have none.
        UI_OptionsManager.instance.SetActive(isChallenge);
    }

    private void ShutDownGame()
    {
        IGameTypeInterface game = _currentGame;
        _currentGame = null;
        state = GAME_STATE.DONE;

        game.CloseSubactivity();
        if (_currentGameType == GAME_RULES_TYPE.Practice)
        {
            PauseSettings.instance.OnPracticeModeShutDown();
        }
        game.ShutDown();

        if (game.isSoftShutdown)
        {
            CSimulationManager.instance.ResetScene();
            CreateGame();
        }
        else
        {
            SceneManager.LoadScene(MainMenuLevelName);
        }
    }

    public void RequestShutdown(bool isSoftShutdown)
    {
        _currentGame.RequestShutDown(isSoftShutdown);
    }

    public void RequestShowExitPopup(GameExitPanelView exitPopUpView)
    {
        _currentGame.RequestShowExitPopup(exitPopUpView);
    }

    /// <summary>
    /// Replays the last shot as soon as the next ball is on the tee.
    /// </summary>
    public void RequestShotReplay()
    {
        TFlightData flight = CFlightDataStorage.instance.GetMostRecentFlight();
        if (flight != null && flight.isValid && flight.ballRigidBody != null)
        {
            isReplayRequested = true;
        }
    }

    public void RequestMainActivityStart()
    {
        _currentGame.ActivityStart();
    }

    public void RequestMainActivityClose()
    {
        _currentGame.ActivityClose();
    }

    public void RequestSubActivityStart()
    {
        _currentGame.CreateSubactivity();
    }

    public void RequestSubActivityClose()
    {
        _currentGame.CloseSubactivity();
    }

    public void RequestSubActivityUpdate()
    {
        _currentGame.UpdateSubActivity();
    }

    /// <summary>
    /// The camera while the ball flies (the pause menu's camera angle); unless ignoreBallLand, the
    /// camera cuts to it again when the ball lands.
    /// </summary>
    public void SetupPlayCamera(CGolfCamera.CAMERA_BEHAVIOR behavior, bool ignoreBallLand = true)
    {
        playCameraBehavior = behavior;
        playCameraIgnoresBallLand = ignoreBallLand;
        if (_currentGame != null)
        {
            _currentGame.ChangeCameraMode(behavior, ignoreBallLand);
        }
    }

    /// <summary>
    /// How a challenge's scores of one game make its score on the all-time list: the closest
    /// shot, the points added up, or the longest drive.
    /// </summary>
    public static DatabaseManager.QueryType ConvertGameTypeToQueryAggregateFunc(GAME_RULES_TYPE gameType)
    {
        switch (gameType)
        {
            case GAME_RULES_TYPE.ClosestToPin:
                return DatabaseManager.QueryType.Min;
            case GAME_RULES_TYPE.Bullseye:
                return DatabaseManager.QueryType.Sum;
            default:
                return DatabaseManager.QueryType.Max;
        }
    }

    /// <summary>
    /// Practice: the shared game flow with one player and no rounds; the HUD and club choice stay
    /// up, tracers take the clubs' colours, and a practice green's shots go to a sub-activity.
    /// </summary>
    private class PracticeGameType : IGameTypeInterface
    {
        public PracticeGameType()
        {
            uiDialsHUD.SetActive(true);
            uiClubSelect.SetActive(true);
            uiLeaderboardExitButtons.gameObject.SetActive(false);
            uiMiniScoreBoard.Display(false);
            CSimulationManager.instance.SetBallTracerHasColor(true);
        }

        public override bool PrepTee()
        {
            if (isReplay)
            {
                CleanUpReplay();
            }
            CreateNewBall();

            CSimulationManager.instance.UpdateHMPlayerHandedness(ApplicationDataManager.instance.GetPlayerHandednessIsLefty());
            TracerManager.instance.ChangeTracerDisplay(PauseSettings.instance.tracersToDisplay);
            uiDialsHUD.SetActive(true);
            uiClubSelect.SetActive(true);
            PanelFade.instance.FadeIn();
            return true;
        }

        public override bool TakeShot()
        {
            // Faded out before the flight so that the landing's fade-in shows the new numbers.
            if (CSimulationManager.instance.ballLaunched)
            {
                PanelFade.instance.FadeOut();
            }
            return base.TakeShot();
        }

        public override bool WatchShot()
        {
            // The HUD, hidden for the flight, comes back with the result.
            if (CSimulationManager.instance.isSimulationComplete)
            {
                uiDialsHUD.SetActive(true);
            }
            return base.WatchShot();
        }

        public override bool PostShot()
        {
            return true;
        }

        public override void CreateSubactivity()
        {
            subActivity = SessionAndActivityManager.Instance.CreateSubActivity();
            if (subActivity == null)
            {
                return;
            }
            subActivity.SubTypeId = (int)TargetPracticeController.Instance.TargetGreenFieldType;
            subActivity.DistanceToTarget = TargetPracticeController.Instance.TargetGreenDistance;
        }

        public override void CloseSubactivity()
        {
            if (subActivity == null)
            {
                return;
            }
            SessionAndActivityManager.Instance.CloseSubActivity();
            subActivity = null;
        }

        public override void ChangeCameraMode(CGolfCamera.CAMERA_BEHAVIOR CamMode, bool IsIgnoreBallLand)
        {
            ignoreBallLand = IsIgnoreBallLand;
            _CameraBehaviour = CamMode;
        }

        protected override void ShowBallMarker()
        {
        }
    }
}
