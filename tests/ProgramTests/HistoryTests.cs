/*
 * Stores sessions straight into the database as the range would, then opens the Main scene's
 * history and stats screens and checks their rows, pages, tables, graphs and leaderboard. Play
 * records one activity per call, with one shot per club name. Carries rise by 10 from 150, and the
 * shots are spaced a minute apart. The activity's start and end times are then rewritten so each
 * session lands on a chosen day. The history panel is found among inactive objects, activated,
 * given its tab and then its open handler. The stats test reads counts back from the heights of
 * the graph's segments.
 */
using System;
using System.Linq;
using Data;
using UnityEngine;
using Xunit;

public class HistoryTests : TestGame
{
    /// <summary>
    /// A morning hour of the previous day, so the session and its one-minute-apart shots stay on
    /// that date.
    /// </summary>
    static readonly DateTime Yesterday = DateTime.Today.AddDays(-1).AddHours(10);

    // A session stored as the range stores it (mode chosen on the dashboard, activity opened, a shot recorded
    // per club, activity finished), then moved to the time it was played.
    static Shot[] Play(Action<CGameSelectManager> mode, DateTime start, params string[] clubs)
    {
        CGameSelectManager select = CGameSelectManager.instance != null ? CGameSelectManager.instance
            : new GameObject("CGameSelectManager").AddComponent<CGameSelectManager>();
        mode(select);
        var game = new GameObject("CGameManager", typeof(CGameManager));
        Activity activity = SessionAndActivityManager.Instance.CreateActivity();
        // Shot i has a carry of 150 + 10·i (150, 160, 170 for three clubs) and is hit i minutes
        // after the start.
        Shot[] shots = clubs.Select((club, i) => SessionAndActivityManager.Instance.AddShot(new TFlightData
        {
            clubName = club, carry = 150 + 10 * i, roll = 12, offline = -4, maxHeight = 30, totalSpeedMPH = 120,
            launchAngle = 14, travelTime = 5, timeOfHit = start.AddMinutes(i)
        })).ToArray();
        // The times are overwritten only after FinishMainActivity and then saved with Update, so
        // the stored dates are the chosen ones.
        SessionAndActivityManager.Instance.FinishMainActivity();
        activity.StartTime = start;
        activity.EndTime = start.AddMinutes(30);
        DatabaseManager.Update(activity);
        UnityEngine.Object.DestroyImmediate(game);
        return shots;
    }

    static Shot[] Practice(DateTime start, params string[] clubs) { return Play(s => s.SetGameModePractice(), start, clubs); }

    static T Find<T>() where T : Component
    {
        // Inactive objects are included; the scene filter leaves out prefabs and assets, and First
        // takes the first match.
        return Resources.FindObjectsOfTypeAll<T>().First(c => c.gameObject.scene.IsValid());
    }

    // The history panel opened from the dashboard on a tab.
    static HistoryPanel OpenHistory(Func<HistoryPanel, UIToggle> tab, Action<HistoryPanel> handler)
    {
        LoadScene("Main");
        HistoryPanel panel = Find<HistoryPanel>();
        // The panel is activated, then the tab toggle is set, then the open handler runs, in the
        // order a user's taps would follow.
        panel.gameObject.SetActive(true);
        tab(panel).value = true;
        handler(panel);
        return panel;
    }

    static HistoryPanel OpenPracticeHistory() { return OpenHistory(p => p.practiceButton, p => p.UICall_OpenPracticeHistory()); }

    static HistoryRowLabels[] Rows(HistoryPanel panel)
    {
        // Rows come in hierarchy order, with the newest session first.
        return panel.parentPanel.GetComponentsInChildren<HistoryRowLabels>();
    }

    static string[] Dates(HistoryPanel panel)
    {
        return Rows(panel).Select(r => r.dateLabel.text).ToArray();
    }

    [Fact]
    public void StoredSessionsListUnderTheirDatesAndTheDeletedOneDropsOut()
    {
        LogIn(501, "golfer");
        DateTime older = Yesterday.AddDays(-2);
        Practice(older, "Driver");
        Practice(Yesterday, "Driver", "7 Iron");
        // This long drive shares the older date but is a challenge, so the practice tab lists only
        // the two practices: 2 shots and then 1.
        Play(s => s.SetGameModeLongDrive(), older, "Driver");

        HistoryPanel panel = OpenPracticeHistory();
        Assert.Equal(new[] { Yesterday.ToString("g"), older.ToString("g") }, Dates(panel));
        Assert.Equal(new[] { "2", "1" }, Rows(panel).Select(r => r.ShotCountLabel.text));
        Assert.Equal("Page 1 of 1", panel.PagesLabel.text);

        // Delete acts on the session opened last.
        Rows(panel)[1].OpenSessionHistory();
        panel.DeleteSession();
        Assert.Equal(new[] { Yesterday.ToString("g") }, Dates(panel));

        // Only sessions of the tab's kind are deleted.
        panel.challengesButton.value = true;
        panel.UICall_OpenChallengesHistory();
        Assert.Equal(new[] { older.ToString("g") }, Dates(panel));
    }

