/*
 * Polls Fire1 and the pointer each frame and turns them into pressed, released and down flags, a
 * world-space pointer and an Action, which other scripts read through static properties on a
 * lazily created singleton. Awake and OnDestroy keep _singleton pointing at the live instance.
 * Start delays StartWorking by 0.25 s, and Update does nothing until that has run and found a
 * Chameleon. While the button is held, Update picks LAUNCH when the player awaits launch;
 * otherwise it raycasts for tongue targets (anchors and paint), then tests the ground the player
 * sits on for a walk.
 */
using UnityEngine;

public class ChamInput : MonoBehaviour
{
	public enum Action
	{
		SHOOT_TONGUE,
		WALK,
		NO_ACTION,
		CANT_SHOOT,
		LAUNCH
	}
	/// <summary>
	/// Update only rewrites this while the button is held, except during camera startup, so after
	/// release it keeps its last value.
	/// </summary>
	ChamInput.Action currentAction = Action.NO_ACTION;
	/// <summary>
	/// Compared with the magnitude of Input.acceleration on devices.
	/// </summary>
	const float shakeThreshold = 1.25f;

	/// <summary>
	/// Set by RaycastTongue on each hit; the AnchorPosition getter reads it and then clears it.
	/// </summary>
	private Vector3? anchorPosition = null;

	private CameraFollow camScript;
	private bool started = false;
	private Swing player;
	private Chameleon cham;

	private float scrollX = 0.0f;
	private float scrollY = 0.0f;
	private bool mouseDown = false;
	private bool mouseReleased = false;
	private bool mousePressed = false;

	private Vector3 mousePosition;
	private Vector3 cursorPosition;
	private Vector3 walkPosition;

	/// <summary>
	/// The static target fields outlive any single instance; they hold the last anchor and paint
	/// that were touched.
	/// </summary>
	private static AnchorPoint anchorHit;
	private static Paint paintHit;
	
	
	static ChamInput _singleton = null;
	public static ChamInput Singleton {
		get {
			if( _singleton == null ) {
				// Adding the component runs Awake, which also sets _singleton; the cursor prefab
				// is instantiated each time a new input object is created here.
				_singleton = new GameObject("Input", typeof(ChamInput) ).GetComponent<ChamInput>();
				Instantiate(Resources.Load("Prefabs/ChamCursor"));
			}
			return _singleton;
		}
	}
	
	public static ChamInput.Action CurrentAction { get { return Singleton.currentAction; } }

	public static bool MouseReleased { get { return Singleton.mouseReleased; } }
	public static bool MousePressed { get { return Singleton.mousePressed; } }
	public static bool MouseDown { get { return Singleton.mouseDown; } }
	
	public static Vector3 MousePosition { get { return Singleton.mousePosition; } }
	public static Vector3 CursorPosition { get { return Singleton.cursorPosition; } }
	public static Vector3 WalkPosition { get { return Singleton.walkPosition; } }
	/// <summary>
	/// The stored position is cleared by the read, so each hit position is handed out only once.
	/// </summary>
	public static Vector3 AnchorPosition { get{ Vector3 ret_val = Singleton.anchorPosition.Value; Singleton.anchorPosition = null; return ret_val; } }
	public static AnchorPoint AnchorHit { get { return anchorHit; } }
	public static Paint PaintHit { get { return paintHit; } }

	bool zoomed = false;
	public void Reset() {
		mouseReleased = false;
		mouseDown = false;
		mousePressed = false;
	}
	
	/// <summary>
	/// Edge-triggered: true only on the frame shaking starts, then false until the input drops
	/// back. In the editor the input is Fire2; on devices it is acceleration, where magnitudes 1.3,
	/// 1.4, 1.0, 1.3 give true, false, false, true.
	/// </summary>
	public static bool Shake {
		get {
			if( Application.isEditor ) {
				if( !shaking && Input.GetAxis( "Fire2" ) > 0.0f ) {
				 	shaking = true;
					return true;
				}
				else if( Input.GetAxis( "Fire2" ) == 0.0f )
				   	shaking = false;
				return false;
			} else {
				if( !shaking ) {
					if( Input.acceleration.magnitude > shakeThreshold ) {
					 	shaking = true;
						return true;
					}
				}
				if( Input.acceleration.magnitude <= shakeThreshold ) {
					shaking = false;
				}
				return false;
			}
		}
	}
	static bool shaking = false;
	
	void Awake() {
		// An instance placed in a scene becomes the singleton before anything asks for one.
		_singleton = this;
	}
	
	void StartWorking()
	{
		player = FindObjectOfType( typeof(Swing) ) as Swing;
		cham = FindObjectOfType( typeof(Chameleon) )  as Chameleon;
		camScript = FindObjectOfType( typeof( CameraFollow ) ) as CameraFollow;

		// Prevent other inputs from getting made after resetting level
		started = true;
	}

	void OnDestroy() {
		_singleton = null;
	}

	public static Swing Player { get { return Singleton.player; } }

	void Start() {
		// Scene objects are looked up after 0.25 s instead of immediately.
		Invoke("StartWorking",0.25f);
	}
	
