/*
 * Drives the player character through a per-frame state machine: falling, standing and rolling,
 * walking to a tapped point, shooting the tongue, zipping toward or swinging from an anchor,
 * waiting in a cannon, catching bugs or paint, and dying. Update reads ChamInput taps, runs the
 * branch for iState, builds newPosition, and applies it at the end with z fixed; LateUpdate then
 * pins the tongue tip, clamps x to the camera bounds and drops off anchors that leave the view. A
 * tongue shot spans several frames: ShootTongue starts an animation, TongueUpdate sets launched on
 * a set frame, and CheckLaunchedTongue probes along the tongue to attach through AttachToAnchor,
 * catch through CatchBug, or end the shot. ReleaseTongue is the shared exit from an anchor: it
 * clears anchor, launched and stuckTo, and updates the static lotus and fling counters. Gravity is
 * added by hand while grounded is false, and the fling preview dots use the same 735.75 constant.
 */
using UnityEngine;

public class Swing : MonoBehaviour, IPausable
{
    #region members
    public enum State
    {
        SWING,
        FALL,
        FALL_LEFT,
        FALL_RIGHT,
        ZIPTO,
        STATIONARY,
        CATCH_BUG,
        WALK,
        DEAD,
        AWAIT_LAUNCH,
    }

    enum GroundNormal
    {
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    /// <summary>
    /// Starts in FALL, so the first frames drop the character until the FALL branch's downward ray
    /// finds ground; Start forces FALL again after its Stationary call.
    /// </summary>
    State iState = State.FALL;

    /// <summary>
    /// Zip progress: 0 at launchPosition, and reaching 1 ends ZIPTO. Update advances it at a rate
    /// chosen by groundNormal, and AttachToAnchor presets it for fling anchors so a close fling
    /// starts partway along.
    /// </summary>
    private float t;

    private const float WALK_SPEED = 300.0f;

    private const float RADIUS = 160.0f;
    private const float SWING_LOW = 0.3926991f;
    private const float SWING_HIGH = 2.7488937f;

    private const float SPEED_MULTIPLIER = 0.75f;
    /// <summary>
    /// Start point of a zip, taken when ZipTo enters ZIPTO as the body position plus the tongue's
    /// local offset; SideLatch and both ZipToPart1 curves run from here to the anchor.
    /// </summary>
    Vector3 launchPosition = Vector3.zero;

    private const float MIN_ROLL_SPEED = 50f;

    private const float ROLL_SPEED_DECREASE = 500;

    private const float SQUINT_MIN = 3, SQUINT_MAX = 5;

    /// <summary>
    /// Seconds spent swinging on a PLUIS or HELICOPTER anchor, reset when ZipTo starts a swing.
    /// Past 0.5 the SWING branch lets go once a wall or the ground below is touched.
    /// </summary>
    private float collisionTimer = 0f;

    private const float ROLL_SPEED = 300f;

    private const float EXTRA_ROLL_AT = 580f;

    /// <summary>
    /// Layer mask with only bit 8 set, which is GROUND_LAYER, so raycasts given this mask see
    /// ground colliders only.
    /// </summary>
    private const int GROUND_MASK = 1 << 8;
    private const int GROUND_LAYER = 8, HARMFUL_LAYER = 10, LETHAL_LAYER = 12, BUG_LAYER = 13;

    /// <summary>
    /// Static mirror of iState == DEAD, refreshed at the top of every Update even while paused;
    /// Awake resets it because static fields keep their value across scene loads.
    /// </summary>
    public static bool Dead = false;

    /// <summary>
    /// Cleared in Start and set by ReleaseTongue whenever the matching counter below goes up.
    /// </summary>
    public static bool blossomAchievementChanged = false, flingAchievementChanged = false;
    /// <summary>
    /// -1 means no value yet. ReleaseTongue raises it to 0 on first use, then adds one for each
    /// release from a LOTUS anchor, stopping at 100; fling does the same for FLING anchors.
    /// </summary>
    public static int blossom = -1;
    public static int fling = -1;
    private const int NUM_TRAIL_DOTS = 9;

	public ParticleSystem walkParticle, LandParticle, DustParticle, rollParticle,DoornParticle;
    public AudioSource voice;	

    #region (ignore) private
    float checkDist = 0.0f;
    /// <summary>
    /// Point the tongue aims at or is fixed to. Null means none, and that gates the release block
    /// in Update, the tongue tip in LateUpdate and the probe in CheckLaunchedTongue.
    /// </summary>
    Vector3? anchor;
    AnchorPoint flowerHit;
    Vector3 offset;
    /// <summary>
    /// Set on the tongue-out frame in TongueUpdate and cleared when the tongue retracts, when it
    /// hits ground in CheckLaunchedTongue, or when ReleaseTongue runs. While set, the FALL branch
    /// skips its landing ray and standing taps cannot shoot again.
    /// </summary>
    bool launched = false;
    Collider mCollider;
    public Object walkObject;
    GameObject walkCursor;
    public TronTrail trail;
    Renderer trailRenderer;
    Transform tongueTransform;
    Vector3 anchorPosition;
    AnchorPoint.AnchorType anchorType;
    PackedSprite chamSprite;
    Tongue tongue;
    RopeSim ropeScript;
    Chameleon chamScript;
    Eatable caughtBug;
    /// <summary>
    /// Queued by the release block in Update and consumed in the first later frame in which the
    /// tongue is hidden, where ShootTongue(true) fires and autoAttach is aimed at the tapped
    /// anchor.
    /// </summary>
    bool airShotNextFrame;
    /// <summary>
    /// Seconds since the current anchor was grabbed, reset in AttachToAnchor; the release block
    /// ignores a tap on that same anchor until it passes 0.5.
    /// </summary>
    float stuckTimer = 0f;
    GroundNormal groundNormal;
    GroundRect sittingOn;
    internal AnchorPoint stuckTo;
    AnchorPoint anchorToAttachTo;
    CameraFollow cameraFollowing;
    float diagonal;
    BugSpawn bug;
    /// <summary>
    /// When set, the next CheckLaunchedTongue that sees launched true attaches to autoAttachTo at
    /// once without probing, or catches the bug when autoAttachTo is null.
    /// </summary>
    bool autoAttach = false;
    AnchorPoint autoAttachTo;
    /// <summary>
    /// Turns true in the stationary height clamp and false in AttachToAnchor and Die; while false,
    /// Update adds gravity to the vertical velocity each frame.
    /// </summary>
    bool grounded;
    float fallTimer = 0.0f;
    bool yelled;
    bool whooshed;
    /// <summary>
    /// Counts each change from FALL into STATIONARY made by Stationary; reset in Awake.
    /// </summary>
    public static int landed = 0;
    bool shotTongue;
    Vector3 launchVelocity;
    AnchorPoint launchAnchor;
    AudioClip bugEat;
    /// <summary>
    /// Start sets this to 450 and SPEED to 20000; CheckLaunchedTongue grows its probe by SPEED
    /// units per second up to twice MAX_DIST, 900 units.
    /// </summary>
    float MAX_DIST = 300f;
    float SPEED = 15000f;
    int munchin;
    float airTimer = 0.0f;
    bool airTime;
    Vector3 launchDir = Vector3.right;
    Vector3 walkTarget, walkCursorTarget;
    Vector3 walkDirection;
    bool eatingBug;
    Vector3 oldVelocity = Vector3.zero;
    int rollCount;
    bool shouldCheckForBug = false;
    bool goingToEatBug = false;
    float returnAngle;
    Vector3 launchedPos;
    Vector3 launchedVel;
    #endregion

    #endregion

    #region Properties
    public State GetState
    {
        get
        {
            return iState;
        }
    }

    public GameObject WalkCursor
    {
        get
        {
            return walkCursor;
        }
    }

    public Transform TongueTransform
    {
        get
        {
            return tongueTransform;
        }
    }

    public GroundRect SittingOn
    {
        get
        {
            return sittingOn;
        }
    }

    #endregion

    #region Functions

    /// <summary>
    /// Resets the statics for a new scene and caches the trail renderer that Update turns on and
    /// off.
    /// </summary>
    void Awake()
    {
        Dead = false;
        trailRenderer = trail.renderer;
        walkParticle.enableEmission = false;
    	landed=0;
    }

    /// <summary>
    /// Finds the components the state machine uses, creates the hidden walk cursor and, when
    /// needed, the fling preview dots, then registers for pausing. cameraFollowing and chamSprite
    /// must be assigned before the Stationary call, which uses both.
    /// </summary>
    void Start()
    {
        blossomAchievementChanged = false;
        flingAchievementChanged = false;
        walkCursor = Instantiate(walkObject) as GameObject;
        walkCursor.active = false;
        tongueTransform = GetComponentInChildren<Tongue>().transform;
        cameraFollowing = FindObjectOfType(typeof(CameraFollow)) as CameraFollow;
        tongue = GetComponentInChildren<Tongue>();
        chamSprite = GetComponentInChildren<PackedSprite>();
        chamScript = GetComponent<Chameleon>();
        MAX_DIST = 450f;
        SPEED = 20000f;

        ropeScript = GetComponent<RopeSim>();
        // Runs after a quarter second, once the character has had time to settle on the floor, to
        // adopt that floor's color and set sittingOn.
        Invoke("ChangeToFloorColor", 0.25f);
        mCollider = GetComponentInChildren<Collider>();

        // The box width times the square root of two: a width of 60 gives about 84.9.
        diagonal = (mCollider as BoxCollider).bounds.size.x;
        diagonal = Mathf.Sqrt(2 * diagonal * diagonal);
        // bug is still unassigned here, so the CheckForBug inside Stationary returns false; the
        // FALL state set next makes the character drop until the landing ray sees ground.
        Stationary();
        iState = State.FALL;
        bug = FindObjectOfType(typeof(BugSpawn)) as BugSpawn;

        // The nine preview dots are built only if the level has at least one FLING anchor, and
        // only once thanks to the null check and break; they start hidden and Update shows them
        // while aiming a cannon.
        foreach (AnchorPoint anchorPoint in FindObjectsOfType(typeof(AnchorPoint)))
        {
            if (anchorPoint.type == AnchorPoint.AnchorType.FLING && trailDots == null)
            {
                trailDots = new Sprite[NUM_TRAIL_DOTS];
                Object pagedot = Resources.Load("prefabs/ingamepagedot");
                for (int i = 0; i < trailDots.Length; i++)
                {
                    GameObject dotObject = Instantiate(pagedot) as GameObject;
                    trailDots[i] = dotObject.GetComponent<Sprite>();
                }
                for (int i = 0; i < trailDots.Length; i++)
                {
                    trailDots[i].gameObject.active = false;
                }
                pagedot = new Object();
                pagedot = null;
                break;
            }
        }
        // Registers Squint with TimerManager, using SQUINT_MIN and SQUINT_MAX as its 3 and 5
        // bounds.
        TimerManager.Create(Squint, SQUINT_MIN, SQUINT_MAX, true, true);
        Register();
    }

