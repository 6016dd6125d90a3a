/*
 * Builds the statistics screen: count and hour totals for practice, challenge and overall
 * activity, plus a weeks or months axis of labels, grid lines and backgrounds, with StatsGraph
 * drawing activity counts over it. openStats is the redraw entry point: it destroys everything
 * spawned last time and loads the records for the first selected toggle into unsortedList.
 * SpawnWeeks or SpawnMonths then counts records per period, spawns the axis objects and passes one
 * point per period to DrawGraphViaPoints. ToggleStatsView decides which view is drawn and calls
 * ChangeToWeeks or ChangeToMonths, so ToggleStatsView.Instance must exist before openStats runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// This should really be split into multiple managers but due to time constraints we are placing all of this together.
/// Apologies in advance to the devs who are editing this file for other features besides Stats.
/// </summary>
public class StatsManager : MonoBehaviour
{
    private static StatsManager instance = null;

    public static StatsManager Instance()
    {
        return instance;
    }

    /// <summary>
    /// The first instance to wake becomes the shared one; later instances are not destroyed but are
    /// never returned, and Instance() is null until some Awake has run.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    #region "Time to have fun! This graph script is under here!"
    /// <summary>
    /// Axis width in local units: weeks split it into five slots of 352, and eight month slots of a
    /// fixed 220 also fill it exactly.
    /// </summary>
    public const int xWidth = 1760;
    public const int numWeeksToShow = 5;
    public const int numMonthsToDisplay = 8;

    public StatsGraph graph;

    /// <summary>
    /// Parent for every spawned label, grid line and background; each copy is placed at its
    /// template's local position plus an x offset.
    /// </summary>
    public Transform spawnParent;

    /// <summary>
    /// Templates cloned by the Create helpers and by SpawnMonths; the templates themselves are
    /// never moved.
    /// </summary>
    public GameObject line;
    public GameObject lineLabel;
    public GameObject xAxisBG;
    public GameObject xAxisLabel;

    /// <summary>
    /// openStats checks these in order, so if more than one is on, practice wins over challenge and
    /// challenge over overall.
    /// </summary>
    public UIToggle practiceToggle;
    public UIToggle challengeToggle;
    public UIToggle overallToggle;

	/// <summary>
	/// Each array needs at least two labels: index 0 shows the activity count, index 1 the hours.
	/// </summary>
	public UILabel[] practiceLabel;
    public UILabel[] challengeLabels;
    public UILabel[] overallLabels;

    #region y label value gui
    /// <summary>
    /// Label i shows (i + 1) steps of the current maximum, as set by UpdateYAxisLabels.
    /// </summary>
    public UILabel[] YAxisLabels;
    #endregion

    List<DataPoint> overallPoints = new List<DataPoint>();
    List<DataPoint> practicePoints = new List<DataPoint>();
    List<DataPoint> challengePoints = new List<DataPoint>();

    /// <summary>
    /// Records for the selected category; replaced on each openStats and read by
    /// GetCountOfActivitiesForPeriod.
    /// </summary>
    List<DataPoint> unsortedList = new List<DataPoint>();

	float practiceTime = 0;
	float challengeTime = 0;

    /// <summary>
    /// Indexed with Month - 1, since DateTime months run from 1 to 12.
    /// </summary>
    readonly string[] months = new string[] {"JAN", "FEB", "MARCH", "APRIL", "MAY", "JUNE", "JULY", "AUG", "SEPT", "OCT", "NOV", "DEC"};

    /// <summary>
    /// Every object spawned for the axes, kept so ClearGraphObjects can destroy it before the next
    /// redraw.
    /// </summary>
    List<GameObject> objectList = new List<GameObject>();

    public void ChangeToMonths()
    {
        // Without a current profile, the toggle totals are left as they are and only the graph is
        // rebuilt.
        if (ApplicationDataManager.instance.currentPlayerProfile == null)
        {        
            openStats();
            return;
        }

        ChangeLabels(StatsView.Months);
    }

    public void ChangeToWeeks()
    {
        if (ApplicationDataManager.instance.currentPlayerProfile == null)
        {        
            openStats();
            return;
        }
        ChangeLabels(StatsView.Weeks);
    }

    public void ChangeLabels(StatsView statsView)
    {
        if (statsView == StatsView.Weeks) {
			SetActivityValuesToScreenByWeek ();
        }
        else
        {
			SetActivityValuesToScreenByWeek ();
        }
        // openStats redraws for ToggleStatsView's current view, not for statsView, so the two must
        // agree when this is called directly.
        openStats();
    }

    void SetActivityValuesToScreenByWeek()
    {
        DataSummary practice = DatabaseManager.GetActivitiesReportForPractice();
        // Time is divided by 3600 before display, so 7200 shows as 2; the returned DataSummary is
        // modified in place.
        practice.Time = practice.Time / 3600;
		SetToggleLabel (practice, practiceLabel, true);

        DataSummary challenge = DatabaseManager.GetActivitiesReportForNonPractice();
        challenge.Time = challenge.Time / 3600;
		SetToggleLabel (challenge, challengeLabels, true);
        
		// Overall is the sum of the two already-divided summaries, so all three totals are in the
		// same unit.
		DataSummary overall = new DataSummary {
			Time = practice.Time + challenge.Time,
			Count = practice.Count + challenge.Count
		};
		SetToggleLabel (overall, overallLabels, true);
    }

	void SetToggleLabel(DataSummary data, UILabel[] labels, bool wholeHours)
    {
        // Labels are reset first, so a null summary shows zeros instead of stale values.
        labels[0].text = "0";
        labels[1].text = "0";

		if (data == null) {
			return;
		}

		// Every call in this class passes true; the other branch clamps negatives to 0 and applies
		// the 3600 division itself.
		if (wholeHours) {
			labels [0].text = data.Count.ToString ();
			labels [1].text = Mathf.RoundToInt(data.Time).ToString ();
		} else {
			labels [0].text = Mathf.Max (0, data.Count).ToString ();
			labels [1].text = Mathf.RoundToInt(Mathf.Max (0, data.Time / 3600)).ToString ();
		}
    }

    public void openStats()
    {
        // Clearing comes first so axis objects from the previous view never overlap the new ones;
        // if no toggle is on, the axis stays empty.
        ClearGraphObjects();
        if (practiceToggle.value)
        {
            unsortedList = DatabaseManager.GetReportForPractice().ToList();

            if (ToggleStatsView.Instance.CurrentView == StatsView.Weeks) {
                SpawnWeeks();
            } else if (ToggleStatsView.Instance.CurrentView == StatsView.Months) {
                SpawnMonths();
            }
        }
        else if (challengeToggle.value)
        {
            unsortedList = DatabaseManager.GetReportForChallenge().ToList();

            if (ToggleStatsView.Instance.CurrentView == StatsView.Weeks) {
                SpawnWeeks();
            } else if (ToggleStatsView.Instance.CurrentView == StatsView.Months) {
                SpawnMonths();
            }
        }
        else if (overallToggle.value)
        {
            unsortedList = DatabaseManager.GetReportForAll().ToList();

            if (ToggleStatsView.Instance.CurrentView == StatsView.Weeks) {
                SpawnWeeks();
            } else if (ToggleStatsView.Instance.CurrentView == StatsView.Months) {
                SpawnMonths();
            }
        }
    }

    public void SpawnWeeks()
    {
        // Integer arithmetic: 1760 / 5 = 352 per week, and 176 for half a slot.
        var xDistance = xWidth / numWeeksToShow;
        var halfXDist = xDistance / 2;
        var numberOfWeeksToShow = numWeeksToShow;
        var points = new List<Vector2>();
        DateTime endDate = DateTime.Now;
        // The newest bucket runs from startDate up to now; each pass then steps both ends back
        // seven days, so the buckets stay contiguous.
        DateTime startDate = endDate.StartOfWeek(DayOfWeek.Monday);

        while (numberOfWeeksToShow > 0)
        {
            int count = GetCountOfActivitiesForPeriod(startDate, endDate);

			Debug.Log (string.Format("{0} {1} ({2})", months[startDate.Month - 1], startDate.Day, count));
            // Slots count down from 5 on the right to 1 on the left, and each label sits at its
            // slot centre: 5 × 352 - 176 = 1584 for the newest week, 176 for the oldest.
            CreateXAxisLabel(numberOfWeeksToShow * xDistance - halfXDist, string.Format("{0} {1}", months[startDate.Month - 1], startDate.Day));

			// x is the slot number, not a position; StatsGraph converts it using its own slot
			// width derived from xScale.
			points.Add (new Vector2 (numberOfWeeksToShow, count));

            endDate = startDate;
            startDate = startDate.AddDays(-7);
            numberOfWeeksToShow--;
        }

        //skip the first grid line and end at 5
        for (int week = 0; week < numWeeksToShow; week++)
        {
            // Week 0 is skipped, giving lines at 352, 704, 1056 and 1408 between the five slots.
            if (week % numWeeksToShow != 0)
            {
                CreateVerticalGridLine(week * xDistance);
            }
        }
        
        //xAxisBG
        var spawnedXDist = xDistance;
        var spawnedHalfXDist = spawnedXDist / 2;
        for (int i = 0; i < numWeeksToShow; i++) {
            CreateXAxisBG(i * spawnedXDist, spawnedXDist);
        }

        // Five full-width backgrounds at 0 through 1408 are followed by a half-width (176) one
        // starting at 1760.
        CreateXAxisBG(numWeeksToShow * spawnedXDist, spawnedHalfXDist);

        //graph
        DrawGraphViaPoints(points);
    }

    int GetCountOfActivitiesForPeriod(DateTime start, DateTime end)
    {
        // Half-open interval: a record starting exactly at end belongs to the next, newer bucket,
        // so no record is counted twice.
        return unsortedList.Count(data => data.Start >= start && data.Start < end);
    }

    /// <summary>
    /// Derives a week-of-month index for today from its day of month and the table below (Sunday 1
    /// up to Saturday 7). For the 10th on a Wednesday the table gives 4, and 10 - 4 = 6, so the
    /// result is 1 + 6 / 7 + 1 for the remainder = 2. When the table value is at least the day of
    /// month, the result is 1.
    /// </summary>
    int GetWeekNumber()
    {
        int weekNumber = 0;
        int todayDate = DateTime.Today.Day;
        DayOfWeek day = DateTime.Today.DayOfWeek;

        int DateForMondayThisWeek = 0;
        switch (day)
        {
            case DayOfWeek.Sunday:
                DateForMondayThisWeek = 1;
                break;
            case DayOfWeek.Monday:
                DateForMondayThisWeek = 2;
                break;
            case DayOfWeek.Tuesday:
                DateForMondayThisWeek = 3;
                break;
            case DayOfWeek.Wednesday:
                DateForMondayThisWeek = 4;
                break;
            case DayOfWeek.Thursday:
                DateForMondayThisWeek = 5;
                break;
            case DayOfWeek.Friday:
                DateForMondayThisWeek = 6;
                break;
            case DayOfWeek.Saturday:
                DateForMondayThisWeek = 7;
                break;
        }

        if (DateForMondayThisWeek >= todayDate)
            return 1;

        weekNumber += 1;

        weekNumber += ((todayDate - DateForMondayThisWeek) / 7);
        if ((todayDate - DateForMondayThisWeek) % 7 > 0)
        {
            weekNumber += 1;
        }

        return weekNumber;
    }

    /// <summary>
    /// Same calculation for selectedDay; for example, the 31st on a Tuesday gives 31 - 3 = 28, so 1
    /// + 28 / 7 = 5, with no remainder to add.
    /// </summary>
    int GetWeekNumber(DateTime selectedDay)
    {
        int weekNumber = 0;
        int todayDate = selectedDay.Day;
        DayOfWeek day = selectedDay.DayOfWeek;

        int DateForMondayThisWeek = 0;
        switch (day)
        {
            case DayOfWeek.Sunday:
                DateForMondayThisWeek = 1;
                break;
            case DayOfWeek.Monday:
                DateForMondayThisWeek = 2;
                break;
            case DayOfWeek.Tuesday:
                DateForMondayThisWeek = 3;
                break;
            case DayOfWeek.Wednesday:
                DateForMondayThisWeek = 4;
                break;
            case DayOfWeek.Thursday:
                DateForMondayThisWeek = 5;
                break;
            case DayOfWeek.Friday:
                DateForMondayThisWeek = 6;
                break;
            case DayOfWeek.Saturday:
                DateForMondayThisWeek = 7;
                break;
        }

        if (DateForMondayThisWeek >= todayDate)
            return 1;

        weekNumber += 1;

        weekNumber += ((todayDate - DateForMondayThisWeek) / 7);
        if ((todayDate - DateForMondayThisWeek) % 7 > 0)
        {
            weekNumber += 1;
        }

        return weekNumber;
    }
    
    int GetWeeksInMonth()
    {
        // January wraps to December, and only in that case is the previous year used on the next
        // line.
        int month = (DateTime.Now.Month == 1) ? 12 : DateTime.Now.Month - 1;
        int year = (month == 12) ? DateTime.Now.Year - 1 : DateTime.Now.Year;

        int lastDayInPreviousMonth = DateTime.DaysInMonth(year, month);
        DateTime lastDayOfLastMonth = new DateTime(year, month, lastDayInPreviousMonth);

        // Returns the week number of the last day of the previous month, as computed by
        // GetWeekNumber(DateTime).
        return GetWeekNumber(lastDayOfLastMonth);
    }

    public void SpawnMonths()
    {
        // Fixed slot width: eight months at 220 fill the 1760-wide axis, and 110 is the half slot
        // used to centre labels.
        int xDistance = 220;
        int halfXDist = xDistance / 2;
        int numberOfMonthsToShow = numMonthsToDisplay;
        List<Vector2> points = new List<Vector2>();

        int currentMonthIndex = DateTime.Today.Month;
        // Wraps below zero by adding 12: in March (3) the result is 12 + (3 - 8) = 7.
        int startingMonthIndex = (currentMonthIndex - numMonthsToDisplay) >= 0 ? currentMonthIndex - numMonthsToDisplay : 12 + (currentMonthIndex - numMonthsToDisplay);
        int changeYearIndex = startingMonthIndex;
        float lineOffset = 0;

        DateTime endDate = DateTime.Now;
        // The newest bucket is the current month up to now; each pass then covers the previous
        // month, from its 1st up to the 1st of the following month.
        DateTime startDate = new DateTime(endDate.Year, endDate.Month, 1);

        while (numberOfMonthsToShow > 0)
        {
            int count = GetCountOfActivitiesForPeriod(startDate, endDate);

            Debug.Log(string.Format("{0} {1} ({2})", months[startDate.Month - 1], startDate.Year, count));
            CreateXAxisLabel((numberOfMonthsToShow * xDistance) - halfXDist, string.Format("{0} {1}", months[startDate.Month - 1], startDate.Year));
            // Grid lines sit on slot boundaries from 8 × 220 = 1760 down to 220, and each label
            // sits 110 to the left of its line.
            CreateVerticalGridLine(numberOfMonthsToShow * xDistance);

			points.Add (new Vector2 (numberOfMonthsToShow, count));

            endDate = startDate;
            startDate = startDate.AddMonths(-1);
            numberOfMonthsToShow--;
        }

        // The background is split where the year changes: with changeYearIndex 7, the first part
        // covers 0 to 1100 and the second starts at 1100 with width 9 × 220 = 1980. In March, 1100
        // is the boundary between slot 5 (December) and slot 6 (January).
        CreateXAxisBG(0, ((12 - changeYearIndex) * xDistance));
        CreateXAxisBG((12 - changeYearIndex) * xDistance, (changeYearIndex + 2) * xDistance);

        // The year label is placed at that same split and shows the current year.
        GameObject yearLabel = Instantiate(lineLabel);
        yearLabel.transform.parent = spawnParent;
        yearLabel.transform.localPosition = new Vector3(lineLabel.transform.localPosition.x + ((12 - changeYearIndex) * xDistance), lineLabel.transform.localPosition.y, lineLabel.transform.localPosition.z);
        yearLabel.transform.localScale = Vector3.one;
        yearLabel.GetComponent<SetRowLabel>().SetLabel(DateTime.Today.Year.ToString());
        objectList.Add(yearLabel);

        //Deal With the Graph
        DrawGraphViaPoints(points);
    }

    /// <summary>
    /// Each Create helper clones its template under spawnParent, shifts only x from the template's
    /// local position, resets scale to one and records the clone in objectList.
    /// </summary>
    void CreateXAxisLabel(float xOffset, string labelText)
    {
        GameObject spawnedLabel = Instantiate(xAxisLabel);
        spawnedLabel.transform.parent = spawnParent;
        spawnedLabel.transform.localPosition = new Vector3(xAxisLabel.transform.localPosition.x + xOffset, xAxisLabel.transform.localPosition.y, xAxisLabel.transform.localPosition.z);
        spawnedLabel.transform.localScale = Vector3.one;
        spawnedLabel.GetComponent<UILabel>().text = labelText;
        objectList.Add(spawnedLabel);
    }

    void CreateXAxisBG(float xOffset, float width)
    {
        GameObject spawnedXAxisBG = Instantiate(xAxisBG);
        spawnedXAxisBG.transform.parent = spawnParent;
        spawnedXAxisBG.transform.localPosition = new Vector3(xAxisBG.transform.localPosition.x + xOffset, xAxisBG.transform.localPosition.y, xAxisBG.transform.localPosition.z);
        spawnedXAxisBG.transform.localScale = Vector3.one;
        // The sprite width sets how much of the axis this background covers; fractional widths are
        // truncated.
        spawnedXAxisBG.GetComponent<UISprite>().width = (int)width;
        objectList.Add(spawnedXAxisBG);
    }

    void CreateVerticalGridLine(float xOffset)
    {
        GameObject spawnedGridLine = Instantiate(line);
        spawnedGridLine.transform.parent = spawnParent;
        spawnedGridLine.transform.localPosition = new Vector3(line.transform.localPosition.x + xOffset, line.transform.localPosition.y, line.transform.localPosition.z);
        spawnedGridLine.transform.localScale = Vector3.one;
        objectList.Add(spawnedGridLine);
    }

    /// <summary>
    /// Rounds the highest count up past the next hundred, with 100 as the floor: 250 gives 300, 300
    /// gives 400, and 100 stays 100. A later, smaller value never lowers the result, because only
    /// values above the current maximum are considered.
    /// </summary>
    int GetMaxYAxisValue(List<Vector2> points)
    {
        int maxYValue = 100;

        foreach(var point in points) {
            if (point.y > maxYValue) {
                int valueDividedToAddNextLevelUp = (int)point.y / 100;
                maxYValue = (valueDividedToAddNextLevelUp + 1) * 100;
            }
        }

        Debug.Log("MAX Y AXIS VALUE: " + maxYValue);

        return maxYValue;
    }

    void UpdateYAxisLabels(int maxValue)
    {
        // The step uses integer division, so the top label equals maxValue only when it divides
        // evenly: 300 with four labels gives 75, 150, 225 and 300.
        int step = maxValue / YAxisLabels.Length;
        for (int i = 0; i < YAxisLabels.Length; i++) {
            YAxisLabels[i].text = (step * (i + 1)).ToString();
        }
    }

    void DrawHorizontalGraphLines()
    {
    }

    void DrawGraphViaPoints(List<Vector2> points)
    {
        DateTime startDate;
        if (ToggleStatsView.Instance.CurrentView == StatsView.Months) {
            startDate = GetStartDateMonths();
        } else {
            startDate = GetStartDateWeeks ();
        }
        
        // The Vector2 overload of CreateGraph rejects a span that is not positive; the points
        // themselves are placed by slot number, not by time.
        TimeSpan timeSpan = DateTime.Today - startDate;

        // The same maximum feeds the axis labels and the graph's y scale, so the line and the
        // labels stay in step.
        int maxYAxisValue = GetMaxYAxisValue(points);
        UpdateYAxisLabels(maxYAxisValue);
        graph.CreateGraph(points, timeSpan, maxYAxisValue);
    }

	void DrawGraphViaPoints(List<DataPoint> dataPoints)	
	{
		DateTime startDate;
		if (ToggleStatsView.Instance.CurrentView == StatsView.Months) {
			startDate = GetStartDateMonths();
		} else {
			startDate = GetStartDateWeeks ();
		}
		
		TimeSpan timeSpan = DateTime.Today - startDate;

		// This overload places each record by how long ago it started relative to timeSpan,
		// instead of plotting period counts.
		graph.CreateGraph(dataPoints, timeSpan);
	}

    void ClearGraphObjects()
    {
        overallPoints.Clear();
        practicePoints.Clear();
        challengePoints.Clear();
        // destroy created objects

        foreach (var spawnedObject in objectList)
        {
            // DestroyImmediate removes the objects within this call, so they never coexist with
            // the replacements spawned right after; StatsGraph clears its own segments inside
            // CreateGraph.
            DestroyImmediate(spawnedObject);
        }
        objectList.Clear();
    }

    /// <summary>
    /// Gets the start date months.
    /// </summary>
    /// <returns>The start date months.</returns>
    DateTime GetStartDateMonths()
    {
        int daysInMonth = 30;
        // Treats eight months as 8 × 30 = 240 days before today.
        TimeSpan goBackXMonthsTimespan = new TimeSpan(numMonthsToDisplay * daysInMonth, 0, 0, 0);
        DateTime startday = DateTime.Today.Subtract(goBackXMonthsTimespan);
        return startday;
    }
    /// <summary>
    /// Gets the start date weeks.
    /// </summary>
    /// <returns>The start date weeks.</returns>
    DateTime GetStartDateWeeks ()
    {
        int daysInWeek = 7;
        int numWeeksBack = numWeeksToShow - 1;

        // DayOfWeek counts Sunday as 0, so this is 1 on Sunday and 4 on Wednesday; on a Wednesday
        // the span is 4 × 7 + 4 = 32 days.
        int dayOfWeek = ((int)DateTime.Today.DayOfWeek + 1);
        TimeSpan goBackXWeeksTimespan = new TimeSpan(numWeeksBack * daysInWeek + dayOfWeek, 0, 0, 0);
        DateTime startday = DateTime.Today.Subtract(goBackXWeeksTimespan);
        return startday;
    }
    #endregion
}
