/*
 * Base class for sliding, paged HUD menus: subclasses fill menuButtons with one GameObject array
 * per page, laid out one ScreenWidth apart, and optionally call SpawnMenuPages to add page dots
 * and a page-number label. Update turns horizontal drags into page changes and eases the menu
 * toward the current page centre, while MoveIn and MoveOut run a one-second smoothstep slide that
 * enables or disables every page's buttons at its end and then calls DoneMoving. LateUpdate
 * rescales the menu to the camera's orthographic size and pins it in front of the camera, keeping
 * the page dots still while the pages scroll.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu : MonoBehaviour {
	/// <summary>
	/// Outer index is the page, inner array holds that page's buttons; entries may be null.
	/// </summary>
	protected List< GameObject[] > menuButtons = new List< GameObject[] >();
	
	List< Vector3[] > baseLocalPositions;
	
	public float spacing = 140;
	
	Vector3 scrollPos = Vector3.zero;
	
	bool pressed = false;
	bool dragging = false;
	
	internal int page = 0;
	
	protected bool movingIn = false;
	protected bool movingOut = false;
	
	float distance;
	
	protected Vector3 startPos;
	protected Vector3 pageCenter = Vector3.zero;
	protected Vector3 currentPos;
	
	/// <summary>
	/// page may reach PAGE_COUNT itself, because the swipe check is page &lt; PAGE_COUNT before
	/// incrementing.
	/// </summary>
	protected int PAGE_COUNT = 1;
	
	/// <summary>
	/// Width of one page in world units, recomputed each LateUpdate from the camera scale.
	/// </summary>
	protected float ScreenWidth = 1200;
	
	static Object pagedot;

	protected Object PageDot {
		get {
			if (pagedot == null) {
				pagedot = Resources.Load("Prefabs/pagedot");
			}
			return pagedot;
		}
	}
	
	Transform[] pageDots;
	Sprite[] pageDotSprites;
	Vector3[] pageDotPositions;
	int selectedPageDot = 0;
	TextSprite pageSprite;
	Color selectedColor;
	Color unselectedColor;
	
	Vector3 moveStart;
	Vector3 moveEnd;
	float moveTime;
	bool pagesDisabled;

	void Awake () {
		startPos = transform.position;
		HudManager.RegisterMenu(this);
	}
	
	/// <summary>
	/// Also clears the shared page-dot prefab cache so it is reloaded on next use.
	/// </summary>
	protected virtual void OnDestroy() {
		pagedot = new Object();
		pagedot = null;
		HudManager.UnregisterMenu(this);
	}
	
	protected bool menuActive = false;
	
	
	public bool Dragging {
		get { return dragging || pressed || movingIn || movingOut; }
	}
	
	protected virtual void SpawnMenuPages() {
		// With one page no dots or label are created, and pageDots stays null, which the other
		// methods check for.
		if (PAGE_COUNT > 1) {
			pageDotPositions = new Vector3[PAGE_COUNT];
			pageDots = new Transform[PAGE_COUNT];
			pageDotSprites = new Sprite[PAGE_COUNT];
			selectedColor = Color.white;
			selectedColor.a = 1;
			unselectedColor = Color.black;
			unselectedColor.a = 0.85f;
			pageSprite = ((GameObject)Instantiate(Resources.Load( "Prefabs/HUD/TextSprite" ) )).GetComponent< TextSprite >();
			pageSprite.Text = "1";
			pageSprite.Center = true;
			pageSprite.fontType = TextSprite.FontType.MENU;
			pageSprite.transform.parent = transform;
			pageSprite.transform.localScale = Vector3.one;
			pageSprite.Init();
			pageSprite.transform.localScale = Vector3.one * 0.5f;
			pageSprite.SetActive( false );
			
			for ( int i = 0; i < PAGE_COUNT; i++ ) {
				GameObject go = Instantiate( PageDot ) as GameObject;
				go.transform.parent = transform;
				// Dots step 60 apart starting at -PAGE_COUNT * 15, so five pages put them at x =
				// -75, -15, 45, 105 and 165.
				Vector3 pos = new Vector3(-PAGE_COUNT * 0.5f * 30 + 60 * i, -350, -50);
				go.transform.localPosition = pos;
				go.active = false;
				pageDotSprites[i] = go.GetComponent< Sprite >();
				pageDotPositions[i] = pos;
				pageDots[i] = go.transform;
				if (i != page) {
					pageDotSprites[i].SetColor( unselectedColor );
				}
				else {
					pageDotSprites[i].SetColor( selectedColor );
				}
			}
			
			// Syncs the highlight with a page that a subclass set before spawning, and refreshes
			// the number label.
			if (selectedPageDot != page) {
				pageDotSprites[selectedPageDot].SetColor( unselectedColor );
				selectedPageDot = page;
				pageDotSprites[selectedPageDot].SetColor( selectedColor );
				pageSprite.Text = "" + (selectedPageDot + 1);
				pageSprite.transform.localScale = Vector3.one;
				pageSprite.Init();
				pageSprite.transform.localScale = Vector3.one * 0.5f;
			}
		}
	}
	
	/// <summary>
	/// Static start page handed to the next menu that reads it; LevelMenu copies it into page and
	/// then clears it.
	/// </summary>
	internal static int pageOffset = 0;
	
	protected virtual void UpdateFunction() {
		if (movingIn || movingOut) {
			// A slide lasts one second of HudManager.DeltaTime, shaped by smoothstep between
			// moveStart and moveEnd.
			moveTime += HudManager.DeltaTime;
			currentPos = Vector3.Lerp(moveStart, moveEnd, MathUtils.SmoothStep(0, 1, moveTime));
			// Runs once per slide, since MoveIn and MoveOut reset pagesDisabled: only the current
			// page's buttons stay enabled while moving.
			if (!pagesDisabled) {
				DisableInactivePages();
			}
			pagesDisabled = true;
			if (moveTime >= 1 ) {
				if (movingIn) {
					ActivatePages( true );
				}
				else if (movingOut) {
					ActivatePages( false );
				}
				// Called before the moving flags are cleared, so overrides can still read
				// movingOut.
				DoneMoving();
				movingIn = movingOut = false;
			}
		}
		else if (menuActive) {
			if (!dragging && pressed) {
				pressed = false;
			}
			if (ChamInput.MousePressed) {
				scrollPos = ChamInput.MousePosition;
				distance = 0;
			}
			else if ( ChamInput.MouseReleased ) {
				// distance grows as the finger moves left, so a leftward drag of over a quarter
				// page, 300 units at width 1200, goes to the next page and a rightward one to the
				// previous.
				if (distance < -ScreenWidth * 0.25f) {
					if (page > 0) {
						page--;
						pageCenter.x += ScreenWidth;
					}
				}
				else if (distance > ScreenWidth * 0.25f) {
					if (page < PAGE_COUNT) {
						page++;
						pageCenter.x -= ScreenWidth;
					}
				}
				
				if (selectedPageDot != page) {
					pageDotSprites[selectedPageDot].SetColor( unselectedColor );
					selectedPageDot = page;
					pageDotSprites[selectedPageDot].SetColor( selectedColor );
					pageSprite.Text = "" + (selectedPageDot + 1);
					pageSprite.transform.localScale = Vector3.one;
					pageSprite.Init();
					pageSprite.transform.localScale = Vector3.one * 0.5f;
				}
				
				if (dragging) {
					dragging = false;
				}
				else if (pressed) {
					pressed = false;
				}
			}
			else if ( ChamInput.MouseDown ) {
				// A drag starts only after the touch moves more than 20 units and only if there is
				// more than one page, so short taps reach the buttons.
				if ( !dragging && Vector3.Distance( scrollPos, ChamInput.MousePosition ) > 20 && PAGE_COUNT > 1 ) {
					dragging = true;
					pressed = true;
					scrollPos = ChamInput.MousePosition;
				}
				if ( dragging ) {
					currentPos += (ChamInput.MousePosition.x - scrollPos.x) * Vector3.right;
					
					distance += scrollPos.x - ChamInput.MousePosition.x;
					
					scrollPos = ChamInput.MousePosition;
				}
			}
			else {
				// With no input the menu closes about 10 × DeltaTime of the gap to pageCenter each
				// frame, about 17% at 60 fps.
				currentPos += (pageCenter - currentPos) * HudManager.DeltaTime * 10;
			}
		}
	}
	
	void Update() {
		UpdateFunction();
	}
	
	/// <summary>
	/// dir is ±1; the menu slides one ScreenWidth that way from the current page and stops taking
	/// input at once.
	/// </summary>
	public void MoveOut( int dir ) {
		if (pageDots != null) {
			for ( int i =0 ; i < pageDots.Length; i++ ) {
				pageDots[i].gameObject.active = false;
			}
			pageSprite.SetActive( false );
		}
		moveStart = pageCenter;
		currentPos = pageCenter;
		moveEnd = pageCenter + dir * Vector3.right * ScreenWidth;
		moveTime = 0;
		movingOut = true;
		menuActive = false;
		pagesDisabled = false;
	}
	
	public virtual void MoveIn( int dir ) {
		// Starts one screen to the opposite side of dir and slides onto the current page; input
		// resumes immediately.
		moveStart = pageCenter - dir * Vector3.right * ScreenWidth;
		currentPos = moveStart;
		moveEnd = pageCenter;
		moveTime = 0;
		movingIn = true;
		menuActive = true;
		pagesDisabled = false;
	}
	
	protected virtual void DoneMoving() {
		
	}
	
	void DisableInactivePages() {
		for ( int i = 0; i < menuButtons.Count; i++ ) {
			for ( int j = 0; j < menuButtons[i].Length; j++ ) {
				// Unity's bool test also skips buttons that have been destroyed.
				if (menuButtons[i][j]) {
					menuButtons[i][j].gameObject.SetActiveRecursively( i == page );
				}
			}
		}
	}
	
	void ActivatePages( bool active ) {
		for ( int i = 0; i < menuButtons.Count; i++ ) {
			for ( int j = 0; j < menuButtons[i].Length; j++ ) {
				if (menuButtons[i][j]) {
					menuButtons[i][j].gameObject.SetActiveRecursively( active );
				}
			}
		}
		if (pageDots != null) {
			for ( int i = 0; i < pageDots.Length; i++ ) {
				pageDots[i].gameObject.active = active;
			}
			pageSprite.SetActive( active );
		}
	}
	
	void LateUpdate() {
		// menuActive is already true during a slide in, so positioning runs for both slide
		// directions.
		if (menuActive || movingOut) {
			LateUpdateFunction();
		}
	}
	
	float scaleRatio = 1;
	
	protected virtual void LateUpdateFunction() {	
		// Scale follows the camera against a 384 half-height, so an orthographic size of 768
		// doubles the menu and makes ScreenWidth 2400.
		scaleRatio = Camera.main.orthographicSize / 384;
		transform.localScale = Vector3.one * scaleRatio;
		ScreenWidth = 1200 * scaleRatio;
		// The menu rides 50 units in front of the camera, offset by the scroll position.
		transform.localPosition = currentPos + (Camera.main.transform.position + Vector3.forward * 50);
		if (pageDots != null) {
			for ( int i =0 ; i < pageDots.Length; i++ ) {
				// Subtracting the menu's position keeps the dots fixed on screen while the pages
				// scroll beneath them.
				pageDots[i].localPosition = pageDotPositions[i] - transform.position;
			}
			pageSprite.transform.localPosition = pageDotPositions[selectedPageDot] - transform.position + Vector3.up * 25 + Vector3.right * 3;
		}
	}
}
