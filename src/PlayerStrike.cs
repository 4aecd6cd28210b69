/*
 * Tracks combos and misses from pin hits. Awake subscribes to PlayerCollision.OnHitPin and
 * OnDestroy unsubscribes. Each hit runs CheckPinCount, which extends or restarts the combo against
 * a timer that Update advances. CheckCombo turns the combo count into flashes, camera pulses,
 * particles and sound, and at rainbowModeCombo it starts RainbowMode. Misses light up to three
 * indicators and then hand over to PlayerController.MissedPins. ResetMissCount restores this state
 * for a new run.
 */
using UnityEngine;
using System.Collections;

public class PlayerStrike : MonoBehaviour {

    public ObjectSpawner objSpawner;

    public Animation[] missIndicatorAnims;
    public UnityEngine.UI.Image[] missIndicatorImages;

    public Color defaultColour;
    public Color missedColour;

    /// <summary>
    /// Hits since the spawner's state last changed. Each hit compares it with a freshly drawn
    /// threshold.
    /// </summary>
    int pinCount;

    int maxPinCount;

    int missCount;

    float comboTimer;

    public float kidsMaxComboTime;
    public float standardMaxComboTime;
    public float maxComboTime;
    public float comboCount;

    public int highCombo;

    PlayerController playerController;

    const string camPulse = "CameraPulse";
    const string slamPulse = "SlamCameraPulse";
    const string midPulse = "MidCameraPulse";
    const string missIndicatorIn = "MissIndicatorIn";
    
    public PlayerSettings settings;

    public ObjectPooler pooler;
    public Transform particlesSpawnPoint;
    public Transform largeParticlesSpawnPoint;

    public CamShake camShake;

    public Animation camAnim;

    public float flashAlphaValue;
    /// <summary>
    /// Doubles on each high-combo hit. From a base flash of 40 with step 1, successive hits give
    /// 42, 46, 54 and so on, capped at 180.
    /// </summary>
    int alphaIncreaseAmount;

    public RainbowMode rainbowMode;
    public int rainbowModeCombo;

    float particlesScale;
    const float minScale = 0.7f;
    const float maxScale = 1.05f;
    const float increaseAmount = 0.1f;

    public Animation scorePatternAnim;

    public AudioSource source;
    public AudioClip comboNote;

    public Animation missedTxtAnim;

    WaitForSeconds colourChangeWait = new WaitForSeconds(0.35f);

    void Awake()
    {
        playerController = GetComponent<PlayerController>();
        PlayerCollision.OnHitPin += CheckPinCount;
    }

    void OnDestroy()
    {
        PlayerCollision.OnHitPin -= CheckPinCount;
    }

    /// <summary>
    /// The timer runs all the time. Reaching maxComboTime drops the combo and returns pitch and
    /// volume to their base values, even between hits.
    /// </summary>
    void Update()
    {
        comboTimer += Time.deltaTime;

        if(comboTimer >= maxComboTime)
        {
            ResetCombo();
        }

    }

    /// <summary>
    /// A hit with no combo starts one at 1. A hit within maxComboTime extends the combo, and from
    /// highCombo onward it also grows the particles, raises pitch by 0.125 and volume, and plays a
    /// note. The timer is then zeroed and CheckCombo applies the effects.
    /// </summary>
    public void CheckPinCount()
    {
        if (comboCount == 0)
        {
            comboCount++;
        }
        else
        {
            if (comboTimer <= maxComboTime)
            {
                comboCount++;

                if(comboCount >= highCombo)
                {
                    if(particlesScale < maxScale)
                    {
                        particlesScale += increaseAmount;
                    }

                    source.pitch += 0.125f;

                    if(comboCount >= rainbowModeCombo)
                    {
                        source.volume += 0.2f;
                    } else
                    {
                        source.volume += 0.05f;
                    }

                    source.PlayOneShot(comboNote);
                }

            }
            else
            {
                // A hit after the window clears the combo, so this hit leaves the count at 0.
                ResetCombo();
            }
        }

        comboTimer = 0f;
        CheckCombo();

        // The integer Range excludes 16, so the threshold is 10 to 15, drawn again on every hit.
        maxPinCount = Random.Range(10, 16);

        pinCount++;

        if (pinCount >= maxPinCount)
        {
            // During rainbow mode the counter still wraps to 0, but the spawner state is left as
            // it is.
            if (!RainbowMode.rainbowActive)
            {
                objSpawner.StateTransition();
            }
            pinCount = 0;
        }

    }

