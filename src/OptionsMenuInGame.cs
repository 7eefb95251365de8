/*
 * Builds the in-game pause menu with continue, skip, level-select and quit buttons, and exposes
 * through a static instance whether the game is paused. Sliding in pauses via PauseManager and
 * fades the "Music" object's volume down, and sliding out fades it back up and resumes once the
 * slide ends, unless audioOverride is set. Positioning replaces the base version, so this menu
 * follows the camera without scaling or page dots.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionsMenuInGame : Menu {
	Object menuButtonPrefab;
	
	List< System.Type[] > menu = new List<System.Type[]>();
	System.Type[] page1 = { typeof( ContinueButton ), typeof( SkipButton ), typeof( LevelSelectButton ), typeof( QuitButton ) };
	
	public OptionsMenuInGame() {
		// The static instance is set by the constructor, so the most recently created menu is the
		// one Paused reads.
		instance = this;
	}
	
	static OptionsMenuInGame instance = null;
	AudioSource music;
	Object[] everything;
	float vol;
	float startVol;
	
	public static bool audioOverride = false;
	
	public static bool Paused {
		get {
			if (instance) {
				// Counts as paused from the start of a slide in until the end of the slide out.
				return instance.menuActive || instance.movingOut;
			}
			else {
				return false;
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		audioOverride = false;
		menu.Add(page1);
				
		pageCenter = transform.position;
		
		PAGE_COUNT = menu.Count;
		
		menuButtonPrefab = Resources.Load( "Prefabs/HUD/GreenButton" );
		SpawnMenuPages();
	}
	
	protected override void OnDestroy() {
		menuButtonPrefab = new Object();
		menuButtonPrefab = null;
		base.OnDestroy();
	}
	
	protected override void SpawnMenuPages ()
	{
		for ( int i = 0; i < menu.Count; i++ ) {
			GameObject[] gos = new GameObject[menu[i].Length];
			for ( int j = 0; j < menu[i].Length; j++ ) {
				GameObject go = Instantiate( menuButtonPrefab, transform.position, Quaternion.identity ) as GameObject;
				go.layer = gameObject.layer;
				go.transform.parent = transform;
				go.AddComponent( menu[i][j] );
				Sprite sprite = go.GetComponent< Sprite >();
				go.transform.localPosition = new Vector3( ScreenWidth * i, -sprite.height * 0.5f + 0.5f * menu[i].Length * spacing - spacing * j, 0f );
				go.GetComponent< HudElement >().depth = -50;
				// Text is set up only for buttons whose HUD element has text.
				if (go.GetComponent< HudElement >().text != string.Empty) {
					go.GetComponent< HudElement >().InitializeText();
				}
				go.SetActiveRecursively( false );
				gos[j] = go;
			}
			
			menuButtons.Add( gos );
		}
	}
	
	public override void MoveIn( int dir ) {
		PauseManager.Pause();
		base.MoveIn( dir );
	}
	/// <summary>
	/// movingOut is still true here because Menu clears the flags only after DoneMoving, so this
	/// restores the volume and resumes only after a slide out.
	/// </summary>
	protected override void DoneMoving ()
	{
		if (movingOut) {
			movingOut = false;
			if (music) {
				music.volume = startVol;
			}
			PauseManager.Resume();
		}
		base.DoneMoving();
	}
	
	protected override void LateUpdateFunction ()
	{
		if (!audioOverride) {
			if (menuActive) {
				// The music source and its starting volume are captured the first time the menu is
				// active and a "Music" object exists.
				if (music == null && GameObject.Find( "Music" )) {
					music = GameObject.Find( "Music" ).audio;
					vol = music.audio.volume;
					startVol = music.audio.volume;
				}
				if (vol > 0) {
					// Volume fades by 1 per second, so music at 0.8 goes quiet in about 0.8 s and
					// comes back at the same rate while the menu slides out.
					vol -= Time.deltaTime;
				}
				if (music) {
					music.volume = vol;
				}
			}
			else if (movingOut) {
				if (vol < startVol) {
					vol += Time.deltaTime;
				}
				if (music != null) {
					music.volume = vol;
				}
			}
		}
		transform.localPosition = currentPos + (Camera.main.transform.position + Vector3.forward * 50);
	}
}