    [Fact]
    public void HistoryShowsTenSessionsAPage()
    {
        LogIn(501, "golfer");
        // Eleven sessions on eleven consecutive days, each a day older than the one before.
        for (int i = 0; i < 11; i++)
        {
            Practice(Yesterday.AddDays(-i), "Driver");
        }

        HistoryPanel panel = OpenPracticeHistory();
        // Ten rows fill a page, so 11 sessions give 2 pages, and page 2 holds only the oldest, 10
        // days back.
        Assert.Equal(10, Rows(panel).Length);
        Assert.Equal("Page 1 of 2", panel.PagesLabel.text);

        panel.NextPageClicked();
        Assert.Equal(new[] { Yesterday.AddDays(-10).ToString("g") }, Dates(panel));
        Assert.Equal("Page 2 of 2", panel.PagesLabel.text);
        // Next on the last page stays on page 2.
        panel.NextPageClicked();
        Assert.Equal("Page 2 of 2", panel.PagesLabel.text);
        panel.PrevPageClicked();
        Assert.Equal(10, Rows(panel).Length);
    }

    static SessionGraph OpenTable()
    {
        HistoryPanel panel = OpenPracticeHistory();
        // Row 0 is the newest session.
        Rows(panel)[0].OpenSessionHistory();
        return panel.sessionHistoryPanel;
    }

    [Fact]
    public void PracticeTableShowsItsShotsByClubAndItsGraphOneLinePerShot()
    {
        LogIn(501, "golfer");
        Practice(Yesterday, "Driver", "7 Iron", "Driver");

        SessionGraph graph = OpenTable();
        Assert.True(graph.gameObject.activeInHierarchy);
        // Clubs are grouped in order of first use: a header row, each shot by number, then an
        // average row. The driver's shots 1 and 3 come before the 7 Iron's shot 2.
        Assert.Equal(new[] { "Driver", "1 Driver", "3 Driver", "AVG Driver", "7 Iron", "2 7 Iron", "AVG 7 Iron" },
            Enumerable.Range(0, graph.rowTable.transform.childCount).Select(graph.rowTable.transform.GetChild).Select(t => t.GetComponent<SessionRowLabel>() != null
                ? t.GetComponent<SessionRowLabel>().label.text
                : t.GetComponent<SessionRow>().shotNum.text + " " + t.GetComponent<SessionRow>().flightData.clubName));
        SessionRow[] rows = graph.rowTable.GetComponentsInChildren<SessionRow>();
        // Carries of 150 and 170 for driver shots 1 and 3, their average of 160, then the 7 Iron's
        // 160.
        Assert.Equal(new[] { "150", "170", "160", "160" }, rows.Take(4).Select(r => r.carryLabel.text));

        // Selecting each shot's row draws its flight in the top and side graphs and lists it under its club.
        foreach (SessionRow row in rows.Where(r => r.shotNum.text != "AVG"))
        {
            // The AVG rows are skipped, which leaves three shots to select.
            row.SessionSelected();
        }
        LineGraph[] lines = graph.topLineGraph.transform.parent.GetComponentsInChildren<LineGraph>();
        // Three selected shots give three lines flat in Y and three flat in Z.
        Assert.Equal(3, lines.Count(l => l.flatAxis == LineGraph.FLAT_AXIS.AXIS_Y));
        Assert.Equal(3, lines.Count(l => l.flatAxis == LineGraph.FLAT_AXIS.AXIS_Z));
        Assert.All(lines, l => Assert.True(l.GetComponent<LineRenderer>().positionCount > 1));
        // Each end dot sits 2 units (at the graph's scale) past its line's end, in the line's plane.
        foreach (LineGraph l in lines)
        {
            LineRenderer line = l.GetComponent<LineRenderer>();
            Vector3 dot = l.transform.Find("EndDot").localPosition;
            Assert.Equal(0f, l.flatAxis == LineGraph.FLAT_AXIS.AXIS_Z ? dot.z : dot.y);
            Assert.Equal(2f * graph.lineGraphScale, Vector3.Distance(dot, line.GetPosition(line.positionCount - 1)), 3);
        }
        Transform list = graph.lineGraphSelections.rowPanel.transform;
        Assert.Equal(new[] { "Driver", "7 Iron" }, list.GetComponentsInChildren<SetRowLabel>().Select(r => r.rowLabel.text));
        LineGraphSwingSelection[] swings = list.GetComponentsInChildren<LineGraphSwingSelection>();
        // Grouped by club: driver shots 1 and 3, then 7 Iron shot 2, so swings[2] is the 7 Iron's
        // shot.
        Assert.Equal(new[] { "1", "3", "2" }, swings.Select(s => s.shotNumLabel.text));

        // Picking a swing in the list highlights its lines alone.
        swings[2].Selected();
        Assert.Equal(new[] { false, false, true }, swings.Select(s => s.selected));
        // The chosen swing's top line takes its row's green, while the other swings' lines turn
        // the unselected colour.
        Assert.Equal((Color)swings[2].rowData.GreenColor, swings[2].rowData.topGraph.GetComponent<LineRenderer>().startColor);
        Assert.Equal((Color)graph.unselectedGraphColor, swings[0].rowData.topGraph.GetComponent<LineRenderer>().startColor);

        // The table slides between the graph and the spreadsheet view.
        SessionHistoryAnimation slide = graph.GetComponentInChildren<SessionHistoryAnimation>();
        slide.TransitionToExcel();
        Assert.False(slide.graphStatsPanel.activeSelf);
        slide.TransitionToGraph();
        // The slide back takes time, so a second passes before the graph panel is checked as shown
        // again and the spreadsheet button as hidden.
        Engine.RunSeconds(1f);
        Assert.True(slide.graphStatsPanel.activeSelf && !slide.excelButton.activeSelf);
    }

