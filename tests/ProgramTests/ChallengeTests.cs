using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The challenges on the range, started as the dashboard starts them (the mode chosen on the
/// CGameSelectManager, then the range scene), set up through the options panels' handlers and
/// played with the device stand-in's test shots.
/// </summary>
public class ChallengeTests : TestGame
{
    public ChallengeTests()
    {
        RecordErrors();
    }

    /// <summary>The options panels for the players: one, or several and who of them plays left-handed.</summary>
    static void Players(int players, params int[] lefties)
    {
        UI_Options options = UI_Options.instance;
        if (players == 1)
        {
            options.DoSPGameOptions();
            return;
        }
        options.DoMPGameOptions();
        Engine.Step();
        NumPlayerSelect count = options.numPlayersPanel.GetComponent<NumPlayerSelect>();
        new[] { count.players02, count.players03, count.players04, count.players05, count.players06 }[players - 2].value = true;
        options.NextPage();
        foreach (int player in lefties)
        {
            options.handednessToggles[player - 1].SwapState();
        }
        options.NextPage();
    }

    /// <summary>The challenge's settings panel and its start, which shows the tutorial until the game begins.</summary>
    static void Settings(Func<UI_Options, GameObject> settingsPanel, Action<SettingsButtons> start)
    {
        Engine.Step();
        SettingsButtons settings = settingsPanel(UI_Options.instance).GetComponent<SettingsButtons>();
        settings.toggleSlider.value = true; // three shots, not six
        settings.MoveToggle();
        start(settings);
        Assert.True(UI_Options.instance.IsTotorialActive());
        Assert.True(Engine.RunUntil(() => UI_OptionsManager.instance.isReadyForGameStart, 6f));
        Engine.RunFrames(3);
    }

    /// <summary>A shot from the device once a ball waits on the tee.</summary>
    static TFlightData ShootOnceTeed(float metersPerSecond, float side = 0f)
    {
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectsOfType<CBall>().Any(b => b.GetTrajectory() == null), 20f));
        TFlightData flight = DeviceShot(metersPerSecond, 14f, side, 3000f);
        Assert.True(CSimulationManager.instance.ballLaunched);
        return flight;
    }

    static Vector3 Rest(TFlightData flight)
    {
        return flight.trajectory[flight.trajectory.Count - 1].location;
    }

    /// <summary>The ground distance in yards from where the ball came to rest to the pin.</summary>
    static float YardsToPin(TFlightData flight)
    {
        Vector3 pin = CManagerTrackedGameObjects.instance.FindGameObject("PinManager").transform.position;
        return new Vector2(pin.x - Rest(flight).x, pin.z - Rest(flight).z).magnitude * 1.09361f;
    }

    static GameObject Find(string name)
    {
        return CManagerTrackedGameObjects.instance.FindGameObject(name);
    }

    static void WaitForGameOver()
    {
        Assert.True(Engine.RunUntil(() => CGameManager.instance.IsGameOver, 30f));
        Engine.RunFrames(3);
    }

    /// <summary>Plays to the end: the end-game leaderboard's winner line and its rows (rank, name, score).</summary>
    static List<string> EndGameBoard()
    {
        WaitForGameOver();
        GameObject board = Find("MP_Leaderboard_EndGame");
        Assert.True(board.activeInHierarchy);
        var shown = new List<string> { board.GetComponent<MPLeaderboardUIManager>().winnerLabel.text };
        for (int i = 0; i < board.transform.childCount; i++)
        {
            Transform row = board.transform.GetChild(i);
            if (row.gameObject.activeSelf && row.Find("Rank") != null)
            {
                shown.Add(string.Join(" ", new[] { "Rank", "PlayerName", "Score" }.Select(l => row.Find(l).GetComponent<UILabel>().text)));
            }
        }
        return shown;
    }

    /// <summary>The single player's board: the top scores (date, score, new best) and this game's shots.</summary>
    static List<string> SinglePlayerBoard(string board)
    {
        CGFinalResultsUIManager results = Find(board).GetComponent<CGFinalResultsUIManager>();
        return results.GetComponentsInChildren<UIRankItem>().Where(r => r != results.RankScores_Master && r.Date.text != "")
            .Select(r => r.Rank.text + " " + r.Date.text + " " + r.Score.text + (r.BestShotHighlight.activeSelf ? " best" : ""))
            .Concat(results.GetComponentsInChildren<UIShotItem>().Where(s => s != results.shotPanel_Master)
            .Select(s => s.shotNumber.text + " " + s.score.text)).ToList();
    }

    /// <summary>A button of the exit popup that the pause menu's exit opens.</summary>
    static void ExitPopup(string button)
    {
        Find("PauseMenu").SetActive(true);
        PauseMenu.Instance.LoadMainMenu();
        Find("GameExitPanel").transform.Find(button).gameObject.SendMessage("OnClick");
        Engine.RunFrames(3);
    }

    static string PlayerUp()
    {
        return Find("PlayerName").GetComponent<UILabel>().text + " " + Find("NextShotLabel").GetComponent<UILabel>().text;
    }

    /// <summary>Sign-in offline, as the login screen does for a player known on this device.</summary>
    static void LogInAnn()
    {
        Data.User user = Data.DataEntry.GetInstance<Data.User>(4242);
        user.UserName = "ann";
        user.FirstName = "Ann";
        user.LastName = "Lee";
        DatabaseManager.InsertOrUpdate(user);
        LogInOffline("ann", startSession: false);
    }

    [Fact]
    public void ClosestToPinIsWonByTheShotNearestThePin()
    {
        StartRange(m => m.SetGameModeClosestToPin());
        Players(2, 2);
        Settings(o => o.closestToPinSettingMulti, s => s.StartClosestToPin());
        Assert.Equal(155f * 0.9144f, Find("PinManager").transform.position.z, 2);

        TFlightData[] shots = new[] { 50f, 41f, 38f, 43f, 46f, 40f }.Select(v => ShootOnceTeed(v)).ToArray();

        // Turns alternate, each with its player's handedness.
        Assert.Equal(new[] { false, true, false, true, false, true }, shots.Select(s => s.isLefty));
        var best = new[] { "Player1", "Player2" }.Select((name, p) => new { name, yards = Enumerable.Range(0, 3).Min(r => YardsToPin(shots[r * 2 + p])) })
            .OrderBy(b => b.yards).ToList();
        Func<float, string> feetAndInches = yards => (int)(yards * 36f) / 12 + "'" + (int)(yards * 36f) % 12 + "\"";
        Assert.Equal(new[] { "WINNER " + best[0].name.ToUpper(), "1 " + best[0].name + " " + feetAndInches(best[0].yards), "2 " + best[1].name + " " + feetAndInches(best[1].yards) },
            EndGameBoard());
        Assert.Empty(Errors);
    }

    [Fact]
    public void LongDriveScoresTheDriveInTheFairwayAndZeroOutOfBounds()
    {
        StartRange(m => m.SetGameModeLongDrive());
        // Both players are set left-handed, then back from the settings to right-handed after all.
        Players(2, 1, 2);
        UI_Options.instance.PreviousPage();
        UI_Options.instance.handednessToggles[0].SwapState();
        UI_Options.instance.handednessToggles[1].SwapState();
        UI_Options.instance.NextPage();
        Assert.False(UI_Options.instance.GetPlayerHandedness(1));
        Settings(o => o.longDriveSettingsMulti, s => { s.HardToggle.value = true; s.SetDifficultyToHard(); s.StartLongDrive(); });

        // Player 1's second drive is the longest, but lands 150 yards or more right of the centre line.
        TFlightData[] shots = new[] { new[] { 50f, 0f }, new[] { 52f, 3f }, new[] { 62f, 45f }, new[] { 48f, -2f }, new[] { 51f, 0f }, new[] { 30f, 0f } }
            .Select(s => ShootOnceTeed(s[0], s[1])).ToArray();
        Func<TFlightData, int> yards = f => Mathf.Abs(Rest(f).x) < 150f * 0.9144f ? Mathf.RoundToInt(f.carry) + Mathf.RoundToInt(f.roll) : 0;
        Assert.True(shots[2].carry > shots.Where(s => s != shots[2]).Max(s => s.carry) && yards(shots[2]) == 0);
        Assert.DoesNotContain(shots, s => s.isLefty);

        List<string> board = EndGameBoard();
        Assert.Equal(new float[] { yards(shots[0]), 0f, yards(shots[4]) }, CGameScoreCard.instance.GetTrackSheetScores("Player1"));
        var best = new[] { "Player1", "Player2" }.Select((name, p) => new { name, yards = Enumerable.Range(0, 3).Max(r => yards(shots[r * 2 + p])) })
            .OrderByDescending(b => b.yards).ToList();
        Assert.Equal(new[] { "WINNER " + best[0].name.ToUpper(), "1 " + best[0].name + " " + best[0].yards + " YDS", "2 " + best[1].name + " " + best[1].yards + " YDS" }, board);

        // A new challenge: back to the dashboard.
        ExitPopup("_newGameButton");
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TargetAddsUpTheRingsPointsAndPlayAgainKeepsThePlayers()
    {
        StartRange(m => m.SetGameModeTarget());
        Players(2);
        Settings(o => o.targetPracticeSettingsMulti, s =>
        {
            s.MedToggle.value = true;
            s.SetDifficultyToEMedium();
            s.distanceSlider.value = (207f - 10f) / 290f;
            s.StartTarget();
        });

        // Medium: rings of 15 yards; player 1 hits the bullseye once, player 2 the middle ring three times.
        TFlightData[] shots = new[] { 55f, 56f, 60f, 56f, 60f, 56f }.Select(v => ShootOnceTeed(v)).ToArray();
        Func<TFlightData, int> points = f => YardsToPin(f) < 15f * 0.337524f ? 100 : YardsToPin(f) < 15f * 0.668431f ? 50 : YardsToPin(f) < 15f ? 25 : 0;
        Assert.Equal(new[] { 100, 50, 0, 50, 0, 50 }, shots.Select(points));
        Assert.Equal(new[] { "WINNER PLAYER2", "1 Player2 150 PTS", "2 Player1 100 PTS" }, EndGameBoard());

        // Play again: the same players from the first round, no scores yet.
        ExitPopup("_repeatGameButton");
        Assert.False(CGameManager.instance.IsGameOver);
        Assert.False(Find("Panel_Leaderboard").activeSelf);
        Assert.Equal("PLAYER1 SHOT 1", PlayerUp());
        TFlightData again = ShootOnceTeed(55f);
        Assert.True(Engine.RunUntil(() => Find("targetRings").GetComponent<MeshRenderer>().material.name == "TargetBullseye", 20f));
        Assert.True(Engine.RunUntil(() => NextPlayerPopUp.instance.playerLabel.text == "PLAYER2", 20f));
        Assert.Equal("Round 1", NextPlayerPopUp.instance.roundLabel.text);
        Assert.Equal("PLAYER2 SHOT 1", PlayerUp());
        MiniScoreBoardManager mini = Find("Panel_MiniScoreBoard").GetComponent<MiniScoreBoardManager>();
        Assert.Equal("Player1 " + points(again) + " PTS", mini.row01.column01.text + " " + mini.row01.column02.text);
        Assert.Equal(new float[] { points(again) }, CGameScoreCard.instance.GetTrackSheetScores("Player1"));

        // Again before the game's end: it starts over at once.
        ExitPopup("_repeatGameButton");
        Assert.Equal("PLAYER1 SHOT 1", PlayerUp());
        Assert.Empty(CGameScoreCard.instance.GetTrackSheetScores("Player1"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void WinningRankPastThePlayersButWithinTheirShotsIsOutOfBounds()
    {
        CGameScoreCard card = new CGameScoreCard();
        card.SetUp(3, new List<PLAYER> { new PLAYER("", "Player1", false, 3, 1, false), new PLAYER("", "Player2", false, 3, 1, true) }, CGameScoreCard.POINTS_TYPE.POINTS);
        card.AddTrackSheetScore(0, "Player2", 50f);
        card.CreateFinalResultsByScore(CGameScoreCard.SORT_DIRECTION.DESCENDING);
        Assert.Equal("Player2", card.GetPlayerNameByWinningRank(1));
        Assert.Equal("OutOfBounds", card.GetPlayerNameByWinningRank(3));
    }

    [Fact]
    public void SignedInSinglePlayersBestDriveIsSavedAmongTheTopScores()
    {
        LogInAnn();
        StartRange(m => m.SetGameModeLongDrive());
        Players(1);
        Settings(o => o.longDriveSettings, s => s.StartLongDrive());
        Assert.Equal("ANN LEE SHOT 1", PlayerUp());
        int[] drives = new[] { 48f, 55f, 50f }.Select(v => ShootOnceTeed(v)).Select(f => Mathf.RoundToInt(f.carry) + Mathf.RoundToInt(f.roll)).ToArray();
        WaitForGameOver();
        string today = DateTime.Now.Month + "/" + DateTime.Now.Day + "/" + DateTime.Now.Year;
        Assert.Equal(new[] { "1 " + today + " " + drives.Max() + " YDS best", "SHOT 1 " + drives[0] + " YDS", "SHOT 2 " + drives[1] + " YDS", "SHOT 3 " + drives[2] + " YDS" },
            SinglePlayerBoard("SP_FinalResults_EndGame"));

        // Out to the dashboard and into the challenge again: the saved game heads the top scores of its leaderboard.
        ExitPopup("_exitButton");
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        StartRange(m => m.SetGameModeLongDrive());
        Players(1);
        Settings(o => o.longDriveSettings, s => s.StartLongDrive());
        Find("Panel_Leaderboard").GetComponent<UI_LeaderboardPanel_Manager>().Activate();
        Assert.Equal(new[] { "1 " + today + " " + drives.Max() + " YDS", "SHOT 1 ", "SHOT 2 ", "SHOT 3 " }, SinglePlayerBoard("SP_FinalResults"));
        Assert.Empty(Errors);
    }
}
