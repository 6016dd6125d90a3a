// The start: does the engine's part. Registers the scene builders, loads "SplashScene" and runs
// frames on the simulated clock, paced to real time, until the game quits or --seconds N pass.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        double seconds = double.PositiveInfinity;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--seconds")
            {
                seconds = double.Parse(args[i + 1], CultureInfo.InvariantCulture);
            }
        }

        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("SplashScene");

        var clock = Stopwatch.StartNew();
        string scene = null;
        while (!Engine.QuitRequested && Time.time < seconds)
        {
            Engine.Step();
            string loaded = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            if (loaded != scene)
            {
                scene = loaded;
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[host] {0:0.00} s: scene \"{1}\" loaded", Time.time, scene));
            }
            int ahead = (int)(Time.time * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0)
            {
                Thread.Sleep(ahead);
            }
        }
        Engine.Reset();
        return 0;
    }
}
