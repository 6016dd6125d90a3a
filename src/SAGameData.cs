/*
 * Holds one assessment's targets and start time, and lazily computes averages across targets of
 * distance, distance to pin, left/right, short/long, green accuracy, dispersion and handicap. Each
 * Avg getter calls CheckCalculated, which runs CalculatePerformance when the cache flag is clear;
 * Setup, UpdateSetup and ClearShotsInTargets clear that flag. Targets returns the caller's list
 * reference, so changes made through it are shared.
 */
using System;
using System.Collections.Generic;

public class SAGameData
{
    private bool _isCalculated;

    /// <summary>
    /// Held as an int, so the average truncates: distances 100, 150 and 175 sum to 425 and divide
    /// by 3 to 141.
    /// </summary>
    private int _avgTargetDistance;
    private float _avgDistanceToPin;
    private float _avgLeftRight;
    private float _avgShortLong;
    private float _avgAccuracy;
    private float _avgDispersion;
    private float _avgHandicap;

    private IList<SkillAssessmentTargetSetup> _targets;
    public IList<SkillAssessmentTargetSetup> Targets { get { return _targets; } }

    public DateTime GameStartTime { get; private set; }

    public int AvgTargetDistance
    {
        get { CheckCalculated(); return _avgTargetDistance; }
    }

    public float AvgDistanceToPin
    {
        get { CheckCalculated(); return _avgDistanceToPin; }
    }

    public float AvgLeftRight
    {
        get { CheckCalculated(); return _avgLeftRight; }
    }

    public float AvgShortLong
    {
        get { CheckCalculated(); return _avgShortLong; }
    }

    public float AvgAccuracy
    {
        get { CheckCalculated(); return _avgAccuracy; }
    }

    public float AvgDispersion
    {
        get { CheckCalculated(); return _avgDispersion; }
    }

    public float AvgHandicap
    {
        get { CheckCalculated(); return _avgHandicap; }
    }

    public SAGameData(IList<SkillAssessmentTargetSetup> targets, DateTime startTime)
    {
        Setup(targets, startTime);
    }

    public void Setup(IList<SkillAssessmentTargetSetup> targetSetups, DateTime startTime)
    {
        _targets = targetSetups;
        GameStartTime = startTime;
        _isCalculated = false;
    }

    /// <summary>
    /// With existing targets, only Distance and ClubName are copied by index and shots are kept;
    /// targetSetups needs at least as many entries as the current list.
    /// </summary>
    public void UpdateSetup(IList<SkillAssessmentTargetSetup> targetSetups)
    {
        if (_targets == null)
        {
            _targets = targetSetups;
        }
        else
        {
            for (int i = 0; i < _targets.Count; i++)
            {
                _targets[i].Distance = targetSetups[i].Distance;
                _targets[i].ClubName = targetSetups[i].ClubName;
            }
        }
        _isCalculated = false;
    }

    public void UpdateGameStartTime(DateTime startTime)
    {
        GameStartTime = startTime;
    }

    /// <summary>
    /// Needs a non-null target list; foreach over null throws.
    /// </summary>
    public void ClearShotsInTargets()
    {
        foreach (SkillAssessmentTargetSetup targetSetup in _targets)
        {
            targetSetup.ClearShots();
        }
        _isCalculated = false;
    }

    public void CalculatePerformance()
    {
        // The cache is only reset by Setup, UpdateSetup and ClearShotsInTargets, so shots added to
        // targets later are not reflected until one of them is called.
        if (_isCalculated)
            return;

        Reset();

        // With no targets the averages stay zero and the flag stays false, so each getter reruns
        // this check.
        if (_targets == null || _targets.Count == 0)
            return;

        foreach (SkillAssessmentTargetSetup targetSetup in _targets)
        {
            // Each target computes its own figures first if it has not done so yet.
            if (!targetSetup.IsCalculated)
                targetSetup.CalculatePerformance();

            _avgTargetDistance += targetSetup.Distance;
            _avgDistanceToPin += targetSetup.AvgDistanceToPin;
            _avgLeftRight += targetSetup.AvgLeftRight;
            _avgShortLong += targetSetup.AvgShortLong;
            _avgAccuracy += targetSetup.GreenAccuracy;
            _avgDispersion += targetSetup.Dispersion;
            _avgHandicap += targetSetup.AvgHandicapValue;
        }

        // Sums become plain means over targets, with each target weighted equally regardless of
        // how many shots it has.
        _avgTargetDistance /= _targets.Count;
        _avgDistanceToPin /= _targets.Count;
        _avgLeftRight /= _targets.Count;
        _avgShortLong /= _targets.Count;
        _avgAccuracy /= _targets.Count;
        _avgDispersion /= _targets.Count;
        _avgHandicap /= _targets.Count;

        _isCalculated = true;
    }

    private void Reset()
    {
        _avgTargetDistance = 0;
        _avgDistanceToPin = _avgLeftRight = _avgShortLong = _avgAccuracy = _avgDispersion = _avgHandicap = 0;
    }

    private void CheckCalculated()
    {
        if (!_isCalculated)
        {
            CalculatePerformance();
        }
    }
}
