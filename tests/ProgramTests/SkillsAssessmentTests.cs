using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DalviRelWrapper;
using iTextSharp.text.pdf;
using UnityEngine;
using Xunit;

public class SkillsAssessmentTests : TestGame
{
    public SkillsAssessmentTests()
    {
        RecordErrors();
    }

    SkillsAssessmentSetupView StartAssessment()
    {
        StartRange(m => m.SetModeSkillsAssessment());
        return Object.FindObjectOfType<SkillsAssessmentSetupView>();
    }

    static T Part<T>(Component view, string path)
    {
        return view.transform.Find(path).GetComponent<T>();
    }

    /// <summary>Opens the popup and clicks the entry of that value.</summary>
    static void Pick(UICustomPopupList popup, string value)
    {
        popup.SendMessage("OnClick");
        popup.Items.First(item => item.ItemData.ItemValue == value).SendMessage("OnClick");
    }

    /// <summary>Opens a target's distance popup, moves its slider to the distance and applies it.</summary>
    static void Slide(UICustomPopupList popup, int yards)
    {
        popup.SendMessage("OnClick");
        UICustomPopupItemBase slider = popup.Items[0];
        slider.GetComponentInChildren<UISlider>().value = (yards - 10) / 340f;
        slider.transform.Find("_applyButton").SendMessage("OnClick");
    }

    static void PickClub(SkillsAssessmentSetupView setup, int target, string club)
    {
        Part<UIClubPopup>(setup, "_settingsObject/Target" + target + "/Club").SendMessage("OnClick");
        // The club list the target popups share moves beside the popup that opens it.
        UIClupPopupContainer list = setup.GetComponentsInChildren<UIClupPopupContainer>().First(c => c.name == "ClubList");
        list.OnClubItemClick(Part<UILabel>(list, "Items/" + club));
    }

    /// <summary>A shot from the device (speed in m/s, side angle in degrees); returns once the next ball is teed or the game is over.</summary>
    static TFlightData ShootAtTarget(float metersPerSecond, float side)
    {
        TFlightData flight = DeviceShot(metersPerSecond, 25f, side, 5000f);
        Assert.True(Engine.RunUntil(() => CGameManager.instance.isReplayReady || CGameManager.instance.IsGameOver, 30f));
        return flight;
    }

    static readonly int[] Distances = { 60, 90 };
    static readonly string[] Clubs = { "PITCHING WEDGE", "9 IRON" };
    // Per target: two or three near the pin, and one far off that the best three leave out.
    static readonly (float speed, float side)[][] Shots =
    {
        new[] { (24f, 0f), (25f, -6f), (30f, 0f), (24f, 5f) },
        new[] { (31f, 0f), (36f, 0f), (40f, 15f), (29f, -8f) },
    };

    /// <summary>
    /// Sets up two targets (60 yd with the pitching wedge, 90 yd with the 9 iron), four shots each of
    /// which the best three count, plays them and waits for the final overview. Returns the flights.
    /// </summary>
    List<TFlightData>[] PlayShortAssessment(SkillsAssessmentSetupView setup, bool lefty = false,
        System.Action<SkillsAssessmentNextTargetPopupView> atPopup = null)
    {
        Pick(Part<UICustomPopupList>(setup, "_numberOfTargetsPopup"), "2");
        Pick(Part<UICustomPopupList>(setup, "_shotsPerTargetPopup"), "4");
        Pick(Part<UICustomPopupList>(setup, "_bestShotsSelectedPopup"), "3");
        for (int t = 0; t < 2; t++)
        {
            Slide(Part<UICustomPopupList>(setup, "_settingsObject/Target" + (t + 1) + "/Distance"), Distances[t]);
            PickClub(setup, t + 1, Clubs[t]);
        }
        Part<UIToggle>(setup, lefty ? "_leftHandToggle" : "_rightHandToggle").SendMessage("OnClick");
        setup.OnApplyButtonClicked();
        Engine.RunFrames(3);

        var flights = new[] { new List<TFlightData>(), new List<TFlightData>() };
        for (int t = 0; t < 2; t++)
        {
            foreach (var shot in Shots[t])
            {
                flights[t].Add(ShootAtTarget(shot.speed, shot.side));
            }
            if (t == 0)
            {
                SkillsAssessmentNextTargetPopupView popup = null;
                Assert.True(Engine.RunUntil(() => (popup = Object.FindObjectOfType<SkillsAssessmentNextTargetPopupView>()) != null, 10f));
                Engine.RunFrames(1);
                if (atPopup != null) atPopup(popup);
                Part<UIEventListener>(popup, "_proceedButton").SendMessage("OnClick");
            }
        }
        SAFinalOverview overview = setup.GetComponentInChildren<SAFinalOverview>(true);
        Assert.True(Engine.RunUntil(() => overview.gameObject.activeInHierarchy, 10f));
        Engine.RunFrames(5);
        return flights;
    }

