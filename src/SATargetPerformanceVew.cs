/*
 * Renders one target's results as a text summary, a table with a row per shot plus an averages
 * row, and a graph with a grid, the green, shot points, the average-offset point and a dispersion
 * ellipse. Init and OnEnable both call UpdateView. UpdateView first destroys everything the last
 * update created, then either blanks the view when no target is set or fills the labels, the table
 * and the graph. Drawing maps yards to pixels with a factor that DrawGraph recomputes from the
 * graph widget's height before any drawing step reads it. Shot rows and shot points are tracked
 * for destruction, while grid lines are created once and kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class SATargetPerformanceVew : MonoBehaviour
{
	/// <summary>
	/// Number of yards the graph widget's height spans, so a 400-pixel-high graph gives 400 / 100 =
	/// 4 pixels per yard.
	/// </summary>
	private const int FieldWidth = 100;

	[SerializeField]
	private UILabel _targetInfoLabel;

	[SerializeField]
	private UILabel _graphDistanceLabel;

	[SerializeField]
	private UILabel _greenAccuracyLabel;

	[SerializeField]
	private UILabel _shotDispersionLabel;

	[SerializeField]
	private UILabel _shotDispersionUnits;

	[SerializeField]
	private UILabel _tendencyLabel;

	[SerializeField]
	private UILabel _handicapLabel;

	[SerializeField]
	private SAPerformanceShotView _shotInfoPrefab;

	[SerializeField]
	private SAPerformanceShotView _averageShotInfo;

	[SerializeField]
	private UIWidget _graphWidget;

	[SerializeField]
	private EllipseTexture _dispersionEllipse;

	[SerializeField]
	private UISprite _greenTarget;

	[SerializeField]
	private UISprite _shotPoint;

	[SerializeField]
	private UISprite _tendencyPoint;

	[SerializeField]
	private GameObject _vGridLinePrefab;

	[SerializeField]
	private GameObject _hGridLinePrefab;

	/// <summary>
	/// Pixels per yard. DrawGraph recomputes it on each update before the grid, green, points and
	/// ellipse read it.
	/// </summary>
	private float yardsToPixelsFactor;

	private SkillAssessmentTargetSetup _targetSetup;
	private int _targetNumber;
	private Vector2 _leftShortPoint;
	private Vector2 _rightLongPoint;
	/// <summary>
	/// Graph origin in yards. DrawGraph resets it to zero, so points are plotted straight from the
	/// shot offsets.
	/// </summary>
	private Vector2 _centerPoint;
	/// <summary>
	/// Shot rows and shot points made by the last update. ClearObjects destroys them so repeated
	/// updates do not stack copies.
	/// </summary>
	private List<GameObject> _objectForClear = new List<GameObject>();

	/// <summary>
	/// Grid lines are not put in the clear list, so this flag keeps later updates from adding a
	/// second set.
	/// </summary>
	private bool _gridAlreadyDrawn = false;

	public UIWidget GraphWidget
	{
		get
		{
			return _graphWidget;
		}
	}

	/// <summary>
	/// Rebuilds on every enable, which picks up any change to the target made while the view was
	/// inactive.
	/// </summary>
	private void OnEnable()
	{
		UpdateView();
	}

	/// <summary>
	/// Stores the target and the number shown in its header, then rebuilds at once. A null setup
	/// blanks the view.
	/// </summary>
	public void Init(SkillAssessmentTargetSetup setup, int targetNumber)
	{
		_targetSetup = setup;
		_targetNumber = targetNumber;
		UpdateView();
	}

	private void UpdateView()
	{
		// Clearing runs in both branches, and it also hides the averages row, which FillShotsTable
		// shows again only when there are shots.
		ClearObjects();
		if (_targetSetup == null)
		{
			_graphDistanceLabel.text = string.Empty;
			_targetInfoLabel.text = string.Empty;
			_greenAccuracyLabel.text = string.Empty;
			_shotDispersionLabel.text = string.Empty;
			_tendencyLabel.text = string.Empty;
			_handicapLabel.text = string.Empty;
			_greenTarget.gameObject.SetActive(false);
			_averageShotInfo.gameObject.SetActive(false);
			_dispersionEllipse.gameObject.SetActive(false);
			_tendencyPoint.gameObject.SetActive(false);
		}
		else
		{
			_graphDistanceLabel.text = string.Format("{0} {1}", YardsConverter.Instance.GetDistance(_targetSetup.Distance), YardsConverter.CurrentDistanceUnitsLong);

			SkillAssessmentTargetSetup setup = _targetSetup;
			string distanceText = YardsConverter.Instance.GetDistance(setup.Distance).ToString();
			// The header uses the short unit name, while the graph label above uses the long one.
			_targetInfoLabel.text = string.Format("TARGET {0}: {1} {2} / CLUB: {3}", _targetNumber, distanceText, YardsConverter.CurrentDistanceUnitsShort, setup.ClubName);
			// GreenAccuracy is a hit fraction from 0 to 1. For example, 2 hits in 3 shots gives
			// 0.667, shown as 67. This is also the first calculated read here, so a stale setup
			// recalculates now.
			_greenAccuracyLabel.text = string.Format("{0}", Mathf.RoundToInt(setup.GreenAccuracy * 100f));

			// With no shots the averages stay zero, and the tendency would still read LEFT/SHORT,
			// so the label is blanked instead.
			if (setup.Shots.Count == 0)
			{
				_tendencyLabel.text = string.Empty;
			}
			else
			{
				_tendencyLabel.text = setup.TendencyString;
			}

			_handicapLabel.text = SkillAssessmentTargetSetup.GetHandicapString(setup.AvgHandicapValue);
			FillShotsTable();
			DrawGraph();
			// Dispersion is twice the larger ellipse semi-axis, so it reads zero when the setup
			// has fewer than three shots.
			_shotDispersionLabel.text = string.Format("{0:F1}", YardsConverter.Instance.GetDistance(setup.Dispersion));
			_shotDispersionUnits.text = YardsConverter.CurrentDistanceUnitsShort;
		}
	}

	private void FillShotsTable()
	{
		// With no shots, the averages row stays hidden, as ClearObjects left it.
		if (_targetSetup.Shots.Count == 0)
		{
			return;
		}

		for (int i = 0; i < _targetSetup.Shots.Count; i++)
		{
			SkillAssessmentShotData shot = _targetSetup.Shots[i];

			// Each row is a clone of the prefab under the prefab's own parent, so it shares the
			// table's layout.
			SAPerformanceShotView shotView = NGUITools.AddChild(_shotInfoPrefab.transform.parent.gameObject, _shotInfoPrefab.gameObject).GetComponent<SAPerformanceShotView>();
			// Only positive offsets get a plus sign. Negative values already carry a minus from
			// formatting, and zero gets no sign.
			string prefixLeftRight = shot.LeftRightDistance > 0 ? "+" : string.Empty;
			string prefixLongShort = shot.ShortLongDistance > 0 ? "+" : string.Empty;

			// Rows stack downward from the prefab's position, so row index 2 sits two row heights
			// below it.
			shotView.transform.localPosition = _shotInfoPrefab.transform.localPosition;
			// Force offset shot table shot rows, if first row = 0
			shotView.transform.localPosition -= new Vector3(0, shotView.Height * i);

			shotView.ShotNumber.text = (i + 1).ToString();
			// Distance to pin skips YardsConverter and is always multiplied by 3, unlike the two
			// offset columns.
			shotView.DistanceToPin.text = ConvertYardsToFeet(shot.DistanceToPin).ToString("F1");
			shotView.LeftRight.text = string.Format("{0}{1}", prefixLeftRight, YardsConverter.Instance.GetDistance(shot.LeftRightDistance).ToString("F1"));
			shotView.LongShort.text = string.Format("{0}{1}", prefixLongShort, YardsConverter.Instance.GetDistance(shot.ShortLongDistance).ToString("F1"));
			// Per-shot Hit and Miss cells hold 1 and 0, so the averages row can show plain totals.
			shotView.Hit.text = shot.IsHit ? "1" : "0";
			shotView.Miss.text = shot.IsHit ? "0" : "1";

			// Rows whose prefab has no handicap label leave that column out.
			if (shotView.DynamicHandicap != null)
			{
				// The shot's DynamicHandicap is filled during the setup's calculation, which the
				// property reads in UpdateView have already triggered.
				shotView.SetDynamicHandicap(SkillAssessmentTargetSetup.GetHandicapString(shot.DynamicHandicap));
			}

			shotView.gameObject.SetActive(true);
			_objectForClear.Add(shotView.gameObject);
		}

		string averagePrefixLeftRight = _targetSetup.AvgLeftRight > 0 ? "+" : string.Empty;
		string averagePrefixLongShort = _targetSetup.AvgShortLong > 0 ? "+" : string.Empty;

		_averageShotInfo.transform.localPosition = _shotInfoPrefab.transform.localPosition;
		// The averages row follows the last shot row, so with 4 shots it sits 4 row heights below
		// the prefab.
		_averageShotInfo.transform.localPosition -= new Vector3(0, _averageShotInfo.Height * _targetSetup.Shots.Count);

		_averageShotInfo.DistanceToPin.text = ConvertYardsToFeet(_targetSetup.AvgDistanceToPin).ToString("F1");
		_averageShotInfo.LeftRight.text = string.Format("{0}{1}", averagePrefixLeftRight, YardsConverter.Instance.GetDistance(_targetSetup.AvgLeftRight).ToString("F1"));
		_averageShotInfo.LongShort.text = string.Format("{0}{1}", averagePrefixLongShort, YardsConverter.Instance.GetDistance(_targetSetup.AvgShortLong).ToString("F1"));
		_averageShotInfo.Hit.text = _targetSetup.Hits.ToString();
		_averageShotInfo.Miss.text = _targetSetup.Misses.ToString();

		if (_averageShotInfo.DynamicHandicap != null)
		{
			_averageShotInfo.DynamicHandicap.text = SkillAssessmentTargetSetup.GetHandicapString(_targetSetup.AvgHandicapValue);
		}

		_averageShotInfo.gameObject.SetActive(true);
	}

	private void ClearObjects()
	{
		foreach (GameObject createdObject in _objectForClear)
		{
			Destroy(createdObject);
		}

		_objectForClear.Clear();
		_averageShotInfo.gameObject.SetActive(false);
	}

	private void DrawGraph()
	{
		// Integer height divided by 100 as a float, so a 350-pixel graph gives 3.5 pixels per
		// yard.
		yardsToPixelsFactor = _graphWidget.height / (float)FieldWidth;

		_centerPoint = Vector2.zero;

		DrawGraphGrid();
		DrawGreenTarget();
		DrawTendencyPoint();
		DrawShots();
		DrawDispersionEllipse();
	}

	private void DrawGraphGrid()
	{
		if (_gridAlreadyDrawn)
		{
			return;
		}

		// Three lines on each side of the centre, spaced 15 yards apart, at ±15, ±30 and ±45
		// yards. At 4 pixels per yard that is ±60, ±120 and ±180 pixels.
		const int linesOffset = 15;
		const int linesNumber = 3;
		for (int i = 1; i <= linesNumber; i++)
		{
			// Lines are cloned beside their prefabs and placed relative to the graph centre. They
			// are never added to the clear list.
			GameObject verticalLineLeft = NGUITools.AddChild(_vGridLinePrefab.transform.parent.gameObject, _vGridLinePrefab);
			verticalLineLeft.SetActive(true);
			verticalLineLeft.transform.localPosition = new Vector3(-linesOffset * yardsToPixelsFactor * i, 0);

			GameObject verticalLineRight = NGUITools.AddChild(_vGridLinePrefab.transform.parent.gameObject, _vGridLinePrefab);
			verticalLineRight.SetActive(true);
			verticalLineRight.transform.localPosition = new Vector3(linesOffset * yardsToPixelsFactor * i, 0);
		}

		for (int i = 1; i <= linesNumber; i++)
		{
			GameObject horizontalLineUp = NGUITools.AddChild(_hGridLinePrefab.transform.parent.gameObject, _hGridLinePrefab);
			horizontalLineUp.SetActive(true);
			horizontalLineUp.transform.localPosition = new Vector3(0, linesOffset * yardsToPixelsFactor * i);

			GameObject horizontalLineDown = NGUITools.AddChild(_hGridLinePrefab.transform.parent.gameObject, _hGridLinePrefab);
			horizontalLineDown.SetActive(true);
			horizontalLineDown.transform.localPosition = new Vector3(0, -linesOffset * yardsToPixelsFactor * i);
		}

		_gridAlreadyDrawn = true;
	}

	private void DrawGreenTarget()
	{
		// Placed at minus the centre, which is the origin while the centre stays zero.
		_greenTarget.transform.localPosition = new Vector3(-_centerPoint.x * yardsToPixelsFactor, -_centerPoint.y * yardsToPixelsFactor);
		// Width and height are 110% of the target diameter in pixels, truncated to int. For
		// example, a 10-yard diameter at 4 pixels per yard gives 44.
		_greenTarget.width = (int)(SkillsAssessmentController.SA_TARGET_DIAMETER * yardsToPixelsFactor * 1.1f);
		_greenTarget.height = (int)(SkillsAssessmentController.SA_TARGET_DIAMETER * yardsToPixelsFactor * 1.1f);
		_greenTarget.gameObject.SetActive(true);
	}

	private void DrawTendencyPoint()
	{
		if (_targetSetup.Shots.Count == 0)
		{
			_tendencyPoint.gameObject.SetActive(false);
			return;
		}

		// Mean left-right offset goes on x and mean short-long on y, so positive averages land
		// right and up.
		Vector3 tendencyPointPosition = new Vector3((_targetSetup.AvgLeftRight - _centerPoint.x) * yardsToPixelsFactor, (_targetSetup.AvgShortLong - _centerPoint.y) * yardsToPixelsFactor);
		// An average outside the graph hides the point instead of drawing it past the edge.
		if (!IsPointInGraphArea(tendencyPointPosition))
		{
			_tendencyPoint.gameObject.SetActive(false);
			return;
		}

		_tendencyPoint.transform.localPosition = tendencyPointPosition;
		_tendencyPoint.gameObject.SetActive(true);
	}

	private void DrawShots()
	{
		foreach (SkillAssessmentShotData shot in _targetSetup.Shots)
		{
			Vector3 newPointPosition = new Vector3((shot.LeftRightDistance - _centerPoint.x) * yardsToPixelsFactor, (shot.ShortLongDistance - _centerPoint.y) * yardsToPixelsFactor);
			// Shots outside the graph are skipped, so the graph can show fewer points than the
			// table has rows.
			if (!IsPointInGraphArea(newPointPosition))
			{
				continue;
			}

			GameObject shotPointObj = NGUITools.AddChild(_shotPoint.transform.parent.gameObject, _shotPoint.gameObject);
			shotPointObj.transform.localPosition = newPointPosition;
			shotPointObj.SetActive(true);

			if (shot.IsHit)
			{
				// Shots with DistanceToPin of 15 or less get a fixed tint, and misses keep the
				// prefab's colour.
				shotPointObj.GetComponent<UIWidget>().color = new Color(1f, 0.6431373f, 0f, 1f);
			}

			_objectForClear.Add(shotPointObj);
		}
	}

	private bool IsPointInGraphArea(Vector3 point)
	{
		// Bounds are half the widget size each way from the local origin. With a 400-pixel-wide
		// graph at 4 pixels per yard, a shot 55 yards right lands at 220 and fails the check.
		return Mathf.Abs(point.x) <= _graphWidget.width / 2f && Mathf.Abs(point.y) <= _graphWidget.height / 2f;
	}

	private void DrawDispersionEllipse()
	{
		// The setup also leaves the ellipse axes at zero below three shots.
		if (_targetSetup.Shots.Count < 3)
		{
			_dispersionEllipse.gameObject.SetActive(false);
			return;
		}

		// Axes and centre are scaled from yards to pixels, and the angle in degrees passes
		// unchanged. The widget width is given for both size arguments.
		_dispersionEllipse.DrawEllipse(_graphWidget.width, _graphWidget.width, new EllipseData(_targetSetup.EllipseAYards * yardsToPixelsFactor, _targetSetup.EllipseBYards * yardsToPixelsFactor, _targetSetup.EllipseAngle, _targetSetup.EllipseCenterPoint * yardsToPixelsFactor));
		_dispersionEllipse.gameObject.SetActive(true);
	}

	private float ConvertYardsToFeet(float yards)
	{
		// A fixed factor of 3 that ignores the user's chosen distance units.
		return yards * 3f;
	}
}