    void CheckCombo()
    {
        // Stopping any running pulse lets the new pulse play from its start.
        if (camAnim.isPlaying)
        {
            camAnim.Stop();
        }

        // At highCombo and above the flash grows. From 5 coloured particles spawn, and from 7 the
        // score pattern and slam pulse play. Below 7 the mid pulse plays instead.
        if (comboCount >= highCombo)
        {
            alphaIncreaseAmount *= 2;

            flashAlphaValue += alphaIncreaseAmount;
            if(flashAlphaValue > 180f)
            {
                flashAlphaValue = 180f;
            }
            
            camShake.StartFlash(flashAlphaValue);

            if(comboCount >= 5)
            {
                pooler.SpawnColouredParticles(particlesSpawnPoint);

                if (comboCount >= 7)
                {
                    if (scorePatternAnim.isPlaying)
                    {
                        scorePatternAnim.Stop();
                    }
                    scorePatternAnim.Play();

                    if (PlayerSettings.screenShakeEnabled)
                    {
                        camAnim.Play(slamPulse);
                    }
                }
            }

            if(comboCount < 7)
            {
                if (PlayerSettings.screenShakeEnabled)
                {
                    camAnim.Play(midPulse);
                }
            }

            
        }
        else
        {
            // Below highCombo, the scale, the flash and the doubling step return to their base
            // values.
            particlesScale = minScale;

            if (PlayerSettings.screenShakeEnabled)
            {
                camAnim.Play(camPulse);
            }
            
            flashAlphaValue = 40f;
            alphaIncreaseAmount = 1;
        }


        pooler.SpawnLineParticles(particlesSpawnPoint);

        // Scales below 0.9 spawn at the normal point. Larger ones spawn at the large point.
        if(particlesScale < 0.9f)
        {
            pooler.SpawnPoofParticles(particlesSpawnPoint, particlesScale);
        } else
        {
            pooler.SpawnPoofParticles(largeParticlesSpawnPoint, particlesScale);
        }
        

        // Reaching rainbowModeCombo freezes time through camShake, counts toward a Strikes
        // challenge, toggles rainbow mode and restarts the combo at 0.
        if(comboCount >= rainbowModeCombo)
        {
            camShake.FreezeTime();

            if (ChallengesManager.instance.curChallengeType == ChallengeTypes.Strikes)
            {
                ChallengesManager.instance.AddProgress();
            }

            rainbowMode.StartTransition();

            comboCount = 0;
        }

    }

    void ResetCombo()
    {
        comboCount = 0f;
        source.pitch = 1.5f;
        source.volume = 0.25f;
    }

    /// <summary>
    /// Each of the first three misses plays its indicator (index missCount - 1) and recolours it
    /// after 0.35 s. From the third miss on, every call runs MissedPins.
    /// </summary>
    public void IncreaseMissCount()
    {
        missCount++;

        if(missCount <= 3)
        {
            missIndicatorAnims[missCount - 1].Play(missIndicatorIn);
            missedTxtAnim.Play();

            StartCoroutine(ChangeMissIndicatorColour(missCount - 1));
        }

        if (missCount >= 3)
        {
            playerController.MissedPins();
        }
    }

    IEnumerator ChangeMissIndicatorColour(int id)
    {
        yield return colourChangeWait;
        // Skips the recolour if ResetMissCount has lowered the count in the meantime.
        if(missCount > id)
        {
            missIndicatorImages[id].color = missedColour;
        }
    }

    public void ResetMissCount()
    {

        // Loops over missIndicatorImages.Length, so missIndicatorAnims needs at least as many
        // entries.
        for (int a = 0; a < missIndicatorImages.Length; a++)
        {
            missIndicatorAnims[a].Stop();
            StopCoroutine(ChangeMissIndicatorColour(a));
            missIndicatorImages[a].color = defaultColour;
            missIndicatorImages[a].rectTransform.localScale = new Vector3(0.52f, 0.52f, 1);
        }

        missCount = 0;
        comboCount = 0;
        comboTimer = 0;
        pinCount = 0;
        // The combo window depends on kids mode.
        if (!settings.KidsModeEnabled())
        {
            maxComboTime = standardMaxComboTime;
        }
        else
        {
            maxComboTime = kidsMaxComboTime;
        }
    }

    public void SetMaxComboTime(float tempComboTime)
    {
        maxComboTime = tempComboTime;
    }

    /// <summary>
    /// Shrinks the window by 0.5 while it is above 0.5. Example: 2.0 goes to 1.5, 1.0, 0.5 and then
    /// stays; 0.8 drops once, to 0.3.
    /// </summary>
    public void DecreaseMaxComboTime()
    {
        if(maxComboTime > 0.5f)
        {
            maxComboTime -= 0.5f;
        }
    }

}
