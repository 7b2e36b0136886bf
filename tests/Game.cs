using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example host's scenes for a test, each run with a fresh engine and its own data folder.</summary>
public static class Game
{
    public static readonly List<string> logs = new List<string>();

    /** A new persistent-data folder */
    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /** Loads the scene after a reset, in the given data folder (a new one when null), and runs a few frames */
    public static string Load(string scene, string folder = null, float seconds = 0.1f)
    {
        folder ??= NewFolder();
        Program.Start(scene, folder);
        logs.Clear();
        Application.logMessageReceived += (text, stack, type) => logs.Add(type + ": " + text);
        if (seconds > 0) Program.Wait(seconds);
        return folder;
    }

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    public static T[] FindAll<T>() where T : Object => Object.FindObjectsOfType<T>();
    public static GameObject Named(string name) => GameObject.Find(name);

    /** Runs typed host lines */
    public static void Run(params string[] lines)
    {
        foreach (string line in lines) Program.Run(line);
    }

    /** No exception was logged by the engine */
    public static void NoExceptions() => Assert.DoesNotContain(logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
}
