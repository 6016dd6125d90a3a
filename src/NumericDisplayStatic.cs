/*
 * Fills a set of dial widgets with the most recent shot from the shared flight store and keeps its
 * averages, delete button and titles in step with the companion NumericDisplays singleton. Awake
 * sets each dial's range and title. OnEnable and AnimateData sweep the dials to the latest
 * flight's values. FixedUpdate polls the store every physics step to refresh the two distance
 * readouts and the delete button. ResetDials clears dials, arrows and graph lines, and
 * DeleteCurrentShot removes a flight and rebuilds both this view and the companion one.
 */
using UnityEngine;

public class NumericDisplayStatic : MonoBehaviour
{
    /// <summary>
    /// Cap passed to every distance and average dial, both at Initialize and on each update.
    /// </summary>
    private const int maxYardage = 400;
    private const int sideAngleEuler = 60;
    /// <summary>
    /// Used as the animation cap for both back spin and total spin.
    /// </summary>
    private const int backSpinMaxCap = 10000;
    /// <summary>
    /// Assigned only in Initialize, not in Awake, so it stays null until Initialize has been
    /// called.
    /// </summary>
    public static NumericDisplayStatic instance;
    /// <summary>
    /// Title fragments joined with a space, e.g. sTotal and sDistance give "TOTAL DISTANCE", in
    /// Awake and in the Switch methods.
    /// </summary>
    string sTotal = "TOTAL";
    string sCarry = "CARRY";
    string sDistance = "DISTANCE";
    string sAvgTotal = "AVG TOTAL";
    string sAvgCARRY = "AVG CARRY";

    // Data Displays
    [SerializeField]
    NumericData backSpin;
    [SerializeField]
    NumericData launchAngle;
    [SerializeField]
    NumericData ballSpeed;
    [SerializeField]
    NumericData clubSpeed;
    [SerializeField]
    NumericData sideAngle;
    [SerializeField]
    NumericData sideSpin;
    [SerializeField]
    NumericData mainDistanceDisplay;
    [SerializeField]
    NumericData secondaryDistanceDisplay;
    [SerializeField]
    NumericData avgTotal;
    /// <summary>
    /// Read-only access to the average dials; this class reads the same properties from
    /// NumericDisplays.instance to mirror visibility.
    /// </summary>
    public NumericData avgTotalDisplay { get { return avgTotal; } }
    [SerializeField]
    NumericData avgCarry;
    public NumericData avgCarryDisplay { get { return avgCarry; } }
    [SerializeField]
    NumericData offline;
    [SerializeField]
    NumericData spinAxis;
    [SerializeField]
    NumericData totalSpin;

    // Arrows
    [SerializeField]
    public ArrowAnimation sideSpinArrow;
    [SerializeField]
    public ArrowAnimation sideAngleArrow;
    [SerializeField]
    public ArrowAnimation offlineArrow;
    [SerializeField]
    public ArrowAnimation spinAxisArrow;

    public UIButton deleteShotButton;
    public UILabel deleteButtonLabel;

    // Flight Data
    TFlightData mostRecentFlight;

    // Should only animate after a shot has been taken.
    bool animationIsRequested = false;

    // Initializer
    bool initialized = false;

    // Line Graph
    public LineGraphManager lineGraphManager;

    // Toggles
    bool isMainDistanceTotalDistance = true;
    /// <summary>
    /// Chooses which of the two average dials is visible; the value is also pushed to
    /// NumericDisplays in SetDisplayForAvg.
    /// </summary>
    bool isAvgTotalDisplay = true;

    // Avg
    float lastKnownGoodAvgDistance;
    /// <summary>
    /// Cached averages, shown without animation on the hidden dial or when no animation is
    /// requested; refreshed in AnimateData and in ResetDials(true).
    /// </summary>
    float lastKnownGoodAvgCarry;

