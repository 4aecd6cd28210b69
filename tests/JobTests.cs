/*
 * Plays the game end to end through TestScene members imported with using static. Each test starts
 * a scene, some seeded with pairs whose keys match PlayerPrefs keys read later, then clicks named
 * objects and advances time with Run, Until, Step or Autopilot. It then checks menu and game
 * states, UI text and sprites, audio, saved preferences and static fields on the ad, haptic, share
 * and analytics classes. Tests that play a run mostly go Start, Play, Autopilot or HitAnother
 * until a condition holds, then EndRun. Since those states and fields are read directly, every
 * check depends on how much time the steps before it advanced.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

/// <summary>
/// One test per job of JOBS.md, played through the example's scene as the player would.
/// </summary>
public class JobTests
{
    [Fact]
    public void Job01_Start_MenuShowsWithSavedCoinsSettingsChallengeAdsAndStore()
    {
        // The pairs after the first argument are values the scene starts with: 500 coins must show
        // as "500", and MusicMuted 1 must leave the music toggle on its off sprite and the Music
        // source muted.
        Scene scene = Start(1, ("Coins", 500), ("MusicMuted", 1));
        Assert.Equal(MenuStates.States.MainMenu, MenuStates.curMenuState);
        Assert.True(Shown("MenuCanvas"));
        // No floor segment exists in the main menu; Job05 finds FloorSegment0 only after Play.
        Assert.Null(GameObject.Find("FloorSegment0"));
        Assert.Equal("500", Text("CoinText"));
        Assert.Equal("MusicToggleOff", Sprite("MusicToggle"));
        Assert.True(Obj("Music").GetComponent<AudioSource>().mute);
        // A positive ChallengeGoal is saved at startup even though none was seeded.
        Assert.True(PlayerPrefs.GetInt("ChallengeGoal") > 0);
        Assert.Contains("[ads] interstitial fetched: 1-death-android", Log.ToString());
        Assert.Contains("[ads] rewarded video fetched: 2x-continue-android", Log.ToString());
        Assert.True(Purchaser.isInitialized);
        Assert.Equal("$0.99", Purchaser.priceStrings[Purchaser.removeAdsID]);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Job02_MainMenu_ArrowSlidesButtonsInAndOutAndTilesSwitchColour()
    {
        Start();
        Animation buttons = Obj("MenuButtons").GetComponent<Animation>();
        Click("Arrow");
        Assert.Equal("ButtonsIn", buttons.lastPlayed);
        // A second press straight after the first must not replay anything: lastPlayed stays
        // "ButtonsIn" until 0.55 s have passed, and only the third press plays "ButtonsOut".
        Click("Arrow");
        Assert.Equal("ButtonsIn", buttons.lastPlayed);
        Run(0.55f);
        Click("Arrow");
        Assert.Equal("ButtonsOut", buttons.lastPlayed);
        // The first menu tile's sprite name is kept so that, 0.6 s later, it can be shown to have
        // switched.
        string tile = Sprite("MenuTile0");
        Run(0.6f);
        Assert.NotEqual(tile, Sprite("MenuTile0"));
    }

    [Fact]
    public void Job03_Play_TransitionRollsBallInShowsScoreAndBannerAndPinsCome()
    {
        Scene scene = Start();
        Click("Play");
        // Half a second after Play the state is still MainMenu; by 1.5 s it is Game with the ball
        // between z -19 and -1, and after 3 s in all it rests at exactly z 0.
        Run(0.5f);
        Assert.Equal(MenuStates.States.MainMenu, MenuStates.curMenuState);
        Run(1f);
        Assert.Equal(MenuStates.States.Game, MenuStates.curMenuState);
        Assert.InRange(scene.player.transform.position.z, -19f, -1f);
        Run(1.5f);
        Assert.Equal(0f, scene.player.transform.position.z);
        Assert.False(Shown("MenuCanvas"));
        Assert.Equal("00", Text("ScoreText"));
        Assert.Equal("ChallengeIn", Obj("ChallengeBanner").GetComponent<Animation>().lastPlayed);
        Assert.NotEmpty(Text("ChallengeText"));
        // At least one pin must already stand beyond z 20 once the ball has come to rest.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Pin>(), p => p.transform.position.z > 20f);
    }

    [Fact]
    public void Job04_Steer_DragFromBallMovesItClampedAndCameraTakesItsLane()
    {
        Scene scene = Start();
        Play(scene);
        Transform ball = scene.player.transform, rig = scene.camera.transform.parent;
        // SteerTo(1.5) leaves the ball within 0.2 of its target, while the camera rig, after a
        // second, sits between 1.1 and 1.2, short of the ball's x.
        SteerTo(scene, 1.5f);
        Assert.InRange(ball.position.x, 1.3f, 1.7f);
        Run(1f);
        Assert.InRange(rig.position.x, 1.1f, 1.2f);
        // -4 lies past the left limit, so the ball is clamped to exactly -2.25 and the rig settles
        // between -1.2 and -1.1.
        SteerTo(scene, -4f);
        Assert.Equal(-2.25f, ball.position.x);
        Run(1f);
        Assert.InRange(rig.position.x, -1.2f, -1.1f);
        // A drag far from the ball does not grab it.
        Commands.Drag(650f, 500f, 0.25f);
        Assert.Equal(-2.25f, ball.position.x);
    }

    [Fact]
    public void Job05_Pins_ScoreByKindCoinBoostPaysCoinsAndLongComboStartsRainbow()
    {
        Scene scene = Start();
        Play(scene);
        // Autopilot stops as soon as the third hit is recorded, so the ComboNotes pitch read next
        // belongs to a three-hit state.
        Assert.True(Autopilot(scene, () => Hits.Count == 3));
        Assert.Equal(1.5f + 0.125f, Obj("ComboNotes").GetComponent<AudioSource>().pitch);
        // Rainbow mode must start on the tenth hit: Hits.Count is 10 at the moment rainbowActive
        // first turns true.
        Assert.True(Autopilot(scene, () => RainbowMode.rainbowActive));
        Assert.Equal(10, Hits.Count);
        // The switch to the Rainbow game state, its background, floor material, music and tiles is
        // checked 1.5 s later, not at once.
        Run(1.5f);
        Assert.Equal(GameStates.States.Rainbow, GameStates.curState);
        Assert.True(Obj("RainbowBackground").activeSelf);
        Assert.Equal("RainbowFloor", Obj("FloorSegment0").GetComponent<Renderer>().material.name);
        Assert.Equal("BonusMusic", Obj("Music").GetComponent<AudioSource>().clip.name);
        Assert.True(Obj("Tiles").activeSelf);
        // A CoinBoostPin hit in rainbow mode must add 500 coins within a second, read from the
        // counter text before and after.
        Assert.True(HitAnother(scene, "CoinBoostPin"));
        int coins = int.Parse(Text("CoinText"));
        Run(1f);
        Assert.Equal(coins + 500, int.Parse(Text("CoinText")));
        // When rainbow mode ends, 1.5 s are again allowed before floor, music and background must
        // be back to their defaults.
        Assert.True(Autopilot(scene, () => !RainbowMode.rainbowActive));
        Run(1.5f);
        Assert.NotEqual(GameStates.States.Rainbow, GameStates.curState);
        Assert.False(Obj("RainbowBackground").activeSelf);
        Assert.Equal("Floor", Obj("FloorSegment0").GetComponent<Renderer>().material.name);
        Assert.Equal("DefaultMusic", Obj("Music").GetComponent<AudioSource>().clip.name);
        Assert.True(HitAnother(scene, "DoublePointsPin"));
        // Every recorded hit, including those made during rainbow mode, must have gained 1 for
        // RegPin, 2 for DoublePointsPin and 4 for any other tag.
        Assert.All(Hits, h => Assert.Equal(h.tag == "RegPin" ? 1 : h.tag == "DoublePointsPin" ? 2 : 4, h.gain));
        // Score text is zero-padded to two digits, so a score of 7 reads "07" and 12 reads "12".
        Assert.Equal(Score.score.ToString("D2"), Text("ScoreText"));
    }

    [Fact]
    public void Job06_Misses_EachUnhitPinIsAMissAndTheThirdEndsTheRun()
    {
        Scene scene = Start();
        Play(scene);
        // Misses mark their icons in order: when Miss1 turns red, Miss2 must still be white, and
        // the third miss plays Miss3's animation.
        Assert.True(Autopilot(scene, () => Obj("Miss1").GetComponent<UnityEngine.UI.Image>().color == Color.red, limit: 0));
        Assert.Equal(Color.white, Obj("Miss2").GetComponent<UnityEngine.UI.Image>().color);
        Assert.True(Autopilot(scene, () => Obj("Miss3").GetComponent<Animation>().isPlaying, limit: 0));
        // The ball starts rolling back out at once.
        Assert.True(scene.player.transform.position.z < 0f);
        // The restart menu must appear within 3 s of the third miss.
        Assert.True(Until(() => MenuStates.curMenuState == MenuStates.States.RestartMenu, 3f));
    }

    [Fact]
    public void Job07_LaunchPads_BallJumpsAndLandingShakesCamera()
    {
        Scene scene = Start(5);
        Play(scene);
        Transform ball = scene.player.transform;
        // Rising above y 3 shows the ball was launched; it must land at exactly y 1 within a
        // second, and one more Step is needed before the Light haptic is recorded.
        Assert.True(Autopilot(scene, () => ball.position.y > 3f));
        Assert.True(Until(() => ball.position.y == 1f, 1f));
        Step();
        Assert.Equal(HapticPlugin.Type.Light, HapticPlugin.lastPlayed);
        Run(0.05f);
        // Within 0.05 s of landing the rig dips below y 7.6 and the camera's local position leaves
        // zero, which is the shake.
        Assert.True(scene.camera.transform.parent.position.y < 7.6f);
        Assert.NotEqual(Vector3.zero, scene.camera.transform.localPosition);
        // The camera rises back to its resting height.
        Run(1.5f);
        // xUnit rounds both values to two decimals here, so 7.7451 passes as 7.75.
        Assert.Equal(7.75f, scene.camera.transform.parent.position.y, 2);
    }

    [Theory]
    [InlineData("Obstacle")]
    [InlineData("Sauce")]
    public void Job08_Obstacles_HitEndsRunWithRestartScreenLater(string tag)
    {
        Scene scene = Start(10);
        Play(scene);
        Renderer ball = Obj("Ball").GetComponent<Renderer>();
        // A disabled ball renderer marks the hit, which must come within 90 s; the filter passed
        // to Autopilot picks objects with the theory's tag, Obstacle or Sauce.
        Assert.True(Autopilot(scene, () => !ball.enabled, 90f, o => o.tag == tag));
        Assert.Equal(HapticPlugin.Type.Warning, HapticPlugin.lastPlayed);
        Assert.Equal(1, PlayerPrefs.GetInt("deathCount"));
        // The restart menu is due between 1.3 and 1.4 s after the hit: still Game at 1.3 s,
        // RestartMenu 0.1 s later.
        Run(1.3f);
        Assert.Equal(MenuStates.States.Game, MenuStates.curMenuState);
        Run(0.1f);
        Assert.Equal(MenuStates.States.RestartMenu, MenuStates.curMenuState);
    }

    [Fact]
    public void Job09_Coins_CollectedCoinFliesToCounterAndIsSaved()
    {
        Scene scene = Start();
        Play(scene);
        // Autopilot ends as soon as any coin in any CoinGroupEnable is inactive, so the counter
        // still reads "0" then and must read "300" 1.5 s later.
        Assert.True(Autopilot(scene, () => UnityEngine.Object.FindObjectsOfType<CoinGroupEnable>().Any(g => g.coins.Any(c => !c.activeSelf)), 60f, o => o.tag == "CoinGroup"));
        Assert.Equal("0", Text("CoinText"));
        Run(1.5f);
        Assert.Equal("300", Text("CoinText"));
        // Quitting must have saved the coins, so PlayerPrefs holds 300 afterwards.
        Host.Quit();
        Assert.Equal(300, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void Job10_Shields_PickupRaisesShieldWhichFlashesThenDrops()
    {
        Scene scene = Start();
        Play(scene);
        Renderer glow = Obj("ShieldVisual").GetComponent<Renderer>();
        // The shield is checked in time windows: Autopilot returning false shows the glow stays on
        // for 5.9 s; it must then turn off within 0.2 s, the shield must end within 2 s more and
        // the ball must return to PlayerLayer within 0.3 s.
        Assert.True(Autopilot(scene, () => scene.shield.isShieldActive, 120f, o => o.tag == "Shield"));
        Assert.True(glow.enabled);
        Assert.Equal(Scene.ShieldLayer, scene.player.layer);
        Assert.False(Autopilot(scene, () => !glow.enabled, 5.9f));
        Assert.True(Autopilot(scene, () => !glow.enabled, 0.2f));
        Assert.True(Autopilot(scene, () => !scene.shield.isShieldActive, 2f));
        Assert.True(Autopilot(scene, () => scene.player.layer == Scene.PlayerLayer, 0.3f));
    }

    [Theory]
    [InlineData("ContinueYes")]
    [InlineData("ContinueNo")]
    [InlineData(null)]
    public void Job11_Continue_OfferedJustUnderBestCountsDownAndYesResumes(string answer)
    {
        // Highscore 10 makes the offer come at score 9, one under the best; the countdown starts
        // at "10" and reads "9" 1.1 s later.
        Scene scene = Start(1, ("Highscore", 10));
        Play(scene);
        Assert.True(Autopilot(scene, () => Shown("ContinueCanvas"), 60f, limit: 9));
        Assert.Equal(9, Score.score);
        Assert.Equal("10", Text("ContinueCountdown"));
        Run(1.1f);
        Assert.Equal("9", Text("ContinueCountdown"));
        if (answer == null)
        {
            // With no answer, 9.1 s in total bring the countdown to "1", and the restart menu
            // follows within 13 s.
            Run(8f);
            Assert.Equal("1", Text("ContinueCountdown"));
            Assert.True(Until(() => MenuStates.curMenuState == MenuStates.States.RestartMenu, 13f));
            return;
        }
        Click(answer);
        if (answer == "ContinueNo")
        {
            Assert.True(Until(() => MenuStates.curMenuState == MenuStates.States.RestartMenu, 5f));
            return;
        }
        // Yes shows exactly one rewarded continue ad, turns the third miss icon back to white and
        // holds Time.timeScale at 0 while ResumeCountdown reads "3"; 1.9 s later play runs at
        // scale 1 again.
        Assert.Equal(new[] { HeyZapManager.RewardedVideoContinue }, Heyzap.HZIncentivizedAd.shown);
        Assert.Equal("3", Text("ResumeCountdown"));
        Assert.Equal(Color.white, Obj("Miss3").GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(0f, Time.timeScale);
        Run(1.9f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Obj("ResumeCountdown").activeSelf);
        // Autopilot must then take the score past the 9 it had when the offer came.
        Assert.True(Autopilot(scene, () => Score.score > 9));
    }

    [Fact]
    public void Job12_RestartScreen_ShowsScoreAndBestPaysChallengeAndOffersPlayAgain()
    {
        // Challenge type 0 with goal 2 is met by the two hits below, and the best of 1 is beaten,
        // so NewBest shows and BEST equals the run score.
        Scene scene = Start(1, ("Highscore", 1), ("ChallengeType", 0), ("ChallengeGoal", 2),
            ("SkinUnlocked1", 1), ("SkinUnlocked2", 1), ("SkinUnlocked3", 1), ("SkinUnlocked4", 1), ("SkinUnlocked5", 1));
        Play(scene);
        Assert.True(Autopilot(scene, () => Hits.Count == 2));
        EndRun(scene);
        Run(2f);
        Assert.Equal(Score.score.ToString(), Text("RunScore"));
        Assert.Equal("BEST " + Score.score, Text("BestScore"));
        Assert.True(Obj("NewBest").activeSelf);
        Assert.Equal("Hit 2 pins", Text("CompleteChallengeText"));
        Assert.True(Obj("Check").activeSelf);
        // Coins must be 1000 plus 500 for each CoinBoostPin hit: one such hit among the two gives
        // "1500".
        Assert.Equal((1000 + 500 * Hits.Count(h => h.tag == "CoinBoostPin")).ToString(), Text("CoinText"));
        Assert.Equal(1000f, Obj("RewardSlider").GetComponent<UnityEngine.UI.Slider>().value);
        // Completing the challenge leaves its saved progress at 0.
        Assert.Equal(0, PlayerPrefs.GetInt("ChallengeProgress"));
        // Sharing from the restart screen must set NativeShare.lastText before PlayAgain starts a
        // new run at "00".
        Click("RestartShare");
        Assert.NotNull(NativeShare.lastText);
        Click("PlayAgain");
        Run(3f);
        Assert.Equal(MenuStates.States.Game, MenuStates.curMenuState);
        Assert.Equal("00", Text("ScoreText"));
    }

    [Fact]
    public void Job13_DoubleCoins_RewardedAdStartsThreeHoursAndOfferHidesMeanwhile()
    {
        Scene scene = Start();
        Play(scene);
        EndRun(scene);
        Assert.True(Obj("DoubleCoins").activeSelf);
        Click("DoubleCoins");
        Assert.Equal(new[] { HeyZapManager.RewardedVideoCoins }, Heyzap.HZIncentivizedAd.shown);
        Assert.Contains("getX2CoinsReward", GameAnalyticsSDK.GameAnalytics.events);
        // stopDoubleTime is saved as a date string between 2.9 and 3 hours after now, and the
        // offer hides at once.
        Assert.InRange(DateTime.Parse(PlayerPrefs.GetString("stopDoubleTime")) - DateTime.Now, TimeSpan.FromHours(2.9), TimeSpan.FromHours(3));
        Assert.False(Obj("DoubleCoins").activeSelf);
        Click("PlayAgain");
        Run(3f);
        // In the next run the first nonzero counter reading must be "200", and the offer stays
        // hidden at the end of that run.
        Assert.True(Autopilot(scene, () => Text("CoinText") != "0"));
        Assert.Equal("200", Text("CoinText"));
        EndRun(scene);
        Assert.False(Obj("DoubleCoins").activeSelf);
    }

    [Fact]
    public void Job14_Interstitials_EverySecondFinishedRunShowsOne()
    {
        Scene scene = Start();
        Play(scene);
        EndRun(scene);
        // The first finished run shows no NewBest and no interstitial; the second shows exactly
        // one, tagged OneDeathTag, and leaves Time.timeScale at 1.
        Assert.False(Obj("NewBest").activeSelf);
        Assert.Empty(Heyzap.HZInterstitialAd.shown);
        Click("PlayAgain");
        Run(3f);
        EndRun(scene);
        Assert.Equal(new[] { HeyZapManager.OneDeathTag }, Heyzap.HZInterstitialAd.shown);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Job15_SelectBall_ScrollShowsLocksAndPlayUsesSelectedSkin()
    {
        Scene scene = Start(1, ("SkinUnlocked2", 1));
        Click("BallSelectButton");
        Run(2.2f);
        // Classic is shown first; one step right gives Fire, which is still locked, so its preview
        // uses the Locked material and Host.Click on BallPlay must return non-null.
        Assert.Equal("Classic", Text("BallName"));
        Click("ScrollRight");
        Run(0.5f);
        Assert.Equal("Fire", Text("BallName"));
        Assert.Equal("Locked", Obj("PreviewBall").GetComponent<Renderer>().material.name);
        Assert.NotNull(Host.Click("BallPlay"));
        Click("ScrollRight");
        Run(0.5f);
        // A second step reaches Ice, unlocked by the seeded SkinUnlocked2, so BallPlay starts a
        // run with the Ice ball material and the IceShield texture on the shield.
        Assert.Equal("Ice", Obj("PreviewBall").GetComponent<Renderer>().material.name);
        Click("BallPlay");
        Run(3f);
        Assert.Equal(MenuStates.States.Game, MenuStates.curMenuState);
        Assert.Equal("Ice", Obj("Ball").GetComponent<Renderer>().material.name);
        Assert.Equal("IceShield", Obj("ShieldVisual").GetComponent<Renderer>().material.mainTexture.name);
    }

    [Fact]
    public void Job16_UnlockBall_FullSliderSpendsCoinsAndUnlocksALockedSkin()
    {
        // With 1000 coins seeded under both Coins and SeccionCoins, the end of a run must lead to
        // the UnlockBall menu within 3 s.
        Scene scene = Start(1, ("Coins", 1000), ("SeccionCoins", 1000));
        Play(scene);
        EndRun(scene);
        Assert.True(Until(() => MenuStates.curMenuState == MenuStates.States.UnlockBall, 3f));
        Run(2.2f);
        Click("UnlockButton");
        // Unlocking spends all 1000 coins; 3.5 s later the chosen CurrentSkin, from 1 to 5, is
        // unlocked, shown on SequenceBall and reported as achievement skin - 1, so skin 3 gives
        // achievement 2.
        Assert.Equal("0", Text("CoinText"));
        Run(3.5f);
        int skin = PlayerPrefs.GetInt("CurrentSkin");
        Assert.InRange(skin, 1, 5);
        Assert.Equal(1, PlayerPrefs.GetInt("SkinUnlocked" + skin));
        Assert.Equal(scene.unlockBall.names[skin], Obj("SequenceBall").GetComponent<Renderer>().material.name);
        Assert.Equal(new[] { skin - 1 }, GooglePlayServices.instance.achievements);
        Assert.True(Until(() => MenuStates.curMenuState == MenuStates.States.RestartMenu, 5f));
    }

    [Fact]
    public void Job17_Settings_TogglesTakeEffectAreSavedAndBackReturnsToMenu()
    {
        Scene scene = Start();
        Click("SettingsButton");
        Run(2.2f);
        Assert.Equal(MenuStates.States.SettingsMenu, MenuStates.curMenuState);
        foreach (string toggle in new[] { "MusicToggle", "SoundToggle", "HapticsToggle", "ShakeToggle", "KidsModeToggle" })
        {
            // Every toggle but KidsModeToggle starts on its On sprite; one click each flips every
            // sprite name to the other state.
            Assert.Equal(toggle + (toggle == "KidsModeToggle" ? "Off" : "On"), Sprite(toggle));
            Click(toggle);
            Assert.Equal(toggle + (toggle == "KidsModeToggle" ? "On" : "Off"), Sprite(toggle));
        }
        Assert.True(Obj("Music").GetComponent<AudioSource>().mute);
        Assert.True(Obj("ButtonClick").GetComponent<AudioSource>().mute);
        // With haptics now off, clicking MenuButton must leave lastPlayed null, which the reset
        // just before lets the test see.
        HapticPlugin.lastPlayed = null;
        Click("MenuButton");
        Assert.Null(HapticPlugin.lastPlayed);
        Host.Quit();
        // The -1 default makes a key that quitting did not save fail the check, rather than pass
        // as 0.
        Assert.Equal(new[] { 1, 1, 1, 0, 1 }, new[] { "MusicMuted", "SoundMuted", "HapticOff", "ScreenShake", "KidsMode" }.Select(k => PlayerPrefs.GetInt(k, -1)));
        // Run still advances the scene after Host.Quit, letting the earlier MenuButton press end
        // in MainMenu.
        Run(2.2f);
        Assert.Equal(MenuStates.States.MainMenu, MenuStates.curMenuState);
        Assert.False(Shown("SettingsCanvas"));
    }

    [Fact]
    public void Job18_Leaderboards_RunScoreIsPostedAndShown()
    {
        Scene scene = Start();
        Play(scene);
        Assert.True(Autopilot(scene, () => Score.score >= 3));
        EndRun(scene);
        // Ending the run posts the final score, at least 3, as the highscore, and the leaderboard
        // button must log that same number.
        Assert.Equal(Score.score, GooglePlayServices.instance.highscore);
        Click("MenuButton");
        Run(2.2f);
        Click("LeaderboardButton");
        Assert.Contains("[play] leaderboards: highscore " + Score.score, Log.ToString());
    }

    [Fact]
    public void Job19_Share_HandsTextAndScreenshotPathToShareSheet()
    {
        Start();
        Click("ShareButton");
        Assert.StartsWith("I'm down with The King", NativeShare.lastText);
        Assert.Equal(Path.Combine(Application.persistentDataPath, "screenshot.png"), NativeShare.lastPath);
    }

    [Fact]
    public void Job20_MoreGames_OpensStoreUrl()
    {
        Start();
        Click("MoreGamesButton");
        // Only the logged store link prefix is checked, not the id that follows it.
        Assert.Contains("[OpenURL] https://play.google.com/store/apps/dev?id=", Log.ToString());
    }

    [Fact]
    public void Job21_RemoveAds_UnpaidKeepsAdsPurchaseGreysButtonRestoreUnsupported()
    {
        Scene scene = Start();
        Click("RemoveAdsButton");
        // Without a completed purchase the click logs OnPurchaseFailed, noAds stays false and the
        // button is not refused; CompletePurchaseForTest then sets noAds, greys the button to
        // alpha 0.2 within three decimals and makes Host.Refusal non-null.
        Assert.Contains("OnPurchaseFailed", Log.ToString());
        Assert.False(PlayerSettings.noAds);
        Assert.Null(Host.Refusal(Obj("RemoveAdsButton")));
        Click("RestoreButton");
        Assert.Contains("Not supported on this platform", Log.ToString());
        UnityEngine.Purchasing.UnityPurchasing.CompletePurchaseForTest(Purchaser.removeAdsID);
        Assert.True(PlayerSettings.noAds);
        Assert.Equal(0.2f, Obj("RemoveAdsButton").GetComponent<UnityEngine.UI.Image>().color.a, 3);
        Assert.NotNull(Host.Refusal(Obj("RemoveAdsButton")));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void Job22_Challenges_ProgressCountsItsPinTypeAndIsSaved(int type)
    {
        Scene scene = Start(1, ("ChallengeType", type), ("ChallengeGoal", 99));
        Play(scene);
        // Autopilot runs until three distinct pin tags have been hit, so each challenge type has
        // at least one matching hit; goal 99 keeps the challenge unfinished, so its progress is
        // not reset as in Job12.
        Assert.True(Autopilot(scene, () => Hits.Select(h => h.tag).Distinct().Count() == 3));
        // Type 0 counts every hit, 1 only CoinBoostPin and 2 only DoublePointsPin: with hits
        // RegPin, CoinBoostPin, DoublePointsPin and RegPin, type 1 expects 1 and type 0 expects 4.
        int expected = Hits.Count(h => type == 0 || h.tag == (type == 1 ? "CoinBoostPin" : "DoublePointsPin"));
        Assert.Equal(expected, ChallengesManager.instance.challengeProgress);
        EndRun(scene);
        Assert.Equal(expected, PlayerPrefs.GetInt("ChallengeProgress"));
    }

    [Fact]
    public void Job23_Persistence_QuitAndStartAgainKeepsCoinsBestSkinSettingsAndChallenge()
    {
        // Two steps right from Classic select Ice, which the seeded SkinUnlocked2 allows, before
        // the run that hits a CoinBoostPin.
        Scene scene = Start(1, ("SkinUnlocked2", 1));
        Click("BallSelectButton");
        Run(2.2f);
        Click("ScrollRight");
        Run(0.5f);
        Click("ScrollRight");
        Run(0.5f);
        Click("BallPlay");
        Run(3f);
        Assert.True(HitAnother(scene, "CoinBoostPin"));
        EndRun(scene);
        string coins = Text("CoinText");
        int best = Score.score, goal = ChallengesManager.instance.challengeGoal, progress = ChallengesManager.instance.challengeProgress;
        // Coins text, score, challenge goal and progress are taken before quitting and must all
        // match after Restart, with the score now stored as Highscore.
        Host.Quit();
        Restart();
        // Only the new scene's ball hears pin hits.
        Assert.Single(PlayerCollision.OnHitPin.GetInvocationList());
        Assert.Equal(coins, Text("CoinText"));
        Assert.Equal(best, PlayerPrefs.GetInt("Highscore"));
        Assert.Equal("Ice", Obj("Ball").GetComponent<Renderer>().material.name);
        Assert.Equal((goal, progress), (ChallengesManager.instance.challengeGoal, ChallengesManager.instance.challengeProgress));
        Click("BallSelectButton");
        Run(2.2f);
        // The ball select preview must also open on Ice after the restart.
        Assert.Equal("Ice", Obj("PreviewBall").GetComponent<Renderer>().material.name);
    }
}
