/*
 * Wraps the Heyzap ads SDK for the game. On Start, the first instance claims the static singleton,
 * starts the SDK, prefetches every interstitial and rewarded placement, and registers display
 * listeners. ShowSomeAd picks an interstitial placement from the death count, and
 * ShowRewardedVideo shows a rewarded one. Both store the choice in requestedPlacement, which the
 * listeners read later to decide which reward event to fire. OnAdShow and OnAdHide run from SDK
 * callbacks to pause and resume game time, mute and restore music, and hide the loader.
 */
using Heyzap;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeyZapManager : MonoBehaviour
{
    /// <summary>
    /// Singleton set by the first Start; any later copy removes its own component.
    /// </summary>
    public static HeyZapManager instance;
    public Text deathTxt;
    /// <summary>
    /// Placement tags passed to the SDK for fetching and showing; GetPlacementTags chooses among
    /// the death tags.
    /// </summary>
    public static string RewardedVideoCoins = "2x-coins-android";
    public static string RewardedVideoContinue = "2x-continue-android";
    public static string CrossPromotionTag = "cross-promotion";
    public static string OneDeathTag = "1-death-android";
    public static string TwoDeathTag = "2-death-android";
    public static string ThreeDeathTag = "3-death-android";
    public static string FourDeathTag = "4-death-android";
    public static string FiveDeathTag = "5-death-android";
    [HideInInspector]
    public GameObject loader;
    /// <summary>
    /// Set by OnAdShow and cleared by OnAdHide.
    /// </summary>
    public bool isShowing;
    /// <summary>
    /// Last requested placement; the rewarded listener compares it to choose the reward, and
    /// OnAdHide keeps time paused when it is the continue placement.
    /// </summary>
    private string requestedPlacement = string.Empty;
    private bool needShowCrossPromotion;
    /// <summary>
    /// True only while OnAdShow has muted the music, so OnAdHide undoes only what it changed.
    /// </summary>
    private bool musicMutedOnAds;

    void Start()
    {
        if (instance == null)
        {
            instance = this;
            // The loader is assigned on GameManager, so this hidden field takes it from there.
            loader = FindObjectOfType<GameManager>().loader;
        }
        else
        {
            // Destroys only this component, not its GameObject, and returns before the SDK is
            // started a second time.
            Destroy(this);
            return;
        }
        // The SDK must be started before the fetches and listener registration below.
        HeyzapAds.Start("YOUR_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);

        LoadAdOnStart();
        AddListeners();
    }

    bool IsSomeAdReady(string placement)
    {
        return HZInterstitialAd.IsAvailable(placement);
    }

    void ShowInterstitial(string placement)
    {
        if (PlayerSettings.noAds)
        {
            return;
        }

        // Shows the placement in deathTxt.
        deathTxt.text = placement;

        HZInterstitialAd.ShowWithOptions(new HZShowOptions { Tag = placement });
        requestedPlacement = placement;
    }

    public void ShowRewardedVideo(string placement)
    {
        // The loader stays visible until a listener callback, the editor path or the unavailable
        // branch below hides it.
        loader.SetActive(true);

        requestedPlacement = placement;

        Debug.Log("try show rewarded video");

        // In the editor no ad is shown: the loader is hidden, time resumes and the reward event
        // fires at once, as if the video had completed.
        if (Application.isEditor)
        {
            if (loader.activeInHierarchy)
                loader.SetActive(false);

            Time.timeScale = 1;

            if (requestedPlacement == RewardedVideoCoins)
                EventManager.TriggerEvent("double_coins_done", null);
            else if (requestedPlacement == RewardedVideoContinue)
                EventManager.TriggerEvent("continue_done", null);

            return;
        }

        // If the placement has no ad ready, only the loader is hidden and no reward or continue
        // event fires.
        if (HZIncentivizedAd.IsAvailable(placement))
            HZIncentivizedAd.ShowWithOptions(new HZIncentivizedShowOptions { Tag = placement });
        else
            loader.SetActive(false);
    }

    public void ShowSomeAd(int deathCount)
    {
        if (PlayerSettings.noAds)
        {
            Debug.Log("ads removed, not show");
            return;
        }

        Debug.Log("try show ads");


        deathTxt.text = deathCount.ToString();

        // Counts above five restart at zero, and zero is divisible by every number, so a count of
        // 6 yields all five tags.
        if (deathCount > 5)
        {
            deathCount = 0;
            GameManager.lastDeathCount = 0;
        }

        List<string> tags = GetPlacementTags(deathCount);


        int i;
        // Stops at the first tag whose ad is ready, in list order, so OneDeathTag is tried first;
        // i ends equal to tags.Count if none is ready.
        for (i = 0; i < tags.Count; i++)
        {
            if (IsSomeAdReady(tags[i])) break;
        }
        if (i < tags.Count)
        {
            requestedPlacement = tags[i];
            loader.SetActive(true);
        }
        else
        {
            // With nothing ready, no ad is shown and requestedPlacement falls back to OneDeathTag.
            requestedPlacement = OneDeathTag;
            return;
        }


        Debug.Log("ShowSomeAd. placement = " + requestedPlacement);
        deathTxt.text = "show ad " + requestedPlacement;
        ShowInterstitial(requestedPlacement);
    }

    /// <summary>
    /// Always includes OneDeathTag, then each tag whose number divides deathCount. For example, 4
    /// gives One, Two, Four and 3 gives One, Three.
    /// </summary>
    private List<string> GetPlacementTags(int deathCount)
    {
        var result = new List<string>();

        result.Add(OneDeathTag);

        if (deathCount % 2 == 0)
            result.Add(TwoDeathTag);

        if (deathCount % 3 == 0)
            result.Add(ThreeDeathTag);

        if (deathCount % 4 == 0)
            result.Add(FourDeathTag);

        if (deathCount % 5 == 0)
            result.Add(FiveDeathTag);

        return result;
    }
    /// <summary>
    /// Prefetches the five interstitial and two rewarded placements; called from Start and again on
    /// resume from pause.
    /// </summary>
    private void LoadAdOnStart()
    {
        HZInterstitialAd.Fetch(OneDeathTag);
        HZInterstitialAd.Fetch(TwoDeathTag);
        HZInterstitialAd.Fetch(ThreeDeathTag);
        HZInterstitialAd.Fetch(FourDeathTag);
        HZInterstitialAd.Fetch(FiveDeathTag);

        HZIncentivizedAd.Fetch(RewardedVideoCoins);
        HZIncentivizedAd.Fetch(RewardedVideoContinue);
    }

    private void AddListeners()
    {
        // The editor path in ShowRewardedVideo fires rewards directly, so no SDK listeners are
        // registered there.
        if (Application.isEditor)
            return;

        // Interstitial callbacks: show and hide drive OnAdShow and OnAdHide, and the failure
        // states hide the loader so the game is not left behind it.
        HZInterstitialAd.AdDisplayListener interstitialListener = delegate (string adState, string adTag)
        {
            if (adState.Equals("show"))
            {
                OnAdShow();
            }
            if (adState.Equals("hide"))
            {
                OnAdHide();
            }
            if (adState.Equals("click"))
            {

            }
            if (adState.Equals("failed"))
            {
                loader.SetActive(false);
            }
            if (adState.Equals("available"))
            {
                if (adTag == CrossPromotionTag && needShowCrossPromotion)
                {
                    needShowCrossPromotion = false;
                }
            }
            if (adState.Equals("fetch_failed"))
            {
                loader.SetActive(false);

            }
            if (adState.Equals("audio_starting"))
            {

            }
            if (adState.Equals("audio_finished"))
            {

            }
        };


        // Rewarded callbacks; which reward fires depends on the requestedPlacement set by
        // ShowRewardedVideo.
        HZIncentivizedAd.AdDisplayListener incentivizedListener = delegate (string adState, string adTag)
        {
            if (adState.Equals("incentivized_result_complete"))
            {

                // Coins and unrecognised placements resume time here, but the continue placement
                // leaves time as it is.
                if (requestedPlacement == RewardedVideoCoins)
                {
                    Time.timeScale = 1;
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("getX2CoinsReward");
                    EventManager.TriggerEvent("double_coins_done", null);
                }
                else if (requestedPlacement == RewardedVideoContinue)
                {
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("getContinueReward");
                    EventManager.TriggerEvent("continue_done", null);
                }
                else
                {
                    Time.timeScale = 1;
                }

                if (loader.activeInHierarchy)
                    loader.SetActive(false);
            }
            if (adState.Equals("incentivized_result_incomplete"))
            {
                // An unfinished continue video is handled as if the player declined to continue.
                if (requestedPlacement == RewardedVideoContinue)
                    ContinueGame.instance.NoButton();
                else if (requestedPlacement == RewardedVideoCoins)
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("cancelCoinsReward");
            }
            if (adState.Equals("show"))
            {
                OnAdShow();
            }
            if (adState.Equals("hide"))
            {
                OnAdHide();
            }
            if (adState.Equals("click"))
            {

            }
            if (adState.Equals("failed"))
            {
                // A failed continue video also goes through NoButton before the loader is hidden.
                if (requestedPlacement == RewardedVideoContinue)
                    ContinueGame.instance.NoButton();

                loader.SetActive(false);
            }
            if (adState.Equals("available"))
            {

            }
            if (adState.Equals("fetch_failed"))
            {
                loader.SetActive(false);

            }
            if (adState.Equals("audio_starting"))
            {

            }
            if (adState.Equals("audio_finished"))
            {

            }
        };

        // Each ad type gets its own listener, so interstitial and rewarded states are handled
        // separately.
        HZInterstitialAd.SetDisplayListener(interstitialListener);
        HZIncentivizedAd.SetDisplayListener(incentivizedListener);
    }
    /// <summary>
    /// Pauses game time while an ad is visible and mutes the music only if it was playing,
    /// recording that in musicMutedOnAds.
    /// </summary>
    void OnAdShow()
    {
        isShowing = true;
        if (!PlayerSettings.instance.MusicMuted())
        {
            musicMutedOnAds = true;
            PlayerSettings.instance.MuteMusic();
        }
        Time.timeScale = 0;
    }

    void OnAdHide()
    {
        isShowing = false;

        if (musicMutedOnAds)
        {
            // The flag is cleared before MuteMusic is called, so a repeated hide does not call it
            // twice.
            musicMutedOnAds = false;
            PlayerSettings.instance.MuteMusic();
        }

        // After a continue video, timeScale stays at 0.
        if (requestedPlacement != RewardedVideoContinue)
            Time.timeScale = 1;

        if (loader.activeInHierarchy)
            loader.SetActive(false);

    }

    /// <summary>
    /// Each time the app resumes from pause, the placements are fetched again.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {

        }
        else
        {
            LoadAdOnStart();
        }
    }
}
