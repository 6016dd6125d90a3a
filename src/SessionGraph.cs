using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Session history table: one SessionRow per shot, grouped by club under a header row, with an AVG
/// row per club for practice sessions. A selected row gets its top and side line graphs, drawn from
/// the two graph templates, and is listed in the graph selection panel.
/// </summary>
public class SessionGraph : MonoBehaviour
{
    private const string AverageRowLabel = "AVG";

    public UILabel sessionLabel;
    // Parent of the header and shot rows; Reposition lays them out in order.
    public UITable rowTable;
    public GameObject headerRowPrefab;
    public GameObject shotRowPrefab;
    // Templates cloned for each selected row: the top view flattens height, the side view the
    // left/right offset.
    public LineGraph topLineGraph;
    public LineGraph sideLineGraph;
    public float lineGraphScale = 1f;
    public SessionLineGraphSelections lineGraphSelections;

    public Color TrajGraphMenuSelectedColor = Color.white;
    public Color TrajGraphMenuUnSelectedColor = Color.gray;
    public Color32 unselectedGraphColor = new Color32(128, 128, 128, 255);

    private readonly List<GameObject> _tableObjects = new List<GameObject>();
    private readonly List<GameObject> _lineGraphs = new List<GameObject>();
    private readonly List<SessionRow> _selectedRows = new List<SessionRow>();

    /// <summary>
    /// Shows the shots of the session being played.
    /// </summary>
    public void OpenTable()
    {
        List<TFlightData> flights = CFlightDataStorage.instance.GetFlights();
        OpenTable(ref flights, true, "CURRENT SESSION");
    }

    public void OpenTable(ref List<TFlightData> flightData, bool isPractice, string uiLabel)
    {
        CloseTable();
        gameObject.SetActive(true);
        sessionLabel.text = uiLabel;

        int rowNumber = 0;
        // Shots keep their number in the session; clubs come in the order they were first used.
        foreach (List<TFlightData> clubFlights in flightData.GroupBy(f => f.clubName).Select(g => g.ToList()))
        {
            GameObject header = AddTableObject(headerRowPrefab);
            header.GetComponent<SessionRowLabel>().label.text = clubFlights[0].clubName;

            foreach (TFlightData flight in clubFlights)
            {
                AddShotRow(flight, (flightData.IndexOf(flight) + 1).ToString(), rowNumber++);
            }
            if (isPractice)
            {
                AddShotRow(Average(clubFlights), AverageRowLabel, rowNumber++);
            }
        }
        rowTable.Reposition();
        lineGraphSelections.OpenGraph(_selectedRows.ToArray());
    }

    public GameObject AddTopLineGraphToRow(TFlightData flightData, bool isAverage)
    {
        return AddLineGraph(topLineGraph, LineGraph.FLAT_AXIS.AXIS_Y, flightData, isAverage);
    }

    public GameObject AddSideLineGraphToRow(TFlightData flightData, bool isAverage)
    {
        return AddLineGraph(sideLineGraph, LineGraph.FLAT_AXIS.AXIS_Z, flightData, isAverage);
    }

    public void SessionSelected(SessionRow row)
    {
        if (!_selectedRows.Contains(row))
        {
            _selectedRows.Add(row);
        }
        row.SetBlueTextColor();
        RefreshGraphSelections();
    }

    public void SessionDeselected(SessionRow row)
    {
        _selectedRows.Remove(row);
        row.SetWhiteTextColor();
        RefreshGraphSelections();
    }

    public void UnSelectAll()
    {
        lineGraphSelections.UnSelectAll();
    }

    /// <summary>
    /// A selected swing draws its graphs in its row colour (blue for AVG, green otherwise) above the
    /// others; an unselected one draws them in gray.
    /// </summary>
    public void LineGraphRenderColor(LineGraphSwingSelection selection, bool selected)
    {
        SessionRow row = selection.rowData;
        Color32 color = unselectedGraphColor;
        if (selected)
        {
            color = row.shotNum.text.Equals(AverageRowLabel) ? row.BlueColor : row.GreenColor;
        }
        row.topGraph.GetComponent<LineGraph>().SetGraphColor(color, selected);
        row.sideGraph.GetComponent<LineGraph>().SetGraphColor(color, selected);
    }

    private void RefreshGraphSelections()
    {
        lineGraphSelections.CloseGraph();
        lineGraphSelections.OpenGraph(_selectedRows.ToArray());
    }

    private GameObject AddTableObject(GameObject prefab)
    {
        GameObject go = NGUITools.AddChild(rowTable.gameObject, prefab);
        _tableObjects.Add(go);
        return go;
    }

    private void AddShotRow(TFlightData flight, string shotLabel, int rowNumber)
    {
        SessionRow row = AddTableObject(shotRowPrefab).GetComponent<SessionRow>();
        row.parentGraph = this;
        row.SetLabels(flight, shotLabel, rowNumber);
    }

    private GameObject AddLineGraph(LineGraph template, LineGraph.FLAT_AXIS flatAxis, TFlightData flightData, bool isAverage)
    {
        LineGraph graph = Instantiate(template);
        graph.transform.parent = template.transform.parent;
        graph.transform.localPosition = template.transform.localPosition;
        graph.transform.localScale = template.transform.localScale;
        graph.gameObject.SetActive(true);
        graph.SetFlatAxis(flatAxis);

        // A shot without a recorded path, like the AVG row, gets one generated from its numbers.
        List<TFlightPoint> trajectory = (flightData.trajectory != null && flightData.trajectory.Count > 0)
            ? flightData.trajectory
            : TFlightData.GenerateMissingTrajectory(flightData);
        graph.RenderLine(ref trajectory, isAverage, lineGraphScale);

        _lineGraphs.Add(graph.gameObject);
        return graph.gameObject;
    }

    private void CloseTable()
    {
        lineGraphSelections.CloseGraph();
        foreach (GameObject go in _tableObjects.Concat(_lineGraphs))
        {
            Destroy(go);
        }
        _tableObjects.Clear();
        _lineGraphs.Clear();
        _selectedRows.Clear();
    }

    private static TFlightData Average(List<TFlightData> flights)
    {
        return new TFlightData
        {
            clubName = flights[0].clubName,
            isLefty = flights[0].isLefty,
            totalSpeedMPH = flights.Average(f => f.totalSpeedMPH),
            clubSpeed = flights.Average(f => f.clubSpeed),
            launchAngle = flights.Average(f => f.launchAngle),
            side = flights.Average(f => f.side),
            backSpin = flights.Average(f => f.backSpin),
            sideSpin = flights.Average(f => f.sideSpin),
            totalSpin = flights.Average(f => f.totalSpin),
            spinAxis = flights.Average(f => f.spinAxis),
            offline = flights.Average(f => f.offline),
            carry = flights.Average(f => f.carry),
            roll = flights.Average(f => f.roll),
            travelTime = flights.Average(f => f.travelTime),
            descentAngle = flights.Average(f => f.descentAngle),
            maxHeight = flights.Average(f => f.maxHeight),
            smashFactor = flights.Average(f => f.smashFactor)
        };
    }
}
