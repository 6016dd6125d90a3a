using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DalviRelWrapper;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh: its own data folder, no objects, the clock at zero and the
/// host's scenes registered.
/// </summary>
public abstract class TestGame : IDisposable
{
    protected readonly string DataFolder;

    /// <summary>The log's exception and error lines, once RecordErrors has the log gather them.</summary>
    protected readonly List<string> Errors = new List<string>();

    bool rangeStarted;

    protected TestGame()
    {
        DataFolder = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataFolder);
        Environment.SetEnvironmentVariable("PROGRAM_DATA", DataFolder);
        Scenes.Register();
        Restart();
    }

    /// <summary>A restart of the program on the same data folder.</summary>
    protected void Restart()
    {
        Engine.Reset();
        ResetGameStatics();
    }

    /// <summary>
    /// The game's static state as a new process starts with it: static fields cleared, then each
    /// class's static initializer run again.
    /// </summary>
    static unsafe void ResetGameStatics()
    {
        const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        foreach (Type type in typeof(LoginManager).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters)
            {
                continue;
            }
            foreach (FieldInfo field in type.GetFields(statics))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
            if (type.TypeInitializer != null)
            {
                ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
            }
        }
    }

    protected static void LoadScene(string name)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(name);
        Engine.Step();
    }

    /// <summary>Has the log gather its exception and error lines in Errors (Dispose sets it back to the console).</summary>
    protected void RecordErrors()
    {
        Engine.LogHandler = line =>
        {
            if (line.StartsWith("Exception") || line.StartsWith("Error")) Errors.Add(line);
        };
    }

    /// <summary>
    /// The range started as the dashboard starts it: the mode chosen on the CGameSelectManager that the game
    /// carries from Main (a new one when there is none yet), then the range scene.
    /// </summary>
    protected void StartRange(Action<CGameSelectManager> mode)
    {
        mode(CGameSelectManager.instance != null ? CGameSelectManager.instance : Engine.CreateSceneObject<CGameSelectManager>("CGameSelectManager"));
        LoadScene(Scenes.Range);
        Engine.RunFrames(3);
        rangeStarted = true;
    }

    /// <summary>The range in Practice mode.</summary>
    protected void StartPractice()
    {
        StartRange(m => m.SetGameModePractice());
    }

    /// <summary>Leaves the range as the game does, so that its singletons are reset.</summary>
    protected static void LeaveRange()
    {
        CGameManager.instance.RequestShutdown(false);
        Engine.RunFrames(3);
    }

    /// <summary>A shot from the device stand-in (speed in m/s, angles in degrees, spin in rpm); its flight.</summary>
    protected static TFlightData DeviceShot(float metersPerSecond, float launch, float side, float backSpin, float sideSpin = 0f)
    {
        Security.SecurityWrapperService.Instance.MakeTestShot(
            new RIPESpeedParamsType { totalSpeed = metersPerSecond, launchAngle = launch, horizontalAngle = side },
            new RIPESpinParamsType { backSpin = backSpin, sideSpin = sideSpin },
            default(RIPEFlightParamsType));
        return CFlightDataStorage.instance.GetMostRecentFlight();
    }

    /// <summary>
    /// A device shot on the range, played until the ball rests and the next one is teed, then the seconds
    /// given for the numbers to come up again; its flight.
    /// </summary>
    protected static TFlightData Shoot(float metersPerSecond, float launch = 14f, float side = 0f, float backSpin = 3000f, float sideSpin = 0f, float settle = 1.5f)
    {
        TFlightData flight = DeviceShot(metersPerSecond, launch, side, backSpin, sideSpin);
        Assert.True(Engine.RunUntil(() => CGameManager.instance.isReplayReady, 30f));
        Engine.RunSeconds(settle);
        return flight;
    }

    /// <summary>
    /// Sign-in offline as the login screen does it: the profile built (from the local database's player of
    /// that name, if there is one) and, unless told otherwise, the session started.
    /// </summary>
    protected static void LogInOffline(string userName, bool startSession = true)
    {
        ApplicationDataManager.instance.SetOfflineModeTo(true);
        ApplicationDataManager.instance.BuildPlayerProfile(userName);
        ApplicationDataManager.instance.SetUserLoggedInStatus(true);
        if (startSession)
        {
            ApplicationDataManager.instance.StartSession();
        }
    }

    /// <summary>Offline sign-in of a player kept in the local database.</summary>
    protected static void LogIn(int id, string name, string email = null)
    {
        Data.User user = Data.DataEntry.GetInstance<Data.User>(id);
        user.UserName = name;
        user.Email = email;
        DatabaseManager.InsertOrUpdate(user);
        LogInOffline(name);
    }

    public virtual void Dispose()
    {
        // A range that StartRange started is left, and the log goes back to the console.
        if (rangeStarted && CGameManager.instance != null && SceneManager.GetActiveScene().name == Scenes.Range)
        {
            LeaveRange();
        }
        Engine.LogHandler = Console.WriteLine;
        Restart();
        try { Directory.Delete(DataFolder, true); } catch (IOException) { }
    }
}
