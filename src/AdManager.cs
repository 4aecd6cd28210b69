using UnityEngine;

/// <summary>
/// Hands ad requests to HeyZapManager: the reward zone to a rewarded video, the default zone to
/// an interstitial picked by the death count.
/// </summary>
public class AdManager : MonoBehaviour
{
    public static AdManager instance;

    public string defaultZone = "default";
    public string rewardZone = "rewarded";

    public string defaultAd = "interstitial";
    /// <summary>
    /// Rewarded placements. They must match HeyZapManager's tags, which its listeners compare
    /// against to grant the reward.
    /// </summary>
    public string doubleCoinsAd = HeyZapManager.RewardedVideoCoins;
    public string continueAd = HeyZapManager.RewardedVideoContinue;

    void Awake()
    {
        instance = this;
    }

    public void ShowAd(string zone, string ad)
    {
        if (zone == rewardZone)
        {
            HeyZapManager.instance.ShowRewardedVideo(ad);
        }
        else if (zone == defaultZone)
        {
            // HeyZapManager picks the interstitial placement from the death count, so ad is not
            // used here.
            HeyZapManager.instance.ShowSomeAd(GameManager.lastDeathCount);
        }
    }
}