    /// <summary>Distance to the pin, left/right and short/long of a ball at rest, in yards.</summary>
    static Vector3 Offsets(TFlightData flight, int targetYards)
    {
        Vector3 ball = flight.ballRigidBody.transform.position;
        float leftRight = ball.x * 1.09361f, shortLong = (ball.z - targetYards * 0.9144f) * 1.09361f;
        return new Vector3(Mathf.Sqrt(leftRight * leftRight + shortLong * shortLong), leftRight, shortLong);
    }

    [Fact]
    public void ShortAssessmentEndsWithThePerTargetResultsOfItsBestShots()
    {
        // Logged in offline, as the login screen does it, so that the shots are stored.
        LogInOffline("golfer");
        YardsConverter.Instance.IsMetricsEnabled = true;
        SkillsAssessmentSetupView setup = StartAssessment();
        SkillsAssessmentHudView hud = Object.FindObjectOfType<SkillsAssessmentHudView>();
        string[] popupTexts = null;
        List<TFlightData>[] flights = PlayShortAssessment(setup, false, popup => popupTexts =
            new[] { "_numberOfTargetLabel", "_distanceLabel", "_clubNameLabel" }.Select(l => Part<UILabel>(popup, l).text).ToArray());

        Assert.Equal(new[] { "TARGET #2", "90", "9 IRON" }, popupTexts);
        Assert.Equal("2 OF 2", hud.TargetNumberLabel.text);
        SAGameData game = SkillsAssessmentView.Instance.Controller.GameData;
        SAFinalOverview overview = setup.GetComponentInChildren<SAFinalOverview>(true);
        List<SAFinalScreenTargetTableRow> rows = overview.GetComponentsInChildren<SAFinalScreenTargetTableRow>()
            .Where(r => r.name.EndsWith("(Clone)")).OrderByDescending(r => r.transform.localPosition.y).ToList();
        Assert.Equal(2, rows.Count);
        var stored = DatabaseManager.GetHistorySkillAssessments(
            Data.DataEntry.GetInstance<Data.Shot>(flights[0][0].esnShotId).Activity.ParentActivity.Id, game.GameStartTime);
        for (int t = 0; t < 2; t++)
        {
            // The rules: the three shots nearest the pin count; within 15 yd is a hit.
            List<Vector3> best = flights[t].Select(f => Offsets(f, Distances[t])).OrderBy(o => o.x).Take(3).ToList();
            SkillAssessmentTargetSetup target = game.Targets[t];
            Assert.Equal(best.Select(o => o.x), target.Shots.Select(s => s.DistanceToPin).OrderBy(d => d), new FloatTolerance());
            Assert.Equal(best.Count(o => o.x <= 15f), target.Hits);
            Assert.Equal(best.Count(o => o.x > 15f), target.Misses);
            Assert.Equal(best.Average(o => o.y), target.AvgLeftRight, 3);
            Assert.Equal(best.Average(o => o.z), target.AvgShortLong, 3);
            Assert.Equal(SkillAssessmentTargetSetup.GetTendency(best.Average(o => o.y), best.Average(o => o.z)), target.TendencyString);

            // The table row, in metres (distance to the pin in feet).
            Assert.Equal((Distances[t] * 0.9144f).ToString("F1"), rows[t].TargetDistance.text);
            Assert.Equal((best.Average(o => o.x) * 3f).ToString("F1"), rows[t].DistanceToPin.text);
            Assert.Equal(Mathf.RoundToInt(100f * best.Count(o => o.x <= 15f) / 3f) + "%", rows[t].GreenAccuracy.text);
            Assert.Equal((target.Dispersion * 0.9144f).ToString("F1"), rows[t].ShotDispersion.text);

            // Stored: the sub-activity of each target holds its best shots.
            Assert.Equal(Distances[t], stored.Targets[t].Distance);
            Assert.Equal(best.Select(o => o.x), stored.Targets[t].Shots.Select(s => s.DistanceToPin).OrderBy(d => d), new FloatTolerance());
        }
        Assert.Equal(3, game.Targets[0].Hits);
        Assert.Equal(1, game.Targets[1].Misses);
        Assert.Equal(Mathf.RoundToInt(100f * 5f / 6f).ToString(), Part<UILabel>(overview, "_accuracyLabel").text);
        Assert.Equal("m", Part<UILabel>(overview, "_dispersionUnits").text);
        Assert.Equal("(m)", Part<UILabel>(overview, "TableHeader/TargetDistanceUnits").text);
        // The chart's distance axis: 14 marks, 350 yd at the top of the graph.
        UIWidget graph = Part<UIWidget>(overview, "_graphWidget");
        UILabel top = overview.GetComponentsInChildren<UILabel>().First(l => l.name == "Label" && l.text == "350");
        Assert.Equal(graph.height, top.transform.parent.localPosition.y, 3);

        // The next page: target 1 with its shots and dispersion ellipse, in metres.
        SkillAssessmentPerformanceView performance = setup.GetComponentInChildren<SkillAssessmentPerformanceView>();
        Part<UIEventListener>(performance, "_nextTargetButton").SendMessage("OnClick");
        Engine.RunFrames(5);
        SATargetPerformanceVew page = performance.GetComponentInChildren<SATargetPerformanceVew>();
        Assert.Equal("TARGET 1: 54.864 m / CLUB: PITCHING WEDGE", Part<UILabel>(page, "_targetInfoLabel").text);
        Assert.Equal("100", Part<UILabel>(page, "_greenAccuracyLabel").text);
        Assert.Equal((game.Targets[0].Dispersion * 0.9144f).ToString("F1"), Part<UILabel>(page, "_shotDispersionLabel").text);
        Assert.Equal("m", Part<UILabel>(page, "_shotDispersionUnits").text);
        Assert.Equal(3, page.GetComponentsInChildren<SAPerformanceShotView>().Count(v => v.name.EndsWith("(Clone)")));
        UITexture ellipse = Part<UITexture>(page, "_dispersionEllipse");
        // The ellipse is drawn on a pool thread, so each frame also gives it real time.
        Assert.True(Engine.RunUntil(() => { System.Threading.Thread.Sleep(20); return ellipse.mainTexture != null; }, 5f));
        Assert.Contains(((Texture2D)ellipse.mainTexture).GetPixels32(), c => c.a > 0);
        Assert.False(Directory.Exists(Path.Combine(DataFolder, "SA Export")));
        Assert.Empty(Errors);
    }

