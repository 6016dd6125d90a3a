using System;
using System.IO;
using System.Reflection;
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

    public virtual void Dispose()
    {
        Restart();
        try { Directory.Delete(DataFolder, true); } catch (IOException) { }
    }
}
