/*
 * Fills the attached Text once at start with a three-line message built around the score's percent
 * value. If no Text component is present, it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckPercent : MonoBehaviour
{
    public Score score;
    public string startText = "You're less than";
    public string middleText = "% away from your";
    public string endText = "high score!";

    private void Start()
    {
        Text t = GetComponent<Text>();

        if(t != null)
        {
            t.text = startText + "\n" + score.continueShowPercent + middleText + "\n" + endText;
        }
    }

}
