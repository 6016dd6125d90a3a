/*
 * Renders the end-of-assessment summary: a vertical distance graph with each target's green, a
 * tendency dot joined to it by a line, and dispersion ellipses, plus a table with one row per
 * target and an averages row. Awake sets the yards-to-pixels scale from the graph height and draws
 * the axis markers once. Init stores an SAGameData and calls UpdateView, which destroys the
 * previous pass's clones, has the data compute its averages, then clones prefab widgets for each
 * target. Every clone is tracked in _objectsForClear so the next redraw can remove it; the axis
 * markers and the reused average row are not tracked.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class SAFinalOverview : MonoBehaviour
{
	/// <summary>
	/// Top of the graph in yards: the graph widget's full height stands for 350 yards, which also
	/// fixes the axis range.
	/// </summary>
	private const int MaxDistance = 350;

    [SerializeField]
    private UILabel _accuracyLabel;
    [SerializeField]
    private UILabel _dispersionLabel;
    [SerializeField]
    private UILabel _dispersionUnits;
    [SerializeField]
    private UILabel _tendencyLabel;
    [SerializeField]
    private UILabel _handicapLabel;

    [SerializeField]
    private SAFinalScreenTargetTableRow _shotInfoPrefab;
    [SerializeField]
    private SAFinalScreenTargetTableRow _averageShotInfo;

    [SerializeField]
    private UIWidget _graphWidget;
    [SerializeField]
    private EllipseTexture _dispersionEllipse;
    [SerializeField]
    private UISprite _greenTarget;
    [SerializeField]
    private UISprite _tendencyPoint;
    [SerializeField]
    private UISprite _tendencyConnectLine;
    [SerializeField]
    private UIWidget _xAxis;

    [SerializeField]
    private UIEventListener _testUpdateViewButton;

    /// <summary>
    /// Pixels per yard on the graph, graph height divided by MaxDistance; a 700-pixel graph gives
    /// 2, so a 150-yard target sits 300 pixels up.
    /// </summary>
    private float yardsToPixelsFactor;

    /// <summary>
    /// Returns the UIWidget on the graph widget's parent, not the graph widget itself.
    /// </summary>
    public UIWidget GraphWidget { get { return _graphWidget.transform.parent.GetComponent<UIWidget>(); } }

    private SAGameData _gameData;
    /// <summary>
    /// Clones made during a redraw (table rows, greens, tendency dots and lines, the ellipse
    /// texture); ClearObjects destroys and forgets them.
    /// </summary>
    private List<GameObject> _objectsForClear = new List<GameObject>();

    private void Awake()
    {
        // Awake may run before any Init, so the pixels-per-yard factor is worked out here too, from
        // the same graph height.
        yardsToPixelsFactor = _graphWidget.height / (float)MaxDistance;
        CreateAxisMarking();
    }

    public void Init(SAGameData gameData)
    {
        // SAGameData defines no Equals override, so this is a reference check: passing the same
        // instance again skips the redraw even if its shots changed.
        if (gameData.Targets == null || gameData.Equals(_gameData))
        {
            return;
        }
        yardsToPixelsFactor = _graphWidget.height / (float)MaxDistance;
        _gameData = gameData;
        UpdateView();
    }

    public void Deinit()
    {
        _gameData = null;
    }

    private void UpdateView()
    {
        ClearObjects();

        // With no targets the labels are blanked and the average row is hidden; the clones were
        // already destroyed above, so the graph ends up empty.
        if (_gameData.Targets == null || _gameData.Targets.Count == 0)
        {
            _accuracyLabel.text = string.Empty;
            _dispersionLabel.text = string.Empty;
            _dispersionUnits.text = string.Empty;
            _tendencyLabel.text = string.Empty;
            _handicapLabel.text = string.Empty;
            _averageShotInfo.gameObject.SetActive(false);

            return;
        }

        // Averages must exist before the loop and the label updates; CalculatePerformance returns
        // at once if they are already cached.
        _gameData.CalculatePerformance();

        // Ellipse data is collected first so all targets are drawn into a single texture after the
        // loop.
        List<EllipseData> ellipses = new List<EllipseData>();
        for (int i = 0; i < _gameData.Targets.Count; i++)
        {
            ellipses.Add(GetEllipseData(_gameData.Targets[i]));
            CreateTargetGraph(i, _gameData.Targets[i]);
            // Table numbering is 1-based while the graph gets the 0-based index; CreateTargetGraph
            // adds one for the green's label.
            CreateTableRow(i + 1, _gameData.Targets[i]);
        }
        DrawDispersionEllipses(ellipses.ToArray());
        CreateAvgTableRow(_gameData);

        // AvgAccuracy is a fraction: 0.456 becomes 46.
        _accuracyLabel.text = Mathf.RoundToInt(_gameData.AvgAccuracy * 100).ToString();
        _dispersionLabel.text = YardsConverter.Instance.GetDistance(_gameData.AvgDispersion).ToString("F1");
        _dispersionUnits.text = YardsConverter.CurrentDistanceUnitsShort;
        _handicapLabel.text = SkillAssessmentTargetSetup.GetHandicapString(_gameData.AvgHandicap);
        _tendencyLabel.text = SkillAssessmentTargetSetup.GetTendency(_gameData.AvgLeftRight, _gameData.AvgShortLong);
    }

    private void CreateTableRow(int targetNumber, SkillAssessmentTargetSetup targetSetup)
    {
        // Each row is a clone of the prefab row under the same parent.
        SAFinalScreenTargetTableRow row = NGUITools.AddChild(_shotInfoPrefab.transform.parent.gameObject, _shotInfoPrefab.gameObject).GetComponent<SAFinalScreenTargetTableRow>();
        row.TargetNumber.text = targetNumber.ToString();
        row.TargetDistance.text = YardsConverter.Instance.GetDistance(targetSetup.Distance).ToString("F1");
        // Distance to pin is always shown in feet through the fixed yard-to-foot factor, not
        // through YardsConverter, so it ignores the unit setting.
        row.DistanceToPin.text = ConvertYardsToFeet(targetSetup.AvgDistanceToPin).ToString("F1");
        row.GreenAccuracy.text = string.Format("{0}%", Mathf.RoundToInt(targetSetup.GreenAccuracy * 100));
        row.ShotDispersion.text = YardsConverter.Instance.GetDistance(targetSetup.Dispersion).ToString("F1");
        row.SetDynamicHandicap(SkillAssessmentTargetSetup.GetHandicapString(targetSetup.AvgHandicapValue));
        // Only positive values get an explicit plus; zero shows unsigned and negative values keep
        // the minus from ToString.
        string lrSign = targetSetup.AvgLeftRight > 0 ? "+" : string.Empty;
        string sSign = targetSetup.AvgShortLong > 0 ? "+" : string.Empty;
        row.LeftRight.text = string.Format("{0}{1}", lrSign, YardsConverter.Instance.GetDistance(targetSetup.AvgLeftRight).ToString("F1"));
        row.LongShort.text = string.Format("{0}{1}", sSign, YardsConverter.Instance.GetDistance(targetSetup.AvgShortLong).ToString("F1"));

        row.transform.localPosition = _shotInfoPrefab.transform.localPosition;
        // Rows stack downward from the prefab's position: target 1 sits on it, target 3 is two row
        // heights below.
        row.transform.localPosition -= new Vector3(0, row.Height * (targetNumber - 1), 0);
        row.gameObject.SetActive(true);
        _objectsForClear.Add(row.gameObject);
    }

    private void ClearObjects()
    {
        foreach (GameObject go in _objectsForClear)
        {
            Destroy(go);
        }
        _objectsForClear.Clear();
    }

    private void CreateAvgTableRow(SAGameData gameData)
    {
        _averageShotInfo.TargetDistance.text = YardsConverter.Instance.GetDistance(gameData.AvgTargetDistance).ToString("F1");
        _averageShotInfo.DistanceToPin.text = ConvertYardsToFeet(gameData.AvgDistanceToPin).ToString("F1");
        _averageShotInfo.GreenAccuracy.text = string.Format("{0}%", Mathf.RoundToInt(gameData.AvgAccuracy * 100));
        _averageShotInfo.ShotDispersion.text = YardsConverter.Instance.GetDistance(gameData.AvgDispersion).ToString("F1");
        _averageShotInfo.DynamicHandicap.text = SkillAssessmentTargetSetup.GetHandicapString(gameData.AvgHandicap);
        string lrSign = gameData.AvgLeftRight > 0 ? "+" : string.Empty;
        string sSign = gameData.AvgShortLong > 0 ? "+" : string.Empty;
        _averageShotInfo.LeftRight.text = string.Format("{0}{1}", lrSign, YardsConverter.Instance.GetDistance(gameData.AvgLeftRight).ToString("F1"));
        _averageShotInfo.LongShort.text = string.Format("{0}{1}", sSign, YardsConverter.Instance.GetDistance(gameData.AvgShortLong).ToString("F1"));

        _averageShotInfo.transform.localPosition = _shotInfoPrefab.transform.localPosition;
        // The average row sits Targets.Count row heights below the prefab, just under the last
        // target row; with 3 targets that is 3 heights down. It is reused rather than cloned, so
        // ClearObjects leaves it in place.
        _averageShotInfo.transform.localPosition -= new Vector3(0, _averageShotInfo.Height * (gameData.Targets.Count), 0);
        _averageShotInfo.gameObject.SetActive(true);
    }

    private void CreateTargetGraph(int targetIndex, SkillAssessmentTargetSetup targetSetup)
    {
        CreateTargetGreen(targetIndex + 1, targetSetup.Distance);
        CreateTendencyPoint(targetSetup.Distance, targetSetup.AvgLeftRight, targetSetup.AvgShortLong);
    }

    private void CreateAxisMarking()
    {
        int step = 25;  // yards
        // 350 / 25 gives 14 markers labelled 25 to 350; they are created once from Awake and never
        // cleared.
        int numOfSteps = MaxDistance / step;
        for (int i = 1; i <= numOfSteps; i++)
        {
            GameObject stepMarker = NGUITools.AddChild(_xAxis.transform.parent.gameObject, _xAxis.gameObject);
            // Each marker is offset upward from the template axis by its yard value times the
            // scale.
            stepMarker.transform.localPosition += new Vector3(0, step * yardsToPixelsFactor * i, 0);
            UILabel label = stepMarker.transform.FindChild("Label").GetComponent<UILabel>();
            label.text = (i * step).ToString("F0");
        }
    }

    private void CreateTargetGreen(int targetNumber, int targetDistance)
    {
        GameObject targetGreen = NGUITools.AddChild(_greenTarget.transform.parent.gameObject, _greenTarget.gameObject);
        UILabel label = targetGreen.transform.GetChild(0).GetComponent<UILabel>();
        label.text = targetNumber.ToString();
        targetGreen.transform.localPosition = new Vector3(0, targetDistance * yardsToPixelsFactor);
        // The green's width scales the target diameter constant by the same pixels-per-yard factor
        // as the distances.
        targetGreen.GetComponent<UISprite>().width = (int)(SkillsAssessmentController.SA_TARGET_DIAMETER * yardsToPixelsFactor);
        targetGreen.SetActive(true);
        _objectsForClear.Add(targetGreen);
    }

    private void CreateTendencyPoint(int targetDistance, float leftRight, float longShort)
    {
        GameObject tendency = NGUITools.AddChild(_tendencyPoint.transform.parent.gameObject, _tendencyPoint.gameObject);
        // Dot position is leftRight on x and target distance plus shortLong on y, both in yards
        // times the scale; at 2 px/yd, a 150-yard target with leftRight 3 and shortLong 5 lands at
        // (6, 310).
        tendency.transform.localPosition = new Vector3(leftRight * yardsToPixelsFactor, (targetDistance + longShort) * yardsToPixelsFactor);
        tendency.SetActive(true);

        UISprite localTendencyConnectLine = NGUITools.AddChild(_tendencyConnectLine.transform.parent.gameObject, _tendencyConnectLine.gameObject).GetComponent<UISprite>();

        // The line runs from the green's centre to the dot: it is rotated to the vector's angle,
        // its width is set to the truncated length, and it is placed at the midpoint.
        Vector3 targetPoint = new Vector3(0, targetDistance * yardsToPixelsFactor);
        Vector3 targetToTendency = tendency.transform.localPosition - targetPoint;
        float lineAngle = SkillAssessmentTargetSetup.CalculateAngle(targetToTendency);
        localTendencyConnectLine.transform.localRotation = Quaternion.Euler(0, 0, lineAngle);
        localTendencyConnectLine.width = (int)Vector3.Distance(tendency.transform.localPosition, targetPoint);
        localTendencyConnectLine.transform.localPosition = targetPoint + 0.5f * targetToTendency;
        localTendencyConnectLine.gameObject.SetActive(true);

        _objectsForClear.Add(tendency);
        _objectsForClear.Add(localTendencyConnectLine.gameObject);
    }

    private EllipseData GetEllipseData(SkillAssessmentTargetSetup target)
    {
        // Fewer than three shots give a zero-size ellipse at the origin instead of a fitted one.
        if (target.Shots.Count < 3)
        {
            return new EllipseData(0, 0, 0, Vector2.zero);
        }

        // Ellipse coordinates are shifted down by half the graph height, so y is measured from the
        // graph's middle; with a 700-pixel graph at 2 px/yd, a 150-yard target starts at y = 300 -
        // 350 = -50.
        Vector2 ellipseStart = new Vector2(0, target.Distance * yardsToPixelsFactor) - new Vector2(0, _graphWidget.height * 0.5f);
        Vector2 ellipseCenterOffset = target.EllipseCenterPoint * yardsToPixelsFactor;
        Vector2 ellipseCenterPoint = ellipseStart + ellipseCenterOffset;
        return new EllipseData(target.EllipseAYards * yardsToPixelsFactor, target.EllipseBYards * yardsToPixelsFactor, target.EllipseAngle, ellipseCenterPoint);
    }

    private void DrawDispersionEllipses(EllipseData[] ellipseDatas)
    {
        // One ellipse texture per redraw, sized to the graph, holds every target's ellipse.
        EllipseTexture localDispersionEllipse = NGUITools.AddChild(_dispersionEllipse.transform.parent.gameObject, _dispersionEllipse.gameObject).GetComponent<EllipseTexture>();
        localDispersionEllipse.DrawEllipses(_graphWidget.width, _graphWidget.height, ellipseDatas);
        localDispersionEllipse.gameObject.SetActive(true);
        _objectsForClear.Add(localDispersionEllipse.gameObject);
    }

    private float GetAvgDistanceToPin(ReadOnlyCollection<SkillAssessmentShotData> shots)
    {
        // An empty collection returns 0 rather than dividing by zero.
        if (shots.Count == 0)
        {
            return 0;
        }

        float result = 0;
        foreach (SkillAssessmentShotData shot in shots)
        {
            result += shot.DistanceToPin;
        }

        return result / shots.Count;
    }

    private float ConvertYardsToFeet(float yards)
    {
        // Three feet per yard: 2.5 yards gives 7.5.
        return yards * 3;
    }
}
