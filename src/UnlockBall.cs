/*
 * Handles choosing a ball skin and unlocking skins at random, keeping the state in PlayerPrefs.
 * Awake loads the saved skin index and builds the list of locked skins from a 0/1 flag stored for
 * each skin index. Scrolling wraps the preview index, waits for an out animation, then shows the
 * skin or the lock material. The play button is enabled only for unlocked skins. UnlockRandomSkin
 * calls coins.DecreaseCoins, takes a random locked skin off the list, and runs a coroutine that
 * flashes random materials before revealing and saving the new skin. The coroutine then asks the
 * GameManager to move to the restart menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UnlockBall : MonoBehaviour
{
    public Material[] skins;
    public Material lockMat;

    /// <summary>
    /// Skins whose saved flag is 0; filled once in InitialiseSkins and shrunk by UnlockRandomSkin,
    /// so CanUnlockSkin depends on its count.
    /// </summary>
    private List<Material> unlockableSkins = new List<Material>();

    // Strings
    public string[] names;
    public Text nameText;

    //Current Skin and save keys 
    private string curSkin = "CurrentSkin";
    /// <summary>
    /// Each per-skin flag key is this prefix plus the index, so skin 3 uses "SkinUnlocked3".
    /// </summary>
    private string skinUnlocked = "SkinUnlocked";

    //Current Skins
    public int curSelection = 0;
    
    //Predraw ball in UI
    public Renderer previewBall;
    public Renderer sequenceBall;

    //PlayButton
    public Image playBtn;
    public Image playBtnRaycastTarget;
    public Color lockedColour;

    //Preview Ball Animation
    public Animation previewBallAnim;
    private string ballInRight = "PreviewBallInRight";
    private string ballOutRight = "PreviewBallOutRight";
    private string ballInLeft = "PreviewBallInLeft";
    private string ballOutLeft = "PreviewBallOutLeft";

    public ParticleSystem particles;

    public bool canScroll = false;
    /// <summary>
    /// Index into skins of the equipped skin, loaded in Awake and written only by SelectSkin.
    /// </summary>
    private int curSkinID = 0;

    //Unlock screen
    public RandomParticles randomParticles;
    public CamShake camShake;
    public AudioSource source;
    public AudioClip whoosh;
    public AudioClip skinSwap;
    public AudioClip reward;


    //Waits
    private WaitForSeconds sequenceStart = new WaitForSeconds(0.175f);
    private WaitForSeconds skinSwapSequence = new WaitForSeconds(0.1f);
    /// <summary>
    /// Keeps the revealed skin on screen before the restart menu transition.
    /// </summary>
    private WaitForSeconds sequenceEnd = new WaitForSeconds(4f);
    private WaitForSeconds ballChange = new WaitForSeconds(0.4f);

    public GameManager gameManager;
    public Coins coins;

    public Image unlockBtn;
    public Animation unlockBtnAnim;
    public Animator unlockTextAnim;

    private void Awake()
    {
        // Falls back to the current value, 0, when nothing has been saved yet.
        curSkinID = PlayerPrefs.GetInt(curSkin, curSkinID);
        InitialiseSkins();
    }

    public Material GetCurrentSkin()
    {
        // Must be below skins.Length, or indexing throws.
        curSkinID = PlayerPrefs.GetInt(curSkin, curSkinID);
        return skins[curSkinID];
    }

    public int GetCurrentSkinIndex()
    {
        return curSkinID;
    }

    /// <summary>
    /// True exactly when at least one skin is still locked.
    /// </summary>
    public bool CanUnlockSkin()
    {
        bool canUnlock = true;

        if(unlockableSkins.Count > 0)
        {
            canUnlock = true;
        }
        else
        {
            canUnlock = false;
        }

        return canUnlock;
    }

    private void InitialiseSkins()
    {
        curSelection = 0;
        // Skin 0 starts unlocked, so the loop below leaves it out of unlockableSkins on a first
        // run.
        if (!PlayerPrefs.HasKey(skinUnlocked + (0).ToString()))
            PlayerPrefs.SetInt(skinUnlocked + (0).ToString(), 1);


        for (int i = 0; i < skins.Length; i++)
        {
            // A missing flag is created as locked, and an existing 0 flag is also locked; both go
            // into the list, while flags of 1 stay out.
            if (!PlayerPrefs.HasKey(skinUnlocked + (i).ToString()))
            {
                PlayerPrefs.SetInt(skinUnlocked + (i).ToString(), 0);
                unlockableSkins.Add(skins[i]);
            }
            else if (PlayerPrefs.GetInt(skinUnlocked + (i).ToString()) == 0)
                unlockableSkins.Add(skins[i]);
        }

    }

    public void InitialiseMenu()
    {
        curSelection = curSkinID;
        UpdatePreview();
        canScroll = true;
        particles.Stop();
        playBtnRaycastTarget.raycastTarget = true;
      
    }

    public void InitialiseUnlockScreen()
    {
        unlockBtn.rectTransform.localPosition = Vector3.zero;
        unlockBtn.raycastTarget = true;
        sequenceBall.material = GetCurrentSkin();
    }

    public void UnlockRandomSkin()
    {
        unlockBtn.raycastTarget = false;
        coins.DecreaseCoins();
       // Needs a non-empty list, as CanUnlockSkin checks; the int maximum is exclusive, so a count
       // of 3 gives 0, 1 or 2.
       int unlockSkinID = Random.Range(0, unlockableSkins.Count);
        Material newSkin = unlockableSkins[unlockSkinID];
        unlockableSkins.Remove(newSkin);
        StartCoroutine(UnlockSequence(newSkin));
    }

    IEnumerator UnlockSequence(Material newSkin)
    {
        yield return sequenceStart;

        unlockBtnAnim.Play();
        int i;
        // Thirty swaps 0.1 s apart take about 3 s, and the pitch ends 0.9 above its starting
        // value.
        for (i = 0; i < 30; i++)
        {
            sequenceBall.material = skins[Random.Range(0, skins.Length)];
            source.pitch += 0.03f;
            source.PlayOneShot(skinSwap);
            yield return skinSwapSequence;
        }

        if (i >= 30)
        {
            // Undo the pitch rise from the loop before playing the reward sound.
            source.pitch = 1f;
            source.PlayOneShot(reward);
            sequenceBall.material = newSkin;
            randomParticles.StartCoroutine(randomParticles.SpawnEffects());
            camShake.StartFlash(250);
            
            // The material must be found in skins; otherwise the index falls back to 0.
            int newSkinID = NewSkinID(newSkin);

            PlayerPrefs.SetInt(skinUnlocked + (newSkinID).ToString(), 1);
            curSelection = newSkinID;
            // The flag is now 1, so SelectSkin equips and saves the new skin.
            SelectSkin();
            // Achievements are numbered one below the skin index, so skin 3 unlocks achievement 2.
            GooglePlayServices.instance.UnlockAchievement(newSkinID -1);
        }

        yield return sequenceEnd;

       gameManager.StartCoroutine(gameManager.GameTransition(MenuStates.States.RestartMenu));
    }

    /// <summary>
    /// Returns the first index in skins holding this material, or 0 when none matches.
    /// </summary>
    private int NewSkinID(Material newMaterial)
    {
        
        int _newSkinID = 0;

        for (int i = 0; i < skins.Length; i++)
        {
            if (newMaterial == skins[i])
            {
                _newSkinID = i;
                break;
            }
        }

        return _newSkinID;
       
    }

    private void UpdatePreview()

    {
        // A locked skin shows lockMat, blocks the play button and shows the unlock text. An
        // unlocked skin shows its own material.
        if (PlayerPrefs.GetInt(skinUnlocked + (curSelection).ToString()) == 0)
        {
            previewBall.material = lockMat;
            playBtnRaycastTarget.raycastTarget = false;
            playBtn.color = lockedColour;
            unlockTextAnim.SetBool("isShown", true);
        }
        else if (PlayerPrefs.GetInt(skinUnlocked + (curSelection).ToString()) == 1)
        {
            previewBall.material = skins[curSelection];
            playBtnRaycastTarget.raycastTarget = true;
            playBtn.color = Color.white;
            unlockTextAnim.SetBool("isShown", false);
        }

        // names runs parallel to skins and needs an entry for every index.
        nameText.text = names[curSelection];
        
    }

    private void SelectSkin()
    {
        // Only unlocked selections are equipped, so scrolling past a locked skin keeps the last
        // unlocked one saved.
        if (PlayerPrefs.GetInt(skinUnlocked + (curSelection).ToString()) == 1)
        {
            curSkinID = curSelection;
            PlayerPrefs.SetInt(curSkin, curSkinID);
        }
    }

   

    public void Scrolleft()
    {
        if(canScroll)
        {
            // Wraps around: from index 0 with 5 skins, the selection moves to 4.
            if (curSelection != 0)
            {
                curSelection--;
            }
            else
            {
                curSelection = skins.Length - 1;
            }

            StartCoroutine(PreviewBallChange(-1));
        }
    }

    public void ScrollRight()
    {
        if (canScroll)
        {
            if (curSelection != skins.Length - 1)
            {
                curSelection++;
            }
            else
            {
                curSelection = 0;
            }
            StartCoroutine(PreviewBallChange(1));
            
        }
    }

    IEnumerator PreviewBallChange(int direction)
    {
        // Blocks further scrolling until this change finishes; SelectSkin equips the new selection
        // if it is unlocked.
        canScroll = false;
        SelectSkin();

        particles.Play();
        if (direction == -1)
            previewBallAnim.Play(ballOutLeft);
        else if (direction == 1)
            previewBallAnim.Play(ballOutRight);

        // The material changes only after the 0.4 s out animation.
        yield return ballChange;
        source.PlayOneShot(whoosh);
        UpdatePreview();
        if (direction == -1)
            previewBallAnim.Play(ballInLeft);
        else if (direction == 1)
            previewBallAnim.Play(ballInRight);


        canScroll = true;
        particles.Stop();
    }

    public void OnPlayBtnClick()
    {
        // Locked previews turn off this button's raycast target, so only unlocked skins reach the
        // game.
        gameManager.StartCoroutine(gameManager.GameTransition(MenuStates.States.Game));
    }
}
