/*
 * Runs the target-green mode of practice play, keeping the on/off state, the chosen field and
 * distance, and running hit statistics. Setup wires the HUD, settings and result views and
 * publishes the instance through the static Instance property. ApplySettings turns the mode on,
 * places a target and restarts the sub-activity. Each ball-flight end and hit result then arrives
 * through the ITargetGreenState and ITargetHitResultReceiver interfaces. Shot data flows into
 * _activitiesList, whose last entry feeds the HUD figures, and GetPerfomanceList groups every kept
 * shot by field, club and distance.
 */
using Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DalviRelWrapper;


public class TargetPracticeController : MonoBehaviour, ITargetGreenState, ITargetHitResultReceiver
{

    /// <summary>
    /// Display labels for the nine fields, numbered 1 to 9 across the three difficulty bands;
    /// GetFieldName picks one for the HUD field label.
    /// </summary>
    public const string Easy1FieldName = "1 EASY";
    public const string Easy2FieldName = "2 EASY";
    public const string Easy3FieldName = "3 EASY";
    public const string Med4FieldName = "4 MEDIUM";
    public const string Med5FieldName = "5 MEDIUM";
    public const string Med6FieldName = "6 MEDIUM";
    public const string Hard7FieldName = "7 HARD";
    public const string Hard8FieldName = "8 HARD";
    public const string Hard9FieldName = "9 HARD";

    private TargetPracticeHudView _targetPracticeHudView;
    private TargetPracticeSettingsView _targetPracticeSettingsView;
    private TargetPracticeView _targetPracticeView;
    /// <summary>
    /// False until ApplySettings runs; Setup and TurnOffTargetPractice reset it.
    /// </summary>
    private bool _isTargetPracticeTurnedOn;
    private TargetGreenField _fieldType;
    private float _distance;
    /// <summary>
    /// Figures for the most recent activity only, rebuilt by UpdateGeneralPerfomance.
    /// </summary>
    private TargetGreenPerformanceData _generalPerfomance;

    //Results Show
    private TargetPracticeResultView _targetPracticeResultView;

    /// <summary>
    /// Distinct activities seen while the mode was on, in first-seen order; lastActivity reads the
    /// final entry.
    /// </summary>
    private List<Activity> _activitiesList = new List<Activity>();

    /// <summary>
    /// The target check happens only in Practice game mode with target practice on.
    /// </summary>
    void ITargetGreenState.BallEndedFlight()
    {
        if (CGameSelectManager.instance.gameSelected == CGameManager.GAME_RULES_TYPE.Practice && _isTargetPracticeTurnedOn)
        {
            _targetPracticeView.CheckBall();
        }
    }

    /// <summary>
    /// Logged-out users record nothing and get no HUD update. Outside Practice mode or with the
    /// mode off, the HUD is still refreshed with the last stored figures.
    /// </summary>
    void ITargetGreenState.SaveTargetGreenShotData(Shot shotdata)
    {        
        if (!ApplicationDataManager.instance.isUserLoggedIn)
        {
            return;
        }

        if (CGameSelectManager.instance.gameSelected == CGameManager.GAME_RULES_TYPE.Practice && _isTargetPracticeTurnedOn)
        {
            // Several shots share one activity, so each activity is stored once.
            if (!_activitiesList.Contains(shotdata.Activity))
            {
                _activitiesList.Add(shotdata.Activity);
            }

            UpdateGeneralPerfomance();
        }
        _targetPracticeHudView.UpdateStatistics(_generalPerfomance);
    }

    bool ITargetGreenState.IsTargetGreenTurnedOn { get { return _isTargetPracticeTurnedOn; } }
    TargetGreenField ITargetGreenState.TargetGreenFieldType { get { return _fieldType; } }
    float ITargetGreenState.TargetGreenDistance { get { return _distance; } }
    TargetGreenPerformanceData ITargetGreenState.GeneralPerfomance { get { return _generalPerfomance; } }
    void ITargetGreenState.UpdateGeneralPerfomance()
    {
        UpdateGeneralPerfomance();
    }
    void ITargetGreenState.OnSettingsWasChanged()
    {
        OnSettingsWasChanged();
    }

