/*
 * Runs the continue offer after a failed run. Showing it freezes time and starts a ten-second
 * real-time countdown that falls through to the no path. Accepting hides the panel and plays a
 * rewarded ad, and the continue_done event then starts a short countdown that restores
 * Time.timeScale and the pause button. Pause toggles the panel, so ShowContinue and HideContinue
 * each rely on the opposite isPaused state already holding. Both countdowns read
 * Time.realtimeSinceStartup because scaled time stops while timeScale is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
public class ContinueGame : MonoBehaviour 

{
	public static ContinueGame instance;
	public GameObject pauseBtn;
	public GameObject pauseBtnCollider;
	public bool isPaused;

	public CanvasGroup continueCanvas;
	public GameManager gameManager;
    public ObjectPooler pooler;
    public PlayerController playerController;
    public PlayerStrike playerStrike;


	public TextMeshProUGUI countdownText;
	public Text continueCountdownText;
	public GameObject eventSystem;
	public GraphicRaycaster continueRaycaster;


	public bool isCounting;
	float countDownTime;
	/// <summary>
	/// Overwritten by StartCountDown before Update ever reads it.
	/// </summary>
	int count = 11;

	float countDownTime2;
	public bool isCounting2;
	/// <summary>
	/// Set to 3 by StartCountDown2 before Update reads it.
	/// </summary>
	int count2 = 4;


	void Awake()
	{

		// Keeps the first instance as the shared one; a later duplicate destroys only this
		// component, not its GameObject.
		if(instance == null)
		{
			instance = this;
		}

		else
		{
			Destroy(this);
		}
		isPaused = false;

		EventManager.StartListening("continue_done", ContinueDone);
	}
		
	public void ShowContinue()
	{
		isCounting2 = false;
		continueCountdownText.gameObject.SetActive(false);
		Pause();
	}

	public void HideContinue()
	{
		Pause();
	}

	void ActivateCanvasGroup(CanvasGroup canvasGroup) 
	{
		canvasGroup.alpha = 1f;
		canvasGroup.interactable = true;
		canvasGroup.blocksRaycasts = true;
	}

	void DeactivateCanvasGroup(CanvasGroup canvasGroup) 
	{
		canvasGroup.alpha = 0f;
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
	}

	// Call this when you click watch ad
	public void Continue()
	{
		// Fire GA event
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("WantContinueReward:YES");

		pooler.DisableNearObjects(0f, 75f);

		// Pause toggles, so this call hides the panel and stops the ten-second countdown, while
		// time stays frozen during the ad.
		Pause();

		AdManager.instance.ShowAd(AdManager.instance.rewardZone, AdManager.instance.continueAd);
		
	}

	public void NoButton()
	{
		print("PRESS NO");

		// Fire GA event
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("WantContinueReward:NO");


		// HideContinue toggles, so this expects the panel to be showing.
		HideContinue();

		playerController.MissedPins();

		Time.timeScale = 1f;
		continueCountdownText.gameObject.SetActive(false);
		pauseBtn.SetActive(true);
		pauseBtnCollider.SetActive(true);

		isCounting2 = false;

	}

	void ContinueDone(object o)
	{
		print("CONTINUE DONE!");
		// Keeps the game frozen after the ad until the second countdown ends.
		Time.timeScale = 0f;
		StartCountDown2();
		playerStrike.ResetMissCount();
	}

	void Pause()
	{
		if(isPaused)
		{
			DeactivateCanvasGroup(continueCanvas);
			eventSystem.SetActive(false);
			continueRaycaster.enabled = false;
			isPaused = false;

			isCounting = false;
		}
		else
		{
			ActivateCanvasGroup(continueCanvas);
			eventSystem.SetActive(true);
			continueRaycaster.enabled = true;
			Time.timeScale = 0f;
			isPaused = true;
			pauseBtn.SetActive(false);
			pauseBtnCollider.SetActive(false);

			StartCountDown();
		}



	}



	IEnumerator WaitForRealTime(float waitTime)
	{ 

		float endTime = Time.realtimeSinceStartup + waitTime;
		while (Time.realtimeSinceStartup < endTime)
		{
			yield return null;
		}

	}


	void StartCountDown()
	{
		countdownText.gameObject.SetActive(true);

		// The first tick comes one real second after the start. Trace: 10 shows at once, 9 after 1
		// s, 1 after 9 s, and just past 10 s count is 1, so Update calls NoButton.
		countDownTime = Time.realtimeSinceStartup + 1f;
		count = 10;

		countdownText.text = count.ToString();

		isCounting = true;

	}

	void BreakCountDown()
	{
		isCounting = false;

		countdownText.gameObject.SetActive(false);

	}

	void Update()
	{
		if (isCounting)
		{
			if (Time.realtimeSinceStartup > countDownTime)
			{
				if (count > 1)
				{
					count--;

					countdownText.text = count.ToString();
					countDownTime += 1f;
				}
				else
				{
					NoButton();
				}


			}


		}

		// The isPaused check keeps this countdown from running while the continue panel is shown.
		if (!isPaused && isCounting2)
		{
			if (Time.realtimeSinceStartup > countDownTime2)
			{
				if (count2 > 1)
				{
					count2--;

					continueCountdownText.text = count2.ToString();
					// Steps every 0.6 real seconds: 3 shows at once, 2 at 0.6 s, 1 at 1.2 s, and
					// play resumes just after 1.8 s.
					countDownTime2 += .6f;
				}
				else
				{
					// Ends the sequence by restoring normal time and the pause button, as NoButton
					// does.
					Time.timeScale = 1f;
					continueCountdownText.gameObject.SetActive(false);
					pauseBtn.SetActive(true);
					pauseBtnCollider.SetActive(true);

					isCounting2 = false;

				}


			}


		}
	}

	void StartCountDown2()
	{
		continueCountdownText.gameObject.SetActive(true);
		countDownTime2 = Time.realtimeSinceStartup + .6f;
		count2 = 3;

		continueCountdownText.text = count2.ToString();

		isCounting2 = true;

	}

	/// <summary>
	/// Stops the post-ad countdown and hides its text without touching the time scale.
	/// </summary>
	public void BreakCountDown2()
	{
		isCounting2 = false;

		continueCountdownText.gameObject.SetActive(false);

	}



	void OnApplicationPause(bool goToBackground)
	{
		if (goToBackground)
		{
			// Application goes to background

		}
		else
		{
			// Application goes to foreground

		}

	}
}
