/*
 * Checks the game's rules, branches and error paths by loading a fresh scene through TestScene,
 * stepping frames with Run, and then reading the scene's objects, PlayerPrefs and the game's
 * static fields. Every test starts with Start, which gives it empty prefs in a new folder and a
 * seeded Random. QuietRun goes further: it plays into a run, then stops the spawner and empties
 * the pool, so each test places its own pins and obstacles with Send. Time is measured by how many
 * frames Run advances, so the assertions check behaviour just before and just after the game's
 * delays.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;
using States = MenuStates.States;

/// <summary>
/// The rules, branches and error paths the jobs rest on, on the example's scene.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// A run with the spawner stopped and the lane empty, so each test sends its own objects.
    /// </summary>
    static Scene QuietRun()
    {
        // Start loads with seed 1 and runs 0.5s; Play clicks Play, runs 3s and asserts the Game
        // state.
        Scene scene = Start();
        Play(scene);
        // The spawner is stopped before the pool is emptied, so the lane stays empty until a test
        // sends something.
        scene.spawner.StopSpawning();
        scene.pooler.DisableAllObjects();
        return scene;
    }

    /// <summary>
    /// The object keeps the prefab's own y, so only its lane x (-1.5, 0 or 1.5) and its distance
    /// ahead z are chosen here.
    /// </summary>
    static GameObject Send(Scene scene, GameObject prefab, float x, float z) =>
        scene.pooler.SpawnFromPool(prefab, new Vector3(x, prefab.transform.position.y, z));

    /// <summary>
    /// The three miss markers are Miss1 to Miss3; the tests read white as unused and red as a
    /// counted miss.
    /// </summary>
    static Color MissColour(int i) => Obj("Miss" + i).GetComponent<UnityEngine.UI.Image>().color;

    [Fact]
    public void GameTransition_LeavingAScreenDisablesItAndInputReturnsAfter2Point1SecondsExceptInGame()
    {
        // Start leaves the menu on screen, so the first transition leaves MenuCanvas, and each
        // later one leaves the canvas the previous loop showed.
        Scene scene = Start();
        GameObject input = Obj("EventSystem");
        string from = "MenuCanvas";
        foreach ((States to, string canvas) in new[] { (States.SettingsMenu, "SettingsCanvas"), (States.RestartMenu, "RestartCanvas"),
            (States.SelectBall, "SelectBallCanvas"), (States.UnlockBall, "UnlockCanvas"), (States.MainMenu, "MenuCanvas"), (States.Game, "GameCanvas") })
        {
            // GameTransition is a coroutine, so it has to be started on a MonoBehaviour and only
            // moves on as Run steps frames.
            scene.gameManager.StartCoroutine(scene.gameManager.GameTransition(to));
            // At 0.55s the old screen is still up with input already off; by 0.65s the state has
            // changed and the new canvas is shown.
            Run(0.55f);
            Assert.True(Shown(from));
            Assert.False(input.activeSelf);
            Run(0.1f);
            Assert.Equal(to, MenuStates.curMenuState);
            Assert.False(Shown(from) || Obj(from).GetComponent<CanvasGroup>().interactable);
            Assert.True(Shown(canvas));
            Assert.Equal(to == States.SettingsMenu || to == States.RestartMenu, Shown("GenericCanvas"));
            // Input is still off at 2.05s and back at 2.15s, except in Game, where it stays off.
            Run(1.4f);
            Assert.False(input.activeSelf);
            Run(0.1f);
            Assert.Equal(to != States.Game, input.activeSelf);
            from = canvas;
        }
    }

    [Fact]
    public void Click_RefusedWhileTheEventSystemIsOffDoesNothing()
    {
        Start();
        // Play turns the EventSystem off, so 0.3s later Host.Click returns a refusal naming it
        // instead of null.
        Click("Play");
        Run(0.3f);
        Assert.Contains("EventSystem", Host.Click("SettingsButton"));
        // By 2.8s the run has started and the refused settings click never opened its canvas.
        Run(2.5f);
        Assert.Equal(States.Game, MenuStates.curMenuState);
        Assert.False(Shown("SettingsCanvas"));
        Assert.NotNull(Host.Click("PlayAgain"));
    }

    [Fact]
    public void Combo_HitWithinMaxComboTimeContinuesALaterHitStartsAgain()
    {
        Scene scene = QuietRun();
        GameObject pin = scene.spawner.pinPrefabs[0];
        // Both pins start at z=3, so the two hits are 1.9s apart; the third is sent 2.2s after the
        // second, which resets the count to 1.
        Send(scene, pin, 0f, 3f);
        Run(1.9f);
        Send(scene, pin, 0f, 3f);
        Run(0.2f);
        Assert.Equal(2, scene.playerStrike.comboCount);
        Run(2f);
        Send(scene, pin, 0f, 3f);
        Run(0.2f);
        Assert.Equal(1, scene.playerStrike.comboCount);
        // Three hits in total give a score of 3.
        Assert.Equal(3, Score.score);
    }

    [Fact]
    public void Misses_HitPinsAndRainbowPinsAreNoMissesAndTheThirdMissEndsTheRun()
    {
        Scene scene = QuietRun();
        GameObject pin = scene.spawner.pinPrefabs[0];
        // A pin at x=0 is hit, so no miss marker turns red.
        Send(scene, pin, 0f, 3f);
        Run(1.5f);
        Assert.Equal(Color.white, MissColour(1));
        // In rainbow state, a pin that passes in another lane (x=1.5) still counts as no miss.
        scene.spawner.TransitionToRainbowState();
        Send(scene, pin, 1.5f, 3f);
        Run(1.5f);
        Assert.Equal(Color.white, MissColour(1));
        // Back in the normal state, two passed pins turn Miss1 and Miss2 red while the run goes
        // on.
        scene.spawner.StateTransition();
        Send(scene, pin, 1.5f, 3f);
        Send(scene, pin, 1.5f, 6f);
        Run(1.5f);
        Assert.Equal((Color.red, Color.red, Color.white), (MissColour(1), MissColour(2), MissColour(3)));
        Assert.Equal(States.Game, MenuStates.curMenuState);
        // The third passed pin, at x=-1.5, ends the run; the restart menu must show within 4s.
        Send(scene, pin, -1.5f, 3f);
        Assert.True(Until(() => MenuStates.curMenuState == States.RestartMenu, 4f));
    }

    [Fact]
    public void ContinuePercent_OnlyJustUnderABestOfAtLeastTheMinimum()
    {
        // With a best of 40, only scores 36 to 39 return true: 35 is too far below it, and 40 or
        // more is not under it.
        Scene scene = Start(1, ("Highscore", 40));
        Score score = scene.gameManager.score;
        // ResetScore follows each change of the saved best, and the check after it depends on the
        // new best being read.
        score.ResetScore();
        Assert.Equal(new[] { false, true, true, false, false },
            new[] { 35, 36, 39, 40, 41 }.Select(s => { Score.score = s; return score.CheckContinuePercent(); }));
        // A wider percent shows the minimum best on its own.
        score.continueShowPercent = 50f;
        // With the wider percent, a best of 10 and a score of 8 pass, while a best of 9 fails with
        // the same score.
        PlayerPrefs.SetInt("Highscore", 10);
        score.ResetScore();
        Score.score = 8;
        Assert.True(score.CheckContinuePercent());
        PlayerPrefs.SetInt("Highscore", 9);
        score.ResetScore();
        Score.score = 8;
        Assert.False(score.CheckContinuePercent());
    }

    [Fact]
    public void Challenge_ProgressStopsAtTheGoalAndIsLoadedAfterARestart()
    {
        // A saved challenge type of 4 loads as Shields, with a goal of 2.
        Start(1, ("ChallengeType", 4), ("ChallengeGoal", 2));
        ChallengesManager challenge = ChallengesManager.instance;
        Assert.Equal(ChallengeTypes.Shields, challenge.curChallengeType);
        challenge.AddProgress();
        Assert.False(challenge.ChallengeComplete());
        challenge.AddProgress();
        // The third AddProgress leaves progress at the goal of 2.
        challenge.AddProgress();
        Assert.Equal(2, challenge.challengeProgress);
        Assert.True(challenge.ChallengeComplete());
        // Quit comes before Restart, so the reload runs on the prefs the scene saved as it closed.
        Host.Quit();
        Restart();
        challenge = ChallengesManager.instance;
        Assert.Equal((4, ChallengeTypes.Shields, 2, 2), (challenge.curChallengeIndex, challenge.curChallengeType, challenge.challengeGoal, challenge.challengeProgress));
        Assert.Equal("Collect 2 shields", Text("ChallengeText"));
    }

    [Fact]
    public void UnlockBall_ScrollWrapsSavesOnlyUnlockedSkinsAndUnlocksOnlyLockedOnes()
    {
        // Skin 3 is unlocked in advance; from the test's results, skin 0 counts as unlocked with
        // no pref set.
        Scene scene = Start(1, ("SkinUnlocked3", 1));
        Click("BallSelectButton");
        Run(2.2f);
        // Scrolling left from Classic wraps to Candy, the last skin; it is locked, so CurrentSkin
        // stays 0.
        Click("ScrollLeft");
        Run(0.5f);
        Assert.Equal("Candy", Text("BallName"));
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentSkin"));
        foreach (string name in new[] { "Classic", "Fire", "Ice", "Gold" })
        {
            Click("ScrollRight");
            Run(0.5f);
            Assert.Equal(name, Text("BallName"));
        }
        // Fire and Ice are passed over without saving, and Gold (index 3) is saved.
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentSkin"));
        // Four unlocks cover the four locked skins, after which all six prefs read 1 and no
        // further unlock is possible.
        for (int i = 0; i < 4; i++)
            scene.unlockBall.UnlockRandomSkin();
        // Run lets the unlocks play out before the prefs and achievements are read.
        Run(3.5f);
        Assert.All(Enumerable.Range(0, 6), i => Assert.Equal(1, PlayerPrefs.GetInt("SkinUnlocked" + i)));
        // The achievement ids are compared after sorting, so the order they were granted in does
        // not matter.
        Assert.Equal(new[] { 0, 1, 3, 4 }, GooglePlayServices.instance.achievements.OrderBy(a => a));
        Assert.False(scene.unlockBall.CanUnlockSkin());
    }

    [Fact]
    public void HeyZap_InterstitialTakesTheFirstReadyDeathTagAndACountPastFiveWraps()
    {
        Start();
        // A second copy removes itself and leaves the ads to the first.
        new GameObject("HeyZapCopy").AddComponent<HeyZapManager>();
        // One frame lets the copy remove itself before any ad is asked for.
        Step();
        HeyZapManager.instance.ShowSomeAd(4);
        // A death count of 6 is past five, so after the ad the count goes back to 0.
        GameManager.lastDeathCount = 6;
        HeyZapManager.instance.ShowSomeAd(6);
        Assert.Equal(0, GameManager.lastDeathCount);
        // The ad stand-in fetches again on resume, so the first tag is always ready.
        Assert.Equal(new[] { HeyZapManager.OneDeathTag, HeyZapManager.OneDeathTag }, Heyzap.HZInterstitialAd.shown);
        Assert.Equal(HeyZapManager.OneDeathTag, Text("DeathText"));
        // After the ads, the loader is hidden, time runs at normal speed and the music is unmuted.
        Assert.False(Obj("Loader").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Obj("Music").GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void Store_UnpaidPurchaseKeepsInterstitialsACompletedOneStopsThemForGood()
    {
        Start();
        // The declined payment is written to the log, and interstitials keep showing afterwards.
        Click("RemoveAdsButton");
        Assert.Contains("PurchaseFailureReason: PaymentDeclined", Log.ToString());
        HeyZapManager.instance.ShowSomeAd(2);
        Assert.Single(Heyzap.HZInterstitialAd.shown);
        // After the completed purchase, a further ShowSomeAd adds nothing to the shown list.
        UnityEngine.Purchasing.UnityPurchasing.CompletePurchaseForTest(Purchaser.removeAdsID);
        HeyZapManager.instance.ShowSomeAd(2);
        Assert.Single(Heyzap.HZInterstitialAd.shown);
        // On reload, noAds is read back as true and the remove-ads button refuses clicks.
        Restart();
        Assert.True(PlayerSettings.noAds);
        Assert.NotNull(Host.Refusal(Obj("RemoveAdsButton")));
    }

    [Fact]
    public void DecreaseCoins_SpendsAnUnlockClampsUnusedSessionCoinsAtZeroAndLaterCoinsAddToWhatIsLeft()
    {
        // An unlock costs 1000 here: 2500 coins become 1500, and 300 session coins would go to
        // -700, so they stop at 0.
        Scene scene = Start(1, ("Coins", 2500), ("SeccionCoins", 300));
        scene.coins.DecreaseCoins();
        Assert.Equal("1500", Text("CoinText"));
        Assert.Equal((1500, 0), (PlayerPrefs.GetInt("Coins"), PlayerPrefs.GetInt("SeccionCoins")));
        // With 1700 session coins, the same spend leaves 500 coins and 700 session coins.
        PlayerPrefs.SetInt("SeccionCoins", 1700);
        scene.coins.DecreaseCoins();
        Assert.Equal((500, 700), (PlayerPrefs.GetInt("Coins"), PlayerPrefs.GetInt("SeccionCoins")));
        // AddCoin(1) takes the session count from 700 to 800, so it adds to what was left rather
        // than starting again.
        scene.coins.AddCoin(1);
        Assert.Equal(800, PlayerPrefs.GetInt("SeccionCoins"));
    }

    [Fact]
    public void Shield_LayerPassesObstaclesUntilMaxShieldTimeAndReturnsToPlayerQuarterSecondLater()
    {
        Scene scene = QuietRun();
        Renderer ball = Obj("Ball").GetComponent<Renderer>();
        scene.shield.ActivateShield();
        // The obstacle reaches the ball while the shield is up, and the ball is still drawn 1s
        // later.
        Send(scene, scene.spawner.obstaclePrefabs[0], 0f, 5f);
        Run(1f);
        Assert.True(ball.enabled);
        // The shield is still active at 7.95s and off at 8.05s.
        Run(6.95f);
        Assert.True(scene.shield.isShieldActive);
        Run(0.1f);
        Assert.False(scene.shield.isShieldActive);
        Assert.Equal(Scene.ShieldLayer, scene.player.layer);
        // The layer stays ShieldLayer for a short while after the shield ends: it is still set at
        // 0.15s and back to PlayerLayer by 0.25s.
        Run(0.15f);
        Assert.Equal(Scene.ShieldLayer, scene.player.layer);
        Run(0.1f);
        Assert.Equal(Scene.PlayerLayer, scene.player.layer);
        // With the player layer back, a second obstacle hides the ball.
        Send(scene, scene.spawner.obstaclePrefabs[1], 0f, 5f);
        Run(0.5f);
        Assert.False(ball.enabled);
    }

    [Fact]
    public void Spawner_StateChangesAfterTenToFifteenPinsAndRainbowSendsOnlyPinsInEveryLane()
    {
        Scene scene = QuietRun();
        PlayerStrike strike = scene.playerStrike;
        int pins = 0;
        // Hits are spaced 2.1s apart; the loop stops when the state leaves Pins, or after 16 hits
        // if it never does.
        for (; GameStates.curState == GameStates.States.Pins && pins < 16; pins++)
        {
            strike.CheckPinCount();
            Run(2.1f);
        }
        Assert.InRange(pins, 10, 15);
        Assert.Equal(1.5f, strike.maxComboTime);
        // Ten quick hits start rainbow mode, which pin counts then leave alone.
        for (int i = 0; i < 10; i++)
            strike.CheckPinCount();
        Run(1.5f);
        Assert.Equal(GameStates.States.Rainbow, GameStates.curState);
        // Fifteen more hits, 1.1s apart, leave rainbow state unchanged.
        for (int i = 0; i < 15; i++)
        {
            strike.CheckPinCount();
            Run(1.1f);
        }
        Assert.Equal(GameStates.States.Rainbow, GameStates.curState);
        scene.spawner.StartSpawning();
        Run(1.3f);
        // After 1.3s of spawning there are six movers; grouped by rounded z, each row fills all
        // three lanes, and all of them are pins.
        LinearObjectMovement[] rows = Object.FindObjectsOfType<LinearObjectMovement>();
        Assert.Equal(6, rows.Length);
        Assert.All(rows.GroupBy(m => Mathf.Round(m.transform.position.z)), row => Assert.Equal(3, row.Select(m => m.transform.position.x).Distinct().Count()));
        Assert.All(rows, m => Assert.EndsWith("Pin", m.tag));
    }

    [Fact]
    public void Pooler_DisableNearObjectsClearsOnlyActiveObjectsInTheRange()
    {
        Scene scene = QuietRun();
        // Objects at z = -0.5 and 75.5 lie outside [0, 75] and stay active; z = 0 and 75 count as
        // inside, so the range includes both ends.
        GameObject[] objects = new[] { -0.5f, 0f, 40f, 75f, 75.5f }.Select(z => Send(scene, scene.spawner.pinPrefabs[0], 1.5f, z)).ToArray();
        scene.pooler.DisableNearObjects(0f, 75f);
        Assert.Equal(new[] { true, false, false, false, true }, objects.Select(o => o.activeSelf));
    }

    class Listener : MonoBehaviour
    {
        public int heard;

        /// <summary>
        /// Counts each delivery, whatever the payload.
        /// </summary>
        public void Hear(object o) => heard++;
    }

    [Fact]
    public void EventManager_CallsEveryListenerOfANameSkipsDestroyedOnesAndIgnoresUnknownNames()
    {
        Start();
        Listener a = new GameObject("A").AddComponent<Listener>(), b = new GameObject("B").AddComponent<Listener>();
        EventManager.StartListening("rule_test", a.Hear);
        EventManager.StartListening("rule_test", b.Hear);
        EventManager.TriggerEvent("rule_test", null);
        // No frame runs between Destroy and the next trigger, yet b's count stays at 1.
        Object.Destroy(b.gameObject);
        EventManager.TriggerEvent("rule_test", null);
        // A name with no listeners must return without throwing.
        EventManager.TriggerEvent("nobody_listens", null);
        Assert.Equal((2, 1), (a.heard, b.heard));
    }

    [Fact]
    public void Settings_PersistAcrossARestartAndKidsModeTakesEffectNextRun()
    {
        Start();
        PlayerSettings settings = PlayerSettings.instance;
        // Each setting is flipped once from its default, so after the reload every toggle sprite
        // shows the other state.
        settings.MuteMusic();
        settings.ToggleSound();
        settings.ToggleHaptics();
        settings.ToggleScreenShake();
        settings.ToggleKidsMode();
        Host.Quit();
        Scene scene = Restart();
        Assert.Equal(new[] { "MusicToggleOff", "SoundToggleOff", "HapticsToggleOff", "ShakeToggleOff", "KidsModeToggleOn" },
            new[] { "MusicToggle", "SoundToggle", "HapticsToggle", "ShakeToggle", "KidsModeToggle" }.Select(Sprite));
        Assert.True(Obj("Music").GetComponent<AudioSource>().mute && Obj("ButtonClick").GetComponent<AudioSource>().mute);
        Assert.True(PlayerSettings.hapticOff && !PlayerSettings.screenShakeEnabled);
        Play(scene);
        // Kids mode only takes effect in the next run, where it gives a maximum combo time of 3s.
        Assert.Equal(3f, scene.playerStrike.maxComboTime);
    }
}
