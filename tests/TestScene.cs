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

    /// <summary>
    /// Drags the ball toward a world x, as the player would: from the ball's screen x past the
    /// target's, since the ball trails the finger.
    /// </summary>
    public static void SteerTo(Scene scene, float x)
    {
        Vector3 ball = scene.player.transform.position;
        float from = scene.camera.WorldToScreenPoint(ball).x;
        float to = scene.camera.WorldToScreenPoint(new Vector3(x, ball.y, ball.z)).x;
        Commands.Drag(from, to + (to - from) * 0.35f, 0.25f);
    }

    /// <summary>
    /// Plays from the menu into a run, until the ball has rolled in.
    /// </summary>
    public static void Play(Scene scene)
    {
        Click("Play");
        Host.Run(3f);
        Assert.Equal(MenuStates.States.Game, MenuStates.curMenuState);
    }
}
