/*
 * Shows the latest shot's measurements on a set of dial widgets and arrows, plus average, distance
 * and offline readouts. SetPanels chooses the practice or challenge panels, binds the offline
 * dial, main distance dial and offline arrow to that mode's widgets, and initializes every dial's
 * range and title; it has to run before AnimateData, ResetDials or SetOfflineLabel, which use the
 * offline field. FixedUpdate polls flight storage on every physics step, manages the replay and
 * delete buttons in Practice, and writes rounded distances into the two distance dials.
 * AnimateData, the reset methods and the total/carry and spin-axis switches push flight data and
 * averages into the dials, and most of them forward the same switch to a sibling display.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class to handle basic operations of the Numeric Displays.
/// Loads themselves with necessary data during the constructor phase.
/// Sets numbers visible when called externally.
/// </summary>
public class NumericDisplays : MonoBehaviour
{
    /// <summary>
    /// Suffix passed to the launch angle and side angle dials in SetPanels.
    /// </summary>
    public const string DegreeSymbol = "°";
    /// <summary>
    /// Range passed with every distance and average dial update or animation.
    /// </summary>
    public const int maxYardage = 400;
    public const int sideAngleEuler = 60;
    public const int launchAngleEuler = 90;
    /// <summary>
    /// Range used when animating back spin and total spin, while SetPanels initializes both dials
    /// with 4000.
    /// </summary>
    public const int backSpinMaxCap = 10000;

    /// <summary>
    /// Set in Awake; other scripts, such as PauseMenu, reach the dials through it.
    /// </summary>
    public static NumericDisplays instance; //singleton

    [SerializeField]
    public NumericData backSpin;

    [SerializeField]
    public NumericData launchAngle;

    [SerializeField]
    public NumericData ballSpeed;

    [SerializeField]
    public NumericData clubSpeed;

    [SerializeField]
    public NumericData sideAngle;

    [SerializeField]
    public NumericData sideSpin;

    /// <summary>
    /// Only the starting value; SetPanels replaces it with practiceTotalYds or challengeTotalYds.
    /// </summary>
    [SerializeField]
    public NumericData mainDistanceDisplay;

    [SerializeField]
    public NumericData secondaryDistanceDisplay;

    [SerializeField]
    public NumericData avgTotal;

    [SerializeField]
    public NumericData avgCarry;

    [SerializeField]
    public NumericData totalSpin;

    [SerializeField]
    public NumericData spinAxis;

    /// <summary>
    /// Currently active offline variable. Gets assigned to either practiceOffline or challengeOffline.
    /// </summary>
    NumericData offline;

    [SerializeField]
    public NumericData practiceOffline;

    [SerializeField]
    public NumericData challengeOffline;

    [SerializeField]
    public NumericData practiceTotalYds;

    [SerializeField]
    public NumericData challengeTotalYds;

    [SerializeField]
    public ArrowAnimation sideSpinArrow;

    [SerializeField]
    public ArrowAnimation sideAngleArrow;

    /// <summary>
    /// Only the starting value; SetPanels replaces it with the practice or challenge offline arrow.
    /// </summary>
    [SerializeField]
    public ArrowAnimation offlineArrow;

    [SerializeField]
    public ArrowAnimation spinAxisArrow;

    public ArrowAnimation practiceOfflineArrow;

    public ArrowAnimation challengeOfflineArrow;

    [SerializeField]
    public ArcArrowAnimation launchArcArrow;

    [SerializeField]
    public ArcArrowAnimation sideAngleArcArrow;

    public GameObject[] practicePanels;

    public GameObject[] challengePanels;

    public UIButton deleteShotButton;

	bool shotReadyForDelete = false;

    public UIButton replayShotButton;

    public NumericDisplayStatic siblingNumericDisplay;

    public LineGraphManager lineGraphManager;

    /// <summary>
    /// Label parts are joined into titles, for example "TOTAL DISTANCE".
    /// </summary>
    string sTotal = "TOTAL";

    string sCarry = "CARRY";

    string sDistance = "DISTANCE";

    string sAvgTotal = "AVG TOTAL";

    string sAvgCARRY = "AVG CARRY";

    /// <summary>
    /// True puts carry plus roll on the main dial and carry on the secondary dial; SwitchToCarry
    /// swaps the two, and FixedUpdate applies the swap on its next step.
    /// </summary>
    bool isMainDistanceTotalDistance = true;

    /// <summary>
    /// Picks whether the single visible average widget shows the total or the carry average; the
    /// avgCarry widget stays hidden.
    /// </summary>
    bool isAvgTotalDisplay = true;
    
    /// <summary>
    /// Refreshed by FixedUpdate, AnimateData and SetPanels; DeleteCurrentShot deletes exactly this
    /// reference.
    /// </summary>
    TFlightData mostRecentFlight;

    /// <summary>
    /// Average snapshots that SetDisplayForAvg writes without animation when animation is not
    /// requested or not allowed.
    /// </summary>
    float lastKnownGoodAvgDistance;
    float lastKnownGoodAvgCarry;
    /// <summary>
    /// Set by AnimateData and cleared by ResetDials; decides whether SetDisplayForAvg animates
    /// fresh averages or writes the snapshot.
    /// </summary>
    bool animationIsRequested = false;

    public NumericData avgTotalDisplay { get { return avgTotal; } }

    public NumericData avgCarryDisplay { get { return avgCarry; } }

    /// <summary>
    /// Set through ForceDistanceDisplayZero; while true, FixedUpdate holds both distance dials at
    /// zero.
    /// </summary>
    bool totalDistanceVisualReset = false;

    /// <summary>
    /// Set last in NewSession and cleared by ResetDials, so the distance dials read zero from a new
    /// session until the next reset.
    /// </summary>
    bool _isNewSession = false;
    /// <summary>
    /// The first instance wins; a later one destroys only this component, not its GameObject.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    void Start()
    {
        siblingNumericDisplay.Initialize();
        lineGraphManager.Initialize();
    }

    /// <summary>
    /// The replay and delete buttons are updated only in Practice; in other game types they keep
    /// their state unless storage has no flight.
    /// </summary>
    void FixedUpdate()
    {
        mostRecentFlight = CFlightDataStorage.instance.GetMostRecentFlight();

        if (mostRecentFlight != null)
        {
            if (CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.Practice)
            {
                if (mostRecentFlight.isValid && CGameManager.instance.isReplayReady)
                {
                    replayShotButton.gameObject.SetActive(true);
                    replayShotButton.isEnabled = true;

					// Inside this branch the delete button is only switched on, never off.
					if (CFlightDataStorage.instance.IsLastFlightOk)
					{
						ToggleDeleteShot(true);
					}
                }
                else
                {
                    replayShotButton.gameObject.SetActive(false);
                    replayShotButton.isEnabled = false;

                    ToggleDeleteShot(false);
                }
            }
        }
        else
        {
            replayShotButton.gameObject.SetActive(false);
            replayShotButton.isEnabled = false;

            ToggleDeleteShot(false);
            // Returning here leaves the distance dials at whatever they last showed.
            return;
        }

        if (totalDistanceVisualReset || _isNewSession)
        {
            mainDistanceDisplay.UpdateData(0f, maxYardage);
            secondaryDistanceDisplay.UpdateData(0f, maxYardage);
        }
        else
        {
            // Each part is rounded before summing: carry 150.6 and roll 10.6 become 151 and 11, so
            // the total reads 162, while rounding the raw 161.2 would give 161.
            float carry = YardsConverter.Instance.GetDistance(mostRecentFlight.carry);
            float roll = YardsConverter.Instance.GetDistance(mostRecentFlight.roll);
            float roundedCarry = Mathf.RoundToInt(carry);
            float roundedRoll = Mathf.RoundToInt(roll);

            if (isMainDistanceTotalDistance)
            {
                mainDistanceDisplay.UpdateData(roundedCarry + roundedRoll, maxYardage);
                secondaryDistanceDisplay.UpdateData(roundedCarry, maxYardage);
            }
            else
            {
                mainDistanceDisplay.UpdateData(roundedCarry, maxYardage);
                secondaryDistanceDisplay.UpdateData(roundedCarry + roundedRoll, maxYardage);
            }
        }
    }

    /// <summary>
    /// Animate NumericDisplay to the most recent flight data.
    /// </summary>
    public void AnimateData()
    {
        // Set before the null check, so later SetDisplayForAvg calls animate even when there is no
        // flight yet.
        animationIsRequested = true;
        mostRecentFlight = CFlightDataStorage.instance.GetMostRecentFlight();

        if (mostRecentFlight == null)
        {
            return;
        }

        backSpin.AnimateData(mostRecentFlight.backSpin, backSpinMaxCap);
        totalSpin.AnimateData(mostRecentFlight.totalSpin, backSpinMaxCap);
        launchAngle.AnimateData(mostRecentFlight.launchAngle, launchAngleEuler);

		float speedMPH = YardsConverter.Instance.GetSpeed(mostRecentFlight.totalSpeedMPH);
		
        // The speed dials animate against 250, while SetPanels initializes them with 150.
        ballSpeed.AnimateData(speedMPH, 250);

		float clubSpeedMph = YardsConverter.Instance.GetSpeed(mostRecentFlight.clubSpeed);
		
        clubSpeed.AnimateData(clubSpeedMph, 250);

        sideAngle.AnimateData(mostRecentFlight.side, sideAngleEuler, 1.5f, true);
        sideSpin.AnimateData(mostRecentFlight.sideSpin, 5000, 200, true);
        spinAxis.AnimateData(mostRecentFlight.spinAxis, 360, 3, true);

        // The snapshot is taken first; SetDisplayForAvg then animates straight from storage
        // because the flag is set, and the snapshot serves later calls that skip animation.
        lastKnownGoodAvgDistance = CFlightDataStorage.instance.GetAVGTotalDistance();
        lastKnownGoodAvgCarry = CFlightDataStorage.instance.GetAVGTotalCarry();
        SetDisplayForAvg();

		// The dial gets the absolute distance, as in SetOfflineLabel; the arrow below gets the
		// signed value, which carries the side.
		float offlineYards = YardsConverter.Instance.GetDistance(mostRecentFlight.offline);
		
        // offline is only assigned in SetPanels, so SetPanels must run before this or the call
        // fails on a null field. Like SetOfflineLabel, the dial shows the absolute distance; the
        // side is carried by the arrow.
        offline.AnimateData(Mathf.Abs(offlineYards), 500);

        // Hidden arrows are skipped and keep the state Init gave them.
        if (sideSpinArrow.transform.gameObject.activeInHierarchy)
        {
            sideSpinArrow.AnimateArrow(mostRecentFlight.sideSpin, 200, true);
        }

        if (spinAxisArrow.transform.gameObject.activeInHierarchy)
        {
            // The spin axis arrow receives the negated value, while its dial receives it
            // unchanged.
            spinAxisArrow.AnimateArrow(-mostRecentFlight.spinAxis, 3, true);
        }

        if (sideAngleArrow.transform.gameObject.activeInHierarchy)
        {
            sideAngleArrow.AnimateArrow(mostRecentFlight.side, 1.5f, true);
        }

        if (offlineArrow.transform.gameObject.activeInHierarchy)
        {
			offlineArrow.AnimateArrow(YardsConverter.Instance.GetDistance(mostRecentFlight.offline));
        }

        if (offline != null)
        {
            // Rebuilds the line graph from this flight, then draws it.
            lineGraphManager.CreateLineGraph(mostRecentFlight);
            DrawLines();
        }
    }

    /// <summary>
    /// Also moves the average widget to the total average through UpdateAvg.
    /// </summary>
    public void SwitchToTotal()
    {
        isMainDistanceTotalDistance = true;
        mainDistanceDisplay.SetTitle(sTotal + " " + sDistance);
        secondaryDistanceDisplay.SetTitle(sCarry);
        siblingNumericDisplay.SwitchToTotal();
        UpdateAvg(true);
    }

    public void SwitchToCarry()
    {
        isMainDistanceTotalDistance = false;
        mainDistanceDisplay.SetTitle(sCarry + " " + sDistance);
        secondaryDistanceDisplay.SetTitle(sTotal);
        siblingNumericDisplay.SwitchToCarry();
        UpdateAvg(false);
    }

    void UpdateAvg(bool switchToTotal)
    {
        isAvgTotalDisplay = switchToTotal;
        SetDisplayForAvg();
    }

    // switch to average, and make it the total
    public void UpdateCurrentAvg()
    {
        SetDisplayForAvg();

        if (mostRecentFlight != null)
        {
            // ball speed
			float mph = YardsConverter.Instance.GetSpeed(mostRecentFlight.totalSpeedMPH);
            ballSpeed.AnimateData(mph, 250);

            // club speed
			float clubMph = YardsConverter.Instance.GetSpeed(mostRecentFlight.clubSpeed);

            clubSpeed.AnimateData(clubMph, 250);
        }

        siblingNumericDisplay.UpdateCurrentAvg();
    }

    // Changes the text label on the offline gadget.
    public void SetOfflineLabel()
    {
        // update the offline and offline listeners.
        if (offline && mostRecentFlight != null)
        {
			float offlineYards = YardsConverter.Instance.GetDistance(mostRecentFlight.offline);
			
            offline.UpdateData(Mathf.Abs(offlineYards), 500);
        }

        if (offlineArrow && mostRecentFlight != null)
        {
			float offlineYards = YardsConverter.Instance.GetDistance(mostRecentFlight.offline);
			
            if (offlineArrow.transform.gameObject.activeInHierarchy)
            {
                offlineArrow.AnimateArrow(offlineYards);
            }
        }

    }

    public void DrawLines()
    {
        lineGraphManager.DrawLines();
    }

	// resets the dial to zero before new graph is put in
	public void ResetDials(bool resetAvgDisplays)
	{
		// The averages are written from a fresh snapshot without animation, then AnimateData
		// animates them again; if storage is empty, AnimateData returns early and the snapshot
		// stays on screen.
		ResetDials();

		if (resetAvgDisplays)
		{
			lastKnownGoodAvgDistance = CFlightDataStorage.instance.GetAVGTotalDistance();
			lastKnownGoodAvgCarry = CFlightDataStorage.instance.GetAVGTotalCarry();
			SetDisplayForAvg(false);
		}
		
		AnimateData();
	}

    public void ResetDials()
    {
        // Clearing this lets FixedUpdate show real distances again.
        _isNewSession = false;
        animationIsRequested = false;

        backSpin.Reset();
        totalSpin.Reset();
        launchAngle.Reset();
        ballSpeed.Reset();
        clubSpeed.Reset();
        sideAngle.Reset();
        sideSpin.Reset();
        spinAxis.Reset();

        sideSpinArrow.Init();
        spinAxisArrow.Init();
        sideAngleArrow.Init();
        offlineArrow.Init();

        // Uses offline directly, so SetPanels must have run first.
        offline.Reset();
        mainDistanceDisplay.Reset();
        secondaryDistanceDisplay.Reset();
        // Only the visible average widget is reset; avgCarry is not.
        avgTotalDisplay.Reset();

        if (offline != null)
        {
            lineGraphManager.DisableAllLines();
        }
    }

    /// <summary>
    /// ResetDials clears _isNewSession, so the flag is set again at the end to keep the distance
    /// dials at zero.
    /// </summary>
    public void NewSession()
    {
        ResetDials();
        lineGraphManager.DeleteLines();

        replayShotButton.gameObject.SetActive(false);
        replayShotButton.isEnabled = false;

        ToggleDeleteShot(false);

        _isNewSession = true;
    }

    public void ForceDistanceDisplayZero(bool force)
    {
        totalDistanceVisualReset = force;
    }

    /// <summary>
    /// SkillsAssessment shares the practice layout; a game type not listed leaves the previous
    /// panel state and bindings unchanged.
    /// </summary>
    public void SetPanels()
    {
        switch (CGameManager.instance.currentGameType)
        {
            case CGameManager.GAME_RULES_TYPE.Practice:
            case CGameManager.GAME_RULES_TYPE.SkillsAssessment:
                foreach (GameObject panel in challengePanels)
                {
                    panel.SetActive(false);
                }

                foreach (GameObject panel in practicePanels)
                {
                    panel.SetActive(true);
                }

                offline = practiceOffline;
                mainDistanceDisplay = practiceTotalYds;
                offlineArrow = practiceOfflineArrow;
                break;

            case CGameManager.GAME_RULES_TYPE.LongDrive:
            case CGameManager.GAME_RULES_TYPE.ClosestToPin:
            case CGameManager.GAME_RULES_TYPE.Bullseye:
                foreach (GameObject panel in practicePanels)
                {
                    panel.SetActive(false);
                }

                foreach (GameObject panel in challengePanels)
                {
                    panel.SetActive(true);
                }

                offline = challengeOffline;
                mainDistanceDisplay = challengeTotalYds;
                offlineArrow = challengeOfflineArrow;
                break;
        }

        mostRecentFlight = CFlightDataStorage.instance.GetMostRecentFlight();

        backSpin.Initialize(0, 4000, "BACK SPIN", "/ RPM", false, string.Empty);
        launchAngle.Initialize(0, launchAngleEuler, "LAUNCH ANGLE", "/ DEG", false, NumericDisplays.DegreeSymbol);
		ballSpeed.Initialize(0, 150, "BALL SPEED", "/ " + YardsConverter.Instance.GetUnits("MPH"), false, string.Empty);
        
		clubSpeed.Initialize(0, 150, "CLUB SPEED", "/ " + YardsConverter.Instance.GetUnits("MPH"), false, string.Empty);
        
		sideAngle.Initialize(0, sideAngleEuler, "SIDE ANGLE", "/ DEG", true, NumericDisplays.DegreeSymbol);
        sideSpin.Initialize(0, 5000, "SIDE SPIN", "/ RPM", true, string.Empty);
        spinAxis.Initialize(0, 360, "SPIN AXIS", "/ DEG", true, string.Empty);
        totalSpin.Initialize(0, 4000, "TOTAL SPIN", "/ RPM", false, string.Empty);

        mainDistanceDisplay.Initialize(0, maxYardage, sTotal + " " + sDistance, string.Empty, false, string.Empty);
        secondaryDistanceDisplay.Initialize(0, maxYardage, sCarry, string.Empty, false, string.Empty);

        avgTotal.Initialize(0, maxYardage, sAvgTotal, string.Empty, false, string.Empty);
        avgCarry.Initialize(0, maxYardage, sAvgCARRY, string.Empty, false, string.Empty);

        // Runs after both average widgets are initialized so the title and value set here are not
        // overwritten.
        SetDisplayForAvg();

		// The offline dial's title goes through YardsConverter.GetUnits, like the speed units.
		offline.Initialize(0, 500, YardsConverter.Instance.GetUnits("OFFLINE (yd)"), string.Empty, false, string.Empty);
    }

    public void ToggleAverageDisplay()
    {
        isAvgTotalDisplay = !isAvgTotalDisplay;
        SetDisplayForAvg();
    }

    /// <summary>
    /// Only stores the flag; the widget changes on the next SetDisplayForAvg call.
    /// </summary>
    public void SetAvgTotalDisplay(bool isTotalActive)
    {
        isAvgTotalDisplay = isTotalActive;
    }

    void SetDisplayForAvg()
    {
        SetDisplayForAvg(true);
    }

    /// <summary>
    /// Always shows avgTotal and hides avgCarry on both this and the sibling display; the choice
    /// between total and carry appears only in avgTotal's title and value.
    /// </summary>
    void SetDisplayForAvg(bool allowRequestedAnimation)
    {
        avgTotal.gameObject.SetActive(true);
        siblingNumericDisplay.avgTotalDisplay.gameObject.SetActive(true);

        avgCarry.gameObject.SetActive(false);
        siblingNumericDisplay.avgCarryDisplay.gameObject.SetActive(false);
        siblingNumericDisplay.SetAvgTotalDisplay(true);

        avgTotal.SetTitle(isAvgTotalDisplay ? sAvgTotal : sAvgCARRY);

        // After AnimateData the flag is true and the value animates from storage; ResetDials(true)
        // passes false, so the snapshot is written directly.
        if (allowRequestedAnimation && animationIsRequested)
        {
            avgTotal.AnimateData(isAvgTotalDisplay ? CFlightDataStorage.instance.GetAVGTotalDistance() : CFlightDataStorage.instance.GetAVGTotalCarry(), maxYardage);
        }
        else
        {
            avgTotal.UpdateData(isAvgTotalDisplay ? lastKnownGoodAvgDistance : lastKnownGoodAvgCarry, maxYardage);
        }
    }

    public void ReplayShot()
    {
        CGameManager.instance.RequestShotReplay();
    }

    /// <summary>
    /// Deletes the flight cached by the last poll, not a freshly queried one.
    /// </summary>
    public void DeleteCurrentShot()
    {
        CFlightDataStorage.instance.DeleteFlight(mostRecentFlight);
        ResetDisplayAfterDeleteShot();
    }

    /// <summary>
    /// Deletes the flights at indices 0 to count-1 of the returned list.
    /// </summary>
    public void DeleteCountOfShots(int count)
    {
        List<TFlightData> flights = CFlightDataStorage.instance.GetFlights();

        // Clamped to the list size: a count of 5 with 3 stored flights deletes 3; zero or a
        // negative count deletes none, but the display is still reset.
        int deleteCount = count < flights.Count ? count : flights.Count;

        // Counting down keeps the remaining lower indices valid if DeleteFlight removes from this
        // same list.
        for (int i = deleteCount - 1; i >= 0; --i)
        {
            CFlightDataStorage.instance.DeleteFlight(flights[i]);
        }

        ResetDisplayAfterDeleteShot();
    }

    /// <summary>
    /// Resets and re-animates this display's dials, redraws the graph lines, then resets the
    /// sibling and hides both delete buttons.
    /// </summary>
    public void ResetDisplayAfterDeleteShot()
    {
        ResetDials(true);

        DrawLines();
        siblingNumericDisplay.ResetDials(true);
        ToggleDeleteShot(false);
        siblingNumericDisplay.ToggleDeleteShot(false);
    }

    public void ToggleOnSpinAxisDials()
    {
        ToggleSpinAxis(true);

        siblingNumericDisplay.ToggleOnSpinAxisDials();
    }

    public void ToggleOnBallSpinDials()
    {
        ToggleSpinAxis(false);

        siblingNumericDisplay.ToggleOnBallSpinDials();
    }

    /// <summary>
    /// The two pairs are mutually exclusive; AnimateData then fills the dials that just became
    /// visible.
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
	/// Both activation and the component's enabled flag change together.
	/// </summary>
	public void ToggleDeleteShot(bool isActive)
	{
		deleteShotButton.gameObject.SetActive( isActive );
		deleteShotButton.enabled = isActive;
	}
}