	void Update() {
		if( !started || !cham ) {
			return;
		}
		
		// Pressed and released compare against last frame's mouseDown, so they must be computed
		// before mouseDown is overwritten; if it was held and Fire1 is now 0, released is true,
		// pressed false and down false.
		mouseReleased = mouseDown && !(Input.GetAxis( "Fire1" ) > 0);
		mousePressed =  !mouseDown && Input.GetAxis( "Fire1" ) > 0;
		mouseDown = Input.GetAxis( "Fire1" ) > 0;
		mousePosition = Camera.main.ScreenToWorldPoint( Input.mousePosition );

		if( player && player.TongueTransform ) {
			// Taking the tongue's depth keeps the pointer and the raycasts in the tongue's plane.
			mousePosition.z = player.TongueTransform.position.z;
		} else {
			mousePosition.z = 0.0f;
		}



		// Makes sure the player does not do anything with their tongue if they are pinching to zoom
		if( Input.touchCount == 0 ) {
			zoomed = false;
		}
		else if(Input.touchCount > 1 || zoomed ) {
			mouseDown = mouseReleased = mousePressed = false;
			zoomed = true;
		}

		if( camScript && camScript.StartUp ) { // do not register mouse buttons during game startup
			currentAction = Action.NO_ACTION;
			return; 
		}

		if( mouseDown && player )
		{
			if( camScript && camScript.StartUp )
				return;
		
			/* LAUNCH CHECK */
			if( player.GetState == Swing.State.AWAIT_LAUNCH )
			{
				// While awaiting launch, any tongue target is dropped and the cursor follows the
				// pointer.
				anchorHit = null;
				cursorPosition = mousePosition;
				currentAction = Action.LAUNCH;
			}
			else
			{
				{
					GroundRect sitting = player.SittingOn;
					/* WALK CHECK */
					if( sitting )
					{
						// The rectangle spans the ground's width around its centre and reaches 250
						// units above its top; a ground at (0,0) with scale (4,1) covers x
						// −200..200 and y −50..300.
						Rect hitArea = new Rect( sitting.transform.position.x - sitting.transform.localScale.x * 50.0f, sitting.transform.position.y - sitting.transform.localScale.y * 50.0f,
							sitting.transform.localScale.x * 100.0f, sitting.transform.localScale.y * 100.0f + 250.0f);

						// Tongue targets take priority; the walk checks run only when the raycast
						// left the action at NO_ACTION.
						RaycastTongue();
						if( currentAction == Action.NO_ACTION )
						{
							if( hitArea.Contains( mousePosition ) )
							{
								cursorPosition = mousePosition;
								currentAction = Action.WALK;
								walkPosition = cursorPosition;
								// Only the horizontal pointer position matters for a walk; y is
								// pinned to the player.
								walkPosition.y = player.transform.position.y;
							}
							else
							{
								Vector3 groundPos = mousePosition;
								groundPos.y = player.transform.position.y;
								RaycastHit hitInfo;
								// Outside the rectangle, a ray goes 50 units down from the
								// pointer's x at player height against layer mask bit 8, and the
								// walk counts only if it lands on the same GroundRect.
								if( Physics.Raycast( groundPos, -Vector3.up, out hitInfo, 50.0f, 1 << 8 ) )
								{
									if( hitInfo.collider.GetComponent<GroundRect>() == sitting )
									{
										walkPosition = groundPos;
										currentAction = Action.WALK;
									}
									else
										currentAction = Action.NO_ACTION;
								}
								else
									currentAction = Action.NO_ACTION;
							}
						}
					}
					/* TONGUE CHECK*/
					else RaycastTongue();
				}
			}
		}
	}

	void RaycastTongue() {
		RaycastHit hit;
		// The ray starts 500 units behind the pointer on z and travels 500 units forward, ending
		// at the pointer's depth, against layers 9 and 13.
		var origin = mousePosition - Vector3.forward * 500.0f;
		if( Physics.Raycast(origin, (mousePosition - origin).normalized, out hit, 500.0f, 1 << 9 | 1 << 13) )
		{
			// Swing launches the tongue at this position for CANT_SHOOT too, so every hit sets it.
			anchorPosition = hit.collider.transform.position;
			AnchorPoint anchor = hit.collider.GetComponent<AnchorPoint>();
			if( anchor ) {
				// An anchor can be shot only if it matches the chameleon's current color and lies
				// within 450 units of the tongue.
				if( anchor.color == cham.currentColor && Vector3.Distance(anchor.transform.position, player.TongueTransform.position) <= 450.0f) {
					currentAction = Action.SHOOT_TONGUE;
					anchorPosition = hit.collider.transform.position;
					anchorHit = anchor;
					anchorHit.Touched();
				}
				else if( anchor != anchorHit || !anchorHit.JustTouched ) {
					anchorHit = null;
					currentAction = Action.CANT_SHOOT;
				}
				else if( !anchorHit.JustTouched ) {
					currentAction = Action.CANT_SHOOT;
				}
				// The cursor snaps to the target's centre, not to the pointer.
				cursorPosition = anchor.transform.position;
			}
			else
			{
				Paint paint = hit.collider.GetComponent<Paint>();
				// Paint follows the opposite color rule: it can be shot only when its color
				// differs from the chameleon's, within the same 450-unit range.
				if( paint.PaintColor != cham.currentColor &&
					Vector3.Distance(paint.transform.position, player.TongueTransform.position) <= 450.0f )
				{
					currentAction = Action.SHOOT_TONGUE;
					anchorPosition = hit.collider.transform.position;
					paintHit = paint;
					paintHit.Touched();
				}
				else if( paint != paintHit || !paintHit.JustTouched ) {
					paintHit = null;
					currentAction = Action.CANT_SHOOT;
				}
				else if( paintHit && !paintHit.JustTouched ) {
					currentAction = Action.CANT_SHOOT;
				}
				cursorPosition = paint.transform.position;
			}
		}
		else if( (anchorHit && !anchorHit.JustTouched) || !anchorHit ) {
				anchorHit = null;
				cursorPosition = mousePosition;
				currentAction = ( player.GetState == Swing.State.AWAIT_LAUNCH ? Action.LAUNCH : Action.NO_ACTION );
		}
	}
}
