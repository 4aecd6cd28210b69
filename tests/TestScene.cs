using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Tests share the engine's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh scene for each test, driven by the same host calls as the typed commands, with helpers
/// that play as the player would.
/// </summary>
public static class TestScene
{
    static string folder;

    /// <summary>
    /// What the game printed (Debug.Log and the stand-ins) since the scene loaded.
    /// </summary>
    public static StringWriter Log;

    /// <summary>
    /// Each pin the ball hit, with the score it added in that frame.
    /// </summary>
    public static readonly List<(string tag, int gain)> Hits = new List<(string, int)>();
    static readonly HashSet<Pin> hitPins = new HashSet<Pin>();

    /// <summary>
    /// Empty prefs in a new folder, plus the given saved ints of a returning player.
    /// </summary>
    public static Scene Start(int seed = 1, params (string key, int value)[] prefs)
    {
        folder = Path.Combine(Path.GetTempPath(), "bowling-tests", Guid.NewGuid().ToString("N"));
        return Load(seed, prefs);
    }

    /// <summary>
    /// Opens the game again on the prefs the last scene saved.
    /// </summary>
    public static Scene Restart(int seed = 1) => Load(seed);

    static Scene Load(int seed, params (string key, int value)[] prefs)
    {
        Host.Log = Log = new StringWriter();
        Host.Reset(folder);
        foreach ((string key, int value) in prefs)
            PlayerPrefs.SetInt(key, value);
        // Statics that outlive a scene in one process.
        GameManager.lastDeathCount = 0;
        RainbowMode.rainbowActive = false;
        Coins.sessionsCoins = 0;
        typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Purchaser.isInitialized = false;
        Purchaser.priceStrings.Clear();
        GooglePlayServices.instance = new GooglePlayServices();
        Heyzap.HZInterstitialAd.shown.Clear();
        Heyzap.HZIncentivizedAd.shown.Clear();
        GameAnalyticsSDK.GameAnalytics.events.Clear();
        NativeShare.lastText = NativeShare.lastPath = null;
        HapticPlugin.lastPlayed = null;
        Hits.Clear();
        hitPins.Clear();
        UnityEngine.Random.InitState(seed);
        Scene scene = Scene.Load();
        Host.Run(0.5f);
        return scene;
    }

    public static void Click(string name) => Assert.Null(Host.Click(name));

    public static GameObject Obj(string name) => Host.Objects.First(o => o.name == name);

    /// <summary>
    /// The text a UI object shows.
    /// </summary>
    public static string Text(string name) => Obj(name).GetComponent<UnityEngine.UI.Text>()?.text ?? Obj(name).GetComponent<TMPro.TMP_Text>().text;

    public static string Sprite(string name) => Obj(name).GetComponent<UnityEngine.UI.Image>().sprite.name;

    public static bool Shown(string canvas) => Obj(canvas).GetComponent<CanvasGroup>().alpha == 1f;

    /// <summary>
    /// One frame, noting the pins hit in it.
    /// </summary>
    public static void Step()
    {
        int before = Score.score;
        Host.Step();
        foreach (Pin pin in UnityEngine.Object.FindObjectsOfType<Pin>())
        {
            if (pin.gameObject.layer != Scene.HitPinLayer)
                hitPins.Remove(pin);
            else if (hitPins.Add(pin))
                Hits.Add((pin.tag, Score.score - before));
        }
    }

    public static void Run(float seconds)
    {
        for (int i = (int)Math.Round(seconds / Host.FrameStep); i > 0; i--)
            Step();
    }

    /// <summary>
    /// Runs frames until the condition holds or the timeout passes; says whether it holds.
    /// </summary>
    public static bool Until(Func<bool> condition, float timeout = 10f)
    {
        for (float end = Time.realtimeSinceStartup + timeout; Time.realtimeSinceStartup < end && !condition();)
            Step();
        return condition();
    }

    static float ScreenX(Scene scene, float x)
    {
        Vector3 ball = scene.player.transform.position;
        return scene.camera.WorldToScreenPoint(new Vector3(x, ball.y, ball.z)).x;
    }