    [Fact]
    public void SavedSetupComesBackWithItsHandedness()
    {
        // The golfer orientation setting is a membership feature; the device must be connected.
        Security.SecurityWrapperService.Instance.SetFeatureFlagForTest(STSWMMSFeatureFlagType.Settings_GolferOrientation, true);
        Security.SecurityWrapperService.Instance.ForceDirectConnect();
        PlayShortAssessment(StartAssessment(), lefty: true);

        Restart();
        SkillsAssessmentSetupView setup = StartAssessment();

        Assert.Equal("2", Part<UICustomPopupList>(setup, "_numberOfTargetsPopup").Value.ItemValue);
        Assert.Equal("4", Part<UICustomPopupList>(setup, "_shotsPerTargetPopup").Value.ItemValue);
        Assert.Equal("3", Part<UICustomPopupList>(setup, "_bestShotsSelectedPopup").Value.ItemValue);
        for (int t = 0; t < 2; t++)
        {
            Assert.Equal(Distances[t].ToString(), Part<UICustomPopupList>(setup, "_settingsObject/Target" + (t + 1) + "/Distance").Value.ItemValue);
            Assert.Equal(Clubs[t], Part<UIClubPopup>(setup, "_settingsObject/Target" + (t + 1) + "/Club").Value);
        }
        Assert.True(Part<UIToggle>(setup, "_leftHandToggle").value);
        Assert.False(Part<UIToggle>(setup, "_rightHandToggle").value);
        Assert.Empty(Errors);
    }

