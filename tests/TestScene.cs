using System;
using System.IO;
using UnityEngine;
using Xunit;

// Tests share the engine's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh scene with empty prefs for each test, driven by the same host calls as the typed
/// commands.
/// </summary>
public static class TestScene
{
    public static Scene Start(int seed = 1)
    {
        Host.Log = TextWriter.Null;
        string folder = Path.Combine(Path.GetTempPath(), "bowling-tests", Guid.NewGuid().ToString("N"));
        Host.Reset(folder);
        // Statics that outlive a scene in one process.
        PlayerCollision.OnHitPin = null;
        GameManager.lastDeathCount = 0;
        RainbowMode.rainbowActive = false;
        Coins.sessionsCoins = 0;
        UnityEngine.Random.InitState(seed);
        Scene scene = Scene.Load();
        Host.Run(0.5f);
        return scene;
    }

    public static void Click(string name) => Assert.Null(Host.Click(name));
}