    /// <summary>
    /// Shows the hit or miss view, then records the result on the current activity's last shot as
    /// ChallengeScoreDetail 1 or 0. GetPerfomance counts hits from that value.
    /// </summary>
    void ITargetHitResultReceiver.SetBallHitResult(bool shotResult)
    {
        AppLog.Log(String.Format("Target practice shot result: {0}", shotResult), true);

        if (shotResult)
        {
            _targetPracticeResultView.ShowHit();
        }
        else
        {
            _targetPracticeResultView.ShowMiss();
        }

        // Update target green hit result in the last shot data
        Data.Shot currentTargetGreenShotData = SessionAndActivityManager.Instance.GetLastShotFromCurrentActivity();
        currentTargetGreenShotData.ChallengeScoreDetail = (shotResult) ? 1 : 0;
        // Goes through the static Instance, so Setup must have run. The database update below runs
        // even when this call returns early for a logged-out user.
        TargetPracticeController.Instance.SaveTargetGreenShotData(currentTargetGreenShotData);

        DatabaseManager.Update(currentTargetGreenShotData);
    }
    
    /// <summary>
    /// Assigned at the end of Setup; null before that.
    /// </summary>
    public static ITargetGreenState Instance { get; private set; }

    /// <summary>
    /// Most recently added activity, or null when none was recorded yet.
    /// </summary>
    private Activity lastActivity
    {
        get
        {
            if (_activitiesList.Count > 0)
            {
                return _activitiesList[_activitiesList.Count - 1];
            }
            return null;

        }
    }

    /// <summary>
    /// Must run before any interface call, since every handler uses these views. The mode always
    /// starts off, with the lite HUD shown only in Practice mode.
    /// </summary>
    public void Setup(TargetPracticeHudView targetPracticeHudView,
        TargetPracticeSettingsView targetPracticeSettingsView, TargetPracticeView targetPracticeView,
        TargetPracticeResultView targetPracticeResultView)
    {
        _targetPracticeResultView = targetPracticeResultView;
        _targetPracticeView = targetPracticeView;
        _targetPracticeSettingsView = targetPracticeSettingsView;

        _targetPracticeHudView = targetPracticeHudView;
        _targetPracticeHudView.Setup(this);

        _targetPracticeSettingsView.Setup(this);

        if (CGameSelectManager.instance.gameSelected == CGameManager.GAME_RULES_TYPE.Practice)
        {
            _targetPracticeHudView.ShowLite();
        }
        _isTargetPracticeTurnedOn = false;
        Instance = this;

    }

    /// <summary>
    /// Clears the flag, returns the HUD to lite with an inactive button, removes the target and
    /// closes the running sub-activity.
    /// </summary>
    public void TurnOffTargetPractice()
    {
        _isTargetPracticeTurnedOn = false;
        _targetPracticeHudView.ShowLite();
        _targetPracticeView.RemoveTarget();
        CGameManager.instance.RequestSubActivityClose(); //close current TargetGreen activity
    }

    public void OpenSettings()
    {
        if (!ApplicationDataManager.instance.isUserLoggedIn)
        {
            return;
        }

        _targetPracticeSettingsView.Show();
    }


    /// <summary>
    /// Order matters: the old target is removed before the new one is created with this controller
    /// as its hit-result receiver. The sub-activity restart comes last, once field and distance are
    /// stored.
    /// </summary>
    public void ApplySettings(TargetGreenField targetGreenField, float distanceFromSliderPosition)
    {
        AppLog.Log("Target practice, applied settings, field: " + targetGreenField + " distance: " + distanceFromSliderPosition, true);
        _targetPracticeSettingsView.Hide();
        
        _isTargetPracticeTurnedOn = true;
        _fieldType = targetGreenField;
        _distance = distanceFromSliderPosition;
        _targetPracticeHudView.UpdateTargetStatistics(GetFieldName(targetGreenField), distanceFromSliderPosition);
        _targetPracticeResultView.HideAll();
        _targetPracticeView.RemoveTarget();
        _targetPracticeView.CreateTarget(targetGreenField, distanceFromSliderPosition, this);
        OnSettingsWasChanged();
    }

