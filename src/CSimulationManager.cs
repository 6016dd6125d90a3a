using UnityEngine;
using System;
using System.Collections.Generic;
using DalviRelWrapper;

/// <summary>
/// Turns the device's shot reports into ball flight. The flight is computed from the launch
/// values (ball speed, launch and side angles, back and side spin) by stepping a golf ball through
/// the air (gravity, drag and lift from its spin, in the wind and air density of the
/// WeatherManager), then rolling it out on the ground of the GrassManager. The scene's unit is the
/// metre: +z is down range from the tee, +x to the right, +y up; TFlightData holds yards.
/// </summary>
public class CSimulationManager : MonoBehaviour
{
    private const float BallMass = 0.04593f;      // kg
    private const float BallRadius = 0.02135f;    // m
    private const float BallArea = 0.001432f;     // m2, pi * radius * radius
    private const float Gravity = 9.81f;
    private const float TimeStep = 0.01f;         // s, also the spacing of the path points
    private const float MaxFlightSeconds = 30.0f;
    // Drag and lift coefficients as functions of the spin factor S = radius * spin / air speed.
    private const float DragBase = 0.21f;
    private const float DragPerSpinFactor = 0.30f;
    private const float LiftScale = 0.42f;
    private const float LiftExponent = 0.4f;
    private const float SpinDecaySeconds = 25.0f;
    // How much back spin left at landing checks the roll, per rpm.
    private const float RollSpinCheck = 0.6f / 10000.0f;
    // The grass's slowing of a rolling ball that grows with its speed, per second.
    private const float RollingDrag = 0.3f;
    private const float RpmToRadiansPerSecond = 0.10471976f;
    private const float MetersToYards = 1.09361f;
    private const float MetersPerSecondToMph = 2.23694f;

    public static CSimulationManager instance;

    public bool ballLaunched;
    public bool isSimulationComplete;
    /// <summary>
    /// Shots are launched with the on-screen launch button instead of the device.
    /// </summary>
    public bool doSimulatedButtonShot;
    /// <summary>
    /// Seconds until the ball in play comes to rest.
    /// </summary>
    public float timeLeft;

    // Tracer colours by club, in the order of ClubPopUp's colour dots.
    private static readonly Color[] tracerColors =
    {
        Color.white, new Color(1.0f, 0.5f, 0.0f), Color.green, new Color(0.0f, 0.5f, 1.0f), Color.yellow, new Color(1.0f, 0.0f, 1.0f)
    };