    [Fact]
    public void InMetricTheTableShowsDistancesAndHeightInMetres()
    {
        LogIn(501, "golfer");
        Practice(Yesterday, "Driver");
        YardsConverter.Instance.IsMetricsEnabled = true;

        SessionRow row = OpenTable().rowTable.GetComponentsInChildren<SessionRow>()[0];
        // A carry of 150 yards shows as 137 (150 × 0.9144 = 137.16), an offline of -4 as -4 (-3.66
        // rounded), and a height of 30 as 27 (27.43).
        Assert.Equal(new[] { "137", "-4", "27" }, new[] { row.carryLabel.text, row.offlineLabel.text, row.heightLabel.text });
    }

    [Fact]
    public void ChallengeWithAScoreOpensItsLeaderboard()
    {
        LogIn(501, "golfer");
        Play(s => s.SetGameModeLongDrive(), Yesterday.AddDays(-1), "Driver");
        // The older long drive keeps no scores and no challenge score; this one gets 250, 270 and
        // 260 and a challenge score of 270.
        Shot[] shots = Play(s => s.SetGameModeLongDrive(), Yesterday, "Driver", "Driver", "Driver");
        // Scored as a single player's game is (IGameTypeInterface.UpdateChallengeScore).
        float[] scores = { 250, 270, 260 };
        for (int i = 0; i < shots.Length; i++)
        {
            shots[i].Score = scores[i];
            DatabaseManager.InsertOrUpdate(shots[i]);
        }
        ChallengeScore best = DataEntry.GetInstance<ChallengeScore>(ApplicationDataManager.instance.GenerateLocalEsnID());
        best.Activity = shots[0].Activity;
        best.Score = 270;
        DatabaseManager.Insert(best);

        HistoryPanel panel = OpenHistory(p => p.challengesButton, p => p.UICall_OpenChallengesHistory());
        HistoryRowLabels[] rows = Rows(panel);
        // Row 0, the scored game, has an active, clickable long-drive icon; row 1, the unscored
        // one, has its icon's collider disabled.
        Assert.True(rows[0].LongDriveSprite.gameObject.activeSelf && rows[0].LongDriveSprite.GetComponent<Collider>().enabled);
        Assert.False(rows[0].ClosestToPinSprite.gameObject.activeSelf);
        Assert.False(rows[1].LongDriveSprite.GetComponent<Collider>().enabled);

        rows[0].OnLDButtonClicked();
        CGFinalResultsUIManager view = panel.ChallengeLeaderboardView;
        Assert.True(view.gameObject.activeSelf);
        Assert.Equal("DISTANCE", view.scoreLabel.text);
        Assert.Equal(new[] { "250 YDS", "270 YDS", "260 YDS" }, view.GetComponentsInChildren<UIShotItem>().Select(s => s.score.text));
        UIRankItem top = view.GetComponentsInChildren<UIRankItem>()[0];
        // The top rank shows the best score and a date taken from the start time plus one minute
        // (the 270 shot's time), in M/d/yyyy form.
        Assert.Equal(new[] { "270 YDS", Yesterday.AddMinutes(1).ToString("M/d/yyyy", System.Globalization.CultureInfo.InvariantCulture) },
            new[] { top.Score.text, top.Date.text });
    }