    /// <summary>
    /// Closes the running sub-activity before starting a new one. Shots after a settings change
    /// land in a fresh activity, which SaveTargetGreenShotData then appends.
    /// </summary>
    private void OnSettingsWasChanged()
    {
        CGameManager.instance.RequestSubActivityClose(); //close current TargetGreen activity
        _targetPracticeHudView.ShowExtended();
        CGameManager.instance.RequestSubActivityStart(); //start new Target Green activity
    }

    /// <summary>
    /// Enum members are numbered per band (Med1, Hard1…) but labels run on from 1 to 9, so Med1
    /// maps to "4 MEDIUM". Unlisted values give "No such field".
    /// </summary>
    private static string GetFieldName(TargetGreenField targetGreenField)
    {
        switch (targetGreenField)
        {
            case TargetGreenField.Easy1:
                return Easy1FieldName;
            case TargetGreenField.Easy2:
                return Easy2FieldName;
            case TargetGreenField.Easy3:
                return Easy3FieldName;
            case TargetGreenField.Med1:
                return Med4FieldName;
            case TargetGreenField.Med2:
                return Med5FieldName;
            case TargetGreenField.Med3:
                return Med6FieldName;
            case TargetGreenField.Hard1:
                return Hard7FieldName;
            case TargetGreenField.Hard2:
                return Hard8FieldName;
            case TargetGreenField.Hard3:
                return Hard9FieldName;
            default:
                return "No such field";
        }
    }

    /// <summary>
    /// Cancelling while the mode is on keeps the settings button in its active colour.
    /// </summary>
    public void HideSettings()
    {
        _targetPracticeSettingsView.Hide();

        if (_isTargetPracticeTurnedOn)
        {
            // When clicked Cancel while target green game is running
            _targetPracticeHudView.ChangeButtonColorToActive();
            return;
        }
    }

    /// <summary>
    /// Groups every non-deleted shot from all recorded activities by field, then club name, then
    /// whole-number distance. Each group yields one performance entry. Example: 3 shots with a
    /// driver at 150 and 2 at 200 on one field give two entries.
    /// </summary>
    public List<TargetGreenPerformanceData> GetPerfomanceList()
    {
        List<TargetGreenPerformanceData> resultList = new List<TargetGreenPerformanceData>();


        List<Shot> allShotsList = _activitiesList.SelectMany(a => a.Shots).ToList();
        List<List<Shot>> shotsSplittedByField = SplitShotsByTargetField(RemoveDeletedShots(allShotsList));

        foreach (List<Shot> fieldData in shotsSplittedByField)
        {
            // Fields with no shots stay null in the split list.
            if (fieldData == null)
            {
                continue;
            }

            Dictionary<string, List<Shot>> shotsSplittedByClub = SplitShotsByClubName(fieldData);

            foreach (KeyValuePair<string, List<Shot>> kvpairByClub in shotsSplittedByClub)
            {
                Dictionary<int, List<Shot>> shotsSplittedByDistance = SplitShotsByDistance(kvpairByClub.Value);

                foreach (KeyValuePair<int, List<Shot>> kvpairByDistance in shotsSplittedByDistance)
                {
                    TargetGreenPerformanceData performance = GetPerfomance(kvpairByDistance.Value);
                    resultList.Add(performance);
                }
            }
        }

        foreach (TargetGreenPerformanceData performance in resultList)
        {
            Debug.Log(performance);
        }
        return resultList;
    }

