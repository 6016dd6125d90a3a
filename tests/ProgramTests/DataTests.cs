/*
 * Tests the local database and the unit settings through the calls the game makes. A user row is
 * stored and signed in offline, and games are recorded as activities with scored shots. The
 * history, report, leaderboard and top-score queries are then checked against what was stored.
 * Play records one game per call: it picks the mode on the select manager, creates a game manager
 * object, opens an activity, adds shots and, for a scored challenge, a challenge score, then
 * finishes the activity and destroys the object. Queries made after Restart read games stored
 * before it.
 */
using System;
using System.Linq;
using Data;
using UnityEngine;
using Xunit;

/// <summary>
/// The local database and the shared state, through the calls the game makes and the
/// queries its history, leaderboard and stats screens use.
/// </summary>
public class DataTests : TestGame
{
    /// <summary>A player signed in as LoginManager signs in offline: from the local user row.</summary>
    static void SignIn(int customerId)
    {
        // The user row is stored first, so that BuildPlayerProfile can find it by user name.
        Data.User user = DataEntry.GetInstance<Data.User>(customerId);
        user.UserName = "player" + customerId;
        DatabaseManager.InsertOrUpdate(user);
        // Offline mode, then the profile, then the logged-in flag. Until a user is signed in,
        // CreateActivity and AddShot return null, as the report test shows.
        ApplicationDataManager.instance.SetOfflineModeTo(true);
        ApplicationDataManager.instance.BuildPlayerProfile(user.UserName);
        ApplicationDataManager.instance.SetUserLoggedInStatus(true);
    }

    /// <summary>
    /// A game of the mode chosen as the dashboard chooses it (CGameSelectManager), its shots scored
    /// and, for a challenge, its challenge score kept as IGameTypeInterface.UpdateChallengeScore does.
    /// </summary>
    static Activity Play(CGameManager.GAME_RULES_TYPE mode, params float[] scores)
    {
        CGameSelectManager select = CGameSelectManager.instance;
        // The existing select manager is reused, since Play runs several times in a test.
        if (select == null)
        {
            select = new GameObject("CGameSelectManager", typeof(CGameSelectManager)).GetComponent<CGameSelectManager>();
        }
        // Every mode other than LongDrive selects Practice here.
        if (mode == CGameManager.GAME_RULES_TYPE.LongDrive) select.SetGameModeLongDrive();
        else select.SetGameModePractice();
        // The game manager object lives only while the activity is recorded.
        GameObject game = new GameObject("CGameManager", typeof(CGameManager));

        Activity activity = SessionAndActivityManager.Instance.CreateActivity();
        foreach (float score in scores)
        {
            // Carry equals the score, so scores of 250 and 262 read back as carries of 250 and
            // 262. The Score is set after AddShot and saved again.
            Shot shot = SessionAndActivityManager.Instance.AddShot(new TFlightData { clubName = "Driver", carry = score, timeOfHit = DateTime.Now });
            shot.Score = score;
            DatabaseManager.InsertOrUpdate(shot);
        }
        // A challenge score is stored only for a non-practice game with at least one shot, and it
        // holds the best shot: 262 from 250 and 262.
        if (mode != CGameManager.GAME_RULES_TYPE.Practice && scores.Length > 0)
        {
            // GenerateLocalEsnID supplies the new row's id.
            ChallengeScore challengeScore = DataEntry.GetInstance<ChallengeScore>(ApplicationDataManager.instance.GenerateLocalEsnID());
            challengeScore.Activity = activity;
            challengeScore.Units = "i";
            challengeScore.Score = scores.Max();
            DatabaseManager.Insert(challengeScore);
        }
        // The activity is finished before the game object is destroyed, which leaves the activity
        // and its shots in the database.
        SessionAndActivityManager.Instance.FinishMainActivity();
        UnityEngine.Object.DestroyImmediate(game);
        return activity;
    }

    [Fact]
    public void AChallengeWithShotsAndScoreIsReadBackByHistoryAndLeaderboard()
    {
        SignIn(1001);
        // The second user's 300 shows up in none of the reads made while 1001 is signed in.
        Activity first = Play(CGameManager.GAME_RULES_TYPE.LongDrive, 250f, 262f);
        Activity second = Play(CGameManager.GAME_RULES_TYPE.LongDrive, 240f);
        SignIn(1002);
        Play(CGameManager.GAME_RULES_TYPE.LongDrive, 300f);

        Restart();
        SignIn(1001);
        HistoryActivityData[] history = DatabaseManager.GetHistoryActivityDataByUser("1001", DatabaseManager.QueryType.Challenges);
        // History lists the newest game first.
        Assert.Equal(new[] { second.Id, first.Id }, history.Select(h => h.MainActivityId));
        Assert.Equal(CGameManager.GAME_RULES_TYPE.LongDrive, history[1].ActivityType);
        Assert.Equal(new[] { "Driver" }, history[1].ClubsUsed);
        Assert.Empty(DatabaseManager.GetHistoryActivityDataByUser("1001", DatabaseManager.QueryType.Practices));
        // Shots come back in the order they were added.
        Assert.Equal(new[] { 250f, 262f }, DatabaseManager.GetHistoryShotsAsFlightData(first.Id).Select(f => f.carry));

        Assert.True(DatabaseManager.DoesChallengeHaveLeaderboard(first.Id));
        Assert.Equal(262f, DatabaseManager.GetChallengeHistory(first.Id).GetBestScore(Activity.ChallengesSubType.LongestDrive));
        // Top scores list each game's best, highest first: 262, then 240. The 8 only caps the
        // count.
        Assert.Equal(new[] { 262f, 240f }, DatabaseManager.GetTopScores(Activity.ChallengesSubType.LongestDrive, 8,
            DatabaseManager.QueryType.Max, true).Select(s => s.highScore));
        Assert.Equal(new[] { 262f, 240f }, DatabaseManager.GetChallengeTopScores(Activity.ChallengesSubType.LongestDrive, 8,
            DatabaseManager.QueryType.Max, false).Select(s => s.Score));
    }

