/*
 * Runs a skills assessment session in which the player configures a list of targets and then hits
 * up to a set number of shots at each one in order. Each shot is measured against the target,
 * marked hit or miss, stored on the active target and shown in the HUD and the target info panel.
 * Per shot the calls must come in order: ShotStarted, then ShotDone, which builds the shot data
 * and advances the counters, then AddShotToCurrentTarget, which stores that data. The target and
 * shot indices are shared by most methods. The next-target and final-result popups are deferred
 * through a job queue that Update drains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillsAssessmentController : ISkillsAssessmentState, ITargetHitResultReceiver
{
    /// <summary>
    /// Diameter passed to every CreateTarget call.
    /// </summary>
    public const int SA_TARGET_DIAMETER = 30;
    /// <summary>
    /// The next target's index is current + 1 and the popup numbers targets from 1, hence + 2; for
    /// example, current index 0 shows "TARGET #2".
    /// </summary>
    private const int NextTargetNumberOffset = 2;
    /// <summary>
    /// Starts at -1 because NextTarget increments before reading ActiveTarget, so the first target
    /// used is index 0.
    /// </summary>
    private const int InitialTargetIndex = -1;
    /// <summary>
    /// The shot counter is 1-based and IsCurrentShotTheLastOne compares it directly with the
    /// shots-per-target limit.
    /// </summary>
    private const int InitialShotIndex = 1;
    /// <summary>
    /// Seconds, counted down by ProcessDelayedJobs using Time.deltaTime.
    /// </summary>
    private const float NextTargetPopUpDelay = 5f;
    /// <summary>
    /// PlayerPrefs key under which SaveCurrentSetupsToPlayerPrefs stores the setup JSON and
    /// GetSavedSetup reads it back.
    /// </summary>
    private const string SA_SetupKey = "SA_Setup";

    /// <summary>
    /// Field names inside that saved JSON; public so readers of GetSavedSetup can look the fields
    /// up.
    /// </summary>
    public const string DistancesListKey = "DistancesList";
    public const string ClubsListKey = "ClubsList";
    public const string ShotsPerTargetKey = "ShotsPerTarget";
    public const string BestShotsSelectedKey = "BestShotsSelected";
    public const string IsLeftyKey = "IsLefty";
    private const string NewGameButtonName = "NEW SKILLS ASSESSMENT";
    private const string RestartGameButtonName = "REPEAT SKILLS ASSESSMENT";

    private SkillsAssessmentView _skillsAssessmentView;
    private SkillsAssessmentHudView _skillsAssessmentHudView;
    private SkillsAssessmentTargetInfoView _targetInfoView;
    private SkillsAssessmentSetupView _skillsAssessmentSetupView;
    private SkillsAssessmentNextTargetPopupView _nextTargetView;

    private bool _setupCompleted;
    private bool _isSACompleted;
    /// <summary>
    /// Set to true by FinishSAGame when a completed session is closed; the interface exposes it for
    /// reading and resetting.
    /// </summary>
    private bool _isNewGameRequested;
    private bool _isReplay;
    /// <summary>
    /// Set when the final shot on a target is scored; while true, AddShotDataToShotList trims the
    /// target's shots. NextTarget, RedoTarget and RedoShot clear it.
    /// </summary>
    private bool _isCurrentTargetCompleted;
    private int _maxShotsPerTarget;
    /// <summary>
    /// Number of shots kept per target once that target is finished.
    /// </summary>
    private int _maxBestShotsSelected;

    private int _currentTarget;
    private int _currentShot;
    private Queue<DelayedJob> _delayedJobs;
    private DelayedJob _currentDelayedJob;
    private SAGameSerializer _gameSerializer;
    
    public SAGameData GameData;
    /// <summary>
    /// Built in ShotDone and consumed in AddShotToCurrentTarget, so ShotDone must run first.
    /// </summary>
    private SkillAssessmentShotData _currentShotData;
    bool ISkillsAssessmentState.SetupCompleted
    {
        get { return _setupCompleted; }
    }
    int ISkillsAssessmentState.ActiveTargetDistance
    {
        get
        {
            // Reports 0 when there are no targets.
            return (ActiveTarget != null)
                ? ActiveTarget.Distance
                : 0;
        }
    }
    bool ISkillsAssessmentState.IsNewGameRequested
    {
        get { return _isNewGameRequested; }
        set { _isNewGameRequested = value; }
    }

    void ISkillsAssessmentState.ShotStarted()
    {
        // Locks the current target in the setup view and hides the delete and replay buttons while
        // the shot is in play.
        _skillsAssessmentSetupView.BlockTarget(_currentTarget, true);
        _targetInfoView.ShowButtons(false);
    }

    void ISkillsAssessmentState.ShotDone(Vector3 ballPosition)
    {
        var targetPosition = _skillsAssessmentView.GetTargetPosition();
        var distanceYards = CSimulationManager.instance.CalculateDistanceYards(targetPosition, ballPosition);
        var vectorDistance = ballPosition - targetPosition;
        // The x and z offsets are scaled by 1.09361 yards per metre; for example, a ball 2 m and 5
        // m off along x and z gives 2.19 and 5.47.
        var leftRight = vectorDistance.x * 1.09361f;
        var shortLong = vectorDistance.z * 1.09361f;
        _currentShotData = new SkillAssessmentShotData(
            distanceYards, leftRight, shortLong, CFlightDataStorage.instance.GetMostRecentFlight());
        ((ITargetHitResultReceiver) this).SetBallHitResult(distanceYards <= 15f);
    }

    void ISkillsAssessmentState.CleanUpReplay()
    {
        _isReplay = false;
    }

    void ISkillsAssessmentState.AddShotToCurrentTarget(Vector3 ballPosition)
    {
        // A replayed shot stores nothing and only brings the buttons back.
        if (_isReplay)
        {
            _targetInfoView.ShowButtons(true);
            return;
        }

        AddShotDataToShotList(_currentShotData);

        // For a logged-in user, the last shot of the current activity gets the distance to pin as
        // its score plus both offsets, and is saved.
        if (ApplicationDataManager.instance.isUserLoggedIn)
        {
            var shot = SessionAndActivityManager.Instance.GetLastShotFromCurrentActivity();
            shot.Score = _currentShotData.DistanceToPin;
            shot.XOffset = _currentShotData.LeftRightDistance;
            shot.YOffset = _currentShotData.ShortLongDistance;
            DatabaseManager.InsertOrUpdate(shot);
        }

        UpdateHUDPanel();
        UpdateTargetInfoPanel();
        _targetInfoView.ShowButtons(true);
    }

    void ITargetHitResultReceiver.SetBallHitResult(bool result)
    {
        Debug.Log("SetBallHitResult");
        if (result)
        {
            _skillsAssessmentView.ShowHit();
        }
        else
        {
            _skillsAssessmentView.ShowMiss();
        }

        // Replays show hit or miss but do not advance any counter.
        if (_isReplay)
        {
            return;
        }
        // With 3 shots per target, the counter at 3 marks the last shot. On the last target the
        // session is finished, saved and the final result is scheduled, and the counter is left at
        // 3. Otherwise the counter is set to 0 and the increment below makes it 1 for the next
        // target.
        if (IsCurrentShotTheLastOne())
        {
            if (IsCurrentTargetTheLastOne())
            {
                _isCurrentTargetCompleted = true;
                _isSACompleted = true;
                SaveCurrentSetupsToPlayerPrefs();
                CreateDelayedJob(ShowFinalResult, NextTargetPopUpDelay);
                return;
            }
            else
            {
                _isCurrentTargetCompleted = true;
                CreateDelayedJob(ShowNextTargetPopup, NextTargetPopUpDelay);
                _currentShot = 0;
            }
        }
        _currentShot++;
    }

    public static ISkillsAssessmentState Instance { get; private set; }

    /// <summary>
    /// Null when there are no targets; otherwise _currentTarget must be a valid index, which holds
    /// only after NextTarget has moved it from -1 to 0.
    /// </summary>
    private SkillAssessmentTargetSetup ActiveTarget
    {
        get
        {
            return (GameData.Targets == null || GameData.Targets.Count == 0)
                ? null
                : GameData.Targets[_currentTarget];
        }
    }
    /// <summary>
    /// Read only by ShowNextTargetPopup, which is scheduled only when the current target is not the
    /// last, so index + 1 stays in range.
    /// </summary>
    private SkillAssessmentTargetSetup NextTargetInList
    {
        get
        {
            return (GameData.Targets == null || GameData.Targets.Count == 0)
                ? null
                : GameData.Targets[_currentTarget + 1];
        }
    }

    private bool IsCurrentTargetTheLastOne()
    {
        return _currentTarget == GameData.Targets.Count - 1;
    }

    private bool IsCurrentShotTheLastOne()
    {
        return _currentShot == _maxShotsPerTarget;
    }

    public IList<SkillAssessmentTargetSetup> TargetSetups
    {
        get { return GameData != null ? GameData.Targets : null; }
    }

    /// <summary>
    /// Must run before the other members, since it sets the static Instance, the serializer, the
    /// job queue and the views, and then opens the setup screen.
    /// </summary>
    public void Setup(
        SkillsAssessmentView assessmentView, 
        SkillsAssessmentHudView skillsAssessmentHudView,
        SkillsAssessmentTargetInfoView targetInfoView)
    {
        Instance = this;
        _gameSerializer = new SAGameSerializer();
        _delayedJobs = new Queue<DelayedJob>();

        _skillsAssessmentView = assessmentView;
        _targetInfoView = targetInfoView;
        _targetInfoView.ShowButtons(false);
        _targetInfoView.OnDeleteButtonClick = OnDeleteShotButtonClick;
        _targetInfoView.OnReplayButtonClick = OnReplayShotButtonClick;

        _skillsAssessmentHudView = skillsAssessmentHudView;
        _skillsAssessmentHudView.Setup(this);
        _skillsAssessmentHudView.ShowLite();

        ShowSettingsClicked();
    }

    public bool IsSkillsAssessmentCompleted
    {
        get { return _isSACompleted; }
    }

    /// <summary>
    /// Once the target is finished, the shot farthest from the pin is dropped repeatedly until only
    /// the best remain. For example, 5 shots with 3 kept removes the two farthest. On a tie, First
    /// removes the earliest matching shot, and each removed shot's flight is also deleted by its
    /// time of hit.
    /// </summary>
    private void AddShotDataToShotList(SkillAssessmentShotData shotData)
    {
        ActiveTarget.AddShot(shotData);

        if (_isCurrentTargetCompleted)
        // Remove shots on target accomplished to show the best ones
        {
            while (ActiveTarget.Shots.Count > _maxBestShotsSelected)
            {
                var maxDistance = 
                    ActiveTarget.Shots.Max(data => data.DistanceToPin);
                var worstShot = 
                    ActiveTarget.Shots.First(data => data.DistanceToPin.Equals(maxDistance));

                ActiveTarget.RemoveShot(worstShot);

                CFlightDataStorage.instance.DeleteFlight(worstShot.ShotFlightData.timeOfHit);
            }
        }
    }

    /// <param name="exitPopUpView">Exit Pop up view.</param>
    /// <inheritdoc cref="ISkillsAssessmentState"/>
    public void ShowExitPopup(GameExitPanelView exitPopUpView)
    {
        // Each callback hides the popup before acting; the new and repeat callbacks also slide all
        // menus out.
        exitPopUpView.OnExitClick = (go) =>
        {
            exitPopUpView.gameObject.SetActive(false);
            ExitGame();
        };
        exitPopUpView.OnNewGameClick = (go) =>
        {
            MenuManager.SlideOutAll();
            exitPopUpView.gameObject.SetActive(false);
            NewSAGame();
        };
        exitPopUpView.OnRepeatGameClick = (go) =>
        {
            MenuManager.SlideOutAll();
            exitPopUpView.gameObject.SetActive(false);
            RepeatSAGame();
        };
        exitPopUpView.Show(NewGameButtonName, RestartGameButtonName, "EXIT");
    }

    /// <summary>
    /// The setup view is created once and reused; NewSAGame sets it to null so the next call builds
    /// a fresh one.
    /// </summary>
    public void ShowSettingsClicked()
    {
        if (_skillsAssessmentSetupView == null)
        {
            _skillsAssessmentSetupView = SkillsAssessmentSetupView.Create(_skillsAssessmentView.UiRoot);
            _skillsAssessmentSetupView.Init(this);
        }

        _skillsAssessmentSetupView.Show();
    }

    public void HideSettingsClicked()
    {
        _skillsAssessmentSetupView.Hide();
    }

    /// <summary>
    /// Stores the limits, starts a new game record stamped with the local time, switches the HUD to
    /// its full version and starts play.
    /// </summary>
    public void SetupCompleted(
        int maxShotsPerTarget, 
        int maxBestShotsSelected,
        bool isLefty, 
        List<SkillAssessmentTargetSetup> assessmentTargetSetups)
    {
        _maxBestShotsSelected = maxBestShotsSelected;
        _maxShotsPerTarget = maxShotsPerTarget;
        GameData = new SAGameData(assessmentTargetSetups, DateTime.Now.ToLocalTime());

        _skillsAssessmentSetupView.Hide();
        _skillsAssessmentHudView.ShowExtended();

        // Handedness is written only when the orientation feature is available and the data
        // manager exists, but PauseSettings is refreshed either way.
        if (MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Settings_GolferOrientation) &&
            ApplicationDataManager.instance != null)
        {
            // Set players handness to setting session
            AppLog.Log("PauseSettings: set session hand setting: " + isLefty, true);
            ApplicationDataManager.instance.SetPlayerHandednessIsLefty(isLefty, false);
        }
        PauseSettings.instance.UpdateHandnessValue();
        
        _setupCompleted = true;
        StartGameplay();
    }

    /// <summary>
    /// Applies edited targets mid-game without resetting the current target index or the shot
    /// counter, then rebuilds the target for the new distance.
    /// </summary>
    public void SetupUpdated(List<SkillAssessmentTargetSetup> assessmentTargetSetups)
    {
        GameData.UpdateSetup(assessmentTargetSetups);
        _skillsAssessmentView.RemoveTarget();
        _skillsAssessmentView.CreateTarget(SA_TARGET_DIAMETER, ActiveTarget.Distance, this);
        UpdateTargetInfoPanel();
        SetClub();
        UpdateHUDPanel();
        CGameManager.instance.RequestSubActivityUpdate();
        _skillsAssessmentSetupView.Hide();
    }

    private void StartGameplay()
    {
        CFlightDataStorage.instance.ClearAllData();
        CGameManager.instance.RequestMainActivityStart();

        // NextTarget increments this to 0, so both indices start from their initial values on each
        // new run.
        _currentTarget = InitialTargetIndex;
        _currentShot = InitialShotIndex;
        _targetInfoView.gameObject.SetActive(true);
        NextTarget();
    }

    private void SetClub()
    {
        ClubPopUpManager.instance.SetClub(ActiveTarget.ClubName);
        ClubPopUpManager.instance.mainPopUp.SetClubIcon(ActiveTarget.ClubName);
        ClubPopUpManager.instance.numericPopUp.SetClubIcon(ActiveTarget.ClubName);
    }

    public void NextTarget()
    {
        // Closes the previous target's sub-activity, removes its target and tracers, and clears
        // flight data before opening the next one.
        CGameManager.instance.RequestSubActivityClose();

        _skillsAssessmentView.RemoveTarget();
        TracerManager.instance.DestroyLastAmount(_maxShotsPerTarget);

        if (NumericDisplays.instance != null)
        {
            NumericDisplays.instance.NewSession();
        }

        CFlightDataStorage.instance.ClearAllData();
        // Must come before the panel, target and club updates, since each of them reads
        // ActiveTarget.
        _currentTarget++;
        _isCurrentTargetCompleted = false;

        CGameManager.instance.RequestSubActivityStart();

        UpdateTargetInfoPanel();
        _skillsAssessmentView.CreateTarget(SA_TARGET_DIAMETER, ActiveTarget.Distance, this);
        SetClub();
        UpdateHUDPanel();
    }

    /// <summary>
    /// Runs from the next-target popup, before NextTarget has advanced the index, so it clears the
    /// target just finished and unlocks it in the setup view.
    /// </summary>
    public void RedoTarget()
    {
        _isCurrentTargetCompleted = false;
        NumericDisplays.instance.DeleteCountOfShots(_maxShotsPerTarget);
        TargetSetups[_currentTarget].ClearShots();
        _skillsAssessmentSetupView.BlockTarget(_currentTarget, false);
        _currentShot = InitialShotIndex;
        UpdateTargetInfoPanel();
    }

    public void RedoShot()
    {
        NumericDisplays.instance.DeleteCurrentShot();
        TargetSetups[_currentTarget].RemoveShotAt(TargetSetups[_currentTarget].Shots.Count - 1);
        // Setting the counter to the limit makes the retaken shot the last one again, so scoring
        // it completes the target once more.
        _currentShot = _maxShotsPerTarget;
        _isCurrentTargetCompleted = false;
        UpdateTargetInfoPanel();
    }

    private void ShowNextTargetPopup()
    {
        if (_nextTargetView == null)
        {
            _nextTargetView = SkillsAssessmentNextTargetPopupView.Create(_skillsAssessmentView.UiRoot);
        }

        _targetInfoView.ShowButtons(false);
        _nextTargetView.Show(this, NextTargetInList, _currentTarget + NextTargetNumberOffset);
    }

    private void ShowFinalResult()
    {
        _targetInfoView.ShowButtons(false);
        // Export runs before the overview is shown.
        SerializeGameToXml();
        _skillsAssessmentSetupView.ShowFinalOverview();
    }

    private void UpdateHUDPanel()
    {
        if (ActiveTarget == null || ActiveTarget.Shots.Count == 0)
        {
            _skillsAssessmentHudView.AccuracyLabel.text = "-";
            _skillsAssessmentHudView.AccuracyUnitsLabel.text = string.Empty;
        }
        else
        {
            // Accuracy is a fraction shown as a rounded percent; for example, 0.456 displays "46".
            _skillsAssessmentHudView.AccuracyLabel.text = Mathf.RoundToInt(ActiveTarget.GreenAccuracy*100) + "";
            _skillsAssessmentHudView.AccuracyUnitsLabel.text = "%";
        }

        _skillsAssessmentHudView.HitsLabel.text = ActiveTarget != null 
            ? ActiveTarget.Hits.ToString()
            : "0";

        _skillsAssessmentHudView.MissessLabel.text = ActiveTarget != null
            ? ActiveTarget.Misses.ToString()
            : "0";

        // The index is 0-based; for example, index 0 of 4 targets shows "1 OF 4".
        _skillsAssessmentHudView.TargetNumberLabel.text =
            string.Format("{0} OF {1}", _currentTarget + 1, GameData.Targets.Count);
        _skillsAssessmentHudView.TargetDistanceLabel.text =
            string.Format("{0} YDS", ActiveTarget != null ? ActiveTarget.Distance.ToString() : "0");
    }

    private void UpdateTargetInfoPanel()
    {
        _targetInfoView.UpdateInfo(ActiveTarget.Distance, _currentShot, _maxShotsPerTarget);
    }

    private void OnReplayShotButtonClick(GameObject go)
    {
        _isReplay = true;
        NumericDisplays.instance.ReplayShot();
    }

    private void OnDeleteShotButtonClick(GameObject go)
    {
        NumericDisplays.instance.DeleteCurrentShot();
        _targetInfoView.ShowButtons(false);

        ActiveTarget.RemoveShotAt(ActiveTarget.Shots.Count - 1);
        // Lowering the counter lets the deleted shot be taken again.
        _currentShot--;
        UpdateTargetInfoPanel();
        UpdateHUDPanel();
    }

    /// <summary>
    /// The class is not a MonoBehaviour, so this runs only when its owner calls it each frame.
    /// </summary>
    public void Update()
    {
        ProcessDelayedJobs();
    }

    private void CreateDelayedJob(Action action, float delay)
    {
        var job = new DelayedJob();
        job.Delay = delay;
        job.MethodToCall = action;
        _delayedJobs.Enqueue(job);
    }

    /// <summary>
    /// Jobs run one at a time and a job's delay starts counting only once it becomes current. For
    /// example, two 5-second jobs fire about 5 and 10 seconds after the first is dequeued.
    /// </summary>
    private void ProcessDelayedJobs()
    {
        if (_currentDelayedJob == null && _delayedJobs.Count >= 1)
        {
            _currentDelayedJob = _delayedJobs.Dequeue();
        }

        if (_currentDelayedJob == null)
        {
            return;
        }

        _currentDelayedJob.Delay -= Time.deltaTime;
        if (_currentDelayedJob.Delay <= 0f)
        {
            _currentDelayedJob.MethodToCall();
            _currentDelayedJob = null;
        }
    }

    public void Clear()
    {
        
    }

    void ExitGame()
    {
        _skillsAssessmentSetupView.Hide();
        FinishSAGame();
        CGameManager.instance.RequestShutdown(false);
    }

    private void NewSAGame()
    {
        // Drops the finished game and destroys the setup view so that ShowSettingsClicked builds a
        // new one.
        GameData = null;
        if (_skillsAssessmentSetupView != null)
        {
            _skillsAssessmentSetupView.DestroyView();
        }
        _skillsAssessmentSetupView = null;
        FinishSAGame();
        ShowSettingsClicked();
    }

    private void RepeatSAGame()
    {
        // Repeating needs the existing setup view and targets; it keeps the same targets and
        // limits but clears their shots and stamps a new start time.
        if (_skillsAssessmentSetupView == null || GameData.Targets == null)
        {
            return;
        }

        GameData.ClearShotsInTargets();
        GameData.UpdateGameStartTime(DateTime.Now.ToLocalTime());

        FinishSAGame();

        _skillsAssessmentSetupView.Deinit();
        _skillsAssessmentSetupView.ShowSettings();
        _skillsAssessmentSetupView.Hide();
        StartGameplay();
    }

    private void FinishSAGame()
    {
        // A completed session closes its activities normally and flags a new game; an unfinished
        // one has its current activities closed and deleted.
        if (_isSACompleted)
        {
            CGameManager.instance.RequestSubActivityClose();
            CGameManager.instance.RequestMainActivityClose();
            _isSACompleted = false;
            _isNewGameRequested = true;
        }
        else
        {
            SessionAndActivityManager.Instance.CloseAndDeleteCurrentActivities();
        }
    }

    private void SaveCurrentSetupsToPlayerPrefs()
    {
        // Distances and club names are saved as parallel arrays in target order.
        var distancesList = JSONObject.arr;
        var clubsList = JSONObject.arr;
        foreach (var target in TargetSetups)
        {
            distancesList.Add(target.Distance);
            clubsList.Add(target.ClubName);
        }

        var saSetup = JSONObject.Create();
        saSetup.AddField(DistancesListKey, distancesList);
        saSetup.AddField(ClubsListKey, clubsList);
        saSetup.AddField(ShotsPerTargetKey, _maxShotsPerTarget);
        saSetup.AddField(BestShotsSelectedKey, _maxBestShotsSelected);
        saSetup.AddField(IsLeftyKey, ApplicationDataManager.instance.GetPlayerHandednessIsLefty());

        PlayerPrefs.SetString(SA_SetupKey, saSetup.ToString());
    }

    private void SerializeGameToXml()
    {
        // Don't save XML if 'Settings_SkillsAssessmentExportEnabled' = false
        if (MembershipManager.GetAccess(DalviRelWrapper.STSWMMSFeatureFlagType.Settings_SkillsAssessmentExportEnabled))
        {
            _gameSerializer.Serialize(TargetSetups);
        }
    }
    public JSONObject GetSavedSetup()
    {
        // Returns null when no setup has been saved, which happens only after a session completes.
        return PlayerPrefs.HasKey(SA_SetupKey) 
            ? JSONObject.Create(PlayerPrefs.GetString(SA_SetupKey)) 
            : null;
    }

    public void ClearSavedSetup()
    {
        PlayerPrefs.DeleteKey(SA_SetupKey);
    }
}