    void Awake()
    {
        // The store may have no flight yet, so this can be null; FixedUpdate and AnimateData both
        // check for that.
        mostRecentFlight = CFlightDataStorage.instance.GetMostRecentFlight();

        backSpin.Initialize(0, backSpinMaxCap, "BACK SPIN", "RPM");
        launchAngle.Initialize(0, 180, "LAUNCH ANGLE", "DEG", false, "°");
        ballSpeed.Initialize(0, 150, "BALL SPEED", YardsConverter.Instance.GetUnits("MPH"));
        clubSpeed.Initialize(0, 150, "CLUB SPEED", YardsConverter.Instance.GetUnits("MPH"));
        sideAngle.Initialize(0, 70, "SIDE ANGLE", "DEG", true, "°");
        sideSpin.Initialize(0, 5000, "SIDE SPIN", "RPM", true);
        mainDistanceDisplay.Initialize(0, maxYardage, sTotal + " " + sDistance, "");
        secondaryDistanceDisplay.Initialize(0, maxYardage, sCarry, "");
        avgTotal.Initialize(0, maxYardage, sAvgTotal, "");
        avgCarry.Initialize(0, maxYardage, sAvgCARRY, "");
        spinAxis.Initialize(0, 360, "SPIN AXIS", "DEG", true);
        totalSpin.Initialize(0, 4000, "TOTAL SPIN", "RPM");
        // animationIsRequested is still false here, so both average dials just get the cached
        // values, which are zero at startup.
        SetDisplayForAvg();
        offline.Initialize(0, maxYardage, YardsConverter.Instance.GetUnits("OFFLINE (yd)"), "");

        ToggleDeleteShot(false);
        // Dims the delete label to 30% opacity.
        deleteButtonLabel.GetComponent<UIWidget>().alpha = 0.3f;

        ResetDials();

        // The flag starts true, so Awake takes SwitchToTotal, which also sets isAvgTotalDisplay
        // back to true.
        if (isMainDistanceTotalDistance)
        {
            SwitchToTotal();
        }
        else
        {
            SwitchToCarry();
        }
    }

    /// <summary>
    /// Each time the panel is shown the dials drop to zero and then sweep to the latest flight;
    /// with no flight AnimateData returns after the reset.
    /// </summary>
    void OnEnable()
    {
        ResetDials();
        AnimateData();
    }

    public void Initialize()
    {
        instance = this;
        lineGraphManager.Initialize();
    }
    public void ToggleAverageDisplay()
    {
        isAvgTotalDisplay = !isAvgTotalDisplay;
        SetDisplayForAvg();
    }
    /// <summary>
    /// Only stores the flag; visibility changes on the next SetDisplayForAvg call.
    /// </summary>
    public void SetAvgTotalDisplay(bool isTotalActive)
    {
        isAvgTotalDisplay = isTotalActive;
    }
    // Only used to update the most recent flight
    public void UpdateCurrentAvg()
    {
        // Refreshes the averages, with animation if one was requested, then re-animates the two
        // speed dials.
        SetDisplayForAvg(true);
        if (mostRecentFlight != null)
        {
            float ballSpeedMPH = YardsConverter.Instance.GetSpeed(mostRecentFlight.totalSpeedMPH);
            ballSpeed.AnimateData(ballSpeedMPH, 250);

            float clubspeedMPH = YardsConverter.Instance.GetSpeed(mostRecentFlight.clubSpeed);
            clubSpeed.AnimateData(clubspeedMPH, 250);
        }
    }
    void SetDisplayForAvg()
    {
        SetDisplayForAvg(true);
    }
    // Toggles the avg total & carry display
    void SetDisplayForAvg(bool allowRequestedAnimation)
    {
        avgTotal.gameObject.SetActive(isAvgTotalDisplay);
        NumericDisplays.instance.avgTotalDisplay.gameObject.SetActive(isAvgTotalDisplay);
        avgCarry.gameObject.SetActive(!isAvgTotalDisplay);
        NumericDisplays.instance.avgCarryDisplay.gameObject.SetActive(!isAvgTotalDisplay);
        NumericDisplays.instance.SetAvgTotalDisplay(isAvgTotalDisplay);
        if (allowRequestedAnimation && animationIsRequested)
        {
            if (isAvgTotalDisplay)
            {
                avgTotal.AnimateData(CFlightDataStorage.instance.GetAVGTotalDistance(), maxYardage);
                avgCarry.UpdateData(lastKnownGoodAvgCarry, maxYardage);
            }
            else
            {
                avgTotal.UpdateData(lastKnownGoodAvgDistance, maxYardage);
                avgCarry.AnimateData(CFlightDataStorage.instance.GetAVGTotalCarry(), maxYardage);
            }
        }
        else
        {
            avgTotal.UpdateData(lastKnownGoodAvgDistance, maxYardage);
            avgCarry.UpdateData(lastKnownGoodAvgCarry, maxYardage);
        }
    }

