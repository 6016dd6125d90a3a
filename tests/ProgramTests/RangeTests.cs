/*
 * Tests the range in Practice mode by using the TestGame helpers to start it, fire shots and read
 * back each shot's TFlightData, then comparing HUD labels, stored data and settings with those
 * flights, rounded the way the HUD rounds them. Some tests log in, leave through the pause menu or
 * Restart, to check what is kept for a player across range sessions. Errors are recorded from
 * construction on, and most tests end by asserting that none were logged.
 */
using DalviRelWrapper;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The range in Practice mode, started as the dashboard starts it: the mode chosen on the
/// CGameSelectManager that the game carries from Main, then the range scene. Shots come from the
/// device stand-in's test shot.
/// </summary>
public class RangeTests : TestGame
{
    public RangeTests()
    {
        // Starts collecting logged errors before any test step runs, so that the closing
        // Assert.Empty(Errors) also covers errors raised during StartPractice and scene loads.
        RecordErrors();
    }

    static void LeaveByPauseMenu()
    {
        // Takes the pause menu from the tracked objects and activates it, so that LoadMainMenu
        // runs on an active component.
        PauseMenu menu = CManagerTrackedGameObjects.instance.FindGameObject("PauseMenu").GetComponent<PauseMenu>();
        menu.gameObject.SetActive(true);
        menu.LoadMainMenu();
        // Three frames give the scene change time to take effect before callers check the active
        // scene or start the range again.
        Engine.RunFrames(3);
    }

    static string Shown(NumericData gauge)
    {
        // The gauge's number as the player sees it, which is the text of its dataAmount child
        // label.
        return gauge.transform.Find("dataAmount").GetComponent<UILabel>().text;
    }

    static string Round(float value)
    {
        // Mathf.RoundToInt rounds halves to even, so 2.5 gives "2" and 3.5 gives "4", matching a
        // HUD that rounds the same way.
        return Mathf.RoundToInt(value).ToString();
    }

    [Fact]
    public void TwoShotsShowTheirFlightNumbersAndTheAverageOfBoth()
    {
        StartPractice();
        NumericDisplays hud = NumericDisplays.instance;

        TFlightData fast = Shoot(70f, 12f, 2f, 2600f, 400f);
        Assert.Equal(Round(fast.totalSpeedMPH), Shown(hud.ballSpeed));
        Assert.Equal(Round(fast.clubSpeed), Shown(hud.clubSpeed));
        Assert.Equal(Round(fast.carry), Shown(hud.secondaryDistanceDisplay));
        // Total is the sum of carry and roll after each is rounded, not the rounded sum: carry
        // 150.4 and roll 10.4 give "160", while rounding 160.8 would give "161".
        Assert.Equal((Mathf.RoundToInt(fast.carry) + Mathf.RoundToInt(fast.roll)).ToString(), Shown(hud.practiceTotalYds));
        Assert.Equal(Round(fast.launchAngle) + NumericDisplays.DegreeSymbol, Shown(hud.launchAngle));
        Assert.Equal(Round(fast.backSpin), Shown(hud.backSpin));

        TFlightData slow = Shoot(45f, 20f, -3f, 6000f, -600f);
        Assert.Equal(2, CFlightDataStorage.instance.GetFlights().Count);
        Assert.True(fast.carry > slow.carry && slow.carry > 0f);
        Assert.Equal(Round(slow.totalSpeedMPH), Shown(hud.ballSpeed));
        Assert.Equal(Round(slow.carry), Shown(hud.secondaryDistanceDisplay));
        Assert.Equal(Round(Mathf.Abs(slow.sideSpin)), Shown(hud.sideSpin));
        // The average is taken over the unrounded totals of both shots and rounded once at the
        // end.
        Assert.Equal(Round((fast.carry + fast.roll + slow.carry + slow.roll) / 2f), Shown(hud.avgTotal));
        // One tracer by default: the last shot's, ending where its ball rests.
        LineRenderer tracer = slow.ballRigidBody.GetComponent<LineRenderer>();
        Assert.Equal(slow.GetRestingPosition(), tracer.GetPosition(tracer.positionCount - 1));
        // The earlier shot's tracer is cleared to zero points once the next shot has its own.
        Assert.Equal(0, fast.ballRigidBody.GetComponent<LineRenderer>().positionCount);
        Assert.Empty(Errors);
    }

