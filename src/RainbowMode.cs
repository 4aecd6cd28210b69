/*
 * Toggles a bonus rainbow mode, shown through the background and speed-particle colours.
 * StartTransition flips the static flag. A coroutine then pauses linear movement, fades the music,
 * flashes the screen, swaps the visuals in or out after 0.6 s, and resumes movement. While the
 * mode is on, GetNextColour picks the next palette entry on a timer and Update blends toward it,
 * while SpawnEffects adds particles or coins every 0.35 s. Turning the mode off restores the
 * colours, cancels the timer and restarts normal spawning.
 */
using UnityEngine;
using System.Collections;

public class RainbowMode : MonoBehaviour {

    /// <summary>
    /// Static, so PlayerStrike can read it without a reference.
    /// </summary>
    public static bool rainbowActive;

    public ObjectPooler pooler;
    public FloorManager floorManager;
    public Transform[] effectSpawnPoints;

    public Color[] rainbowColours;
    public Color startColour;
    Color nextColour;

    int curColour;

    /// <summary>
    /// Renderer.material returns this object's own material instance, so colour changes leave the
    /// shared asset alone.
    /// </summary>
    Material bgMaterial;

    public ObjectSpawner objSpawner;
    public MusicTransition musicTransition;

    public Color[] speedParticleColours;
    public Material speedParticlesMaterial;
    public Color startParticlesColour;
    Color nextParticleColour;

    public GameObject backgroundObj;

    float decreaseTime;

    public float colourChangeTimer;
    public float colourSpeed;

    public Transition transition;
    public ScreenFlash screenFlash;

    WaitForSeconds shortWait = new WaitForSeconds(0.35f);
    WaitForSeconds transitionStart = new WaitForSeconds(0.1f);
    WaitForSeconds transitionMid = new WaitForSeconds(0.6f);
    WaitForSeconds transitionEnd = new WaitForSeconds(0.25f);

    /// <summary>
    /// Method names used with InvokeRepeating, CancelInvoke and the string forms of StartCoroutine
    /// and StopCoroutine.
    /// </summary>
    string getNextColour = "GetNextColour";
    string spawnEffects = "SpawnEffects";

    string colorProperty = "_Color";
    string colorAProperty = "_ColorA";
    string colorBProperty = "_ColorB";

    public TileSequence strikeTilesAnim;

    public Color mainColor;

    void Awake()
    {
        bgMaterial = backgroundObj.GetComponent<Renderer>().material;

        speedParticlesMaterial.color = startParticlesColour;
    }

    /// <summary>
    /// Each call flips the mode, so the same combo trigger both starts and ends it.
    /// </summary>
    public void StartTransition()
    {
        if (!rainbowActive)
        {
            rainbowActive = true;
        } else
        {
            rainbowActive = false;
        }

        StartCoroutine(RainbowModeTransition());
    }


    IEnumerator RainbowModeTransition()
    {
        // Moving objects hold still for the whole transition.
        LinearObjectMovement.canMove = false;

        yield return transitionStart;

        if (rainbowActive)
        {
            musicTransition.StartCoroutine(musicTransition.FadeMusic(MusicStates.States.Bonus));
            
            screenFlash.StartFlash(0);
        } else
        {
            musicTransition.StartCoroutine(musicTransition.FadeMusic(MusicStates.States.Default));
            screenFlash.StartFlash(0.65f);
        }

        yield return transitionMid;

        if (rainbowActive)
        {
            ActivateRainbowMode();
        }
        else
        {
            DeactivateRainbowMode();
        }

        yield return transitionEnd;

        LinearObjectMovement.canMove = true;

        if (!rainbowActive)
        {
            objSpawner.StateTransition();
            objSpawner.StartSpawning();
        } else
        {
            strikeTilesAnim.StartCoroutine(strikeTilesAnim.TileAnim());
        }
    }

    public void ActivateRainbowMode()
    {
        // Clears the pooled objects and starts from palette entry 0. speedParticleColours is
        // indexed with the same curColour, so it needs at least as many entries as rainbowColours.
        objSpawner.TransitionToRainbowState();

        pooler.DisableAllObjects();

        backgroundObj.SetActive(true);

        decreaseTime = 0;
        curColour = 0;
        nextColour = rainbowColours[0];

        mainColor = nextColour;

        bgMaterial.SetColor(colorProperty, mainColor);
        bgMaterial.SetColor(colorAProperty, mainColor);

        nextParticleColour = speedParticleColours[0];
        speedParticlesMaterial.color = nextParticleColour;
        bgMaterial.SetColor(colorBProperty, nextParticleColour);

        // The first colour change comes after colourChangeTimer seconds, then one every
        // colourChangeTimer seconds.
        InvokeRepeating(getNextColour, colourChangeTimer, colourChangeTimer);
        StartCoroutine(spawnEffects);

        floorManager.SwapMaterials();
    }

    public void DeactivateRainbowMode()
    {
        rainbowActive = false;

        speedParticlesMaterial.color = startParticlesColour;

        backgroundObj.SetActive(false);

        floorManager.SwapMaterials();


        decreaseTime = 0;
        
        StopCoroutine(spawnEffects);
        CancelInvoke(getNextColour);
    }

    IEnumerator SpawnEffects()
    {

        while (true)
        {
            Transform spawnPoint = effectSpawnPoints[Random.Range(0, effectSpawnPoints.Length)];

            switch (Random.Range(0, 2))
            {
                case 0:
                    pooler.SpawnColouredParticles(spawnPoint);
                    break;
                case 1:
                    pooler.SpawnCoinEffect(spawnPoint);
                    break;
            }

            yield return shortWait;
        }
    }

    /// <summary>
    /// Steps curColour through the palette and wraps to 0; with 4 colours it goes 0, 1, 2, 3, 0.
    /// Resetting decreaseTime restarts the blend in Update.
    /// </summary>
    void GetNextColour()
    {
        decreaseTime = 0f;
        if (curColour < rainbowColours.Length - 1)
        {
            curColour ++;
        } else
        {
            curColour = 0;
        }


        nextColour = rainbowColours[curColour];
        nextParticleColour = speedParticleColours[curColour];
    }

    /// <summary>
    /// Each frame lerps from the current colour with a growing factor, so the blend reaches the
    /// target when decreaseTime hits 1, after colourSpeed seconds. The particle colour changes only
    /// while the main colour is still changing.
    /// </summary>
    void Update()
    {
        
        if (rainbowActive)
        {
            if(mainColor != nextColour)
            {
                decreaseTime += Time.deltaTime / colourSpeed;

                mainColor = Color.Lerp(mainColor, nextColour, decreaseTime);
            
                bgMaterial.SetColor(colorProperty, mainColor);
                bgMaterial.SetColor(colorAProperty, mainColor);

            
                if(speedParticlesMaterial.color != nextParticleColour)
                {
                    speedParticlesMaterial.color = Color.Lerp(speedParticlesMaterial.color, nextParticleColour, decreaseTime);
                    bgMaterial.SetColor(colorBProperty, speedParticlesMaterial.color);
                }

            }
        }

    }

}
