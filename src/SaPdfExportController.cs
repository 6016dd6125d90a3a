/*
 * Turns a finished skill-assessment game into a multi-page PDF: an overview page with a table of
 * every target plus an average row, then one performance page and one shot-data page for each pair
 * of targets. Each page's content is a dictionary from template field names to display strings.
 * The Get...ExportData methods build these dictionaries, and ExportSAGame passes them in order to
 * Service.AddAndFillTemplate, placing images on the overview and performance pages. Distances are
 * converted through YardsConverter into the chosen units, except distance to pin, which is always
 * shown in feet. Field keys come from the format constants, numbered by table or by slot 1 or 2 on
 * a page, with row 10 of each table reserved for averages.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds on PdfExportController and uses its Service, GenerateDocumentPath and FinalizeExport.
/// </summary>
public class SaPdfExportController : PdfExportController {
	/// <summary>
	/// Field names that every page gets unnumbered.
	/// </summary>
	public const string PAGE_NUMBER = "PageNumber";
	public const string SA_DATE = "Date";
	/// <summary>
	/// In these templates {0} is the slot on the page: 1 on the overview page and for the first
	/// target of a pair, 2 for the second, so slot 2 of the green accuracy field is GreenAccuracy2.
	/// </summary>
	public const string GREEN_ACCURACY_TEMPLATE = "GreenAccuracy{0}";
	public const string SHOT_DISPERSION_TEMPLATE = "ShotDispersion{0}";
	public const string TENDENCY_TEMPLATE = "Tendency{0}";
	public const string DYNAMIC_HANDICAP_TEMPLATE = "DynamicHandicap{0}";
	public const string TARGET_DISTANCE_TEMPLATE = "TargetDistance{0}";
	public const string TARGET_DISTANCE_UNITS_TEMPLATE = "TargetDistanceUnits{0}";
	public const string DISTANCE_TO_PIN_UNITS_TEMPLATE = "DistanceToPinUnits{0}";
	public const string SHOT_DISPERSION_UNITS_BIG_TEMPLATE = "ShotDispersionUnitsBig{0}";
	public const string SHOT_DISPERSION_UNITS_TABLE_TEMPLATE = "ShotDispersionUnitsTable{0}";
	public const string LEFT_RIGHT_UNITS_TEMPLATE = "LeftRightUnits{0}";
	public const string SHORT_LONG_UNITS_TEMPLATE = "ShortLongUnits{0}";
	public const string TARGET_DETAIL_STRING_KEY_TEMPLATE = "TargetDetailString{0}";
    /// <summary>
    /// Heading for one target. Target 3 at a converted distance of 150 fills "TARGET 3: 150 ", then
    /// the short distance units, " / CLUB: " and the club name.
    /// </summary>
    public const string TARGET_DETAIL_STRING_TEMPLATE = "TARGET {0}: {1} {2} / CLUB: {3}";
    /// <summary>
    /// Table number, row and column are joined with no separator, so table 1, row 2, column 3 gives
    /// Table1Cell23.
    /// </summary>
    public const string TABLE_CELL_TEMPLATE = "Table{0}Cell{1}{2}";
    public const string BALL_SPEED_UNITS_TEMPLATE = "BallSpeedUnits{0}";
    public const string CLUB_SPEED_UNITS_TEMPLATE = "ClubSpeedUnits{0}";
    public const string HEIGHT_UNITS_TEMPLATE = "Height{0}";
    public const string OFFLINE_UNITS_TEMPLATE = "Offline{0}";
    public const string CARRY_UNITS_TEMPLATE = "Carry{0}";
    public const string ROLL_UNITS_TEMPLATE = "Roll{0}";
    public const string TOTAL_UNITS_TEMPLATE = "Total{0}";

    /// <summary>
    /// Row of every table that holds the averages. Shot and target rows count up from 0, so their
    /// keys stay apart from this row while a table has at most ten of them.
    /// </summary>
    private const int AvgTableRowIndex = 10;
        
    public SaPdfExportController() {

	}

    /// <summary>
    /// Places the texture on page 1 with fixed placement values, the same for every call.
    /// </summary>
    public void AddImage(Texture2D texture) {
        Service.AddImage(1, texture, 0.1f, 0.2f, 0.2f, 0.2f);
    }

    /// <summary>
    /// Builds the path with the "SA" prefix, writes the document, then, if every page was merged,
    /// finalizes the export with the same path.
    /// </summary>
    public void SaveFinalDocument() {
        string documentPath = GenerateDocumentPath("SA");
        // The service returning an empty string counts as failure: the path is logged as an error
        // and FinalizeExport is skipped.
        if (Service.SaveFinalDocument(documentPath) == string.Empty) {
            AppLog.LogError("PDF export failed: " + documentPath, true);
            return;
        }
        FinalizeExport(documentPath);
    }

	/// <summary>
	/// Coroutine that writes the whole report. images must hold the overview image first, then one
	/// or two images for each performance page, in page order.
	/// </summary>
	public IEnumerator ExportSAGame(SAGameData gameData, Texture2D[] images) {
        // The controller is not a MonoBehaviour, so a temporary GameObject hosts the coroutines on
        // GuageAnimations, a behaviour with nothing of its own (the bare MonoBehaviour can't be
        // added). It is destroyed one second after saving.
        MonoBehaviour behaviour = new GameObject().AddComponent<GuageAnimations>();
        // Must run before any dictionary is built, because the overview reads the game averages
        // and the per-target values that this computes.
        gameData.CalculatePerformance();

		Dictionary<string, string> finalScreenExportData = GetFinalScreenExportData(gameData);
        int imageIndex = 0;
        int pageIndex = 1;
        // Each page is yielded in turn so that the template is filled before its images are placed
        // or the next page is added.
        yield return behaviour.StartCoroutine(Service.AddAndFillTemplate("Game Improvement_Export_OVERVIEW.pdf", finalScreenExportData));
		// The overview image goes on page 1, after which pageIndex points at the first performance
		// page.
		Service.AddImage(pageIndex++, images[imageIndex++], 0.001f, 0.03f, 0.3f, 0.7f);

		List<Dictionary<string, string>> targetsExportData = GetTargetsExportData(gameData);
        // One performance page per pair of targets, in the order built by GetTargetsExportData.
        foreach (Dictionary<string, string> pageExportData in targetsExportData) {
            yield return behaviour.StartCoroutine(Service.AddAndFillTemplate("Game Improvement_Export_INDIVIDUAL.pdf", pageExportData));
            // The first image of the page is taken unconditionally. The second is added at a
            // different vertical value only while the array still has images left.
            Service.AddImage(pageIndex, images[imageIndex++], 0.015f, 0.5f, 0.23f, 0.36f);
            if (imageIndex < images.Length) {
                Service.AddImage(pageIndex++, images[imageIndex++], 0.015f, 0.03f, 0.23f, 0.36f);
            }
        }

		// Shot-data pages follow every performance page and get no images.
		List<Dictionary<string, string>> shotsExportData = GetShotsExportData(gameData);
        foreach (Dictionary<string, string> pageExportData in shotsExportData) {
            yield return behaviour.StartCoroutine(Service.AddAndFillTemplate("Game Improvement_Export_SHOTS.pdf", pageExportData));
        }

        SaveFinalDocument();
        // The host object outlives the save by one second before Unity destroys it.
        Object.Destroy(behaviour.gameObject, 1f);
	}

	/// <summary>
	/// Fixed factor of three feet per yard, so an input of 2 gives 6. It takes no account of the
	/// selected display units.
	/// </summary>
	private float ConvertYardsToFeet(float yards) {
		return yards * 3f;
	}

	/// <summary>
	/// Builds the overview page: headline values in slot 1, then table 1 with one row per target
	/// and the average row.
	/// </summary>
	private Dictionary<string, string> GetFinalScreenExportData(SAGameData gameData) {
		Dictionary<string, string> exportData = new Dictionary<string, string>();

		// Long date pattern of the current culture, in upper case.
		exportData.Add(SA_DATE, gameData.GameStartTime.ToString("D").ToUpper());
		// Total page count is the overview page plus one page per pair of targets, rounded up.
		// With 5 targets, 5 / 2 + 5 % 2 + 1 = 4, giving "1 OF 4".
		exportData.Add(PAGE_NUMBER, string.Format("1 OF {0}", gameData.Targets.Count / 2 + gameData.Targets.Count % 2 + 1));
		// P1 shows a ratio as a percentage with one decimal, so 0.8 becomes 80.0 with the
		// culture's percent sign.
		exportData.Add(string.Format(GREEN_ACCURACY_TEMPLATE, 1), gameData.AvgAccuracy.ToString("P1"));
		exportData.Add(string.Format(SHOT_DISPERSION_TEMPLATE, 1), YardsConverter.Instance.GetDistance(gameData.AvgDispersion).ToString("F1"));
		exportData.Add(string.Format(SHOT_DISPERSION_UNITS_BIG_TEMPLATE, 1), YardsConverter.CurrentDistanceUnitsShort);
        // The tendency text is derived from the game-wide left/right and short/long averages.
        exportData.Add(string.Format(TENDENCY_TEMPLATE, 1), SkillAssessmentTargetSetup.GetTendency(gameData.AvgLeftRight, gameData.AvgShortLong));
        exportData.Add(string.Format(DYNAMIC_HANDICAP_TEMPLATE, 1), SkillAssessmentTargetSetup.GetHandicapString(gameData.AvgHandicap));
		exportData.Add(string.Format(TARGET_DISTANCE_UNITS_TEMPLATE, 1), string.Format("({0})", YardsConverter.CurrentDistanceUnitsLong));
		// Distance-to-pin values go through ConvertYardsToFeet, so this label is fixed whatever
		// units are selected.
		exportData.Add(string.Format(DISTANCE_TO_PIN_UNITS_TEMPLATE, 1), "(FEET)");
		exportData.Add(string.Format(SHOT_DISPERSION_UNITS_TABLE_TEMPLATE, 1), string.Format("({0})", YardsConverter.CurrentDistanceUnitsLong));
		// Labels for signed columns: negative values sit on the left of the axis, positive values
		// on the right.
		exportData.Add(string.Format(LEFT_RIGHT_UNITS_TEMPLATE, 1), string.Format("- ({0}) +", YardsConverter.CurrentDistanceUnitsShort));
		exportData.Add(string.Format(SHORT_LONG_UNITS_TEMPLATE, 1), string.Format("- ({0}) +", YardsConverter.CurrentDistanceUnitsShort));

		// Target i fills row i of table 1, and its number is shown as i + 1.
		for (int i = 0; i < gameData.Targets.Count; i++)
		{
			SkillAssessmentTargetSetup target = gameData.Targets[i];
			exportData.Add(string.Format(TABLE_CELL_TEMPLATE, 1, i, 0), (i+1).ToString()); // #
            // Distance is rounded to a whole number in display units. Left/right, short/long and
            // dispersion keep one decimal.
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, 1, i, 1), YardsConverter.Instance.GetDistance(target.Distance).ToString("F0")); // distance
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, 1, i, 2), ConvertYardsToFeet(target.AvgDistanceToPin).ToString("F1")); // distance to pin
            // Only values strictly above zero get "+"; zero and negatives get "-" followed by the
            // absolute converted value. For example, -1.26 becomes "-1.3" and 0 becomes "-0.0".
            string lrPrefix = target.AvgLeftRight > 0f ? "+" : "-";
            float lrDist = YardsConverter.Instance.GetDistance(target.AvgLeftRight);
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, 1, i, 3), string.Format("{0}{1}", lrPrefix, Mathf.Abs(lrDist).ToString("F1"))); // lr
            string slPrefix = target.AvgShortLong > 0f ? "+" : "-";
            float slDist = YardsConverter.Instance.GetDistance(target.AvgShortLong);
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, 1, i, 4), string.Format("{0}{1}", slPrefix, Mathf.Abs(slDist).ToString("F1"))); // short/long
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, 1, i, 5), target.GreenAccuracy.ToString("P1")); // gr%
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, 1, i, 6), YardsConverter.Instance.GetDistance(target.Dispersion).ToString("F1")); // disp
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, 1, i, 7), SkillAssessmentTargetSetup.GetHandicapString(target.AvgHandicapValue)); // dyn
		}
		
		// The average row repeats the per-target columns, filled from the game-wide averages
		// instead.
		exportData.Add(string.Format(TABLE_CELL_TEMPLATE, 1, AvgTableRowIndex, 0), "AVG");
        exportData.Add(string.Format(TABLE_CELL_TEMPLATE, 1, AvgTableRowIndex, 1), YardsConverter.Instance.GetDistance(gameData.AvgTargetDistance).ToString("F0")); // distance
        exportData.Add(string.Format(TABLE_CELL_TEMPLATE, 1, AvgTableRowIndex, 2), ConvertYardsToFeet(gameData.AvgDistanceToPin).ToString("F1")); // distance to pin
        string avgLrPrefix = gameData.AvgLeftRight > 0f ? "+" : "-";
        float avgLrDist = YardsConverter.Instance.GetDistance(gameData.AvgLeftRight);
        exportData.Add(string.Format(TABLE_CELL_TEMPLATE, 1, AvgTableRowIndex, 3), string.Format("{0}{1}", avgLrPrefix, Mathf.Abs(avgLrDist).ToString("F1"))); // lr
        string avgSlPrefix = gameData.AvgShortLong > 0f ? "+" : "-";
        float avgSlDist = YardsConverter.Instance.GetDistance(gameData.AvgShortLong);
        exportData.Add(string.Format(TABLE_CELL_TEMPLATE, 1, AvgTableRowIndex, 4), string.Format("{0}{1}", avgSlPrefix, Mathf.Abs(avgSlDist).ToString("F1"))); // short/long
        exportData.Add(string.Format(TABLE_CELL_TEMPLATE, 1, AvgTableRowIndex, 5), gameData.AvgAccuracy.ToString("P1")); // gr%
        exportData.Add(string.Format(TABLE_CELL_TEMPLATE, 1, AvgTableRowIndex, 6), YardsConverter.Instance.GetDistance(gameData.AvgDispersion).ToString("F1")); // disp
        exportData.Add(string.Format(TABLE_CELL_TEMPLATE, 1, AvgTableRowIndex, 7), SkillAssessmentTargetSetup.GetHandicapString(gameData.AvgHandicap)); // dyn

		return exportData;
	}

	/// <summary>
	/// Groups the targets into pairs, one dictionary per performance page, each with the shared
	/// date and page number added.
	/// </summary>
	private List<Dictionary<string, string>> GetTargetsExportData(SAGameData gameData)
	{
		List<Dictionary<string, string>> exportData = new List<Dictionary<string, string>>();

		// i is the index of the first target in each pair, so 5 targets give pages starting at 0,
		// 2 and 4.
		for (int i = 0; i < gameData.Targets.Count; i += 2)
		{
			Dictionary<string, string> pageExportData = GetPagePerformanceExportData(gameData.Targets, i);

			pageExportData.Add(SA_DATE, gameData.GameStartTime.ToString("D").ToUpper());
			// Performance pages start at 2 because page 1 is the overview. With 5 targets the
			// pages read 2, 3 and 4 "OF 4".
			pageExportData.Add(PAGE_NUMBER, string.Format("{0} OF {1}", (i / 2) + 2, gameData.Targets.Count / 2 + gameData.Targets.Count % 2 + 1));
			exportData.Add(pageExportData);
		}

		return exportData;
	}

	/// <summary>
	/// Fills slot 1 with targets[targetIndex] and slot 2 with the target after it. Each slot has
	/// its own table, numbered by the slot.
	/// </summary>
	private Dictionary<string, string> GetPagePerformanceExportData(IList<SkillAssessmentTargetSetup> targets, int targetIndex)
	{
		Dictionary<string, string> exportData = new Dictionary<string, string>();
		int detailNum = 1;
		for (int i = targetIndex; i < targetIndex + 2; i++)
		{
			// With an odd number of targets, the last page fills slot 1 only.
			if (i >= targets.Count)
				break;

			SkillAssessmentTargetSetup target = targets[i];
			exportData.Add(string.Format(TARGET_DETAIL_STRING_KEY_TEMPLATE, detailNum), string.Format(TARGET_DETAIL_STRING_TEMPLATE, i+1, YardsConverter.Instance.GetDistance(target.Distance), YardsConverter.CurrentDistanceUnitsShort, target.ClubName));
			// The distance uses the default float format, so whole values show no decimals.
			exportData.Add(string.Format(TARGET_DISTANCE_TEMPLATE, detailNum), string.Format("{0} {1}", YardsConverter.Instance.GetDistance(target.Distance), YardsConverter.CurrentDistanceUnitsLong));
			exportData.Add(string.Format(TARGET_DISTANCE_UNITS_TEMPLATE, detailNum), YardsConverter.CurrentDistanceUnitsLong);
			exportData.Add(string.Format(GREEN_ACCURACY_TEMPLATE, detailNum), target.GreenAccuracy.ToString("P1"));
			// Unlike the overview, the dispersion value carries its short units inside the same
			// string.
			exportData.Add(string.Format(SHOT_DISPERSION_TEMPLATE, detailNum), string.Format("{0:F1} {1}", YardsConverter.Instance.GetDistance(target.Dispersion), YardsConverter.CurrentDistanceUnitsShort));
			exportData.Add(string.Format(SHOT_DISPERSION_UNITS_BIG_TEMPLATE, detailNum), YardsConverter.CurrentDistanceUnitsShort);
			exportData.Add(string.Format(TENDENCY_TEMPLATE, detailNum), target.TendencyString);
			exportData.Add(string.Format(DYNAMIC_HANDICAP_TEMPLATE, detailNum), SkillAssessmentTargetSetup.GetHandicapString(target.AvgHandicapValue));
            exportData.Add(string.Format(DISTANCE_TO_PIN_UNITS_TEMPLATE, detailNum), "(FEET)");
			// On this page both signed-axis labels show the long units in parentheses.
			exportData.Add(string.Format(LEFT_RIGHT_UNITS_TEMPLATE, detailNum), string.Format("({0})", YardsConverter.CurrentDistanceUnitsLong));
			exportData.Add(string.Format(SHORT_LONG_UNITS_TEMPLATE, detailNum), string.Format("({0})", YardsConverter.CurrentDistanceUnitsLong));

			// Shot j fills row j of the slot's table, and its number is shown as j + 1.
			for (int j = 0; j < target.Shots.Count; j++)
			{
				exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 0), (j+1).ToString()); // #
				// Distance to pin is converted to feet, with one decimal.
				exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 1), ConvertYardsToFeet(target.Shots[j].DistanceToPin).ToString("F1")); // dtp

				string lrPrefix = target.Shots[j].LeftRightDistance > 0f ? "+" : "-";
				float lrDist = YardsConverter.Instance.GetDistance(target.Shots[j].LeftRightDistance);
				exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 2), string.Format("{0}{1}", lrPrefix, Mathf.Abs(lrDist).ToString("F1"))); // lr

				string slPrefix = target.Shots[j].ShortLongDistance > 0f ? "+" : "-";
				float slDist = YardsConverter.Instance.GetDistance(target.Shots[j].ShortLongDistance);
				exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 3), string.Format("{0}{1}", slPrefix, Mathf.Abs(slDist).ToString("F1"))); // short/long

				// The hit and miss cells are complementary: a hit writes "1" under hit and "0"
				// under miss, and a miss writes the opposite.
				exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 4), target.Shots[j].IsHit ? "1" : "0"); // hit
				exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 5), target.Shots[j].IsHit ? "0" : "1"); // miss
				exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 6), SkillAssessmentTargetSetup.GetHandicapString(target.Shots[j].DynamicHandicap)); // dyn
			}

			// Average row for this target. The hit and miss cells hold the target's totals instead
			// of 0/1 flags.
			exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 0), "AVG");
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 1), ConvertYardsToFeet(target.AvgDistanceToPin).ToString("F1")); // dtp

			string avgLrPrefix = target.AvgLeftRight > 0f ? "+" : "-";
			float avgLrDist = YardsConverter.Instance.GetDistance(target.AvgLeftRight);
			exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 2), string.Format("{0}{1}", avgLrPrefix, Mathf.Abs(avgLrDist).ToString("F1"))); // lr

			string avgSlPrefix = target.AvgShortLong > 0f ? "+" : "-";
			float avgSlDist = YardsConverter.Instance.GetDistance(target.AvgShortLong);
			exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 3), string.Format("{0}{1}", avgSlPrefix, Mathf.Abs(avgSlDist).ToString("F1"))); // short/long

			exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 4), target.Hits.ToString()); // hit
			exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 5), target.Misses.ToString()); // miss
			exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 6), SkillAssessmentTargetSetup.GetHandicapString(target.AvgHandicapValue)); // dyn

			// The next target in the pair moves to slot 2.
			detailNum++;
		}
		return exportData;
	}

	/// <summary>
	/// Pairs the targets the same way as GetTargetsExportData, but for the shot-data pages.
	/// </summary>
	private List<Dictionary<string, string>> GetShotsExportData(SAGameData gameData) {
		List<Dictionary<string, string>> exportData = new List<Dictionary<string, string>>();

		for (int i = 0; i < gameData.Targets.Count; i += 2) {
			Dictionary<string, string> pageExportData = GetPageShotsExportData(gameData.Targets, i);

			pageExportData.Add(SA_DATE, gameData.GameStartTime.ToString("D").ToUpper());
			// Shot pages are numbered as a separate run without the overview page, so 5 targets
			// give "1 OF 3" up to "3 OF 3".
			pageExportData.Add(PAGE_NUMBER, string.Format("{0} OF {1}", (i / 2) + 1, gameData.Targets.Count / 2 + gameData.Targets.Count % 2));

			exportData.Add(pageExportData);
		}

		return exportData;
	}

	/// <summary>
	/// Fills one shot-data page: for each of up to two targets, the unit labels, one row of flight
	/// values per shot, and an average row.
	/// </summary>
	private Dictionary<string, string> GetPageShotsExportData(IList<SkillAssessmentTargetSetup> targets, int targetIndex)
	{
		Dictionary<string, string> exportData = new Dictionary<string, string>();
		int detailNum = 1;
		for (int i = targetIndex; i < targetIndex + 2; i++)
		{
			if (i >= targets.Count)
				break;

			SkillAssessmentTargetSetup target = targets[i];
			exportData.Add(string.Format(TARGET_DETAIL_STRING_KEY_TEMPLATE, detailNum), string.Format(TARGET_DETAIL_STRING_TEMPLATE, i+1, YardsConverter.Instance.GetDistance(target.Distance), YardsConverter.CurrentDistanceUnitsShort, target.ClubName));
			exportData.Add(string.Format(BALL_SPEED_UNITS_TEMPLATE, detailNum), YardsConverter.CurrentSpeedUnits);
			exportData.Add(string.Format(CLUB_SPEED_UNITS_TEMPLATE, detailNum), YardsConverter.CurrentSpeedUnits);
			exportData.Add(string.Format(HEIGHT_UNITS_TEMPLATE, detailNum), YardsConverter.CurrentDistanceUnitsShort);
			exportData.Add(string.Format(OFFLINE_UNITS_TEMPLATE, detailNum), YardsConverter.CurrentDistanceUnitsShort);
			exportData.Add(string.Format(CARRY_UNITS_TEMPLATE, detailNum), YardsConverter.CurrentDistanceUnitsShort);
			exportData.Add(string.Format(ROLL_UNITS_TEMPLATE, detailNum), YardsConverter.CurrentDistanceUnitsShort);
			exportData.Add(string.Format(TOTAL_UNITS_TEMPLATE, detailNum), YardsConverter.CurrentDistanceUnitsShort);

			// Integer accumulators sum values that were already rounded per shot. Float
			// accumulators sum the raw values.
			int ballSpeedAvg = 0;
			int clubSpeedAvg = 0;
			int backSpinAvg = 0;
			int sideSpinAvg = 0;
            int carryAvg = 0;
            int offlineAvg = 0;
            int rollAvg = 0;
			int spinAxisAvg = 0;
            int totalSpinAvg = 0;
            int descentAngleAvg = 0;
			int maxHeightAvg = 0;
			float launchAngleAvg = 0;
			float sideAvg = 0;
            float smashFactorAvg = 0;
            float travelTimeAvg = 0; 
			for (int j = 0; j < target.Shots.Count; j++)
			{
                TFlightData flight = target.Shots[j].ShotFlightData;
                // A shot with no flight data leaves its row number unused, so that row's cells
                // stay unfilled and the next shot keeps its own index j.
                if (flight == null) {
                    continue;
                }

                // Distances and speeds are converted to display units before rounding. Angles,
                // spins and times are shown as recorded.
                float carry = YardsConverter.Instance.GetDistance(flight.carry);
                float offline = YardsConverter.Instance.GetDistance(flight.offline);
                float roll = YardsConverter.Instance.GetDistance(flight.roll);
                float height = YardsConverter.Instance.GetDistance(flight.maxHeight);
                float totalSpeed = YardsConverter.Instance.GetSpeed(flight.totalSpeedMPH);
                float clubSpeed = YardsConverter.Instance.GetSpeed(flight.clubSpeed);

				exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 0), (j+1).ToString()); // #
                exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 1), Mathf.RoundToInt(totalSpeed).ToString()); // ball speed
                exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 2), Mathf.RoundToInt(clubSpeed).ToString()); // club speed
                exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 3), flight.launchAngle.ToString("F1")); // launch angle
                exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 4), flight.side.ToString("F1")); // side angle
                exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 5), Mathf.RoundToInt(flight.backSpin).ToString()); // backspin
                exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 6), Mathf.RoundToInt(flight.sideSpin).ToString()); // side spin
                exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 7), flight.travelTime.ToString("F2")); // travel time
                exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 8), Mathf.RoundToInt(flight.descentAngle).ToString()); // descent angle
                // Height is rounded to an int and then formatted with F1, so it always ends in
                // ".0", for example 12.0.
                exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 9), Mathf.RoundToInt(height).ToString("F1")); // max height
                exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 10), flight.smashFactor.ToString("F2")); // smash factor
                exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 11), Mathf.RoundToInt(offline).ToString()); // offline
                exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 12), Mathf.RoundToInt(carry).ToString()); // carry
                exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 13), Mathf.RoundToInt(roll).ToString()); // roll
                // Total is the sum of the rounded carry and roll, not a rounded sum. For example,
                // carry 150.6 and roll 10.4 give 151 + 10 = 161.
                exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, j, 14), (Mathf.RoundToInt(carry) + Mathf.RoundToInt(roll)).ToString()); // total

                // Adds each shot's values to the running sums for the average row.
                ballSpeedAvg += Mathf.RoundToInt(totalSpeed);
                clubSpeedAvg += Mathf.RoundToInt(clubSpeed);
                backSpinAvg += Mathf.RoundToInt(flight.backSpin);
                sideSpinAvg += Mathf.RoundToInt(flight.sideSpin);
                carryAvg += Mathf.RoundToInt(carry);
                offlineAvg += Mathf.RoundToInt(offline);
                rollAvg += Mathf.RoundToInt(roll);
                spinAxisAvg += Mathf.RoundToInt(flight.spinAxis);
                totalSpinAvg += Mathf.RoundToInt(flight.totalSpin);
                descentAngleAvg += Mathf.RoundToInt(flight.descentAngle);
                launchAngleAvg += flight.launchAngle;
                sideAvg += flight.side;
                travelTimeAvg += flight.travelTime;
                maxHeightAvg += Mathf.RoundToInt(height);
                smashFactorAvg += flight.smashFactor;
			}

			// Only the shots with flight data are averaged; a target with none keeps zero averages.
			int count = Mathf.Max(1, target.Shots.Count(s => s.ShotFlightData != null));
            // Integer averages use integer division, which truncates: carries of 150 and 151 sum
            // to 301 and average to 150. Float averages keep their fraction.
            ballSpeedAvg /= count;
            clubSpeedAvg /= count;
            launchAngleAvg /= count;
            sideAvg /= count;
            backSpinAvg /= count;
            sideSpinAvg /= count;
            carryAvg /= count;
            offlineAvg /= count;
            rollAvg /= count;
            spinAxisAvg /= count;
            totalSpinAvg /= count;
            maxHeightAvg /= count;
            smashFactorAvg /= count;
            travelTimeAvg /= count;
            descentAngleAvg /= count;

			exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 0), "AVG");
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 1), ballSpeedAvg.ToString()); // ball speed
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 2), clubSpeedAvg.ToString()); // club speed
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 3), launchAngleAvg.ToString("F1")); // launch angle
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 4), sideAvg.ToString("F1")); // side angle
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 5), backSpinAvg.ToString()); // backspin
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 6), sideSpinAvg.ToString()); // side spin
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 7), travelTimeAvg.ToString("F2")); // travel time
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 8), descentAngleAvg.ToString()); // descent angle
            // maxHeightAvg is an int, so F1 again adds a ".0".
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 9), maxHeightAvg.ToString("F1")); // max height
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 10), smashFactorAvg.ToString("F2")); // smash factor
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 11), offlineAvg.ToString()); // offline
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 12), carryAvg.ToString()); // carry
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 13), rollAvg.ToString()); // roll
            // The average total is the sum of the two truncated averages, matching how each shot
            // row computes its total.
            exportData.Add(string.Format(TABLE_CELL_TEMPLATE, detailNum, AvgTableRowIndex, 14), (carryAvg + rollAvg).ToString()); // total

			// The second target of the pair fills slot 2 with the same layout.
			detailNum++;
		}
		return exportData;
	}
}
