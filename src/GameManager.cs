/*
 * Drives the screen flow. A static state in MenuStates records which screen is up, and
 * GameTransition swaps screens behind a transition animation with input blocked. Each screen has
 * an Enable/Disable pair that sets its CanvasGroup, raycaster and looping UI effects, and the Game
 * pair also resets or clears the player, floor, spawner, score and pooled objects. Leaving a game
 * counts toward an ad shown on every second exit. Start opens the main menu and ties the
 * double_coins event to a rewarded video.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Static, so every script reads one shared current screen; Start and GameTransition set it here.
/// </summary>
public class MenuStates
{
	public enum States
	{
		MainMenu,
		Game,
		RestartMenu,
		SettingsMenu,
		SelectBall,
		UnlockBall
	}
	public static States curMenuState;
}

public class GameManager : MonoBehaviour 
{
	public Transition transition;
	public GameObject eventSystem;
	public CanvasGroup genericGroup;
	public GraphicRaycaster genericRaycaster;
	public SimpleLoopUI genericBurst;
	public GameObject loader;

	[Header("Menu")]
	public MainMenu menu;
	public SimpleLoopUI[] menuBtnLoops;
	public CanvasGroup menuGroup;
	public GraphicRaycaster menuRaycaster;

	/// <summary>
	/// Cached yield objects reused by every transition instead of allocating new ones; both count
	/// scaled time, so they do not advance while Time.timeScale is 0.
	/// </summary>
	WaitForSeconds shortWait = new WaitForSeconds(0.6f);
	WaitForSeconds waitForTransition = new WaitForSeconds(0.75f);


	[Header("Game")]
	public PlayerController playerController;
	public ObjectSpawner objSpawner;
	public ObjectPooler pooler;
	public Score score;
	public PlayerStrike playerStrike;


	public CanvasGroup gameGroup;
	public GameObject[] gameItems;
	public SimpleLoopUI gameBurst;

	[Header("Restart")]
	public Restart restart;
	public SimpleLoopUI[] restartBtnLoops;
	public RewardSystem rewardSystem;
	public CanvasGroup restartGroup;
	public GraphicRaycaster restartRaycaster;

	[Header("Settings")]
	public CanvasGroup settingsGroup;
	public GraphicRaycaster settingsRaycaster;

	[Header("Select ball")]
	public UnlockBall unlockBall;
	public GameObject previewBall;
	public CanvasGroup selectBallGroup;
	public GraphicRaycaster selectBallRaycaster;
	public SimpleLoopUI[] selectBallLoops;

	[Header("Unlock ball")]
	public GameObject sequenceBall;
	public CanvasGroup unlockBallGroup;
	public GraphicRaycaster unlockRaycaster;
	public MusicTransition musicTransition;




	[Header("Other")]
	public FloorManager floorManager;
	public RainbowMode rainbowMode;
	public Coins coins;

	/// <summary>
	/// Static, so it lasts for the session across GameManager instances, but it is not saved.
	/// </summary>
	public static int lastDeathCount;
	public static string screenName = "screenshot";


	// Rate dialog
	public int showRateEveryNGames = 5;


	void Awake()
	{
	}

	void Start()
	{
		MenuStates.curMenuState = MenuStates.States.MainMenu;
		EnableMenu();
		EventManager.StartListening("double_coins", DoubleCoins);
	}

	public IEnumerator GameTransition(MenuStates.States nextState)
	{
		// The animation coroutine runs on the Transition component, and the event system is turned
		// off so no clicks land while screens swap.
		transition.StartCoroutine(transition.StartTransition());
		eventSystem.SetActive(false);
		yield return shortWait;

		// Disables the screen being left; curMenuState still holds the old state until it is
		// reassigned below.
		switch(MenuStates.curMenuState)
		{
			case MenuStates.States.MainMenu:
				DisableMenu();
				break;
			case MenuStates.States.Game:
				DisableGame();
				break;
			case MenuStates.States.RestartMenu:
				DisableRestart();
				break;
			case MenuStates.States.SettingsMenu:
				DisableSettings();
				break;
			case MenuStates.States.SelectBall:
				DisableBallScreen();
				break;
			case MenuStates.States.UnlockBall:
				DisableUnlockScreen();
				break;

		}

		switch(nextState)
		{
			case MenuStates.States.MainMenu:
				EnableMenu();
				break;
			case MenuStates.States.Game:
				EnableGame();
				break;
			case MenuStates.States.RestartMenu:
				EnableRestart();
				break;
			case MenuStates.States.SettingsMenu:
				EnableSettings();
				break;
			case MenuStates.States.SelectBall:
				EnableBallScreen();
				break;
			case MenuStates.States.UnlockBall:
				EnableUnlockScreen();
				break;
		}

		// Still the old state here, so this runs when leaving a game. Trace: lastDeathCount goes
		// from 0 to 1 with no ad, then from 1 to 2, which shows the default ad and resets it to 0.
		if(MenuStates.curMenuState == MenuStates.States.Game)
		{
			playerController.gameObject.SetActive(false);

			lastDeathCount++;

			if(lastDeathCount >= 2)
			{
				AdManager.instance.ShowAd(AdManager.instance.defaultZone, AdManager.instance.defaultAd);

				lastDeathCount = 0;
			}
		}

		MenuStates.curMenuState = nextState;

		// Two 0.75 s waits give 1.5 s more before input returns.
		yield return waitForTransition;
		yield return waitForTransition;

		// A game keeps the event system off, as EnableGame also turns it off.
		if(nextState != MenuStates.States.Game)
		{
			eventSystem.SetActive(true);
		}

	}

	void EnableMenu()
	{
		floorManager.DisableFloor();
		ActivateCanvasGroup(menuGroup);
		menu.gameObject.SetActive(true);
		menuRaycaster.enabled = true;
		for(int i = 0; i < menuBtnLoops.Length; i++)
		{
			menuBtnLoops[i].enabled = true;
		}

	}

	void DisableMenu()
	{
		DeactivateCanvasGroup(menuGroup);
		menu.gameObject.SetActive(false);
		menuRaycaster.enabled = false;
		for(int i = 0; i < menuBtnLoops.Length; i++)
		{
			menuBtnLoops[i].enabled = false;
		}
	}

	void EnableGame()
	{
		eventSystem.SetActive(false);

		// The player is activated before its reset and coroutine, because Unity cannot start a
		// coroutine on an inactive GameObject.
		playerController.gameObject.SetActive(true);
		playerController.ResetPlayer();
		playerController.StartCoroutine(playerController.MoveToStartPoint());
		playerStrike.ResetMissCount();

		floorManager.gameObject.SetActive(true);
		floorManager.EnableFloor();
		score.ResetScore();

		objSpawner.ResetSpawner();
		objSpawner.StartSpawning();

		Coins.LoadUnusedSessionCoins();

		gameGroup.alpha = 1f;
		for(int i = 0; i < gameItems.Length; i++)
		{
			gameItems[i].SetActive(true);
		}
		gameBurst.enabled = true;



		// Start the challenge banner
		ChallengesManager.instance.StartCoroutine(ChallengesManager.instance.EnableBanner());
	}

	void DisableGame()
	{
		// Checked while the score still holds the finished run; only EnableGame resets it.
		score.CheckHighscore();
		pooler.DisableAllObjects();
		playerController.ResetPlayer();
		floorManager.DisableFloor();
		floorManager.gameObject.SetActive(false);

		gameGroup.alpha = 0f;
		for(int i = 0; i < gameItems.Length; i++)
		{
			gameItems[i].SetActive(false);
		}
		gameBurst.enabled = false;

		ChallengesManager.instance.SaveChallenge();
	}

	void EnableRestart()
	{
		MainMenu.CheckDealShow();

		restart.gameObject.SetActive(true);
		restart.SetHighscoreText();

		ActivateCanvasGroup(restartGroup);
		restartRaycaster.enabled = true;
		EnableGenericGroup();



		// Start the challenge reward sequence
		if(ChallengesManager.instance.ChallengeComplete())
		{
			// A completed challenge pays its coins and plays its own sequence instead of the
			// reward slider, so the two never run together.
			coins.AddCoin(ChallengesManager.instance.challengeReward);
			ChallengesManager.instance.StartCoroutine(ChallengesManager.instance.ChallengeRewardSequence());
		}
		// Start reward sequence

		else
		{
			// Activated before its coroutine starts, since a coroutine needs an active GameObject.
			rewardSystem.gameObject.SetActive(true);
			rewardSystem.StartCoroutine(rewardSystem.InitialiseRewardSlider());
		}
		// Enable the buttons loops
		for(int i = 0; i < restartBtnLoops.Length; i++)
		{
			restartBtnLoops[i].enabled = true;
		}


	}

	/// <summary>
	/// Hides the generic group that EnableRestart showed; the settings pair shows and hides the
	/// same group.
	/// </summary>
	void DisableRestart()
	{
		DisableGenericGroup();
		DeactivateCanvasGroup(restartGroup);
		restart.gameObject.SetActive(false);
		rewardSystem.gameObject.SetActive(false);
		restartRaycaster.enabled = false;
		// Disable the button loops
		for(int i = 0; i < restartBtnLoops.Length; i++)
		{
			restartBtnLoops[i].enabled = false;
		}
	}

	void EnableSettings()
	{
		EnableGenericGroup();
		ActivateCanvasGroup(settingsGroup);
		settingsRaycaster.enabled = true;

	}

	void DisableSettings()
	{
		DisableGenericGroup();
		DeactivateCanvasGroup(settingsGroup);
		settingsRaycaster.enabled = false;
	}

	/// <summary>
	/// Public, so it can be called outside GameTransition, which leaves curMenuState unchanged.
	/// </summary>
	public void EnableBallScreen()
	{
		ActivateCanvasGroup(selectBallGroup);
		selectBallRaycaster.enabled = true;
		previewBall.SetActive(true);
		unlockBall.InitialiseMenu();

		for(int i = 0; i < selectBallLoops.Length; i++)
		{
			selectBallLoops[i].enabled = true;
		}
	}

	public void DisableBallScreen()
	{
		DeactivateCanvasGroup(selectBallGroup);
		selectBallRaycaster.enabled = false;
		previewBall.SetActive(false);

		for(int i = 0; i < selectBallLoops.Length; i++)
		{
			selectBallLoops[i].enabled = false;
		}
	}

	void EnableUnlockScreen()
	{
		// The unlock screen has its own music; leaving it fades back to Default.
		musicTransition.StartCoroutine(musicTransition.FadeMusic(MusicStates.States.UnlockSequence));
		unlockBall.InitialiseUnlockScreen();
		ActivateCanvasGroup(unlockBallGroup);
		sequenceBall.SetActive(true);
		unlockRaycaster.enabled = true;
	}

	void DisableUnlockScreen()
	{
		musicTransition.StartCoroutine(musicTransition.FadeMusic(MusicStates.States.Default));
		sequenceBall.SetActive(false);
		DeactivateCanvasGroup(unlockBallGroup);
		unlockRaycaster.enabled = false;
	}

	void EnableGenericGroup()
	{
		ActivateCanvasGroup(genericGroup);
		genericRaycaster.enabled = true;
		genericBurst.enabled = true;

	}

	void DisableGenericGroup()
	{
		DeactivateCanvasGroup(genericGroup);
		genericRaycaster.enabled = false;
		genericBurst.enabled = false;
	}

	/// <summary>
	/// Alpha shows or hides the group, while interactable and blocksRaycasts decide whether its
	/// controls take input; all three are set together.
	/// </summary>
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
	/// <summary>
	/// Runs the transition on this component, so it stops if this GameObject is deactivated.
	/// </summary>
	public void OnMenuBtnClick()
	{
		StartCoroutine(GameTransition(MenuStates.States.MainMenu));
	}

	/// <summary>
	/// Handler for the double_coins event registered in Start; the object argument is not used.
	/// </summary>
	void DoubleCoins(object o)
	{
		HeyZapManager.instance.ShowRewardedVideo(HeyZapManager.RewardedVideoCoins);
	}
}
