using UnityEngine;

public class ExtraObject : MonoBehaviour {

    public int milestoneScore;
    public GameObject extraObj;

    public int probability;

    private void OnEnable()
    {
        // Bonus only appears from the milestone score on, and only at the Easy difficulty level.
        if (Score.score >= milestoneScore && DifficultyLevel.curLevel == DifficultyLevel.Levels.Easy)
        {
            int x = UnityEngine.Random.Range(0, 100);
            // Range(0,100) gives 0..99, so probability is a percent; 0 never shows, 100 always.
            if(x >= 0 && x < probability)
            {
                extraObj.SetActive(true);
            }
            else
            {
                extraObj.SetActive(false);
            }
        }
        else
        {
            extraObj.SetActive(false);
        }
    }

}
