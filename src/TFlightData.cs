using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One shot: the launch values, the flight computed from them and the path the ball follows.
/// Distances are in yards, speeds in mph, angles in degrees, spins in rpm; positive side values
/// (side angle, side spin, offline) are to the right of the target line.
/// </summary>
public class TFlightData
{
    // launch
    public float totalSpeedMPH;
    public float clubSpeed;
    public float smashFactor;
    public float launchAngle;
    public float side;
    public float horizontalAngle;
    public float backSpin;
    public float sideSpin;
    public float spinAxis;
    public float totalSpin;

    // result
    public float carry;
    public float roll;
    public float offline;
    public float maxHeight;
    public float descentAngle;
    /// <summary>
    /// Seconds in the air, from the hit to the landing.
    /// </summary>
    public float travelTime;

    public bool isValid;
    public bool isLefty;
    public string clubName;
    public DateTime timeOfHit;
    public int esnShotId;

    /// <summary>
    /// The path in scene metres, from the tee to where the ball comes to rest.
    /// </summary>
    public List<TFlightPoint> trajectory;

    /// <summary>
    /// The ball that flew this shot.
    /// </summary>
    public Rigidbody ballRigidBody;

    /// <summary>
    /// Time.time at which a ball was last launched along this path.
    /// </summary>
    public float launchTime;

    /// <summary>
    /// True once the ball launched along this path has spent the given part of its air time.
    /// </summary>
    public bool IsMidFlight(float fraction = 0.5f)
    {
        return travelTime > 0.0f && Time.time - launchTime >= fraction * travelTime;
    }

    public Vector3 GetRestingPosition()
    {
        if (trajectory == null || trajectory.Count == 0)
        {
            return Vector3.zero;
        }
        return trajectory[trajectory.Count - 1].location;
    }

    /// <summary>
    /// Builds a path from the stored numbers for a shot that has none (e.g. read from history): a
    /// parabola up to the height, curving out to the side, then a straight roll. Starts at the
    /// origin; metres.
    /// </summary>
    public static List<TFlightPoint> GenerateMissingTrajectory(TFlightData flightData)
    {
        const int airPoints = 100;
        const int rollPoints = 20;
        const float yardsToMeters = 0.9144f;

        List<TFlightPoint> points = new List<TFlightPoint>();

        float total = flightData.carry + flightData.roll;
        float restX = flightData.offline * yardsToMeters;
        float restZ = Mathf.Sqrt(Mathf.Max(total * total - flightData.offline * flightData.offline, 0.0f)) * yardsToMeters;
        // The landing point lies on the way to the resting point, carry / total of the way.
        float landFraction = total > 0.0f ? flightData.carry / total : 1.0f;
        float landX = restX * landFraction;
        float landZ = restZ * landFraction;
        float height = flightData.maxHeight * yardsToMeters;
        float airTime = flightData.travelTime > 0.0f ? flightData.travelTime : 1.0f;

        for (int i = 0; i <= airPoints; i++)
        {
            float s = (float)i / airPoints;
            points.Add(new TFlightPoint(new Vector3(landX * s * s, 4.0f * height * s * (1.0f - s), landZ * s), airTime * s));
        }

        for (int i = 1; i <= rollPoints; i++)
        {
            float s = (float)i / rollPoints;
            points.Add(new TFlightPoint(new Vector3(landX + (restX - landX) * s, 0.0f, landZ + (restZ - landZ) * s), airTime + s));
        }

        return points;
    }
}
