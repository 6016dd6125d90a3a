/*
 * Runs a skills-assessment session in which shot flow is handed to SkillsAssessmentController
 * instead of a scorecard. A sub-activity record is created with the active target distance,
 * updated when that distance changes, and closed at the end. Per shot, PrepTee supplies a fresh
 * ball, and TakeShot waits for launch and tells the controller the shot started. WatchShot reports
 * the landing position once and then adds it to the current target, and PostShot resets the
 * per-shot flag and ends the game once the controller reports completion. SetNextShot keeps the
 * landed ball among previous balls and resets the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Data;

public class GameTypeSkillsAssessment : IGameTypeInterface
{

 private string clubName;
    /// <summary>
    /// Guards ShotDone so it runs once per shot, because WatchShot is called repeatedly while the
    /// simulation finishes. PostShot clears it.
    /// </summary>
    private bool _isHitResultDisplayed = false;

    private static GameTypeSkillsAssessment instance = null;
    public static GameTypeSkillsAssessment GetInstance()
    {
        return instance;
    }
    public override void CreateSubactivity() {
        subActivity = SessionAndActivityManager.Instance.CreateSubActivity();

        // When the manager returns no sub-activity, nothing is tagged, and the later update and
        // close calls do nothing.
        if (subActivity == null) return;

        subActivity.TypeId = Activity.GameImprovementTypeId;
        subActivity.SubTypeId = 201;
        subActivity.DistanceToTarget = SkillsAssessmentController.Instance.ActiveTargetDistance;
        
        AppLog.Log("Added new Skills Assessment subactivity. ID = " + subActivity.Id, true);
    }
    public override void CloseSubactivity(){
        if (subActivity == null) return;
        
        SessionAndActivityManager.Instance.CloseSubActivity();
        AppLog.Log("Closed Skills Assessment subactivity. ID = " + subActivity.Id, true);
        // Clearing the reference makes repeated Close or Update calls no-ops until a new
        // sub-activity is created.
        subActivity = null;
    }

    public override void UpdateSubActivity(){
        if (subActivity == null) return;

        subActivity.DistanceToTarget = SkillsAssessmentController.Instance.ActiveTargetDistance;
        // Persists the refreshed target distance on the already open record.
        DatabaseManager.Update(subActivity);
    }

    public GameTypeSkillsAssessment(float timeWatchBall)
    {
        previousBalls = new System.Collections.Generic.List<CBall>();

        // Only the watch-ball timer is created here, and its length is set by the caller.
        ktWatchBall = new CKitchenTimer(timeWatchBall);
        
        uiDialsHUD.SetActive(true);
        uiClubSelect.SetActive(true);

        PinManager pinManager = pin.GetComponent<PinManager>();
        if (pinManager != null)
        {
            pinManager.pinAndFlag.SetActive(false);
            pinManager.theGreen.SetActive(false);
            pinManager.targetRings.SetActive(false);
            pinManager.yardMarkers.SetActive(true);

            pinManager.SetToggleToMarkers();
        }
        
        CManagerTrackedGameObjects.instance.FindGameObject("PauseButton").gameObject.SetActive(true);
        CManagerTrackedGameObjects.instance.FindGameObject("Panel_UI_ChallengesLBandExit").gameObject.SetActive(false);

        CSimulationManager.instance.SetBallTracerHasColor(true);
    }

    public override bool SetUp(int playersToSetUp) {
        // The player count argument is ignored, because the assessment is set up with zero
        // scorecard players.
        base.SetUp(0);
        
        return true;
    }

    public override bool PrepTee() {
        // The base PrepTee is not called, so this method itself prepares the ball, camera target,
        // tracer and handedness.
        currentBall = CSimulationManager.instance.GetNewBall();
        ballHasLanded = false;

        golfCameraManager.SetTarget(currentBall.gameObject);

        TracerManager.instance.ChangeTracerDisplay(PauseSettings.instance.tracersToDisplay);

        PanelFade.instance.FadeIn();
        
        uiClubSelect.SetActive(true);
        
        CSimulationManager.instance.UpdateHMPlayerHandedness(ApplicationDataManager.instance.GetPlayerHandednessIsLefty());
        
        // Clears the previous replay before the next shot when the last one was a replay.
        if (isReplay)
        {
            CleanUpReplay();
        }
        return true;
    }
    public override bool TakeShot()
    {
        if (uiLaunchButton.activeInHierarchy == false)
        {
            // The launch button is only offered when simulated button shots are enabled.
            if (CSimulationManager.instance.doSimulatedButtonShot == true)
            {
                uiLaunchButton.SetActive(true);
            }
        }

        if (CSimulationManager.instance.ballLaunched == true)
        {
            // Shot data cannot be modified from launch until PostShot enables it again.
            isModifyShotDataAvailable = false;

            PanelFade.instance.FadeOut();
            uiLaunchButton.SetActive(false);
            uiClubSelect.SetActive(false);

            ShowHideHUDPanels(false);

            SkillsAssessmentController.Instance.ShotStarted();

            // True only once the ball is launched, so the caller keeps polling until then.
            return true;
        }

        return false;
    }

    private void ShowHideHUDPanels(bool show)
    {
        Transform hudPanelsTransform = uiDialsHUD.transform;
        // These three child panels are looked up by name under the dials HUD each time.
        hudPanelsTransform.FindChild("BottomPanel").gameObject.SetActive(show);
        hudPanelsTransform.FindChild("RightPanel").gameObject.SetActive(show);
        hudPanelsTransform.FindChild("TopRightPanel").gameObject.SetActive(show);
    }

    protected override void ShowBallMarker() {
    }
    public override bool WatchShot()
    {
        if (CSimulationManager.instance.isSimulationComplete && !_isHitResultDisplayed)
        {
            SkillsAssessmentController.Instance.ShotDone(currentBall.transform.position);
            _isHitResultDisplayed = true;
        }

        if (base.WatchShot())
        {
            // Runs only on the frame base.WatchShot completes, recording where the ball came to
            // rest.
            SkillsAssessmentController.Instance.AddShotToCurrentTarget(currentBall.transform.position);
            return true;
        }
        else if (CSimulationManager.instance.isSimulationComplete == true)
        {
            ShowHideHUDPanels(true);
        }
        return false;
    }

    public override bool PostShot()
    {
        isModifyShotDataAvailable = true;
        _isHitResultDisplayed = false;

        // The game only ends when the controller says all targets are done, and otherwise the next
        // shot follows.
        if (SkillsAssessmentController.Instance.IsSkillsAssessmentCompleted)
        {
            SetGameOver();
        }

        return true;

    }
    public override bool SetNextShot()
    {
        if (currentBall != null)
        {
            // Keeps the landed ball among previous balls before ResetScene prepares the next one.
            AddCurrentBallToPrevBalls();
        }

        golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_STATIC_USER_PERSPECTIVE);

        CSimulationManager.instance.ResetScene();

        return true;
    }

    public override void CleanUpReplay()
    {
        base.CleanUpReplay();
        SkillsAssessmentController.Instance.CleanUpReplay();
    }

    public override bool GameOver()
    {
        if (SkillsAssessmentController.Instance.IsNewGameRequested)
        {
            ClearAllBalls();
            // The request flag is cleared so the restart happens once, and game over is reset to
            // start a new round.
            SkillsAssessmentController.Instance.IsNewGameRequested = false;
            ResetGameOver();
            return true;
        }
        return false;
    }
    public override void ShutDown()
    {
        base.ShutDown();
    }

    public void SetCurrentClubData(string name)
    {
        clubName = name;

        // A null club name is stored, but no club data is applied.
        if (clubName != null)
        {
            CSimulationManager.instance.SetClubData(clubName);
        }
    }
    public override void ChangeCameraMode(CGolfCamera.CAMERA_BEHAVIOR CamMode, bool IsIgnoreBallLand)
    {
        // Only stores the mode and the ignore-landing flag, without switching the camera here.
        ignoreBallLand = IsIgnoreBallLand;
        _CameraBehaviour = CamMode;
    }

    public override void RequestShowExitPopup(GameExitPanelView exitPopUpView)
    {
        SkillsAssessmentController.Instance.ShowExitPopup(exitPopUpView);  
    }
}
