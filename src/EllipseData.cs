/*
 * Holds one ellipse's two semi-axes, rotation in degrees and center offset, fixed once the
 * constructor sets them.
 */
using UnityEngine;

public class EllipseData
{
	public readonly float EllipseA;
	public readonly float EllipseB;
	public readonly float RotateAngle;
	public readonly Vector2 CenterPoint;
	
	public EllipseData(float a, float b, float angle, Vector2 center)
	{
		EllipseA = a;
		EllipseB = b;
		RotateAngle = angle;
		CenterPoint = center;
	}
}
