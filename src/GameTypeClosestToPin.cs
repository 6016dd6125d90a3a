/*
 * Runs a closest-to-pin game mode in which each shot is scored by the ball's distance from the pin
 * in yards, recorded per round and player and shown in inches. The constructor sets timers, pin
 * display and the distance line, and records the camera's offset from the tee. SetUp places the
 * pin and sizes the score card from the options menu. The per-shot overrides share state:
 * WatchShot stores lastShotScore, and ShowBallMarker reads it to keep a marker on each player's
 * best ball. The MoveTee methods reuse the camera offset captured at construction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameTypeClosestToPin : IGameTypeInterface
{
	private GameObject uiClosestToPinUI;

	//===============================================================
	// startup / destroy.
	//===============================================================
	public GameTypeClosestToPin(float watchBallTimeSeconds, float timeWatchLeaderboard, float winnerScreenTimeSeconds)
	{
		ktWatchBall.OverideTimerToWaitValue(watchBallTimeSeconds, true);
		ktWatchWinnerScreen.OverideTimerToWaitValue(winnerScreenTimeSeconds, true);

		// The offset is captured once so that moving the tee later keeps the camera in the same
		// relative place. For example, a camera at (0,2,-5) and a tee at (0,0,0) give (0,2,-5);
		// with the tee moved to (0,0,10), the camera goes to (0,2,5).
		cameraOffset = golfCameraManager.transform.position - tee.transform.position;
		PinManager pinManager = this.pin.GetComponent<PinManager>();
		// Without a PinManager on the pin, the display setup is skipped and the pin keeps whatever
		// state it had.
		if (pinManager != null)
		{
			pinManager.targetRings.SetActive(false);
			pinManager.yardMarkers.SetActive(false);
			pinManager.pinAndFlag.SetActive(true);
			pinManager.theGreen.SetActive(true);
			pinManager.SetToggleToPin();
		}

		// The line is hidden here and only shown once PrepTee attaches it to a ball.
		distanceLine = CManagerTrackedGameObjects.instance.FindGameObject("DistanceLine").GetComponent<DistanceLineManager>();
		distanceLine.gameObject.SetActive(false);
		distanceLine.SetUp();
	}


	private static GameTypeClosestToPin instance = null;

	public static GameTypeClosestToPin GetInstance()
	{
		return instance;
	}

	public override bool SetUp(int playersPlaying)
	{
		// The base result is ignored, so SetUp reports true.
		base.SetUp(playersPlaying);

		// set up score.
		totalRoundsToPlay = (uint)UI_OptionsManager.instance.NumberOfTurns;
		float yards = UI_OptionsManager.instance.YardsToPin;
		MovePinToDistance( yards );
		// Scores are stored in yards, but the INCHES type controls how they are formatted for
		// display.
		scoreCard.SetUp( totalRoundsToPlay, players, CGameScoreCard.POINTS_TYPE.INCHES );
		leaderboardUIManager.SetupUILeaderboard((uint)playersPlaying, false, totalRoundsToPlay);

		// initialise displays.
		uiPillPanel.SetUp( CGameManager.GAME_RULES_TYPE.ClosestToPin );
		TracerManager.instance.SetIncludeBallsOnTeeOrFlight( true );

		uiDialsHUD.SetActive(false);

		return true;
	}

	//===============================================================
	// startup interface.
	//===============================================================

	public override bool PrepTee()
	{
		base.PrepTee();

		TracerManager.instance.ChangeTracerDisplay(TracerManager.TRACER_AMOUNT.NONE);

		// setup distance line.
		if ( !distanceLine.gameObject.activeInHierarchy )
		{
			// This only runs while the line is inactive, so it is attached to the first ball that
			// reaches PrepTee.
			distanceLine.SoftAttach( currentBall.gameObject , Vector3.zero );
			distanceLine.Present();
		}

		// core ui
		if ( gamePlayersType == GAME_TYPE.MULTI_PLAYER )
		{
			// get the list previous shots.
			int howMany = players.Count;
			// At most three rows are filled, and row i shows leaderboard place i+1 because places
			// start at 1.
			if ( players.Count > 3 )	{ howMany = 3; }
			for (int i=0; i<howMany; i++)
			{
				string nameString = scoreCard.GetPlayerNameAtLeaderboardPlace((uint)(i+1));
				float yards = scoreCard.GetPlayerScoreAtLeaderboardPlace((uint)(i+1));
				// A negative score is treated as no entry for that place, so both columns are
				// blanked.
				if ( yards < 0.0f )
				{
					uiMiniScoreBoard.UpdateDataRow( i, 1, string.Empty);
					uiMiniScoreBoard.UpdateDataRow( i, 2, string.Empty);
				}
				else
				{
					string scoreString = CGameScoreCard.GetFormattedScore( yards, CGameScoreCard.POINTS_TYPE.INCHES);
					uiMiniScoreBoard.UpdateDataRow( i, 1, nameString);
					uiMiniScoreBoard.UpdateDataRow( i, 2, scoreString);
				}
			}
		}
		else
		{
			// get the dates.
			for ( int i=0; i<3; i++)
			{
				// In single player the row shows the date of each top entry instead of a player
				// name.
				string dateString = scoreCard.GetDateAtLeaderboardPlace((uint)(i+1));
				if (dateString == CGameScoreCard.invalidEntry)
				{
					uiMiniScoreBoard.UpdateDataRow( i, 1, string.Empty);
					uiMiniScoreBoard.UpdateDataRow( i, 2, string.Empty);
				}
				else
				{
					uiMiniScoreBoard.UpdateDataRow( i, 1, dateString);

					// get the yardage.
					float yards = scoreCard.GetPlayerScoreAtLeaderboardPlace((uint)(i+1));
					string scoreString = CGameScoreCard.GetFormattedScore ( yards, CGameScoreCard.POINTS_TYPE.INCHES);
					uiMiniScoreBoard.UpdateDataRow( i, 2, scoreString); // yards.
				}

			}
		}

		// base pre shot.
		if ( !UI_PreShot.instance.isActive )		// but only if its off ...
		{
			// Scores are loaded only when the panel is switched on here, so an already active
			// panel keeps its current figures.
			UI_PreShot.instance.SetActive( true );
			// playerTurn counts from 1, so it is reduced by one to index players.
			IList<float> roundScores = new List<float>(scoreCard.GetTrackSheetScores (players [(int)playerTurn - 1].playerName));
			UI_PreShot.instance.SetScoresForRoundsAndTurns( players[(int)playerTurn-1].playerName, roundScores, (int)totalRoundsToPlay, CGameScoreCard.POINTS_TYPE.INCHES, currentRound );
		}

		DoPillPreShot(true);

		uiDialsHUD.SetActive(false);
		uiClubSelect.SetActive(true);

		return true;
	}


	//===============================================================
	// update interface.
	//===============================================================
	public override bool MoveTee()
	{
		return true;
	}


	public override bool TakeShot()
	{
		// The HUD is hidden and the tracer turned on only when the base accepts the shot.
		if ( base.TakeShot() )
		{
			leaderboardUIManager.DisplayScreen(false);
			uiMiniScoreBoard.Display(false);
			uiPillPanel.Display(false );
			uiDialsHUD.SetActive (false);
			uiClubSelect.SetActive(false);
			TracerManager.instance.ChangeTracerDisplay(TracerManager.TRACER_AMOUNT.ONE);
			return true;
		}

		return false;
	} // TakeShot()


	public override bool WatchShot()
	{
		if ( base.WatchShot() )
		{
			//yes, is closest to pin we understand ...
			float yards = CSimulationManager.instance.CalculateDistanceYards( this.pin.transform.position, this.currentBall.transform.position );
			// ShowBallMarker compares against this value, so it must be set before the marker is
			// updated.
			lastShotScore = yards;

			//record the shot.
			scoreCard.AddTrackSheetScore (currentRound - 1, playerTurn - 1, yards);
			UpdateChallengeScore(yards, false, "i");
			return true;
		}
		else
		if ( CSimulationManager.instance.isSimulationComplete )
		{
			// The value passed is the distance in inches (yards × 36), truncated by the cast; 2.5
			// yards gives 90.
			uiPillPanel.UpdateDistanceFeet((int)(CSimulationManager.instance.CalculateDistanceYards( this.pin.transform.position, this.currentBall.transform.position )*36f));

			DoPillPostShot(true);
			uiDialsHUD.SetActive (true);
		}

		return false;
	} // WatchShot()


	protected override void ShowBallMarker()
	{
		// Best-ball markers are kept only in multiplayer; bestShotsScore maps a player index to a
		// pair holding the score and the ball.
		if ( gamePlayersType == GAME_TYPE.MULTI_PLAYER )
		{
			// store best score.
			int currentPlayerIndex = (int)prevPlayerTurn;

			if ( bestShotsScore.ContainsKey( currentPlayerIndex ) )
			{
				// see whos best.
				float previousBestShot = (float)bestShotsScore[ currentPlayerIndex ][0];
				// Lower is better, and a tie keeps the earlier ball. A previous best of 4.0
				// against a new shot of 3.5 moves the marker to the new ball.
				if ( lastShotScore < previousBestShot )
				{
					// show current ball is better !
					CBall previousBest = (CBall)bestShotsScore[ currentPlayerIndex ][1];
					previousBest.HideMarker();

					bestShotsScore[ currentPlayerIndex ] = new object[]{ lastShotScore, currentBall };
					currentBall.SetupMarker(currentPlayerIndex);
					currentBall.ShowMarker();
				}
			}
			else
			{
				// first time of putting !
				bestShotsScore[ currentPlayerIndex ] = new object[]{ lastShotScore, currentBall };
				currentBall.SetupMarker(currentPlayerIndex);
				currentBall.ShowMarker();
			}
		}
	}


	//===============================================================
	// post hit interface.
	//===============================================================

	public override bool PostShot()
	{
		//this is a point in time we can update score information..
		//call down to specific score manager ..
		leaderboardUIManager.PopulateLeaderboard ((uint)(players.Count * (currentRound - 1) + playerTurn), false);

		// wait to trigger new shot.
		return base.PostShot();
	}

	/// <summary>
	/// Each MoveTee method teleports the tee to a stored spot, centres the ball over it and moves
	/// the camera by the saved offset.
	/// </summary>
	public void MoveTeeForward()
	{
		tee.transform.position = teeFrontLocation;
		// Only x and z follow the tee, so the ball keeps its current height.
		currentBall.transform.position = new Vector3 ( tee.transform.position.x, currentBall.transform.position.y, tee.transform.position.z );
		golfCameraManager.transform.position = tee.transform.position + cameraOffset;
	}

	public void MoveTeeMiddle()
	{
		tee.transform.position = teeMiddleLocation;
		currentBall.transform.position = new Vector3 ( tee.transform.position.x, currentBall.transform.position.y, tee.transform.position.z );
		golfCameraManager.transform.position = tee.transform.position + cameraOffset;
	}

	public void MoveTeeChampionship()
	{
		tee.transform.position = teeChampionshipLocation;
		currentBall.transform.position = new Vector3 ( tee.transform.position.x, currentBall.transform.position.y, tee.transform.position.z );
		golfCameraManager.transform.position = tee.transform.position + cameraOffset;
	}

	/// <summary>
	/// This method has no body, so calling it changes nothing.
	/// </summary>
	public void SetPlayerReadyForShot(bool ready)
	{
	}

	// show exit screen if required.
	//=========================================================================================================================
	public override void RequestShowExitPopup( GameExitPanelView exitPopUpView )
	{
		// The exit popup is handled by the shared challenge popup.
		this.ShowChallengesExitPopup (exitPopUpView);
	}
}
