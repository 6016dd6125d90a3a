/*
 * Holds shot data and per-target statistics for the skills assessment views. Each shot keeps its
 * offsets from the pin and judges its own hit. A target setup collects shots and lazily computes
 * averages, hit counts, a tendency, the farthest pair of shots, an average handicap and a
 * dispersion ellipse. Any change to the shot list clears the calculated flag, and the next read of
 * a calculated property reruns every step in a fixed order, since the ellipse needs the farthest
 * pair found first. A small job type pairs a delay with an action to call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

// Represents shot
public class SkillAssessmentShotData
{
	/// <summary>
	/// Written only by CalculateDynamicHandicap, so it reads zero until the owning setup has
	/// calculated.
	/// </summary>
	private float _dynamicHandicap;

	public SkillAssessmentShotData(float distanceToPin, float leftRightDistance, float shortLongDistance, TFlightData shotFlightData)
	{
		DistanceToPin = distanceToPin;
		LeftRightDistance = leftRightDistance;
		ShortLongDistance = shortLongDistance;
		ShotFlightData = shotFlightData;
	}

	public float DistanceToPin
	{
		get;
		private set;
	}

	public float LeftRightDistance
	{
		get;
		private set;
	}

	public float ShortLongDistance
	{
		get;
		private set;
	}

	public TFlightData ShotFlightData
	{
		get;
		private set;
	}

	public bool IsHit
	{
		// A shot at 15 or closer counts as a hit, with exactly 15 included.
		get { return DistanceToPin <= 15f; }
	}

	public float DynamicHandicap
	{
		get { return _dynamicHandicap; }
	}

	public float CalculateDynamicHandicap(float targetDistance)
	{
		// A linear map of the miss ratio. With 3 to the pin on a 100 target: (0.03 - 0.0125) /
		// 0.0055 - 4 ≈ -0.82. The stored value is not clamped.
		_dynamicHandicap = ((DistanceToPin / targetDistance) - 0.0125f) / 0.0055f - 4f;
		return _dynamicHandicap;
	}
}

// Represents target situation with shots
public class SkillAssessmentTargetSetup
{
	/// <summary>
	/// Bounds used to clamp each shot's handicap before averaging and to cap the displayed string.
	/// </summary>
	public const float MinHandicap = -4f;
	public const float MaxHandicap = 36f;

	public int Distance;
	public string ClubName;

	private readonly List<SkillAssessmentShotData> _shots;
	private bool _isCalculated;

	private float _avgDistanceToPin;
	private float _avgLeftRight;
	private float _avgLongShort;
	private float _farthestDistance;
	private float _greenAccuracy;
	private float _avgOffline;
	private float _ellipseAYards;
	private float _ellipseBYards;
	private int _farthestShotIndex1;
	private int _farthestShotIndex2;
	private int _hits;
	private int _misses;
	private string _tendencyString;

	private float _ellipseAngle;
	private Vector2 _ellipseCenterPoint;
	private float _avgDynamicHandicap;

	public SkillAssessmentTargetSetup(int distance, string clubName)
	{
		_shots = new List<SkillAssessmentShotData>();
		Distance = distance;
		ClubName = clubName;
	}

	public ReadOnlyCollection<SkillAssessmentShotData> Shots
	{
		// Wraps the live list, so callers see later changes but cannot add or remove shots through
		// it.
		get { return _shots.AsReadOnly(); }
	}

	public bool IsCalculated
	{
		get { return _isCalculated; }
	}

	public int Hits
	{
		get
		{
			// Every calculated getter goes through CheckCalculated, so a read after any shot
			// change returns freshly computed values.
			CheckCalculated();
			return _hits;
		}
	}

	public int Misses
	{
		get
		{
			CheckCalculated();
			return _misses;
		}
	}

	public float GreenAccuracy
	{
		get
		{
			CheckCalculated();
			return _greenAccuracy;
		}
	}

	public float AvgOffline
	{
		get
		{
			CheckCalculated();
			return _avgOffline;
		}
	}

	public float AvgDistanceToPin
	{
		get
		{
			CheckCalculated();
			return _avgDistanceToPin;
		}
	}

	public float AvgLeftRight
	{
		get
		{
			CheckCalculated();
			return _avgLeftRight;
		}
	}

	public float AvgShortLong
	{
		get
		{
			CheckCalculated();
			return _avgLongShort;
		}
	}

	public string TendencyString
	{
		get
		{
			CheckCalculated();
			return _tendencyString;
		}
	}

	public float AvgHandicapValue
	{
		get
		{
			CheckCalculated();
			return _avgDynamicHandicap;
		}
	}

	public float Dispersion
	{
		get
		{
			CheckCalculated();
			// Twice the larger semi-axis. With three or more shots it is never less than the
			// farthest distance between two shots.
			return Mathf.Max(_ellipseAYards, _ellipseBYards) * 2f;
		}
	}

	public float EllipseAYards
	{
		get
		{
			CheckCalculated();
			return _ellipseAYards;
		}
	}

	public float EllipseBYards
	{
		get
		{
			CheckCalculated();
			return _ellipseBYards;
		}
	}

	public float EllipseAngle
	{
		get
		{
			CheckCalculated();
			return _ellipseAngle;
		}
	}

	public Vector2 EllipseCenterPoint
	{
		get
		{
			CheckCalculated();
			return _ellipseCenterPoint;
		}
	}

	public float FarthestDistance
	{
		get
		{
			CheckCalculated();
			return _farthestDistance;
		}
	}

	public float FarthestShotIndex1
	{
		get
		{
			CheckCalculated();
			return _farthestShotIndex1;
		}
	}

	public float FarthestShotIndex2
	{
		get
		{
			CheckCalculated();
			return _farthestShotIndex2;
		}
	}

	private void CheckCalculated()
	{
		if (_isCalculated)
		{
			return;
		}

		CalculatePerformance();
	}

	public void AddShot(SkillAssessmentShotData shot)
	{
		// Adding the same shot object twice is ignored and leaves the cached results valid.
		if (_shots.Contains(shot))
		{
			return;
		}

		_shots.Add(shot);
		_isCalculated = false;
	}

	public void RemoveShot(SkillAssessmentShotData shot)
	{
		if (_shots.Contains(shot))
		{
			_shots.Remove(shot);
			_isCalculated = false;
		}
	}

	public void RemoveShotAt(int index)
	{
		if (index < 0 || index >= _shots.Count)
		{
			// An out-of-range index logs an error and leaves both the list and the cached results
			// untouched.
			AppLog.LogError("Shots doesn't contain shot with index " + index, true);
			return;
		}

		_shots.RemoveAt(index);
		_isCalculated = false;
	}

	public void ClearShots()
	{
		_shots.Clear();
		_isCalculated = false;
	}

	/// <summary>
	/// Below -4 shows "+4", and 36 or above shows "36". Other negatives show a plus and one decimal
	/// (-0.82 gives "+0.8"). Everything else shows one decimal (12.34 gives "12.3").
	/// </summary>
	public static string GetHandicapString(float calculatedHandicap)
	{
		if (calculatedHandicap < MinHandicap)
		{
			return string.Format("+{0}", Mathf.Abs(MinHandicap));
		}

		if (calculatedHandicap >= MaxHandicap)
		{
			return string.Format("{0:F0}", MaxHandicap);
		}
		if (calculatedHandicap < 0)
		{
			return string.Format("+{0:F1}", Mathf.Abs(calculatedHandicap));
		}

		return calculatedHandicap.ToString("F1");
	}

	public static string GetTendency(float leftRight, float shortLong)
	{
		// Zero counts as LEFT and SHORT, so a setup with no shots reads LEFT/SHORT.
		string leftRightTendency = leftRight <= 0 ? "LEFT" : "RIGHT";
		string shortLongTendency = shortLong <= 0 ? "SHORT" : "LONG";
		return string.Format("{0}/{1}", leftRightTendency, shortLongTendency);
	}

	/// <summary>
	/// Returns the line's orientation in degrees, from 0 to 180, the same for a vector and its
	/// opposite: (1,1) and (-1,-1) give 45, while (1,-1) and (-1,1) give 135. Axis-aligned vectors
	/// reach the last return, so (1,0) gives 0 and (0,1) gives 90.
	/// </summary>
	public static float CalculateAngle(Vector2 direction)
	{
		// We will calculate angle between Vector2.right (or Vector2.left for second and fourth quarters) and direction.
		if (direction.x > 0 && direction.y > 0)
		{
			return Vector2.Angle(Vector2.right, direction.normalized);
		}
		if (direction.x < 0 && direction.y < 0)
		{
			return Vector2.Angle(Vector2.left, direction.normalized);
		}
		if (direction.x > 0 && direction.y < 0)
		{
			return 180 - Vector2.Angle(Vector2.right, direction.normalized);
		}

		return 180 - Vector2.Angle(Vector2.left, direction.normalized);
	}

	public void CalculatePerformance()
	{
		if (_isCalculated)
		{
			return;
		}

		// Order matters: the tendency uses the averages, and the ellipse uses the farthest pair
		// and their distance.
		Reset();
		CalculateAvgValues();
		CalculateTendency();
		SearchFarthestShots();
		CalculateDynamicHandicap();
		CalculateDispersionEllipse();
		_isCalculated = true;
	}

	private void Reset()
	{
		_isCalculated = false;
		_avgDistanceToPin = _avgLeftRight = _avgLongShort = _farthestDistance = _greenAccuracy = _avgOffline = _ellipseAYards = _ellipseBYards = _ellipseAngle = _avgDynamicHandicap = 0;
		_farthestShotIndex1 = _farthestShotIndex2 = _hits = _misses = 0;
		_tendencyString = string.Empty;
		_ellipseCenterPoint = Vector2.zero;
	}

	private void CalculateAvgValues()
	{
		// With no shots, every average, the counts and the green accuracy keep the zeros Reset
		// gave them.
		if (_shots == null || _shots.Count == 0)
		{
			return;
		}

		_avgDistanceToPin = _avgLeftRight = _avgLongShort = _avgOffline = 0; // Reset avg values
        _hits = _misses = 0;
		foreach (SkillAssessmentShotData shot in _shots)
		{
			_avgDistanceToPin += shot.DistanceToPin;
			_avgLeftRight += shot.LeftRightDistance;
			_avgLongShort += shot.ShortLongDistance;
			_hits += shot.IsHit ? 1 : 0;
			_misses += shot.IsHit ? 0 : 1;
			// A shot without flight data adds 0 to the offline sum but still counts in the
			// divisor.
			_avgOffline += shot.ShotFlightData != null ? shot.ShotFlightData.offline : 0;
		}

		_avgDistanceToPin /= _shots.Count;
		_avgLeftRight /= _shots.Count;
		_avgLongShort /= _shots.Count;
		_avgOffline /= _shots.Count;
		// Hit fraction from 0 to 1, so 2 hits in 3 shots gives 0.667.
		_greenAccuracy = (float)_hits / _shots.Count;
	}

	private void CalculateTendency()
	{
		_tendencyString = GetTendency(_avgLeftRight, _avgLongShort);
	}

	private void SearchFarthestShots()
	{
		_farthestDistance = 0;
		_farthestShotIndex1 = _farthestShotIndex2 = 0;
		if (_shots.Count < 2)
		{
			return;
		}

		// Checks every ordered pair. The strict comparison keeps the first maximum found, and (i,
		// j) comes before (j, i), so the first index is lower unless all distances are zero.
		for (int i = 0; i < _shots.Count; i++)
		{
			for (int j = 0; j < _shots.Count; j++)
			{
				if (i == j)
				{
					continue;
				}

				Vector2 point1 = new Vector2(_shots[i].LeftRightDistance, _shots[i].ShortLongDistance);
				Vector2 point2 = new Vector2(_shots[j].LeftRightDistance, _shots[j].ShortLongDistance);
				float distance = Vector2.Distance(point1, point2);
				if (distance > _farthestDistance)
				{
					_farthestDistance = distance;
					_farthestShotIndex1 = i;
					_farthestShotIndex2 = j;
				}
			}
		}
	}

	private float ApplyHandicapLimits(float calculatedHandicap)
	{
		if (calculatedHandicap < MinHandicap)
		{
			return MinHandicap;
		}

		if (calculatedHandicap > MaxHandicap)
		{
			return MaxHandicap;
		}

		return calculatedHandicap;
	}

	private void CalculateDynamicHandicap()
	{
		if (_shots.Count == 0)
		{
			return;
		}

		float avgHandicap = 0f;
		foreach (SkillAssessmentShotData shotData in _shots)
		{
			// Each shot keeps its raw value, and only the clamped copy goes into the average. For
			// example, shot values -6 and 10 average to (-4 + 10) / 2 = 3.
			float shotHandicap = shotData.CalculateDynamicHandicap(Distance);
			avgHandicap += ApplyHandicapLimits(shotHandicap);
		}

		_avgDynamicHandicap = avgHandicap / _shots.Count;
	}

	private void CalculateDispersionEllipse()
	{
		if (_shots.Count < 3)
		{
			return;
		}

		// A is half the farthest span. The major axis runs through the farthest pair, with the
		// centre at their midpoint.
		_ellipseAYards = _farthestDistance / 2f;
		Vector2 point1 = new Vector2(_shots[_farthestShotIndex1].LeftRightDistance, _shots[_farthestShotIndex1].ShortLongDistance);
		Vector2 point2 = new Vector2(_shots[_farthestShotIndex2].LeftRightDistance, _shots[_farthestShotIndex2].ShortLongDistance);
		Vector2 directionVector = point2 - point1;
		_ellipseCenterPoint = point1 + directionVector / 2f;
		_ellipseAngle = CalculateAngle(directionVector);
		_ellipseBYards = SearchMaxEllipseB(_ellipseCenterPoint, _ellipseAYards, _ellipseAngle);
	}

	private float SearchMaxEllipseB(Vector2 ellipseCenterPoint, float ellipseA, float angle)
	{
		// B is a square root, so no shot gives less than zero; with no usable shot B stays zero.
		float resultB = 0f;

		for (int i = 0; i < _shots.Count; i++)
		{
			if (i == _farthestShotIndex1 || i == _farthestShotIndex2)
			{
				continue;
			}

			// Each other shot yields a B for an ellipse with the given centre, angle and A, and
			// the largest B is kept.
			float shotB = EllipseTexture.CalcEllipseB(_shots[i].LeftRightDistance, _shots[i].ShortLongDistance, ellipseCenterPoint.x, ellipseCenterPoint.y, angle, ellipseA);
			// Results that are infinite or not numbers are skipped, so they cannot become the
			// chosen B.
			if (float.IsInfinity(shotB) || float.IsNaN(shotB))
			{
				continue;
			}

			if (shotB > resultB)
			{
				resultB = shotB;
			}
		}

		return resultB;
	}
}

public class DelayedJob
{
	public float Delay;
	public Action MethodToCall;
}
