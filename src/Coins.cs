/*
 * Tracks three coin counts, each saved in PlayerPrefs: the spendable balance, a per-session tally
 * and a lifetime collected count. AddCoin credits coins and doubles them while a saved double-coin
 * deadline lies ahead. DoubleCoins extends that deadline when the double_coins_done event fires.
 * DecreaseCoins subtracts the reward cost from both the balance and the session tally. Awake loads
 * the saved values and the label first; Start then reads the deadline and subscribes to the
 * events.
 */
using UnityEngine.UI;
using UnityEngine;

public class Coins : MonoBehaviour 
{

	public Text coinText;

    public int coinAmount = 0;
    private int collectedCoinAmount = 0;
    /// <summary>
    /// Static so that it can be shared and reached from the static load and reset helpers below; it
    /// mirrors the stored session tally.
    /// </summary>
    public static int sessionsCoins = 0;
    private static string unusedSessionCoinString = "SeccionCoins";
    private string coin = "Coins";
    private string collectedCoins = "CollectedCoins";

    public AudioClip coinCollectClip;
    public AudioSource source;

    private System.DateTime stopDoubleTime;

    private void Awake()
    {
        coinAmount = PlayerPrefs.GetInt(coin, coinAmount);
        LoadUnusedSessionCoins();
        coinText.text = coinAmount.ToString();

        collectedCoinAmount = PlayerPrefs.GetInt(collectedCoins, collectedCoinAmount);
    }

    private void Start()
    {
        // With no saved deadline, this defaults to one hour ago, so doubling starts off. The date
        // is saved with ToString and read back with Parse, both using the current culture.
        stopDoubleTime = System.DateTime.Parse(PlayerPrefs.GetString("stopDoubleTime", System.DateTime.Now.AddHours(-1).ToString()));
        print("stopDoubleTime" + stopDoubleTime.ToString());

        EventManager.StartListening("double_coins_done", DoubleCoins);
        EventManager.StartListening("off_ads", PlayCoinCollect);
    }

    public static void LoadUnusedSessionCoins()
    {
        sessionsCoins = PlayerPrefs.GetInt(unusedSessionCoinString, sessionsCoins);
    }

    public static void SetToZeroUnusedSessionCoins()
    {
        // Only the stored value is cleared; the static sessionsCoins field keeps its value until
        // LoadUnusedSessionCoins runs again.
        PlayerPrefs.SetInt(unusedSessionCoinString, 0);
    }

    public void DecreaseCoins()
    {                                                   
        coinAmount -= RewardMaxValue.maxValue;

        PlayerPrefs.SetInt(coin, coinAmount);
        RewardSystem.SaveCurProgress();

        // The session tally is clamped at zero (a stored 30 minus a maxValue of 50 gives 0), but
        // coinAmount above is not clamped.
        int tempCoins = PlayerPrefs.GetInt(unusedSessionCoinString, 0) - RewardMaxValue.maxValue;
        if (tempCoins < 0)
        {
            tempCoins = 0;
        }
        PlayerPrefs.SetInt(unusedSessionCoinString, tempCoins);
        sessionsCoins = tempCoins;


        coinText.text = coinAmount.ToString(); 
    }

    public void AddCoin(int amount)
    {
        // Doubled while the double-coin time from a rewarded video runs.
        amount = stopDoubleTime > System.DateTime.Now ? amount * 2 : amount;
        // Each unit counts as 100 in the balance and the session tally, so AddCoin(3) while
        // doubling adds 600.
        coinAmount = coinAmount + (amount * 100);
        sessionsCoins += amount * 100;
        PlayerPrefs.SetInt(coin, coinAmount);
        PlayerPrefs.SetInt(unusedSessionCoinString, sessionsCoins);
        coinText.text = coinAmount.ToString();

        if (!PlayerSettings.instance.KidsModeEnabled())
        {
            // The lifetime count takes the unscaled but possibly doubled amount, so AddCoin(3)
            // while doubling adds 6 here; kids mode skips both this count and the leaderboard.
            collectedCoinAmount = collectedCoinAmount + amount;
            PlayerPrefs.SetInt(collectedCoins, collectedCoinAmount);
            GooglePlayServices.instance.UpdateTotalCoinsLeaderboard(collectedCoinAmount);
        }
    }

    void DoubleCoins(object o)
    {
        if(stopDoubleTime > System.DateTime.Now)
        {
            // Stacks the remaining time: with 1 hour left, the new deadline becomes now plus 4
            // hours.
            stopDoubleTime = System.DateTime.Now.Add(new System.TimeSpan(3, 0, 0) + (stopDoubleTime - System.DateTime.Now));
        }
        else
        {
            stopDoubleTime = System.DateTime.Now.AddHours(3);
        }

        print("stopDoubleTime" + stopDoubleTime.ToString());

        PlayerPrefs.SetString("stopDoubleTime", stopDoubleTime.ToString());
        PlayerPrefs.Save();

        PlayCoinCollect();
    }

    public void PlayCoinCollect()
    {
        source.PlayOneShot(coinCollectClip);
    }

    /// <summary>
    /// This overload takes an object so that it fits the event listener signature used for off_ads.
    /// </summary>
    public void PlayCoinCollect(object o)
    {
        PlayCoinCollect();
    }

}