    /// <summary>
    /// Plays the alert voice and squint animation only while standing idle at animation index 0
    /// with no bug about to be or being eaten.
    /// </summary>
    void Squint()
    {
        if (iState == State.STATIONARY && !eatingBug && chamSprite.CurAnimIndex == 0 && !goingToEatBug)
        {
            AudioManager.Play(voice, AudioManager.SFX.VOICE_ALERT,0.25f);
            chamSprite.PlayAnim("Squint");
        }
    }

    /// <summary>
    /// Turns the sprite about z so its up axis points from the tongue base to the anchor; nothing
    /// happens while anchor is null.
    /// </summary>
    private void LookAtAnchor()
    {
        if (anchor != null)
        {
            Vector3 difference = anchor.Value - tongueTransform.position;
            chamSprite.transform.localRotation =
                Quaternion.Euler(0, 0, MathUtils.AbsoluteAngleBetween(Vector3.up, difference.normalized));
        }
    }

    /// <summary>
    /// Starts a tongue shot animation and hooks TongueUpdate to its frames; the tongue itself
    /// appears later, on the frame TongueUpdate waits for. The branch taken depends on iState, not
    /// on the argument.
    /// </summary>
    void ShootTongue(bool fromAir)
    {
        chamSprite.SetAnimFrameDelegate(TongueUpdate);
        if (iState == State.STATIONARY)
        {
            Vector3 stopVelocity = rigidbody.velocity;
            stopVelocity.x = 0.0f;
            rigidbody.velocity = stopVelocity;
            // A normalized x beyond 0.707 means the aim is more than 45 degrees from straight up,
            // which picks the low shot; steeper aims pick the lick.
            if (Mathf.Abs(launchDir.normalized.x) > 0.707)
            {
                chamSprite.PlayAnim("Lowshot");                
            }
            else
            {
                chamSprite.PlayAnim("Lick");
            }

            // A 180 degree turn about y mirrors the sprite to face left; aiming right restores 0.
            if (launchDir.x < 0) {
                var euler = chamSprite.transform.localRotation.eulerAngles;

                euler.y = 180;

                chamSprite.transform.localRotation = Quaternion.Euler(euler);
            }
            else {
                var euler = chamSprite.transform.localRotation.eulerAngles;

                euler.y = 0;

                chamSprite.transform.localRotation = Quaternion.Euler(euler);
            }
        }
        else
        {
            // In the air the sprite is unmirrored and rotated to the aim direction, and the shot
            // sounds play now; ground shots play them from TongueUpdate on the release frame.
            var euler = chamSprite.transform.localRotation.eulerAngles;

            euler.y = 0;

            chamSprite.transform.localRotation = Quaternion.Euler(euler);

            chamSprite.PlayAnim("Airshot");
            chamSprite.transform.localRotation = Quaternion.identity;
            chamSprite.transform.Rotate(0, 0, MathUtils.AbsoluteAngleBetween(Vector3.up, launchDir.normalized));

            AudioManager.Play(AudioManager.SFX.FLOWER_DUD, 1f);
            AudioManager.Play(audio, AudioManager.SFX.TONG_SCHIET2, 0.5f, 0.25f, true);
        }
        shotTongue = true;
    }

    /// <summary>
    /// Frame callback for the shot animations. On the release frame it aims the tongue along
    /// launchDir, shows it, sets launched so CheckLaunchedTongue starts probing, and unhooks
    /// itself.
    /// </summary>
    void TongueUpdate(SpriteBase sprite, int frame)
    {
        // Release frame per animation: 10 for Lick and Lowshot, 3 for Airshot; any other animation
        // name keeps 0.
        int tongFrame = 0;
        switch (chamSprite.animations[chamSprite.CurAnimIndex].name)
        {
            case "Lick": tongFrame = 10; break;
            case "Airshot": tongFrame = 3; break;
            
            case "Lowshot": tongFrame = 10; break;
        }

        if (frame == tongFrame)
        {
            tongueTransform.localRotation = Quaternion.identity;
            tongueTransform.Rotate(0, 0, MathUtils.AbsoluteAngleBetween(Vector3.up, launchDir));
            launched = true;
            tongue.Show();
            chamSprite.SetAnimFrameDelegate(null);
            shotTongue = false;

            // Airshot already played these sounds in ShootTongue, so only the ground shots play
            // them here.
            if (chamSprite.animations[chamSprite.CurAnimIndex].name != "Airshot")
            {
                AudioManager.Play(AudioManager.SFX.FLOWER_DUD, 1f);
                AudioManager.Play(audio, AudioManager.SFX.TONG_SCHIET2, 0.5f, 0.25f, true);
            }
        }
    }

    /// <summary>
    /// Parks the character in a cannon anchor: the sprite and tongue are hidden and motion stops,
    /// but anchor stays set so the release block in Update can still fire Launch.
    /// </summary>
    private void AwaitLaunch(AnchorPoint anchor)
    {
        iState = State.AWAIT_LAUNCH;
        chamSprite.gameObject.SetActiveRecursively(false);
        tongue.Hide();
        stuckTo.ActivateCannon();
        // The speed at arrival is stored because Launch and UpdateTrail reuse its magnitude for
        // the shot out of the cannon.
        launchVelocity = rigidbody.velocity;
        rigidbody.velocity = Vector3.zero;

        launchAnchor = anchor;
    }

    /// <summary>
    /// Fires the character out of the cannon toward the cursor at the stored arrival speed.
    /// Example: arrival velocity (300, 400) has magnitude 500, so a cursor straight above gives (0,
    /// 500).
    /// </summary>
    public void Launch()
    {
        AudioManager.Play(audio, AudioManager.SFX.CANNON_LAUNCH);
        ReleaseTongue();

        Vector3 cursorPos = ChamInput.MousePosition;
        cursorPos.z = transform.position.z;

        Vector3 direction = (cursorPos - transform.position).normalized;

        rigidbody.velocity = direction * launchVelocity.magnitude;
        chamSprite.gameObject.SetActiveRecursively(true);

        chamSprite.PlayAnim("Jump");

        iState = State.FALL;
    }

    /// <summary>
    /// Chooses, after a grab, between swinging at once and zipping toward the anchor. Standing
    /// leaves the current ground through Departed before either.
    /// </summary>
    private void ZipTo()
    {
        // Die sets the same ignore.
        Physics.IgnoreLayerCollision(GROUND_LAYER, 11, true);
        if (iState == State.STATIONARY)
        {
            if(sittingOn){
                sittingOn.Departed();
            }
            sittingOn = null;
        }
        // Anchors of the five listed types always swing. Any other type swings only when the
        // tongue is within 320 units and the character is not standing, and a FLING never does, so
        // it zips.
        if (Vector3.Distance(tongueTransform.position, anchor.Value) < 320f && iState != State.STATIONARY && anchorType != AnchorPoint.AnchorType.FLING || (anchorType == AnchorPoint.AnchorType.SWING || anchorType == AnchorPoint.AnchorType.OLD || anchorType == AnchorPoint.AnchorType.LOTUS || anchorType == AnchorPoint.AnchorType.PLUIS || anchorType == AnchorPoint.AnchorType.HELICOPTER))
        {
            tongue.ShouldSlack = true;
            ropeScript.Enable(anchor.Value);

            // The push points from the tongue toward the anchor at 250 units, with y made
            // non-negative. Example: anchor offset (-300, 400) gives (-150, 200).
            Vector3 launchVel = -(tongueTransform.position - anchor.Value).normalized * 250f;
            if (launchVel.y < 0f)
            {
                launchVel.y *= -1f;
            }
            collisionTimer = 0f;
            ropeScript.accelerateSwing = anchorType == AnchorPoint.AnchorType.LOTUS; //if this is a lotus flower, make it accelerateSwing
            iState = State.SWING;
            stuckTo.Hit(launchVel);
        }
        else
        {
            // Zipping restarts t and records the start point that the zip curves run from.
            t = 0f;
            launchPosition = transform.position + tongueTransform.localPosition;
            iState = State.ZIPTO;
        }
    }

