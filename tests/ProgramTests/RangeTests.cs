using System.Collections.Generic;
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
    readonly List<string> errors = new List<string>();

    public RangeTests()
    {
        Engine.LogHandler = line =>
        {
            if (line.StartsWith("Exception") || line.StartsWith("Error")) errors.Add(line);
        };
    }

    public override void Dispose()
    {
        // Leaves the range as the game does, so that its singletons are reset for the next test.
        if (CGameManager.instance != null && SceneManager.GetActiveScene().name == Scenes.Range)
        {
            CGameManager.instance.RequestShutdown(false);
            Engine.RunFrames(3);
        }
        Engine.LogHandler = System.Console.WriteLine;
        base.Dispose();
    }

    static void StartPractice()
    {
        Engine.CreateSceneObject<CGameSelectManager>("CGameSelectManager").SetGameModePractice();
        LoadScene(Scenes.Range);
        Engine.RunFrames(3);
    }

    /// <summary>A shot from the device; true once the ball has landed and the numbers are up again.</summary>
    static TFlightData Shoot(float metersPerSecond, float launch = 14f, float side = 0f, float backSpin = 3000f, float sideSpin = 0f)
    {
        Security.SecurityWrapperService.Instance.MakeTestShot(
            new RIPESpeedParamsType { totalSpeed = metersPerSecond, launchAngle = launch, horizontalAngle = side },
            new RIPESpinParamsType { backSpin = backSpin, sideSpin = sideSpin },
            default(RIPEFlightParamsType));
        TFlightData flight = CFlightDataStorage.instance.GetMostRecentFlight();
        Assert.True(Engine.RunUntil(() => CGameManager.instance.isReplayReady, 30f));
        Engine.RunSeconds(1.5f);
        return flight;
    }

    static string Shown(NumericData gauge)
    {
        return gauge.transform.Find("dataAmount").GetComponent<UILabel>().text;
    }

    static string Round(float value)
    {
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
        Assert.Equal((Mathf.RoundToInt(fast.carry) + Mathf.RoundToInt(fast.roll)).ToString(), Shown(hud.practiceTotalYds));
        Assert.Equal(Round(fast.launchAngle) + NumericDisplays.DegreeSymbol, Shown(hud.launchAngle));
        Assert.Equal(Round(fast.backSpin), Shown(hud.backSpin));

        TFlightData slow = Shoot(45f, 20f, -3f, 6000f, -600f);
        Assert.Equal(2, CFlightDataStorage.instance.GetFlights().Count);
        Assert.True(fast.carry > slow.carry && slow.carry > 0f);
        Assert.Equal(Round(slow.totalSpeedMPH), Shown(hud.ballSpeed));
        Assert.Equal(Round(slow.carry), Shown(hud.secondaryDistanceDisplay));
        Assert.Equal(Round(Mathf.Abs(slow.sideSpin)), Shown(hud.sideSpin));
        Assert.Equal(Round((fast.carry + fast.roll + slow.carry + slow.roll) / 2f), Shown(hud.avgTotal));
        Assert.Empty(errors);
    }
}
