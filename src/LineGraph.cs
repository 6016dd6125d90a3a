/*
 * Draws a flight as a line through every tenth point, placed relative to the first point, with one
 * axis flattened to zero, and marks the start and end with dot widgets. The LineRenderer and both
 * dots are created on the first render and reused after that. Later calls change only their
 * vertices, colours, widths and depths, and ClearAllLines destroys the dots. SetFlatAxis and
 * SetZDepth take effect on the next RenderLine.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineGraph : MonoBehaviour {

	public GameObject dotPrefab;
    private GameObject startDot;
    private GameObject endDot;
	public enum FLAT_AXIS { AXIS_X, AXIS_Y, AXIS_Z, AXIS_NONE };
	/// <summary>
	/// AXIS_Y by default, so a render with no SetFlatAxis call zeroes height and draws the ground
	/// track.
	/// </summary>
	private FLAT_AXIS ourFlatAxis = FLAT_AXIS.AXIS_Y;
    private List<TFlightPoint> ourFlightData;
	private List<LineRenderer> lineRenderers = new List<LineRenderer>();
    private LineRenderer lr;
    private float zDepth;
    private Vector3 initialPosition;
    private Transform initialParent;
    /// <summary>
    /// One vertex is drawn for every 10 flight points.
    /// </summary>
    private int samplingThrottle = 10;
    private Color defaultColor = Color.green;

    public FLAT_AXIS flatAxis
    {
        get { return ourFlatAxis; }
    }

    public List<TFlightPoint> flightData
    {
        get { return ourFlightData; }
    }

    /// <summary>
    /// Stores the template's local position and parent, and each render offsets the line from that
    /// position.
    /// </summary>
    void Awake()
    {
        initialPosition = transform.localPosition;
        initialParent = transform.parent;
    }

    /// <summary>
    /// Redraws the stored flight in green with normal thickness at scale 1; with no stored points
    /// it does nothing.
    /// </summary>
    public void RenderLine()
    {
        if (ourFlightData != null && ourFlightData.Count > 0)
            RenderLine(ref ourFlightData, defaultColor, false, 1.0f);
    }

    public void RenderLine(ref List<TFlightPoint> flightData, bool isAverage, float scale = 1.0f)
    {
        RenderLine(ref flightData, defaultColor, isAverage, scale);
    }

    public void RenderLine(ref List<TFlightPoint> flightData, Color color, bool isAverage, float scale = 1.0f)
    {
        // Keeps a reference to the caller's list, so the flightData property reflects later
        // changes made to it.
        ourFlightData = flightData;

        if (ourFlightData.Count <= 0)
            return;

        // For example, 95 points give 9 vertices. Fewer than 10 points give none, but the dots are
        // still placed.
        int pointsCount = flightData.Count / samplingThrottle;

		// A clone put under its template's parent after Awake takes the local position it was
		// given there.
		if (transform.parent != initialParent)
		{
			initialParent = transform.parent;
			initialPosition = transform.localPosition;
		}

		// The z offset is reapplied from the stored position on each call, so it does not build up
		// between renders.
		Vector3 zOffset = new Vector3 (0f, 0f, zDepth);
        gameObject.transform.localPosition = initialPosition + zOffset;

        // Multiplying by this vector zeroes the flattened axis of each vertex.
        Vector3 flattenModifier = ReturnFlattenAxisModifier ();

        if (lr != null)
        {
            lr.SetVertexCount(pointsCount);
            lr.SetColors(color, color);
        }
        else
        {
            lr = gameObject.AddMissingComponent<LineRenderer>();
            lr.SetColors(color, color);
            lr.SetVertexCount(pointsCount);
        }
        // All vertices are relative to the first point, so the line starts at the object's local
        // origin.
        Vector3 startPosition = flightData[0].location;
        Vector3 endPosition = Vector3.zero;

        Vector3 relativePosition = Vector3.zero;
				
		for (int i = 0; i < pointsCount; i++) 
		{
            // Once a sample lies more than 63 units from the start along x, the line ends at that
            // sample and the later points are not drawn.
            var dir = flightData[samplingThrottle * i].location - startPosition;
            if (dir.x > 63.0f || dir.x < -63.0f)
            {
                lr.SetVertexCount(i + 1);
                relativePosition = flightData[samplingThrottle * i].location - startPosition;
                lr.SetPosition(i, new Vector3(relativePosition.x * flattenModifier.x * scale,
                                                 relativePosition.y * flattenModifier.y * scale,
                                                 relativePosition.z * flattenModifier.z * scale));
                break;

            }

            // The last vertex uses the final flight point rather than the tenth-point sample, e.g.
            // index 94 instead of 80 for 95 points.
            if (i + 1 == pointsCount)
                relativePosition = flightData[flightData.Count - 1].location - startPosition;
            else
                relativePosition = flightData[samplingThrottle * i].location - startPosition;
            lr.SetPosition(i, new Vector3(relativePosition.x * flattenModifier.x * scale,
                                                 relativePosition.y * flattenModifier.y * scale,
                                                 relativePosition.z * flattenModifier.z * scale));		

		}   
        if (flightData.Count > 0)
            endPosition = flightData[flightData.Count - 1].location - startPosition;            
        // The dots are children of the line's own transform, so the start dot at zero sits on the
        // line's first vertex.
        if (startDot == null)
        {
            startDot = GameObject.Instantiate(dotPrefab);
            startDot.name = "StartDot";
            startDot.transform.parent = lr.transform;
            startDot.transform.localPosition = Vector3.zero;
            startDot.transform.localScale = Vector3.one;
            startDot.GetComponent<UIWidget>().depth = 200;
        }
        if (endDot == null)
        {
            endDot = GameObject.Instantiate(dotPrefab);
            endDot.name = "EndDot";
            endDot.transform.parent = lr.transform;
            endDot.transform.localScale = Vector3.one;
            endDot.GetComponent<UIWidget>().depth = 200;
        }
        startDot.GetComponent<UITexture>().color = color;
        startDot.SetActive(true);

        endDot.GetComponent<UITexture>().color = color;
        endDot.SetActive(true);
        // Pushes the end dot 2 units beyond the flattened end along the flattened flight direction,
        // e.g. an end at (30,0,40) gives (31.2,0,41.6) before scaling.
        endPosition = Vector3.Scale(endPosition, flattenModifier);
        Vector3 endLocation = endPosition + endPosition.normalized * 2.0f;
        endDot.transform.localPosition = endLocation * scale;
        // Average lines are drawn with a thicker line and larger dots.
        if (isAverage)
        {
            SetMoreLineThickness();
        }
        else
        {
            SetNormalLineThickness();
        }
    }

    /// <summary>
    /// Reads both dots, so RenderLine must have created them first. A selected graph's dots get
    /// depth 210, which draws them above unselected dots at 200.
    /// </summary>
    public void SetGraphColor(Color32 color, bool isSelected)
    {
        if (lr == null)
        {
            lr = gameObject.AddMissingComponent<LineRenderer>();
        }
        lr.SetColors(color, color);
        UIWidget startWidget = startDot.GetComponent<UIWidget>();
        UIWidget endWidget = endDot.GetComponent<UIWidget>();
        startWidget.color = color;
        endWidget.color = color;
        if (isSelected)
        {
            startWidget.depth = 210;
            endWidget.depth = 210;
        }
        else
        {
            startWidget.depth = 200;
            endWidget.depth = 200;
        }
    }

	/// <summary>
	/// Destroys the dots, so the next RenderLine creates new ones.
	/// </summary>
	public void ClearAllLines()
	{
		foreach (LineRenderer line in lineRenderers) 
		{
			Destroy(line.gameObject);
		}
		lineRenderers.Clear ();

		if (endDot)
			Destroy(endDot);
        if (startDot)
            Destroy(startDot);
	}

	/// <summary>
	/// The new depth is applied only on the next RenderLine.
	/// </summary>
	public void SetZDepth(float zDepth)
	{
		this.zDepth = zDepth;
	}

	public void SetLineWidth(float newWidth)
	{
	}

	public void SetFlatAxis(FLAT_AXIS axisToFlatten)
	{
		ourFlatAxis = axisToFlatten;
	}

	/// <summary>
	/// AXIS_X gives (0,1,1), AXIS_Y gives (1,0,1), AXIS_Z gives (1,1,0), and AXIS_NONE keeps all
	/// three axes.
	/// </summary>
	private Vector3 ReturnFlattenAxisModifier()
	{
		Vector3 modifier = new Vector3 ();
		switch (ourFlatAxis) 
		{
		  case FLAT_AXIS.AXIS_X:
			  modifier = new Vector3(0,1,1);
			break;
		  case FLAT_AXIS.AXIS_Y:
			  modifier = new Vector3(1,0,1);
			break;
		  case FLAT_AXIS.AXIS_Z:
			  modifier = new Vector3(1,1,0);
			break;
			case FLAT_AXIS.AXIS_NONE:
			modifier = Vector3.one;
			break;
		}
		return modifier;
	}

    /// <summary>
    /// A normal line is 0.01 wide with 5-unit dots, and an average line is 0.015 wide with 7-unit
    /// dots.
    /// </summary>
    void SetNormalLineThickness()
    {
        if (lr != null)
            lr.SetWidth(0.01f, 0.01f);
        SetDotsSize(5);
    }

    void SetMoreLineThickness()
    {
        if (lr != null)
            lr.SetWidth(0.015f, 0.015f);

        SetDotsSize(7);
    }

    /// <summary>
    /// Sets width and height to the same value, and skips a dot that has not been created.
    /// </summary>
    void SetDotsSize(int size)
    {
        if (startDot != null)
        {
            UIWidget widget = startDot.GetComponent<UIWidget>();
            widget.width = size;
            widget.height = size;
        }
        if (endDot != null)
        {
            UIWidget widget = endDot.GetComponent<UIWidget>();
            widget.width = size;
            widget.height = size;

        }
    }
}
