/*
 * Clones a template LineGraph for each shot and keeps the clones newest-first in a list. Each
 * physics step, it removes clones whose flight data is null or empty. DrawLines shows the newest N
 * clones, where N comes from TracerManager: the newest is drawn in its own colour and older ones
 * in grey at increasing depth. Initialize must run before any other call, since it creates the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

//Manages instantiation of lineGraphs
public class LineGraphManager : MonoBehaviour
{   
    //prefab to instantiate
    public LineGraph lineGraph;

    //container of lineGraphs
    private List<LineGraph> lineGraphList;
    
    //initialize empty list
    public void Initialize()
    {
        lineGraphList = new List<LineGraph>();
    }

    //create a new lineGraph and store it in the list
    public void CreateLineGraph( TFlightData flightData )
    {
        // The clone takes the template's parent, local position and scale, so it sits exactly over
        // the template.
        LineGraph newLineGraph = Instantiate( lineGraph );

        newLineGraph.transform.parent        = lineGraph.transform.parent;
        newLineGraph.transform.localPosition = lineGraph.transform.localPosition;
        newLineGraph.transform.localScale    = lineGraph.transform.localScale;

        // If the trajectory is null or empty, one generated by GenerateMissingTrajectory is
        // rendered instead.
        if (flightData.trajectory != null)
        {
            if (flightData.trajectory.Count > 0)
                newLineGraph.RenderLine(ref flightData.trajectory, false, 1f);
            else
            {
                List<TFlightPoint> trajectory = TFlightData.GenerateMissingTrajectory( flightData );
                newLineGraph.RenderLine(ref trajectory, false, 1f); 
            }
        }
        else
        {
            List<TFlightPoint> trajectory = TFlightData.GenerateMissingTrajectory( flightData ); 
            newLineGraph.RenderLine(ref trajectory, false, 1f);
        }

		// Inserting at index 0 keeps the newest first, which DrawLines relies on.
		lineGraphList.Insert( 0, newLineGraph );
    }

	void FixedUpdate()
	{
		for (int i=0; i < lineGraphList.Count; i++)
		{
			// After PruneIndex, i-- makes the loop check the same index again, because RemoveAt
			// shifts the next item into it.
			if (lineGraphList[i].flightData == null)
				PruneIndex(i--);
			else if (lineGraphList[i].flightData.Count <= 0)
				PruneIndex(i--);	
		}
	}

	void PruneIndex( int i )
	{
		GameObject go = lineGraphList[i].gameObject;

		lineGraphList.RemoveAt(i);
		go.GetComponent<LineGraph>().ClearAllLines();
		Destroy(go);
	}
	
    public void DrawLines()
	{
		if (lineGraphList.Count == 0)
            return;

        DisableAllLines();
        
		// int.MaxValue means show all; any larger count is clamped to the list size. Example: 3
		// with 5 graphs shows indices 0 to 2 at z 20, 21 and 22.
		int linesToShow = TracerManager.instance.tracersDrawing;
		if (linesToShow == int.MaxValue)
			linesToShow = lineGraphList.Count;
		if (linesToShow > lineGraphList.Count)
			linesToShow = lineGraphList.Count;

		float baseZ = 20f;
		float zStep = 1f;
		for (int i=linesToShow-1; i >= 0; i--)
		{
			lineGraphList[i].SetZDepth(baseZ + zStep * i);
			lineGraphList[i].gameObject.SetActive(true);

			// The newest line keeps its default rendering; older ones are redrawn from their
			// flight data in grey.
			if (i == 0)
			{
				lineGraphList[i].RenderLine();
			}
			else
			{
				List<TFlightPoint> latestPath = lineGraphList[i].flightData;
		        lineGraphList[i].RenderLine(ref latestPath, Color.gray, false, 1f);
			}
		}
	}

    public void DisableAllLines()
    {
        foreach (LineGraph graph in lineGraphList)
            graph.gameObject.SetActive(false);
    }

    public void DeleteLines()
    {
        foreach (LineGraph graph in lineGraphList)
            DestroyImmediate(graph.gameObject);
        lineGraphList.Clear();
    }
}
