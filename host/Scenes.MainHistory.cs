// The "Main" scene, history part: the session history (HistoryPanel with its row, the session table SessionGraph
// with its rows and line graphs, and the views a row opens: green performance, challenge leaderboard, skills
// assessment), the activity stats (StatsManager, StatsGraph, ToggleStatsView) and the badge.
// Row prefabs are active objects under an inactive "Templates" holder: their scripts don't run, their copies do.
using System;
using UnityEngine;

public static partial class Scenes
{
    const int HistoryTabs = 12, StatsTabs = 13;

    static partial void BuildMainHistory()
    {
        Transform root = Obj("UI Root", null, typeof(UIRoot)).transform;

        // The session table, opened from a history row; its toggle object slides in.
        GameObject graphGo = HistoryObj("SessionHistoryPanel", root, typeof(SessionGraph));
        SessionGraph graph = graphGo.GetComponent<SessionGraph>();
        Transform graphTemplates = HistoryObj("Templates", graphGo.transform).transform;
        graphTemplates.gameObject.SetActive(false);
        GameObject toggleGo = HistoryObj("HistoryToggleObject", graphGo.transform, typeof(SlideInAndOutInfo), typeof(SessionHistoryAnimation));
        SessionHistoryAnimation animation = toggleGo.GetComponent<SessionHistoryAnimation>();
        animation.graphPanel = HistoryObj("Graph Panel", toggleGo.transform);
        animation.excelPanel = HistoryObj("Excel Panel", toggleGo.transform);
        animation.graphStatsPanel = HistoryObj("Line Graph Stats Panel", toggleGo.transform, typeof(SessionLineGraphSelections));
        graph.rowTable = HistoryObj("Row Panel", animation.excelPanel.transform, typeof(UITable)).GetComponent<UITable>();
        graph.rowTable.columns = 1; // Inspector value: one table row a line
        graph.headerRowPrefab = HistoryObj("SessionRowLabel", graphTemplates, typeof(UIWidget), typeof(SessionRowLabel));
        graph.shotRowPrefab = HistoryObj("SessionRow", graphTemplates, typeof(UIWidget), typeof(SessionRow));
        // A row makes its graphs when first selected, and a swing row is given its table row when listed: references
        // to nothing, which compare equal to null as the prefab's empty fields do (the engine fills every empty
        // reference field of a scene object). The owners set at run time point at the owners here.
        GameObject none = new GameObject("None", typeof(SessionRow));
        SessionRow row = graph.shotRowPrefab.GetComponent<SessionRow>();
        row.topGraph = row.sideGraph = none;
        row.parentGraph = graph;
        GameObject dot = HistoryObj("Dot", graphTemplates, typeof(UITexture));
        graph.topLineGraph = HistoryLineGraph("TopLineGraph", animation.graphPanel.transform, dot);
        graph.sideLineGraph = HistoryLineGraph("SideLineGraph", animation.graphPanel.transform, dot);

        // The graph's selection list: a club row, then a row per selected swing.
        SessionLineGraphSelections selections = animation.graphStatsPanel.GetComponent<SessionLineGraphSelections>();
        graph.lineGraphSelections = selections;
        selections.rowPanel = HistoryObj("Row Panel", selections.transform);
        selections.clubRow = HistoryObj("ClubRow", graphTemplates, typeof(SetRowLabel));
        selections.bottomShadow = HistoryObj("BottomShadow", graphTemplates, typeof(UISprite));
        selections.swingrow = HistoryObj("SwingRow", graphTemplates, typeof(LineGraphSwingSelection));
        LineGraphSwingSelection swing = selections.swingrow.GetComponent<LineGraphSwingSelection>();
        swing.graphMain = graph;
        swing.rowData = none.GetComponent<SessionRow>();
        UnityEngine.Object.DestroyImmediate(none);
        swing.selectedBG = HistoryObj("SelectedBG", swing.transform);
        HistoryObj("Highlight", swing.selectedBG.transform, typeof(UISprite));
        HistoryObj("YrdBG", swing.selectedBG.transform, typeof(UISprite));
        graphGo.SetActive(false);

        // The history list, opened from the dashboard: practice, challenge and game-improvement tabs.
        GameObject panelGo = HistoryObj("HistoryPanel", root, typeof(HistoryPanel));
        HistoryPanel panel = panelGo.GetComponent<HistoryPanel>();
        panel.sessionHistoryPanel = graph;
        panel.practiceButton = HistoryTab("PracticeButton", panelGo.transform, HistoryTabs);
        panel.practiceButton.startsActive = true; // Inspector value: the practice tab is on at first
        panel.challengesButton = HistoryTab("ChallengesButton", panelGo.transform, HistoryTabs);
        panel.gameImprovementButton = HistoryTab("GameImprovementButton", panelGo.transform, HistoryTabs);
        panel.parentPanel = HistoryObj("ScrollView", panelGo.transform, typeof(UIPanel), typeof(UIScrollView));
        panel.historyRowHeight = 60; // Inspector value: rows sit one row height apart
        Transform panelTemplates = HistoryObj("Templates", panelGo.transform).transform;
        panelTemplates.gameObject.SetActive(false);
        panel.historyRow = HistoryObj("HistoryRow", panelTemplates, typeof(UIWidget), typeof(UIDragScrollView), typeof(HistoryRowLabels));
        HistoryRowLabels rowLabels = panel.historyRow.GetComponent<HistoryRowLabels>();
        rowLabels.HistoryManager = panel;
        // The icons of a row are buttons (with colliders) for the views below.
        rowLabels.PgAvaialbeSprite = HistoryIcon("PgAvailable", panel.historyRow.transform);
        rowLabels.ClosestToPinSprite = HistoryIcon("ClosestToPin", panel.historyRow.transform);
        rowLabels.LongDriveSprite = HistoryIcon("LongDrive", panel.historyRow.transform);
        rowLabels.TargetPracticeSprite = HistoryIcon("TargetPractice", panel.historyRow.transform);
        rowLabels.SkillsAssessmentSprite = HistoryIcon("SkillsAssessment", panel.historyRow.transform);

        // A practice session's green performance (its items come from Resources "TargetGreen/PerformanceItem").
        GameObject performance = HistoryObj("TargetPracticePerformancePanel", root, typeof(TargetPracticePerformancePanelMenuView));
        TargetPracticePerformancePanelMenuView performanceView = performance.GetComponent<TargetPracticePerformancePanelMenuView>();
        performanceView.ScrollView = HistoryObj("ScrollView", performance.transform, typeof(UIPanel), typeof(UIScrollView)).GetComponent<UIScrollView>();
        performanceView.Grid = HistoryObj("Grid", performanceView.ScrollView.transform, typeof(UIGrid)).GetComponent<UIGrid>();
        panel.PerformancePanelMenuView = performanceView;
        PreparePracticeGreenPrefabs();
        performance.SetActive(false);

        // A challenge's shots and the player's top scores: the rank row and the shot panel are copied.
        GameObject leaderboard = HistoryObj("ChallengeLeaderboard", root, typeof(CGFinalResultsUIManager));
        CGFinalResultsUIManager results = leaderboard.GetComponent<CGFinalResultsUIManager>();
        results.RankScores_Master = HistoryObj("RankScores_Master", leaderboard.transform, typeof(UISprite), typeof(UIRankItem)).GetComponent<UIRankItem>();
        results.RankScores_Master.gameObject.SetActive(false);
        results.shotPanel_Master = HistoryObj("ShotPanel_Master", leaderboard.transform, typeof(UIWidget), typeof(UIShotItem)).GetComponent<UIShotItem>();
        results.shotPanel_Master.background = HistoryObj("Background", results.shotPanel_Master.transform, typeof(UISprite));
        results.shotPanel_Master.gameObject.SetActive(false);
        panel.ChallengeLeaderboardView = results;
        leaderboard.SetActive(false);

        // A skills assessment's final overview (its view comes from Resources "Prefabs/SkillsAssessment/SA_PerformanceView").
        GameObject assessment = HistoryObj("SkillsAssessmentSetupView", root, typeof(SkillsAssessmentSetupView));
        panel.SAPerformanceView = assessment.GetComponent<SkillsAssessmentSetupView>();
        assessment.SetActive(false);
        panelGo.SetActive(false);

        // The activity stats: practice, challenge and overall tabs, by weeks or months.
        GameObject statsGo = HistoryObj("StatsPanel", root, typeof(StatsManager), typeof(ToggleStatsView));
        StatsManager stats = statsGo.GetComponent<StatsManager>();
        stats.graph = HistoryObj("Graph", statsGo.transform, typeof(LineRenderer), typeof(StatsGraph)).GetComponent<StatsGraph>();
        stats.spawnParent = HistoryObj("SpawnParent", statsGo.transform).transform;
        stats.practiceToggle = HistoryTab("PracticeToggle", statsGo.transform, StatsTabs);
        stats.practiceToggle.startsActive = true; // Inspector value: the practice tab is on at first
        stats.challengeToggle = HistoryTab("ChallengeToggle", statsGo.transform, StatsTabs);
        stats.overallToggle = HistoryTab("OverallToggle", statsGo.transform, StatsTabs);
        // Inspector values: a count and an hours label per tab, and the y axis's labels.
        stats.practiceLabel = HistoryLabels("PracticeLabel", statsGo.transform, 2);
        stats.challengeLabels = HistoryLabels("ChallengeLabel", statsGo.transform, 2);
        stats.overallLabels = HistoryLabels("OverallLabel", statsGo.transform, 2);
        stats.YAxisLabels = HistoryLabels("YAxisLabel", statsGo.transform, 4);
        Transform statsTemplates = HistoryObj("Templates", statsGo.transform).transform;
        statsTemplates.gameObject.SetActive(false);
        stats.line = HistoryObj("Line", statsTemplates, typeof(UISprite));
        stats.lineLabel = HistoryObj("LineLabel", statsTemplates, typeof(SetRowLabel));
        stats.xAxisBG = HistoryObj("XAxisBG", statsTemplates, typeof(UISprite));
        stats.xAxisLabel = HistoryObj("XAxisLabel", statsTemplates, typeof(UILabel));
        statsGo.SetActive(false);

        HistoryObj("Badge", root, typeof(Badge));
    }

    static GameObject HistoryObj(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    // Inspector value: the tabs of one panel share a group, so they act as radio buttons.
    static UIToggle HistoryTab(string name, Transform parent, int group)
    {
        UIToggle toggle = HistoryObj(name, parent, typeof(UIToggle)).GetComponent<UIToggle>();
        toggle.group = group;
        return toggle;
    }

    static UISprite HistoryIcon(string name, Transform parent)
    {
        return HistoryObj(name, parent, typeof(UISprite), typeof(BoxCollider)).GetComponent<UISprite>();
    }

    static UILabel[] HistoryLabels(string name, Transform parent, int count)
    {
        var labels = new UILabel[count];
        for (int i = 0; i < count; i++)
        {
            labels[i] = HistoryObj(name + i, parent, typeof(UILabel)).GetComponent<UILabel>();
        }
        return labels;
    }

    // A line graph template in the graph panel, drawing its start and end with the dot.
    static LineGraph HistoryLineGraph(string name, Transform parent, GameObject dot)
    {
        LineGraph lineGraph = HistoryObj(name, parent, typeof(LineGraph)).GetComponent<LineGraph>();
        lineGraph.dotPrefab = dot;
        lineGraph.gameObject.SetActive(false);
        return lineGraph;
    }
}
