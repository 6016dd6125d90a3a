using UnityEngine;

/// <summary>
/// One point of a ball's path: where the ball is (scene metres) and when (seconds after the hit).
/// </summary>
public class TFlightPoint
{
    public Vector3 location;
    public float time;

    public TFlightPoint(Vector3 location, float time)
    {
        this.location = location;
        this.time = time;
    }
}
