/*
 * Lists the logged-in user's practice, challenge or game-improvement history as pages of up to ten
 * rows, and opens detail views for a chosen session. A toggle callback sets the history type and
 * calls PopulateTables, which queries the records, resets paging and rebuilds the rows. Paging
 * buttons rebuild from the records already loaded, and disabling the panel destroys its rows so
 * that the next enable reloads them. The year and month-day of the last opened session are kept so
 * DeleteSession can mark that session deleted.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public class HistoryPanel : MonoBehaviour
{
    /// <summary>
    /// Rows per page; ItemIndexOnCurrentPage and MakeSessionRows both use it to map a page slot to
    /// a record index.
    /// </summary>
    private const int MaxItemsPerPage = 10;
    public UIToggle practiceButton;
    public UIToggle challengesButton;
    public UIToggle gameImprovementButton;
    public GameObject practiceButtonHighlight;
    public GameObject challengeButtonHighlight;
    public SessionGraph sessionHistoryPanel;
    public GameObject parentPanel;
    public GameObject headerObject;
    public GameObject historyRow;
    public int headerObjectHieght;
    public int historyRowHeight;
    public UILabel SpecialLabel;
    public TargetPracticePerformancePanelMenuView PerformancePanelMenuView;
    public CGFinalResultsUIManager ChallengeLeaderboardView;
    public SkillsAssessmentSetupView SAPerformanceView;
    [SerializeField]
    private List<GameObject> rowObjects = new List<GameObject>();

    /// <summary>
    /// Y offset for the first row of the table; ClearData sets it to 552 before any rows are built.
    /// </summary>
    private float currentYPosition;

    public DatabaseManager.QueryType _selectedHistoryType;

    /// <summary>
    /// Year and zero-padded "MM-dd" of the last session opened, both written by SetCurrentSelected.
    /// </summary>
    private string currentYearSelected = string.Empty;

    private string currentMonthDaySelected = string.Empty;

    private bool currentIsPracticeSelected;

    // for clearing out the data, soo we don't need to populate the data again
    private bool clearedOnDisable;
    public UIButton PrevButton;
    public UIButton NextButton;
    public UILabel PagesLabel;
    /// <summary>
    /// Zero-based current page and zero-based index of the last page, so the label adds one to
    /// both.
    /// </summary>
    int _currentPage;
    int _totalPages;

    /// <summary>
    /// Records from the last PopulateTables call; page changes rebuild rows from this array without
    /// querying again.
    /// </summary>
    HistoryActivityData[] _historyActivityDatas;

    /// <summary>
    /// Paging goes back to "Page 1 of 1". Rows are reloaded only if OnDisable cleared them, so the
    /// first enable builds no rows until a toggle calls PopulateTables.
    /// </summary>
    void OnEnable()
    {
        ResetPages();

        if (clearedOnDisable)
        {
            clearedOnDisable = false;
            PopulateTables();
        }
    }

    /// <summary>
    /// Destroys the rows and sets the flag, so the next OnEnable queries and rebuilds them.
    /// </summary>
    void OnDisable()
    {
        clearedOnDisable = true;
        ClearData();
    }

    private static HistoryPanel instance = null;

    public static HistoryPanel Instance()
    {
        return instance;
    }

    /// <summary>
    /// The first HistoryPanel to wake is the one Instance returns, and later panels do not replace
    /// it.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// for the button press
    /// </summary>
    public void UICall_OpenPracticeHistory()
    {
        // Only acts when this toggle's value is true, so a toggle whose value is false does not
        // reload the table.
        if (practiceButton.value)
        {
            _selectedHistoryType = DatabaseManager.QueryType.Practices;

            SpecialLabel.text = "GREEN PERFORMANCE";

            PopulateTables();
        }
    }
    public void UICall_OpenChallengesHistory()
    {
        if (challengesButton.value)
        {
            _selectedHistoryType = DatabaseManager.QueryType.Challenges;

            SpecialLabel.text = "LEADERBOARD";

            PopulateTables();
        }
    }
    public void UICall_OpenGameImprovementHistory()
    {
        if (gameImprovementButton.value)
        {
            _selectedHistoryType = DatabaseManager.QueryType.GameImprovements;

            SpecialLabel.text = "SKILLS PERFORMANCE";

            PopulateTables();
        }
    }

    /// <summary>
    /// Does nothing when no user is logged in. Otherwise it reloads the records for the selected
    /// type and returns to the first page before building rows, because CreateRows reads
    /// _currentPage.
    /// </summary>
    public void PopulateTables()
    {
        if(ApplicationDataManager.instance.isUserLoggedIn)
        {
            _historyActivityDatas = DatabaseManager.GetHistoryActivityDataByUser(ApplicationDataManager.instance.currentPlayerProfile.customerID, _selectedHistoryType);

            CalculateTotalPages(_historyActivityDatas.Length);

            if(_historyActivityDatas.Length == 0)
            {
                ClearData();
            }
            else
            {
                CreateHistoryTable();
            }
        }
    }

    /// <summary>
    /// Old rows must be destroyed first, or they would stay on screen under the new page's rows.
    /// </summary>
    public void CreateHistoryTable()
    {
        ClearData();
        CreateRows();
    }

    /// <summary>
    /// Records the session's date for DeleteSession before loading its shots.
    /// </summary>
    private List<TFlightData> GetShotsHistory(DateTime sessionDate, int activityId)
    {
        SetCurrentSelected(sessionDate.Year.ToString(), sessionDate.Month, sessionDate.Day);

        return GetHistoryShotsAsFlightData(activityId);
    }

    private static List<TFlightData> GetHistoryShotsAsFlightData(int activityId)
    {
        return DatabaseManager.GetHistoryShotsAsFlightData(activityId).ToList();
    }


    /// <summary>
    /// Pads month and day to two digits, e.g. month 3 and day 7 give "03-07"; the year is kept as
    /// given.
    /// </summary>
    private void SetCurrentSelected(string year, int month, int day)
    {
        currentYearSelected = year;
        string dayText = day.ToString();
        string monthText = month.ToString();
        if (day < 10)
            dayText = "0" + day.ToString();
        if (month < 10)
            monthText = "0" + month.ToString();
        currentMonthDaySelected = monthText + "-" + dayText;
    }

    public void DeleteSession()
    {
        // Uses the year and month-day last stored by SetCurrentSelected, not a row's activity id.
        // Both stay empty until a session has been opened through OpenSessionHistory.
        DatabaseManager.MarkSessionDeleted(_selectedHistoryType, currentYearSelected, currentMonthDaySelected);
        PopulateTables();
    }


    void CreateRows()
    {
        MakeSessionRows();
    }

    /// <summary>
    /// Builds the current page's rows. For example, with 23 records, page index 2 fills slots 0 to
    /// 2 with records 20 to 22, then stops.
    /// </summary>
    void MakeSessionRows()
    {
        int rowIndex = 1;

        for (int i = 0; i < MaxItemsPerPage; i++)
        {
            var indexOnPage = ItemIndexOnCurrentPage(i);

            if(indexOnPage >= _historyActivityDatas.Length)
            {
                break;
            }

            var data = _historyActivityDatas[indexOnPage];

            // Setting the parent first makes the scale and position below relative to parentPanel.
            var go = Instantiate(historyRow);

            var uiLabels = go.GetComponent<HistoryRowLabels>();

            go.transform.parent = parentPanel.transform;

            go.transform.localScale = Vector3.one;

            // rowIndex advances only for rows that are kept, so a skipped activity leaves no gap.
            // With historyRowHeight 50, the third kept row sits at y = 552 - 100 = 452.
            go.transform.localPosition = new Vector3(-77.0f, (rowIndex - 1) * -historyRowHeight + currentYPosition, 0.0f);

            // Shots are loaded only when not yet set, and are assigned to the record that the
            // row's labels receive.
            if(data.ShotsData == null)
            {
                data.ShotsData = GetHistoryShotsAsFlightData(data.MainActivityId);
            }

            // get number of shots for this activity
            int shotCount = 0;
            if (data.ShotsData != null && data.ShotsData.Count > 0)
            {
                shotCount = data.ShotsData.Count;
            }
            else
            {
                var errorMsg = "Error! While fill History row data, Master activity shots <= 0";

                AppLog.Log(errorMsg, true);

                // An activity with no shots gets no row; the rows after it on this page are still
                // built.
                DestroyImmediate(go);
                continue;
            }

            uiLabels.HistoryActivityData = data;
            uiLabels.dateTime = data.StartTime;

            uiLabels.SetLabels(uiLabels.dateTime.ToString("g"), CreateFormattedTimeEntry(data.DurationInSeconds), 
                data.ClubsUsed.Length.ToString(), shotCount.ToString());

            uiLabels.ActivityId = data.MainActivityId;
            uiLabels.HistoryManager = this;

            // Each history type sets its own row icon: practice rows show whether a sub-activity
            // exists, and challenge rows flag a missing leaderboard.
            switch(_selectedHistoryType)
            {
                case DatabaseManager.QueryType.Practices:
                    uiLabels.SetPGAvailable(DatabaseManager.QueryExistsSubActivity(data.MainActivityId));
                    break;
                case DatabaseManager.QueryType.Challenges:
                    var hasLeaderboard = DatabaseManager.DoesChallengeHaveLeaderboard(data.MainActivityId);
                    uiLabels.SetChallengeIcon(data.ActivityType, !hasLeaderboard);
                    break;
                case DatabaseManager.QueryType.GameImprovements:
                    uiLabels.SetSkillsAssessmentIcon(false);
                    break;
            }

            // Points the row's drag handler at the list's scroll view, so dragging a row scrolls
            // the list.
            var uiDragScrollView = go.GetComponentInChildren<UIDragScrollView>();
            uiDragScrollView.scrollView = parentPanel.GetComponent<UIScrollView>();

            rowObjects.Add(go);

            rowIndex++;
        }

        currentYPosition -= historyRowHeight * _historyActivityDatas.Length;
    }

    

    /// <summary>
    /// Hiding this panel runs OnDisable, which clears the rows, so they are rebuilt when the panel
    /// is shown again.
    /// </summary>
    public void OpenSessionHistory()
    {
        sessionHistoryPanel.OpenTable();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Both branches record the session date so DeleteSession targets this session. Shots the row
    /// already loaded are reused instead of being queried again.
    /// </summary>
    public void OpenSessionHistory(int activityId, DateTime sessionDate, string uiLabel, HistoryActivityData historyActivityData)
    {
        List<TFlightData> flightData;

        if(historyActivityData.ShotsData == null)
        {
            flightData = GetShotsHistory(sessionDate, activityId);
        }
        else
        {
            SetCurrentSelected(sessionDate.Year.ToString(), sessionDate.Month, sessionDate.Day);
            flightData = historyActivityData.ShotsData;
        }

        // The value of the practice toggle is passed to the graph as its second argument.
        sessionHistoryPanel.OpenTable(ref flightData, practiceButton.value, uiLabel);

        // The slide component is added only if it is missing, so repeated opens reuse one
        // SlideInAndOut.
        GameObject sessionHistoryToggleObject = sessionHistoryPanel.transform.FindChild("HistoryToggleObject").gameObject;
        SlideInAndOut slideInOut = sessionHistoryToggleObject.AddMissingComponent<SlideInAndOut>();
        MenuManager.SlideIn(slideInOut);
    }

    // clears out all the rows created in the table
    private void ClearData()
    {
        foreach (GameObject go in rowObjects)
        {
            // DestroyImmediate removes the rows within this call, before any rebuild adds new
            // ones.
            DestroyImmediate(go);
        }
        rowObjects.Clear();

        currentYPosition = 552; // These offsets are hardcoded, >:(
        parentPanel.GetComponent<UIScrollView>().ResetPosition();
    }

    private string CreateFormattedTimeEntry(int totalSeconds)
    {
        // Under a minute rounds up to 1 MIN, and exactly 60 minutes stays "60 MIN". For example,
        // 5400 s is 90 min, giving "1:30 HRS", 62 min gives "1:02 HRS", and 1530 min gives
        // "1 DAYS / 1:30 HRS".
        int totalMinutes = totalSeconds / 60;
        if (totalMinutes == 0)
            totalMinutes = 1;
        // Exactly 1440 minutes is not above 1440, so it takes the hours branch and gives "24:00
        // HRS".
        if (totalMinutes > 60)
        {
            if (totalMinutes > 1440)
            {
                int numDays = totalMinutes / 1440;
                int hoursLeftOver = totalMinutes % 1440;
                return numDays + " DAYS / " + hoursLeftOver / 60 + ":" + (hoursLeftOver % 60).ToString("00") + " HRS";
            }
            else
                return totalMinutes / 60 + ":" + (totalMinutes % 60).ToString("00") + " HRS";
        }
        else
            return totalMinutes + " MIN";
    }

    /// <summary>
    /// The date is always written in en-US form, for example a weekday name, an abbreviated month
    /// and a two-digit day, whatever the device culture.
    /// </summary>
    public void ShowPGPerformance(int activityId, DateTime activityStartTime)
    {
        var pgData = DatabaseManager.GetTargetGreenPerformanceForParentActivity(activityId);

        PerformancePanelMenuView.Show(pgData.ToList(), activityStartTime.ToString("dddd, MMM dd", CultureInfo.CreateSpecificCulture("en-US")));
    }

    public void ShowChallengeLeaderboard(int activityId, CGameManager.GAME_RULES_TYPE gameType)
    {
        // Game types other than the three listed keep YARDS.
        CGameScoreCard.POINTS_TYPE pointsType = CGameScoreCard.POINTS_TYPE.YARDS;

        switch (gameType)
        {
            case CGameManager.GAME_RULES_TYPE.LongDrive:
                pointsType = CGameScoreCard.POINTS_TYPE.YARDS;
                break;
            case CGameManager.GAME_RULES_TYPE.ClosestToPin:
                pointsType = CGameScoreCard.POINTS_TYPE.INCHES;
                break;
            case CGameManager.GAME_RULES_TYPE.Bullseye:
                pointsType = CGameScoreCard.POINTS_TYPE.POINTS;
                break;
        }        
        
        ChallengeHistoryData userChallengeSessionData = DatabaseManager.GetChallengeHistory(activityId);

        var rounds = userChallengeSessionData.AllShotScores.Length;

        // Scores are rounded to whole numbers, e.g. 250.4 and 231.7 give "(250, 232)", and no
        // scores gives "()".
        string scores = "(";
        foreach (var item in userChallengeSessionData.AllShotScores)
        {
            scores += item.ToString("F0") + ", ";
        }
        scores = scores.TrimEnd(',', ' ') + ")";

        Debug.Log(String.Format("rounds:{0}, bestShot:{1}, all shots:{2}", rounds, userChallengeSessionData.GetBestScore(Data.Activity.GetChallengesSubTypeForGameRulesType(gameType)), scores));

        // Sets the number of shot panels: fewer than 3 rounds become 3, 4 or 5 become 6, and 3 or
        // 6 and above stay as they are.
        if (rounds < 3)
        {
            rounds = 3;
        }
        else if (rounds > 3 && rounds < 6)
        {
            rounds = 6;
        }

        ChallengeLeaderboardView.CleanShotPanels();
        ChallengeLeaderboardView.SetUp(rounds, pointsType);
        ChallengeLeaderboardView.UpdateShots(userChallengeSessionData.AllShotScores, userChallengeSessionData.GetBestScore(Data.Activity.GetChallengesSubTypeForGameRulesType(gameType)), pointsType);

        Data.Activity.ChallengesSubType challengeType = Data.Activity.GetChallengesSubTypeForGameRulesType(gameType);
        // Asks for up to 8 top scores for this challenge type. The last argument is true only for
        // ClosestToPin.
        ChallengeTopScore[] challengeScores = DatabaseManager.GetChallengeTopScores(challengeType, 8, CGameManager.ConvertGameTypeToQueryAggregateFunc(gameType), gameType == CGameManager.GAME_RULES_TYPE.ClosestToPin);

        for (int i = 0; i < challengeScores.Length; i++)
        {
            var formattedScore = CGameScoreCard.GetFormattedScore(challengeScores[i].Score, pointsType);

            ChallengeLeaderboardView.UpdateRow(i, challengeScores[i].Date, formattedScore, false);
        }

        ChallengeLeaderboardView.Show();
    }

    /// <summary>
    /// Loads the skills-assessment data by activity id and start time, then initialises the view
    /// before showing it.
    /// </summary>
    public void ShowSkillsAssessmentPerformance(int activityId, DateTime activityStartTime)
    {
        SAGameData gameData = DatabaseManager.GetHistorySkillAssessments(activityId, activityStartTime);

        SAPerformanceView.Init(gameData);
        SAPerformanceView.Show();
    }

    #region Paging

    /// <summary>
    /// Stores the last page index, e.g. 25 records give (24)/10 = 2, which shows as "Page 1 of 3".
    /// </summary>
    void CalculateTotalPages(int totalRecords)
    {
        _currentPage = 0;

        if(totalRecords == 0)
        {
            _totalPages = 1;
        }

        _totalPages = (totalRecords - 1) / MaxItemsPerPage;

        UpdatePagesLabel();
    }

    /// <summary>
    /// Maps a slot on the page to a record index, e.g. page index 2 and slot 3 give 23.
    /// </summary>
    int ItemIndexOnCurrentPage(int index)
    {
        return _currentPage * MaxItemsPerPage + index;
    }

    /// <summary>
    /// With _totalPages being the last zero-based index, three pages allow indices 0 to 2.
    /// </summary>
    public void NextPageClicked()
    {
        // stop at last page
        if(_currentPage >= _totalPages)
        {
            return;
        }

        _currentPage++;

        UpdatePagesLabel();

        // Rebuilds from the cached records; the database is not queried again.
        CreateHistoryTable();
    }

    public void PrevPageClicked()
    {
        // stop at first page
        if(_currentPage <= 0)
        {
            return;
        }

        _currentPage--;

        UpdatePagesLabel();

        CreateHistoryTable();
    }

    void UpdatePagesLabel()
    {
        PagesLabel.text = String.Format("Page {0} of {1}", (_currentPage + 1), (_totalPages + 1));
    }

    /// <summary>
    /// Shows "Page 1 of 1" until PopulateTables calculates the real count.
    /// </summary>
    void ResetPages()
    {
        _currentPage = 0;
        _totalPages = 0;

        UpdatePagesLabel();
    }

    #endregion
}