    /// <summary>
    /// Expects a non-empty list: field, club and distance come from the first shot, and an empty
    /// list fails on the index. Example: 4 shots with 3 scored 1 give Hits 3, Misses 1, Accuracy
    /// 0.75.
    /// </summary>
    public static TargetGreenPerformanceData GetPerfomance(List<Shot> shotList)
    {
        int hits = shotList.Count(shotData => shotData.ChallengeScoreDetail == 1);
        int misses = shotList.Count - hits;

        return new TargetGreenPerformanceData
        {
            FieldType = (TargetGreenField)shotList[0].Activity.SubTypeId,
            ClubName = shotList[0].ClubName,
            Distance = shotList[0].Activity.DistanceToTarget,
            Shots = shotList.Count,
            Hits = hits,
            Misses = misses,
            Accuracy = (float) hits / shotList.Count
        };
    }

    private static List<Shot> RemoveDeletedShots(IEnumerable<Shot> shotList)
    {
        return shotList.Where(shotData => !shotData.IsDeleted).ToList();
    }

    /// <summary>
    /// Returns one slot per enum value, each null until a shot for that field arrives. Slots are
    /// indexed by the field's ToIndex value.
    /// </summary>
    public static List<List<Shot>> SplitShotsByTargetField(List<Shot> shotList)
    {
        int fieldsCount = Enum.GetValues(typeof (TargetGreenField)).Length;
        List<List<Shot>> res = new List<List<Shot>>(fieldsCount);
        for (int i = 0; i < fieldsCount; ++i)
        {
            res.Add(null);
        }

        foreach (Shot shotdata in shotList)
        {
            TargetGreenField key = (TargetGreenField) shotdata.Activity.SubTypeId;
            if (res[key.ToIndex()] != null)
            {
                res[key.ToIndex()].Add(shotdata);
            }
            else
            {
                res[key.ToIndex()] = new List<Shot> { shotdata };
            }
        }
        return res;
    }

    public static Dictionary<string, List<Shot>> SplitShotsByClubName(List<Shot> shotList)
    {
        Dictionary<string, List<Shot>> resultDictionary = new Dictionary<string, List<Shot>>();

        foreach (Shot shotdata in shotList)
        {
            if (resultDictionary.ContainsKey(shotdata.ClubName))
            {
                resultDictionary[shotdata.ClubName].Add(shotdata);

            }
            else
            {
                resultDictionary.Add(shotdata.ClubName, new List<Shot> { shotdata });
            }
        }
        return resultDictionary;
    }

    /// <summary>
    /// Distances are truncated to int, so 150.2 and 150.9 share key 150.
    /// </summary>
    public static Dictionary<int, List<Shot>> SplitShotsByDistance(List<Shot> shotList)
    {
        Dictionary<int, List<Shot>> resultDictionary = new Dictionary<int, List<Shot>>();
        foreach (Shot shotdata in shotList)
        {
            
            int distance = (int) shotdata.Activity.DistanceToTarget;
            if (resultDictionary.ContainsKey(distance))
            {
                resultDictionary[distance].Add(shotdata);
            }
            else
            {
                resultDictionary.Add(distance, new List<Shot> { shotdata });
            }
        }
        return resultDictionary;
    }

    /// <summary>
    /// Uses only the last activity. With no activity, no shots or only deleted shots, it stores a
    /// zeroed entry carrying the current field and distance.
    /// </summary>
    private void UpdateGeneralPerfomance()
    {
        if (lastActivity == null || lastActivity.Shots.Length == 0)
        {
            _generalPerfomance = new TargetGreenPerformanceData
            {
                Distance = _distance,
                FieldType = _fieldType,
            };
        }
        else
        {
            List<Shot> shotList = RemoveDeletedShots(lastActivity.Shots);
            if (shotList.Count == 0)
            {
                _generalPerfomance = new TargetGreenPerformanceData
                {
                    Distance = _distance,
                    FieldType = _fieldType
                };

            }
            else
            {
                _generalPerfomance = GetPerfomance(shotList);
            }
        }
        _targetPracticeHudView.UpdateStatistics(_generalPerfomance);

        Debug.Log("GENERAL PERFOMANCE: " + _generalPerfomance.ToString());
    }
}
