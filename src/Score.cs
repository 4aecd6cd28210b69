/*
 * Holds the run's score in a static field and the highscore for the current mode. Kids and
 * standard modes use separate PlayerPrefs keys. CheckHighscore saves a better score and the
 * lifetime pin count and reports both to the leaderboards. CheckContinuePercent tells
 * PlayerController whether a missed-pins ending should offer a continue.
 */
using UnityEngine;
using TMPro;

public class Score : MonoBehaviour {

    public static int score;

    int pinsCount;

    public Animation textAnim;

    int highscore;

    public TMP_Text scoreTxt;

    float decreaseTime;

    public int minHighScoreShowContinue = 10;
    public float continueShowPercent = 10f;

    bool newHighscore;

    const string addScoreAnim = "AddScore";

    void Awake()
    {
        pinsCount = PlayerPrefs.GetInt("PinsCount", pinsCount);
    }

    public void ResetScore()
    {
        score = 0;
        scoreTxt.text = score.ToString("D2");

        if (PlayerSettings.instance.KidsModeEnabled())
        {
            highscore = PlayerPrefs.GetInt("KidsHighscore", 0);
        } else
        {
            highscore = PlayerPrefs.GetInt("Highscore", 0);
        }

        newHighscore = false;
    }

    /// <summary>
    /// pinsCount grows by one per call whatever the amount, and only outside kids mode.
    /// </summary>
    public void AddScore(int amount)
    {
        score += amount;
        
        if (!PlayerSettings.instance.KidsModeEnabled())
        {
            pinsCount++;
        }
        
        if (textAnim.isPlaying)
        {
            textAnim.Stop();
        }
        textAnim.Play(addScoreAnim);
        scoreTxt.text = score.ToString("D2");

        decreaseTime = 0f;
    }

    /// <summary>
    /// True when the highscore is at least minHighScoreShowContinue and the score is below it but
    /// within continueShowPercent of it. Example: with highscore 50 and 10%, the threshold is 45,
    /// so scores 45 to 49 qualify.
    /// </summary>
    public bool CheckContinuePercent()
    {
        return highscore >= minHighScoreShowContinue && score < highscore && (score >= (highscore * (1f - continueShowPercent / 100f)));
    }

    public void CheckHighscore()
    {
        if(score > highscore)
        {
            highscore = score;
            SaveHighscore();
            newHighscore = true;
        }

        PlayerPrefs.SetInt("PinsCount", pinsCount);

        GooglePlayServices.instance.UpdateTotalPinsLeaderboard(pinsCount);
        GooglePlayServices.instance.UpdateHighscoreLeaderboard(highscore);
    }

    void SaveHighscore()
    {
        if (PlayerSettings.instance.KidsModeEnabled())
        {
            PlayerPrefs.SetInt("KidsHighscore", highscore);
        } else
        {
            PlayerPrefs.SetInt("Highscore", highscore);
        }
    }

    public int GetHighscore()
    {
        return highscore;
    }

    public bool NewHighscore()
    {
        return newHighscore;
    }

}
