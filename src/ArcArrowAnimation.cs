/*
 * Moves and turns an arrow along a circle around pivotPoint, whose radius is the distance from
 * pivotPoint to startPosition, recomputed on each call.
 */
using UnityEngine;

public class ArcArrowAnimation : MonoBehaviour 
{
	public Vector3 pivotPoint;
	public Vector3 startPosition;
	public float startingRotation;

	float pointRightRotation = 270f;

	void Start () 
	{
		transform.localPosition = startPosition;
		transform.localEulerAngles = new Vector3 (0f,0f,startingRotation);
	}

	/// <summary>
	/// Treats value as degrees from the circle's positive x axis: with pivot (0,0) and start
	/// (0,100), value 0 puts the arrow at (100,0) turned 270 degrees, and value 90 at (0,100)
	/// turned 360.
	/// </summary>
	public void PositionArcArrow (float value, int maxAngle) 
	{

		float theta = value;
		float x = 0; 
		float y = 0; 
		float radius = 0f;

		radius = Vector3.Distance (pivotPoint, startPosition);
		x = pivotPoint.x + (radius * Mathf.Cos (theta*Mathf.Deg2Rad));
		y = pivotPoint.y + (radius * Mathf.Sin (theta*Mathf.Deg2Rad));
		transform.localPosition = new Vector3 (x,y,0f);
		transform.localEulerAngles = new Vector3 (0f,0f,pointRightRotation +theta);
	}

	/// <summary>
	/// Adds 90 degrees to value, so value 0 sits straight above the pivot and value 30 gives theta
	/// 120.
	/// </summary>
	public void PoisitionSideArcArrow (float value, int maxAngle) 
	{

		float theta;
		if(value > 0)
		{
			theta = 90f + value;
		}
		else
		{
			theta = 90f + value;
		}

		float x = 0; 
		float y = 0; 
		float radius = 0f;

		radius = Vector3.Distance (pivotPoint, startPosition);
		x = pivotPoint.x + (radius * Mathf.Cos (theta*Mathf.Deg2Rad));
		y = pivotPoint.y + (radius * Mathf.Sin (theta*Mathf.Deg2Rad));
		Debug.Log("Value: "+value + " Theta: "+theta);
		transform.localPosition = new Vector3 (x,y,0f);
		transform.localEulerAngles = new Vector3 (0f,0f,pointRightRotation + theta);
	}
}