    /// <summary>
    /// A drag from the ball to a world x; the finger rests there a moment before lifting, so the
    /// trailing ball catches up while the camera follows.
    /// </summary>
    public static void SteerTo(Scene scene, float x)
    {
        float from = ScreenX(scene, scene.player.transform.position.x), y = Screen.height * 0.2f;
        // A grab needs a first move of at least 5 pixels.
        int moves = Math.Clamp((int)(Math.Abs(ScreenX(scene, x) - from) / 8f), 1, 10);
        for (int i = 0; i <= moves + 8; i++)
        {
            Host.SetFinger(true, new Vector2(from + (ScreenX(scene, x) - from) * Math.Min(i, moves) / moves, y));
            Step();
        }
        Host.SetFinger(false, new Vector2(from, y));
        Step();
    }

    /// <summary>
    /// Plays from the menu into a run, until the ball has rolled in.
    /// </summary>
    public static void Play(Scene scene)
    {
        Click("Play");
        Run(3f);
        Assert.Equal(MenuStates.States.Game, MenuStates.curMenuState);
    }

    static readonly float[] lanes = { -1.5f, 0f, 1.5f };

    static int Value(GameObject o) => o.tag == "RegPin" ? 1 : o.tag == "DoublePointsPin" ? 2 : o.tag == "CoinBoostPin" ? 4 : 0;

    /// <summary>
    /// Plays on until done or the timeout: steers onto the pins of the next row (or onto a wanted
    /// object in it), and dodges a row whose pins would take the score past limit.
    /// </summary>
    public static bool Autopilot(Scene scene, Func<bool> done, float timeout = 60f, Func<GameObject, bool> want = null, int limit = int.MaxValue)
    {
        for (float end = Time.realtimeSinceStartup + timeout; Time.realtimeSinceStartup < end && !done();)
        {
            Vector3 ball = scene.player.transform.position;
            GameObject[] near = UnityEngine.Object.FindObjectsOfType<LinearObjectMovement>().Select(m => m.gameObject)
                .Where(o => o.layer != Scene.HitPinLayer && o.transform.position.z > ball.z - 2f)
                .OrderBy(o => o.transform.position.z).ToArray();
            GameObject pin = near.FirstOrDefault(o => o.layer == Scene.PinLayer && o.transform.position.z > ball.z - 0.8f);
            // An obstacle beside the ball blocks a lane change until it has passed.
            bool blocked = near.Any(o => o.layer == Scene.ObstacleLayer && o.transform.position.z < ball.z + 2f);
            if (pin == null || blocked)
            {
                Step();
                continue;
            }
            GameObject[] row = near.Where(o => Math.Abs(o.transform.position.z - pin.transform.position.z - 2f) < 3f).ToArray();
            GameObject target = row.FirstOrDefault(o => want != null && want(o))
                ?? row.Where(o => o.layer == Scene.PinLayer).OrderBy(o => Math.Abs(o.transform.position.x - ball.x)).First();
            float x = target.transform.position.x;
            if (Score.score + row.Where(o => Math.Abs(o.transform.position.x - x) < 0.5f).Sum(Value) > limit)
                x = lanes.OrderBy(l => row.Where(o => Math.Abs(o.transform.position.x - l) < 1.2f).Sum(o => o.layer == Scene.PinLayer ? 10 : o.layer == Scene.ObstacleLayer ? 100 : 1))
                    .ThenBy(l => Math.Abs(l - ball.x)).First();
            if (Math.Abs(x - ball.x) > 0.25f)
                SteerTo(scene, x);
            else
                Step();
        }
        return done();
    }

    /// <summary>
    /// Plays on until the ball hits one more pin of the given kind.
    /// </summary>
    public static bool HitAnother(Scene scene, string tag)
    {
        int before = Hits.Count(h => h.tag == tag);
        return Autopilot(scene, () => Hits.Count(h => h.tag == tag) > before);
    }

    /// <summary>
    /// Ends the run by dodging every pin, until the restart screen takes input.
    /// </summary>
    public static void EndRun(Scene scene)
    {
        Assert.True(Autopilot(scene, () => MenuStates.curMenuState == MenuStates.States.RestartMenu, 30f, limit: Score.score));
        Run(2.2f);
    }
}
