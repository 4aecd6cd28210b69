/*
 * Builds in code the object graph that the game's components expect: layers, services, camera,
 * player, floor, pooled prefabs, every UI screen, and finally GameManager with references to all
 * of them. Load registers the layers and the collision rule, then runs Build between
 * Host.BeginScene and Host.EndScene. The order of the Build steps matters because later steps read
 * fields that earlier steps set. Each AudioSource made through Source also gets an AudioCheck;
 * these are collected in a list and handed to PlayerSettings as the last step. Screens are root
 * canvases whose CanvasGroup and GraphicRaycaster start on or off, and only the menu starts shown
 * among the screen canvases.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The scene that the Unity editor would hold: objects, components, inspector values, prefabs,
/// references, buttons wired to the game's public methods, and the layers. Art and sounds are
/// blank placeholders. No game logic lives here.
/// </summary>
public class Scene
{
    /// <summary>
    /// Load registers these numbers under their names. Pins, the player and the obstacle and sauce
    /// prefabs use them, while the launch pad and shield pickup stay on layer 0.
    /// </summary>
    public const int PinLayer = 8, PlayerLayer = 9, ShieldLayer = 10, ObstacleLayer = 11, HitPinLayer = 12;

    /// <summary>
    /// Commands.Show reads player, camera and unlockBall from here; the other public fields hand
    /// the main components to the caller.
    /// </summary>
    public GameObject player;
    public Camera camera;
    public GameManager gameManager;
    public PlayerController playerController;
    public PlayerStrike playerStrike;
    public Shield shield;
    public Coins coins;
    public ObjectPooler pooler;
    public ObjectSpawner spawner;
    public UnlockBall unlockBall;

    // Shared pieces that several screens point at.
    GameObject eventSystem, loader, pauseBtn, pauseBtnCollider;
    /// <summary>
    /// Btn's pointer lambdas read this field when the event fires, not when the button is built.
    /// </summary>
    ButtonClick btnClick;
    SettingsButtonClick settingsBtnClick;
    PlayerSettings settings;
    Purchaser purchaser;
    CamShake camShake;
    Animation camAnim;
    CameraMovement camMovement;
    Transform startPoint, targetPoint;
    Score score;
    MainMenu menu;
    RainbowMode rainbowMode;
    FloorManager floorManager;
    MusicTransition musicTransition;
    Transition transition;
    ChallengesManager challenges;
    RewardSystem rewardSystem;
    Restart restart;
    RandomParticles randomParticles;
    ContinueGame continueGame;
    Transform[] effectPoints;
    /// <summary>
    /// Only sources created through Source land here. The music source is added directly, so it
    /// gets no AudioCheck and goes to settings.musicSource instead.
    /// </summary>
    System.Collections.Generic.List<AudioCheck> audioChecks = new System.Collections.Generic.List<AudioCheck>();

    public static Scene Load()
    {
        // These names go with the constants above; the layer numbers must match the ones that the
        // prefabs and the player are given.
        Host.DefineLayer(PinLayer, "Pin");
        Host.DefineLayer(PlayerLayer, "Player");
        Host.DefineLayer(ShieldLayer, "Shield");
        Host.DefineLayer(ObstacleLayer, "Obstacle");
        Host.DefineLayer(HitPinLayer, "HitPin");
        // The shield layer passes through obstacles.
        Physics.IgnoreLayerCollision(ShieldLayer, ObstacleLayer);

        // Every object Build creates is made between BeginScene and EndScene.
        Scene scene = new Scene();
        Host.BeginScene();
        scene.Build();
        Host.EndScene();
        return scene;
    }

    void Build()
    {
        // Made first: AudioCheck and the others read the settings when they wake.
        BuildSettingsObject();
        // Creates btnClick, coins, purchaser and musicTransition, which most later steps point at.
        BuildServices();
        // Must run before BuildUnlockBall and BuildPlayer, which take camShake, camAnim,
        // camMovement and camera.
        BuildCamera();
        BuildUnlockBall();
        // Needs unlockBall and coins. It sets effectPoints, playerStrike and playerController for
        // BuildWorld and BuildPooler.
        BuildPlayer();
        BuildWorld();
        // Needs rainbowMode from BuildWorld and randomParticles from BuildUnlockBall, and then
        // gives them the pooler and spawner.
        BuildPooler();
        BuildHud();
        BuildMenu();
        // Needs pauseBtn, pauseBtnCollider and hud from BuildHud.
        BuildContinue();
        // Needs menu from BuildMenu and challenges from BuildHud.
        BuildRestart();
        BuildSettingsScreen();
        BuildSelectBall();
        BuildUnlockScreen();
        // Runs last because it reads every screen's group, raycaster and loops.
        BuildGameManager();
        // Copies the list at this point, so only sources made during Build reach the settings.
        settings.audioChecks = audioChecks.ToArray();
    }

    // Helpers ////////////////////////////////////////////////////////////////////////////////

    static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        // SetParent with false keeps the given coordinates local to the parent; with a null parent
        // they are world coordinates.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Ui(string name, Transform parent)
    {
        // A RectTransform makes this a UI object; Show lists buttons only among such objects.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Assets are only named objects; the names are what Show prints.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };
    static Sprite Sprite(string name) => new Sprite { name = name };
    static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };

    AudioSource Source(GameObject go)
    {
        // Every source made this way gets an AudioCheck on the same object, and that AudioCheck
        // ends up in settings.audioChecks.
        AudioSource source = go.AddComponent<AudioSource>();
        audioChecks.Add(go.AddComponent<AudioCheck>());
        return source;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        // Labels do not take raycasts, so text laid over a button does not swallow its taps.
        t.raycastTarget = false;
        return t;
    }

    static Image Img(string name, Transform parent)
    {
        Image image = Ui(name, parent).AddComponent<Image>();
        // The sprite has the object's name, so Show adds a bracketed sprite name only after the
        // sprite has been swapped for another.
        image.sprite = Sprite(name);
        return image;
    }

    /// <summary>
    /// A canvas is a root object. Shown means alpha 1, interactable, blocking raycasts and with its
    /// raycaster enabled; hidden turns all four off, and Show's Visible check treats alpha 0 as
    /// hidden.
    /// </summary>
    static CanvasGroup Canvas(string name, bool shown, out GraphicRaycaster raycaster)
    {
        GameObject go = Ui(name, null);
        CanvasGroup group = go.AddComponent<CanvasGroup>();
        group.alpha = shown ? 1f : 0f;
        group.interactable = shown;
        group.blocksRaycasts = shown;
        raycaster = go.AddComponent<GraphicRaycaster>();
        raycaster.enabled = shown;
        return group;
    }

    static void On(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> action)
    {
        // Each call adds a new entry, so two calls with the same event type make two callbacks.
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(action);
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// A UI button: pressed and released sprites with the click sound, and its handler on click.
    /// </summary>
    Button Btn(string name, Transform parent, UnityAction onClick)
    {
        // The pressed sprite is named after the button, as in "Play" and "PlayPressed". Pointer
        // down and up hand the image to btnClick, and the Button runs onClick.
        Image image = Img(name, parent);
        ButtonImages images = image.gameObject.AddComponent<ButtonImages>();
        images.regSprite = image.sprite;
        images.pressedSprite = Sprite(name + "Pressed");
        EventTrigger trigger = image.gameObject.AddComponent<EventTrigger>();
        On(trigger, EventTriggerType.PointerDown, e => btnClick.ButtonDown(image));
        On(trigger, EventTriggerType.PointerUp, e => btnClick.ButtonUp(image));
        Button button = image.gameObject.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static SimpleLoopUI Loop(GameObject go, bool rotate, bool enabled)
    {
        SimpleLoopUI loop = go.AddComponent<SimpleLoopUI>();
        loop.rotate = rotate;
        loop.rotateSpeed = 20f;
        loop.circularMotion = !rotate;
        loop.smallRadius = true;
        loop.enabled = enabled;
        return loop;
    }

    static Animation Anim(GameObject go) => go.AddComponent<Animation>();

    static ParticleSystem Particles(string name, Transform parent) => Obj(name, parent).AddComponent<ParticleSystem>();

    // Services and managers ////////////////////////////////////////////////////////////////

    void BuildSettingsObject()
    {
        // Built first of all, since other components read the settings when they wake, as the
        // comment in Build says.
        GameObject go = Obj("Settings");
        settings = go.AddComponent<PlayerSettings>();
        // The EventSystem is kept for GameManager and ContinueGame.
        eventSystem = Obj("EventSystem");
        eventSystem.AddComponent<EventSystem>();
    }

    void BuildServices()
    {
        // TopCanvas is shown, and its raycaster is not kept.
        GameObject top = Canvas("TopCanvas", true, out _).gameObject;
        loader = Img("Loader", top.transform).gameObject;
        // The loader starts hidden.
        loader.SetActive(false);

        HeyZapManager heyZap = Obj("HeyZapManager").AddComponent<HeyZapManager>();
        heyZap.deathTxt = Label("DeathText", top.transform);
        Obj("AdManager").AddComponent<AdManager>();
        purchaser = Obj("Purchaser").AddComponent<Purchaser>();

        GameObject clickObj = Obj("ButtonClick");
        btnClick = clickObj.AddComponent<ButtonClick>();
        btnClick.buttonClickSource = Source(clickObj);
        btnClick.click = Clip("Click");
        // Shares the ButtonClick object and goes through btnClick, which Toggle's pointer-down
        // uses.
        settingsBtnClick = clickObj.AddComponent<SettingsButtonClick>();
        settingsBtnClick.btnClick = btnClick;

        GameObject coinsObj = Obj("Coins");
        coins = coinsObj.AddComponent<Coins>();
        coins.coinText = Label("CoinText", top.transform);
        coins.source = Source(coinsObj);
        coins.coinCollectClip = Clip("CoinCollect");

        GameObject music = Obj("Music");
        // Made without Source, so no AudioCheck is added for the music.
        AudioSource musicSource = music.AddComponent<AudioSource>();
        musicSource.loop = true;
        musicSource.volume = 0.6f;
        musicTransition = music.AddComponent<MusicTransition>();
        musicTransition.musicSource = musicSource;
        // The clip order is default, bonus, unlock; playback starts on the first clip.
        musicTransition.stateClips = new[] { Clip("DefaultMusic"), Clip("BonusMusic"), Clip("UnlockMusic") };
        musicTransition.fadeTime = 0.5f;
        musicSource.clip = musicTransition.stateClips[0];
        musicSource.Play();
        settings.musicSource = musicSource;

        GameObject talking = Obj("RandomTalking");
        RandomTalking randomTalking = talking.AddComponent<RandomTalking>();
        randomTalking.source = Source(talking);
        randomTalking.clips = new[] { Clip("Talk1"), Clip("Talk2"), Clip("Talk3") };

        Obj("WorldCurver").AddComponent<WorldCurver>();
    }

    void BuildCamera()
    {
        // The three camera positions are root objects that differ only in x (0, 1.2 and -1.2, in
        // mid, right, left order), so moving the rig does not move them.
        GameObject rig = Obj("CameraRig", null, 0f, 7.75f, -12f);
        camMovement = rig.AddComponent<CameraMovement>();
        camMovement.camPositions = new[]
        {
            Obj("CamMid", null, 0f, 7.75f, -12f).transform,
            Obj("CamRight", null, 1.2f, 7.75f, -12f).transform,
            Obj("CamLeft", null, -1.2f, 7.75f, -12f).transform,
        };
        camMovement.camLerpSpeed = 5f;

        // The camera sits at the rig's origin and carries the MainCamera tag.
        GameObject camObj = Obj("Main Camera", rig.transform);
        camObj.tag = "MainCamera";
        camera = camObj.AddComponent<Camera>();
        camAnim = Anim(camObj);
        camMovement.camChildTransform = camObj.transform;

        GameObject flashBg = Obj("FlashBackground", null, 0f, 5f, 60f);
        Renderer bgRenderer = flashBg.AddComponent<MeshRenderer>();
        bgRenderer.material = Mat("FlashBackground");
        bgRenderer.material.color = new Color(0.1f, 0.1f, 0.2f);
        // The flash background starts hidden at z 60, behind the play area.
        flashBg.SetActive(false);

        camShake = camObj.AddComponent<CamShake>();
        camShake.cam = camera;
        camShake.decreaseAmount = 0.01f;
        camShake.freezeTime = 0.1f;
        camShake.freezeDuration = 0.05f;
        camShake.bgColour = bgRenderer.material.color;
        camShake.flashColour = Color.white;
        camShake.colourSpeed = 0.5f;
        camShake.bgRenderer = bgRenderer;
        camShake.flashObj = flashBg;

        GameObject dialogue = Obj("DialogueManager");
        DialogueManager dm = dialogue.AddComponent<DialogueManager>();
        // BuildGameManager finds this object again by its name, "DialogueManager", so the name
        // must stay as it is.
        dm.sentences = new[] { "Strike!", "Not my pins!", "Roll on!" };
        dm.camTransform = camObj.transform;
    }

    void BuildUnlockBall()
    {
        GameObject go = Obj("UnlockBall");
        unlockBall = go.AddComponent<UnlockBall>();
        // The skins here and the shield textures in BuildPlayer are both made from this array, so
        // all three have six entries and index i means the same ball in each.
        unlockBall.names = new[] { "Classic", "Fire", "Ice", "Gold", "Galaxy", "Candy" };
        unlockBall.skins = Array.ConvertAll(unlockBall.names, n => Mat(n));
        unlockBall.lockMat = Mat("Locked");
        unlockBall.lockedColour = new Color(0.5f, 0.5f, 0.5f, 1f);
        unlockBall.source = Source(go);
        unlockBall.whoosh = Clip("Whoosh");
        unlockBall.skinSwap = Clip("SkinSwap");
        unlockBall.reward = Clip("Reward");
        unlockBall.coins = coins;
        unlockBall.camShake = camShake;

        // The preview and sequence balls share one position and start hidden; Show prints their
        // material names when they are active.
        GameObject preview = Obj("PreviewBall", null, 0f, 6f, -6f);
        unlockBall.previewBall = preview.AddComponent<MeshRenderer>();
        unlockBall.previewBallAnim = Anim(preview);
        unlockBall.particles = Particles("PreviewParticles", preview.transform);
        preview.SetActive(false);

        GameObject sequence = Obj("SequenceBall", null, 0f, 6f, -6f);
        unlockBall.sequenceBall = sequence.AddComponent<MeshRenderer>();
        sequence.SetActive(false);

        // Its pooler and effect points are filled in by BuildPooler.
        randomParticles = Obj("RandomParticles").AddComponent<RandomParticles>();
        unlockBall.randomParticles = randomParticles;
    }

    void BuildPlayer()
    {
        // The start point matches the player's spawn at z -20, and the target is 20 units ahead at
        // z 0.
        startPoint = Obj("StartPoint", null, 0f, 1f, -20f).transform;
        targetPoint = Obj("TargetPoint", null, 0f, 1f, 0f).transform;

        player = Obj("PlayerController", null, 0f, 1f, -20f);
        // The player starts with its collider and PlayerCollision disabled.
        player.layer = PlayerLayer;
        Collider collider = player.AddComponent<BoxCollider>();
        collider.enabled = false;
        playerController = player.AddComponent<PlayerController>();
        playerStrike = player.AddComponent<PlayerStrike>();
        PlayerCollision collision = player.AddComponent<PlayerCollision>();
        collision.enabled = false;
        shield = player.AddComponent<Shield>();
        // This one source serves both PlayerController and PlayerCollision.
        AudioSource source = Source(player);

        Transform t = player.transform;
        GameObject ball = Obj("Ball", t);
        ball.AddComponent<MeshRenderer>();
        GameObject shieldVisual = Obj("ShieldVisual", t);
        // A zero scale keeps the shield visual invisible; its renderer is also disabled below.
        shieldVisual.transform.localScale = Vector3.zero;
        GameObject shieldChild = Obj("ShieldGlow", shieldVisual.transform);
        GameObject movementParticles = Obj("MovementParticles", t);
        Transform particlesPoint = Obj("ParticlesSpawnPoint", t, 0f, 0f, 1f).transform;
        Transform largePoint = Obj("LargeParticlesSpawnPoint", t, 0f, 1f, 1f).transform;
        Transform scorePoint = Obj("ScoreIndicatorSpawnPoint", t, 0f, 2f, 0f).transform;
        Transform deathPoint = Obj("DeathSpawnPoint", t).transform;
        Transform hitGroundPoint = Obj("HitGroundSpawnPoint", t, 0f, -1f, 0f).transform;
        Transform coinCollectPoint = Obj("CoinCollectSpawnPoint", t, 0f, 1f, 0f).transform;
        Transform coinAnimPoint = Obj("CoinAnimSpawnPoint", t, 0f, 1f, 0f).transform;
        // These effect points are world positions, and the same array goes to rainbowMode and
        // randomParticles.
        effectPoints = new[] { Obj("EffectPointLeft", null, -3f, 2f, 10f).transform, Obj("EffectPointMid", null, 0f, 4f, 15f).transform, Obj("EffectPointRight", null, 3f, 2f, 10f).transform };
        GameObject deathParticles = Obj("DeathParticles");
        deathParticles.AddComponent<ParticleSystem>();
        deathParticles.SetActive(false);

        // The shadow sits just above the floor at the player's start, and both FollowTarget and
        // Shadow track the player transform.
        GameObject shadow = Obj("Shadow", null, 0f, 0.01f, -20f);
        shadow.AddComponent<FollowTarget>().targetTransform = t;
        shadow.AddComponent<Shadow>().playerTransform = t;

        camMovement.playerTransform = t;
        // Where the flying coins land.
        Obj("CoinTarget", null, 3.75f, 12f, 10f);

        playerController.maxDistToBall = 1.5f;
        // The iOS and Android lerp times are the same value.
        playerController.iosLerpTime = 0.0975f;
        playerController.androidLerpTime = 0.0975f;
        playerController.minDist = 5f;
        playerController.cam = camera;
        playerController.ballObj = ball.transform;
        playerController.movementParticles = movementParticles;
        playerController.camAnim = camAnim;
        playerController.camShake = camShake;
        playerController.startPoint = startPoint;
        playerController.targetPoint = targetPoint;
        playerController.shadow = shadow;
        playerController.hitGroundSpawnPoint = hitGroundPoint;
        playerController.speedParticles = new[] { Particles("SpeedParticlesLeft", null), Particles("SpeedParticlesRight", null) };
        playerController.jumpDuration = 0.35f;
        playerController.maxJumpHeight = 5.15f;
        playerController.jumpClip = Clip("Jump");
        playerController.gameOverClips = new[] { Clip("GameOver1"), Clip("GameOver2") };
        playerController.hitClip = Clip("Hit");
        playerController.hitGround = Clip("HitGround");
        playerController.source = source;
        playerController.unlockBall = unlockBall;
        playerController.camMovement = camMovement;
        playerController.shield = shield;

        playerStrike.defaultColour = Color.white;
        playerStrike.missedColour = Color.red;
        playerStrike.kidsMaxComboTime = 3f;
        playerStrike.standardMaxComboTime = 2f;
        // The active combo time starts equal to the standard 2 s; kids mode has 3 s.
        playerStrike.maxComboTime = 2f;
        playerStrike.highCombo = 3;
        playerStrike.settings = settings;
        playerStrike.particlesSpawnPoint = particlesPoint;
        playerStrike.largeParticlesSpawnPoint = largePoint;
        playerStrike.camShake = camShake;
        playerStrike.camAnim = camAnim;
        playerStrike.flashAlphaValue = 40f;
        playerStrike.rainbowModeCombo = 10;
        // Combo notes get their own child object and source, pitched up and quieter than the
        // player's source.
        AudioSource comboSource = Source(Obj("ComboNotes", t));
        comboSource.pitch = 1.5f;
        comboSource.volume = 0.25f;
        playerStrike.source = comboSource;
        playerStrike.comboNote = Clip("ComboNote");

        collision.camAnim = camAnim;
        collision.camShake = camShake;
        collision.particlesSpawnPoint = particlesPoint;
        collision.coinCollectSpawnPoint = coinCollectPoint;
        collision.coinAnimSpawnPoint = coinAnimPoint;
        collision.deathSpawnPoint = deathPoint;
        collision.scoreIndicatorSpawnPoint = scorePoint;
        collision.coins = coins;
        collision.deathParticles = deathParticles;
        collision.shield = shield;
        collision.hitPinClips = new[] { Clip("PinHit1"), Clip("PinHit2"), Clip("PinHit3") };
        collision.coinCollectClip = Clip("CoinCollect");
        collision.shieldCollectClip = Clip("ShieldCollect");
        collision.source = source;

        shield.shieldTransform = shieldVisual.transform;
        shield.maxInitialShields = 3;
        shield.shieldAnim = Anim(shieldVisual);
        shield.shieldChildAnim = Anim(shieldChild);
        shield.shieldRenderer = shieldVisual.AddComponent<MeshRenderer>();
        shield.shieldRenderer.material = Mat("Shield");
        shield.shieldRenderer.enabled = false;
        // Makes one 1×1 texture per ball name, such as "FireShield", in the same order as the
        // skins.
        shield.shieldTextures = Array.ConvertAll(unlockBall.names, n => (Texture)new Texture2D(1, 1) { name = n + "Shield" });
        shield.unlockBall = unlockBall;
        shield.maxShieldTime = 8f;
        shield.warningTime = 6f;
        shield.shieldRotateSpeed = 90f;
        shield.flashTime = 0.1f;
    }

    void BuildWorld()
    {
        GameObject floor = Obj("Floor");
        floorManager = floor.AddComponent<FloorManager>();
        floorManager.originalMaterial = Mat("Floor");
        floorManager.rainbowMaterial = Mat("RainbowFloor");
        floorManager.offscreenPos = -50f;
        // Five segments 30 units apart start at z -20, 10, 40, 70 and 100.
        floorManager.segments = new Transform[5];
        floorManager.floorRenderers = new Renderer[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject segment = Obj("FloorSegment" + i, null, 0f, 0f, -20f + 30f * i);
            // Each anchor sits 30 units ahead of its segment, at the next segment's start.
            Obj("Anchor", segment.transform, 0f, 0f, 30f);
            floorManager.segments[i] = segment.transform;
            floorManager.floorRenderers[i] = segment.AddComponent<MeshRenderer>();
            // Every segment shares the one originalMaterial instance.
            floorManager.floorRenderers[i].material = floorManager.originalMaterial;
        }

        GameObject background = Obj("RainbowBackground", null, 0f, 10f, 80f);
        background.AddComponent<MeshRenderer>().material = Mat("RainbowBackground");
        background.AddComponent<BackgroundScroll>().ScrollSpeed = 0.4f;
        // The rainbow background starts hidden.
        background.SetActive(false);

        GameObject flash = Canvas("FlashCanvas", true, out _).gameObject;
        ScreenFlash screenFlash = flash.AddComponent<ScreenFlash>();
        screenFlash.flashImage = Img("Flash", flash.transform);
        // The flash canvas is shown, but its image is inactive and ignores raycasts, so it never
        // blocks taps.
        screenFlash.flashImage.raycastTarget = false;
        screenFlash.flashImage.gameObject.SetActive(false);
        screenFlash.flashTime = 0.1f;
        screenFlash.flashColour = new Color(1f, 1f, 1f, 1f);
        screenFlash.regColour = new Color(1f, 1f, 1f, 0f);

        GameObject strike = Ui("StrikeTiles", flash.transform);
        TileSequence tiles = strike.AddComponent<TileSequence>();
        tiles.source = Source(strike);
        tiles.pop = Clip("Pop");
        tiles.parentObj = Ui("Tiles", strike.transform);
        tiles.tileAnims = new Animation[5];
        tiles.spriteSwitch = new SwitchSprite[5];
        for (int i = 0; i < 5; i++)
        {
            Image tile = Img("StrikeTile" + i, tiles.parentObj.transform);
            tile.raycastTarget = false;
            tiles.tileAnims[i] = Anim(tile.gameObject);
            tiles.spriteSwitch[i] = SwitchTile(tile);
        }
        // The five strike tiles start hidden under their parent.
        tiles.parentObj.SetActive(false);

        rainbowMode = Obj("RainbowMode").AddComponent<RainbowMode>();
        rainbowMode.floorManager = floorManager;
        rainbowMode.effectSpawnPoints = effectPoints;
        rainbowMode.rainbowColours = new[] { Color.red, new Color(1f, 0.5f, 0f), Color.yellow, Color.green, Color.blue, new Color(0.5f, 0f, 1f) };
        rainbowMode.startColour = Color.white;
        rainbowMode.musicTransition = musicTransition;
        // The speed particle colours are the same array as rainbowColours, not a copy.
        rainbowMode.speedParticleColours = rainbowMode.rainbowColours;
        rainbowMode.speedParticlesMaterial = Mat("SpeedParticles");
        rainbowMode.startParticlesColour = Color.white;
        rainbowMode.backgroundObj = background;
        rainbowMode.colourChangeTimer = 0.5f;
        rainbowMode.colourSpeed = 0.4f;
        rainbowMode.screenFlash = screenFlash;
        rainbowMode.strikeTilesAnim = tiles;
        playerStrike.rainbowMode = rainbowMode;

        // The transition canvas starts hidden.
        GameObject transitionObj = Canvas("TransitionCanvas", false, out _).gameObject;
        transition = transitionObj.AddComponent<Transition>();
        transition.transitionParent = transitionObj;
        transition.transitionGroup = transitionObj.GetComponent<CanvasGroup>();
        transition.transitionGroup.blocksRaycasts = false;
        transition.rows = new Rows[14];
        // Builds 14 rows of 2 cells, 28 cells in all, named like "TransitionCell3_1" and scaled to
        // zero.
        for (int r = 0; r < 14; r++)
        {
            transition.rows[r] = new Rows { rowImages = new LerpToScaleUI[2] };
            for (int i = 0; i < 2; i++)
            {
                Image cell = Img("TransitionCell" + r + "_" + i, transitionObj.transform);
                cell.raycastTarget = false;
                cell.rectTransform.localScale = Vector3.zero;
                transition.rows[r].rowImages[i] = cell.gameObject.AddComponent<LerpToScaleUI>();
            }
        }
        rainbowMode.transition = transition;
    }

    /// <summary>
    /// Each tile gets red and blue sprites and starts on red.
    /// </summary>
    static SwitchSprite SwitchTile(Image tile)
    {
        SwitchSprite sw = tile.gameObject.AddComponent<SwitchSprite>();
        sw.redSprite = Sprite("RedTile");
        sw.blueSprite = Sprite("BlueTile");
        tile.sprite = sw.redSprite;
        return sw;
    }

    // Prefabs and the pool /////////////////////////////////////////////////////////////////

    static GameObject Prefab(string name, string tag, int layer, Vector3 size, float y)
    {
        // Builds a root template with a sized box collider and LinearObjectMovement; the caller
        // registers it through Host.MakePrefab. Show's "ahead" list is made from objects that
        // carry LinearObjectMovement.
        GameObject go = Obj(name, null, 0f, y, 0f);
        go.tag = tag;
        go.layer = layer;
        Collider collider = go.AddComponent<BoxCollider>();
        collider.size = size;
        go.AddComponent<MeshRenderer>();
        go.AddComponent<LinearObjectMovement>();
        return go;
    }

    static GameObject Effect(string name, float wait)
    {
        GameObject go = Obj(name);
        go.AddComponent<ParticleSystem>();
        // Each effect removes itself after Wait seconds: 1 s for the coloured and coin effects,
        // 0.5 s for the small ones, 0.75 s for the score indicators.
        go.AddComponent<ObjectDestroy>().Wait = wait;
        return Host.MakePrefab(go);
    }

    GameObject PinPrefab(string tag)
    {
        // The name and the tag are the same string, and the pin sits on PinLayer with a 0.6 × 2 ×
        // 0.6 box.
        GameObject pin = Prefab(tag, tag, PinLayer, new Vector3(0.6f, 2f, 0.6f), 0f);
        pin.AddComponent<Pin>();
        return Host.MakePrefab(pin);
    }

    void BuildPooler()
    {
        pooler = Obj("ObjectPooler").AddComponent<ObjectPooler>();
        pooler.colouredParticles = Effect("ColouredParticles", 1f);
        pooler.coinEffect = Effect("CoinEffect", 1f);
        pooler.lineParticles = Effect("LineParticles", 0.5f);
        pooler.poofParticles = Effect("PoofParticles", 0.5f);
        pooler.hitGroundParticles = Effect("HitGroundParticles", 0.5f);
        pooler.smallCoinParticles = Effect("SmallCoinParticles", 0.5f);
        pooler.plusTwoIndicator = Effect("PlusTwoIndicator", 0.75f);
        pooler.plusFourIndicator = Effect("PlusFourIndicator", 0.75f);

        GameObject coinAnim = Obj("CoinAnim");
        MoveToTarget move = coinAnim.AddComponent<MoveToTarget>();
        // Must match the "CoinTarget" object made in BuildPlayer.
        move.targetName = "CoinTarget";
        move.minSpeed = 5f;
        move.maxSpeed = 60f;
        move.minMultipler = 0.5f;
        move.maxMultiplier = 3f;
        move.multiplerIncreaseAmount = 0.25f;
        pooler.coinAnim = Host.MakePrefab(coinAnim);

        spawner = Obj("ObjectSpawner").AddComponent<ObjectSpawner>();
        spawner.pooler = pooler;
        spawner.playerController = playerController;
        spawner.playerStrike = playerStrike;
        // The pin order lines up with the ids below: regular, coin boost, double points.
        spawner.pinPrefabs = new[] { PinPrefab("RegPin"), PinPrefab("CoinBoostPin"), PinPrefab("DoublePointsPin") };
        // The ranges cover 0 to 99 with no gaps or overlaps: 80 values for id 0 and 10 each for
        // ids 1 and 2.
        spawner.randomPins = new[]
        {
            new RandomPin { id = 0, minProbability = 0, maxProbability = 79 },
            new RandomPin { id = 1, minProbability = 80, maxProbability = 89 },
            new RandomPin { id = 2, minProbability = 90, maxProbability = 99 },
        };

        GameObject obstacle = Prefab("Obstacle", "Obstacle", ObstacleLayer, new Vector3(1.2f, 2f, 1f), 1f);
        // The obstacle carries a Coin-tagged child 4 units ahead of it; ExtraObject is set with a
        // milestone score of 20 and a probability of 50.
        GameObject extraCoin = Obj("ExtraCoin", obstacle.transform, 0f, 0f, 4f);
        extraCoin.tag = "Coin";
        extraCoin.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.8f);
        ExtraObject extra = obstacle.AddComponent<ExtraObject>();
        extra.extraObj = extraCoin;
        extra.milestoneScore = 20;
        extra.probability = 50;
        // Sauce sits on ObstacleLayer too, so under the layer rule in Load the shield passes
        // through it.
        GameObject sauce = Prefab("Sauce", "Sauce", ObstacleLayer, new Vector3(1.2f, 1f, 1.5f), 0.5f);
        spawner.obstaclePrefabs = new[] { Host.MakePrefab(obstacle), Host.MakePrefab(sauce) };
        spawner.launchPad = Host.MakePrefab(Prefab("LaunchPad", "LaunchPad", 0, new Vector3(1.2f, 1f, 1.5f), 0.5f));
        // The pickup is named ShieldPickup but tagged "Shield".
        spawner.shieldPickup = Host.MakePrefab(Prefab("ShieldPickup", "Shield", 0, Vector3.one, 1f));

        GameObject coinGroup = Obj("CoinGroup");
        coinGroup.tag = "CoinGroup";
        coinGroup.AddComponent<LinearObjectMovement>();
        CoinGroupEnable group = coinGroup.AddComponent<CoinGroupEnable>();
        group.coins = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // The three coins sit 2 units apart, at local z 0, 2 and 4.
            group.coins[i] = Obj("Coin", coinGroup.transform, 0f, 1f, 2f * i);
            group.coins[i].tag = "Coin";
            group.coins[i].AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.8f);
        }
        spawner.coinGroup = Host.MakePrefab(coinGroup);

        // The pooler and spawner exist only from this step, so the objects built earlier get them
        // here.
        rainbowMode.pooler = pooler;
        rainbowMode.objSpawner = spawner;
        randomParticles.pooler = pooler;
        randomParticles.effectSpawnPoints = effectPoints;
        playerController.pooler = pooler;
        playerController.objSpawner = spawner;
        playerStrike.pooler = pooler;
        playerStrike.objSpawner = spawner;
        player.GetComponent<PlayerCollision>().pooler = pooler;
    }

    // Screens //////////////////////////////////////////////////////////////////////////////

    GameObject hud;
    /// <summary>
    /// These items start hidden, and GameManager receives the array.
    /// </summary>
    GameObject[] gameItems;
    SimpleLoopUI gameBurst;

    void BuildHud()
    {
        hud = Canvas("GameCanvas", false, out GraphicRaycaster raycaster).gameObject;
        // The game canvas starts hidden.
        raycaster.enabled = false;

        // The Score component sits on a root object, while its text is on the game canvas.
        GameObject scoreObj = Obj("Score");
        score = scoreObj.AddComponent<Score>();
        score.textAnim = Anim(scoreObj);
        score.scoreTxt = Ui("ScoreText", hud.transform).AddComponent<TextMeshProUGUI>();
        score.minHighScoreShowContinue = 10;
        score.continueShowPercent = 10f;
        playerController.score = score;
        player.GetComponent<PlayerCollision>().score = score;

        GameObject misses = Ui("MissIndicators", hud.transform);
        playerStrike.missIndicatorAnims = new Animation[3];
        playerStrike.missIndicatorImages = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            // The miss indicators are named Miss1 to Miss3.
            Image miss = Img("Miss" + (i + 1), misses.transform);
            playerStrike.missIndicatorImages[i] = miss;
            playerStrike.missIndicatorAnims[i] = Anim(miss.gameObject);
        }
        Text missed = Label("MissedText", hud.transform);
        playerStrike.missedTxtAnim = Anim(missed.gameObject);
        playerStrike.scorePatternAnim = Anim(Ui("ScorePattern", hud.transform));

        Image hand = Img("TutorialHand", hud.transform);
        Image tutorialTxt = Img("TutorialText", hud.transform);
        playerController.tutorialHand = hand;
        playerController.tutorialTxt = tutorialTxt;
        playerController.handAnim = Anim(hand.gameObject);
        playerController.popUpTxtAnim = Anim(tutorialTxt.gameObject);

        // The pause button is a plain image with no Button or EventTrigger, so Show never lists it
        // as a button.
        pauseBtn = Img("PauseButton", hud.transform).gameObject;
        playerController.pauseBtn = pauseBtn;
        pauseBtnCollider = Obj("PauseButtonCollider", null, 2f, 12f, 0f);
        // The pause button's collider is a world object whose box starts disabled.
        pauseBtnCollider.AddComponent<BoxCollider>().enabled = false;

        GameObject banner = Ui("ChallengeBanner", hud.transform);
        GameObject challengeObj = Obj("ChallengesManager");
        challenges = challengeObj.AddComponent<ChallengesManager>();
        challenges.challengeReward = 10;
        challenges.challengeTxt = Label("ChallengeText", banner.transform);
        challenges.progressTxt = Label("ChallengeProgress", banner.transform);
        challenges.bannerAnim = Anim(banner);
        challenges.coins = coins;
        challenges.source = Source(challengeObj);
        challenges.rewardClip = Clip("ChallengeReward");
        challenges.camShake = camShake;
        // There are six challenge types, each with its own list of rising goals.
        challenges.challenges = new[]
        {
            new Challenge { challengeType = ChallengeTypes.AnyHit, goals = new[] { 25, 50, 75 }, description = "Hit", type = " pins" },
            new Challenge { challengeType = ChallengeTypes.YellowPins, goals = new[] { 5, 10 }, description = "Hit", type = " yellow pins" },
            new Challenge { challengeType = ChallengeTypes.BluePins, goals = new[] { 5, 10 }, description = "Hit", type = " blue pins" },
            new Challenge { challengeType = ChallengeTypes.Ramps, goals = new[] { 3, 5 }, description = "Jump", type = " ramps" },
            new Challenge { challengeType = ChallengeTypes.Shields, goals = new[] { 2, 3 }, description = "Collect", type = " shields" },
            new Challenge { challengeType = ChallengeTypes.Strikes, goals = new[] { 1, 2 }, description = "Get", type = " strikes" },
        };

        gameBurst = Loop(Ui("GameBurst", hud.transform), true, false);
        gameItems = new[] { score.scoreTxt.gameObject, misses, banner, pauseBtn, hand.gameObject, tutorialTxt.gameObject };
        foreach (GameObject item in gameItems)
            item.SetActive(false);
    }

    GameObject menuCanvas;
    CanvasGroup menuGroup;
    GraphicRaycaster menuRaycaster;
    SimpleLoopUI[] menuLoops;

    void BuildMenu()
    {
        // Among the screen canvases, only the menu starts shown.
        menuGroup = Canvas("MenuCanvas", true, out menuRaycaster);
        menuCanvas = menuGroup.gameObject;
        GameObject menuObj = Ui("Menu", menuCanvas.transform);
        menu = menuObj.AddComponent<MainMenu>();
        MenuButtons menuButtons = menuObj.AddComponent<MenuButtons>();
        Label("Title", menuObj.transform, "BOWLING RUNNER");

        Btn("Play", menuObj.transform, menu.OnPlayBtnClick);
        menu.arrow_btn = Btn("Arrow", menuObj.transform, menu.ShowMenuItems);
        menu.arrowAnim = Anim(menu.arrow_btn.gameObject);
        GameObject buttons = Ui("MenuButtons", menuObj.transform);
        menu.buttonsAnim = Anim(buttons);
        // The order of these six items fixes the order of menu.buttons and menuLoops.
        Button[] items =
        {
            Btn("SettingsButton", buttons.transform, menu.OnSettingsBtnClick),
            Btn("BallSelectButton", buttons.transform, menu.OnBallUnlockBtnClick),
            Btn("LeaderboardButton", buttons.transform, menuButtons.OnLeaderboardBtnClick),
            Btn("ShareButton", buttons.transform, menu.OnShareBtnClick),
            Btn("MoreGamesButton", buttons.transform, menu.OnMoreGamesBtnClick),
            Btn("RestoreButton", buttons.transform, purchaser.RestorePurchases),
        };

        // Remove ads is an event trigger, which CheckRemoveAds turns off once ads are removed.
        Image removeAdsImage = Img("RemoveAdsButton", buttons.transform);
        // Remove ads has no Button, but its EventTrigger still puts it in Show's button list when
        // it is visible.
        On(removeAdsImage.gameObject.AddComponent<EventTrigger>(), EventTriggerType.PointerClick, e => purchaser.BuyProduct());
        removeAdsImage.gameObject.AddComponent<CheckRemoveAds>();

        menu.buttons = Array.ConvertAll(items, b => b.GetComponent<Image>());
        // The menu loops run circular motion and start enabled.
        menuLoops = Array.ConvertAll(items, b => Loop(b.gameObject, false, true));
        menu.btnClick = btnClick;
        menu.colourSwitchTime = 0.6f;
        GameObject tiles = Ui("MenuTiles", menuObj.transform);
        menu.spriteSwitch = new SwitchSprite[4];
        for (int i = 0; i < 4; i++)
        {
            Image tile = Img("MenuTile" + i, tiles.transform);
            tile.raycastTarget = false;
            menu.spriteSwitch[i] = SwitchTile(tile);
        }
    }

    void BuildContinue()
    {
        // The continue canvas starts hidden, and its countdown text starts inactive.
        CanvasGroup group = Canvas("ContinueCanvas", false, out GraphicRaycaster raycaster);
        continueGame = group.gameObject.AddComponent<ContinueGame>();
        continueGame.continueCanvas = group;
        continueGame.continueRaycaster = raycaster;
        continueGame.pauseBtn = pauseBtn;
        continueGame.pauseBtnCollider = pauseBtnCollider;
        continueGame.pooler = pooler;
        continueGame.playerController = playerController;
        continueGame.playerStrike = playerStrike;
        continueGame.eventSystem = eventSystem;
        Label("ContinueTitle", group.transform, "Continue?");
        Text message = Label("ContinueMessage", group.transform);
        // The message object gets a CheckPercent that reads the Score.
        message.gameObject.AddComponent<CheckPercent>().score = score;
        continueGame.countdownText = Ui("ContinueCountdown", group.transform).AddComponent<TextMeshProUGUI>();
        continueGame.countdownText.gameObject.SetActive(false);
        Btn("ContinueYes", group.transform, continueGame.Continue);
        Btn("ContinueNo", group.transform, continueGame.NoButton);

        // The 3-2-1 after the ad shows over the game screen.
        continueGame.continueCountdownText = Label("ResumeCountdown", hud.transform);
        // Hidden until used; it sits on the game canvas, not the continue canvas.
        continueGame.continueCountdownText.gameObject.SetActive(false);
    }

    CanvasGroup genericGroup, restartGroup;
    GraphicRaycaster genericRaycaster, restartRaycaster;
    SimpleLoopUI genericBurst;
    SimpleLoopUI[] restartLoops;

    void BuildRestart()
    {
        genericGroup = Canvas("GenericCanvas", false, out genericRaycaster);
        // gameManager is still null here, but the lambda reads it on click, after BuildGameManager
        // has set it.
        Btn("MenuButton", genericGroup.transform, () => gameManager.OnMenuBtnClick());
        genericBurst = Loop(Ui("GenericBurst", genericGroup.transform), true, false);

        restartGroup = Canvas("RestartCanvas", false, out restartRaycaster);
        Transform r = restartGroup.transform;
        GameObject restartObj = Ui("Restart", r);
        restart = restartObj.AddComponent<Restart>();
        restart.score = score;
        // RunScore sits inside ScoreAtReplay, and the menu gets that rect along with the
        // DoubleCoins rect.
        RectTransform scoreAtReplay = (RectTransform)Ui("ScoreAtReplay", restartObj.transform).transform;
        restart.scoreTxt = Ui("RunScore", scoreAtReplay).AddComponent<TextMeshProUGUI>();
        restart.highscoreTxt = Ui("BestScore", restartObj.transform).AddComponent<TextMeshProUGUI>();
        restart.newHighscoreObj = Label("NewBest", restartObj.transform, "NEW BEST!").gameObject;
        restartObj.SetActive(false);

        Button playAgain = Btn("PlayAgain", r, menu.OnPlayBtnClick);
        Button share = Btn("RestartShare", r, menu.OnShareBtnClick);
        Button doubleCoins = Btn("DoubleCoins", r, menu.OnDoubleCoinsClick);
        menu.scoreAtReplay = scoreAtReplay;
        menu.doubleCoinsAtReplay = (RectTransform)doubleCoins.transform;
        // Only PlayAgain and Share get loops, and both start disabled.
        restartLoops = new[] { Loop(playAgain.gameObject, false, false), Loop(share.gameObject, false, false) };

        GameObject complete = Ui("CompleteChallengeBanner", r);
        challenges.completeChallengeTxt = Label("CompleteChallengeText", complete.transform);
        challenges.completeProgressTxt = Label("CompleteChallengeProgress", complete.transform);
        challenges.completeBannerAnim = Anim(complete);
        challenges.check = Img("Check", complete.transform).gameObject;
        // The check mark starts hidden.
        challenges.check.SetActive(false);

        GameObject reward = Ui("RewardSystem", r);
        rewardSystem = reward.AddComponent<RewardSystem>();
        // Show prints this slider as "value / max".
        rewardSystem.rewardSlider = Ui("RewardSlider", reward.transform).AddComponent<Slider>();
        rewardSystem.unlockBall = unlockBall;
        reward.SetActive(false);
        challenges.rewardSystem = rewardSystem;
    }

    CanvasGroup settingsGroup;
    GraphicRaycaster settingsRaycaster;

    /// <summary>
    /// Names four sprites per toggle (On, OnPressed, Off, OffPressed) and starts on On, which Show
    /// prints as "MusicToggle [MusicToggleOn]". Unlike Btn, only pointer down is wired.
    /// </summary>
    Image Toggle(string name, Transform parent, UnityAction onClick)
    {
        Image image = Img(name, parent);
        SettingsButtonImages images = image.gameObject.AddComponent<SettingsButtonImages>();
        images.onRegSprite = Sprite(name + "On");
        images.onPressedSprite = Sprite(name + "OnPressed");
        images.offRegSprite = Sprite(name + "Off");
        images.offPressedSprite = Sprite(name + "OffPressed");
        image.sprite = images.onRegSprite;
        On(image.gameObject.AddComponent<EventTrigger>(), EventTriggerType.PointerDown, e => settingsBtnClick.SettingsButtonDown(image));
        image.gameObject.AddComponent<Button>().onClick.AddListener(onClick);
        return image;
    }

    void BuildSettingsScreen()
    {
        settingsGroup = Canvas("SettingsCanvas", false, out settingsRaycaster);
        Transform s = settingsGroup.transform;
        Label("SettingsTitle", s, "Settings");
        // Five toggles, each calling its own PlayerSettings method on click.
        settings.musicBtn = Toggle("MusicToggle", s, settings.MuteMusic);
        settings.soundBtn = Toggle("SoundToggle", s, settings.ToggleSound);
        settings.hapticsBtn = Toggle("HapticsToggle", s, settings.ToggleHaptics);
        settings.screenShakeBtn = Toggle("ShakeToggle", s, settings.ToggleScreenShake);
        settings.kidsModeBtn = Toggle("KidsModeToggle", s, settings.ToggleKidsMode);
    }

    CanvasGroup selectBallGroup;
    GraphicRaycaster selectBallRaycaster;
    SimpleLoopUI[] selectBallLoops;

    void BuildSelectBall()
    {
        selectBallGroup = Canvas("SelectBallCanvas", false, out selectBallRaycaster);
        Transform s = selectBallGroup.transform;
        Button left = Btn("ScrollLeft", s, unlockBall.Scrolleft);
        Button right = Btn("ScrollRight", s, unlockBall.ScrollRight);
        Button play = Btn("BallPlay", s, unlockBall.OnPlayBtnClick);
        unlockBall.playBtn = play.GetComponent<Image>();
        // The raycast target is the same Image as the play button.
        unlockBall.playBtnRaycastTarget = unlockBall.playBtn;
        unlockBall.nameText = Label("BallName", s);
        // The locked text gets an Animator, not an Animation.
        unlockBall.unlockTextAnim = Label("LockedText", s).gameObject.AddComponent<Animator>();
        // As with the menu button, gameManager is read only when the button is clicked.
        Btn("SelectBallBack", s, () => gameManager.OnMenuBtnClick());
        // The scroll arrows get loops that start disabled.
        selectBallLoops = new[] { Loop(left.gameObject, false, false), Loop(right.gameObject, false, false) };
    }

    CanvasGroup unlockGroup;
    GraphicRaycaster unlockRaycaster;

    void BuildUnlockScreen()
    {
        unlockGroup = Canvas("UnlockCanvas", false, out unlockRaycaster);
        Label("UnlockTitle", unlockGroup.transform, "Unlock a new ball!");
        Button unlock = Btn("UnlockButton", unlockGroup.transform, unlockBall.UnlockRandomSkin);
        // The unlock button's Image and Animation are handed to unlockBall.
        unlockBall.unlockBtn = unlock.GetComponent<Image>();
        unlockBall.unlockBtnAnim = Anim(unlock.gameObject);
    }

    void BuildGameManager()
    {
        GameObject go = Obj("GameManager");
        gameManager = go.AddComponent<GameManager>();
        gameManager.transition = transition;
        gameManager.eventSystem = eventSystem;
        gameManager.genericGroup = genericGroup;
        gameManager.genericRaycaster = genericRaycaster;
        gameManager.genericBurst = genericBurst;
        gameManager.loader = loader;
        gameManager.menu = menu;
        gameManager.menuBtnLoops = menuLoops;
        gameManager.menuGroup = menuGroup;
        gameManager.menuRaycaster = menuRaycaster;
        gameManager.playerController = playerController;
        gameManager.objSpawner = spawner;
        gameManager.pooler = pooler;
        gameManager.score = score;
        gameManager.playerStrike = playerStrike;
        // The game canvas's group is fetched from hud, since BuildHud kept only the object.
        gameManager.gameGroup = hud.GetComponent<CanvasGroup>();
        gameManager.gameItems = gameItems;
        gameManager.gameBurst = gameBurst;
        gameManager.restart = restart;
        gameManager.restartBtnLoops = restartLoops;
        gameManager.rewardSystem = rewardSystem;
        gameManager.restartGroup = restartGroup;
        gameManager.restartRaycaster = restartRaycaster;
        gameManager.settingsGroup = settingsGroup;
        gameManager.settingsRaycaster = settingsRaycaster;
        gameManager.unlockBall = unlockBall;
        // GameManager gets the ball objects, not their renderers.
        gameManager.previewBall = unlockBall.previewBall.gameObject;
        gameManager.selectBallGroup = selectBallGroup;
        gameManager.selectBallRaycaster = selectBallRaycaster;
        gameManager.selectBallLoops = selectBallLoops;
        gameManager.sequenceBall = unlockBall.sequenceBall.gameObject;
        gameManager.unlockBallGroup = unlockGroup;
        gameManager.unlockRaycaster = unlockRaycaster;
        gameManager.musicTransition = musicTransition;
        gameManager.floorManager = floorManager;
        gameManager.rainbowMode = rainbowMode;
        gameManager.coins = coins;

        // These back-references can only be set now that GameManager exists.
        menu.gameManager = gameManager;
        unlockBall.gameManager = gameManager;
        playerController.gameManager = gameManager;
        continueGame.gameManager = gameManager;
        rewardSystem.gameManager = gameManager;
        // Finds the object by the name given in BuildCamera; the lookup works because that object
        // stays active.
        DialogueManager dm = GameObject.Find("DialogueManager").GetComponent<DialogueManager>();
        dm.gm = gameManager;
        dm.playerStartPoint = startPoint;
    }
}
