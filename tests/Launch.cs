using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A launch of the start's own scene with a prefs folder of its own.</summary>
public static class Launch
{
    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>Starts the game as the start does, on the prefs in the folder given (a fresh install when new).</summary>
    public static void Start(string folder, Action prefs = null)
    {
        Host.NewLaunch(folder);
        if (prefs != null)
        {
            prefs();
        }
        Scene.Build();
        Scene.Start();
    }

    public static string Fresh()
    {
        string folder = NewFolder();
        Start(folder);
        return folder;
    }
}