    [Fact]
    public void XmlExportHoldsTheCountedShotsOfAMember()
    {
        Security.SecurityWrapperService.Instance.SetFeatureFlagForTest(STSWMMSFeatureFlagType.Settings_SkillsAssessmentExportEnabled, true);
        Security.SecurityWrapperService.Instance.ForceDirectConnect();
        PlayShortAssessment(StartAssessment());
        SAGameData game = SkillsAssessmentView.Instance.Controller.GameData;

        string folder = Path.Combine(DataFolder, "SA Export");
        var all = System.Xml.Linq.XDocument.Load(Path.Combine(folder, "AllShotData.xml")).Root.Element("Series").Elements("Item").ToList();
        // Twelve values a shot, starting with its station (the target distance).
        Assert.Equal(6 * 12, all.Count);
        Assert.Equal(new[] { "60", "60", "60", "90", "90", "90" }, all.Where(i => (string)i.Element("Key") == "Station").Select(i => (string)i.Element("Value")));
        for (int t = 0; t < 2; t++)
        {
            var swings = System.Xml.Linq.XDocument.Load(Path.Combine(folder, "SADTP" + Distances[t] + "Yards.xml")).Root.Element("Series").Elements("Item");
            Assert.Equal(new[] { "Swing 1", "Swing 2", "Swing 3" }, swings.Select(i => (string)i.Element("Key")));
            Assert.Equal(game.Targets[t].Shots.Select(s => s.DistanceToPin), swings.Select(i => (float)i.Element("Value")), new FloatTolerance());
        }
        Assert.Empty(Errors);
    }

    [Fact]
    public void PdfExportFillsTheTemplatesWithTheResultsAndCharts()
    {
        YardsConverter.Instance.IsMetricsEnabled = true;
        SkillsAssessmentSetupView setup = StartAssessment();
        PlayShortAssessment(setup);
        SAGameData game = SkillsAssessmentView.Instance.Controller.GameData;

        Part<UIEventListener>(setup, "_pdfExportButton").SendMessage("OnClick");
        string pdf = null;
        Assert.True(Engine.RunUntil(() => (pdf = Directory.GetFiles(DataFolder, "SA_*.pdf").FirstOrDefault()) != null, 30f));
        Engine.RunFrames(3);

        var reader = new PdfReader(pdf);
        // The overview, then one page of results and one of ball flights per two targets.
        Assert.Equal(3, reader.NumberOfPages);
        int overviewImages, resultImages;
        string overview = PageText(reader, 1, out overviewImages), results = PageText(reader, 2, out resultImages), flights = PageText(reader, 3, out _);
        Assert.Contains("1 OF 2\n", overview);
        Assert.Contains(game.AvgAccuracy.ToString("P1") + "\n", overview);
        Assert.Contains((game.Targets[1].AvgDistanceToPin * 3f).ToString("F1") + "\n", overview);
        for (int t = 0; t < 2; t++)
        {
            string detail = string.Format("TARGET {0}: {1} m / CLUB: {2}\n", t + 1, Distances[t] * 0.9144f, Clubs[t]);
            Assert.Contains(detail, results);
            Assert.Contains(detail, flights);
            Assert.Contains((YardsConverter.Instance.GetDistance(game.Targets[t].Dispersion)).ToString("F1") + " m\n", results);
            Assert.All(game.Targets[t].Shots, shot => Assert.Contains(Mathf.RoundToInt(shot.ShotFlightData.carry * 0.9144f) + "\n", flights));
        }
        // The charts: the overview's on page 1, each target's on page 2.
        Assert.Equal(1, overviewImages);
        Assert.Equal(2, resultImages);
        Assert.Empty(Errors);
    }

