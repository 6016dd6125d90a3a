/*
 * Draws a line graph as a chain of separate two-point LineRenderer children, one per segment. Each
 * CreateGraph overload turns its input into local positions, sorts them by x, prepends the origin,
 * clears the previous segments and then builds new ones, so each drawing call replaces the whole
 * graph. The Vector2 overload places points in equal slots across xScale and scales y against
 * maxYValue. The DataPoint overload places each record by how many hours ago it started and keeps
 * y at 0. The lineRenderers list is the state that lets ClearAllLines remove earlier segments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public class StatsGraph : MonoBehaviour {

	/// <summary>
	/// Width and, on the next line, height of the drawing area in local units; x positions are
	/// spread over xScale, and a value equal to maxYValue reaches yScale.
	/// </summary>
	private const int xScale = 1754;
	private const int yScale = 862;

	private Material m_lineMaterial;
	private List<LineRenderer> lineRenderers = new List<LineRenderer>();

	private Vector3 coordinate = new Vector3();
	/// <summary>
	/// Used as both the start and end width of every segment made by CreateLine.
	/// </summary>
	public float lineWidth = 0.02f;

	private Color32 graphLineGreen = new Color32(140, 198, 2, 255);

	private LineRenderer CreateLine()
	{
		// Add Line Renderer to the GameObject
		var lineObject = new GameObject();

		// Each segment gets its own GameObject, so every LineRenderer holds exactly one two-vertex
		// piece of the graph.
		var lineRenderer = lineObject.AddMissingComponent<LineRenderer>();

		// Set the width of the Line Renderer
		var templateLine = gameObject.GetComponent<LineRenderer>();
		// A LineRenderer must already be on this GameObject to act as the template; its material
		// is shared by every segment.
		lineRenderer.material = templateLine.material;
		lineRenderer.SetColors(graphLineGreen, graphLineGreen);
		lineRenderer.SetWidth(lineWidth, lineWidth);
		// Local space plus parenting with an identity local transform means positions from
		// CreateGraph are relative to the graph object and move and scale with it.
		lineRenderer.useWorldSpace = false;
		lineRenderer.transform.parent = gameObject.transform;
		lineRenderer.transform.localPosition = Vector3.zero;
		lineRenderer.transform.localEulerAngles = Vector3.zero;
		lineRenderer.transform.localScale = Vector3.one;

		lineRenderers.Add(lineRenderer);
		return lineRenderer;
	}

	// Destroy all created Line Renderers
	private void ClearAllLines()
	{
		// Null entries are segments already destroyed elsewhere; the list is emptied afterwards
		// either way.
		foreach (LineRenderer line in lineRenderers) {
			if (line != null) {
				DestroyImmediate(line.gameObject);
			}
		}
		
		lineRenderers.Clear();
	}

	public void CreateGraph(List<Vector2> points, TimeSpan timeSpan, int maxYValue) {

		// validity check
		if (points.Count <= 0 || timeSpan.TotalSeconds <= 0) {
			// Returning here skips ClearAllLines, so empty input or a non-positive span leaves the
			// previous graph on screen.
			return;
		}


		double hoursOfTimeShown = timeSpan.TotalHours;

		if (hoursOfTimeShown == Double.PositiveInfinity) {
			Debug.LogError("Number calculated too large to use.");
			hoursOfTimeShown = ClampDouble(hoursOfTimeShown);
		}

		// -- convert positions to usable coordinates -- //
		var pointsToPlace = new List<Vector3>();
		var dateTimeNow = DateTime.Now;

		// Each point gets an equal slot and sits at its centre: with 5 points xDistance is 350.8,
		// so x = 5 lands at 1754 - 175.4 = 1578.6 and x = 1 at 175.4.
		float xDistance = (float)xScale / points.Count;
		float halfXDistance = xDistance / 2f;

		// maxYValue must be positive; with 100, a count of 50 is drawn at 431, half of yScale.
		float yDistance = (float)yScale / maxYValue;


		foreach (var point in points) {
			float xPos = xDistance * point.x - halfXDistance;
			float yPos = yDistance * point.y;
			var position = new Vector3(xPos, yPos, 0);
			pointsToPlace.Add(position);
		}

		// -- SORT VECTOR3 LIST IN CASE IT IS NEEDED -- //
		bool bAgain = true;
		// Bubble sort ascending by x; StatsManager adds points from the highest slot down, so this
		// reverses them into left-to-right order for the segments.
		while (bAgain) {
			bool bSwap = false;
			for (int i = 1; i < pointsToPlace.Count; i++) {
				if (pointsToPlace[i - 1].x > pointsToPlace[i].x) {
					var point = pointsToPlace[i];
					pointsToPlace[i] = pointsToPlace[i - 1];
					pointsToPlace[i - 1] = point;
					bSwap = true;
				}
			}

			if (bSwap == false) {
				bAgain = false;
			}
		}
		// The origin becomes the first vertex, so the line always starts at the bottom-left corner
		// before the first data point.
		pointsToPlace.Insert(0, new Vector3(0, 0, 0));

		ClearAllLines();

		int numVertices = 2;
		// n positions give n - 1 segments, each joining pointsToPlace[i] and [i + 1]; the last
		// index breaks out because it has no successor.
		for (int i = 0; i < pointsToPlace.Count; i++) {
			if (i == pointsToPlace.Count - 1) {
				break;
			}

			var line = CreateLine();
			line.SetVertexCount(numVertices);

			for (int j = 0; j < numVertices; j++) {
				line.SetPosition(j, pointsToPlace[i + j]);
			}
		}
	}

	public void CreateGraph(List<DataPoint> points, TimeSpan timeSpan)
	{
		// validity check
		if (points.Count <= 0 || timeSpan.TotalSeconds <= 0) {
			return;
		}

		int hoursInTheDay = 24;
		double hoursOfTimeShown = timeSpan.TotalHours;

		if (hoursOfTimeShown == Double.PositiveInfinity) {
			Debug.LogError("Number calculated too large to use.");
			hoursOfTimeShown = ClampDouble(hoursOfTimeShown);
		}

		// -- convert positions to usable coordinates -- //
		var pointsToPlace = new List<Vector3>();
		var dateTimeNow = DateTime.Now;

		foreach (var point in points)
		{
			// Age of the record in hours; a Start in the future gives a negative value, which is
			// clamped to 0 and places the record at the right edge.
			var offsetHours = dateTimeNow.Subtract(point.Start).TotalHours;
			
			//clamp to zero
			if (offsetHours <= 0) {
				Debug.LogError("Hours for day entry was ZERO or less than ZERO: Clamping to ZERO");
				offsetHours = 0;
			}

			//ignore entry if outside the time shown
			if (offsetHours > hoursOfTimeShown) {
				// Records older than the shown span are dropped rather than drawn off the left
				// edge.
				continue;
			}

			//point percentage
			var hoursOffsetPercentage = (float)(ClampDouble(offsetHours) / hoursOfTimeShown);

			//percentage to position
			float xPos = xScale - (xScale * hoursOffsetPercentage);
			// x = xScale * (1 - age / span): with a 24-hour span, a record 6 hours old lands at
			// 1754 * 0.75 = 1315.5.
			var position = new Vector3(xPos, 0, 0);
			pointsToPlace.Add(position);
		}

		// -- SORT VECTOR3 LIST IN CASE IT IS NEEDED -- //
		bool bAgain = true;
		while (bAgain) {
			bool bSwap = false;
			for (int i = 1; i < pointsToPlace.Count; i++) {
				if (pointsToPlace[i - 1].x > pointsToPlace[i].x) {
					var point = pointsToPlace[i];
					pointsToPlace[i] = pointsToPlace[i - 1];
					pointsToPlace[i - 1] = point;
					bSwap = true;
				}
			}
			
			if (bSwap == false) {
				bAgain = false;
			}
		}

		// If every record was skipped, only the origin remains, the loop below creates no
		// segments, and the old graph is still cleared.
		pointsToPlace.Insert(0, new Vector3(0,0,0));

		ClearAllLines();

		int numVertices = 2;
		for(int i = 0; i < pointsToPlace.Count; i++)
		{
			if(i == pointsToPlace.Count - 1)
			{
				break;
			}

			var line = CreateLine();
			line.SetVertexCount(numVertices);

			for(int j = 0; j < numVertices; j++)
			{
				line.SetPosition(j, pointsToPlace[i + j]);
			}
		}
	}

	/// <summary>
	/// Maps NaN to 0 and infinities to the largest finite double of matching sign; finite values
	/// pass through unchanged.
	/// </summary>
	private double ClampDouble(double data) {
		if (Double.IsNaN(data)) {
			return 0;
		}

		if (data == Double.PositiveInfinity) {
			return Double.MaxValue;
		}

		if (data == Double.NegativeInfinity) {
			return Double.MinValue;
		}

		return data;
	}
}