    [Fact]
    public void ReportsCountThePlayedSessionsAndADeletedSessionDropsOut()
    {
        // Without a signed-in user, both calls return null.
        Assert.Null(SessionAndActivityManager.Instance.CreateActivity());
        Assert.Null(SessionAndActivityManager.Instance.AddShot(new TFlightData()));

        SignIn(1001);
        // Three practices are played, but the one with no shots is not counted, so the practice
        // reports give 2, the challenge reports 1 and the combined report 3.
        Play(CGameManager.GAME_RULES_TYPE.Practice, 150f, 160f);
        Play(CGameManager.GAME_RULES_TYPE.Practice, 170f);
        Play(CGameManager.GAME_RULES_TYPE.Practice);
        Play(CGameManager.GAME_RULES_TYPE.LongDrive, 250f);

        Assert.Equal(2, DatabaseManager.GetActivitiesReportForPractice().Count);
        Assert.Equal(1, DatabaseManager.GetActivitiesReportForNonPractice().Count);
        Assert.Equal(2, DatabaseManager.GetReportForPractice().Length);
        Assert.Single(DatabaseManager.GetReportForChallenge());
        Assert.Equal(3, DatabaseManager.GetReportForAll().Length);

        // HistoryPanel.DeleteSession deletes the practice sessions of the day last opened.
        DateTime today = DateTime.Now;
        // The year and the month-day strings pick out today's practice sessions; the long drive
        // played today is a challenge and stays.
        DatabaseManager.MarkSessionDeleted(DatabaseManager.QueryType.Practices, today.Year.ToString(), today.ToString("MM-dd"));

        Assert.Equal(0, DatabaseManager.GetActivitiesReportForPractice().Count);
        Assert.Empty(DatabaseManager.GetReportForPractice());
        Assert.Single(DatabaseManager.GetReportForAll());
        Assert.Empty(DatabaseManager.GetHistoryActivityDataByUser("1001", DatabaseManager.QueryType.Practices));
        Assert.Single(DatabaseManager.GetHistoryActivityDataByUser("1001", DatabaseManager.QueryType.Challenges));
    }

    [Fact]
    public void DistancesAndSpeedsFollowTheChosenUnitsAndAChangeIsAnnounced()
    {
        YardsConverter units = YardsConverter.Instance;
        int announced = 0;
        Action onChanged = () => announced++;
        // The handler counts change events; the finally block removes it again even if an
        // assertion fails.
        units.OnUnitsChanged += onChanged;
        try
        {
            Assert.Equal(100f, units.GetDistance(100f));
            Assert.Equal("OFFLINE (yd)", units.GetUnits("OFFLINE (yd)"));

            units.IsMetricsEnabled = true;
            // Setting the same value twice raises one event, so these three assignments give 2.
            units.IsMetricsEnabled = true;
            units.IsKPHEnabled = true;
            Assert.Equal(2, announced);
            Restart();
            units = YardsConverter.Instance;
            // The handler goes onto the instance read after Restart; the two later changes bring
            // the count from 2 to 4, one per change.
            units.OnUnitsChanged += onChanged;
            // 100 yards is 91.44 metres, and 100 mph is 160.934 km/h.
            Assert.Equal(91.44f, units.GetDistance(100f), 3);
            Assert.Equal(160.934f, units.GetSpeed(100f), 3);
            Assert.Equal("BALL SPEED KPH", units.GetUnits("BALL SPEED MPH"));
            Assert.Equal("m", YardsConverter.CurrentDistanceUnitsShort);

            // A label written in yards, as a screen holds it, follows the units (UnitsLabelConverter).
            GameObject labelObject = new GameObject("CarryLabel");
            // The object starts inactive so the text can be set before UnitsLabelConverter acts on
            // activation; activating it rewrites "(yd)" as "(m)".
            labelObject.SetActive(false);
            labelObject.AddComponent<UnitsLabelConverter>();
            UILabel label = labelObject.GetComponent<UILabel>();
            label.text = "CARRY (yd)";
            labelObject.SetActive(true);
            Assert.Equal("CARRY (m)", label.text);

            units.IsMetricsEnabled = false;
            units.IsKPHEnabled = false;
            Assert.Equal(4, announced);
            // Switching back to imperial rewrites the same label again, so the converter follows
            // later changes as well.
            Assert.Equal("CARRY (yd)", label.text);
            Assert.Equal(100f, units.GetDistance(100f));
            Assert.Equal(100f, units.GetSpeed(100f));
            Assert.Equal("BALL SPEED MPH", units.GetUnits("BALL SPEED KPH"));
        }
        finally
        {
            units.OnUnitsChanged -= onChanged;
        }
    }
}
