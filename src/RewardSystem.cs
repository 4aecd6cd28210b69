using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Fills the restart screen's slider with the unused session coins toward the price of an unlock,
/// and opens the unlock screen once it is full.
/// </summary>
public class RewardSystem : MonoBehaviour {

    public Slider rewardSlider;
    public GameManager gameManager;
    public UnlockBall unlockBall;

    public float fillTime = 1f;

    /// <summary>
    /// The slider's value, kept statically so Coins.DecreaseCoins can save it after a spend.
    /// </summary>
    static int curProgress;
    const string progressKey = "RewardProgress";

    WaitForSeconds fillWait = new WaitForSeconds(0.5f);
    WaitForSeconds unlockWait = new WaitForSeconds(0.75f);

    public IEnumerator InitialiseRewardSlider()
    {
        // PlayerPrefs holds the unused coins left after the last spend.
        Coins.LoadUnusedSessionCoins();

        int startValue = PlayerPrefs.GetInt(progressKey, 0);
        int targetValue = Mathf.Min(Coins.sessionsCoins, RewardMaxValue.maxValue);

        rewardSlider.maxValue = RewardMaxValue.maxValue;
        rewardSlider.value = startValue;

        yield return fillWait;

        // Fills from where the slider was last left to the coins held now.
        float lerpTime = 0f;
        while (lerpTime < 1f)
        {
            lerpTime += Time.deltaTime / fillTime;
            rewardSlider.value = Mathf.Lerp(startValue, targetValue, lerpTime);
            yield return null;
        }

        curProgress = targetValue;
        SaveCurProgress();

        if (curProgress >= RewardMaxValue.maxValue && unlockBall.CanUnlockSkin())
        {
            yield return unlockWait;

            // The unlock spends a full slider, so the next fill starts empty. DecreaseCoins saves
            // this when the coins are spent.
            curProgress = 0;
            gameManager.StartCoroutine(gameManager.GameTransition(MenuStates.States.UnlockBall));
        }
    }

    public static void SaveCurProgress()
    {
        PlayerPrefs.SetInt(progressKey, curProgress);
    }

}
