/*
 * Builds a paged level-select menu with one page per theme, each holding a title banner and a 3×7
 * grid of level buttons, plus a final page with a back button and a gift button. Button lock state
 * comes from whether a preference key exists for the level before it, and the grid is rebuilt in
 * place whenever the iCloud key-value store reports a change. Paging, page dots and sliding in and
 * out are inherited from Menu; this class fills menuButtons and keeps the back button fixed while
 * pages scroll.
 */
using UnityEngine;
using System.Collections;

public class LevelMenu : Menu {
	
	const float top = 180;
	const float xSpacing = 5;
	const float ySpacing = 5;
	
	public Object menuButtonPrefab;
	public Object backButtonPrefab;
	public Object giftButtonPrefab;
	
	public Object[] themeTitles;
	public Object titleBG;
	
	/// <summary>
	/// Number of theme pages; themes and themeTitles are indexed up to this count.
	/// </summary>
	int NUM_THEMES = 4;
	
	public string[] themes = new string[] { "terrarium", "mystic", "desert", "jungle" };
	public string[] themesNames = new string[] { "The Terrarium", "Mystic Lake", "Blazing Desert", "Lost Jungle" };
	
	GameObject backButton;
	Vector3 backButtonPosition = new Vector3(-399f, -325, -50);
	
	/// <summary>
	/// One-shot horizontal offset added to pageCenter in Start and then cleared, so it must be set
	/// before this menu is created to open scrolled away from the first page.
	/// </summary>
	public static float startingOffset = 0;
	
	void Start() {
		pageCenter = transform.position + startingOffset * Vector3.right;
		startingOffset = 0;
		// page is taken from Menu.pageOffset before spawning so that base.SpawnMenuPages
		// highlights the matching page dot; the static offset is then cleared so later menus start
		// at page 0.
		page = pageOffset;
		SpawnMenuPages();
		pageOffset = 0;
		// Overrides the 5 used for dot creation with 4, because Menu allows page to go up to
		// PAGE_COUNT inclusive, so pages 0 to 4 stay reachable and the gift page is the last.
		PAGE_COUNT = menuButtons.Count - 1;
		// Subscribes to a static event, so OnDestroy must remove the handler or a destroyed menu
		// would still be called.
		iCloudManager.keyValueStoreDidChangeEvent += UpdateLevels;
	}
	
	protected override void OnDestroy( ) {
		iCloudManager.keyValueStoreDidChangeEvent -= UpdateLevels;
		base.OnDestroy();
	}
	
