using UnityEngine;
using TMPro;

/// <summary>
/// The restart screen's score, best and "new best" badge.
/// </summary>
public class Restart : MonoBehaviour {

    public Score score;

    public TMP_Text scoreTxt;
    public TMP_Text highscoreTxt;
    public GameObject newHighscoreObj;

    const string bestText = "BEST ";

    /// <summary>
    /// Runs after Score.CheckHighscore, so the best already includes this run.
    /// </summary>
    public void SetHighscoreText()
    {
        scoreTxt.text = Score.score.ToString();
        highscoreTxt.text = bestText + score.GetHighscore();
        newHighscoreObj.SetActive(score.NewHighscore());
    }

}