    /// <summary>
    /// Runs every physics step. The delete button is shown only when a flight exists, is valid and
    /// a replay is ready.
    /// </summary>
    void FixedUpdate()
    {
        mostRecentFlight = CFlightDataStorage.instance.GetMostRecentFlight();
        if (mostRecentFlight != null)
        {
            if (mostRecentFlight.isValid && CGameManager.instance.isReplayReady)
            {
                ToggleDeleteShot(true);
            }
            else
            {
                ToggleDeleteShot(false);
            }
        }
        else
        {
            ToggleDeleteShot(false);
            return;
        }
        // Distance
        float carryDistance = YardsConverter.Instance.GetDistance(mostRecentFlight.carry);
        float rollDistance = YardsConverter.Instance.GetDistance(mostRecentFlight.roll);

        // Carry and roll are rounded separately before summing, e.g. 150.4 and 10.4 give 150 + 10
        // = 160 rather than 161.
        float roundedCarryDistance = Mathf.RoundToInt(carryDistance);
        float roundedRollDistance = Mathf.RoundToInt(rollDistance);
        // Main and secondary readouts swap between total and carry depending on the mode chosen by
        // SwitchToTotal or SwitchToCarry.
        if (isMainDistanceTotalDistance)
        {
            mainDistanceDisplay.UpdateData((roundedCarryDistance + roundedRollDistance), maxYardage);
            secondaryDistanceDisplay.UpdateData(roundedCarryDistance, maxYardage);
        }
        else
        {
            mainDistanceDisplay.UpdateData(roundedCarryDistance, maxYardage);
            secondaryDistanceDisplay.UpdateData((roundedCarryDistance + roundedRollDistance), maxYardage);
        }

    }

    public void AnimateData()
    {
        // Set before the null check, so later SetDisplayForAvg calls animate even when there is no
        // flight.
        animationIsRequested = true;

        mostRecentFlight = CFlightDataStorage.instance.GetMostRecentFlight();
        if (mostRecentFlight == null)
        {
            return;
        }

        // Ball data
        backSpin.AnimateData(mostRecentFlight.backSpin, backSpinMaxCap);
        launchAngle.AnimateData(mostRecentFlight.launchAngle, NumericDisplays.launchAngleEuler);
        float ballSpeedMPH = YardsConverter.Instance.GetSpeed(mostRecentFlight.totalSpeedMPH);
        ballSpeed.AnimateData(ballSpeedMPH, 250);

        // Club data
        float clubSpeedMPH = YardsConverter.Instance.GetSpeed(mostRecentFlight.clubSpeed);
        clubSpeed.AnimateData(clubSpeedMPH, 250);

        // Side Angle
        sideAngle.AnimateData(mostRecentFlight.side, sideAngleEuler, 1.5f, true);

        // Side Spin
        sideSpin.AnimateData(mostRecentFlight.sideSpin, 5000, 200, true);

        // Total Spin
        totalSpin.AnimateData(mostRecentFlight.totalSpin, backSpinMaxCap);

        // Spin Axis
        spinAxis.AnimateData(mostRecentFlight.spinAxis, 360, 3f, true);

        // Averages are cached before SetDisplayForAvg so the hidden average dial shows current
        // values.
        lastKnownGoodAvgDistance = CFlightDataStorage.instance.GetAVGTotalDistance();
        lastKnownGoodAvgCarry = CFlightDataStorage.instance.GetAVGTotalCarry();
        SetDisplayForAvg();

        // Offline: the dial shows the absolute distance; the side is carried by the arrow.
        var offlineDistance = YardsConverter.Instance.GetDistance(mostRecentFlight.offline);
        offline.AnimateData(Mathf.Abs(offlineDistance), 500);

        // Animate arrows
        if (sideSpinArrow.transform.gameObject.activeInHierarchy)
            sideSpinArrow.AnimateArrow(mostRecentFlight.sideSpin, 200, true);

        if (sideAngleArrow.transform.gameObject.activeInHierarchy)
            sideAngleArrow.AnimateArrow(mostRecentFlight.side, 1.5f, true);

        if (offlineArrow.transform.gameObject.activeInHierarchy)
            offlineArrow.AnimateArrow(offlineDistance);

        // Spin axis is negated for the arrow, while the dial above receives the unsigned value.
        if (spinAxisArrow.transform.gameObject.activeInHierarchy)
            spinAxisArrow.AnimateArrow(-mostRecentFlight.spinAxis, 3f, true);

        // Create line graph data
        lineGraphManager.CreateLineGraph(mostRecentFlight);
        DrawLines();
    }