    private Security.SecurityWrapperService device;
    private CBall currentBall;
    private GameObject tee;
    private string clubName = "UNDEFINED";
    private bool isLefty;
    private bool ballTracerHasColor;
    // Clubs hit this session and the tracer colour each got, by first use.
    private Dictionary<string, int> clubTracerColorIndex = new Dictionary<string, int>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        tee = CManagerTrackedGameObjects.instance.FindGameObject("Prop_Tee");
        device = Security.SecurityWrapperService.Instance;
        device.OnShotReport += OnShotReport;
    }

    void OnDestroy()
    {
        if (device != null)
        {
            device.OnShotReport -= OnShotReport;
        }
    }

    void Update()
    {
        if (!ballLaunched || isSimulationComplete)
        {
            return;
        }

        timeLeft = Mathf.Max(timeLeft - Time.deltaTime, 0.0f);
        if (currentBall == null || currentBall.hasBallStopped)
        {
            isSimulationComplete = true;
            if (TargetPracticeController.Instance != null)
            {
                TargetPracticeController.Instance.BallEndedFlight();
            }
        }
    }

    /// <summary>
    /// A shot from the device: flies the ball on the tee, stores the shot, and adds it to the
    /// current activity. Dropped while no ball waits on the tee.
    /// </summary>
    private void OnShotReport(RIPESpeedParamsType speed, RIPESpinParamsType spin, RIPEFlightParamsType flight)
    {
        if (currentBall == null || currentBall.GetTrajectory() != null)
        {
            AppLog.Log("CSimulationManager: shot dropped, no ball on the tee", true);
            return;
        }
        if (speed.totalSpeed <= 0.0f)
        {
            AppLog.Log("CSimulationManager: shot dropped, no ball speed", true);
            return;
        }

        TFlightData data = ComputeFlight(currentBall.transform.position, speed.totalSpeed, speed.launchAngle, speed.horizontalAngle, spin.backSpin, spin.sideSpin);
        data.clubName = clubName;
        data.isLefty = isLefty;
        data.timeOfHit = DateTime.Now;
        data.smashFactor = GetSmashFactor(clubName);
        data.clubSpeed = data.totalSpeedMPH / data.smashFactor;
        data.ballRigidBody = currentBall.GetComponent<Rigidbody>();

        if (!clubTracerColorIndex.ContainsKey(clubName))
        {
            clubTracerColorIndex[clubName] = clubTracerColorIndex.Count;
        }
        currentBall.tracerColor = ballTracerHasColor ? tracerColors[GetTracerColorIndex(clubName) % tracerColors.Length] : Color.white;
        currentBall.SetNewTracerMaterial(ApplicationDataManager.instance.GetTracerMaterialByColor(currentBall.tracerColor));

        CFlightDataStorage.instance.AddFlight(data);
        // Also gives the flight its shot id.
        SessionAndActivityManager.Instance.AddShot(data);

        LaunchCurrentBall(data);
    }

    /// <summary>
    /// Flies the ball on the tee along a stored shot again, in the first ball's tracer colour.
    /// </summary>
    public void ReplayShot(TFlightData data)
    {
        currentBall.tracerColor = data.ballRigidBody.GetComponent<CBall>().tracerColor;
        LaunchCurrentBall(data);
    }

    private void LaunchCurrentBall(TFlightData data)
    {
        currentBall.Launch(data);
        ballLaunched = true;
        isSimulationComplete = false;
        timeLeft = data.trajectory[data.trajectory.Count - 1].time;
    }

    /// <summary>
    /// The ball on the tee: the one already there if it has not flown yet, else a new one. The
    /// ball before it stays where it came to rest.
    /// </summary>
    public CBall GetNewBall()
    {
        if (currentBall != null && currentBall.GetTrajectory() == null)
        {
            currentBall.transform.position = tee.transform.position;
            return currentBall;
        }

        if (currentBall != null)
        {
            currentBall.name = "Prop_Ball::Old";
        }

        GameObject ballObject = new GameObject();
        ballObject.name = "Prop_Ball::New";
        ballObject.transform.position = tee.transform.position;
        ballObject.AddComponent<Rigidbody>().isKinematic = true;
        // For the practice greens' trigger zones.
        ballObject.AddComponent<SphereCollider>().radius = BallRadius;
        currentBall = ballObject.AddComponent<CBall>();

        ballLaunched = false;
        isSimulationComplete = false;
        return currentBall;
    }

    public void DestroyBall(CBall ball)
    {
        if (ball == null)
        {
            return;
        }
        if (ball == currentBall)
        {
            currentBall = null;
        }
        // At once, so that the callers' checks for a destroyed ball hold right after this call.
        DestroyImmediate(ball.gameObject);
    }

    /// <summary>
    /// Ready for the next shot.
    /// </summary>
    public void ResetScene()
    {
        ballLaunched = false;
        isSimulationComplete = false;
    }

    /// <summary>
    /// Sets the club of the next shots; true if it is another club than before.
    /// </summary>
    public bool SetClubData(string name)
    {
        bool changed = name != clubName;
        clubName = name;
        return changed;
    }

    public bool CheckClubUsed(string name)
    {
        return clubTracerColorIndex.ContainsKey(name);
    }

    public int GetTracerColorIndex(string name)
    {
        int index;
        return clubTracerColorIndex.TryGetValue(name, out index) ? index : 0;
    }

    public void UpdateHMPlayerHandedness(bool isLeftHanded)
    {
        isLefty = isLeftHanded;
    }

    /// <summary>
    /// Whether tracers take their club's colour (true) or are all white.
    /// </summary>
    public void SetBallTracerHasColor(bool hasColor)
    {
        ballTracerHasColor = hasColor;
    }

    /// <summary>
    /// Distance between two points on the ground, in yards (heights are left out).
    /// </summary>
    public float CalculateDistanceYards(Vector3 from, Vector3 to)
    {
        float dx = to.x - from.x;
        float dz = to.z - from.z;
        return Mathf.Sqrt(dx * dx + dz * dz) * MetersToYards;
    }

    /// <summary>
    /// The flight of a ball hit from start: speed in m/s, angles in degrees (side angle + = right),
    /// spins in rpm (side spin + = curving right).
    /// </summary>
    private TFlightData ComputeFlight(Vector3 start, float speed, float launchAngle, float horizontalAngle, float backSpin, float sideSpin)
    {
        float airDensity = WeatherManager.instance.GetAirDensity();
        Vector3 wind = WeatherManager.instance.GetWindVelocity();

        float azimuth = horizontalAngle * Mathf.Deg2Rad;
        float elevation = launchAngle * Mathf.Deg2Rad;
        Vector3 forward = new Vector3(Mathf.Sin(azimuth), 0.0f, Mathf.Cos(azimuth));
        Vector3 right = new Vector3(Mathf.Cos(azimuth), 0.0f, -Mathf.Sin(azimuth));
        Vector3 up = new Vector3(0.0f, 1.0f, 0.0f);

        Vector3 velocity = (forward * Mathf.Cos(elevation) + up * Mathf.Sin(elevation)) * speed;
        // Back spin turns about the ball's left-right axis so that it lifts; side spin about the
        // vertical so that it curves to the right when positive.
        Vector3 spin = (right * -backSpin + up * sideSpin) * RpmToRadiansPerSecond;

        List<TFlightPoint> points = new List<TFlightPoint>();
        points.Add(new TFlightPoint(start, 0.0f));
        Vector3 position = start;
        float time = 0.0f;
        float highest = start.y;

        while (time < MaxFlightSeconds)
        {
            Vector3 currentSpin = spin * Mathf.Exp(-time / SpinDecaySeconds);
            Vector3 air = velocity - wind;
            float airSpeed = air.magnitude;
            float spinFactor = BallRadius * currentSpin.magnitude / airSpeed;
            float drag = DragBase + DragPerSpinFactor * spinFactor;
            float lift = LiftScale * Mathf.Pow(spinFactor, LiftExponent);
            float pressure = 0.5f * airDensity * BallArea * airSpeed * airSpeed / BallMass;

            Vector3 acceleration = air * (-pressure * drag / airSpeed) - up * Gravity;
            Vector3 magnus = Cross(currentSpin, air);
            if (magnus.magnitude > 0.0f)
            {
                acceleration = acceleration + magnus.normalized * (pressure * lift);
            }

            Vector3 previous = position;
            velocity = velocity + acceleration * TimeStep;
            position = position + velocity * TimeStep;
            time += TimeStep;

            if (position.y < start.y && velocity.y < 0.0f)
            {
                // Lands between the two steps: cut the step where it crosses the ground.
                float part = (previous.y - start.y) / (previous.y - position.y);
                position = Vector3.Lerp(previous, position, part);
                position.y = start.y;
                time -= TimeStep * (1.0f - part);
                points.Add(new TFlightPoint(position, time));
                break;
            }
            highest = Mathf.Max(highest, position.y);
            points.Add(new TFlightPoint(position, time));
        }

        Vector3 landing = position;
        float landingTime = time;
        Vector3 groundVelocity = new Vector3(velocity.x, 0.0f, velocity.z);
        float descent = Mathf.Atan2(-velocity.y, groundVelocity.magnitude) * Mathf.Rad2Deg;

        // Roll: the bounce keeps part of the speed along the ground, less the steeper the ball
        // comes down and the more back spin it still has; then the grass slows it, the faster it
        // rolls the harder.
        float spinLeft = backSpin * Mathf.Exp(-landingTime / SpinDecaySeconds);
        float spinCheck = Mathf.Clamp(1.0f - spinLeft * RollSpinCheck, 0.1f, 1.3f);
        float rollSpeed = groundVelocity.magnitude * GrassManager.instance.bounceFactor * Mathf.Max(1.0f - descent / 90.0f, 0.0f) * spinCheck;
        float deceleration = GrassManager.instance.rollDeceleration;
        Vector3 rollDirection = groundVelocity.magnitude > 0.0f ? groundVelocity.normalized : forward;
        while (rollSpeed > 0.0f)
        {
            rollSpeed = Mathf.Max(rollSpeed - (deceleration + RollingDrag * rollSpeed) * TimeStep, 0.0f);
            position = position + rollDirection * (rollSpeed * TimeStep);
            time += TimeStep;
            points.Add(new TFlightPoint(position, time));
        }

        Vector3 rest = points[points.Count - 1].location;
        float carry = CalculateDistanceYards(start, landing);

        TFlightData data = new TFlightData();
        data.totalSpeedMPH = speed * MetersPerSecondToMph;
        data.launchAngle = launchAngle;
        data.side = horizontalAngle;
        data.horizontalAngle = horizontalAngle;
        data.backSpin = backSpin;
        data.sideSpin = sideSpin;
        data.totalSpin = Mathf.Sqrt(backSpin * backSpin + sideSpin * sideSpin);
        data.spinAxis = Mathf.Atan2(sideSpin, backSpin) * Mathf.Rad2Deg;
        data.carry = carry;
        data.roll = CalculateDistanceYards(start, rest) - carry;
        data.offline = (rest.x - start.x) * MetersToYards;
        data.maxHeight = (highest - start.y) * MetersToYards;
        data.descentAngle = descent;
        data.travelTime = landingTime;
        data.trajectory = points;
        data.isValid = true;
        return data;
    }

    private static Vector3 Cross(Vector3 a, Vector3 b)
    {
        return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    /// <summary>
    /// Ball speed over club speed typical of the club's type; the device measures the ball only.
    /// </summary>
    private static float GetSmashFactor(string name)
    {
        switch (Club.GetTypeFromID(Club.GetClubIDFromName(name)))
        {
            case "Driver": return 1.48f;
            case "Wood": return 1.45f;
            case "Hybrid": return 1.40f;
            case "Iron": return 1.33f;
            case "Wedge": return 1.22f;
            case "Sand Wedge": return 1.18f;
            case "Putter": return 1.0f;
            default: return 1.40f;
        }
    }
}
