using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DalviRelWrapper;
using Security;
using UnityEngine;

/// <summary>
/// Debug shot emulator. EmulateShots reads the shots listed in the debug panel's input CSV; Update,
/// which UIData drives every frame, sends them one at a time as device test shots, so each one flies
/// like a real shot. When a shot's flight is over, its launch values and the flight's carry, roll,
/// offline and height go to a line of the panel's output CSV.
/// Input: one shot a line, "totalSpeed,launchAngle,horizontalAngle,backSpin,sideSpin,spinAxis,totalSpin"
/// in invariant numbers; a line that is not all numbers (such as a header) is skipped.
/// </summary>
public static class ShotsEmulatorController
{
    private const int InputColumns = 7;
    private const string OutputHeader = "totalSpeed,launchAngle,horizontalAngle,backSpin,sideSpin,spinAxis,totalSpin,carry,roll,offline,maxHeight";
    /// <summary>
    /// A shot's flight is first looked at after MinSecondsPerShot and given up on after
    /// MaxSecondsPerShot; the game gets SecondsBetweenShots to finish a shot before the next one.
    /// </summary>
    private const float MinSecondsPerShot = 1f;
    private const float MaxSecondsPerShot = 30f;
    private const float SecondsBetweenShots = 5f;

    private static readonly Queue<float[]> _shots = new Queue<float[]>();
    private static float[] _currentShot;
    private static TFlightData _flightBeforeShot;
    private static float _shotTime;
    private static float _nextShotTime;
    private static string _outputPath;

    public static void EmulateShots()
    {
        DebugPanelData panel = MonoSingleton<UIData>.Singleton.DebugPanelData;
        string inputPath = panel.GetInputPath();
        if (!File.Exists(inputPath))
        {
            AppLog.Log("Shots emulator: input file not found: " + inputPath, true);
            return;
        }

        _shots.Clear();
        _currentShot = null;
        foreach (string line in File.ReadAllLines(inputPath))
        {
            float[] shot = ParseShot(line);
            if (shot != null)
            {
                _shots.Enqueue(shot);
            }
        }

        _outputPath = panel.GetOutputPath();
        File.WriteAllText(_outputPath, OutputHeader + Environment.NewLine);
        _nextShotTime = Time.time;
        AppLog.Log(string.Format("Shots emulator: {0} shots read from {1}", _shots.Count, inputPath), true);
    }

    public static void Update()
    {
        if (_currentShot != null)
        {
            float elapsed = Time.time - _shotTime;
            if (elapsed < MinSecondsPerShot || (IsBallFlying() && elapsed < MaxSecondsPerShot))
            {
                return;
            }
            WriteResult();
            _currentShot = null;
            _nextShotTime = Time.time + SecondsBetweenShots;
        }

        if (_shots.Count == 0 || Time.time < _nextShotTime)
        {
            return;
        }

        float[] shot = _shots.Dequeue();
        _currentShot = shot;
        _flightBeforeShot = GetMostRecentFlight();
        _shotTime = Time.time;
        SecurityWrapperService.Instance.MakeTestShot(
            new RIPESpeedParamsType { totalSpeed = shot[0], launchAngle = shot[1], horizontalAngle = shot[2] },
            new RIPESpinParamsType { backSpin = shot[3], sideSpin = shot[4], spinAxis = shot[5], totalSpin = shot[6] },
            new RIPEFlightParamsType { carry = 0.0f, maxHeight = 0.0f });
    }

    private static float[] ParseShot(string line)
    {
        string[] cells = line.Split(',');
        if (cells.Length < InputColumns)
        {
            return null;
        }
        float[] shot = new float[InputColumns];
        for (int i = 0; i < InputColumns; i++)
        {
            if (!float.TryParse(cells[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out shot[i]))
            {
                return null;
            }
        }
        return shot;
    }

    /// <summary>
    /// Outside the range scene nothing flies the shot, and the line gets the launch values only.
    /// </summary>
    private static void WriteResult()
    {
        IEnumerable<float> values = _currentShot;
        TFlightData flight = GetMostRecentFlight();
        if (flight != null && flight != _flightBeforeShot)
        {
            values = values.Concat(new[] { flight.carry, flight.roll, flight.offline, flight.maxHeight });
        }
        string line = string.Join(",", values.Select(v => v.ToString("0.##", CultureInfo.InvariantCulture)));
        File.AppendAllText(_outputPath, line + Environment.NewLine);
    }

    private static bool IsBallFlying()
    {
        return CSimulationManager.instance != null && !CSimulationManager.instance.isSimulationComplete;
    }

    private static TFlightData GetMostRecentFlight()
    {
        return CFlightDataStorage.instance != null ? CFlightDataStorage.instance.GetMostRecentFlight() : null;
    }
}