    /// <summary>A target with shots at these left/right, short/long offsets in yards (and these flights).</summary>
    static SkillAssessmentTargetSetup Target(int yards, string club, (float lr, float sl)[] shots, TFlightData[] flights = null)
    {
        var target = new SkillAssessmentTargetSetup(yards, club);
        for (int i = 0; i < shots.Length; i++)
        {
            target.AddShot(new SkillAssessmentShotData(new Vector2(shots[i].lr, shots[i].sl).magnitude, shots[i].lr, shots[i].sl,
                flights != null && i < flights.Length ? flights[i] : null));
        }
        return target;
    }

    [Fact]
    public void ResultsFollowTheShotsAsTheyChange()
    {
        // Shots 8 yd apart left to right and one 3 yd long: the dispersion is the 8 yd between the first two.
        SkillAssessmentTargetSetup target = Target(100, "7 IRON", new[] { (4f, 0f), (-4f, 0f), (0f, 3f) });
        Assert.Equal(8f, target.Dispersion, 3);

        var game = new SAGameData(new List<SkillAssessmentTargetSetup> { target }, System.DateTime.Now);
        Assert.Equal(11f / 3f, game.AvgDistanceToPin, 3);
        // As a repeated assessment starts: the shots go, and so do the averages over them.
        game.ClearShotsInTargets();
        Assert.Equal(0f, game.AvgDistanceToPin);
    }

    [Fact]
    public void PerformancePageOfAnAssessmentWithNoTargetsShowsNone()
    {
        SkillsAssessmentSetupView setup = StartAssessment();
        SkillsAssessmentView.Instance.Controller.GameData = new SAGameData(new List<SkillAssessmentTargetSetup>(), System.DateTime.Now);
        // The settings tab, then the performance tab.
        Part<UIToggle>(setup, "Tabs/SettingsTab").value = true;
        setup.OnSettingsClicked();
        Part<UIToggle>(setup, "Tabs/PerformanceTab").value = true;
        setup.OnPerformanceClicked();
        Engine.RunFrames(2);

        Assert.Equal(string.Empty, Part<UILabel>(setup.GetComponentInChildren<SATargetPerformanceVew>(), "_targetInfoLabel").text);
        Assert.Empty(Errors);
    }

    [Fact]
    public void PdfExportAveragesTheShotsWithFlightsAndTakesATargetWithoutShots()
    {
        // Two shots with flights (carry 100 and 120 yd) and one without, then a target with no shots yet.
        var game = new SAGameData(new List<SkillAssessmentTargetSetup>
        {
            Target(150, "7 IRON", new[] { (3f, 4f), (-3f, -4f), (0f, 6f) }, new[] { new TFlightData { carry = 100f }, new TFlightData { carry = 120f } }),
            Target(90, "9 IRON", new (float, float)[0]),
        }, System.DateTime.Now);
        Texture2D[] charts = { new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4) };

        Engine.CreateSceneObject<GuageAnimations>("Export").StartCoroutine(new SaPdfExportController().ExportSAGame(game, charts));
        string pdf = null;
        Assert.True(Engine.RunUntil(() => (pdf = Directory.GetFiles(DataFolder, "SA_*.pdf").FirstOrDefault()) != null, 30f));
        Engine.RunFrames(3);

