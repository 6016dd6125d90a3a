using UnityEngine;

/// <summary>
/// The range camera. Where the scene puts it, relative to the tee, is the view behind the golfer
/// (the user perspective), which follows the tee when it moves. It moves each frame according to its behaviour: down range, behind the flying
/// ball, at the landing spot, or looking at the pin from 45 degrees. A user override (the pause
/// menu's 45-degree view) holds until it is removed.
/// </summary>
public class CGolfCamera : MonoBehaviour
{
    public enum CAMERA_BEHAVIOR
    {
        CAMERA_STATIC_USER_PERSPECTIVE,
        CAMERA_STATIC_DOWNRANGE,
        CAMERA_FOLLOW_BEHIND_BALL,
        CAMERA_LAND_DYNAMIC,
        CAMERA_45_DEGREES,
        CAMERA_45_DEGREES_ZOOM,
        CAMERA_STATIC_CUT_BEHIND_BALL
    }

    // Offsets in metres: down range from the tee, behind the ball, beside the landing spot, from
    // the pin, behind the resting spot.
    public Vector3 downrangeOffset = new Vector3(20.0f, 8.0f, 160.0f);
    public Vector3 followOffset = new Vector3(0.0f, 2.0f, -8.0f);
    public Vector3 landingOffset = new Vector3(15.0f, 6.0f, 10.0f);
    public Vector3 degrees45Offset = new Vector3(0.0f, 45.0f, -45.0f);
    public Vector3 degrees45ZoomOffset = new Vector3(0.0f, 15.0f, -15.0f);
    public Vector3 cutBehindBallOffset = new Vector3(0.0f, 3.0f, -12.0f);

    private CAMERA_BEHAVIOR behavior = CAMERA_BEHAVIOR.CAMERA_STATIC_USER_PERSPECTIVE;
    private bool isOverridden;
    private GameObject target;
    private bool lookAtTarget;
    private bool cutLooksAtBall;
    private Vector3 cutPoint;

    private Vector3 userOffset;
    private Vector3 userEulerAngles;
    private GameObject tee;
    private GameObject pin;

    void Start()
    {
        tee = CManagerTrackedGameObjects.instance.FindGameObject("Prop_Tee");
        pin = CManagerTrackedGameObjects.instance.FindGameObject("PinManager");
        userOffset = transform.position - tee.transform.position;
        userEulerAngles = transform.eulerAngles;
    }

    public void SetCameraBehavior(CAMERA_BEHAVIOR newBehavior)
    {
        if (!isOverridden)
        {
            behavior = newBehavior;
        }
    }

    public void UserOverride(CAMERA_BEHAVIOR newBehavior)
    {
        isOverridden = true;
        behavior = newBehavior;
    }

    public void RemoveOverride()
    {
        isOverridden = false;
    }

    public void SetTarget(GameObject newTarget)
    {
        target = newTarget;
    }

    /// <summary>
    /// In the 45-degree views, look at the ball (true) rather than at the pin.
    /// </summary>
    public void LookAtTarget(bool look)
    {
        lookAtTarget = look;
    }

    /// <summary>
    /// A still camera behind the spot where the ball will rest, looking at the ball (true) or at
    /// that spot.
    /// </summary>
    public void SetBehaviorStaticCutBehindBall(bool lookAtBall, Vector3 restingPosition)
    {
        cutLooksAtBall = lookAtBall;
        cutPoint = restingPosition;
        SetCameraBehavior(CAMERA_BEHAVIOR.CAMERA_STATIC_CUT_BEHIND_BALL);
    }

    void LateUpdate()
    {
        Vector3 ballPosition = target != null ? target.transform.position : tee.transform.position;

        switch (behavior)
        {
            case CAMERA_BEHAVIOR.CAMERA_STATIC_USER_PERSPECTIVE:
                transform.position = tee.transform.position + userOffset;
                transform.eulerAngles = userEulerAngles;
                break;

            case CAMERA_BEHAVIOR.CAMERA_STATIC_DOWNRANGE:
                transform.position = tee.transform.position + downrangeOffset;
                transform.LookAt(ballPosition);
                break;

            case CAMERA_BEHAVIOR.CAMERA_FOLLOW_BEHIND_BALL:
                transform.position = ballPosition + followOffset;
                transform.LookAt(ballPosition);
                break;

            case CAMERA_BEHAVIOR.CAMERA_LAND_DYNAMIC:
                transform.position = GetLandingPosition() + landingOffset;
                transform.LookAt(ballPosition);
                break;

            case CAMERA_BEHAVIOR.CAMERA_45_DEGREES:
                transform.position = pin.transform.position + degrees45Offset;
                transform.LookAt(lookAtTarget ? ballPosition : pin.transform.position);
                break;

            case CAMERA_BEHAVIOR.CAMERA_45_DEGREES_ZOOM:
                transform.position = pin.transform.position + degrees45ZoomOffset;
                transform.LookAt(lookAtTarget ? ballPosition : pin.transform.position);
                break;

            case CAMERA_BEHAVIOR.CAMERA_STATIC_CUT_BEHIND_BALL:
                transform.position = cutPoint + cutBehindBallOffset;
                transform.LookAt(cutLooksAtBall ? ballPosition : cutPoint);
                break;
        }
    }

    /// <summary>
    /// Where the target ball's shot comes to rest; the ball itself before it is launched.
    /// </summary>
    private Vector3 GetLandingPosition()
    {
        CBall ball = target != null ? target.GetComponent<CBall>() : null;
        if (ball == null || ball.GetTrajectory() == null)
        {
            return target != null ? target.transform.position : tee.transform.position;
        }
        return ball.GetTrajectory().GetRestingPosition();
    }
}