    [Fact]
    public void AFasterBallAtTheSameAnglesAndSpinCarriesFarther()
    {
        StartPractice();

        TFlightData slower = Shoot(50f, 13f, 1f, 3500f, 300f);
        TFlightData faster = Shoot(60f, 13f, 1f, 3500f, 300f);

        // At the same launch angles and spin, ten more m/s must add over 10 yd of carry, plus more
        // height and a longer flight time.
        Assert.True(faster.carry > slower.carry + 10f);
        Assert.True(faster.maxHeight > slower.maxHeight);
        Assert.True(faster.travelTime > slower.travelTime);
    }

    [Fact]
    public void AShotIsStoredInTheLoggedInPlayersActivityAndDeletingItUpdatesTheAverages()
    {
        LogIn(7, "range", "range@example.com");
        StartPractice();
        NumericDisplays hud = NumericDisplays.instance;

        TFlightData first = Shoot(55f);
        Data.Shot stored = SessionAndActivityManager.Instance.GetLastShotFromCurrentActivity();
        // The stored shot is matched to the flight by esnShotId, which shows that storage keys
        // shots by the device's shot id.
        Assert.Equal(first.esnShotId, stored.Id);
        Assert.Equal(first.carry, stored.Carry);
        TFlightData second = Shoot(65f);
        Assert.Equal(Round((first.carry + first.roll + second.carry + second.roll) / 2f), Shown(hud.avgTotal));

        Assert.True(hud.deleteShotButton.gameObject.activeSelf);
        hud.DeleteCurrentShot();
        // One second lets the deletion go through storage and the averages before anything is
        // checked.
        Engine.RunSeconds(1f);

        Assert.Equal(new[] { first }, CFlightDataStorage.instance.GetFlights());
        Assert.Equal(Round(first.carry + first.roll), Shown(hud.avgTotal));
        // The deleted shot is still found by id but is flagged IsDeleted, so deletion marks the
        // record instead of dropping it.
        Assert.True(Data.DataEntry.GetInstance<Data.Shot>(second.esnShotId).IsDeleted);
        Assert.False(hud.deleteShotButton.gameObject.activeSelf);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ReplayFliesTheLastShotAgainWithoutStoringAnotherShot()
    {
        StartPractice();
        TFlightData shot = Shoot(58f);
        GameObject original = shot.ballRigidBody.gameObject;
        Vector3 rest = original.transform.position;

        Assert.True(NumericDisplays.instance.replayShotButton.gameObject.activeSelf);
        NumericDisplays.instance.ReplayShot();
        // Two frames let the replay ball spawn under its name; the original ball is hidden while
        // the replay runs.
        Engine.RunFrames(2);
        GameObject replay = GameObject.Find("Prop_Ball::Replay");
        Assert.False(original.activeSelf);
        Engine.RunSeconds(shot.travelTime / 2f);
        // Halfway through the shot's travel time, the replay ball above 1 unit of height shows
        // that it is actually flying.
        Assert.True(replay.transform.position.y > 1f);

        Assert.True(Engine.RunUntil(() => CGameManager.instance.isReplayReady, 30f));
        // Unity's == treats a destroyed object as null, so this checks that the replay ball was
        // destroyed once the replay was ready.
        Assert.True(replay == null);
        Assert.True(original.activeSelf);
        Assert.Equal(rest, original.transform.position);
        // A replay adds no flight to storage.
        Assert.Single(CFlightDataStorage.instance.GetFlights());
        Assert.Empty(Errors);
    }

    [Fact]
    public void ThePauseMenuLeavesForMainAndEndsTheActivity()
    {
        LogIn(8, "pause", "pause@example.com");
        StartPractice();
        Shoot(55f);
        Data.Shot stored = SessionAndActivityManager.Instance.GetLastShotFromCurrentActivity();

        LeaveByPauseMenu();

        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        // Leaving ends the activity: there is no current last shot, the flights are cleared, and
        // the stored shot's activity now has an end time.
        Assert.Null(SessionAndActivityManager.Instance.GetLastShotFromCurrentActivity());
        Assert.Empty(CFlightDataStorage.instance.GetFlights());
        Assert.NotEqual(default(System.DateTime), stored.Activity.EndTime);
        Assert.Empty(Errors);
    }

    [Fact]
    public void ASettingChangeIsKeptForThePlayerAndReadBackWhenTheRangeStartsAgain()
    {
        LogIn(9, "settings", "settings@example.com");
        StartPractice();
        Assert.Equal("NONE", PauseSettings.instance.windDirectionMenu.value);
        PauseSettings.instance.windDirectionMenu.value = "SOUTH";
        PauseSettings.instance.alignmentOnToggle.SetValue(true);
        PauseSettings.instance.MoveAlignmentToggle();
        LeaveByPauseMenu();
        // The changes were made while logged in as player 9; after Restart nobody is logged in, so
        // the next start shows the defaults.
        Restart();

        StartPractice();
        Assert.Equal("NONE", PauseSettings.instance.windDirectionMenu.value);
        LeaveByPauseMenu();
        LogIn(9, "settings", "settings@example.com");
        StartPractice();

        // Logging back in as the same player brings back the wind direction and alignment, and the
        // alignment also reaches the device service.
        Assert.Equal("SOUTH", PauseSettings.instance.windDirectionMenu.value);
        Assert.True(PauseSettings.instance.alignmentOnToggle.GetValue());
        Assert.True(Security.SecurityWrapperService.Instance.AlignmentMode);
        Assert.Empty(Errors);
    }

    [Fact]
    public void MembershipRemovesAndLocksTheSettingsItDoesNotGrant()
    {
        Security.SecurityWrapperService device = Security.SecurityWrapperService.Instance;
        device.SetFeatureFlagForTest(STSWMMSFeatureFlagType.Settings_CameraAngle_DownRange, true);
        device.SetFeatureFlagForTest(STSWMMSFeatureFlagType.Settings_Environmental_Wind, true);
        // The flags are set before connecting and starting, so the range loads with this
        // membership.
        device.ForceDirectConnect();
        StartPractice();
        PauseSettings settings = PauseSettings.instance;
        float density = WeatherManager.instance.GetAirDensity();

        settings.cameraAngleMenu.value = "DOWNRANGE";
        settings.humidityMenu.value = "90%";
        settings.windDirectionMenu.value = "NORTH";
        settings.windSpeedMenu.value = "20";

        // Only settings the flags grant remain: the camera menu offers just DOWNRANGE and the
        // tracer menu has no items.
        Assert.Equal(new[] { "DOWNRANGE" }, settings.cameraAngleMenu.items);
        Assert.Empty(settings.tracerMenu.items);
        // Humidity is not granted, so its value stays at 50% and air density does not change; wind
        // is granted, so north at 20 gives a velocity below -8 on z.
        Assert.Equal("50%", settings.humidityMenu.value);
        Assert.Equal(density, WeatherManager.instance.GetAirDensity());
        Assert.True(WeatherManager.instance.GetWindVelocity().z < -8f);
        Assert.False(settings.leftHandToggle.transform.parent.gameObject.activeSelf);
        Assert.True(settings.gameObject.activeSelf);
        Transform camera = CManagerTrackedGameObjects.instance.FindGameObject("Camera").transform;
        // Three quarters into a real device shot's flight, the camera is expected at the
        // down-range offset.
        Engine.RunSeconds(DeviceShot(60f, 14f, 0f, 3000f).travelTime * 0.75f);
        Assert.Equal(settings.golfCamera.downrangeOffset, camera.position);
        Assert.Empty(Errors);
    }

    static float Fill(NumericData gauge, string sprite)
    {
        // The fill fraction, from 0 to 1, of the gauge's named sprite child.
        return gauge.transform.Find(sprite).GetComponent<UISprite>().fillAmount;
    }

    [Fact]
    public void TheOfflineDialShowsTheDistanceOfALeftShotAndAZeroReadingClearsItsDial()
    {
        StartPractice();
        NumericDisplays hud = NumericDisplays.instance;

        // The first shot carries side spin so that the dial has a fill, which the zero-spin shot
        // that follows must clear.
        Shoot(60f, 14f, 3f, 3000f, 400f);
        Assert.True(Fill(hud.sideSpin, "filledSpriteR") > 0f);
        TFlightData left = Shoot(60f, 14f, -4f, 3000f, 0f);

        // Like its label, the offline dial shows the distance; the arrow shows the side.
        Assert.True(left.offline < -1f);
        // The dial's full scale is 500, so a label of "5" corresponds to a fill of 0.01.
        Assert.Equal(Shown(hud.practiceOffline), Round(Fill(hud.practiceOffline, "filledSpriteR") * 500f));
        Assert.Equal(0f, Fill(hud.practiceOffline, "filledSpriteL"));
        // No side spin: the dial reads CENTER with its fill and roll cleared.
        Assert.Equal("CENTER", Shown(hud.sideSpin));
        Assert.Equal(0f, Fill(hud.sideSpin, "filledSpriteR"));
        Assert.Equal(Vector3.zero, hud.sideSpin.transform.Find("rollObject").localEulerAngles);
        Assert.Empty(Errors);
    }

    [Fact]
    public void AGaugeWithAFlippedFillOrABarShowsItsReadingWithinItsRange()
    {
        NumericData gauge = Engine.CreateSceneObject<NumericData>("Gauge");
        Transform bar = Engine.CreateSceneObject("Bar", typeof(UISprite), typeof(UI_BarGraph)).transform;
        bar.parent = gauge.transform;
        // The Inspector's set-up: a one-sided fill that flips for negative readings.
        gauge.fillAmountShouldFlip = true;
        // Nulling the private left fill through reflection leaves a one-sided gauge, like the
        // set-up the Inspector gives.
        typeof(NumericData).GetField("filledSpriteL", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(gauge, null);
        gauge.Initialize(10, 20);
        // Initialize(10, 20) leaves the bar at zero height before any reading.
        Assert.Equal(0f, bar.localScale.y);

        gauge.UpdateData(20f, 20);
        // A reading of 20 on a range up to 20 fills the bar to full height.
        Assert.Equal(1f, bar.localScale.y);
        gauge.UpdateData(-6f, 20);
        // With the flip, a negative reading shows its magnitude on the single fill: 6 / 20 = 0.3.
        Assert.Equal(0.3f, Fill(gauge, "filledSpriteR"), 3);
    }

    [Fact]
    public void ANewShotsLineGraphDrawsWhereItsTemplateSits()
    {
        StartPractice();
        LineGraph template = NumericDisplays.instance.lineGraphManager.lineGraph;
        template.transform.parent.localPosition = new Vector3(200f, -80f, 0f);
        template.transform.localPosition = new Vector3(-30f, 15f, 0f);

        Shoot(60f);

        LineGraph drawn = System.Array.Find(template.transform.parent.GetComponentsInChildren<LineGraph>(), g => g != template);
        // Each graph is set back in depth (z) by its place in the list.
        Assert.Equal(new Vector2(-30f, 15f), (Vector2)drawn.transform.localPosition);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheDistanceUnitChoiceIsKeptForThePlayer()
    {
        LogIn(11, "units", "units@example.com");
        StartPractice();
        PauseSettings.instance.yardsDistanceUnitsToggle.Set(false);
        PauseSettings.instance.metersDistanceUnitsToggle.Set(true);
        // The toggles' change handler.
        typeof(PauseSettings).GetMethod("SetDistanceUnits", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(PauseSettings.instance, null);
        LeaveByPauseMenu();

        StartPractice();
        Assert.True(PauseSettings.instance.metersDistanceUnitsToggle.value);
        Assert.False(PauseSettings.instance.yardsDistanceUnitsToggle.value);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheNumbersFollowTheMetresAndKphChoice()
    {
        // Both unit choices are made before the range starts, so the HUD is built with metres and
        // km/h.
        YardsConverter.Instance.IsMetricsEnabled = true;
        YardsConverter.Instance.IsKPHEnabled = true;
        StartPractice();
        NumericDisplays hud = NumericDisplays.instance;

        TFlightData shot = Shoot(60f);

        // 1.609344 km to the mile and 0.9144 m to the yard: 100 mph shows "161" and a 150 yd carry
        // shows "137".
        Assert.Equal(Round(shot.totalSpeedMPH * 1.609344f), Shown(hud.ballSpeed));
        Assert.Equal(Round(shot.carry * 0.9144f), Shown(hud.secondaryDistanceDisplay));
        Assert.Equal(Round((shot.carry + shot.roll) * 0.9144f), Shown(hud.avgTotal));
        Assert.Equal("/ KPH", hud.ballSpeed.transform.Find("measurementText").GetComponent<UILabel>().text);
        RangeMarkers markers = CManagerTrackedGameObjects.instance.FindGameObject("RangeMarkers").GetComponent<RangeMarkers>();
        // World z is in metres (yards elsewhere are z / 0.9144), so with metres chosen the 150
        // marker stands at z = 150.
        Assert.Equal(150f, markers.marker150L.transform.position.z, 3);
        Assert.Empty(Errors);
    }
}
