/*
 * Runs a target-practice mode in which each shot scores by how far the ball comes to rest from the
 * pin: a bullseye and two rings, sized by a chosen difficulty, earn fixed points. The constructor
 * sets up the pin scene and loads the ring materials, and SetUp scales the ring mesh and derives
 * each ring's radius in yards. PrepTee readies the tee and mini scoreboard, TakeShot waits on the
 * base shot while running a pre-shot timer, WatchShot scores and lights a ring, and SetNextShot
 * readies the next ball. The flags isTargetRingsGlowing and lateShotCutComplete make scoring and
 * the late camera cut happen once per shot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameTypeTarget : IGameTypeInterface
{
    /// <summary>
    /// Fractions of the difficulty radius that give each ring's outer edge; the outer ring uses the
    /// full radius.
    /// </summary>
    private const float bullseyeRadiusScalar = .337524f;
    private const float ring01_RadiusScalar = .668431f;
    private const float ring02_RadiusScalar = 1.0f;


	/// <summary>
	/// Points for a shot resting inside each ring; a shot outside the outer ring scores 0.
	/// </summary>
	private const int pointsBullseye = 100;
    private const int pointsRing1    = 50;
    private const int pointsRing2    = 25;
	
    public enum TARGET_DIFFICULTY
	{
		EASY,
		MEDIUM,
		HARD
	}
	
	/// <summary>
	/// Outer ring radius in yards for each difficulty, chosen by ReturnDifficultyRadius.
	/// </summary>
	private float radiusEasy   = 30.0f;
	private float radiusMedium = 15.0f;
	private float radiusHard   = 7.5f;
	

	float preShotTimeSeconds = 5.0f;

    /// <summary>
    /// Ring radii in yards, filled by SetUp and compared against the ball's distance from the pin
    /// in WatchShot.
    /// </summary>
    float bullseyeRadiusYards;
    float ring01_RadiusYards;
    float ring02_RadiusYards;

    Material ringsNoGlow;
    Material ringsBullseyeGlow;
    Material ringsRing1Glow;
    Material ringsRing2Glow;

    GameObject targetRings;
    /// <summary>
    /// Set when a shot has been scored and a ring lit; it keeps WatchShot from scoring the same
    /// shot twice until ResetTargetRings clears it.
    /// </summary>
    bool      isTargetRingsGlowing; 
    enum TARGET_RINGS
    {
        BULLSEYE,
        RING1,
        RING2,
        OB_NOGLOW
    };
       
    CKitchenTimer       ktPreShotTimer; 
    TargetPracticePreShotInerrupt preShotInterrupt; 
    /// <summary>
    /// Set on the first late-flight check of a shot so the camera cut runs once; SetNextShot clears
    /// it.
    /// </summary>
    private bool                lateShotCutComplete;

	/// <summary>
	/// Shows the pin, flag and target rings while hiding the green and yard markers, then loads one
	/// material per ring state. The pre-shot button starts hidden, and the watch-ball and
	/// winner-screen timers take the durations passed in.
	/// </summary>
	public GameTypeTarget(float watchBallTimeSeconds, float postShotTimeSeconds, float winnerScreenTimeSeconds)
    {
        PinManager pinManager = pin.GetComponent<PinManager>();

        if (pinManager != null)
        {
            pinManager.theGreen.SetActive(false);
            pinManager.yardMarkers.SetActive(false);

            pinManager.pinAndFlag.SetActive(true);
            pinManager.targetRings.SetActive(true);

            pinManager.SetToggleToPin();

        }

        ringsNoGlow  	    = Resources.Load("Targets/TargetEmpty", typeof(Material)) as Material;
        ringsBullseyeGlow   = Resources.Load("Targets/TargetBullseye", typeof(Material)) as Material;
        ringsRing1Glow		= Resources.Load("Targets/TargetRing01", typeof(Material)) as Material;
        ringsRing2Glow      = Resources.Load("Targets/TargetRing02", typeof(Material)) as Material;

        targetRings			= pin.GetComponent<PinManager>().targetRings;

        // The pre-shot interrupt object is looked up by name, and TakeShot and PrepTee depend on
        // it being found here.
        preShotInterrupt = CManagerTrackedGameObjects.instance.FindGameObject("TargetPractice_PreshotButton").GetComponent<TargetPracticePreShotInerrupt>();
        preShotInterrupt.gameObject.SetActive(false);

        ktWatchBall.OverideTimerToWaitValue(watchBallTimeSeconds, true);
        ktWatchWinnerScreen.OverideTimerToWaitValue(winnerScreenTimeSeconds, true);

        ktPreShotTimer = new CKitchenTimer(preShotTimeSeconds);

        golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_45_DEGREES);
    }
	
	/// <summary>
	/// Reads turns, difficulty and yards to pin from the options, places the pin and sets up
	/// scoring. It must run before any shot is scored, because the ring radii start at 0 until it
	/// sets them.
	/// </summary>
	public override bool SetUp(int playersPlaying)
	{
		base.SetUp(playersPlaying);
		
		totalRoundsToPlay = (uint)UI_OptionsManager.instance.NumberOfTurns;

        float difficultyRadius = ReturnDifficultyRadius(UI_OptionsManager.instance.DifficultyTarget);
        float distanceToPin = UI_OptionsManager.instance.YardsToPin;
              
        MovePinToDistance(distanceToPin);

		scoreCard.SetUp(totalRoundsToPlay, players, CGameScoreCard.POINTS_TYPE.POINTS);
		leaderboardUIManager.SetupUILeaderboard((uint)playersPlaying, true, totalRoundsToPlay);
		
		// Scale is the ring diameter converted from yards to metres, for example MEDIUM 15 × 2 ×
		// 0.9144 = 27.432.
		float scaleFactor = difficultyRadius * 2.0f * .9144f;
		targetRings.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
		
		ResetTargetRings();

        // For MEDIUM (15): bullseye ≈ 5.06, ring 1 ≈ 10.03 and ring 2 = 15 yards.
        bullseyeRadiusYards = difficultyRadius * bullseyeRadiusScalar;
        ring01_RadiusYards  = difficultyRadius * ring01_RadiusScalar;
        ring02_RadiusYards = difficultyRadius * ring02_RadiusScalar;

        uiPillPanel.SetUp(CGameManager.GAME_RULES_TYPE.Bullseye); 

        preShotInterrupt.ResetUserInterrupted();

        TracerManager.instance.SetIncludeBallsOnTeeOrFlight(true);

		uiDialsHUD.SetActive(false);

		return true;
	}
	
	/// <summary>
	/// Readies the tee: shows the pre-shot panel with the current player's round scores, fills the
	/// mini scoreboard, and restarts the pre-shot timer and interrupt.
	/// </summary>
	public override bool PrepTee()
	{
		base.PrepTee();
		
		TracerManager.instance.ChangeTracerDisplay(TracerManager.TRACER_AMOUNT.NONE);

        // The panel is filled only when it is switched on here, so its contents stay as set until
        // it is next inactive.
        if (UI_PreShot.instance.isActive == false)
        {
            UI_PreShot.instance.SetActive(true);
            // playerTurn is 1-based, so 1 is subtracted to index players.
            IList<float> scoresForRounds = scoreCard.GetTrackSheetScores(players[(int)playerTurn - 1].playerName);
            UI_PreShot.instance.SetScoresForRoundsAndTurns(players[(int)playerTurn - 1].playerName, scoresForRounds, (int)totalRoundsToPlay, CGameScoreCard.POINTS_TYPE.POINTS, currentRound);
        }

		
		if (gamePlayersType == GAME_TYPE.MULTI_PLAYER)
		{
			// Shows at most the top three players by winning rank, each with their highest score.
			int maxPlayersToShow = players.Count;
			if(maxPlayersToShow > 3)
				maxPlayersToShow = 3;
			
			for(int i = 0; i < maxPlayersToShow; i++)
			{
				string name = scoreCard.GetPlayerNameByWinningRank((uint)(i+1));
				float score = CGameScoreCard.instance.GetHighestScoreByPlayer(name);
				string scoreString = score + " PTS";
				
				uiMiniScoreBoard.UpdateDataRow(i, 1, name);
				uiMiniScoreBoard.UpdateDataRow(i, 2, scoreString);		
			}
		}
		else
		{
			// In single player the three best leaderboard places are listed by date; places with
			// no entry are blanked so earlier rows don't linger.
			for(int i = 0; i < 3; i++)
			{			
				string date = scoreCard.GetDateAtLeaderboardPlace((uint)(i+1));
				
				if(date != CGameScoreCard.invalidEntry)
				{
					uiMiniScoreBoard.UpdateDataRow(i, 1, date);
					int score = (int)scoreCard.GetPlayerScoreAtLeaderboardPlace((uint)(i+1));
					uiMiniScoreBoard.UpdateDataRow(i, 2, score + " PTS");
				}
				else
				{
					uiMiniScoreBoard.UpdateDataRow(i, 1, string.Empty);
					uiMiniScoreBoard.UpdateDataRow(i, 2, string.Empty);
				}
			}
		}

        DoPillPreShot(true);

        golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_STATIC_USER_PERSPECTIVE);

		ktPreShotTimer.Reset();
        preShotInterrupt.ResetUserInterrupted();
		uiDialsHUD.SetActive(false);
		uiClubSelect.SetActive(true);


		return true;
	}
	
	/// <summary>
	/// Returns true once the base reports a shot, hiding the tee UI and showing a single tracer.
	/// Until then it advances the pre-shot timer.
	/// </summary>
	public override bool TakeShot()
	{
        if (base.TakeShot())
        {
            leaderboardUIManager.DisplayScreen(false);
            uiMiniScoreBoard.Display(false);
            uiPillPanel.Display(false);
            uiDialsHUD.SetActive(false);
            uiClubSelect.SetActive(false);

            TracerManager.instance.ChangeTracerDisplay(TracerManager.TRACER_AMOUNT.ONE);

            return true;
        }

		ktPreShotTimer.UpdateDeltaTime();

        // After the timer expires or the user presses the button, this runs on every later call
        // until a shot is taken.
        if (ktPreShotTimer.isDone || preShotInterrupt.userInterrupted)
        {
            preShotInterrupt.InterruptPreShotCamera(); 
            golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_STATIC_USER_PERSPECTIVE);
        }				
		
		return false;
	}
	
	/// <summary>
	/// Returns true only after the simulation has finished and the watch-ball timer has run out,
	/// with the rings reset. Every other call returns false.
	/// </summary>
	public override bool WatchShot()
	{
        // Distance is measured flat on the X/Z plane, so height does not count, and is converted
        // from metres to yards.
        Vector2 distVect = new Vector2(pin.transform.position.x, pin.transform.position.z) - new Vector2(currentBall.transform.position.x, currentBall.transform.position.z);
        
        float distToPin = distVect.magnitude * 1.09361f;

        if (CSimulationManager.instance.isSimulationComplete)
        {
            // The first call after the simulation completes scores the shot; later calls only
            // advance the watch-ball timer.
            if (!isTargetRingsGlowing)
            {
                DoPillPostShot(true);

                uiDialsHUD.SetActive(true);
                isTargetRingsGlowing = true;

                PanelFade.instance.FadeIn();

                int score = 0;

                // The nested checks go from the outer ring inward, so the smallest ring the ball
                // is inside wins. On MEDIUM a ball 8 yards out is under 15 and 10.03 but not 5.06,
                // so it scores 50 and lights ring 1.
                if (distToPin < ring02_RadiusYards)
                {
                    if (distToPin < ring01_RadiusYards)
                    {
                        if (distToPin < bullseyeRadiusYards)
                        {
                            score = pointsBullseye;
                            TargetRingGlow(TARGET_RINGS.BULLSEYE);
                        }
                        else //ring1
                        {
                            score = pointsRing1;
                            TargetRingGlow(TARGET_RINGS.RING1);
                        }
                    }
                    else //ring2
                    {
                        score = pointsRing2;
                        TargetRingGlow(TARGET_RINGS.RING2);
                    }
                }

                else
                {
                    TargetRingGlow(TARGET_RINGS.OB_NOGLOW);
                }

                lastShotScore = score;
                scoreCard.AddTrackSheetScore(currentRound - 1, playerTurn - 1, score);
                // This is the flat index of this shot across all turns. With 3 players, round 2
                // and turn 1, it is 3 × 1 + 1 = 4.
                leaderboardUIManager.PopulateLeaderboard(((uint)(players.Count) * (currentRound - 1)) + playerTurn, true);
                UpdateChallengeScore(score, true, "p");
            }


            ktWatchBall.UpdateDeltaTime();
            if (ktWatchBall.isDone)
            {
                ResetTargetRings();
                ktWatchBall.Reset();

                return true;
            }
        }

        // Part way through the flight the predicted resting point picks the cut: a zoomed view if
        // it lands inside the outer ring, otherwise the plain 45-degree view.
        if (currentBall.GetTrajectory().IsMidFlight(0.6f))
        {
            if (!lateShotCutComplete)
            {
                lateShotCutComplete = true;

                // This uses the full 3D distance, unlike the flat distance used for scoring.
                if ((currentBall.GetTrajectory().GetRestingPosition() - pin.transform.position).magnitude * 1.09361f < ring02_RadiusYards)
                {
                    golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_45_DEGREES_ZOOM);
                    golfCameraManager.LookAtTarget(true);
                }
                else
                {
                    golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_45_DEGREES);
                    golfCameraManager.LookAtTarget(true);
                }
            }
        }

		return false;
	}
	
	public override bool PostShot()
	{  
        return base.PostShot();
	}
	
	/// <summary>
	/// An existing ball is kept as a previous ball with its marker checked; otherwise a new ball is
	/// created. The scene and late-cut flag are then reset for the next shot.
	/// </summary>
	public override bool SetNextShot()
	{
        if (currentBall != null)
        {
            AddCurrentBallToPrevBalls();
            ShowBallMarker();
        }
        else
        {
            CreateNewBall();			
        } 
			
		golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_45_DEGREES);

		CSimulationManager.instance.ResetScene();

        lateShotCutComplete = false;

		return true;
	}

    public override void RequestShowExitPopup(GameExitPanelView exitPopUpView)
    {
        ShowChallengesExitPopup(exitPopUpView);
    }

    /// <summary>
    /// Multiplayer only: it tracks each player's best shot as {score, ball} keyed by
    /// prevPlayerTurn, and moves the marker to the current ball when its score is strictly higher.
    /// On a tie the older ball keeps the marker.
    /// </summary>
    protected override void ShowBallMarker()
    {
        if (gamePlayersType == GAME_TYPE.MULTI_PLAYER)
        {
            int currentPlayerTurn = (int)prevPlayerTurn;

            //if contains key update existing dictionary
            if (bestShotsScore.ContainsKey(currentPlayerTurn))
            {
                float previousBestScore = (float)bestShotsScore[currentPlayerTurn][0];

				if(lastShotScore > previousBestScore)
				{
					CBall previousBall = (CBall)bestShotsScore[currentPlayerTurn][1];
					previousBall.HideMarker();
					bestShotsScore[currentPlayerTurn] = new object[] { lastShotScore, currentBall };
					currentBall.SetupMarker(currentPlayerTurn);
					currentBall.ShowMarker();
				}
			}
            //else is first shot for the turn player must have been added to leaderboard already
            else
            {
				// On a player's first recorded shot the ball is stored and marked whatever its
				// score, including 0.
				bestShotsScore.Add(currentPlayerTurn, new object[] { lastShotScore, currentBall });
				currentBall.SetupMarker(currentPlayerTurn);
				currentBall.ShowMarker();
			}
        }
    }

    /// <summary>
    /// Swaps the ring mesh's material to show which ring the shot landed in. OB_NOGLOW shows the
    /// unlit rings.
    /// </summary>
    private void TargetRingGlow(TARGET_RINGS whichRing)
    {
        switch(whichRing)
        {
            case TARGET_RINGS.OB_NOGLOW:
                targetRings.GetComponent<MeshRenderer>().material = ringsNoGlow;
            break;

            case TARGET_RINGS.BULLSEYE:
                targetRings.GetComponent<MeshRenderer>().material = ringsBullseyeGlow;
            break;

            case TARGET_RINGS.RING1:
                targetRings.GetComponent<MeshRenderer>().material = ringsRing1Glow;
            break;

            case TARGET_RINGS.RING2:
                targetRings.GetComponent<MeshRenderer>().material = ringsRing2Glow;
            break;

        }

        
    }

    /// <summary>
    /// Shows the unlit rings and allows the next completed shot to be scored.
    /// </summary>
    private void ResetTargetRings()
    {
        TargetRingGlow(TARGET_RINGS.OB_NOGLOW);
        isTargetRingsGlowing = false;
    }

    /// <summary>
    /// Maps a difficulty to its outer radius in yards. Any other value leaves the radius at 0, so
    /// every ring radius becomes 0 and no shot can score.
    /// </summary>
    private float ReturnDifficultyRadius(TARGET_DIFFICULTY difficulty)
    {
        float radius = 0.0f;
        switch(difficulty)
        {
            case TARGET_DIFFICULTY.EASY:
            {
                radius = radiusEasy;
            }
            break;

            case TARGET_DIFFICULTY.MEDIUM:
            {
                radius = radiusMedium;
            }
                break;

            case TARGET_DIFFICULTY.HARD:
            {
                radius = radiusHard;
            }
                break;
        }
        
        return radius;
    }


}
