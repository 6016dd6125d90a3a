using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh: its own data folder, no objects, the clock at zero and the
/// host's scenes registered.
/// </summary>
public abstract class TestGame : IDisposable
{
    protected readonly string DataFolder;

    protected TestGame()
    {
        DataFolder = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataFolder);
        Environment.SetEnvironmentVariable("PROGRAM_DATA", DataFolder);
        Scenes.Register();
        Engine.Reset();
    }

    /// <summary>A restart of the program on the same data folder.</summary>
    protected void Restart()
    {
        Engine.Reset();
    }

    protected static void LoadScene(string name)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(name);
        Engine.Step();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(DataFolder, true); } catch (IOException) { }
    }
}