    // Counts per slot, oldest first, read back from the graph's segments (each ends at a slot's point).
    static int[] GraphCounts(StatsManager stats)
    {
        // Only two-point renderers count as segments; each count is read from the segment's end
        // height, multiplied by 100 / 862 and rounded.
        return stats.graph.GetComponentsInChildren<LineRenderer>().Where(l => l.positionCount == 2)
            .Select(l => Mathf.RoundToInt(l.GetPosition(1).y * 100 / 862f)).ToArray();
    }

    static int[] ByMonth(params DateTime[] starts)
    {
        // Eight monthly slots, oldest first. back counts months before the current one, so a start
        // two months ago gives back = 2 and lands in slot 5; anything eight or more months back is
        // dropped.
        var counts = new int[8];
        foreach (DateTime d in starts)
        {
            int back = (DateTime.Now.Year - d.Year) * 12 + DateTime.Now.Month - d.Month;
            if (back < 8) counts[7 - back]++;
        }
        return counts;
    }

    [Fact]
    public void StatsCountTheSessionsOfEachKindInTheirWeekAndMonth()
    {
        LogIn(501, "golfer");
        DateTime monday = DateTime.Now.StartOfWeek(DayOfWeek.Monday);
        // Practices: two this Monday, one 9 days before it and one 100 days before it. Challenges:
        // 2 and 40 days before Monday.
        DateTime[] practices = { monday, monday, monday.AddDays(-9), monday.AddDays(-100) };
        DateTime[] challenges = { monday.AddDays(-2), monday.AddDays(-40) };
        foreach (DateTime start in practices) Practice(start, "Driver");
        foreach (DateTime start in challenges) Play(s => s.SetGameModeClosestToPin(), start, "9 Iron");

        LoadScene("Main");
        StatsManager stats = Find<StatsManager>();
        stats.gameObject.SetActive(true);
        Engine.Step();
        // Five weekly slots, oldest first. Monday's two sessions fall in the last slot, and the
        // one 9 days back, a Saturday, falls two weeks back; the one 100 days back is outside the
        // window.
        Assert.Equal(new[] { 0, 0, 1, 0, 2 }, GraphCounts(stats));
        // The labels count all stored sessions of each kind: 4 practices, 2 challenges and 6
        // overall, including those outside the graph's window.
        Assert.Equal(new[] { "4", "2", "6" }, new[] { stats.practiceLabel[0].text, stats.challengeLabels[0].text, stats.overallLabels[0].text });

        stats.challengeToggle.value = true;
        stats.openStats();
        // The challenge 2 days back falls in the previous week; the one 40 days back is outside
        // the window.
        Assert.Equal(new[] { 0, 0, 0, 1, 0 }, GraphCounts(stats));
        stats.overallToggle.value = true;
        stats.openStats();
        Assert.Equal(new[] { 0, 0, 1, 1, 2 }, GraphCounts(stats));

        // ToggleStatsView switches to months, and ByMonth builds the expected counts from the same
        // start dates.
        ToggleStatsView.Instance.ToggleStats();
        Assert.Equal(ByMonth(practices.Concat(challenges).ToArray()), GraphCounts(stats));
        stats.practiceToggle.value = true;
        stats.openStats();
        Assert.Equal(ByMonth(practices), GraphCounts(stats));
    }

    [Fact]
    public void AnUnlockedBadgeShowsItsTitleAndPictureAndIsCounted()
    {
        LoadScene("Main");
        Badge badge = Find<Badge>();
        Engine.Step();

        badge.Test();

        Assert.Equal("You won a nearest 'pin to' game!", badge.Text.text);
        Assert.NotNull(badge.texture.mainTexture);
        // The unlock is counted once, and badge id 3 is kept in the first badge slot in
        // PlayerPrefs.
        Assert.Equal(1, PlayerPrefs.GetInt("jane.doe@mail.example" + "AchievementsUnlocked"));
        Assert.Equal(3, PlayerPrefs.GetInt("jane.doe@mail.example" + "BadgeID1"));
    }
}
