using System;
using System.IO;
using System.Reflection;
using SYVORIX.UIFrame;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, on fresh save data, for one test.</summary>
public static class TestGame
{
    public static string Start()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // The loading HUD is made once a process; a fresh scene needs it made again.
        typeof(AY_ViewManager).GetField("loadingHudInit", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        Host.Start(dir);
        return dir;
    }
}
