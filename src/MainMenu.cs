/*
 * Drives the main menu: while the menu is enabled, a looping coroutine switches the tile sprites,
 * and the arrow button slides the button panel in and out with paired animations. The navigation
 * buttons pass a target state to the game manager's transition coroutine. Arrow presses are
 * debounced by hasPressed, which WaitForAnim clears after animWait. Awake copies the replay score
 * and double-coins transforms into static fields, so the static CheckDealShow can lay them out
 * without an instance; it must only be called after Awake has run.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public Button arrow_btn;
    public Image[] buttons;
    public GameManager gameManager;
    public ButtonClick btnClick;
    public Animation arrowAnim;
    public Animation buttonsAnim;
    string arrowUp = "ArrowUp";
    string arrowDown = "ArrowDown";
    string buttonIn = "ButtonsIn";
    string buttonsOut = "ButtonsOut";
    /// <summary>
    /// One cached half-second wait, used both before the first tile switch and as the arrow
    /// debounce window.
    /// </summary>
    WaitForSeconds animWait = new WaitForSeconds (0.5f);
    /// <summary>
    /// Set true in Awake, so the first arrow press plays the up and in animations.
    /// </summary>
    private bool isHidden;
    private bool hasPressed;
    public SwitchSprite[] spriteSwitch;
    public float colourSwitchTime;
    private WaitForSeconds colourSwitchWait;
    public RectTransform scoreAtReplay, doubleCoinsAtReplay;
    static RectTransform scoreAtReplayStat;
    static RectTransform doubleCoinsAtReplayStat;

    void Awake()
    {
        // Built here rather than in the field initializer so that it uses the serialized
        // colourSwitchTime value.
        colourSwitchWait = new WaitForSeconds(colourSwitchTime);
        isHidden = true;
        scoreAtReplayStat = scoreAtReplay;
        doubleCoinsAtReplayStat = doubleCoinsAtReplay;
    }

    void OnEnable ()
    {
        // Started by name so that OnDisable can stop it with the same string; each enable starts a
        // fresh loop.
        StartCoroutine("TileSwitch");
        arrow_btn.interactable = true;
    }

    IEnumerator TileSwitch()
    {
        yield return animWait;
        while (true)
        {
            for(int i = 0; i < spriteSwitch.Length; i++)
            {
                spriteSwitch[i].Switch();
            }
            yield return colourSwitchWait;
        }
    }

    public void OnPlayBtnClick ()
	{
        // The coroutine runs on gameManager, so it keeps going if this menu is disabled during the
        // transition; the arrow stays locked until OnEnable unlocks it.
        gameManager.StartCoroutine(gameManager.GameTransition(MenuStates.States.Game));
        arrow_btn.interactable = false;
	}

	public void OnSettingsBtnClick ()
	{
		gameManager.StartCoroutine (gameManager.GameTransition (MenuStates.States.SettingsMenu));
		arrow_btn.interactable = false;
	}
    public void OnBallUnlockBtnClick()
    {
        gameManager.StartCoroutine(gameManager.GameTransition(MenuStates.States.SelectBall));
        arrow_btn.interactable = false;
    }

    public void OnMoreGamesBtnClick()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }

    public void OnShareBtnClick()
    {
        try
        {
            string text = "I'm down with The King. Are you? Download Kingpin Bowling by @ExampleStudio for free: google play link #kingpinbowling #indiegame";
            string screenShotPath = System.IO.Path.Combine(Application.persistentDataPath, GameManager.screenName + ".png");
            NativeShare ns = new NativeShare();
            ns.Share(text, screenShotPath, string.Empty, string.Empty);
        }
        catch
        {
            
        }
    }

    IEnumerator DelayedShare(string screenShotPath, string shareText)
    {
        while (!System.IO.File.Exists(screenShotPath))
        {
            yield return new WaitForSeconds(0.05f);
        }
        NativeShare ns = new NativeShare();
        ns.Share(shareText, screenShotPath, string.Empty, string.Empty);
    }

    public void OnDoubleCoinsClick()
    {
        doubleCoinsAtReplay.gameObject.SetActive(false);
        // With the offer hidden, the score moves back to x 0, the same layout as the else branch
        // of CheckDealShow.
        scoreAtReplay.anchoredPosition = new Vector2(0f, scoreAtReplay.anchoredPosition.y);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("pressX2CoinsButton");
        AdManager.instance.ShowAd(AdManager.instance.rewardZone, AdManager.instance.doubleCoinsAd);
    }

    void OnDisable()
    {
        StopCoroutine("TileSwitch");
    }

    public void ShowMenuItems()
    {
        // A press during the animation window only plays the click sound and does not toggle the
        // panel.
        if (!hasPressed)
        {
            if(isHidden)
            {
                StartCoroutine(WaitForAnim());
                arrowAnim.Play(arrowUp);
                buttonsAnim.Play(buttonIn);
                isHidden = false;
                hasPressed = true;
            }
            else
            {
                StartCoroutine(WaitForAnim());
                arrowAnim.Play(arrowDown);
                buttonsAnim.Play(buttonsOut);
                isHidden = true;
                hasPressed = true;
            }
        }
        btnClick.PlayButtonClick();
    }

    public static void CheckDealShow()
    {
        // The stored end time is parsed as a date; if none is stored, the default is one hour ago,
        // so the offer shows. If the stored time is later than now, the button is hidden and the
        // score sits at x 0; otherwise the button shows and the score shifts to x 90.
        if (System.DateTime.Parse(PlayerPrefs.GetString("stopDoubleTime", System.DateTime.Now.AddHours(-1).ToString())) < System.DateTime.Now)
        {
            doubleCoinsAtReplayStat.gameObject.SetActive(true);
            scoreAtReplayStat.anchoredPosition = new Vector2(90f, scoreAtReplayStat.anchoredPosition.y);
        }
        else
        {
            doubleCoinsAtReplayStat.gameObject.SetActive(false);
            scoreAtReplayStat.anchoredPosition = new Vector2(0f, scoreAtReplayStat.anchoredPosition.y);
        }
    }

	/// <summary>
	/// Locks the arrow for the length of animWait, then clears the debounce flag and unlocks it.
	/// </summary>
	IEnumerator WaitForAnim()
	{
		arrow_btn.interactable = false;
		yield return animWait;
		hasPressed = false;
		arrow_btn.interactable = true;
	}
}
