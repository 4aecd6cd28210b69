/*
 * Flies a UI element toward a target RectTransform's position while canMove is set. Within minDist
 * of the target it awards coins, plays the coin image animation and deactivates itself.
 * ResetPosition returns it to its start and stops it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LerpUI : MonoBehaviour
{
    private RectTransform rectTransform;
    public float lerpTime;
    public float timer;
    public RectTransform targetRectTransform;
    public Vector3 targetPos;
    public Vector3 initialPos;
    public bool canMove;
    public Coins coins;
    public float minDist;
    public float dist;
    public Animation coinImageAnim;


    private void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
	}

    private void OnEnable()
    {
        // Start and target are captured and the timer restarts on enable; ResetPosition returns to
        // this start.
        targetPos = targetRectTransform.position;
        initialPos = rectTransform.position;
        timer = 0f;
    }

    private void Update()
	{
		if (rectTransform.position != targetPos && canMove)
		{
			// timer reaches 1 after lerpTime seconds, and at that point Lerp lands on the target.
			timer += Time.deltaTime / lerpTime;
            rectTransform.position = Vector3.Lerp(rectTransform.position, targetPos, timer);
            dist = Vector3.Distance(rectTransform.position, targetPos);
            if (dist <= minDist)
            {
                canMove = false;
                // Each arrival adds a fifth of the challenge reward; e.g. a reward of 50 gives 10.
                coins.AddCoin(ChallengesManager.instance.challengeReward / 5);
                coinImageAnim.Play();
                gameObject.SetActive(false);
            }
                
        }
	}

    public void ResetPosition()
    {
        rectTransform.position = initialPos;
        canMove = false;
    }
}
