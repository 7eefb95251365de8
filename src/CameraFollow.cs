/*
 * Drives an orthographic 2D camera that keeps the Chameleon and nearby points of interest in view.
 * Each CalculateViewPosition* entry point clears the shared points lists and refills them by
 * priority, from 0 for the framing points around the target up to 7 for thorns. It then calls
 * CalculateViewPosition, which fits a bounding box and writes targetPos and desiredOrthoSize.
 * LateUpdate eases toward targetPos into desiredPosition. Update eases the ortho size, adds any
 * drag scroll and clamps the camera to XMIN..YMAX. StartZoomToMax begins a startup mode that
 * frames every star and the bug at the largest size, and a tap can end it through Release and
 * SkipStartup.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraFollow : MonoBehaviour {
	
	public Transform target;

	/// <summary>
	/// Hard limits for the camera's visible edges: Update clamps the centre so the half-width and
	/// half-height stay inside them, and LateUpdate treats a Chameleon below YMIN as a fall.
	/// </summary>
	public float XMIN = -1000f;
	public float XMAX = 1000f;
	public float YMIN = -1000f;
	public float YMAX = 1000f;

	/// <summary>
	/// Region the framing logic works within: Start derives the largest ortho size from it, and
	/// CalculateViewPosition keeps the fitted view centre inside it, or centres on it when the view
	/// is larger.
	/// </summary>
	public float xViewMin = -1000f;
	public float xViewMax = 1000f;
	public float yViewMin = -1000f;
	public float yViewMax = 1000f;

	private float orthographicSize;
	/// <summary>
	/// desiredOrthoSize is the size CalculateViewPosition picks and actualOrthoSize eases toward it
	/// in Update; maxOrthoSize caps normal play, while realMaxOrthoSize fits the whole view region
	/// and serves during startup.
	/// </summary>
	private float desiredOrthoSize;
	private float actualOrthoSize;
	private float maxOrthoSize;
	private float minOrthoSize = 200.0f;

	private float realMaxOrthoSize;

	/// <summary>
	/// Camera centre chosen by the last CalculateViewPosition or ZoomToMax, with z fixed at -100;
	/// LateUpdate moves toward it.
	/// </summary>
	private Vector3 targetPos = Vector3.zero;

	private Chameleon cham;
	private Swing swing;

	public enum Theme{TERRARIUM, MYSTIC};
	public Theme theme;

	private float alpha = 1;

	private const float MAX_IPHONE_ORTHOSIZE = 400f;
	public bool StartUp = false;

	/// <summary>
	/// Scratch list that NextTarget fills with star and bug transforms and empties once their
	/// positions are copied into list 0.
	/// </summary>
	private List<Transform> scrollPositions = new List<Transform>();
	/// <summary>
	/// Highest priority index, so Awake builds eight lists, 0 to 7; lower indices are framed first,
	/// and higher lists are dropped when the view would grow past the cap.
	/// </summary>
	private int priorities = 7;
	private List<List<Vector3>> points = new List<List<Vector3>>();
	
	/// <summary>
	/// Eased camera centre, written by LateUpdate and read by Update, which adds the drag scroll
	/// and clamps it.
	/// </summary>
	private Vector3 desiredPosition = Vector3.zero;
	
	/// <summary>
	/// Counts down in Update; SkipStartup sets it to 1, so for one second ZoomedToMax stays true,
	/// the ortho size eases faster and the view methods return early.
	/// </summary>
	private float zoomingBackTimer = 0;

	/// <summary>
	/// Set in Awake so the static TapToContinue reads the latest instance's StartUp.
	/// </summary>
	private static CameraFollow instance = null;

	private Sprite leftArrow;
	private Sprite rightArrow;
	private Sprite topArrow;
	private Sprite bottomArrow;
	private Sprite white;

	/// <summary>
	/// Static so a pending level reset is recorded only once across frames; Awake clears it when a
	/// level starts.
	/// </summary>
	public static bool reset = false;
	
	/// <summary>
	/// True in startup and during the zoom-back second; CameraScale uses it to ignore pinches.
	/// </summary>
	public bool ZoomedToMax
	{
		get{
			return StartUp || zoomingBackTimer > 0;
		}

	}

	public static bool TapToContinue
	{
		get
		{
			if(instance == null)
				return false;
			else
				return instance.StartUp;
		}
	}

	/// <summary>
	/// Looks the Chameleon up whenever the field is empty, so clearing target forces a fresh lookup
	/// on the next read.
	/// </summary>
	private Transform Target
	{
		get {
			if(target == null)
			{
				target = (FindObjectOfType(typeof(Chameleon)) as Chameleon).transform;
			}
			return target;
		}
	}
	
	void Awake()
	{
		reset = false;
		instance = this;
		// Uses <= so indices 0 through priorities all exist; the view methods write up to
		// points[7].
		for(int i = 0; i <= priorities; i++)
		{
			points.Add(new List<Vector3>());
		}
	}

	void Start () {

		// aspectRatio and aspectOfYToX are width over height and aspectOfXToY is its inverse;
		// later code uses them to convert between half-height (the ortho size) and half-width.
		aspectRatio = (float)Screen.width / (float)Screen.height;

		aspectOfXToY = (float)Screen.height / (float)Screen.width;
		aspectOfYToX = aspectRatio;

		// Sorts the arrow prefab's children into four sprites by name; they start hidden until
		// StartZoomToMax shows them.
		GameObject arrow = Instantiate(Resources.Load("Prefabs/Arrows")) as GameObject;
		foreach(Transform t in arrow.transform)
		{
			switch(t.name)
			{
			case "LeftArrow":
				leftArrow = t.GetComponent<Sprite>();
				break;
			case "RightArrow":
				rightArrow = t.GetComponent<Sprite>();
				break;
			case "TopArrow":
				topArrow = t.GetComponent<Sprite>();
				break;
			case "BottomArrow":
				bottomArrow = t.GetComponent<Sprite>();
				break;
			}
		}

		arrow = new Object() as GameObject;
		arrow = null;
		topArrow.renderer.enabled = rightArrow.renderer.enabled = leftArrow.renderer.enabled = bottomArrow.renderer.enabled = false;

		// Clouds start inactive, and only the MYSTIC theme turns them on again.
		Sprite[] spriteArr = GetComponentsInChildren<Sprite>();
		foreach(Sprite r in spriteArr)
		{
			if(r.gameObject.name == "Cloud")
				r.gameObject.active = false;
		}

		Renderer sky = null;

		Renderer[] arr = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in arr)
		{
			if(r.gameObject.name == "Sky")
				sky =r;
		}
		
		switch(theme)
		{
		case Theme.TERRARIUM:
			break;
		case Theme.MYSTIC:
			foreach(Sprite r in spriteArr)
			{
				if(r.gameObject.name == "Cloud")
					r.gameObject.active = true;
			}
			break;
		}
		
		cham = Target.GetComponent<Chameleon>();

		swing = Target.GetComponent<Swing>();

		// Both sizes start at the camera's current size, so Update does not ease from zero.
		actualOrthoSize = camera.orthographicSize;
		desiredOrthoSize = actualOrthoSize;

		transform.position = Target.position;

		desiredPosition = Target.position;
		
		targetPos = Target.position;

		// Picks the size for the whole view region: half its height when it is relatively wider
		// than the screen, else half its width converted to height. A 4000 by 2000 region has
		// ratio 2, above 16:9's 1.78, giving 1000; a 2000 by 2000 region gives 2000·0.5625·0.5 =
		// 562.5.
		float camRatio = (xViewMax - xViewMin)/(yViewMax - yViewMin);

		if(camRatio > aspectRatio)
		{
			maxOrthoSize = (yViewMax - yViewMin) * 0.5f;
		}
		else if(camRatio < aspectRatio)
		{
			maxOrthoSize = ((xViewMax - xViewMin) * (aspectOfXToY)) * 0.5f;
		}
		else
		{
			maxOrthoSize = (yViewMax - yViewMin) * 0.5f;
		}

		realMaxOrthoSize = maxOrthoSize;

		// In normal play the cap is 400, or on a device reporting a density, the screen height
		// over density/160 (1080 at 320 dpi gives 540); neither may exceed realMaxOrthoSize.
		minOrthoSize = 200;
		maxOrthoSize = MAX_IPHONE_ORTHOSIZE;
		if (DisplayMetricsAndroid.DensityDPI != 0) {
			// Scale the cap by screen density over the 160 dpi baseline.
			maxOrthoSize = Screen.height / (DisplayMetricsAndroid.DensityDPI / 160f); 
		}
		if(maxOrthoSize > realMaxOrthoSize)
			maxOrthoSize = realMaxOrthoSize;
	}
	
	/// <summary>
	/// Frames every Star and the BugSpawn, if any, by putting their positions in list 0. Called
	/// after StartUp is set, so CalculateViewPosition uses realMaxOrthoSize as its limit and never
	/// trims. Does nothing when no such object exists.
	/// </summary>
	void NextTarget()
	{
		Object[] stars = FindObjectsOfType(typeof(Star));
		
		foreach(Star star in stars)
		{
			scrollPositions.Add(star.transform);
		}

		BugSpawn bug = FindObjectOfType(typeof(BugSpawn)) as BugSpawn;

		if(bug)
		{
			scrollPositions.Add(bug.transform);
		}
		
		if(scrollPositions.Count > 0)
		{
			for(int i = 0; i < points.Count;i++)
			{
				points[i].Clear();
			}
			
			for(int i = 0; i < scrollPositions.Count; i++)
			{
				points[0].Add(scrollPositions[i].position);
			}
			
			scrollPositions.Clear();
			
			CalculateViewPosition(priorities);
			
			// Startup uses the full-view size whatever the fit produced.
			desiredOrthoSize = realMaxOrthoSize;
			LevelLoader.Instance.ShowTapToStart();
		}
	}

	/// <summary>
	/// Leaves startup: hides the arrows, drops the cached target and refits around the Chameleon at
	/// once.
	/// </summary>
	public void SkipStartup()
	{
		topArrow.renderer.enabled = rightArrow.renderer.enabled = leftArrow.renderer.enabled = bottomArrow.renderer.enabled = false;
		StartUp = false;
		// While the field is null, Update returns early; reading Target, as the call below does
		// once loading is done and no menu is open, finds the Chameleon again.
		target = null;
		// Runs before zoomingBackTimer is set, because a positive timer makes ZoomedToMax true and
		// the method would return without fitting.
		CalculateViewPositionStationary(true);
		zoomingBackTimer = 1;
		LevelLoader.Instance.HideTapToStart();
	}

	/// <summary>
	/// Moves 2·deltaTime of the remaining gap toward targetPos each frame, about 3.3% at 60 fps;
	/// the result becomes desiredPosition for the next Update.
	/// </summary>
	void LateUpdate () {
		Vector3 newPosition = transform.position + (targetPos - transform.position) * Time.deltaTime * 2;
		newPosition.z = -100;

		Vector3 chamPos = cham.transform.position;

		// The static reset flag makes the fall sound and the level reset, one second later, fire
		// only once per fall.
		if(!reset && chamPos.y < YMIN && swing.GetState != Swing.State.DEAD)
		{
			reset = true;
			Invoke("Reset", 1.0f);
			AudioManager.Play(cham.audio, AudioManager.SFX.VOICE_FALL, 0.15f);
		}

		if (swing.GetState == Swing.State.AWAIT_LAUNCH)
		{
			desiredPosition = newPosition + (Target.position - newPosition);
		}
		desiredPosition = newPosition;
	}

	void Reset()
	{
		LevelLoader.Reset();
	}
	
	bool mouseDown = false;
	public bool dragging = false;
	Vector3 startPosition;
	float scrollX = 0.0f;
	float scrollY = 0.0f;

	/// <summary>
	/// Runs from Update only during startup. A press that moves more than 10 pixels becomes a drag,
	/// and the offset is the mouse travel as a fraction of screen height times realMaxOrthoSize/10:
	/// 540 of 1080 pixels with realMaxOrthoSize 1000 scrolls 50 units.
	/// </summary>
	public void UpdateDragging()
	{
		if(ChamInput.MouseDown)
		{
			if(!mouseDown)
			{
				startPosition = Input.mousePosition;
				mouseDown = true;
			}
			
			if(Vector3.Distance(startPosition,Input.mousePosition) > 10)
			{
				dragging = true;
			}
			
			if(dragging)
			{
				scrollX = ((Input.mousePosition.x - startPosition.x)/Screen.height) * realMaxOrthoSize/10;
				scrollY = ((Input.mousePosition.y - startPosition.y)/Screen.height) * realMaxOrthoSize/10;
			}
		}
		else
		{
			// A release without a drag counts as a tap, and Release ends startup 0.1 s later;
			// mouseDown stays set until then, so a press in that window keeps the old start
			// position.
			if(ChamInput.MouseReleased && !dragging)
			{
				Invoke("Release",0.1f);
			}
			else
			{
				mouseDown = false;
				dragging = false;
			}
		}
	}

	/// <summary>
	/// Ends startup and clears the drag state and scroll offset, so the view stops shifting.
	/// </summary>
	void Release()
	{
		SkipStartup();
		dragging = false;
		mouseDown = false;
		scrollX = scrollY = 0;
	}

	/// <summary>
	/// Points the camera at the view region's centre, shifted by the given scroll, at full-view
	/// size.
	/// </summary>
	public void ZoomToMax(float scrollX, float scrollY)
	{
		desiredOrthoSize = realMaxOrthoSize;
		targetPos = new Vector3(xViewMin + (xViewMax - xViewMin) * 0.5f + scrollX,
		                        yViewMin + (yViewMax - yViewMin) * 0.5f + scrollY,-100);
	}

	/// <summary>
	/// Enters startup, where the view methods return early, UpdateDragging runs and the size clamp
	/// has no upper bound.
	/// </summary>
	public void StartZoomToMax()
	{
		leftArrow.renderer.enabled = rightArrow.renderer.enabled = topArrow.renderer.enabled = bottomArrow.renderer.enabled = true;
		StartUp = true;
		scrollX = scrollY = 0;

		NextTarget();
	}

	private float aspectRatio;
	private float aspectOfXToY;
	private float aspectOfYToX;

	/// <summary>
	/// Found on first use and then reused; destroyed entries are skipped through Unity's overloaded
	/// null comparison.
	/// </summary>
	private Object[] stars;
	private Object[] paints;
	private Object[] thorns;

	private BugSpawn Bug;

	/// <summary>
	/// Frames the Chameleon at rest. It runs every tenth frame unless forced, and never in startup
	/// or zoom-back. It fills the lists around Target and fits them with every priority allowed.
	/// </summary>
	public void CalculateViewPositionStationary(bool force)
	{
		if(
			((Time.frameCount % 10 != 0) && !force) ||
		   (ZoomedToMax || StartUp))
			return;

		// Clears every list, 0 to 7 (the thorns), before it is filled again.
		for(int i = 0; i <= priorities;i++)
		{
			if(points[i] != null)
			{
				points[i].Clear();
			}
		}
		
		if(!LevelLoader.Instance.doneLoading || HudManager.MenuActive || !Target || !cham)
			return;

		#region objects
		// Layer 9 anchors within 900: same-colour ones that are beyond 450 or not above the
		// Chameleon go to list 5, other colours within 450 go to 3, near same-colour ones above go
		// to 1, and far other-colour ones are ignored.
		Collider[] sphereColls = Physics.OverlapSphere(Target.position,900,1 << 9);

		foreach (SphereCollider c in sphereColls)
		{
			AnchorPoint ap = c.GetComponent<AnchorPoint>();

			if((Vector3.Distance(ap.transform.position, Target.position) > 450 || ap.transform.position.y <= Target.position.y)  && ap.color == cham.currentColor)
			{

				points[5].Add(c.transform.position);
			}
			else if(ap.color != cham.currentColor && (Vector3.Distance(ap.transform.position, Target.position) <= 450))
			{
				points[3].Add (c.transform.position);
			}
			else if(ap.color == cham.currentColor)
			{
				points[1].Add(c.transform.position);
			}
		}

		if(stars == null)
		{
			stars =  FindObjectsOfType(typeof(Star));
		}

		foreach(Star star in stars)
		{
			if(star == null)
				continue;

			// Radii here: stars under 787.5, paints under 675, thorns and the bug under 450 and
			// 787.5.
			if(Vector3.Distance(star.transform.position, Target.position) < 875f * 0.9f)
			{
				points[1].Add(star.transform.position);
			}
		}

		if(paints == null)
		{
			paints =  FindObjectsOfType(typeof(Paint));
		}

		foreach(Paint paint in paints)
		{

			if(paint == null)
				continue;

			if(Vector3.Distance(paint.transform.position, Target.position) < 750f * 0.9f)
			{
				points[2].Add(paint.transform.position);
			}
		}

		if(thorns == null)
		{
			thorns =  FindObjectsOfType(typeof(Thorn));
		}

		foreach(Thorn t in thorns)
		{
			if(Vector3.Distance(t.transform.position, Target.position) < 450)
			{
				
				points[7].Add(t.transform.position);
			}
		}
		
		if(Bug == null)
		{
			Bug = FindObjectOfType(typeof(BugSpawn)) as BugSpawn;
		}
		
		if(Bug && Vector3.Distance(Bug.transform.position, Target.position) < 787.5f)
		{
			
			points[4].Add(Bug.transform.position);
		}
		#endregion

		// Four points 50 units around the Chameleon give a box at least 100 across, whose size of
		// 100 is then raised to the 200 floor.
		points[0].Add(Target.position + Vector3.up * 50);
		points[0].Add(Target.position - Vector3.up * 50);
		points[0].Add(Target.position + Vector3.right * 50);
		points[0].Add(Target.position - Vector3.right * 50);

		// Lists 1 and 2 are reordered by MathUtils.SortDistanceAscencing about the Chameleon; that
		// order decides which points CalculateViewPosition removes first, since it drops the last
		// entry.
		points[2] = MathUtils.SortDistanceAscencing(points[2],Target.position);
		points[1] = MathUtils.SortDistanceAscencing(points[1],Target.position);

		CalculateViewPosition(priorities);
	}


	/// <summary>
	/// Fits the view to the target plus the points in lists 0..maxPriority, writing
	/// desiredOrthoSize and targetPos; does nothing while loading or in a menu.
	/// </summary>
	public void CalculateViewPosition(int maxPriority)
	{
		if(!LevelLoader.Instance.doneLoading || HudManager.MenuActive)
			return;

		float zoomToMax = maxOrthoSize;

		if(StartUp)
			zoomToMax = realMaxOrthoSize;

		float staticMaxPriority = maxPriority;

		// Starts from the highest non-empty list, stopping at 0.
		if(points.Count > maxPriority)
		{
			while(points[maxPriority].Count == 0 && maxPriority > 0)
			{
				maxPriority--;
			}
		}

		//Find the bounds of the stuff we need to include

		float xMin, xMax;
		xMax = xMin = Target.position.x;
		float yMin, yMax;
		yMax = yMin = Target.position.y;

		for(int i = 0; i <= maxPriority; i++)
		{
			foreach(Vector3 v in points[i])
			{
				if(v.x < xMin)
					xMin = v.x;
				if(v.x > xMax)
					xMax = v.x;
				
				if(v.y > yMax)
					yMax = v.y;
				if(v.y < yMin)
					yMin = v.y;
			}

		}

		float xBoundsRange = xMax - xMin;
		float yBoundsRange = yMax - yMin;

		Vector2 middle = new Vector2(xMin + xBoundsRange * 0.5f, yMin + yBoundsRange * 0.5f);

		//Then based on aspect ratio work out new orthSize

		if(yBoundsRange > xBoundsRange * aspectOfXToY)
		{
			// Half the needed height plus a 50 margin, with width converted through height/width;
			// on 1600 by 900, a box 800 wide and 300 high needs 800·0.5625 = 450 > 300, so 450·0.5
			// + 50 = 275.
			desiredOrthoSize = yBoundsRange * 0.5f + 50;
		}
		else
		{
			desiredOrthoSize = ((xBoundsRange * aspectOfXToY) * 0.5f + 50);
		}

		// Too large outside startup: drop the last point of the highest list, or the whole list
		// when one point is left, and refit; this ends once it fits or only list 0 remains.
		if(desiredOrthoSize > zoomToMax && !StartUp && maxPriority > 0)
		{
			if(points[maxPriority].Count > 1)
			{
				points[maxPriority].RemoveAt(points[maxPriority].Count-1);
				CalculateViewPosition(maxPriority);
			}
			else
			{
				CalculateViewPosition(--maxPriority);
			}
			return;
		}

		if(desiredOrthoSize < minOrthoSize)
		{
			desiredOrthoSize = minOrthoSize;
		}
		// A fit that needed trimming, or was called with fewer than all priorities, takes the full
		// cap instead of its tight size; startup keeps its fitted size.
		if(desiredOrthoSize > zoomToMax || staticMaxPriority < priorities)
		{
			if(!StartUp)
			{
				desiredOrthoSize = zoomToMax;
			}
		}
		//Then based on ortho size + aspect ratio get x,y range of camera

		yBoundsRange = 2 * desiredOrthoSize;
		xBoundsRange = yBoundsRange * aspectOfYToX; //And based on aspect ratio switch x,y around again

		// Slides the centre so the view stays inside the view region: with xView -1000..1000,
		// width 800 and centre 800, the right edge at 1200 is 200 over, so the centre moves to
		// 600.
		if(xBoundsRange > xViewMax - xViewMin)
		{
			middle.x = (xViewMax - xViewMin) * 0.5f + xViewMin;
		}
		else
		{
			if(middle.x - (xBoundsRange)*0.5f < xViewMin)
			{
				middle.x+= Mathf.Abs(xViewMin - (middle.x - (xBoundsRange)*0.5f));
			}
			if(middle.x + (xBoundsRange)*0.5f > xViewMax)
			{
				middle.x-= Mathf.Abs(middle.x + (xBoundsRange)*0.5f - xViewMax);
			}
		}

		if(yBoundsRange > yViewMax - yViewMin) //It's huge, centre it
		{
			middle.y = (yViewMax - yViewMin) * 0.5f + yViewMin;

		}
		else
		{
			if(middle.y - (yBoundsRange)*0.5f < yViewMin)
			{
				middle.y+= Mathf.Abs(yViewMin - (middle.y - (yBoundsRange)*0.5f));
			}
			if(middle.y + (yBoundsRange)*0.5f > yViewMax)
			{
				middle.y-= Mathf.Abs(middle.y + (yBoundsRange)*0.5f - yViewMax);
			}
		}


		targetPos = middle;
		targetPos.z = -100;
	}

	/// <summary>
	/// Frames a swing about anchor, every tenth frame and never in startup or zoom-back. Layer 8
	/// ground rects within 900+swingRange add to list 5 the point on their top edge nearest the
	/// anchor in x, but only below the anchor; rects of another colour that reach above the anchor
	/// are skipped.
	/// </summary>
	public void CalculateViewPositionSwinging(Vector3 anchor, float swingRange, AnchorPoint.AnchorType anchorType)
	{
		if(
			(Time.frameCount % 10 != 0) ||
		   (ZoomedToMax || StartUp))
			return;

		for(int i = 0; i <= priorities;i++)
		{
			if(points[i] != null)
			{
				points[i].Clear();
			}
		}
		
		if(!LevelLoader.Instance.doneLoading || HudManager.MenuActive)
			return;

		#region objects
		Collider[] possibleCollsX = Physics.OverlapSphere(anchor
		                                                  ,900 + swingRange,1 << 8);

		foreach (BoxCollider c in possibleCollsX)
		{			
			if(c.GetComponent<GroundRect>().color != cham.currentColor)
			{
				if(c.transform.position.y + c.transform.localScale.y * 100 > anchor.y)
					continue;
			}

			Vector3 pos = Vector3.zero;
			pos.y = c.transform.position.y + c.transform.localScale.y * 50;

			pos.x = MathUtils.GetPointOnRectangle(c.transform.position,c.transform.localScale.x * 100,c.transform.localScale.y * 100,anchor).x;

			if(pos.y < anchor.y)
				points[5].Add(pos);

		}
		
		// Same anchor split as the stationary case, but measured from anchor with radius
		// 450+swingRange and no height test.
		Collider[] sphereColls = Physics.OverlapSphere(anchor,450 + swingRange,1 << 9);

		foreach (SphereCollider c in sphereColls)
		{
			AnchorPoint ap = c.GetComponent<AnchorPoint>();

			if(Vector3.Distance(ap.transform.position, anchor) > 450 + swingRange && ap.color == cham.currentColor)
			{
				points[5].Add(c.transform.position);
			}
			else if(ap.color != cham.currentColor && (Vector3.Distance(ap.transform.position, anchor) < 450 + swingRange))
			{
				points[3].Add (c.transform.position);
			}
			else if(ap.color == cham.currentColor)
			{
				points[1].Add(c.transform.position);
			}
		}

		if(stars == null)
		{
			stars =  FindObjectsOfType(typeof(Star));
		}

		foreach(Star star in stars)
		{
			if(star == null)
				continue;

			if(Vector3.Distance(star.transform.position, anchor) < 875f * 0.9f)
			{
				points[1].Add(star.transform.position);
			}
		}

		if(paints == null)
		{
			paints =  FindObjectsOfType(typeof(Paint));
		}

		foreach(Paint paint in paints)
		{

			if(paint == null)
				continue;

			// Paints here use 562.5 instead of 675.
			if(Vector3.Distance(paint.transform.position, anchor) < 750f * 0.75f)
			{
				points[2].Add(paint.transform.position);
			}
		}

		if(thorns == null)
		{
			thorns =  FindObjectsOfType(typeof(Thorn));
		}

		foreach(Thorn thorn in thorns)
		{
			if(thorn == null)
				continue;
			
			if(Vector3.Distance(thorn.transform.position, anchor) < 450)
			{
				
				points[7].Add(thorn.transform.position);
			}
		}
		
		if(Bug == null)
		{
			Bug = FindObjectOfType(typeof(BugSpawn)) as BugSpawn;
		}
		
		if(Bug && Vector3.Distance(Bug.transform.position, anchor) < 787.5f)
		{
			
			points[4].Add(Bug.transform.position);
		}

		#endregion

		// List 0 spans swingRange to each side and below, and above only for a LOTUS anchor.
		points[0].Add(anchor + Vector3.right * swingRange);
		points[0].Add(anchor - Vector3.right * swingRange);
		if(anchorType == AnchorPoint.AnchorType.LOTUS)
			points[0].Add(anchor + Vector3.up * swingRange);
		points[0].Add(anchor - Vector3.up * swingRange);


		points[2] = MathUtils.SortDistanceAscencing(points[2],anchor);
		points[1] = MathUtils.SortDistanceAscencing(points[1],anchor);

		CalculateViewPosition(priorities);

	}

	/// <summary>
	/// Frames a fall on every call, gathering objects around the Chameleon as at rest but framing a
	/// 900-unit square about targetPosition, so list 0 alone needs size 500.
	/// </summary>
	public void CalculateViewPositionFalling(Vector3 targetPosition)
	{

		if(ZoomedToMax || StartUp)
			return;

		for(int i = 0; i <= priorities;i++)
		{
			if(points[i] != null)
			{
				points[i].Clear();
			}
		}
		
		if(!LevelLoader.Instance.doneLoading || HudManager.MenuActive || !Target || !cham)
			return;

		#region objects
		Collider[] sphereColls = Physics.OverlapSphere(Target.position,900,1 << 9);

		foreach (SphereCollider c in sphereColls)
		{
			AnchorPoint ap = c.GetComponent<AnchorPoint>();
			
			if((Vector3.Distance(ap.transform.position, Target.position) > 450 || ap.transform.position.y <= Target.position.y)  && ap.color == cham.currentColor)
			{
				
				points[5].Add(c.transform.position);
			}
			else if(ap.color != cham.currentColor && (Vector3.Distance(ap.transform.position, Target.position) <= 450))
			{
				points[3].Add (c.transform.position);
			}
			else if(ap.color == cham.currentColor)
			{
				points[1].Add(c.transform.position);
			}
		}
		if(stars == null)
		{
			stars =  FindObjectsOfType(typeof(Star));
		}
		
		foreach(Star star in stars)
		{
			if(star == null)
				continue;
			
			if(Vector3.Distance(star.transform.position, Target.position) < 787.5f)
			{
				points[1].Add(star.transform.position);
			}
		}

		if(paints == null)
		{
			paints =  FindObjectsOfType(typeof(Paint));
		}

		foreach(Paint paint in paints)
		{

			if(paint == null)
				continue;

			if(Vector3.Distance(paint.transform.position, Target.position) < 675)
			{
				points[2].Add(paint.transform.position);
			}
		}
		
		if(thorns == null)
		{
			thorns =  FindObjectsOfType(typeof(Thorn));
		}
		
		foreach(Thorn t in thorns)
		{
			if(Vector3.Distance(t.transform.position, Target.position) < 450)
			{
				
				points[7].Add(t.transform.position);
			}
		}
		
		if(Bug == null)
		{
			Bug = FindObjectOfType(typeof(BugSpawn)) as BugSpawn;
		}
		
		if(Bug && Vector3.Distance(Bug.transform.position, Target.position) < 787.5f)
		{
			
			points[4].Add(Bug.transform.position);
		}

		#endregion

		points[0].Add(targetPosition);
		points[0].Add(targetPosition + Vector3.right * 450);
		points[0].Add(targetPosition - Vector3.right * 450);
		points[0].Add(targetPosition + Vector3.up * 450);
		points[0].Add(targetPosition - Vector3.up * 450);
		
		CalculateViewPosition(priorities);
	}

	// Update is called once per frame
	void Update () 
	{
		// Tests the field, so Update idles while SkipStartup has it cleared.
		if(!target || !cham)
			return;

		if(StartUp)
		{
			UpdateDragging();
		}

		zoomingBackTimer -= Time.deltaTime;

		Vector3 position = transform.position;

		if(alpha > 0)
		{
			if(white)
			{
				alpha -= 0.05f;
				Color c = white.color;
				c.a = alpha;
				white.SetColor(c);
			}
		}

		if(target)
		{
			position = target.position;
		}
		position.z = -100;

		// Rate 5 during zoom-back; otherwise 0.5 when zooming in and 1.5 when zooming out, so
		// widening responds faster.
		if(ZoomedToMax || zoomingBackTimer > 0)
		{
			actualOrthoSize +=( (desiredOrthoSize - actualOrthoSize)) * (Time.deltaTime * 5);
		}
		else
		{
			actualOrthoSize +=( (desiredOrthoSize - actualOrthoSize)) * (Time.deltaTime) * ((desiredOrthoSize < actualOrthoSize) ? 0.5f : 1.5f);
		}

		// Floored at minOrthoSize and capped at maxOrthoSize, except in startup, where
		// realMaxOrthoSize may exceed the cap.
		float newOrtho = Mathf.Clamp(actualOrthoSize,minOrthoSize,StartUp ? float.PositiveInfinity : maxOrthoSize);
		camera.orthographicSize = newOrtho;

		Vector3 newPosition = desiredPosition + new Vector3(scrollX,scrollY,0);

		// newOrtho/aspectOfXToY is the half-width: size 300 on 16:9 gives 533, keeping the centre
		// within XMIN+533..XMAX-533.
		newPosition.x = Mathf.Clamp(newPosition.x,XMIN + newOrtho/aspectOfXToY,XMAX - newOrtho/aspectOfXToY);
		newPosition.y = Mathf.Clamp(newPosition.y,YMIN + newOrtho,YMAX - newOrtho);

		transform.position = newPosition;

		ParralaxManager.UpdateParralax();
	}
	
	/// <summary>
	/// Editor view: current camera rect, hard bounds, green view region, a 450 radius around the
	/// target and every gathered point.
	/// </summary>
	void OnDrawGizmos()
	{
		
		Rect cameraView = new Rect(transform.position.x - camera.orthographicSize * aspectRatio,transform.position.y - camera.orthographicSize,camera.orthographicSize * aspectRatio * 2,camera.orthographicSize * 2);
		
		Gizmos.DrawWireCube(new Vector3(cameraView.xMin + cameraView.width * 0.5f, cameraView.yMax - cameraView.height * 0.5f, 0), new Vector3(cameraView.width, cameraView.height, 1));
		
		cameraView = new Rect(XMIN,YMIN,XMAX-XMIN,YMAX-YMIN);
		
		Gizmos.DrawWireCube(new Vector3(cameraView.xMin + cameraView.width * 0.5f, cameraView.yMax - cameraView.height * 0.5f, 0), new Vector3(cameraView.width, cameraView.height, 1));
		
		cameraView = new Rect(xViewMin,yViewMin,xViewMax-xViewMin,yViewMax-yViewMin);
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(new Vector3(cameraView.xMin + cameraView.width * 0.5f, cameraView.yMax - cameraView.height * 0.5f, 0), new Vector3(cameraView.width, cameraView.height, 1));
		
		Gizmos.color = Color.white;

		if(Target)
		{
			Gizmos.DrawWireSphere(Target.position,450);
		}

		for(int i = 0; i < points.Count; i++)
		{
			foreach(Vector3 v in points[i])
			{
				Gizmos.DrawWireSphere(v,1);
			}
		}
	}
}
