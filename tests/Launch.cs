using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Launches of the start's own scene, each with a prefs folder of its own, driven by the start's commands.</summary>
public static class Launch
{
    /// <summary>What Debug.Log printed since the launch.</summary>
    public static List<string> logs;

    private static readonly string root = Path.Combine(Path.GetTempPath(), "game-tests", Environment.ProcessId.ToString());

    public static string NewFolder()
    {
        if (!Directory.Exists(root) && Directory.Exists(Path.GetDirectoryName(root)))
        {
            // Folders of earlier runs go.
            Directory.Delete(Path.GetDirectoryName(root), true);
        }
        string folder = Path.Combine(root, Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>
    /// Starts the game as the start does, on the prefs of the folder, after setting the prefs given
    /// and changing the built scene as given.
    /// </summary>
    public static string Start(string folder, Action prefs = null, Action scene = null)
    {
        Host.NewLaunch(folder);
        logs = new List<string>();
        Application.logMessageReceived += (message, stack, type) => logs.Add(message);
        if (prefs != null)
        {
            prefs();
        }
        Scene.Build();
        if (scene != null)
        {
            scene();
        }
        Scene.Start();
        return folder;
    }

    public static string Fresh()
    {
        return Start(NewFolder());
    }

    /// <summary>A launch after the tutorial was played, with the prefs given.</summary>
    public static string Played(Action prefs = null)
    {
        return Start(NewFolder(), () =>
        {
            CCPlayerPrefs.SetTutorialFinished(true);
            if (prefs != null)
            {
                prefs();
            }
        });
    }

    /// <summary>Runs the start's commands, one a line.</summary>
    public static void Run(string commands)
    {
        foreach (string line in commands.Split('\n'))
        {
            Assert.True(Program.Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)));
        }
    }

    public static GameObject Find(string name)
    {
        return Host.SceneObjects().FirstOrDefault(g => g.name == name);
    }

    /// <summary>Runs frames until an object of the name is live, for a minute of game time at most.</summary>
    public static void WaitFor(string name)
    {
        for (int i = 0; i < 60 * 60 && Find(name) == null; i++)
        {
            Host.Frame();
        }
    }

    public static int Count(string name)
    {
        return Host.SceneObjects().Count(g => g.name == name);
    }

    public static PlayerController Player
    {
        get { return UnityEngine.Object.FindObjectOfType<PlayerController>(); }
    }

    public static bool Logged(string text)
    {
        return logs.Any(l => l.Contains(text));
    }

    /// <summary>Bounces on the storm cloud, which turns to lightning, then touches the lightning.</summary>
    public static void DieByLightning()
    {
        Find("StormCloud").transform.position = Player.transform.position + Vector3.down;
        Run("touch StormCloud\nwait 0.2\ntouch Lightning");
    }

    /// <summary>Dies by lightning and dismisses the continue screen, which ends the run.</summary>
    public static void DieAndDismiss()
    {
        DieByLightning();
        Run("wait 2\npress UI.ContinueDismiss\nwait 0.1");
    }

    /// <summary>Plays a run to the game-over screen.</summary>
    public static void PlayToGameOver()
    {
        Run("tap");
        DieAndDismiss();
        Assert.Equal(UI.State.GameOver, UI.currentState);
    }
}
