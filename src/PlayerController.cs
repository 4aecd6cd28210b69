/*
 * Moves a ball sideways to follow a horizontal drag: the mouse in the editor, the first touch on a
 * device. It also runs the jump arc, the spin, the intro with its tutorial, and the two ways a run
 * ends. Update drives input and jumping only after MoveToStartPoint sets hasStarted, and
 * LateUpdate then clamps x to ±maxPos. PlayerHit ends a run after a short delay. MissedPins either
 * offers a continue once per run or slides the ball out of view before EndGame. ResetPlayer
 * restores what DisablePlayer and PlayerHit turned off.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour {

    Touch curTouch;

    /// <summary>
    /// Horizontal reach in world units. A drag takes control only if the touch point lands within
    /// this distance of the ball's x, on either side.
    /// </summary>
    public float maxDistToBall;

    float distToBall;

    Transform thisTransform;
    Vector3 targetPos;
    MeshRenderer thisRenderer;

    public Camera cam;
    Transform camTransform;
    public Transform ballObj;

    Vector3 endPosition;

    bool _isLerping;
    bool _isMoving;

    float currentLerpTime;
    public float iosLerpTime;
    public float androidLerpTime;
    /// <summary>
    /// Seconds over which perc climbs from 0 to 1 after each StartLerp. Awake overwrites the
    /// inspector value with androidLerpTime.
    /// </summary>
    public float lerpTime = 0.0975f;
    float perc;

    /// <summary>
    /// Set once a drag passes both the minDist and maxDistToBall checks. While it is set, every
    /// held frame retargets the ball. Releasing the input clears it.
    /// </summary>
    public bool canMove;

    /// <summary>
    /// Minimum horizontal pointer movement in one frame, in screen pixels, before a drag can take
    /// control.
    /// </summary>
    public float minDist;

    float rotateSpeed;
    float maxRotateSpeed = 950f;

    /// <summary>
    /// LateUpdate keeps the ball's x within -2.25 to 2.25.
    /// </summary>
    const float maxPos = 2.25f;

    float distToCam;
    float touchDist;

    public GameManager gameManager;
    public Score score;

    public GameObject movementParticles;

    PlayerCollision playerCollision;

    Collider thisCollider;

    /// <summary>
    /// The yield instructions are cached and reused, so the coroutines do not allocate a new one
    /// each frame.
    /// </summary>
    WaitForEndOfFrame wait = new WaitForEndOfFrame();
    WaitForSeconds startWait = new WaitForSeconds(0.225f);

    public Animation camAnim;
    public CamShake camShake;

    bool hasStarted;
    public Transform startPoint;
    public Transform targetPoint;

    public GameObject shadow;

    public ObjectPooler pooler;
    public Transform hitGroundSpawnPoint;

    public ParticleSystem[] speedParticles;

    float jumpTimer;
    public float jumpDuration;

    bool isJumping;
    bool peakReached;
    float targetHeight;
    public float maxJumpHeight;
    Vector3 jumpTarget;

    float yAxis;
    float yDist;
    /// <summary>
    /// The rise ends once the ball is within this height of maxJumpHeight.
    /// </summary>
    float jumpReachDist = 0.00015f;

    public AudioClip jumpClip;
    public AudioClip[] gameOverClips;
    public AudioClip hitClip;
    public AudioClip hitGround;

    public AudioSource source;

    public ObjectSpawner objSpawner;

    public UnityEngine.UI.Image tutorialHand;
    public UnityEngine.UI.Image tutorialTxt;

    public Animation handAnim;
    public Animation popUpTxtAnim;

    public UnlockBall unlockBall;
    public CameraMovement camMovement;

    public GameObject pauseBtn;
    public Shield shield;

    WaitForSeconds tutorialWait = new WaitForSeconds(1.5f);

    Vector3 lastMousePosition;

    /// <summary>
    /// Limits the continue offer in MissedPins to once per run. ResetPlayer clears it.
    /// </summary>
    bool continueShowedAlready;

    /// <summary>
    /// Caches references, then stops the speed particles so they stay off until MoveToStartPoint
    /// starts them.
    /// </summary>
    void Awake()
    {
        lerpTime = androidLerpTime;

        thisTransform = transform;
        camTransform = cam.transform;
        playerCollision = GetComponent<PlayerCollision>();
        thisCollider = GetComponent<Collider>();
        thisRenderer = ballObj.gameObject.GetComponent<MeshRenderer>();

        perc = 0.05f;

        StopSpeedParticles();

        CheckSkin();

    }

    void CheckSkin()
    {
        thisRenderer.material = unlockBall.GetCurrentSkin();
        shield.CheckSkin();
    }

    /// <summary>
    /// Prepares a new run. It reapplies the skin, puts the ball back at the start point at spin
    /// speed 900, and shows the renderer, shadow and movement particles again. It does not set
    /// hasStarted; MoveToStartPoint does.
    /// </summary>
    public void ResetPlayer()
    {
        CheckSkin();

        rotateSpeed = 900f;
        thisTransform.position = startPoint.position;
        thisRenderer.enabled = true;

        movementParticles.SetActive(true);

        isJumping = false;

        shadow.SetActive(true);

        continueShowedAlready = false;
    }

    void Update()
    {

        // Input and jumping wait until the ball reaches its target point. RotateBall runs every
        // frame, so a rotateSpeed of 0 from DisablePlayer stops the spin.
        if (hasStarted)
        {
            // The editor drives the same logic from the mouse. Builds read the first touch.
            if (Application.isEditor)
            {
                MouseMovement();
            }
            else
            {
                Movement();
            }
            

            Jumping();
        }

        RotateBall();

    }

    #region Player Movement

    void MouseMovement()
    {
        
        if (Input.GetMouseButton(0))
        {

            // Builds a Touch from the mouse so the steps match Movement. deltaPosition is measured
            // from the position stored at the end of the last held frame.
            curTouch = new Touch();
            curTouch.position = Input.mousePosition;
            curTouch.deltaPosition = Input.mousePosition - lastMousePosition;

            // A drag takes control only when it moves at least minDist pixels horizontally in one
            // frame and its world x is within maxDistToBall of the ball. Example: with minDist 5,
            // a delta x of -7 passes; then ball x 0.4 and touch x 1.0 give distToBall -0.6, which
            // is accepted if maxDistToBall is at least 0.6.
            if (!canMove)
            {
                touchDist = curTouch.deltaPosition.x;

                if (touchDist >= minDist || touchDist <= -minDist)
                {
                    // Passing the ball's z distance from the camera as the depth makes
                    // ScreenToWorldPoint return a point at the ball's depth, so its x can be
                    // compared with the ball's x.
                    distToCam = thisTransform.position.z - camTransform.position.z;

                    targetPos = new Vector3(curTouch.position.x, curTouch.position.y, distToCam);
                    targetPos = cam.ScreenToWorldPoint(targetPos);

                    distToBall = thisTransform.position.x - targetPos.x;

                    if (distToBall <= maxDistToBall && distToBall >= -maxDistToBall)
                    {
                        canMove = true;
                    }

                }
            }
            else if (canMove)
            {
                distToCam = thisTransform.position.z - camTransform.position.z;

                targetPos = new Vector3(curTouch.position.x, curTouch.position.y, distToCam);
                targetPos = cam.ScreenToWorldPoint(targetPos);

                // Only x follows the finger. Keeping y and z leaves the jump height and the
                // forward position alone.
                endPosition = new Vector3(targetPos.x, thisTransform.position.y, thisTransform.position.z);

                // Called on every held frame, so currentLerpTime restarts at 0 each time and perc
                // starts small again.
                StartLerp();
            }

            lastMousePosition = Input.mousePosition;

        }
        else
        {
            
            // Releasing the input ends control and the glide, so a new drag must pass the
            // thresholds again.
            _isLerping = false;
            canMove = false;
        }

        // Lerp starts from the current position, so each frame covers a fraction of the remaining
        // gap. Example: with lerpTime 0.0975 and a 0.016 s frame, perc is about 0.16, so the ball
        // covers 16% of the gap. perc reaches 1 and snaps the ball to endPosition once
        // currentLerpTime hits lerpTime.
        if (_isLerping)
        {
            currentLerpTime += Time.deltaTime;
            if (currentLerpTime > lerpTime)
                currentLerpTime = lerpTime;

            perc = currentLerpTime / lerpTime;
            thisTransform.position = Vector3.Lerp(thisTransform.position, endPosition, perc);
        }
    }

    /// <summary>
    /// Same steps as MouseMovement, but reading the first touch and its own deltaPosition.
    /// </summary>
    void Movement()
    {
        if (Input.touchCount > 0)
        {

            curTouch = Input.GetTouch(0);

            if (!canMove)
            {
                touchDist = curTouch.deltaPosition.x;

                if (touchDist >= minDist || touchDist <= -minDist)
                {
                    distToCam = thisTransform.position.z - camTransform.position.z;

                    targetPos = new Vector3(curTouch.position.x, curTouch.position.y, distToCam);
                    targetPos = cam.ScreenToWorldPoint(targetPos);

                    distToBall = thisTransform.position.x - targetPos.x;

                    if (distToBall <= maxDistToBall && distToBall >= -maxDistToBall)
                    {
                        canMove = true;
                    }

                }
            }
            else if (canMove)
            {
                distToCam = thisTransform.position.z - camTransform.position.z;

                targetPos = new Vector3(curTouch.position.x, curTouch.position.y, distToCam);
                targetPos = cam.ScreenToWorldPoint(targetPos);

                endPosition = new Vector3(targetPos.x, thisTransform.position.y, thisTransform.position.z);

                StartLerp();
            }
        }
        else
        {
            _isLerping = false;
            canMove = false;
        }
        

        if (_isLerping)
        {
            currentLerpTime += Time.deltaTime;
            if (currentLerpTime > lerpTime)
                currentLerpTime = lerpTime;

            perc = currentLerpTime / lerpTime;
            thisTransform.position = Vector3.Lerp(thisTransform.position, endPosition, perc);
        }
    }


    void StartLerp()
    {
        _isLerping = true;
        currentLerpTime = 0f;
    }
    #endregion


    #region Player Jump
    /// <summary>
    /// Starts the rise. Jumping does the work, and Update calls it only while hasStarted is true.
    /// </summary>
    public void StartJump()
    {
        isJumping = true;
        peakReached = false;
        jumpTimer = 0f;

        source.PlayOneShot(jumpClip);
        
    }

    /// <summary>
    /// The jump has two phases. On the rise, y lerps toward maxJumpHeight while jumpTimer grows by
    /// deltaTime / jumpDuration; for example, 0.5 s at 60 fps adds about 0.033 per frame. After the
    /// peak, y moves down toward 1 at 41.5 units per second. MoveTowards lands exactly on 1, so the
    /// equality check on the next frame calls HitGround.
    /// </summary>
    void Jumping()
    {
        if (isJumping)
        {
            if (!peakReached)
            {
                targetHeight = maxJumpHeight;
                yDist = targetHeight - thisTransform.position.y;

                if (yDist <= jumpReachDist)
                {
                    // Reset at the peak, because only the rise uses jumpTimer.
                    jumpTimer = 0f;
                    peakReached = true;
                }

            }
            else
            {
                targetHeight = 1f;
                if (thisTransform.position.y == targetHeight)
                {
                    HitGround();
                }
            }

            yAxis = thisTransform.position.y;
            if (targetHeight == maxJumpHeight)
            {
                jumpTimer += Time.deltaTime / jumpDuration;
                yAxis = Mathf.Lerp(yAxis, targetHeight, jumpTimer);

            }
            else if (targetHeight == 1f)
            {
                yAxis = Mathf.MoveTowards(yAxis, targetHeight, 41.5f * Time.deltaTime);
            }

            jumpTarget = new Vector3(thisTransform.position.x, yAxis, thisTransform.position.z);
            thisTransform.position = jumpTarget;

        }
    }

    /// <summary>
    /// Landing feedback: a sound, optional camera shake and impact, pooled particles and an
    /// optional light haptic. Clearing isJumping ends Jumping's work.
    /// </summary>
    void HitGround()
    {
        source.PlayOneShot(hitGround, 0.75f);

        if (PlayerSettings.screenShakeEnabled)
        {
            camShake.ShakeCam(0.13f);
            camMovement.StartCoroutine(camMovement.JumpImpact());
        }
        pooler.SpawnHitGroundParticles(hitGroundSpawnPoint);
        isJumping = false;

        if (!PlayerSettings.hapticOff && HapticPlugin.IsHapticAvailable())
        {
            HapticPlugin.Play(HapticPlugin.Type.Light);
        }
    }
    #endregion


    #region Rotate Ball
    void RotateBall()
    {
        ballObj.Rotate(rotateSpeed * Time.deltaTime, 0,0);
    }

    /// <summary>
    /// Adds 25 per call while the speed is below 950. From ResetPlayer's 900, two calls reach 950,
    /// and later calls do nothing.
    /// </summary>
    public void IncreaseRotateSpeed()
    {
        if(rotateSpeed < maxRotateSpeed)
        {
            rotateSpeed += 25f;
        }
    }
    #endregion

    #region Tutorial

    /// <summary>
    /// Intro coroutine. It starts the speed particles, waits 0.225 s, shows the tutorial and starts
    /// its fade, then moves the ball toward targetPoint at 10 units per second. The collider, the
    /// collision script and hasStarted are switched on only on arrival, so input and hits stay off
    /// during the approach.
    /// </summary>
    public IEnumerator MoveToStartPoint()
    {
        StartSpeedParticles();
        yield return startWait;

        tutorialHand.color = Color.white;
        tutorialTxt.color = Color.white;
        handAnim.Play();

        StartCoroutine(TutorialFadeOut());

        popUpTxtAnim.Play();

        while (thisTransform.position.z != targetPoint.position.z)
        {
            thisTransform.position = Vector3.MoveTowards(thisTransform.position, targetPoint.position, 10f * Time.deltaTime);

            if(thisTransform.position.z == targetPoint.position.z)
            {
                thisCollider.enabled = true;
                playerCollision.enabled = true;
                hasStarted = true;
            }
            yield return wait;
        }
    }

    /// <summary>
    /// After missed pins, slides the ball back to startPoint at 20 units per second and calls
    /// EndGame when it arrives.
    /// </summary>
    IEnumerator MoveOutOfView()
    {
        while (thisTransform.position.z != startPoint.position.z)
        {
            thisTransform.position = Vector3.MoveTowards(thisTransform.position, startPoint.position, 20f * Time.deltaTime);

            if (thisTransform.position.z == startPoint.position.z)
            {
                EndGame();
            }
            yield return wait;
        }
    }

    /// <summary>
    /// After 1.5 s, fades both tutorial images from their current alpha to 0 over about 1.25 s,
    /// then stops the hand animation. The local lerpTime hides the field of the same name.
    /// </summary>
    IEnumerator TutorialFadeOut()
    {
        yield return tutorialWait;

        float lerpTime = 0f;

        Color curColour = tutorialHand.color;
        while (tutorialHand.color.a != 0f)
        {
            lerpTime += Time.deltaTime / 1.25f;
            float alpha = Mathf.Lerp(curColour.a, 0f, lerpTime);

            Color fadeColour = new Color(curColour.r, curColour.g, curColour.b, alpha);

            tutorialHand.color = fadeColour;
            tutorialTxt.color = fadeColour;
            yield return wait;
        }

        if(tutorialHand.color.a == 0f)
        {
            handAnim.Stop();
        }
    }
    #endregion

   
    #region Game Over

    /// <summary>
    /// Ends a run on a collision. It disables play, hides the ball and shadow, shakes the camera if
    /// allowed, and adds one to the stored deathCount. Invoke finds EndGame by name and calls it
    /// 0.75 s later.
    /// </summary>
    public void PlayerHit()
    {
        DisablePlayer();

        thisRenderer.enabled = false;

        if (PlayerSettings.screenShakeEnabled)
        {
            camShake.ShakeCam(0.175f);
        }

        source.PlayOneShot(hitClip);

        shadow.SetActive(false);

        Invoke("EndGame", 0.75f);

        PlayerPrefs.SetInt("deathCount", PlayerPrefs.GetInt("deathCount", 0) + 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The first miss of a run that qualifies shows the continue offer instead of ending. Any other
    /// miss ends the run with the ball sliding out of view. Score.CheckContinuePercent decides
    /// whether the score is close enough to the highscore.
    /// </summary>
    public void MissedPins()
    {
        if (continueShowedAlready == false && score.CheckContinuePercent())
        {
            continueShowedAlready = true;
            ContinueGame.instance.ShowContinue();

        } else
        {
            DisablePlayer();
            StartCoroutine(MoveOutOfView());

            PlayerPrefs.SetInt("deathCount", PlayerPrefs.GetInt("deathCount", 0) + 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Shutdown shared by both endings. It stops spawning, spin, input, collisions and particles,
    /// hides the pause button and drops the shield. The integer Random.Range excludes its upper
    /// bound, so any game-over clip can be picked.
    /// </summary>
    public void DisablePlayer()
    {
        objSpawner.StopSpawning();

        rotateSpeed = 0f;
        hasStarted = false;
        movementParticles.SetActive(false);
        playerCollision.enabled = false;
        thisCollider.enabled = false;
        StopSpeedParticles();

        source.PlayOneShot(gameOverClips[Random.Range(0, gameOverClips.Length)]);

        pauseBtn.SetActive(false);

        shield.DeactivateShield(false);
    }

    public void EndGame()
    {
        gameManager.StartCoroutine(gameManager.GameTransition(MenuStates.States.RestartMenu));
    }
    #endregion

    #region Particles
    void StartSpeedParticles()
    {
        for(int a = 0; a < speedParticles.Length; a++)
        {
            // Simulate advances each system by one second before Play, so the particles already
            // appear spread out when shown.
            speedParticles[a].Simulate(1.0f);
            speedParticles[a].Play();
        }
    }

    void StopSpeedParticles()
    {
        for(int a = 0; a < speedParticles.Length; a++)
        {
            speedParticles[a].Stop();
        }
    }
    #endregion

    /// <summary>
    /// Runs after Update's movement and jumping, so the clamp applies to the frame's final x.
    /// </summary>
    void LateUpdate()
    {
        if (thisTransform.position.x >= maxPos)
        {
            thisTransform.position = new Vector3(maxPos, thisTransform.position.y, thisTransform.position.z);
        }
        else if (thisTransform.position.x <= -maxPos)
        {
            thisTransform.position = new Vector3(-maxPos, thisTransform.position.y, thisTransform.position.z);
        }
    }
}
