/*
 * Runs one persistent 2D player character on Unity's physics loop. Awake keeps a single instance
 * across scene loads, Update decides whether new input is accepted and toggles the menu, and
 * FixedUpdate runs one of two movement modes each step. The first mode sets velocity directly
 * (walk, jump, wall jump, attacks, parry, blink); the other uses forces (momentum walk and jump,
 * dashes, wall climb). Most timing counts FixedUpdate steps in integer counters, while hitstun,
 * healing and scene transitions run as coroutines that set and clear shared flags. Outside code
 * enters damage, benches, interactions and door transitions through public methods, and
 * FixedUpdate then acts on the flags they set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class PlayerControllerPrototype : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake. Any later instance destroys its own GameObject, so code
    /// elsewhere can reach the one live player through this reference.
    /// </summary>
    public static PlayerControllerPrototype protoPlayer = null;

    /// <summary>
    /// Static, so listeners stay attached across scene loads. ExitScene fires when
    /// StartSceneTransiton begins, and EnterScene fires from SceneEnter once the entrance wait has
    /// finished.
    /// </summary>
    public static UnityEvent ExitScene = new UnityEvent();
    public static UnityEvent EnterScene = new UnityEvent();

    ////
    // INSPECTOR | MOST IMPORTANT MOTHERFUCKERS
    ////
    public bool callLoadOnStart;
    /// <summary>
    /// Shared state flags such as momentumMode, transitioning, quickStepping, wallClimbing and
    /// lyingDown. This controller both reads and writes them.
    /// </summary>
    public PlayerStatesPrototype pState;
    /// <summary>
    /// Start replaces this with PlayerInputReader.inputReader0. Transitions and interactions also
    /// write movementAxis here, so the controller can script movement through the normal Walk and
    /// Jump paths.
    /// </summary>
    public PlayerInputReader input;
    public SpriteRenderer spriteRenderer;
    public GameObject corpse;

    /// <summary>
    /// Set when health drops to zero so that OnPlayerDeath runs only once. It is cleared in
    /// SceneLoaded when any scene other than "loadingscene" loads, and that load also restores
    /// health.
    /// </summary>
    private bool isDead;



    // movement vars, basic
    // init state
    public bool facingRight;
    /// <summary>
    /// The value of pState.momentumMode at the end of the previous FixedUpdate. On the first
    /// momentum step only StartDash may run, and the momentum movement methods start on the next
    /// step. Update also uses it to stay in momentum mode while horizontal speed is above
    /// walkSpeed.
    /// </summary>
    private bool momentumModeLastFrame;

    /// <summary>
    /// Ability unlocks. Init overwrites them from the save data whenever a GameManager exists.
    /// </summary>
    public bool hasDash;
    public bool hasWallJump;
    public bool hasDoubleJump;
    ////
    // INSPECTOR | STATS
    ////
    [Header("Statistics")]
    public int maxHealth = 10;
    /// <summary>
    /// Start sets this to maxHealth after Init, so an inspector value is replaced at startup.
    /// </summary>
    public int health = 10;

    public float maxCharge = 10f;
    /// <summary>
    /// GiveCharge raises this by chargePerHit, up to maxCharge. With the defaults (10 and 1), ten
    /// calls fill it, and filling it while hurt starts ChargeHeal. The end of hitstun also empties
    /// it.
    /// </summary>
    public float charge = 10f;
    public float chargePerHit = 1f;
    /// <summary>
    /// Length of post-hit invulnerability in FixedUpdate steps, counted by framesI. At 50 steps per
    /// second, the default of 20 lasts 0.4 s.
    /// </summary>
    [SerializeField] private int iFrames = 20;
    public int currencyAmount;
    ////
    // INSPECTOR | WALK/JUMP
    ////
    [Space(10), Header("Walk and Jump")]
    [SerializeField] public float walkSpeed = 15f;
    /// <summary>
    /// The vertical velocity written on every step of a normal jump or wall jump. Half of it is
    /// also the speed threshold that WallClimb uses to decide facing.
    /// </summary>
    [SerializeField] public float jumpSpeed = 15f;
    /// <summary>
    /// The end of FixedUpdate clamps downward velocity to -fallSpeed in both modes. Upward velocity
    /// is not limited.
    /// </summary>
    [SerializeField] public float fallSpeed = 15f;
    /// <summary>
    /// A held jump rises for at most jumpSteps counted steps. Releasing before jumpMinSteps steps
    /// does not cut it, so with the defaults a tap still rises for 2 steps.
    /// </summary>
    [SerializeField] private int jumpSteps = 15;
    [SerializeField] private int jumpMinSteps = 2;

    [Space(5)]
    public bool invulnerable;
    public bool specialInvuln;
    /// <summary>
    /// Counts steps since the last hit or parry. It counts only while below iFrames.
    /// </summary>
    private int framesI;
    private bool jumping;
    private bool momentumJumpLastFrame;
    /// <summary>
    /// Grounded and Roofed each cast three lines from position plus offset, size.y long. Two of
    /// them lean size.x to either side, which widens the check.
    /// </summary>
    [SerializeField] private Vector2 groundOffset;
    [SerializeField] private Vector2 groundSize;
    [SerializeField] private Vector2 roofOffset;
    [SerializeField] private Vector2 roofSize;
    /// <summary>
    /// Used by Grounded, Roofed and the blink obstacle cast. OnWall and OnWallLeft use mapLayer
    /// instead.
    /// </summary>
    [SerializeField] private LayerMask groundLayer;
    /// <summary>
    /// Reset to 0 on any grounded step and by StartRecoilY. Public so that other code can read the
    /// jump progress.
    /// </summary>
    [HideInInspector] public int stepsJumped;

    [Space(5), Header("Momentum Walk and Jump")]
    [SerializeField] private float walkAccel = 5f;
    [SerializeField] private float groundDeaccel = 4f;
    /// <summary>
    /// In the air the push is 0.2 × walkAccel. With the defaults, the speed where push and drag
    /// balance is 0.2 × 5 / 3 ≈ 0.33.
    /// </summary>
    [SerializeField] private float airDeaccel = 3f;
    [SerializeField] private float jumpForce = 15f;
    /// <summary>
    /// A dash holds a constant horizontal velocity with zero gravity until stepsDashed reaches the
    /// step count. Vertical velocity is set to 0 on each dash step.
    /// </summary>
    [SerializeField] private float airDashSpeed = 20f;
    [SerializeField] private int airDashSteps = 10;
    [SerializeField] private float groundDashSpeed = 20f;
    [SerializeField] private int groundDashSteps = 10;

    /// <summary>
    /// Cleared by StartDash and at the start of a transition. Outside a dash, FixedUpdate sets it
    /// again once dashTemperature reaches 0 and the player is grounded or on a wall.
    /// </summary>
    private bool canDash = true;
    /// <summary>
    /// Loaded into dashTemperature by StartDash. It counts down only on steps with no dash active,
    /// so with the default of 15 the cooldown ends 15 steps after the dash ends.
    /// </summary>
    [SerializeField] private int DashCooldown = 15;

    /// <summary>
    /// When true, a skid ends in a new dash once speed falls below topSpeed × skidToDashThreshold.
    /// With the defaults that is below 1.25 × 0.25 = 0.3125.
    /// </summary>
    [SerializeField] private bool skidToDash = true;
    [SerializeField, Range(0f, 1f)] private float skidToDashThreshold = .25f;
    /// <summary>
    /// Recomputed on every Update from walkAccel / groundDeaccel, so inspector edits take effect at
    /// once.
    /// </summary>
    public float topSpeed;

    private int stepsDashed;

    public bool airDashing;
    public bool groundDashing;
    private int dashTemperature = 0;
    ////
    // INSPECTOR | WALL JUMP
    ////
    [Space(5), Header("Wall Jump")]
    [SerializeField] private float wallSlideSpeed = 10f;
    /// <summary>
    /// A wall jump has three phases counted in stepsWallJumped. With the defaults of 5, 5 and 5:
    /// steps 1–5 force velocity away from the wall, steps 6–10 hold upward speed at jumpSpeed, and
    /// later steps hold it only while jump is held and the player is not falling.
    /// </summary>
    [SerializeField] private int wallJumpForceSteps = 5;
    [SerializeField] private int wallJumpPartControlSteps = 5;
    [SerializeField] private int wallJumpFullControlSteps = 5;
    /// <summary>
    /// OnWall casts three lines from position plus wallOffset, wallSize.x to the right and fanned
    /// by ±wallSize.y. OnWallLeft mirrors the x values.
    /// </summary>
    public Vector2 wallSize;
    public Vector2 wallOffset;
    /// <summary>
    /// Refreshed on every Update for code that reads these fields. Movement code calls OnWall and
    /// OnWallLeft directly.
    /// </summary>
    public bool onWallLeft;
    public bool onWall;
    /// <summary>
    /// Start sets this to the "Map" layer, so any inspector value has no effect.
    /// </summary>
    private LayerMask mapLayer;

    [Space(2)]
    private bool wallJumping;
    /// <summary>
    /// Captured when a wall jump starts. True means the wall was on the left, so the push goes to
    /// the right.
    /// </summary>
    private bool wallJumpingLeft;
    private int stepsWallJumped;

    [Space(5), Header("Wall Climb")]
    [SerializeField] private float wallClimbSpeed = 1f;
    /// <summary>
    /// The gravityScale used while wall climbing. Entering a climb also sets upward velocity to
    /// wallClimbSpeed.
    /// </summary>
    [SerializeField] private float wallClimbGravity = 1f;
    [SerializeField] private float wallClimbJumpSpeed = 25f;
    private bool wallClimbingLastFrame;
    ////
    // INSPECTOR | ATTACK
    ////
    [Header("Attack")]
    [SerializeField] private float xRecoilSpeed = 5f;
    /// <summary>
    /// X recoil forces horizontal velocity to ±xRecoilSpeed for xRecoilSteps steps, and Update
    /// refuses input while it lasts. Y recoil forces upward velocity to yRecoilSpeed for
    /// yRecoilSteps steps.
    /// </summary>
    [SerializeField] private int xRecoilSteps = 10;
    [SerializeField] private float yRecoilSpeed = 5f;
    [SerializeField] private int yRecoilSteps = 10;
    /// <summary>
    /// A quickstep moves at QuickstepSpeed for quickstepFrames steps, then stands still for
    /// quickstepEndLag steps. quickstepDelay is the startup lock after an alternate attack during
    /// which grounded horizontal movement is zeroed.
    /// </summary>
    [SerializeField] private float QuickstepSpeed = 20f;
    [SerializeField] private int quickstepFrames = 5;
    [SerializeField] private int quickstepDelay = 5;
    [SerializeField] private int quickstepEndLag = 5;
    /// <summary>
    /// When true, the first step of a quickstep toward the facing side spawns KickDetection. A hit
    /// from it calls SpartaKick.
    /// </summary>
    [SerializeField] private bool SPARTAKICK = true;
    /// <summary>
    /// A blink freezes the player for blinkWarmup steps and then teleports up to blinkDistance
    /// along a diagonal. It damages hitable objects along the path by blinkDamage, and blinkBoost
    /// is the upward velocity given on the step after.
    /// </summary>
    [SerializeField] private int blinkWarmup = 5;
    [SerializeField] private float blinkDistance = 12f;
    [SerializeField] private float blinkBoost = 2f;
    [SerializeField] private int blinkDamage = 5;
    /// <summary>
    /// While true, holding attack repeats the attack every time the cooldown reaches 0.
    /// </summary>
    public bool canHoldAttack;
    /// <summary>
    /// Set by a grounded attack press made during the cooldown. The next attack consumes it when
    /// the cooldown reaches 0, and a quickstep clears it.
    /// </summary>
    public bool attackBuffered;
    [SerializeField] private GameObject sideSlash;
    [SerializeField] private GameObject upSlash;
    [SerializeField] private GameObject downSlash;
    /// <summary>
    /// The attack cooldown counter. Attack sets it to attackCooldown and lowers it by one per
    /// FixedUpdate, but not while quickstepping.
    /// </summary>
    public int attackTemperature = 0;
    [SerializeField] public int attackCooldown = 25;

    [Space(5), Header("Alt Attack")]
    public bool altAttack;
    /// <summary>
    /// Redirection lets a new direction restart a quickstep already in progress. Forward allows
    /// stepping toward the facing side, and without it only backsteps start.
    /// </summary>
    public bool allowQuickstepRedirection;
    public bool allowQuickstepForward;
    /// <summary>
    /// Facing at the moment the alternate attack started. Attack restores it while
    /// attackTemperature is above attackCooldown.
    /// </summary>
    private bool startedAltAttackRight;
    private bool quickSteppingRight;
    private int framesQuickstepped;

    [SerializeField] private GameObject KickDetection;
    [SerializeField] private GameObject KickAttack;
    /// <summary>
    /// The KickAttack instance spawned by SpartaKick. Public so that other code can reach it.
    /// </summary>
    [HideInInspector] public GameObject activeKickAttack;

    [Header("Blink Attack")]
    [SerializeField] private LayerMask hitableLayer;

    /// <summary>
    /// Steps since the blink began. The teleport happens on the step where it has reached
    /// blinkWarmup.
    /// </summary>
    private int blinkTemperature;
    [SerializeField] private GameObject blinkEffect;
    [SerializeField] private GameObject blinkDirectionEffect;

    private int stepsRecoiledX;
    private bool recoilingX;
    private bool recoilingXLeft;

    private int stepsRecoiledY;
    private bool recoilingY;

    [Header("Parry")]
    public bool parrying;
    public int parryWarmup = 4;
    public int parryActive = 16;
    public int parryEnd = 10;
    /// <summary>
    /// A cooldown after a successful parry, set to parryEnd by ParryReaction. A new parry cannot
    /// start until it reaches 0.
    /// </summary>
    private int parryTemperature;
    [SerializeField] private AudioClip parryNoise;
    [SerializeField] private GameObject parryActiveEffect;
    [SerializeField] private GameObject parryReactEffect;
    [SerializeField] private GameObject parryReactSlash;
    public int parryProgress;

    ////
    // INSPECTOR | FLASH
    ////
    [Header("Hitstun")]
    public bool hitStunned;
    /// <summary>
    /// Set to !left by StartHitstun. True sends the knockback toward negative x, so the defaults
    /// give (-25, 5).
    /// </summary>
    public bool hitStunnedRight;
    [SerializeField] private Vector2 hitstunKnockback = new Vector2(25, 5);
    /// <summary>
    /// The freeze time is passed to TimeMaster.SlowTimeFor with 0. hitstunTime is the wait before
    /// hitstun ends. hitFlashDuration is how long the rigidbody stays frozen afterwards, and
    /// hitFlashDuration × 50 is the hit flash's lifetime in steps (25 at the default).
    /// </summary>
    [SerializeField] private float hitstunFreezeTime = .1f;
    [SerializeField] private float hitstunTime = .15f;
    [SerializeField] private float hitFlashDuration = 0.5f;

    [SerializeField] private GameObject hitFlash;
    /// <summary>
    /// HitStun moves the player here when a hazard's hitstun ends.
    /// </summary>
    [HideInInspector] public Vector2 hazardRespawnPoint = Vector2.zero;

    ////
    // INSPECTOR | BENCH
    ////
    [Header("Bench")]
    public bool goingToBench;
    public bool onBench;
    public Bench currentBench;
    public Vector2 benchSpot = Vector2.zero;
    [SerializeField] private float sitSpeed = 10f;

    ////
    // INSPECTOR | INTERACTS
    ////
    [Header("Interactibles")]
    public bool movingToInteract;
    public bool interacting;
    public Interactable interactTarget;
    public Vector2 interactLocation = Vector2.zero;
    /// <summary>
    /// Set once by StartInteracting and not updated during the walk. It decides which way
    /// FixedUpdate pushes movementAxis.x.
    /// </summary>
    private bool onLeftOfInteractible;

    ////
    // INSPECTOR | TRANSITIONS
    ////
    [Header("Transitions")]
    public bool removePlayerAndSetInstancesOnSceneLoad;
    private int timeTransitioned;
    [SerializeField] public String nextDoorName;
    /// <summary>
    /// Measured in fixed steps and divided by 50 to give seconds, so 50 is a one-second wait.
    /// transitionInTimeJump replaces transitionInTime for jump entrances.
    /// </summary>
    public int transitionOutTime = 50;

    public int transitionInTime = 50;
    public int transitionInTimeJump = 50;

    ////
    // INSPECTOR | MENU
    ////
    [Header("Menu")]
    public bool inMenu;

    ////
    // INSPECTOR | EXTRAS
    ////
    private AudioSource sound;
    [HideInInspector] public Rigidbody2D rb;
    /// <summary>
    /// The rigidbody's gravityScale captured in Start. Dashes set gravity to 0 and wall climbing
    /// sets it to wallClimbGravity, and this value restores it afterwards.
    /// </summary>
    private float grabity;

    ////
    // UNITY BUILT-INS
    ////

    private void Awake()
    {
        // Destroy is deferred, so a duplicate still runs the rest of Awake before it disappears.
        if (protoPlayer != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            protoPlayer = this;
            // Here, so the scene that creates the player also runs SceneLoaded.
            SceneManager.sceneLoaded += SceneLoaded;
        }
        // Spawns the "GameManager" prefab from Resources when no instance exists and none is in
        // the scene.
        if (GameManager.instance == null && FindObjectOfType<GameManager>() == null)
        {
            print("No GameManger in scene. Attempting to instantiate one");
            Instantiate(Resources.Load<GameObject>("GameManager"), Vector3.zero, Quaternion.identity);
        }

        if (ExitScene == null)   // if you create an unity event yourself
        {
            ExitScene = new UnityEvent();  // create the event
        }
        if (EnterScene == null)   // if you create an unity event yourself
        {
            EnterScene = new UnityEvent();  // create the event
        }
    }
    void Start()
    {
        // Overwrites any inspector reference, so every player instance reads the same shared input
        // reader.
        input = PlayerInputReader.inputReader0;
        if(callLoadOnStart)
        {
            print("Player is Calling LoadGame, From Start");
            GameManager.instance.LoadGame();
        }
        sound = GetComponent<AudioSource>();
        rb = GetComponent<Rigidbody2D>();
        grabity = rb.gravityScale;
        mapLayer = LayerMask.GetMask("Map");
        // Falls back to 10 when no GameManager exists. The later health = maxHealth depends on
        // this value.
        maxHealth = GameManager.instance != null ? GameManager.instance.data.maxHP : 10;

        // Runs before health is set below, so a bench or door found by Init is handled at the
        // saved ability and health values.
        Init(false);
        if (!Camera.main.GetComponent<CameraController>())
        {
            print("No Camera Controller on main camera, or no main camera. And might I add; What the Fuck.");
        }
        health = maxHealth;
    }
    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= SceneLoaded;
    }

    void Update()
    {
        // Input is refused during X recoil, transitions, interactions, blinks, lying down and the
        // menu. Movement values written by code still apply.
        input.acceptNewInput = (!recoilingX && !pState.transitioning && !interacting && !pState.blinkAttacking && !pState.lyingDown && !inMenu);

        // The balance speed of momentum walking on the ground. MomentumWalk's skid-to-dash
        // threshold uses it.
        topSpeed = walkAccel / groundDeaccel;
        if (input.acceptNewInput)
        {
            // Momentum mode needs hasDash. It starts from holding dash or an active dash, and
            // carries over while horizontal speed exceeds walkSpeed. Once in the mode, canDash is
            // not needed to stay there, so the dash cooldown does not throw the player out.
            pState.momentumMode = (input.dashHeld || groundDashing || airDashing || (momentumModeLastFrame && Mathf.Abs(rb.velocity.x) > walkSpeed)) && (canDash || pState.momentumMode) && hasDash;
        }
        else if (inMenu || pState.blinkAttacking)
        {
            input.movementAxis.x = 0;
            input.movementAxis.y = 0;
            pState.momentumMode = false;
        }

        onWall = OnWall();
        onWallLeft = OnWallLeft();


        // Tab opens the menu only when the player is grounded, fully still and not already in the
        // menu. Any other Tab press closes it.
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (Grounded() && rb.velocity == Vector2.zero && !inMenu)
            {
                inMenu = true;
            }
            else
            {
                inMenu = false;
            }
        }
    }
    private void FixedUpdate()
    {
        // Scene transitions grant full damage immunity through specialInvuln. TakeDamage also
        // checks it, but it does not block hazards.
        specialInvuln = pState.transitioning;
        // Counts fixed steps since the last hit or parry. Invulnerability clears after iFrames
        // steps. framesI is reset to 0 elsewhere to restart it, and a hit sets it to iFrames to
        // stop it until its freeze is over.
        if (framesI < iFrames)
        {
            framesI++;
            if (framesI >= iFrames)
            {
                invulnerable = false;
            }
        }
        // Order matters here because each method writes rb.velocity. Walk sets x, Jump and
        // WallJump can override it, and Attack's recoil and quickstep override both. Parry, blink,
        // bench, hitstun and the fall clamp come later and win last.
        if (!pState.momentumMode)
        {
            pState.wallClimbing = false;
            rb.gravityScale = grabity;
            Walk();
            Jump();
            WallJump();
            Attack();
            // Uses the "Fire3" button. A parry starts only when none is running and
            // parryTemperature has reached 0. While parrying, velocity is zeroed on each step
            // after the movement methods.
            if (Input.GetButton("Fire3") && !parrying && parryTemperature<=0)
            {
                print("PARRY");
                parrying = true;
                parryProgress = 0;
                AudioSource.PlayClipAtPoint(parryNoise, transform.position);
            }
            if(parryTemperature > 0)
            {
                parryTemperature--;
            }
            if(parrying)
            {
                rb.velocity = Vector2.zero;
                parryProgress++;
                if(parryProgress == parryWarmup+1)
                {
                    Instantiate(parryActiveEffect, transform.position, Quaternion.identity, transform);
                }
                if(parryProgress >= parryWarmup+parryActive+parryEnd)
                {
                    parrying = false;
                }
            }
            // Holding Alpha1 resets blinkTemperature to 0 on every step, so the teleport happens
            // blinkWarmup steps after the key is released.
            if (Input.GetKey(KeyCode.Alpha1))
            {
                blinkTemperature = 0;
                pState.blinkAttacking = true;
            }
            // blinkAttackingLastFrame is stored before the teleport step clears blinkAttacking, so
            // this boost applies on the step after the teleport.
            if (pState.blinkAttackingLastFrame && !pState.blinkAttacking)
            {
                print("Blink");
                rb.velocity = Vector2.up * blinkBoost;
            }
            pState.blinkAttackingLastFrame = pState.blinkAttacking;
            if (pState.blinkAttacking)
            {
                rb.velocity = Vector2.zero;
                if (blinkTemperature >= blinkWarmup)
                {
                    // Diagonal up and forward by default. When the player is airborne and not on a
                    // wall, the blink goes down and forward instead, and normalizing gives
                    // (±0.7071, ±0.7071).
                    Vector2 direction = new Vector2(1, 1);
                    if (!facingRight)
                    {
                        direction.x = -1;
                    }
                    if (!Grounded() && !OnWall())
                    {
                        direction.y = -1;
                    }
                    // Normalized, so the blink travels the cast's distance, as far as blinkDistance.
                    direction.Normalize();
                    // A thin radius-0.2 cast finds the first obstacle on groundLayer. When it
                    // hits, both the damage cast and the move stop at that distance instead of
                    // blinkDistance.
                    RaycastHit2D bypass = Physics2D.CircleCast(transform.position, 0.2f, direction, blinkDistance, groundLayer);
                    RaycastHit2D[] hits = { };
                    if (bypass.collider != null)
                    {
                        
                        Debug.DrawLine(transform.position, bypass.point);
                        hits = Physics2D.CircleCastAll(transform.position, 1f, direction, bypass.distance, hitableLayer);
                        GameObject blinkyEffect = Instantiate(blinkEffect, transform.position, Quaternion.identity);
                        // Scaled along the direction, the effect's length matches the travelled distance.
                        blinkyEffect.transform.localScale = direction * bypass.distance;
                        blinkyEffect.SetActive(true);
                        // MovePosition moves the body to the end point through physics during this
                        // step. The frozen zero velocity set above is left in place.
                        rb.MovePosition(transform.position + (Vector3)(direction) * bypass.distance);
                    }
                    else
                    {
                        hits = Physics2D.CircleCastAll(transform.position, 1f, direction, blinkDistance, hitableLayer);
                        GameObject blinkyEffect = Instantiate(blinkEffect, transform.position, Quaternion.identity);
                        blinkyEffect.transform.localScale = direction * blinkDistance;
                        blinkyEffect.SetActive(true);
                        rb.MovePosition(transform.position + (Vector3)(direction) * blinkDistance);
                    }
                    
                    for (int i = 0; i < hits.Length; i++)
                    {
                        // Every hit returned by the wider radius-1 cast takes blinkDamage with no
                        // direction.
                        CombatData.DamageEntity(hits[i].transform.gameObject, CombatData.AttackDirection.Directionless, blinkDamage, true, true);
                    }
                    pState.blinkAttacking = false;
                }
                blinkTemperature++;
            }
            FaceDirection();
        }
        else
        {
            // Recoils are cancelled on entering momentum mode, so Attack's recoil never carries
            // into a dash.
            recoilingX = false;
            recoilingY = false;
            if (momentumModeLastFrame)
            {
                MomentumWalk();
                MomentumJump();
                AirDash();
                GroundDash();

                WallClimb();

                // Lets MomentumJump and WallClimb detect the step on which jump was released or
                // first pressed.
                momentumJumpLastFrame = input.jumpHeld;
            }
            else
            {
                // The first momentum step only starts a dash when canDash is true. Without one,
                // the player enters momentum mode and moves under the momentum methods from the
                // next step.
                if (pState.momentumMode && canDash)
                {
                    StartDash();
                }
                wallClimbingLastFrame = false;
            }
            FaceDirection();
        }
        if (goingToBench)
        {
            // Sets velocity straight toward benchSpot on each step, which overrides earlier
            // movement.
            rb.velocity = (benchSpot - (Vector2)transform.position).normalized * sitSpeed;
            if ((benchSpot - (Vector2)transform.position).magnitude <= 0.1f)
            {
                SitOnBench();
            }
            // If currentBench is cleared during the approach, the approach is dropped without
            // sitting.
            if (currentBench == null)
            {
                goingToBench = false;
            }
        }
        if (movingToInteract)
        {
            // Arrival within 0.2 units ends the walk, sets interacting and zeroes movement. Update
            // then refuses input until EndInteraction clears the flag.
            if (Mathf.Abs(transform.position.x - interactLocation.x) <= 0.2f)
            {
                movingToInteract = false;
                interacting = true;
                input.movementAxis = Vector2.zero;
            }
            else
            {
                if (onLeftOfInteractible)
                {
                    // Drives the shared movementAxis and calls Walk directly, so the approach also
                    // works in momentum mode, where Walk is not otherwise called.
                    input.movementAxis.x = 1;
                }
                else
                {
                    input.movementAxis.x = -1;
                }
                Walk();
            }
        }
        // The cooldown counts down only when no dash is active. canDash returns only once it
        // reaches 0 while grounded or on a wall, so an airborne player gets no second dash.
        if (!canDash && !groundDashing && !airDashing)
        {
            if (dashTemperature > 0)
            {
                dashTemperature--;
            }

            canDash = dashTemperature <= 0 && (Grounded() || OnWall());
        }
        // Knockback overrides every other velocity written this step except the fall clamp below.
        if (hitStunned)
        {
            if (hitStunnedRight)
            {
                rb.velocity = new Vector2(-hitstunKnockback.x, hitstunKnockback.y);
            }
            else
            {
                rb.velocity = new Vector2(hitstunKnockback.x, hitstunKnockback.y);
            }
        }
        rb.velocity = new Vector2(rb.velocity.x, Mathf.Clamp(rb.velocity.y, -fallSpeed, Mathf.Infinity));
        momentumModeLastFrame = pState.momentumMode;
    }

    public void Init(bool resetHealth)
    {
        // When the saved scene matches the active scene, ignoring case, an empty or null save door
        // means the save came from a bench. The player is then moved to the first Bench found and
        // starts walking to sit on it.
        if ((GameManager.instance) && (GameManager.instance.data.currentSaveScene != null))
        {
            if (GameManager.instance.data.currentSaveScene.ToLower() == SceneManager.GetActiveScene().name.ToLower())
            {
                if ((GameManager.instance.data.currentSaveDoor == null) || (GameManager.instance.data.currentSaveDoor == ""))
                {
                    Bench bench = FindObjectOfType<Bench>();
                    transform.position = bench.transform.position;
                    ToggleBench(bench);
                }
                else
                {
                    // A saved door name routes through the normal door entrance, which starts
                    // SceneEnter's scripted entry.
                    EnterNewScene(GameManager.instance.data.currentSaveDoor);
                }
            }
        }
        // Ability flags are copied on every Init, including the respawn call from SceneLoaded.
        if (GameManager.instance != null)
        {
            hasDash = GameManager.instance.data.hasDash;
            hasDoubleJump = GameManager.instance.data.hasDoubleJump;
            hasWallJump = GameManager.instance.data.hasWallJump;
        }
        if (resetHealth)
        {
            health = maxHealth;
        }
    }

    private void Walk()
    {
        // Keeps the current vertical velocity and replaces only x. Input between -0.4 and 0.4
        // stops the player dead, with no easing.
        Vector2 temp = rb.velocity;
        if (input.movementAxis.x > 0.4f)
        {
            temp.x = walkSpeed;
            // With altAttack on, facing is locked while the attack cooldown is running, so a
            // walking attack keeps its direction.
            if ((attackTemperature == 0) || !altAttack)
            {
                facingRight = true;
            }
        }
        else if (input.movementAxis.x < -0.4f)
        {
            temp.x = -walkSpeed;
            if ((attackTemperature == 0) || !altAttack)
            {
                facingRight = false;
            }
        }
        else
        {
            temp.x = 0f;
        }
        rb.velocity = temp;
    }
    private void Jump()
    {
        // Continues a jump while jump is held and the step limit is not reached, or starts one on
        // a grounded press. Otherwise jumping is cleared only once jumpMinSteps steps have passed,
        // which keeps short taps at least that long.
        if ((input.jumpHeld && stepsJumped < jumpSteps && jumping) || (input.jumpDowned && Grounded()))
        {
            jumping = true;
        }
        else if (stepsJumped >= jumpMinSteps)
        {
            jumping = false;
        }
        // A release after the minimum, or a ceiling hit, cuts upward velocity through EndJump.
        if ((!input.jumpHeld && stepsJumped >= jumpMinSteps) || Roofed())
        {
            EndJump();
        }
        // During a transition, an upward movementAxis from a jump door forces the rise regardless
        // of the step limit.
        if (jumping || (pState.transitioning && input.movementAxis.y > 0))
        {

            rb.velocity = new Vector2(rb.velocity.x, jumpSpeed);
            stepsJumped++;
        }

        // Runs after the rise, so the counter resets on every step that still touches ground. The
        // limit counts only airborne steps.
        if (Grounded())
        {
            stepsJumped = 0;
        }
    }
    private void WallJump()
    {
        // Cleared on each step and set again below only while the slide conditions hold.
        pState.wallSliding = false;
        if (hasWallJump)
        {
            if (OnWall())
            {
                // A slide needs the player airborne, not already wall jumping, and not rising
                // faster than jumpSpeed. OnWall also reports left walls, so the else-if branch
                // covers a wall on the right.
                if (rb.velocity.y <= jumpSpeed && !wallJumping && !Grounded())
                {
                    // Pushing away from the wall beyond 0.4 releases the slide. Otherwise facing
                    // turns away from the wall.
                    if (OnWallLeft() && input.movementAxis.x <= .4)
                    {
                        pState.wallSliding = true;
                        facingRight = true;
                    }
                    else if (!OnWallLeft() && input.movementAxis.x >= -.4)
                    {
                        pState.wallSliding = true;
                        facingRight = false;
                    }
                    else
                    {
                        pState.wallSliding = false;
                    }
                }
            }
            if (pState.wallSliding)
            {
                // Zeroes x and limits descent to wallSlideSpeed. A jump press here starts the wall
                // jump and records which side the wall is on.
                rb.velocity = new Vector2(0, Mathf.Clamp(rb.velocity.y, -wallSlideSpeed, Mathf.Infinity));
                stepsWallJumped = 0;
                wallJumping = (input.jumpDowned || (wallJumping && input.jumpHeld));
                if (wallJumping)
                {
                    pState.wallSliding = false;
                    wallJumpingLeft = OnWallLeft();
                }
            }
            // The counter is checked before it is increased. This branch ends once it passes the
            // sum of the three phase lengths, or earlier when EndWallJump runs in the last phase.
            if (wallJumping && stepsWallJumped <= (wallJumpForceSteps + wallJumpFullControlSteps + wallJumpPartControlSteps))
            {
                stepsWallJumped++;
                if (wallJumpingLeft && stepsWallJumped <= wallJumpForceSteps)
                {
                    rb.velocity = new Vector2(walkSpeed, jumpSpeed);
                    facingRight = true;
                }
                else if (stepsWallJumped <= wallJumpForceSteps)
                {
                    rb.velocity = new Vector2(-walkSpeed, jumpSpeed);
                    facingRight = false;
                }
                else if ((input.jumpHeld && rb.velocity.y >= 0) || stepsWallJumped <= (wallJumpForceSteps + wallJumpPartControlSteps))
                {
                    rb.velocity = new Vector2(rb.velocity.x, jumpSpeed);
                }
                else
                {
                    EndWallJump();
                }

            }
            else
            {
                wallJumping = false;
            }
        }
        else
        {
            wallJumping = false;
        }
    }

    private void Attack()
    {
        if (attackTemperature == 0)
        {
            // Fires on a press, on a hold when canHoldAttack is set, or on a buffered press. An
            // airborne player touching a wall cannot attack.
            if (input.attackDowned || ((canHoldAttack && input.attackHeld) || attackBuffered))
            {
                if (!OnWall() || Grounded())
                {
                    attackBuffered = false;
                    GameObject slash = sideSlash;
                    // Vertical input of 0.4 or more picks the up or down slash and direction.
                    // Otherwise the side slash takes its direction from facingRight.
                    if (input.movementAxis.y >= 0.4)
                    {
                        slash = upSlash;
                    }
                    else if (input.movementAxis.y <= -0.4)
                    {
                        slash = downSlash;
                    }
                    GameObject slashInstantiation = Instantiate(slash, transform);
                    slashInstantiation.SetActive(true);
                    HitInstance instance = slashInstantiation.GetComponent<HitInstance>();
                    if (input.movementAxis.y >= 0.4)
                    {
                        instance.direction = CombatData.AttackDirection.Up;
                    }
                    else if (input.movementAxis.y <= -0.4)
                    {
                        instance.direction = CombatData.AttackDirection.Down;
                    }
                    else if (facingRight)
                    {
                        instance.direction = CombatData.AttackDirection.Right;
                    }
                    else
                    {
                        instance.direction = CombatData.AttackDirection.Left;
                    }
                    
                    instance.SetupForPlayer(this);
                    attackTemperature = attackCooldown;
                    if (altAttack)
                    {
                        startedAltAttackRight = facingRight;
                        pState.quickStepping = false;
                        // Aligns facingRight with the actual scale sign, since facingRight may
                        // have changed since FaceDirection last ran.
                        if (facingRight != ReallyFacingRight())
                        {
                            facingRight = ReallyFacingRight();
                        }
                    }
                }
            }
        }
        if (input.attackDowned || ((canHoldAttack && input.attackHeld)))
        {
            // Only grounded presses buffer, and not while attackTemperature is still
            // attackCooldown or one step below it. With 25, the buffer opens from the second step
            // after the attack, when the value is 23.
            if (attackTemperature < attackCooldown - 1 && Grounded())
            {
                attackBuffered = true;
            }
        }
        if(pState.quickStepping)
        {
            attackBuffered = false;
        }
        // Quickstepping freezes the cooldown, so the quickstep and its end lag do not use up
        // attack recovery.
        if (attackTemperature > 0 && !pState.quickStepping)
        {
            attackTemperature -= 1;
        }
        if (altAttack)
        {
            if (Grounded())
            {
                recoilingX = false;
            }
            // Restores the facing held at the start of the attack while attackTemperature is above
            // attackCooldown.
            if (attackTemperature > attackCooldown)
            {
                facingRight = startedAltAttackRight;
            }
            // Startup lock. With attackCooldown 25 and quickstepDelay 5, grounded horizontal
            // movement is zeroed while the value is above 20 and no quickstep is running.
            if (attackTemperature > attackCooldown - quickstepDelay && Grounded() && !pState.quickStepping)
            {
                rb.velocity = new Vector2(0, rb.velocity.y);
            }
            else if (Grounded() && (attackTemperature > 0 || pState.quickStepping))
            {

                // After the lock and while the cooldown runs, input of 0.4 or more starts a
                // quickstep. Without allowQuickstepForward only a step away from the facing side
                // starts, and input toward the facing side just stops the player.
                if (((input.movementAxis.x >= 0.4) && (allowQuickstepRedirection || !pState.quickStepping)))
                {
                    if (!allowQuickstepForward)
                    {
                        if (!facingRight)
                        {
                            print("Backstep Right");
                            pState.quickStepping = true;
                            quickSteppingRight = true;
                            framesQuickstepped = 0;
                        }
                        else
                        {
                            rb.velocity = new Vector2(0, rb.velocity.y);
                        }
                    }
                    else
                    {
                        pState.quickStepping = true;
                        quickSteppingRight = true;
                        framesQuickstepped = 0;
                    }
                }
                else if ((input.movementAxis.x <= -0.4) && (allowQuickstepRedirection || !pState.quickStepping))
                {
                    if (!allowQuickstepForward)
                    {
                        if (facingRight)
                        {
                            print("Backstep Left");
                            pState.quickStepping = true;
                            quickSteppingRight = false;
                            framesQuickstepped = 0;
                        }
                        else
                        {
                            rb.velocity = new Vector2(0, rb.velocity.y);
                        }
                    }
                    else
                    {
                        pState.quickStepping = true;
                        quickSteppingRight = false;
                        framesQuickstepped = 0;
                    }
                }
                else
                {
                    rb.velocity = new Vector2(0, rb.velocity.y);
                }
                // Steps below quickstepFrames move at QuickstepSpeed with y zeroed. Later steps up
                // to quickstepFrames + quickstepEndLag hold the player still.
                if (pState.quickStepping && framesQuickstepped < (quickstepFrames + quickstepEndLag))
                {
                    bool hitable = framesQuickstepped >= quickstepFrames;
                    framesQuickstepped++;
                    if (!hitable)
                    {
                        if (quickSteppingRight)
                        {
                            rb.velocity = new Vector2(QuickstepSpeed, 0);
                        }
                        else
                        {
                            rb.velocity = new Vector2(-QuickstepSpeed, 0);
                        }
                        // Only the first movement step of a quickstep toward the facing side
                        // spawns the kick detector. Its lifetime is quickstepFrames steps, and its
                        // hit calls SpartaKick.
                        if (SPARTAKICK && (framesQuickstepped == 1) && (facingRight == quickSteppingRight))
                        {
                            print("First Frame");
                            GameObject quickStepSlashInstantiation = Instantiate(KickDetection, transform);
                            quickStepSlashInstantiation.SetActive(true);
                            HitInstance quickInstance = quickStepSlashInstantiation.GetComponent<HitInstance>();
                            quickInstance.duration = quickstepFrames;
                            quickInstance.direction = CombatData.AttackDirection.Left;
                            if (facingRight)
                            {
                                quickInstance.direction = CombatData.AttackDirection.Right;
                            }
                            quickInstance.player = this;
                            quickInstance.OnHitSomething.AddListener(SpartaKick);
                        }
                    }
                    else
                    {
                        rb.velocity = new Vector2(0, 0);
                    }
                }
                else if (pState.quickStepping)
                {
                    // A finished quickstep clears the attack cooldown, so the next attack can fire
                    // at once.
                    attackTemperature = 0;
                    pState.quickStepping = false;
                }
                else
                {
                    pState.quickStepping = false;
                }
            }
            else
            {
                pState.quickStepping = false;
            }
        }
        if (recoilingX)
        {
            // Recoil velocities are written after the attack and quickstep code, so they win on
            // the same step. X recoil keeps y and Y recoil keeps x.
            stepsRecoiledX++;
            if (recoilingXLeft)
            {
                rb.velocity = new Vector2(-xRecoilSpeed, rb.velocity.y);

            }
            else
            {
                rb.velocity = new Vector2(xRecoilSpeed, rb.velocity.y);
            }
            if (stepsRecoiledX >= xRecoilSteps)
            {
                recoilingX = false;
            }
        }
        if (recoilingY)
        {
            stepsRecoiledY++;
            rb.velocity = new Vector2(rb.velocity.x, yRecoilSpeed);
            if (stepsRecoiledY >= yRecoilSteps)
            {
                recoilingY = false;
            }
        }
    }
    private void FaceDirection()
    {
        // Facing is shown only by the sign of localScale.x. ReallyFacingRight reads it back, so it
        // lags facingRight until this runs.
        Vector3 temp = transform.localScale;
        if (facingRight)
            temp.x = Mathf.Abs(temp.x);
        else
            temp.x = -Mathf.Abs(temp.x);

        transform.localScale = temp;
    }
    private void MomentumWalk()
    {
        // Handles three cases: running with dash held, skidding with dash held, and dash released.
        // Dashes pre-empt all of them.
        if (!airDashing && !groundDashing && !pState.momentumSkidding && input.dashHeld)
        {
            if (Grounded())
            {
                // Reversing input on the ground flips facing and starts a skid. Force then keeps
                // pushing in the new facing direction while drag slows the old motion.
                if ((facingRight && input.movementAxis.x <= -0.4f) || (!facingRight && input.movementAxis.x >= 0.4f))
                {
                    facingRight = !facingRight;
                    pState.momentumSkidding = true;
                }
                if (facingRight)
                {
                    rb.AddForce(Vector2.right * walkAccel);
                }
                if (!facingRight)
                {
                    rb.AddForce(Vector2.right * -walkAccel);
                }
                rb.AddForce(Vector2.left * rb.velocity.x * groundDeaccel);
            }
            else
            {
                // In the air, facing follows input and the push is one fifth of walkAccel. Drag
                // uses airDeaccel.
                if (input.movementAxis.x > 0.4f)
                {
                    rb.AddForce(Vector2.right * walkAccel * 0.2f);
                    facingRight = true;
                }
                else if (input.movementAxis.x < -0.4f)
                {
                    rb.AddForce(Vector2.right * -walkAccel * 0.2f);
                    facingRight = false;
                }
                rb.AddForce(Vector2.left * rb.velocity.x * airDeaccel);
            }
        }
        else if (pState.momentumSkidding && input.dashHeld)
        {
            // Reversing during a skid flips facing back. With skidToDash this also cancels the
            // skid, and without it the skid continues.
            if ((facingRight && input.movementAxis.x <= -0.4f) || (!facingRight && input.movementAxis.x >= 0.4f))
            {
                facingRight = !facingRight;
                pState.momentumSkidding = !skidToDash;
            }
            else
            {
                if (!skidToDash)
                {
                    if (facingRight)
                    {
                        rb.AddForce(Vector2.right * walkAccel);
                    }
                    if (!facingRight)
                    {
                        rb.AddForce(Vector2.right * -walkAccel);
                    }
                }
                rb.AddForce(Vector2.left * rb.velocity.x * groundDeaccel);

                // The skid ends once speed drops below 1 without skidToDash, or below topSpeed ×
                // skidToDashThreshold with it. In the second case a dash starts in the new facing
                // direction.
                if ((!skidToDash && Mathf.Abs(rb.velocity.x) < 1f) || (skidToDash && Mathf.Abs(rb.velocity.x) < (topSpeed * skidToDashThreshold)))
                {
                    if (skidToDash)
                    {
                        StartDash();
                    }
                    pState.momentumSkidding = false;
                }
            }
        }
        else if (!input.dashHeld && !airDashing && !groundDashing)
        {
            // With dash released there is only drag. A grounded release also marks a skid, so
            // pressing dash again goes through the skid branch first.
            if (Grounded())
            {
                rb.AddForce(Vector2.left * rb.velocity.x * groundDeaccel);
                pState.momentumSkidding = true;
            }
            else
            {
                rb.AddForce(Vector2.left * rb.velocity.x * airDeaccel);
            }
        }
    }
    private void MomentumJump()
    {
        // Unlike Jump, there is no minimum step count: jumping ends on the first step where the
        // hold or step limit fails. Speed is jumpForce instead of jumpSpeed.
        if ((input.jumpHeld && stepsJumped < jumpSteps && jumping) || (input.jumpDowned && Grounded()))
        {
            jumping = true;
        }
        else
        {
            jumping = false;
        }
        // EndJump runs on the release edge, using the jump state from the previous step.
        if (!input.jumpHeld && momentumJumpLastFrame)
        {
            EndJump();
        }
        if (jumping)
        {
            rb.velocity = new Vector2(rb.velocity.x, jumpForce);
            stepsJumped++;
        }

        if (Grounded())
        {
            stepsJumped = 0;
        }

    }
    private void AirDash()
    {
        // Holds dash velocity and zero gravity. stepsDashed is raised first, so EndDash runs on
        // the step where it reaches airDashSteps, which makes the dash exactly that many steps
        // long.
        if (airDashing && stepsDashed <= airDashSteps)
        {
            rb.gravityScale = 0f;
            if (facingRight)
                rb.velocity = new Vector2(airDashSpeed, 0f);
            else
                rb.velocity = new Vector2(-airDashSpeed, 0f);
            stepsDashed++;
            if (stepsDashed >= airDashSteps)
            {
                EndDash();
            }

        }
    }
    private void GroundDash()
    {
        // Same timing as AirDash, using the ground values. Which one runs was chosen by Grounded
        // at StartDash.
        if (groundDashing && stepsDashed <= groundDashSteps)
        {
            rb.gravityScale = 0f;
            if (facingRight)
                rb.velocity = new Vector2(groundDashSpeed, 0f);
            else
                rb.velocity = new Vector2(-groundDashSpeed, 0f);
            stepsDashed++;
            if (stepsDashed >= groundDashSteps)
            {
                EndDash();
            }

        }
    }
    private void WallClimb()
    {
        // Climbing needs hasWallJump and an airborne player touching a wall without pushing away
        // from it beyond 0.4. On a right wall, OnWall is true while OnWallLeft is false.
        pState.wallClimbing = ((OnWallLeft() && input.movementAxis.x <= .4f) || (!OnWallLeft() && OnWall() && input.movementAxis.x >= -.4f)) && !Grounded() && hasWallJump;
        if (pState.wallClimbing && !wallClimbingLastFrame)
        {
            // On entry, x is zeroed and the climb speed set. EndDash and EndJump then clear dash
            // and jump state; EndJump skips its velocity cut here because wallClimbing is already
            // true.
            rb.velocity = new Vector2(0, wallClimbSpeed);
            EndDash();
            EndJump();
        }
        if (pState.wallClimbing)
        {
            rb.gravityScale = wallClimbGravity;
            // Facing first turns toward the wall. When upward speed is below jumpSpeed / 2 (7.5 at
            // the default), it flips to face away.
            if (OnWallLeft())
                facingRight = false;
            else if (OnWall())
                facingRight = true;
            if (rb.velocity.y < (jumpSpeed / 2f) && OnWall())
            {
                facingRight = !facingRight;
            }
            // A fresh jump press leaps diagonally away from the wall at wallClimbJumpSpeed on both
            // axes.
            if (input.jumpDowned && !momentumJumpLastFrame)
            {
                if (OnWallLeft())
                {
                    print("wallJump Left");
                    rb.velocity = new Vector2(wallClimbJumpSpeed, wallClimbJumpSpeed);
                    facingRight = true;
                }
                else if (OnWall())
                {
                    print("wallJump Right");
                    rb.velocity = new Vector2(-wallClimbJumpSpeed, wallClimbJumpSpeed);
                    facingRight = false;
                }
            }

        }
        else if (!airDashing && !groundDashing)
        {
            // Leaving a climb restores gravity, unless a dash is holding it at 0.
            rb.gravityScale = grabity;
        }
        wallClimbingLastFrame = pState.wallClimbing;
    }

    public void StartSceneTransiton(String nextDoor, String nextScene, Door.DoorType exitType, bool destroyOnEnterNewScene)
    {
        // Stored before the scene loads, because EnterNewScene reads it after arrival.
        removePlayerAndSetInstancesOnSceneLoad = destroyOnEnterNewScene;
        ExitScene.Invoke();
        StartCoroutine(StartSceneTransitionIEnum(nextDoor, nextScene, exitType));
    }
    private IEnumerator StartSceneTransitionIEnum(String nextDoor, String nextScene, Door.DoorType exitType)
    {

        // Ends dashes and momentum mode and blocks input through Update. The exit door type then
        // picks the scripted movement that carries the player off screen.
        pState.transitioning = true;
        pState.momentumMode = false;
        canDash = false;
        groundDashing = false;
        airDashing = false;

        input.movementAxis = Vector2.zero;

        if (exitType == Door.DoorType.jump)
        {
            input.movementAxis.y = 1;
        }
        else if (exitType == Door.DoorType.walkRight)
        {
            input.movementAxis.x = 1;
        }
        else if (exitType == Door.DoorType.walkLeft)
        {
            input.movementAxis.x = -1;
        }
        UIManagerPrototype.UIManInstance.screenFade.SetBool("visible", true);
        // Waits transitionOutTime / 50 seconds with the fade visible before requesting the load.
        yield return new WaitForSeconds(transitionOutTime / 50f);
        SceneLoader.LoadSceneWithStandardDelay(nextScene);

        // Polls once per frame until the active scene's name exactly equals nextScene. Only then
        // are doors searched and the camera moved.
        while (SceneManager.GetActiveScene().name != nextScene)
        {
            yield return new WaitForEndOfFrame();
        }
        EnterNewScene(nextDoor);
        CameraController.cam.SpecialForceIntoCamzone();
    }

    public void EndTransiton(Door.DoorType exitType)
    {
        // Jump and fall entrances keep vertical velocity so the arc continues. Other entrances
        // stop the player completely.
        pState.transitioning = false;
        if (exitType == Door.DoorType.jump || exitType == Door.DoorType.fall)
        {
            rb.velocity = new Vector2(0f, rb.velocity.y);
        }
        else
        {
            rb.velocity = Vector2.zero;
        }
    }

    public void DestroySetInstances()
    {
        print("DESTROYING PLAYER AND SET");
        // Destroys the camera, UI manager and player objects along with their components. Later
        // code should not rely on these static references after this call.
        Destroy(CameraController.cam.gameObject);
        Destroy(CameraController.cam);
        Destroy(UIManagerPrototype.UIManInstance.gameObject);
        Destroy(UIManagerPrototype.UIManInstance);
        Destroy(protoPlayer);
        Destroy(protoPlayer.gameObject);
    }

    private void EnterNewScene(String entranceName)
    {
        if (removePlayerAndSetInstancesOnSceneLoad)
        {
            DestroySetInstances();
        }

        Door[] doors = FindObjectsOfType<Door>();
        Door myDoor = null;
        // The name is lowercased before the comparison, so a door matches only if its myName
        // equals that lowercase text.
        entranceName = entranceName.ToLower();
        if (doors.Length != 0)
        {
            for (int i = 0; i < doors.Length; i++)
            {
                if (doors[i].myName == (entranceName))
                {
                    print("Found Door " + entranceName + " at " + doors[i].transform.position);
                    transform.position = doors[i].transform.position;
                    myDoor = doors[i];
                    if (myDoor.ExitDoorBy == Door.DoorType.jump)
                    {
                        // Jump doors wait transitionInTimeJump / 50 seconds and every other door
                        // waits transitionInTime / 50. The return skips the fallback below.
                        StartCoroutine(SceneEnter(transitionInTimeJump / 50f, myDoor.ExitDoorBy));
                    }
                    else
                    {
                        StartCoroutine(SceneEnter(transitionInTime / 50f, myDoor.ExitDoorBy));
                    }
                    return;
                }
            }
            // With no match, the player goes to the first door FindObjectsOfType returned.
            print("door named " + entranceName + " was not found, sending player to door " + doors[0].name);
            transform.position = doors[0].transform.position;
            myDoor = doors[0];
            StartCoroutine(SceneEnter(transitionInTime / 50f, myDoor.ExitDoorBy));
        }
        else
        {
            print("No doors in next scene! What the hell man?!");
        }
    }
    private IEnumerator SceneEnter(float entranceTime, Door.DoorType entranceType)
    {
        // Clears the fade and then scripts the entrance through movementAxis, which the normal
        // movement code acts on while input is refused.
        UIManagerPrototype.UIManInstance.screenFade.SetBool("visible", false);
        if (entranceType == Door.DoorType.walkRight)
        {
            input.movementAxis = new Vector2(1, 0);
            yield return new WaitForSeconds(entranceTime);
            EnterScene.Invoke();
        }
        else if (entranceType == Door.DoorType.walkLeft)
        {
            input.movementAxis = new Vector2(-1, 0);
            yield return new WaitForSeconds(entranceTime);
            EnterScene.Invoke();
        }
        else
        {
            input.movementAxis = Vector2.zero;
            if (entranceType == Door.DoorType.jump)
            {
                // A jump entrance spends half the time pushing up and half moving toward the
                // current facing.
                input.movementAxis = new Vector2(0, 1);
                yield return new WaitForSeconds(entranceTime / 2f);
                if (facingRight)
                {
                    input.movementAxis = new Vector2(1, 0);
                }
                else
                {
                    input.movementAxis = new Vector2(-1, 0);
                }
                yield return new WaitForSeconds(entranceTime / 2f);
                EnterScene.Invoke();
            }
            else if (entranceType == Door.DoorType.wakeUp)
            {
                // A wake-up entrance lies the player down and fires EnterScene after the wait. It
                // then blocks until interact is held before the player stands.
                input.movementAxis = Vector2.zero;
                pState.lyingDown = true;
                print("WAKE UP");
                yield return new WaitForSeconds(entranceTime);
                EnterScene.Invoke();
                yield return new WaitUntil(()=>input.interactHeld);
                print("I'M AWAKE");
                pState.lyingDown = false;
            }
            else
            {
                yield return new WaitForSeconds(entranceTime);

                EnterScene.Invoke();
            }

        }
        // Runs after every entrance type, so transitioning is cleared only here.
        EndTransiton(entranceType);
    }

    private void EndJump()
    {
        jumping = false;
        // Cuts upward velocity to 0 so a released jump stops rising at once. It is skipped during
        // transitions and wall climbs so scripted and climb rises continue.
        if (rb.velocity.y > 0 && !pState.transitioning && !pState.wallClimbing)
        {
            rb.velocity = new Vector2(rb.velocity.x, 0);
        }
    }
    private void EndWallJump()
    {
        wallJumping = false;

        if (rb.velocity.y > 0 && !pState.transitioning)
        {
            rb.velocity = new Vector2(rb.velocity.x, 0);
        }
    }
    private void StartDash()
    {
        // Ground or air dash is chosen from the contact at the moment of starting and is not
        // re-checked during the dash.
        if (Grounded())
        {
            groundDashing = true;
            airDashing = false;
        }
        else
        {
            groundDashing = false;
            airDashing = true;
        }
        pState.momentumSkidding = false;
        canDash = false;
        stepsDashed = 0;

        // The cooldown starts now but counts down only after the dash ends.
        dashTemperature = DashCooldown;

        rb.gravityScale = 0f;
    }
    private void EndDash()
    {
        airDashing = false;
        groundDashing = false;
        rb.gravityScale = grabity;
        // With dash released, the player leaves momentum mode and stops dead. With it held,
        // momentum carries on from the dash speed.
        if (!input.dashHeld)
        {
            pState.momentumMode = false;
            rb.velocity = Vector2.zero;
        }
    }
    public void StartRecoilX(bool left)
    {
        // Restarts the recoil count, so a new hit during recoil extends it.
        recoilingXLeft = left;
        recoilingX = true;
        stepsRecoiledX = 0;
    }

    public void GiveCharge()
    {
        // Charge is clamped, so with maxCharge 10 and chargePerHit 3, four calls give 3, 6, 9, 10.
        // The heal starts only on the call that reaches max while health is below maxHealth.
        if(charge < maxCharge)
        {
            charge += chargePerHit;
            charge = Mathf.Clamp(charge, 0, maxCharge);
            if (charge == maxCharge && health != maxHealth)
            {
                StartCoroutine(ChargeHeal());
            }
        }
    }

    public void StartRecoilY(bool unused)
    {
        // Besides the upward recoil, this ends any jump, resets stepsJumped and restores canDash
        // if the dash cooldown has expired, even while airborne.
        recoilingY = true;
        stepsRecoiledY = 0;
        EndJump();
        stepsJumped = 0;
        canDash = dashTemperature <= 0;
    }

    void ParryReaction()
    {
        // A successful parry spawns a reaction effect and a counter slash, and restarts the
        // iFrames count with invulnerability. It also blocks new parries for parryEnd steps.
        Instantiate(parryReactEffect, transform.position, parryReactEffect.transform.rotation);
        GameObject parryReactInst = Instantiate(parryReactSlash, transform);
        parryReactInst.SetActive(true);
        parryReactInst.GetComponent<HitInstance>().SetupForPlayer(this);
        framesI = 0;
        invulnerable = true;
        parryTemperature = parryEnd;
        parrying = false;
    }

    void SpartaKick(bool right)
    {
        print("THIS IS SPARTAAAAAA");
        // Jumps framesQuickstepped to the end of the movement phase, so the quickstep goes
        // straight into end lag while the kick hitbox spawns.
        framesQuickstepped = quickstepFrames;
        activeKickAttack = Instantiate(KickAttack, transform);
        activeKickAttack.SetActive(true);
        HitInstance hitbox = activeKickAttack.GetComponent<HitInstance>();
        hitbox.direction = CombatData.AttackDirection.Left;
        if (facingRight)
        {
            hitbox.direction = CombatData.AttackDirection.Right;
        }
        hitbox.player = this;
    }

    public void TakeDamage (bool left, int damage, bool fromHazard = false)
    {
        inMenu = false;
        // Only a non-hazard hit can be parried, and only inside the active window. Hits during
        // warmup or end lag fall through to damage with the parry still running, while a hazard
        // hit cancels the parry.
        if(parrying && !fromHazard)
        {
            if(parryProgress > parryWarmup && parryProgress <= parryWarmup + parryActive)
            {
                print("Parry successful");
                ParryReaction();
                return;
            }
        }
        else { parrying = false; }
        // Normal hits need the player not stunned, not invulnerable and not in a transition.
        // Hazards ignore invulnerability but still wait out an active hitstun.
        if (!(hitStunned || invulnerable || specialInvuln) || (fromHazard && !hitStunned))
        {
            health -= damage;
            UIManagerPrototype.UIManInstance.DamageUIAnim();
            if (health > 0)
            {
                StartHitstun(left, fromHazard);
                // The flash lasts iFrames plus hitstun converted to steps. With the defaults at
                // 0.02 s per step: 20 + RoundToInt(7.5) = 20 + 8 = 28.
                FlashColor.CreateFlashColor(spriteRenderer, 5, iFrames + Mathf.RoundToInt(hitstunTime / Time.fixedDeltaTime), Color.blue);
            }
            else if (!isDead)
            {
                GameManager.instance.OnPlayerDeath(transform.position, SceneManager.GetActiveScene().name);
                GameManager.instance.data.currency = currencyAmount;
                isDead = true;
            }
        }
    }
    private void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // After a death, the next real scene load (not "loadingscene") runs Init with a health
        // reset and clears isDead.
        if (isDead && (scene.name.ToLower() != "loadingscene"))
        {
            Init(true);
            isDead = false;
        }
        string deathScene = GameManager.instance.data.lastDeathScene;
        if ((deathScene != null) && (deathScene != ""))
        {
            // A corpse is spawned at the saved death position whenever the active scene is the
            // recorded death scene.
            if (deathScene == SceneManager.GetActiveScene().name)
            {
                Instantiate(corpse, GameManager.instance.data.lastDeathPosition, Quaternion.identity);
            }
        }
    }

    public void StartHitstun(bool left, bool fromHazard)
    {
        // A running hitstun is not restarted by normal hits, but a hazard can start a second
        // HitStun over it.
        if (hitStunned == false || fromHazard)
        {
            hitStunnedRight = !left;
            StartCoroutine(HitStun(fromHazard));
        }
    }
    private void EndOfHitstun(bool fromHazard)
    {
        // Taking damage empties any charge. A hitFlash instance lives for hitFlashDuration × 50
        // steps.
        if (charge != 0)
        {
            charge = 0;
            Instantiate(hitFlash, transform.position, Quaternion.identity, transform).GetComponent<HitInstance>().duration = Mathf.RoundToInt(hitFlashDuration * 50);
        }
        StartCoroutine(EndHitstunIEnum());
        invulnerable = true;
    }

    public void ToggleBench(Bench bench)
    {
        print("Toggling bench " + bench.name + " start onBench " + onBench);
        // Ignored while already walking to a bench. Otherwise it leaves the current bench or
        // starts walking to this one.
        if (!goingToBench)
        {
            if (onBench)
            {
                LeaveBench();
            }
            else
            {
                StartBenching(bench);
            }
        }
    }
    public void StartBenching(Bench bench)
    {
        currentBench = bench;
        // sitSpot is an offset from the bench's position.
        benchSpot = bench.sitSpot + (Vector2)bench.transform.position;
        goingToBench = true;
    }

    public void SitOnBench()
    {
        onBench = true;
        goingToBench = false;
        health = maxHealth;
        Instantiate(Resources.Load<GameObject>("SitEffect"), transform.position, Quaternion.identity);
        // Freezes all movement while seated. LeaveBench restores only the rotation freeze.
        rb.constraints = RigidbodyConstraints2D.FreezeAll;
        if (GameManager.instance != null)
        {
            GameManager.instance.data.currentSaveScene = SceneManager.GetActiveScene().name;
            // Saving a null door makes Init place the player at a bench when the game loads in
            // this scene.
            GameManager.instance.data.currentSaveDoor = null;
            GameManager.instance.data.currency = currencyAmount;
            GameManager.instance.data.hasWallJump = hasWallJump;
            GameManager.instance.data.hasDash = hasDash;
            GameManager.instance.SaveGame();
        }
    }
    public void LeaveBench()
    {
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;

        currentBench = null;
        onBench = false;
        goingToBench = false;
    }

    public void StartInteracting(Interactable target)
    {
        interactTarget = target;
        interacting = false;
        this.interactLocation = target.transform.position;
        target.usedByPlayer = true;
        // The side is fixed now and decides which way FixedUpdate walks the player toward the
        // target.
        onLeftOfInteractible = transform.position.x < interactLocation.x;
        movingToInteract = true;
    }
    public void EndInteraction(Interactable target)
    {
        interacting = false;
        target.EndInteraction();
        movingToInteract = false;
        // If a different target is ended, interactTarget keeps its old value and only messages are
        // printed.
        if (interactTarget != target)
        {
            print("Stopping interaction with a target that is likely not being interacted with.");
            print("Something is fishy here...");
        }
        else
        {
            interactTarget = null;
        }
    }

    private IEnumerator HitStun(bool fromHazard)
    {
        // Setting framesI to iFrames stops FixedUpdate's count, so invulnerability lasts through
        // the whole stun and freeze. EndHitstunIEnum sets it to 0 to start the real iFrames count.
        framesI = iFrames;
        invulnerable = true;
        hitStunned = true;
        TimeMaster.instance.SlowTimeFor(hitstunFreezeTime, 0);

        yield return new WaitForSeconds(hitstunTime);
        hitStunned = false;
        if (fromHazard)
        {
            // A hazard hit moves the player to the last hazard respawn point when the stun ends.
            transform.position = hazardRespawnPoint;
        }
        EndOfHitstun(fromHazard);

    }

    private IEnumerator EndHitstunIEnum()
    {
        // The existing constraints are restored afterwards. Invulnerability then runs another
        // iFrames steps, so the defaults give 0.15 s of stun, 0.5 s frozen and 20 more steps.
        RigidbodyConstraints2D originalConstraints = rb.constraints;
        rb.constraints = RigidbodyConstraints2D.FreezeAll;
        yield return new WaitForSeconds(hitFlashDuration);
        rb.constraints = originalConstraints;
        invulnerable = true;
        framesI = 0;
    }

    private IEnumerator ChargeHeal()
    {
        UIManagerPrototype.UIManInstance.HealUIAnimStart();
        // Waits one end of frame after starting the heal animation, then waits the length of the
        // wheel animator's current state before applying the heal.
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(UIManagerPrototype.UIManInstance.wheelAnim.GetCurrentAnimatorStateInfo(0).length);
        UIManagerPrototype.UIManInstance.HealUIAnimEnd();
        charge = 0;
        // The heal adds exactly one health, clamped to maxHealth, and uses up the whole charge.
        health += 1;
        health = Mathf.Clamp(health, 0, maxHealth);
    }




    // Collision
    public bool Grounded()
    {
        // Three linecasts from the offset point: one straight, and two leaning groundSize.x to
        // each side. Any hit on groundLayer counts as grounded.
        Vector2 startPos = (Vector2)transform.position + groundOffset;
        Vector2 endPos = (Vector2)transform.position + groundOffset + new Vector2(0, groundSize.y);

        bool c = Physics2D.Linecast(startPos, endPos, groundLayer);
        bool c1 = Physics2D.Linecast(startPos, endPos + new Vector2(groundSize.x, 0), groundLayer);
        bool c2 = Physics2D.Linecast(startPos, endPos + new Vector2(-groundSize.x, 0), groundLayer);

        if (c || c2 || c1)
            return true;
        return false;
    }
    public bool Roofed()
    {
        // Same three-line fan as Grounded, using the roof offset and size.
        Vector2 startPos = (Vector2)transform.position + roofOffset;
        Vector2 endPos = (Vector2)transform.position + roofOffset + new Vector2(0, roofSize.y);

        bool c = Physics2D.Linecast(startPos, endPos, groundLayer);
        bool c1 = Physics2D.Linecast(startPos, endPos + new Vector2(roofSize.x, 0), groundLayer);
        bool c2 = Physics2D.Linecast(startPos, endPos + new Vector2(-roofSize.x, 0), groundLayer);

        if (c || c2 || c1)
            return true;
        return false;
    }
    public bool OnWall()
    {
        Vector2 startPos = (Vector2)transform.position + wallOffset;
        Vector2 endPos = (Vector2)transform.position + wallOffset + new Vector2(wallSize.x, 0);
        bool c2 = Physics2D.Linecast(startPos, endPos, mapLayer);
        bool c3 = Physics2D.Linecast(startPos, endPos + new Vector2(0, wallSize.y), mapLayer);
        bool c4 = Physics2D.Linecast(startPos, endPos + new Vector2(0, -wallSize.y), mapLayer);
        // Also returns true for a left wall, so callers test OnWallLeft first to tell the sides
        // apart.
        if (c2 || c4 || c3 || OnWallLeft())
            return true;
        return false;
    }

    public bool OnWallLeft()
    {
        // Mirrors OnWall's casts by negating wallOffset.x and wallSize.x.
        Vector2 startPos = (Vector2)transform.position + new Vector2(-wallOffset.x, wallOffset.y);
        Vector2 endPos = (Vector2)transform.position + new Vector2(-wallOffset.x, wallOffset.y) + new Vector2(-wallSize.x, 0);
        bool c2 = Physics2D.Linecast(startPos, endPos, mapLayer);
        bool c3 = Physics2D.Linecast(startPos, endPos + new Vector2(0, wallSize.y), mapLayer);
        bool c4 = Physics2D.Linecast(startPos, endPos + new Vector2(0, -wallSize.y), mapLayer);

        if (c2 || c4 || c3)
            return true;
        return false;
    }
    public bool ReallyFacingRight()
    {
        // Reads facing from the applied scale rather than facingRight, which can differ until
        // FaceDirection runs.
        return transform.localScale.x > 0;
    }

    void OnDrawGizmos()
    {
        // Draws the cast lines in the editor. The blink line always points diagonally up-right at
        // blinkDistance, whatever the facing.
        Gizmos.color = Color.red;

        //grounded
        Gizmos.DrawLine((Vector2)transform.position + groundOffset, (Vector2)transform.position + groundOffset + new Vector2(0, groundSize.y));
        Gizmos.DrawLine((Vector2)transform.position + groundOffset + new Vector2(groundSize.x, 0), (Vector2)transform.position + groundOffset + new Vector2(groundSize.x, groundSize.y));
        Gizmos.DrawLine((Vector2)transform.position + groundOffset + new Vector2(-groundSize.x, 0), (Vector2)transform.position + groundOffset + new Vector2(-groundSize.x, groundSize.y));
        //wall
        Gizmos.DrawLine((Vector2)transform.position + wallOffset, (Vector2)transform.position + wallOffset + new Vector2(wallSize.x, 0));
        Gizmos.DrawLine((Vector2)transform.position + wallOffset + new Vector2(0, wallSize.y), (Vector2)transform.position + wallOffset + new Vector2(wallSize.x, wallSize.y));
        Gizmos.DrawLine((Vector2)transform.position + wallOffset + new Vector2(0, -wallSize.y), (Vector2)transform.position + wallOffset + new Vector2(wallSize.x, -wallSize.y));
        //other wall
        Gizmos.DrawLine((Vector2)transform.position + new Vector2(-wallOffset.x, 0), (Vector2)transform.position + new Vector2(-wallOffset.x, 0) + new Vector2(-wallSize.x, 0));
        Gizmos.DrawLine((Vector2)transform.position + new Vector2(-wallOffset.x, wallOffset.y) + new Vector2(0, wallSize.y), (Vector2)transform.position + new Vector2(-wallOffset.x, wallOffset.y) + new Vector2(-wallSize.x, wallSize.y));
        Gizmos.DrawLine((Vector2)transform.position + new Vector2(-wallOffset.x, wallOffset.y) + new Vector2(0, -wallSize.y), (Vector2)transform.position + new Vector2(-wallOffset.x, -wallOffset.y) + new Vector2(-wallSize.x, -wallSize.y));
        //roof
        Gizmos.DrawLine((Vector2)transform.position + roofOffset, (Vector2)transform.position + roofOffset + new Vector2(0, roofSize.y));
        Gizmos.DrawLine((Vector2)transform.position + roofOffset + new Vector2(roofSize.x, 0), (Vector2)transform.position + roofOffset + new Vector2(roofSize.x, roofSize.y));
        Gizmos.DrawLine((Vector2)transform.position + roofOffset + new Vector2(-roofSize.x, 0), (Vector2)transform.position + roofOffset + new Vector2(-roofSize.x, roofSize.y));
        //blink
        Gizmos.DrawLine(transform.position, (Vector2)transform.position + new Vector2(0.7071f, 0.7071f)*blinkDistance);
    }
}