	protected override void SpawnMenuPages() {
		GameObject[] gos;
		for (int j = 0; j < NUM_THEMES; j++) {
			// Slot 0 is the theme title and slots 1 to 21 are the level buttons, so level n sits
			// at index n + 1.
			gos = new GameObject[22];
			GameObject title = Instantiate(titleBG) as GameObject;
			title.transform.parent = transform;
			Sprite titleSprite = title.GetComponent< Sprite >();
			// Pages are one ScreenWidth apart, so theme j's title is centred on page j, with its
			// top 50 units below y = 384.
			title.transform.localPosition = new Vector3( ScreenWidth * j, 384 - (titleSprite.height * 0.5f + 50), 10f );
			
			GameObject titleText = Instantiate(themeTitles[j]) as GameObject;
			titleText.transform.parent = title.transform;
			titleText.transform.localPosition = -Vector3.forward;
			titleText.GetComponent< Sprite >().drawLayer = 10;
			titleSprite = titleText.GetComponent< Sprite >();
			TextSprite ts = titleText.GetComponentInChildren< TextSprite >();
			ts.transform.localPosition = Vector3.right * (titleSprite.width * 0.5f - 15) - Vector3.up * titleSprite.height * 0.5f + Vector3.up * 32 - Vector3.forward * 50;
			ts.Center = false;
			ts.AlignRight = true;
			
			gos[0] = title;
			// Everything spawns inactive; Menu.ActivatePages shows it when the menu slides in.
			title.SetActiveRecursively( false );
			for ( int i = 0; i < 3; i++ ) {
				for ( int p = 0; p < 7; p++ ) {
					GameObject go = Instantiate( menuButtonPrefab ) as GameObject;
					go.transform.parent = transform;
					int level = i * 7 + p;
					// A level counts as unlocked if it is level 0 of theme 0 or the key for the
					// previous level in the same theme exists; only theme 0 takes the SetData and
					// Unlocked path, and every other button calls Locked.
					if ((level == 0 && j == 0 || P31Prefs.HasKey( Objective.GetLevelString( j, level - 1 ) ))) {
						if (j == 0) {
							((LevelButton)go.GetComponent< LevelButton >()).SetData( i * 7 + p + 1, themes[j] );
							((LevelButton)go.GetComponent< LevelButton >()).Unlocked( j, level );
						}
						else {
							((LevelButton)go.GetComponent< LevelButton >()).Locked( );
						}
					}
					else {
						((LevelButton)go.GetComponent< LevelButton >()).Locked( );
					}
					
					Sprite buttonSprite = go.GetComponent< Sprite >();
					// Column p is offset (p - 3) button widths plus spacing from the page centre,
					// so with 100-wide buttons p = 0 lands at x = -315 and p = 6 at +315; rows
					// step down one button height from top.
					go.transform.localPosition = new Vector3( ScreenWidth * j + (-3 + p) * (xSpacing + buttonSprite.width), -buttonSprite.height * 0.5f + top - i * buttonSprite.height, 0f );
					go.SetActiveRecursively( false );
					gos[i * 7 + p + 1] = go;
				}
			}
			menuButtons.Add( gos );
		}
		
		// Extra page after the themes, index NUM_THEMES, holding the back button in slot 0 and the
		// gift button in slot 1.
		gos = new GameObject[2];
		backButton = Instantiate(backButtonPrefab) as GameObject;
		backButton.transform.parent = transform;
		backButton.transform.localPosition = backButtonPosition;
		backButton.SetActiveRecursively( false );
		gos[0] = backButton;
		
		GameObject giftButton = Instantiate(giftButtonPrefab) as GameObject;
		giftButton.transform.parent = transform;
		Sprite giftButtonSprite = giftButton.GetComponent< Sprite >();
		giftButton.transform.localPosition = new Vector3( ScreenWidth * NUM_THEMES, 0, 0);
		giftButton.SetActiveRecursively( false );
		gos[1] = giftButton;
		
		menuButtons.Add( gos );
		
		// Counting the extra page gives 5, so the base class creates five page dots.
		PAGE_COUNT = menuButtons.Count;
		base.SpawnMenuPages();
	}
	
	void UpdateLevels(ArrayList list) {
		// Re-reads unlock state 0.25 s after the change event, by method name, so the rename of
		// ReallyUpdateLevels must be kept in sync.
		Invoke("ReallyUpdateLevels", 0.25f);
	}
	
	void ReallyUpdateLevels() {
		for (int j = 0; j < NUM_THEMES; j++) {
			for ( int i = 0; i < 3; i++ ) {
				for ( int p = 0; p < 7; p++ ) {
					GameObject go = menuButtons[j][i * 7 + p + 1];
					int level = i * 7 + p;
					// Each button is switched on while its lock state is reapplied and then
					// returned to its earlier active state, so pages not on screen stay hidden.
					bool active = go.active;
					go.SetActiveRecursively( true );
					if ((level == 0 && j == 0 || P31Prefs.HasKey( Objective.GetLevelString( j, level - 1 ) ))) {
						if (j == 0) {
							((LevelButton)go.GetComponent< LevelButton >()).SetData( i * 7 + p + 1, themes[j] );
							((LevelButton)go.GetComponent< LevelButton >()).Unlocked( j, level );
						}
						else {
							((LevelButton)go.GetComponent< LevelButton >()).Locked( );
						}
					}
					else {
						((LevelButton)go.GetComponent< LevelButton >()).Locked( );
					}
					go.SetActiveRecursively( active );
				}
			}
		}
	}
	
	protected override void LateUpdateFunction () {
		base.LateUpdateFunction();
		// While resting, this subtracts the menu's position so the back button stays put as pages
		// scroll; during a slide in or out it travels with the menu.
		if (!movingIn && !movingOut)
			backButton.transform.localPosition = backButtonPosition - transform.position;
	}
}