    /// <summary>
    /// Runs one frame of the state machine: housekeeping for the tongue and effects, the branch for
    /// iState, then the shared tap-to-release block, and finally writes newPosition with z fixed at
    /// -5.
    /// </summary>
    void Update()
    {
        // Set before the pause check so Dead is correct even while paused.
        Dead = iState == State.DEAD;
        if (OptionsMenuInGame.Paused)
        {
            return;
        }
        trail.trailActive = iState == State.SWING || iState == State.FALL;
        trailRenderer.enabled = trail.trailActive;

        walkParticle.enableEmission = (iState == State.WALK);
        rollParticle.enableEmission = chamSprite.CurAnimIndex == 12;


		// Hand-applied gravity of 735.75 units per second squared; UpdateTrail uses the same
		// constant so the preview matches the real arc.
		if (!grounded) {
			var fallVelocity = rigidbody.velocity;
			fallVelocity.y-=735.75f * Time.deltaTime;
			rigidbody.velocity = fallVelocity;
		}

        // A retracted visible tongue ends the shot; the idle animation is restored only when
        // standing.
        if (tongue.isVisible && tongue.retracted)
        {
            chamSprite.SetAnimFrameDelegate(null);
            if (iState == State.STATIONARY)
                chamSprite.PlayAnim("Idle");
            tongue.Hide();
            // The shot is over once the tongue is back (a miss hits no ground to end it).
            launched = false;
        }
        else if (!tongue.isVisible && airShotNextFrame)
        {
            // The queued air shot waits for a frame with the tongue hidden, then fires and
            // auto-attaches to whatever anchor ChamInput reports on that frame.
            ShootTongue(true);
            airShotNextFrame = false;
            autoAttach = true;
            autoAttachTo = ChamInput.AnchorHit;
        }

        // Slack is only wanted while swinging, so any other state turns it off.
        if (iState != State.SWING && tongue.ShouldSlack)
        {
            tongue.ShouldSlack = false;
        }

        // Each branch below edits this copy; branches that leave it alone keep the current
        // position.
        Vector3 newPosition = transform.position;

        switch (iState)
        {
            // In the cannon the body is pinned to the anchor's position at its own depth. While
            // the mouse is held the cannon turns toward the cursor and the preview dots are shown
            // and placed; releasing hides them.
            case State.AWAIT_LAUNCH:
                {
                    newPosition = launchAnchor.transform.position;
                    newPosition.z = transform.position.z;
                    rigidbody.velocity = Vector3.zero;
                    cameraFollowing.CalculateViewPositionStationary(false);

                    if (ChamInput.MouseDown && !cameraFollowing.ZoomedToMax)
                    {
                        Vector3 rotEulers = launchAnchor.transform.eulerAngles;
                        rotEulers.z = MathUtils.AbsoluteAngleBetween(Vector3.up, ChamInput.MousePosition - launchAnchor.transform.position);
                        launchAnchor.transform.eulerAngles = rotEulers;

                        if (!dotsVisible)
                        {
                            for (int i = 0; i < trailDots.Length; i++)
                            {
                                trailDots[i].gameObject.active = true;
                            }
                            dotsVisible = true;
                        }

                        UpdateTrail();
                    }
                    else
                    {
                        if (dotsVisible)
                        {
                            for (int i = 0; i < trailDots.Length; i++)
                            {
                                trailDots[i].gameObject.active = false;
                            }
                            dotsVisible = false;
                        }
                    }
                }
                break;

            case State.DEAD:
                break;
            // Walks toward walkTarget at WALK_SPEED, stopping on a bug, a new tap, passing the
            // target, or a ground collider within 35 units ahead.
            case State.WALK:
                {
                    // The cursor bobs between 0 and 20 units above its target; the absolute cosine
                    // at about 6.28 radians per second gives two bounces a second.
                    walkCursor.transform.position = walkCursorTarget + Vector3.up * Mathf.Abs(Mathf.Cos(Time.time * 6.28f) * 20.0f);

                    // A bug in reach stops the walk; Stationary then schedules or performs the
                    // eating.
                    if (CheckForBug())
                    {
                        walkCursor.active = false;
                        Stationary();
                        break;
                    }

                    // Example: at 300 units per second and 60 frames per second the body moves 5
                    // units a frame along walkDirection.
                    newPosition = transform.position + (walkDirection * (Time.deltaTime * WALK_SPEED));

                    float toWalkTarget = walkTarget.x - newPosition.x;
                    // A tap while walking either stops the walk, fires the tongue from standing at
                    // a shootable target, or starts a new walk toward the cursor.
                    if (ChamInput.MouseReleased && !HudManager.MenuActive && !cameraFollowing.ZoomedToMax)
                    {
                        if (ChamInput.CurrentAction == ChamInput.Action.NO_ACTION &&
                        (!ChamInput.AnchorHit ||
                        ChamInput.AnchorHit && !ChamInput.AnchorHit.JustTouched))
                        {
                            walkCursor.active = false;
                            Stationary();
                        }
                        else if (ChamInput.CurrentAction == ChamInput.Action.CANT_SHOOT ||
                            ChamInput.AnchorHit && ChamInput.AnchorHit.JustTouched ||
                            ChamInput.PaintHit && ChamInput.PaintHit.JustTouched)
                        {
                            if (!launched && !eatingBug)
                            {
                                walkCursor.active = false;
                                iState = State.STATIONARY;
                                LaunchTongue(ChamInput.AnchorPosition);
                            }
                        }
                        else
                        {
                            Walk();
                        }

                    }
                    else if ((toWalkTarget < 0.0f && walkDirection.x > 0.0f) || (toWalkTarget > 0.0f && walkDirection.x < 0.0f))
                    {
                        // toWalkTarget changing sign against walkDirection means the target was
                        // passed this frame, so the body snaps onto it and stands.
                        newPosition = walkTarget;
                        walkCursor.active = false;
                        Stationary();
                    }
                    else if (Physics.Raycast(transform.position, walkDirection, 35f, GROUND_MASK))
                    {
                        // A wall within 35 units ahead stops the walk in place.
                        newPosition = transform.position;
                        walkCursor.active = false;
                        Stationary();
                    }
                    cameraFollowing.CalculateViewPositionStationary(false);
                    break;
                }
            case State.CATCH_BUG:
                {
                    // Pulls the caught item toward the tongue base each frame and keeps anchor on
                    // it so LateUpdate draws the tongue to it.
                    if (caughtBug != null)
                    {
                        caughtBug.Pull(tongueTransform.position);
                        anchor = caughtBug.transform.position;
                        // At under 50 units the item is consumed: a BugSpawn ends the level
                        // through EatBug, while a Paint recolors the character and the game
                        // continues.
                        if (Vector3.Distance(tongueTransform.position, caughtBug.transform.position) < 50f)
                        {
                            if (caughtBug is BugSpawn)
                            {
                                EatBug();
                                Destroy(caughtBug.gameObject);
                                caughtBug = null;
                            }
                            else if (caughtBug is Paint)
                            {
                                // The static paint count drops by one before the pickup is
                                // destroyed.
                                Paint.numPaint--;
                                chamScript.SetColor((caughtBug as Paint).PaintColor);
                                AudioManager.Play(AudioManager.SFX.PAINT_PICKUP);
                                Destroy(caughtBug.gameObject);
                                caughtBug = null;
                                ReleaseTongue();
                                // bugEat is only loaded by EatBug, which ends the level.
                                if (AudioManager.Active)
                                    audio.PlayOneShot(bugEat = AudioManager.GetClip(AudioManager.SFX.WORM_VREET), 0.5f);
                                chamSprite.PlayAnim("Munchin");
                                // The state stays CATCH_BUG with caughtBug null for this second;
                                // StopMunching then returns to STATIONARY with the idle animation.
                                Invoke("StopMunching", 1f);
                            }
                        }
                    }
                    break;
                }
            case State.STATIONARY:
                {
                    // Handles standing and rolling: wall stops, roll slowdown, bug checks, taps to
                    // shoot or walk, and keeping the body on top of sittingOn. vel is a working
                    // copy written back to the rigidbody at several points.
                    var vel = rigidbody.velocity;
                    if (eatingBug)
                    {
                        vel.y = 0;
                        vel.x = 0;
                    }

                    // Horizontal motion is checked for a ground collider within 32.5 units; on a
                    // hit the body is placed 32.5 units back from the hit point and stops with a
                    // landing hop.
                    if (rigidbody.velocity.x != 0)
                    {
                        RaycastHit hit;
                        if (Physics.Raycast(transform.position, Vector3.right * (rigidbody.velocity.x < 0 ? -1 : 1), out hit, 32.5f, GROUND_MASK))
                        {
                            GroundRect ground = hit.collider.GetComponent<GroundRect>();
                            if (ground)
                            {
                                AudioManager.Play(audio, AudioManager.SFX.GROND_PLOF);
                                newPosition.x = hit.point.x + (rigidbody.velocity.x > 0 ? -1 : 1) * 32.5f;
                                PlayHop();
                                chamSprite.PlayAnim("Land");
                                vel.x = 0;

                                shouldCheckForBug = true;
                            }
                        }
                    }

                    // Once the idle animation is back, a scheduled bug eat turns the sprite toward
                    // the bug, plays the curious animation and fires ShootForBug 0.35 seconds
                    // later.
                    if (chamSprite.CurAnimIndex == 0 && goingToEatBug)
                    {
                        AudioManager.Play(voice, AudioManager.SFX.VOICE_CURIOUS, 0.25f);

                        Vector3 euler = chamSprite.transform.localRotation.eulerAngles;

                        if (bug.transform.position.x < transform.position.x)
                        {
                            euler.y = 180f;
                        }
                        else
                        {
                            euler.y = 0f;
                        }

                        chamSprite.transform.localRotation = Quaternion.Euler(euler);

                        chamSprite.PlayAnim("Curious");
                        Invoke("ShootForBug", 0.35f);
                    }

                    // While animation index 12 is playing, the body slows as it rolls and stops 25
                    // units short of either platform edge when moving toward it.
                    if (chamSprite.IsAnimating() && chamSprite.CurAnimIndex == 12)
                    {

                        // The platform spans its x position plus or minus localScaleX times 50;
                        // for localScaleX 4 that is 200 units each side.
                        float minPos = sittingOn.transform.position.x - sittingOn.localScaleX * 50f;
                        float maxPos = sittingOn.transform.position.x + sittingOn.localScaleX * 50f;

                        if (transform.position.x < minPos + 25f && vel.x < 0.0f)
                        {
                            PlayHop();
                            chamSprite.PlayAnim("Land");
                            vel.x = 0.0f;

                            shouldCheckForBug = true;
                        }
                        else if (transform.position.x > maxPos - 25f && vel.x > 0.0f)
                        {
                            PlayHop();
                            chamSprite.PlayAnim("Land");
                            vel.x = 0.0f;

                            shouldCheckForBug = true;
                        }
                        else
                        {
                            // Below MIN_ROLL_SPEED the roll ends with a landing hop, and the bug
                            // check is deferred until idle returns.
                            if (Mathf.Abs(vel.x) < MIN_ROLL_SPEED)
                            {
                                PlayHop();
                                chamSprite.PlayAnim("Land");
                                vel.x = 0;

                                shouldCheckForBug = true;
                            }
                            else
                            {
                                // Speed falls by 500 units per second toward zero without crossing
                                // it. Example: 300 becomes 200 after 0.2 seconds, and the roll
                                // ends once it is below 50.
                                vel.x = vel.x > 0.0f ? Mathf.Clamp(vel.x - Time.deltaTime * ROLL_SPEED_DECREASE, 0.0f, vel.x) : Mathf.Clamp(vel.x + Time.deltaTime * ROLL_SPEED_DECREASE, vel.x, 0.0f);
                            }
                        }
                    }
                    else if (!chamSprite.IsAnimating() && chamSprite.CurAnimIndex == 12 && Mathf.Abs(vel.x) > MIN_ROLL_SPEED)
                    {
                        // Index 12 still set but no longer animating with speed left means the
                        // roll animation restarts, with the body snapped to the platform top.
                        vel.y = 0;

                        newPosition.y = sittingOn.transform.position.y + (sittingOn.localScaleY * 50f) + 30;
                        chamSprite.PlayAnim("Roll");
                    }
                    else if (Mathf.Abs(vel.x) <= MIN_ROLL_SPEED && chamSprite.CurAnimIndex == 12)
                    {
                        PlayHop();
                        chamSprite.PlayAnim("Land");
                        vel.x = 0;

                        shouldCheckForBug = true;
                    }
                    else if (shouldCheckForBug && chamSprite.CurAnimIndex == 0)
                    {
                        // The deferred bug check runs once after a roll or wall stop, when the
                        // idle animation is back, and the body is snapped to the standing height.
                        shouldCheckForBug = false;
                        CheckForBug();
                        newPosition.y = sittingOn.transform.position.y + (sittingOn.localScaleY * 50f) + 30;
                        vel.y = 0;
                        CheckStuck();
                    }

                    vel.z = 0;
                    rigidbody.velocity = vel;
                    rigidbody.angularVelocity = Vector3.zero;

                    // Taps shoot or walk only when no shot is out, no bug is being eaten, no menu
                    // is open, and the animation index is 0 or 2.
                    if (ChamInput.MouseReleased && !launched && !eatingBug && !HudManager.MenuActive)
                    {
                        if (chamSprite.CurAnimIndex == 0 || chamSprite.CurAnimIndex == 2)
                        {
                            if (!cameraFollowing.ZoomedToMax)
                            {
                                if (ChamInput.CurrentAction == ChamInput.Action.CANT_SHOOT ||
                                    ChamInput.AnchorHit && ChamInput.AnchorHit.JustTouched ||
                                    ChamInput.PaintHit && ChamInput.PaintHit.JustTouched)
                                {
                                    anchorToAttachTo = ChamInput.AnchorHit;
                                    LaunchTongue(ChamInput.AnchorPosition);
                                }
                                else if (ChamInput.CurrentAction == ChamInput.Action.WALK)
                                {
                                    Walk();
                                }
                            }
                        }
                    }
                    //Height check, keep standing on the floor
                    if (newPosition.y < sittingOn.transform.position.y + (sittingOn.localScaleY * 50f) + 30)
                    {
                        // The standing height is the platform's y plus localScaleY times 50 plus
                        // 30; with y 100 and localScaleY 2 that is 230. This is the only place
                        // grounded becomes true.
                        grounded = true;
                        newPosition.y = sittingOn.transform.position.y + (sittingOn.localScaleY * 50f) + 30;
                        vel.y = 0;
                        rigidbody.velocity = vel;
                    }

                    // Horizontal speed under 10 outside animation index 12, or any speed while a
                    // shot is out, is dropped.
                    if (((vel.x < 10f && chamSprite.CurAnimIndex != 12) || launched))
                    {
                        vel.x = 0;
                        rigidbody.velocity = vel;
                    }


                    // vel.x is zeroed again when idle or a shot is starting; the write after this
                    // stores it.
                    if (chamSprite.CurAnimIndex == 0 || shotTongue)
                    {
                        vel.x = 0;
                    }

                    rigidbody.velocity = vel;
                    CheckLaunchedTongue();
                    cameraFollowing.CalculateViewPositionStationary(false);
                    break;
                }
            case State.ZIPTO:
                {
                    // Moves the body along the zip curve, spinning the anchor faster as t grows;
                    // the rate of t depends on groundNormal.
                    LookAtAnchor();
                    flowerHit.transform.Rotate(0, 0, t * 2000 * Time.deltaTime);

                    // UP and DOWN zips last about two thirds of a second (1.5 per second); LEFT
                    // and RIGHT zips last a quarter second (4 per second).
                    switch (groundNormal)
                    {
                        case GroundNormal.UP:
                        case GroundNormal.DOWN:
                            t += Time.deltaTime * 1.5f; break;
                        case GroundNormal.LEFT:
                        case GroundNormal.RIGHT:
                            t += Time.deltaTime * 4f; break;
                    }

                    // At the end of the zip the body is placed at the curve's end point, given a
                    // speed along the curve, and moved on to SWING, FALL or the cannon.
                    if (t >= 1.0f)
                    {
                        t = 0.0f;
                        switch (groundNormal)
                        {
                            // DOWN ends in a swing at 750 times 0.875, or 656.25 units per second,
                            // along the curve's end direction.
                            case GroundNormal.DOWN:
                                iState = State.SWING;
                                tongue.ShouldSlack = true;
                                newPosition = SideLatch(1f) - (transform.position - tongueTransform.position);
                                rigidbody.velocity = SideLatchDerivative(1f).normalized * 750f * 0.875f;
                                ropeScript.Enable(anchor.Value);
                                break;
                            case GroundNormal.UP:
                                //Always fall from top
                                newPosition = SideLatch(1f) - (transform.position - tongueTransform.position);
                                rigidbody.velocity = SideLatchDerivative(1f).normalized * 750f * 0.875f;
                                ReleaseTongue();
                                iState = State.FALL;
                                break;
                            // Side zips end in the cannon with 850 times 0.875, or 743.75 units
                            // per second, which AwaitLaunch stores as the launch speed.
                            case GroundNormal.LEFT:
                            case GroundNormal.RIGHT:
                                newPosition = SideLatch(1f) - (transform.position - tongueTransform.position);
                                rigidbody.velocity = SideLatchDerivative(1f).normalized * 850f * 0.875f;
                                AwaitLaunch(stuckTo);
                                break;
                        }
                        // The anchor receives the exit velocity through Hit; AwaitLaunch does not
                        // clear stuckTo, so the cannon path reaches this too.
                        if (stuckTo)
                        {
                            stuckTo.Hit(rigidbody.velocity);
                        }
                    }
                    else
                    {
                        // The tongue-to-body offset is blended from its value to its negation as t
                        // goes from 0 to 1, passing through zero at t 0.5, while SideLatch moves
                        // the tongue point toward the anchor.
                        newPosition = SideLatch(t) - (Vector3.Lerp(tongueTransform.position - transform.position, transform.position - tongueTransform.position, t));
                    }
                    break;
                }
            case State.SWING:
                {
                    // The anchor may move, so its position is read from stuckTo every frame and
                    // the rope anchor is offset from it.
                    anchor = stuckTo.FlowerPos;
                    ropeScript.anchor = anchor.Value - stuckTo.Offset;
                    cameraFollowing.CalculateViewPositionSwinging(anchor.Value, RADIUS, stuckTo.type);
                    // Slack power runs from 50 at the anchor to 12.5 at RADIUS; at 80 units it is
                    // 31.25, and beyond 160 it stays at 12.5 because Lerp clamps.
                    tongue.slackPower = Mathf.Lerp(50f, 12.5f, Vector3.Distance(transform.position, anchor.Value) / RADIUS);

                    #region Swing noise
                    // One whoosh per pass: it plays above 600 units per second while the anchor is
                    // within 45 degrees of straight up, and is re-armed below 500 units per second
                    // or outside that cone.
                    if (!whooshed && rigidbody.velocity.magnitude > 600.0f && Mathf.Abs(MathUtils.AbsoluteAngleBetween(Vector3.up, (anchor.Value - transform.position).normalized)) < 45.0f)
                    {
                        whooshed = true;
                        PlayWhoosh();
                    }
                    else if ((whooshed && rigidbody.velocity.magnitude < 500.0f) || Mathf.Abs(MathUtils.AbsoluteAngleBetween(Vector3.up, (anchor.Value - transform.position).normalized)) > 45.0f)
                    {
                        whooshed = false;
                    }
                    #endregion

                    RaycastHit hit;
                    // A ground collider within 32.5 units in the direction of travel stops
                    // horizontal motion and raises dust facing the wall.
                    if (Physics.Raycast(transform.position, Vector3.right * (rigidbody.velocity.x < 0 ? -1 : 1), out hit, 32.5f, GROUND_MASK))
                    {
                        GroundRect ground = hit.collider.GetComponent<GroundRect>();
                        if (ground)
                        {
                            Instantiate(DustParticle, hit.point - transform.forward * 50f, Quaternion.Euler(0, hit.normal.x > 0 ? 90 : -90, 0));

                            Vector3 vel = rigidbody.velocity;
                            vel.x = 0;
                            rigidbody.velocity = vel;

                            AudioManager.Play(audio, AudioManager.SFX.GROND_PLOF);

                            // PLUIS and HELICOPTER anchors let go after more than 0.5 seconds of
                            // swinging once a wall is touched; the break leaves the whole switch.
                            if (stuckTo.type == AnchorPoint.AnchorType.PLUIS || stuckTo.type == AnchorPoint.AnchorType.HELICOPTER)
                            {
                                collisionTimer += Time.deltaTime;
                                if (collisionTimer > 0.5f)
                                {
                                    ropeScript.Disable();
                                    ReleaseTongue();
                                    iState = State.FALL;
                                    break;
                                }
                            }
                        }
                    }
                    else if (stuckTo.type == AnchorPoint.AnchorType.PLUIS || stuckTo.type == AnchorPoint.AnchorType.HELICOPTER)
                    {
                        collisionTimer += Time.deltaTime;

                        // The downward ray starts 1 unit above the body and reaches 32.5, so
                        // ground about 31.5 units below counts as touching.
                        if (collisionTimer > 0.5f && Physics.Raycast(transform.position + Vector3.up, -Vector3.up, out hit, 32.5f, GROUND_MASK))
                        {
                            ropeScript.Disable();
                            ReleaseTongue();
                            iState = State.FALL;
                            break;
                        }
                    }
                    LookAtAnchor();
                    break;
                }
            case State.FALL:
                {
                    // Handles flight: grabbing a tapped anchor, following an out shot, landing on
                    // ground below, and bumping into walls.
                    fallTimer += Time.deltaTime;
                    if (airTime)
                    {
                        airTimer += Time.deltaTime;
                    }
                    // yelled is set after more than a second of falling faster than 500 units per
                    // second downward, and cleared on landing or grabbing.
                    if (!yelled)
                    {
                        if (rigidbody.velocity.y < -500.0f
                            && fallTimer > 1.0f)
                        {
                            yelled = true;
                        }
                    }

                    if (ChamInput.MouseReleased)
                    {
                        if (ChamInput.CurrentAction == ChamInput.Action.CANT_SHOOT ||
                            ChamInput.AnchorHit && ChamInput.AnchorHit.JustTouched)
                        {
                            if (!launched && !eatingBug && !HudManager.MenuActive && ChamInput.AnchorHit)
                            {
                                // An anchor within 105 units of the tongue is grabbed at once;
                                // farther ones get a tongue shot with autoAttach set so the grab
                                // happens when launched turns true.
                                if (Vector3.Distance(ChamInput.AnchorHit.transform.position, tongueTransform.position) < 105f)
                                {
                                    AttachToAnchor(ChamInput.AnchorHit);
                                    break;
                                }
                                else {
	                                autoAttach = true;
        	                        autoAttachTo = ChamInput.AnchorHit;

                                    LaunchTongue(ChamInput.AnchorPosition);
                                }
                            }
                        }
                    }

                    // Runs before the landing ray so a shot that hits ground can end it first.
                    CheckLaunchedTongue();

                    RaycastHit hit;
                    // The ray starts 32.5 above the body and reaches 65, so it finds ground up to
                    // 32.5 below the center; it runs only while descending and with no shot out.
                    if (rigidbody.velocity.y < 0.0f && !launched && Physics.Raycast(transform.position + Vector3.up * 32.5f, -Vector3.up, out hit, 65f, GROUND_MASK))
                    {

                        GroundRect ground = hit.collider.GetComponent<GroundRect>();
                        if (ground)
                        {
                            fallTimer = 0;
                            yelled = false;
                            sittingOn = ground;
                            AudioManager.Play(audio, AudioManager.SFX.GROND_PLOF, Mathf.Clamp01(-rigidbody.velocity.y / 1000f));

                            Stationary();
                            break;
                        }
                    }

                    if (rigidbody.velocity.x != 0.0f)
                    {
                        RaycastHit sideHit;
                        // The side ray starts 32.5 units behind the body relative to its motion
                        // and reaches 65, so it finds walls up to 32.5 units ahead.
                        if (Physics.Raycast(transform.position + Vector3.right * (rigidbody.velocity.x < 0.0f ? 32.5f : -32.5f), Vector3.right * (rigidbody.velocity.x < 0.0f ? -1 : 1), out sideHit, 65f, GROUND_MASK))
                        {

                            GroundRect ground = sideHit.collider.GetComponent<GroundRect>();

                            if (ground)
                            {
                                Instantiate(DustParticle, sideHit.point - transform.forward * 50f, Quaternion.Euler(0, sideHit.normal.x > 0 ? 90 : -90, 0));

                                AudioManager.Play(audio, AudioManager.SFX.GROND_PLOF);

                                Vector3 vel = rigidbody.velocity;
                                vel.x = 0;
                                rigidbody.velocity = vel;
                                chamSprite.PlayAnim("Fall");
                            }
                        }
                    }

                    // When both speed components are under 150 and the tongue is hidden, the fall
                    // animation plays unless animation index 8 is on.
                    if (Mathf.Abs (rigidbody.velocity.y) < 150f) {
                        if (Mathf.Abs (rigidbody.velocity.x) <
                            150f && !tongue.isVisible && chamSprite.CurAnimIndex != 8) {
                                chamSprite
                                    .PlayAnim ("Fall");
                        }
                                }

                    cameraFollowing.CalculateViewPositionFalling(transform.position);
                    break;
                }
        }

        // stuckTimer counts only while attached to an anchor.
        if (stuckTo)
        {
            stuckTimer += Time.deltaTime;
        }

        // Tap-to-let-go for every state except STATIONARY: it sets the exit velocity for the
        // current state, switches to FALL, may queue an air shot at a newly tapped anchor, then
        // releases the tongue.
        if (ChamInput.MouseReleased && !cameraFollowing.ZoomedToMax && iState != State.STATIONARY)
        {
            if (anchor != null && !eatingBug)
            {
                // A tap on the anchor already held is ignored for its first 0.5 seconds, so the
                // tap that grabbed it does not also let go.
                if (stuckTimer > 0.5f || stuckTo != ChamInput.AnchorHit)
                {
                    if (!HudManager.MenuActive)
                    {
                        if (ChamInput.AnchorHit && ChamInput.AnchorHit.JustTouched || ChamInput.CurrentAction != ChamInput.Action.CANT_SHOOT)
                        {
                            //Shoot again + ungrab
                            chamSprite.transform.rotation = Quaternion.identity;
                            chamSprite.PlayAnim("Fall");

                            switch (iState)
                            {
                                case State.ZIPTO:
                                    {
                                        if (groundNormal == GroundNormal.DOWN || groundNormal == GroundNormal.UP)
                                        {
                                            // The exit velocity comes from the zip curve's rate at
                                            // the current t. Example: SideLatchDerivative at t 1
                                            // with an offset of (600, 800) has magnitude 1000.
                                            rigidbody.velocity = ZipToPart1DerivativeVer2(t);
                                        }
                                        else
                                        {
                                            rigidbody.velocity = SideLatchDerivative(t);
                                        }

                                        // Any exit faster than 562.5 is set to 750 times
                                        // SPEED_MULTIPLIER, which is 562.5 itself, so the example
                                        // above leaves at 562.5 units per second.
                                        if (rigidbody.velocity.magnitude > 562.5f)
                                        {
                                            rigidbody.velocity = rigidbody.velocity.normalized * 750f * SPEED_MULTIPLIER;
                                        }
                                    }
                                    break;
                                case State.SWING:
                                    rigidbody.velocity = rigidbody.velocity.normalized * rigidbody.velocity.magnitude;

                                    // A slow swing release plays the fall animation; the rope
                                    // simulation is switched off in every swing release.
                                    if (rigidbody.velocity.magnitude < 150f)
                                    {
                                        chamSprite.PlayAnim("Fall");
                                    }
                                    ropeScript.Disable();
                                    break;
                                // Releasing while pulling in an item stands the character instead,
                                // so the FALL switch below is skipped.
                                case State.CATCH_BUG:
                                    Stationary();
                                    break;
                                // Launch sets FALL, so the cannon release continues into the
                                // air-shot logic below.
                                case State.AWAIT_LAUNCH:
                                    Launch();
                                    break;
                            }

                            if (iState != State.STATIONARY && iState != State.AWAIT_LAUNCH && iState != State.DEAD)
                            {
                                iState = State.FALL;
                                if (ChamInput.AnchorHit != stuckTo && ChamInput.AnchorHit != null)
                                {
                                    Vector3 shootPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                                    shootPos.z = tongueTransform.position.z;
                                    // A different anchor within 105 units is queued straight away
                                    // as an air shot, with the tongue shown at zero length.
                                    if (ChamInput.AnchorHit && Vector3.Distance(tongueTransform.position, ChamInput.AnchorHit.transform.position) <= 105f)
                                    {
                                        airShotNextFrame = true;
                                        anchorPosition = ChamInput.AnchorHit.transform.position;
                                        anchorType = ChamInput.AnchorHit.type;
                                        tongue.SetLength(0.0f);
                                        tongue.Show();
                                        launchDir = anchorPosition - tongueTransform.position;
                                    }
                                    else
                                    {
	                                        
                                        // Otherwise the ray along the cursor line is scanned
                                        // nearest first: the tapped anchor of the current color is
                                        // queued, and the first ground, harmful or lethal collider
                                        // ends the scan.
                                        RaycastHit[] hits = RaycastOrdered(tongueTransform.position, (shootPos - tongueTransform.position).normalized, Vector3.Distance(tongueTransform.position, shootPos));
                                        for (int i = 0; i < hits.Length; i++)
                                        {
                                            AnchorPoint ap = hits[i].collider.GetComponent<AnchorPoint>();
                                            if (ap && chamScript.currentColor == ap.color && ChamInput.AnchorHit == ap)
                                            {
                                                airShotNextFrame = true;
                                                anchorPosition = ap.transform.position;
                                                anchorType = ap.type;
                                                tongue.SetLength(0.0f);
                                                launchDir = anchorPosition - tongueTransform.position;
                                                break;
                                            }
                                            else if (hits[i].collider.gameObject.layer == GROUND_LAYER ||
                                                hits[i].collider.gameObject.layer == HARMFUL_LAYER ||
                                                hits[i].collider.gameObject.layer == LETHAL_LAYER)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            // Runs after the exit velocity is set, so the speed rules in
                            // ReleaseTongue apply to it.
                            ReleaseTongue();
                        }
                    }
                }
            }
        }
        // Depth is fixed at -5 every frame, whatever the branches did.
        newPosition.z = -5f;
        transform.position = newPosition;
    }

    void CheckStuck()
    {
    }

    /// <summary>
    /// Random.Range with int bounds excludes 4, so each of the four whoosh sounds is picked with
    /// equal chance.
    /// </summary>
    void PlayWhoosh()
    {
        switch (Random.Range(0, 4))
        {
            case 0: AudioManager.Play(audio, AudioManager.SFX.WHOOSH_NORMAL, 0.75f, 0.1f, false); break;
            case 1: AudioManager.Play(audio, AudioManager.SFX.WHOOSH_PITCH, 0.5f, 0.1f, false); break;
            case 2: AudioManager.Play(audio, AudioManager.SFX.WHOOSH_PITCH_LONG, 4f, 0.1f, false); break;
            case 3: AudioManager.Play(audio, AudioManager.SFX.WHOOSH_PITCH_LOW, 1f, 0.1f, false); break;
        }
    }

    /// <summary>
    /// A hop voice plays on about 35 percent of calls.
    /// </summary>
    void PlayHop()
    {
        if (Random.value < 0.35f)
        {
            AudioManager.Play(voice, AudioManager.SFX.VOICE_HOPJE, 0.25f);
        }
    }

    /// <summary>
    /// Eats the level's bug: releases the tongue, plays the eat sound, starts the munch loop,
    /// stores the level result and opens the score screen after a second.
    /// </summary>
    void EatBug()
    {
        ReleaseTongue();
        if (AudioManager.Active)
        {
            bugEat = AudioManager.GetClip(AudioManager.SFX.WORM_VREET);
            audio.pitch = .9f;
            audio.PlayOneShot(bugEat);
        }

        Invoke("Munch", 0.35f);
        chamSprite.PlayAnim("Munchin");

        Objective.StoreLevelResult();
        Invoke("NextLevel", 1.0f);
    }

    /// <summary>
    /// Replays the munch sound at a higher pitch every 0.35 seconds; munchin is never reset here,
    /// so the chain stops once it reaches 3.
    /// </summary>
    void Munch()
    {
        if (AudioManager.Active)
        {
            audio.pitch = 1.5f;
            audio.PlayOneShot(bugEat, 0.5f);
        }

        if (++munchin < 3)
            Invoke("Munch", 0.35f);
    }

    /// <summary>
    /// Ends the paint pickup started in the CATCH_BUG branch.
    /// </summary>
    void StopMunching()
    {
        chamSprite.PlayAnim("Idle");
        iState = State.STATIONARY;
    }

    void NextLevel()
    {
        HudManager.SetActiveMenu(1, typeof(ScoreScreen));
    }


    /// <summary>
    /// Lets go of whatever the tongue holds. The counters and the speed rule below read stuckTo, so
    /// it is cleared only at the end.
    /// </summary>
    void ReleaseTongue()
    {
        tongue.Unstick();

        if (stuckTo)
        {
            stuckTo.Departed();
            if (stuckTo.type == AnchorPoint.AnchorType.LOTUS)
            {
                // A first LOTUS release takes blossom from -1 to 0 and then to 1; the count stops
                // at 100.
                if (blossom == -1)
                {
                    blossom = 0;
                }
                if (blossom < 100)
                {
                    blossom++;
                    blossomAchievementChanged = true;
                }
            }
            else if (stuckTo.type == AnchorPoint.AnchorType.FLING)
            {
                if (fling == -1)
                {
                    fling = 0;
                }
                if (fling < 100)
                {
                    fling++;
                    flingAchievementChanged = true;
                }
            }

            // The sprite is mirrored to face the direction of travel, and airTimer starts counting
            // air time after leaving an anchor.
            Vector3 launchRot = chamSprite.transform.localRotation.eulerAngles;
            if (rigidbody.velocity.x < 0)
            {
                launchRot.y = 180;
            }
            else
            {
                launchRot.y = 0;
            }
            chamSprite.transform.localRotation = Quaternion.Euler(launchRot);
            airTimer = 0;
            airTime = true;
        }
        else
        {
            airTime = false;
        }

        anchor = null;
        launched = false;
        checkDist = 0;

        // Above 600 units per second, half of the releases play the wow voice.
        if (rigidbody.velocity.magnitude > 600f && Random.value < 0.5f)
        {
            AudioManager.Play(voice, AudioManager.SFX.VOICE_WOW_PITCH, 0.25f, 0.1f, true);
        }

        // Leaving a non-fling anchor faster than 450 sets the speed to exactly 600: 500 becomes
        // 600 and 900 becomes 600, while fling anchors keep their speed.
        if (rigidbody.velocity.magnitude > 450f && stuckTo && stuckTo.type != AnchorPoint.AnchorType.FLING)
        {
            rigidbody.velocity = rigidbody.velocity.normalized * 600f;
        }

        // Drag is reset to zero on every release.
        stuckTo = null;
        rigidbody.drag = 0;
    }

    /// <summary>
    /// Aims the tongue at target. From the ground it fires only at targets above the tongue base;
    /// in the air any direction works.
    /// </summary>
    void LaunchTongue(Vector3 target)
    {
        anchorPosition = target;

        launchDir = anchorPosition;
        launchDir -= tongueTransform.position;

        // The argument is true only when falling and the last anchorType was not FLING.
        if (launchDir.y > 0 || iState == State.FALL)
        {
            launchDir.z = 0.0f;
            ShootTongue(iState == State.FALL && !(anchorType == AnchorPoint.AnchorType.FLING));
        }
    }

    /// <summary>
    /// While a shot is out and nothing is held, either completes a queued auto-attach at once, or
    /// casts a growing ray along the tongue to find an anchor, a bug or ground.
    /// </summary>
    void CheckLaunchedTongue()
    {
        if (launched)
        {
            if (anchor == null)
            {
                // An auto-attach with a null target catches the level's bug; otherwise it grabs
                // the stored anchor, and the flag is spent either way.
                if (autoAttach)
                {
                    if (autoAttachTo == null)
                    {
                        CatchBug(bug.transform);
                    }
                    else
                    {
                        AttachToAnchor(autoAttachTo);
                    }
                    autoAttach = false;
                    return;
                }
                // The probe grows by SPEED times the frame time, capped at 900; at 20000 units per
                // second and 60 frames per second that is about 333 units a frame.
                if (checkDist < MAX_DIST * 2.0f)
                {
                    checkDist = Mathf.Clamp(checkDist + Time.deltaTime * SPEED, checkDist, MAX_DIST * 2.0f);
                }

                if (checkDist <= MAX_DIST * 2.0f)
                {
                    Debug.DrawLine(tongueTransform.position, (tongue.Tip.position - tongueTransform.position).normalized * checkDist);
                    // Hits come nearest first, and the loop stops at the first collider that ends
                    // the shot.
                    RaycastHit[] hits = RaycastOrdered(tongueTransform.position, (tongue.Tip.position - tongueTransform.position).normalized, checkDist);
                    for (int i = 0; i < hits.Length; i++)
                    {
                        AnchorPoint ap = hits[i].collider.GetComponent<AnchorPoint>();
                        if (ap && chamScript.currentColor == ap.color)
                        {
                            if (ap == ChamInput.AnchorHit || ap == anchorToAttachTo)
                            {
                                AttachToAnchor(ap);
                                break;
                            }
                        }

                        // Bugs are caught only when the shot was fired from standing.
                        if (hits[i].collider.tag == "Bug" || hits[i].collider.gameObject.layer == BUG_LAYER)
                        {
                            if (iState == State.STATIONARY)
                            {
                                CatchBug(hits[i].collider.transform);
                                break;
                            }
                        }

                        // Ground, harmful and lethal colliders end the shot, and Stationary runs
                        // whatever the current state is.
                        if (hits[i].collider.gameObject.layer == GROUND_LAYER ||
                            hits[i].collider.gameObject.layer == HARMFUL_LAYER ||
                                hits[i].collider.gameObject.layer == LETHAL_LAYER)
                        {
                            launched = false;
                            Stationary();
                            break;
                        }
                    }
                }
                else
                {
                    checkDist = 0.0f;
                    launched = false;
                }
            }
        }
    }

    /// <summary>
    /// Grabs an anchor: records it, opens it, picks the zip direction and swing acceleration by
    /// type, sticks the tongue and hands over to ZipTo.
    /// </summary>
    void AttachToAnchor(AnchorPoint anchorHit)
    {
        if (airTime && iState == State.FALL)
        {
            airTime = false;
        }
        grounded = false;
        anchor = anchorHit.transform.position;
        chamSprite.PlayAnim("Hang");
        yelled = false;
        fallTimer = 0;
        flowerHit = anchorHit;
        anchorType = anchorHit.type;
        flowerHit.Open();

        cameraFollowing.CalculateViewPositionSwinging(anchor.Value, RADIUS, anchorType);

        // SWING, OLD and LOTUS get DOWN; HELICOPTER, PLUIS and FLING get LEFT, and only LOTUS
        // turns on accelerateSwing.
        switch (anchorHit.type)
        {
            case AnchorPoint.AnchorType.SWING:
            case AnchorPoint.AnchorType.OLD:
                groundNormal = GroundNormal.DOWN;
                ropeScript.accelerateSwing = false;
                break;
            case AnchorPoint.AnchorType.LOTUS:
                groundNormal = GroundNormal.DOWN;
                ropeScript.accelerateSwing = true; //for the lotus swing, accelerateSwing
                break;
            case AnchorPoint.AnchorType.HELICOPTER:
            case AnchorPoint.AnchorType.PLUIS:
                groundNormal = GroundNormal.LEFT;
                ropeScript.accelerateSwing = false;
                break;
            case AnchorPoint.AnchorType.FLING:
                groundNormal = GroundNormal.LEFT;
                ropeScript.accelerateSwing = false;
                AudioManager.Play(audio, Random.value >= 0.5f ? AudioManager.SFX.THROW_FLING_1 : AudioManager.SFX.THROW_FLING_2, 0.25f);
                break;
        }

        // stuckTo must be set before ZipTo, which calls Hit on it when starting a swing.
        stuckTo = anchorHit;
        stuckTimer = 0;

        tongue.Show();
        tongue.Stick();
        ZipTo();

        // t starts at 1 minus the distance over 450: at 90 units it starts at 0.8, leaving a short
        // zip.
        if (anchorHit.type == AnchorPoint.AnchorType.FLING)
        {
            t = 1.0f - (Vector3.Distance(transform.position, anchorHit.transform.position) / 450.0f);
        }

        // An anchor of another color is let go of at once, after ZipTo has already run.
        if (anchorHit.color != chamScript.currentColor)
        {
            ropeScript.Disable();
            ReleaseTongue();
            iState = State.FALL;
        }
    }

    /// <summary>
    /// Returns all hits along the ray sorted nearest first with a bubble sort, so callers can stop
    /// at the first blocking collider; no hits gives an empty array.
    /// </summary>
    RaycastHit[] RaycastOrdered(Vector3 pos, Vector3 dir, float distance)
    {
        RaycastHit[] hits = Physics.RaycastAll(pos, dir, distance);

        bool swapped = false;

        do
        {
            swapped = false;
            for (int i = 0; i < hits.Length - 1; i++)
            {
                if (hits[i].distance > hits[i + 1].distance)
                {
                    RaycastHit temp = hits[i];
                    hits[i] = hits[i + 1];
                    hits[i + 1] = temp;
                    swapped = true;
                }
            }
        } while (swapped);

        return hits;
    }

    /// <summary>
    /// Starts a walk toward the cursor's x at the current height. Only STATIONARY and WALK may
    /// start one.
    /// </summary>
    void Walk()
    {
        if (iState != State.STATIONARY && iState != State.WALK)
            return;

        walkTarget = ChamInput.CursorPosition;
        walkTarget.z = transform.position.z;
        // Keeping y and z from the body makes walkDirection purely horizontal, either left or
        // right.
        walkTarget.y = transform.position.y;

        walkDirection = (walkTarget - transform.position).normalized;

        chamSprite.PlayAnim("Walk");
        Vector3 playerRot = chamSprite.transform.localRotation.eulerAngles;

        Vector3 particleRelPos = walkParticle.transform.localPosition;
        Vector3 particleRot = walkParticle.transform.localRotation.eulerAngles;
        // The sprite and the dust emitter are mirrored together, with the emitter moved to the
        // trailing side.
        if (walkDirection.x < 0)
        {
            particleRelPos.x = Mathf.Abs(particleRelPos.x);
            particleRot.y = 180;
            playerRot.y = 180;
        }
        else
        {
            particleRelPos.x = -Mathf.Abs(particleRelPos.x);
            particleRot.y = 0;
            playerRot.y = 0;
        }

        chamSprite.transform.localRotation = Quaternion.Euler(playerRot);

        walkParticle.transform.localPosition = particleRelPos;
        walkParticle.transform.localRotation = Quaternion.Euler(particleRot);

        iState = State.WALK;
        walkCursorTarget = walkTarget;
        walkCursor.active = true;

        // The cursor sits 50 units above the target at depth -50; the WALK branch keeps it bobbing
        // from there.
        walkCursorTarget.z = -50.0f;
        walkCursorTarget.y += 50f;
        walkCursor.transform.position = walkCursorTarget + Vector3.up * Mathf.Abs(Mathf.Cos(Time.time * 6.28f) * 20.0f);
        AudioManager.Play(AudioManager.SFX.FLOWER_DUD, 0.5f);
    }

    /// <summary>
    /// Adopts the color of ground within 50 units below. sittingOn is set to the hit's GroundRect,
    /// which is null if the collider has none.
    /// </summary>
    private bool ChangeToFloorColor()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, -Vector3.up, out hit, 50, GROUND_MASK))
        {
            GroundRect hitGround = hit.collider.GetComponent<GroundRect>();
            sittingOn = hitGround;
            if (hitGround && hitGround.color != chamScript.currentColor)
            {
                chamScript.SetColor(hitGround.color);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Switches to CATCH_BUG with the tongue stuck to the item; the CATCH_BUG branch in Update then
    /// reels it in.
    /// </summary>
    void CatchBug(Transform bugTransform)
    {
        iState = State.CATCH_BUG;
        anchor = bugTransform.position;
        caughtBug = bugTransform.GetComponent<Eatable>();
        tongue.Stick();

        AudioManager.Play(AudioManager.SFX.OPGELIKT, 0.5f);
    }

    /// <summary>
    /// Puts the character on its feet after a landing, a wall stop, a ground hit by the tongue, or
    /// a walk ending, choosing a roll, a landing or idle.
    /// </summary>
    void Stationary()
    {
        chamSprite.StopAnim();
        if (iState == State.FALL)
        {
            landed++;
        }
        Vector3 vel = rigidbody.velocity;
        // Angles here are in degrees, as the radian phi is converted before use elsewhere. Falling
        // straight down gives 0; a velocity of (300, -600) gives about 26.6, which rolls.
        float landingAngle = Mathf.Abs(MathUtils.AbsoluteAngleBetween(Vector3.up, -vel.normalized));

        rollCount = 0;

        if (vel.y < -100)
        {
            Instantiate(LandParticle, transform.position, Quaternion.identity);
        }
        // A landing more than 16 degrees off vertical rolls; rollCount is 2 when the horizontal
        // speed exceeds 580.
        if (landingAngle > 16f)
        {
            rollCount = 1;
            if (Mathf.Abs(rigidbody.velocity.x) > EXTRA_ROLL_AT)
            {
                rollCount++;
            }
            Vector3 relPosRoll = rollParticle.transform.localPosition;
            Vector3 particleRotEulersRoll = rollParticle.transform.localRotation.eulerAngles;
            if (rigidbody.velocity.x < 0)
            {
                relPosRoll.x = Mathf.Abs(relPosRoll.x);
                particleRotEulersRoll.y = 180;
            }
            else
            {
                relPosRoll.x = -Mathf.Abs(relPosRoll.x);
                particleRotEulersRoll.y = 0;
            }
            rollParticle.transform.localPosition = relPosRoll;
            rollParticle.transform.localRotation = Quaternion.Euler(particleRotEulersRoll);
            chamSprite.PlayAnim("Roll");
            AudioManager.Play(audio, AudioManager.SFX.MUNCH_BUIKSCHUIF_2, 0.15f, -0.1f, false);

        }
        else if (iState == State.FALL)
        {
            // A near-vertical landing from a fall drops horizontal speed.
            chamSprite.PlayAnim("LandNoHop");
            CheckStuck();
            vel.x = 0;
        }
        else
        {
            chamSprite.PlayAnim("Idle");
            CheckStuck();
        }

        // Only the y rotation, the mirroring, is kept; tilt from swinging is removed.
        Vector3 chamEulers = chamSprite.transform.localRotation.eulerAngles;
        chamEulers.x = chamEulers.z = 0;

        chamSprite.transform.localRotation = Quaternion.Euler(chamEulers);

        iState = State.STATIONARY;

        vel.y = 0;
        rigidbody.velocity = vel;

        // After a roll the bug check waits until the roll ends, through shouldCheckForBug.
        if (rollCount == 0)
        {
            CheckForBug();
        }

        cameraFollowing.CalculateViewPositionStationary(false);
    }

    /// <summary>
    /// Returns true when the level's bug was eaten or an eat was scheduled; no bug returns false.
    /// </summary>
    bool CheckForBug()
    {
        if (!bug)
            return false;

        if (Vector3.Distance(tongueTransform.position, bug.transform.position) < 180f)
        {
            // Within 50 units the bug is eaten at once. Within 180 units with a clear line, eating
            // is only scheduled through goingToEatBug.
            if (Vector3.Distance(tongueTransform.position, bug.transform.position) < 50f)
            {
                eatingBug = true;
                EatBug();
                Destroy(bug.gameObject);
                return true;
            }
            else
            {
                RaycastHit hit;
                // The line-of-sight ray has no layer mask, so the first collider it meets must be
                // tagged Bug.
                if (Physics.Raycast(tongueTransform.position, (bug.transform.position - tongueTransform.position).normalized, out hit, 180f) && hit.collider.tag == "Bug")
                {
                    goingToEatBug = true;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Fires the scheduled shot at the bug. With ground in the way it goes through LaunchTongue,
    /// which fires only if the bug is above; otherwise the shot goes straight at it.
    /// </summary>
    void ShootForBug()
    {
        iState = State.STATIONARY;
        eatingBug = true;
        launchDir = bug.transform.position - tongueTransform.position;
        if (Physics.Raycast(tongueTransform.position, launchDir.normalized, launchDir.magnitude, GROUND_MASK))
        {
            LaunchTongue(bug.transform.position);
        }
        else
        {
            launchDir = launchDir.normalized;
            ShootTongue(false);
        }
        // A null autoAttachTo makes CheckLaunchedTongue catch the bug as soon as the tongue is
        // out.
        autoAttach = true;
        autoAttachTo = null;
        goingToEatBug = false;
    }

    /// <summary>
    /// Runs after Update so the tongue tip follows the anchor's final position, and keeps the body
    /// inside the camera's horizontal bounds.
    /// </summary>
    void LateUpdate()
    {
        if (anchor != null)
        {
            if (stuckTo)
            {
                tongue.SetTipPosition(stuckTo.FlowerPos);
            }
            else
            {
                tongue.SetTipPosition(anchor.Value);
            }
        }

        // The body is kept 40 units inside XMIN and XMAX, with horizontal speed dropped when
        // pushed back.
        if (transform.position.x < cameraFollowing.XMIN + 40f)
        {
            transform.position = transform.position + (cameraFollowing.XMIN + 40f - transform.position.x) * Vector3.right;
            Vector3 linVelocityLeft = rigidbody.velocity;
            linVelocityLeft.x = 0;
            rigidbody.velocity = linVelocityLeft;
        }
        else if (transform.position.x > cameraFollowing.XMAX - 40f)
        {
            transform.position = transform.position - (transform.position.x - cameraFollowing.XMAX + 40f) * Vector3.right;
            Vector3 linVelocityRight = rigidbody.velocity;
            linVelocityRight.x = 0;
            rigidbody.velocity = linVelocityRight;
        }

        // PLUIS and HELICOPTER anchors are let go of once they leave the camera's x range or rise
        // above YMAX.
        if (iState == State.SWING)
        {
            if (stuckTo.type == AnchorPoint.AnchorType.PLUIS || stuckTo.type == AnchorPoint.AnchorType.HELICOPTER)
            {
                if (stuckTo.FlowerPos.x < cameraFollowing.XMIN || stuckTo.FlowerPos.x > cameraFollowing.XMAX || stuckTo.FlowerPos.y > cameraFollowing.YMAX)
                {
                    ropeScript.Disable();
                    ReleaseTongue();
                    iState = State.FALL;
                }
            }
        }
    }

    /// <summary>
    /// Zip path toward a point RADIUS from the anchor: the straight part eases in with t squared,
    /// and a sideways bulge of 0.1 times the x gap peaks at t about 0.707 and is zero at 0 and 1.
    /// </summary>
    Vector3 ZipToPart1Ver2(float t)
    {
        Vector3 ret = Vector3.zero;

        float sidePlusRad = MathUtils.AbsoluteAngleBetween(Vector3.up, anchor.Value - launchPosition);
        if (sidePlusRad < 0)
            sidePlusRad *= -1;
        sidePlusRad /= 90f;
        Vector3 midpoint = Vector3.zero;
        float ang = MathUtils.AbsoluteAngleBetween(Vector3.right, (launchPosition - anchor.Value));

        // The distance from launch to anchor must be at least RADIUS for Acos to be defined; at
        // 320 units phi is 60 degrees once converted.
        float phi = Mathf.Acos(RADIUS / Vector3.Distance(launchPosition, anchor.Value));
        if (ang < -90 || ang > 90)
        {
            ang += (phi / Mathf.PI) * 180;
        }
        else
        {
            ang -= (phi / Mathf.PI) * 180;
        }

        // The midpoint is on the circle of RADIUS 160 around the anchor, at the adjusted angle.
        midpoint = anchor.Value + (MathUtils.RotateZ(Vector3.right, ang) * RADIUS);
        Vector3 cross = (midpoint - launchPosition).normalized;
        if (anchor.Value.x > launchPosition.x)
        {
            cross = MathUtils.RotateZ(cross, -90);
        }
        else
        {
            cross = MathUtils.RotateZ(cross, 90);
        }

        // cross is the unit direction to the midpoint turned 90 degrees, its sign set by which
        // side of the launch point the anchor is on.
        ret = launchPosition + (midpoint - launchPosition) * t * t + Mathf.Sin(Mathf.PI * t * t) * cross * Mathf.Abs(launchPosition.x - midpoint.x) * 0.1f;
        return ret;
    }

    /// <summary>
    /// Rate form used by the release block for UP and DOWN zips; its result is capped at 562.5
    /// there.
    /// </summary>
    Vector3 ZipToPart1DerivativeVer2(float t)
    {
        Vector3 ret = Vector3.zero;
        float sidePlusRad = MathUtils.AbsoluteAngleBetween(Vector3.up, anchor.Value - launchPosition);
        if (sidePlusRad < 0)
            sidePlusRad *= -1;
        sidePlusRad /= 90f;
        Vector3 midpoint = Vector3.zero;
        float ang = MathUtils.AbsoluteAngleBetween(Vector3.right, (launchPosition - anchor.Value));

        float phi = Mathf.Acos(RADIUS / Vector3.Distance(launchPosition, anchor.Value));
        if (ang < -90 || ang > 90)
        {
            ang += (phi / Mathf.PI) * 180;
        }
        else
        {
            ang -= (phi / Mathf.PI) * 180;
        }

        midpoint = anchor.Value + (MathUtils.RotateZ(Vector3.right, ang) * RADIUS);
        Vector3 cross = (midpoint - launchPosition).normalized;
        if (anchor.Value.x > launchPosition.x)
        {
            cross = MathUtils.RotateZ(cross, -90);
        }
        else
        {
            cross = MathUtils.RotateZ(cross, 90);
        }


        // Returns 2t times the offset to the midpoint plus a sideways term of 0.1 times the x gap,
        // times 2 pi t cos(pi t), along cross.
        ret = 2 * t * (midpoint - launchPosition) + cross * Mathf.Abs(launchPosition.x - midpoint.x) * 0.1f * 2 * Mathf.PI * t * Mathf.Cos(Mathf.PI * t);
        return ret;
    }

    /// <summary>
    /// Eases the tongue point from launchPosition to the anchor in x and y with t squared, with z
    /// left at 0. Example: from (0, 0) to (200, 100), t 0.5 gives (50, 25).
    /// </summary>
    Vector3 SideLatch(float t)
    {
        Vector3 ret = Vector3.zero;

        Vector3 target = Vector3.zero;
        target.y = anchor.Value.y;
        target.x = anchor.Value.x;

        ret.x = launchPosition.x + (target.x - launchPosition.x) * t * t;
        ret.y = launchPosition.y + (target.y - launchPosition.y) * t * t;

        return ret;
    }

    /// <summary>
    /// Returns the anchor offset scaled by t; callers normalize it and set the speed themselves.
    /// </summary>
    Vector3 SideLatchDerivative(float t)
    {
        Vector3 ret = Vector3.zero;

        Vector3 target = Vector3.zero;
        target.y = anchor.Value.y;
        target.x = anchor.Value.x;

        ret.x = (target.x - launchPosition.x) * t;
        ret.y = (target.y - launchPosition.y) * t;

        return ret;
    }

    /// <summary>
    /// Preview markers for the cannon shot, created in Start and destroyed in OnDestroy;
    /// dotsVisible tracks whether they are shown.
    /// </summary>
    Sprite[] trailDots;
    bool dotsVisible;
    /// <summary>
    /// Places the nine dots along the predicted arc of a cannon shot; it does nothing outside
    /// AWAIT_LAUNCH.
    /// </summary>
    void UpdateTrail()
    {
        if (iState == State.AWAIT_LAUNCH)
        {
            Vector3 cursorPos = ChamInput.MousePosition;
            cursorPos.z = anchor.Value.z;

            // Uses the stored arrival speed aimed from the anchor toward the mouse.
            Vector3 aimVelocity = launchVelocity.magnitude * (ChamInput.MousePosition - anchor.Value).normalized;

            for (int i = 0; i < NUM_TRAIL_DOTS; i++)
            {
                // The dots sample the arc from 0.1 to 0.9 seconds in 0.1 steps.
                float currentTime = i * 0.1f + 0.1f;

                Vector3 pos = Vector3.zero;
                // Height under the same gravity Update applies: with vertical speed 500, at 0.5
                // seconds the dot is 250 minus 91.97, about 158 above the start.
                pos.y = transform.position.y + aimVelocity.y * currentTime - 0.5f * 735.75f * currentTime * currentTime;
                pos.x = transform.position.x + aimVelocity.x * currentTime;
                pos.z = transform.position.z + 20f;
                trailDots[i].transform.position = pos;
            }
        }
    }

    /// <summary>
    /// Kills the character once: later calls return at the guard. It lets go, bounces up, and
    /// reloads the level a second later.
    /// </summary>
    public void Die()
    {
        if (iState == State.DEAD)
      {
         return;
      }
      Instantiate(DoornParticle, transform.position - Vector3.forward * 20f, Quaternion.Euler(-90, 0, 0));
       ReleaseTongue();
       // The bounce is 200 times SPEED_MULTIPLIER, which is 150 units per second upward.
       rigidbody.velocity = Vector3.up * 200f * SPEED_MULTIPLIER;
       ropeScript.Disable();
       chamSprite.PlayAnim("Fall");
       iState = State.DEAD;
       grounded = false;
       // Ground stops colliding with layer 11, as in ZipTo.
       Physics.IgnoreLayerCollision(GROUND_LAYER, 11, true);
       Invoke("Reset", 1f);
    }

    /// <summary>
    /// Invoked by Die after one second.
    /// </summary>
    void Reset()
    {
        LevelLoader.Reset();
    }

    /// <summary>
    /// A color change while zipping or swinging drops the character into a fall.
    /// </summary>
    public void ChangedColor()
    {
        if (iState == State.ZIPTO || iState == State.SWING)
        {
            ropeScript.Disable();
            ReleaseTongue();
            if (rigidbody.velocity.magnitude < 150f)
            {
                chamSprite.PlayAnim("Fall");
            }
            iState = State.FALL;
        }
    }

    /// <summary>
    /// Stores and stops the velocity. If the body is still, oldVelocity keeps its value, which
    /// OnResume left at zero.
    /// </summary>
    public void OnPause()
    {
        if (rigidbody.velocity != Vector3.zero)
        {
            oldVelocity = rigidbody.velocity;
            rigidbody.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Restores the stored velocity and clears it for the next pause.
    /// </summary>
    public void OnResume()
    {
        rigidbody.velocity = oldVelocity;
        oldVelocity = Vector3.zero;
    }

    /// <summary>
    /// Called from Start so PauseManager sends OnPause and OnResume.
    /// </summary>
    public void Register()
    {
        PauseManager.Register(this);
    }

    /// <summary>
    /// Removes the objects Start instantiated outside this hierarchy and unregisters from
    /// PauseManager, mirroring Register.
    /// </summary>
    private void OnDestroy()
    {
        if (walkCursor)
        {
            Destroy(walkCursor);
        }
        if (trailDots != null)
        {
            foreach (Sprite dot in trailDots)
            {
                if (dot)
                {
                    Destroy(dot.gameObject);
                }
            }
            trailDots = null;
        }
        PauseManager.Unregister(this);
    }
    #endregion
}