    /// <summary>
    /// Sets the average flag but does not call SetDisplayForAvg, so average visibility follows on
    /// the next call to it; FixedUpdate uses the distance mode on the next step.
    /// </summary>
    public void SwitchToTotal()
    {
        isMainDistanceTotalDistance = true;
        mainDistanceDisplay.SetTitle(sTotal + " " + sDistance);
        secondaryDistanceDisplay.SetTitle(sCarry);
        isAvgTotalDisplay = true;
    }
    public void SwitchToCarry()
    {
        isMainDistanceTotalDistance = false;
        mainDistanceDisplay.SetTitle(sCarry + " " + sDistance);
        secondaryDistanceDisplay.SetTitle(sTotal);
        isAvgTotalDisplay = false;
    }
    public void DrawLines()
    {
        lineGraphManager.DrawLines();
    }

    /// <summary>
    /// Resets everything, then optionally re-caches averages and writes them without animation,
    /// then replays the latest flight through AnimateData.
    /// </summary>
    public void ResetDials(bool resetAvgDisplays)
    {
        ResetDials();
        if (resetAvgDisplays)
        {
            lastKnownGoodAvgDistance = CFlightDataStorage.instance.GetAVGTotalDistance();
            lastKnownGoodAvgCarry = CFlightDataStorage.instance.GetAVGTotalCarry();
            SetDisplayForAvg(false);
        }
        AnimateData();
    }
    /// <summary>
    /// Clears animationIsRequested and zeroes every shot dial and arrow. The average dials and
    /// their cached values are left as they are.
    /// </summary>
    public void ResetDials()
    {
        animationIsRequested = false;
        backSpin.Reset();
        launchAngle.Reset();
        ballSpeed.Reset();
        clubSpeed.Reset();
        sideAngle.Reset();
        sideSpin.Reset();
        sideSpinArrow.Init();
        sideAngleArrow.Init();
        offlineArrow.Init();
        offline.Reset();
        spinAxis.Reset();
        totalSpin.Reset();
        spinAxisArrow.Init();
        mainDistanceDisplay.Reset();
        secondaryDistanceDisplay.Reset();
        lineGraphManager.DisableAllLines();
    }


    /// <summary>
    /// Hands the replay request to the game manager.
    /// </summary>
    public void ReplayShot()
    {
        CGameManager.instance.RequestShotReplay();
    }

    /// <summary>
    /// After deletion, ResetDials(true) re-reads the store, so the dials show whichever flight is
    /// now most recent. The same steps are mirrored on NumericDisplays. FixedUpdate re-evaluates
    /// the delete button on the next step.
    /// </summary>
    public void DeleteCurrentShot()
    {
        CFlightDataStorage.instance.DeleteFlight(mostRecentFlight);
        ResetDials(true);
        DrawLines();
        NumericDisplays.instance.ResetDials(true);
        NumericDisplays.instance.DrawLines();
        ToggleDeleteShot(false);
        NumericDisplays.instance.ToggleDeleteShot(false);
    }

    public void ToggleOnSpinAxisDials()
    {
        ToggleSpinAxis(true);
    }
    public void ToggleOnBallSpinDials()
    {
        ToggleSpinAxis(false);
    }
    /// <summary>
    /// Swaps the back spin and side spin pair for the spin axis and total spin pair, then
    /// re-animates so the newly visible dials and arrows get values.
    /// </summary>
    void ToggleSpinAxis(bool spinAxisOn)
    {
        backSpin.gameObject.SetActive(!spinAxisOn);
        sideSpin.gameObject.SetActive(!spinAxisOn);
        spinAxis.gameObject.SetActive(spinAxisOn);
        totalSpin.gameObject.SetActive(spinAxisOn);

        AnimateData();
    }
    /// <summary>
    /// Both hides the button object and disables the component.
    /// </summary>
    public void ToggleDeleteShot(bool isActive)
    {
        deleteShotButton.gameObject.SetActive(isActive);
        deleteShotButton.enabled = isActive;
    }
}
