/*
 * Keeps one active challenge: a random entry from challenges with a random goal from its goals,
 * with progress added by callers through the static instance. The challenge is stored in
 * PlayerPrefs when created and on quit or pause, and is reloaded in Awake. Callers check
 * ChallengeComplete, then ChallengeRewardSequence shows the banner, starts the reward slider and
 * rolls the next challenge.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChallengesManager : MonoBehaviour
{

    public static ChallengesManager instance;
    public int challengeReward;
    public int challengeGoal;
    public int challengeProgress;
    public int curChallengeIndex;
    public ChallengeTypes curChallengeType;

    // Text
    public Text challengeTxt;
    public Text progressTxt;
    public Text completeChallengeTxt;
    public Text completeProgressTxt;

    public Coins coins;
    public RewardSystem rewardSystem;
    public Animation bannerAnim;
    public Animation completeBannerAnim;
    public GameObject check;

    // Audio
    public AudioSource source;
    public AudioClip rewardClip;
    public CamShake camShake;

    // Objects
    public Challenge[] challenges;

    WaitForSeconds rewardWait = new WaitForSeconds(0.1f);

    private void Awake()
    {
        instance = this;

        // GetInt returns 0 for a missing key, so a goal of 0 is read as no saved challenge and a
        // new one is rolled.
        if (PlayerPrefs.GetInt("ChallengeGoal") == 0)
        {
            GetNextChallenge();
        }
        else
        {
            LoadChallenge();
        }
    }


    // Determining New Challeneges!
    /////////////////////////////////////////////////////////////////////////

    public void GetNextChallenge()
    {
        curChallengeIndex = UnityEngine.Random.Range(0, challenges.Length);
        curChallengeType = challenges[curChallengeIndex].challengeType;
        // The int overload of Random.Range excludes the upper bound, so both indices stay inside
        // their arrays.
        challengeGoal = challenges[curChallengeIndex].goals[UnityEngine.Random.Range(0, challenges[curChallengeIndex].goals.Length)];
        challengeProgress = 0;
        UpdateChallengeText();
        SaveChallenge();
    } 

    public void UpdateChallengeText()
    {
        // Builds the description, a space, the goal, then type with no space between.
        challengeTxt.text = challenges[curChallengeIndex].description + " " + challengeGoal + challenges[curChallengeIndex].type;
        progressTxt.text = challengeProgress.ToString();
    }

    public void AddProgress()
    {
        challengeProgress++;

        // Progress is clamped at the goal so the shown count never passes it; it is stored only by
        // SaveChallenge, not here.
        if (challengeProgress > challengeGoal)
        {
            challengeProgress = challengeGoal;
        }
    }

    // Saving / Loading Challenges
    /////////////////////////////////////////////////////////////////////////

    public void SaveChallenge()
    {
        // The key ChallengeType holds the array index, not the enum value; LoadChallenge reads it
        // back as an index.
        PlayerPrefs.SetInt("ChallengeType", curChallengeIndex);
        PlayerPrefs.SetInt("ChallengeProgress", challengeProgress);
        PlayerPrefs.SetInt("ChallengeGoal", challengeGoal);
    }

    private void LoadChallenge()
    {
        curChallengeIndex = PlayerPrefs.GetInt("ChallengeType");
        curChallengeType = challenges[curChallengeIndex].challengeType;
        // The current field values serve as defaults if a key is missing.
        challengeProgress = PlayerPrefs.GetInt("ChallengeProgress", challengeProgress);
        challengeGoal = PlayerPrefs.GetInt("ChallengeGoal", challengeGoal);
        UpdateChallengeText();
    }

    public bool ChallengeComplete()
    {
        bool complete = false;

        if (challengeProgress >= challengeGoal)
        {
            complete = true;
        }
        else
        {
            complete = false;
        }

        return complete;
    }

    //Enabling Banner
    /////////////////////////////////////////////////////////////////////////
    public IEnumerator EnableBanner()
    {
        UpdateChallengeText();
        yield return new WaitForSeconds(0.35f);
        bannerAnim.Play("ChallengeIn");
        yield return new WaitForSeconds(2.75f);
        bannerAnim.Play("ChallengeOut");
    }

    
    /////////////////////////////////////////////////////////////////////////////////
    // REWARDS //
    /////////////////////////////////////////////////////////////////////////////////

    public void PlayRewardClip()
    {
        source.pitch = 1f;
        source.PlayOneShot(rewardClip);
        // 250 becomes an alpha of 250/255, about 0.98, in StartFlash.
        camShake.StartFlash(250);
    }

    public IEnumerator ChallengeRewardSequence()
    {
        check.SetActive(false);
        // Copied before GetNextChallenge at the end, which rewrites challengeTxt with the new
        // challenge.
        completeChallengeTxt.text = challengeTxt.text;
        completeProgressTxt.text = challengeGoal.ToString();
        completeProgressTxt.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.55f);
        completeBannerAnim.Play("CompleteChallengeIn");
        yield return new WaitForSeconds(0.75f);
        completeProgressTxt.gameObject.SetActive(false);
        check.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        rewardSystem.gameObject.SetActive(true);
        rewardSystem.StartCoroutine(rewardSystem.InitialiseRewardSlider());
        // The steps total about 2.55 s from the start; the new challenge is rolled and saved while
        // the out animation plays.
        yield return new WaitForSeconds(1f);
        completeBannerAnim.Play("CompleteChallengeOut");
        GetNextChallenge();
      
    }

    // APPLICATION QUIT / PAUSE
    /////////////////////////////////////////////////////////////////////////



    private void OnApplicationQuit()
    {
        SaveChallenge();
    }

    private void OnApplicationPause(bool pause)
    {
        SaveChallenge();
    }
}