        // Page 3, the ball flights: the average carry (and total) of the two flights.
        var reader = new PdfReader(pdf);
        Assert.Contains("\n110\n", PageText(reader, 3, out _));
        Assert.Empty(Errors);
    }

    [Fact]
    public void TableReportLaysRowsThatDontFitOnAFurtherPage()
    {
        PdfCreatorService report = new SharpPdfService();
        var headers = new List<string> { "#", "CLUB", "CARRY" };
        report.CreateNewDocument("Session report", "Tester");
        report.AddPage(595, 842);
        report.AddHeader("SESSION REPORT", "Jane Doe", 24);
        report.CreateTable("MARCH 5", "7 IRON", headers);
        int row = 0;
        // As a caller does: rows go on while the page has room, then a new page carries on the table.
        while (report.IsRowCanFitOnCurrentPage())
        {
            report.AddRow(new List<string> { "R" + ++row, "7 IRON", (100 + row).ToString() });
        }
        int firstPageRows = row;
        report.AddTableToCurrentPage();
        report.AddPage(595, 842);
        report.CreateTable(null, "7 IRON", headers);
        for (int i = 0; i < 5; i++)
        {
            report.AddRow(new List<string> { "R" + ++row, "7 IRON", (100 + row).ToString() });
        }
        report.AddTableToCurrentPage();
        string path = report.SaveDocument(DataFolder, "Report.pdf");

        var reader = new PdfReader(path);
        Assert.Equal(2, reader.NumberOfPages);
        string first = PageText(reader, 1, out _), second = PageText(reader, 2, out _);
        Assert.Contains("SESSION REPORT", first);
        Assert.Contains("User: Jane Doe", first);
        Assert.Contains("MARCH 5", first);
        Assert.True(firstPageRows > 5);
        Assert.All(Enumerable.Range(1, firstPageRows), r => Assert.Contains("R" + r + "\n", first));
        Assert.All(Enumerable.Range(firstPageRows + 1, 5), r => Assert.Contains("R" + r + "\n", second));
        Assert.DoesNotContain("R" + (firstPageRows + 1) + "\n", first);
    }

    class FloatTolerance : IEqualityComparer<float>
    {
        public bool Equals(float a, float b) { return System.Math.Abs(a - b) < 0.01f; }
        public int GetHashCode(float f) { return 0; }
    }

    /// <summary>
    /// The strings a page shows, one a line (its content and the forms it draws, flattened fields
    /// among them), and the number of its images.
    /// </summary>
    static string PageText(PdfReader reader, int page, out int images)
    {
        var text = new StringBuilder();
        images = 0;
        Strings(reader.GetPageContent(page), text);
        Forms(reader.GetPageN(page).GetAsDict(PdfName.Resources), text, ref images);
        return text.ToString();
    }

    static void Forms(PdfDictionary resources, StringBuilder text, ref int images)
    {
        PdfDictionary xObjects = resources == null ? null : resources.GetAsDict(PdfName.Xobject);
        if (xObjects == null) return;
        foreach (PdfName name in xObjects.Keys)
        {
            if (!(PdfReader.GetPdfObject(xObjects.Get(name)) is PrStream stream)) continue;
            if (PdfName.Image.Equals(stream.GetAsName(PdfName.Subtype))) { images++; continue; }
            Strings(PdfReader.GetStreamBytes(stream), text);
            Forms(stream.GetAsDict(PdfName.Resources), text, ref images);
        }
    }

    static void Strings(byte[] content, StringBuilder text)
    {
        var parser = new PdfContentParser(new PrTokeniser(content));
        var operands = new List<PdfObject>();
        while (parser.Parse(operands).Count > 0)
        {
            foreach (PdfObject operand in operands)
            {
                if (operand is PdfString s) text.Append(s.ToUnicodeString()).Append('\n');
            }
        }
    }
}
