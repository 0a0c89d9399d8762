using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game keeps its state in statics (App.Instance, CommonResources, the stand-in's world):
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the host does (scene "App") in a fresh save folder, and runs it.
/// </summary>
public static class GameHost
{
    public static App App { get { return App.Instance; } }

    public static string NewDataDir()
    {
        var dir = Path.Combine(Path.GetTempPath(), "zm-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Starts scene "App" as the host does, in the save folder given or a new one.</summary>
    public static void Start(string dataDir = null)
    {
        // A fresh start of the game: the last run's pages no longer listen to CommonResources.
        foreach (var f in typeof(CommonResources).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            if (f.Name.EndsWith("MIC")) f.SetValue(null, Activator.CreateInstance(f.FieldType));
        StandIn.Reset();
        StandIn.PersistentDataPath = dataDir ?? NewDataDir();
        UnityEngine.Random.InitState(1); // the same run every time, as the host does
        StandIn.Boot("App");
    }

    /// <summary>Starts the game and waits for the title page.</summary>
    public static App Boot(string dataDir = null)
    {
        Start(dataDir);
        Assert.True(WaitFor(() => StandIn.Find("StartButton") != null, 20f), "title page never showed its start button");
        return App.Instance;
    }

    /// <summary>Boots and presses Start; returns once the lobby has loaded.</summary>
    public static LobbyPage ToLobby(string dataDir = null)
    {
        Boot(dataDir);
        StandIn.Click("StartButton");
        Assert.True(WaitFor(() => App.CurrentPage is LobbyPage && StandIn.Find("NewbieButton") != null, 20f), "lobby never loaded");
        return (LobbyPage)App.CurrentPage;
    }

    /// <summary>Runs frames until the condition holds or the game time runs out.</summary>
    public static bool WaitFor(Func<bool> condition, float seconds)
    {
        for (float t = 0f; t < seconds; t += StandIn.FrameTime)
        {
            if (condition()) return true;
            StandIn.Step();
        }
        return condition();
    }
}
