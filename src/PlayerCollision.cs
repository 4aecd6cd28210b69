/*
 * Reacts to trigger contacts by the collider's tag. Pins score points, push the hit pin, play a
 * random hit sound and count toward matching challenges. Coins and shields are collected, launch
 * pads make the player jump, and obstacles and sauce call PlayerHit with death particles. Pin
 * components are added through UpdatePinComponents so a hit can find its component, and the static
 * OnHitPin delegate is raised for each pin contact. Haptics and screen shake follow the flags in
 * PlayerSettings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerCollision : MonoBehaviour
{
    // Obstacle
    public Animation camAnim;
    public CamShake camShake;
    public ObjectPooler pooler;
    public Transform particlesSpawnPoint;
    public Transform coinCollectSpawnPoint;
    public Transform coinAnimSpawnPoint;
    public Transform deathSpawnPoint;
    public Transform scoreIndicatorSpawnPoint;
    public Coins coins;
    public Score score;
    PlayerController playerController;

    public List<Pin> pinComponents = new List<Pin>();
    WaitForSeconds shortWait = new WaitForSeconds(0.115f);

    string playerDeathPulse = "PlayerDeathCameraPulse";

    // GameObjects
    public GameObject deathParticles;
    public Shield shield;

    // String Values
    string coin = "Coin";
    string launchPad = "LaunchPad";
    string obstacle = "Obstacle";
    string coinBoost = "CoinBoostPin";
    string doublePoints = "DoublePointsPin";
    string regPin = "RegPin";
    string shieldString = "Shield";
    string sauceString = "Sauce";

    // Actions
    public delegate void HitAction();
    public static HitAction OnHitPin;

    // Audio
    public AudioClip[] hitPinClips;
    public AudioClip coinCollectClip;
    public AudioClip shieldCollectClip;
    public AudioSource source;

    public float shieldClipVolume = 1f;
    public float otherClipsVolume = 1f;

    // Use this for initialization
    void Awake()
    {
        playerController = GetComponent<PlayerController>();
    }

    public void UpdatePinComponents(Pin component)
    {
        // Adds without a duplicate check; GetPinComponent stops at the first match, so only that
        // entry is used.
        pinComponents.Add(component);
    }

    // Pin Collision!
    void GetPinComponent(GameObject obj)
    {
        for (int i = 0; i < pinComponents.Count; i++)
        {
            // Comparing GameObjects finds the Pin whose object was hit; if none is registered,
            // nothing is pushed and no shake happens.
            if (obj == pinComponents[i].gameObject)
            {
                pinComponents[i].HitForce();

                if (PlayerSettings.screenShakeEnabled)
                {
                    camShake.ShakeCam(0.13f);
                }
                break;
            }
        }
    }

    void RandomHitClip()
    {
        source.volume = otherClipsVolume;
        // The upper bound is excluded, so any clip in hitPinClips can be picked and none past the
        // end.
        source.PlayOneShot(hitPinClips[UnityEngine.Random.Range(0, hitPinClips.Length)]);
    }


    // Trigger Collision!
    /////////////////////////////////////////////////////////////////////////////
    void OnTriggerEnter(Collider other)
    {
        // Tags are checked in separate ifs, but a collider has one tag, so at most one block runs
        // per contact.
        if (other.tag == regPin)
        {
            GetPinComponent(other.gameObject);
            // Every pin type raises this after pushing the pin, so subscribers run once per pin
            // contact.
            OnHitPin();
            // Plain pins are worth 1, double-points pins 2 and coin-boost pins 4.
            score.AddScore(1);
            RandomHitClip();

            if (ChallengesManager.instance.curChallengeType == ChallengeTypes.AnyHit)
            {
                ChallengesManager.instance.AddProgress();
            }

            if (!PlayerSettings.hapticOff)
                if (HapticPlugin.IsHapticAvailable())
                    HapticPlugin.Play(HapticPlugin.Type.SelectionChange);
        }

        if (other.tag == coinBoost)
        {
            GetPinComponent(other.gameObject);
            OnHitPin();
            score.AddScore(4);
            pooler.SpawnCoinEffect(coinCollectSpawnPoint);
            pooler.SpawnPlusFourIndicator(scoreIndicatorSpawnPoint);
            StartCoroutine(SpawnCoinBoost());
            RandomHitClip();

            // Challenges
            if (ChallengesManager.instance.curChallengeType == ChallengeTypes.AnyHit || ChallengesManager.instance.curChallengeType == ChallengeTypes.YellowPins)
            {
                // Coin-boost pins advance both AnyHit and YellowPins challenges.
                ChallengesManager.instance.AddProgress();
            }

            if (!PlayerSettings.hapticOff)
                if (HapticPlugin.IsHapticAvailable())
                    HapticPlugin.Play(HapticPlugin.Type.SelectionChange);
        }
        
        if (other.tag == doublePoints)
        {
            GetPinComponent(other.gameObject);
            OnHitPin();
            score.AddScore(2);
            pooler.SpawnColouredParticles(particlesSpawnPoint);
            pooler.SpawnPlusTwoIndicator(scoreIndicatorSpawnPoint);
            RandomHitClip();

            // Challenges
            if (ChallengesManager.instance.curChallengeType == ChallengeTypes.AnyHit || ChallengesManager.instance.curChallengeType == ChallengeTypes.BluePins)
            {
                // Double-points pins advance both AnyHit and BluePins challenges.
                ChallengesManager.instance.AddProgress();
            }

            if (!PlayerSettings.hapticOff)
                if (HapticPlugin.IsHapticAvailable())
                    HapticPlugin.Play(HapticPlugin.Type.SelectionChange);
        }

        if (other.tag == coin)
        {
            // Disabling the coin takes it out of further trigger contacts.
            other.gameObject.SetActive(false);
            pooler.SpawnCoinEffect(coinCollectSpawnPoint);
            pooler.SpawnCoinAnim(coinAnimSpawnPoint, false);
            // Volume is set first because shield clips use their own volume on the same source.
            source.volume = otherClipsVolume;
            source.PlayOneShot(coinCollectClip);
        }

        if (other.tag == launchPad)
        {
            playerController.StartJump();
            pooler.SpawnColouredParticles(other.gameObject.transform);

            if (ChallengesManager.instance.curChallengeType == ChallengeTypes.Ramps)
            {
                ChallengesManager.instance.AddProgress();
            }
        }

        if (other.tag == obstacle)
        {
            playerController.PlayerHit();
            // The single death particles object is moved and shown, not spawned from the pooler.
            deathParticles.transform.position = deathSpawnPoint.position;
            deathParticles.SetActive(true);
            if (PlayerSettings.screenShakeEnabled)
            {
                // Death uses a camera animation pulse, not CamShake, and only when screen shake is
                // enabled.
                camAnim.Play(playerDeathPulse);
            }

            // Trigger haptics
            if (!PlayerSettings.hapticOff)
                if (HapticPlugin.IsHapticAvailable())
                    HapticPlugin.Play(HapticPlugin.Type.Warning);
        }

        if (other.tag == shieldString)
        {
            shield.ActivateShield();
            other.gameObject.SetActive(false);
            pooler.SpawnColouredParticles(particlesSpawnPoint);
            source.volume = shieldClipVolume;
            source.PlayOneShot(shieldCollectClip);

            if (ChallengesManager.instance.curChallengeType == ChallengeTypes.Shields)
            {
                ChallengesManager.instance.AddProgress();
            }

            if (!PlayerSettings.hapticOff)
                if (HapticPlugin.IsHapticAvailable())
                    HapticPlugin.Play(HapticPlugin.Type.SelectionChange);
        }

        if (other.tag == sauceString)
        {
            // Sauce is handled the same way as an obstacle.
            playerController.PlayerHit();
            deathParticles.transform.position = deathSpawnPoint.position;
            deathParticles.SetActive(true);
            if (PlayerSettings.screenShakeEnabled)
            {
                camAnim.Play(playerDeathPulse);
            }

            // Trigger haptics
            if (!PlayerSettings.hapticOff)
                if (HapticPlugin.IsHapticAvailable())
                    HapticPlugin.Play(HapticPlugin.Type.Warning);
        }
    }

    IEnumerator SpawnCoinBoost()
    {
        // Five coin animations 0.115 s apart: the last starts about 0.46 s after the first.
        for (int i = 0; i < 5; i++)
        {
            pooler.SpawnCoinAnim(coinAnimSpawnPoint, true);
            yield return shortWait;
        }
    }
}
