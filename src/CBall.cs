using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A golf ball on the range. Once launched it follows its shot's path over the game's time,
/// drawing its tracer behind it, and reports when it lands and when it comes to rest.
/// </summary>
public class CBall : MonoBehaviour
{
    // One tracer vertex every this many path points.
    private const int TracerStep = 5;
    private const string MarkerPrefab = "Prefabs/BallMarkerNGUI";

    public bool hasBallLanded;
    public bool hasBallStopped;
    public Color tracerColor = Color.white;
    public float tracerWidth = 0.15f;

    private TFlightData flight;
    private float flightTime;
    private int pointIndex;
    private bool isFlying;

    private LineRenderer tracer;
    private bool tracerVisible = true;
    private float tracerAlpha = 1.0f;

    private GameObject marker;

    void Awake()
    {
        tracer = gameObject.AddComponent<LineRenderer>();
        tracer.useWorldSpace = true;
        tracer.SetWidth(tracerWidth, tracerWidth);
        tracer.SetVertexCount(0);
    }

    /// <summary>
    /// The shot the ball flies or flew; null before its launch.
    /// </summary>
    public TFlightData GetTrajectory()
    {
        return flight;
    }

    public void Launch(TFlightData data)
    {
        flight = data;
        flightTime = 0.0f;
        pointIndex = 0;
        hasBallLanded = false;
        hasBallStopped = false;
        isFlying = true;

        data.launchTime = Time.time;
        transform.position = data.trajectory[0].location;
        TracerManager.instance.AddTracer(this);
        DrawTracer();
    }

    void Update()
    {
        if (!isFlying)
        {
            return;
        }

        flightTime += Time.deltaTime;
        List<TFlightPoint> points = flight.trajectory;
        while (pointIndex < points.Count - 1 && points[pointIndex + 1].time <= flightTime)
        {
            pointIndex++;
        }

        if (pointIndex >= points.Count - 1)
        {
            transform.position = points[points.Count - 1].location;
            isFlying = false;
            hasBallLanded = true;
            hasBallStopped = true;
        }
        else
        {
            TFlightPoint from = points[pointIndex];
            TFlightPoint to = points[pointIndex + 1];
            float t = (flightTime - from.time) / (to.time - from.time);
            transform.position = Vector3.Lerp(from.location, to.location, t);
            if (flightTime >= flight.travelTime)
            {
                hasBallLanded = true;
            }
        }

        DrawTracer();
    }

    /// <summary>
    /// Called by TracerManager each frame: whether the tracer shows, and its alpha.
    /// </summary>
    public void ShowTracer(bool visible, float alpha)
    {
        if (visible != tracerVisible || alpha != tracerAlpha)
        {
            tracerVisible = visible;
            tracerAlpha = alpha;
            DrawTracer();
        }
    }

    public void SetNewTracerMaterial(Material material)
    {
        tracer.material = material;
    }

    private void DrawTracer()
    {
        if (!tracerVisible || flight == null)
        {
            tracer.SetVertexCount(0);
            return;
        }

        Color color = new Color(tracerColor.r, tracerColor.g, tracerColor.b, tracerAlpha);
        tracer.SetColors(color, color);

        List<TFlightPoint> points = flight.trajectory;
        int count = pointIndex / TracerStep + 1;
        tracer.SetVertexCount(count + 1);
        for (int i = 0; i < count; i++)
        {
            tracer.SetPosition(i, points[i * TracerStep].location);
        }
        // The line ends at the ball.
        tracer.SetPosition(count, transform.position);
    }

    /// <summary>
    /// Gives the ball a best-shot marker with the player's number, hidden until ShowMarker.
    /// </summary>
    public void SetupMarker(int playerNumber)
    {
        if (marker == null)
        {
            marker = NGUITools.AddChild(gameObject, Resources.Load(MarkerPrefab) as GameObject);
        }
        marker.GetComponent<BallMarkerNGUI>().SetUp(transform, playerNumber);
        marker.SetActive(false);
    }

    public void ShowMarker()
    {
        if (marker != null)
        {
            marker.SetActive(true);
        }
    }

    public void HideMarker()
    {
        if (marker != null)
        {
            marker.SetActive(false);
        }
    }
}
