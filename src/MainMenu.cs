/*
 * Runs the title screen: it waits for the intro to end, then on first boot waits for a tap and
 * fades the title art out before revealing the small title and social buttons, and on later visits
 * skips straight to that state. It also applies the saved music setting, may ask for a rating
 * once, and triggers an iCloud sync one second after start. Its single page of three green buttons
 * is spawned without page dots, and input and sliding run through Menu only once the intro has
 * ended.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenu : Menu {

	Object menuButtonPrefab;
	
	public GameObject Title;
	public GameObject TitleHD;
	public GameObject GCButton;
	public GameObject FBButton;
	public GameObject TWButton;
	public GameObject FollowUs;
	public GameObject Privolix;
	public GameObject TitleSmall;
	
	public GameObject TitleHDLite;
	public GameObject TitleLite;
	
	public GameObject giftizButton;
	
	List< System.Type[] > menu = new List<System.Type[]>();
	System.Type[] page1 = { typeof( StartButton ), typeof(OptionsButton), typeof(CreditsButton) };
	
	/// <summary>
	/// Set elsewhere to request the rating prompt; checked once, on the first post-intro update of
	/// the process.
	/// </summary>
	public static bool ShowRatingAfterGame;
	
	/// <summary>
	/// Static, so it survives reloads of the menu scene; it becomes false once the title fade ends
	/// and the tap prompt is never shown again.
	/// </summary>
	public static bool firstBoot = true;
	public static bool introShowing = true;
	
	public static void IntroOver() {
		introShowing = false;
		// A stored "Music" value of 0 means music is off; with no key at all, music plays.
		if (PlayerPrefs.HasKey("Music") && PlayerPrefs.GetInt("Music") == 0){
			GameObject.Find("Music").audio.Stop();
		}
		else {
			GameObject.Find("Music").audio.Play();
		}
	}
	
	protected override void OnDestroy() {
		menuButtonPrefab = new Object();
		menuButtonPrefab = null;
		base.OnDestroy();
	}
	
	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60;
		
		if (!firstBoot) {
			GameObject tapToStart = GameObject.Find("TapToStart");
			Renderer[] renderers = tapToStart.GetComponent<AlphaPulse>().rends;
			foreach (Renderer rend in renderers) {
				rend.enabled = false;
			}
			tapToStart.active = false;
		}
		
		if (PlayerPrefs.HasKey("Music") && PlayerPrefs.GetInt("Music") == 0){
			GameObject.Find("Music").audio.Stop();
		}
		else if (!firstBoot) {
			GameObject.Find("Music").audio.Play();
		}
		
		menu.Add(page1);
		
		pageCenter = transform.position;
		
		PAGE_COUNT = menu.Count;
		
		menuButtonPrefab = Resources.Load( "Prefabs/HUD/GreenButton" );
		SpawnMenuPages();
		
		MenuTransition.Instance.Open();
		
		// Deferred by one second and called by name; synchronize is attempted only when iCloud
		// reports itself available.
		Invoke("SynchronizeCloud", 1f);
	}
	
	void SynchronizeCloud() {
		if (iCloudBinding.isiCloudAvailable()) {
			iCloudBinding.synchronize();
		}
	}
	
	static bool ratingChecked = false;
	
	bool started = false;
	bool faded = false;
	float titleAlpha = 1;
	
	static bool touched = false;
	
	protected override void UpdateFunction() {
		if (introShowing) {
			// Returning here also skips base.UpdateFunction, so the menu ignores input and does
			// not ease or slide until IntroOver runs.
			return;
		}
		
		if (!ratingChecked) {
			// ratingChecked is static and never reset, so later visits to this menu never look at
			// ShowRatingAfterGame again.
			ratingChecked = true;
			
			if ( ShowRatingAfterGame ) {
				ShowRatingAfterGame = false;
				RateOurGame.Singleton.Ask(true);
			}
		}
		
		if (firstBoot) {
			// The tap that starts the fade is ignored while the rating screen is showing.
			if (ChamInput.MouseReleased && !started && !RateOurGame.ShowingRateScreen) {
				started = true;
				
				GameObject tapToStart = GameObject.Find("TapToStart");
				Renderer[] renderers = tapToStart.GetComponent<AlphaPulse>().rends;
				foreach (Renderer rend in renderers) {
					rend.enabled = false;
				}
				tapToStart.active = false;
			}
			if (started && !faded) {
				// Alpha falls by 4 per second, so the fade from 1 to 0 takes about 0.25 s, around
				// 15 frames at 60 fps.
				titleAlpha -= Time.deltaTime * 4;
				
				Color aColor = Title.GetComponent< Sprite >().color;
				aColor.a = titleAlpha;
				Title.GetComponent< Sprite >().SetColor(aColor);
				TitleHD.GetComponent< Sprite >().SetColor(aColor);
				
				TitleHDLite.GetComponent< Sprite >().SetColor(aColor);
				TitleLite.GetComponent< Sprite >().SetColor(aColor);
				
				if (titleAlpha <= 0) {
					faded = true;
					
					Title.SetActiveRecursively(false);
					TitleSmall.SetActiveRecursively(true);
					
					FBButton.active = true;
					TWButton.active = true;
					FollowUs.active = true;
					Privolix.active = true;
					
					HudManager.OpenFirstMenu(1);
					// Clearing firstBoot here does not trigger the branch below on this instance,
					// because started is already true.
					firstBoot = false;
				}
			}
		}
		else if (!started) {
			Title.SetActiveRecursively(false);
			if (menuActive)
				TitleSmall.SetActiveRecursively(true);
			
			FBButton.active = true;
			TWButton.active = true;
			FollowUs.active = true;
			Privolix.active = true;
			
			HudManager.OpenFirstMenu(1);
			
			started = true;
		}
		base.UpdateFunction ();
	}
	
	protected override void DoneMoving() {
		if (menuActive) {
			// Shows the small title again once a slide ends with this menu on screen.
			TitleSmall.SetActiveRecursively(true);
		}
		base.DoneMoving();
	}
	
	protected override void SpawnMenuPages ()
	{
		for ( int i = 0; i < menu.Count; i++ ) {
			GameObject[] gos = new GameObject[menu[i].Length];
			for ( int j = 0; j < menu[i].Length; j++ ) {
				GameObject go = Instantiate( menuButtonPrefab ) as GameObject;
				if (!touched) {
					touched = go.renderer.material.mainTexture.width == go.renderer.material.mainTexture.width;
				}
				go.transform.parent = transform;
				go.AddComponent( menu[i][j] );
				Sprite sprite = go.GetComponent< Sprite >();
				// Buttons stack downward from the page centre in steps of spacing; with three
				// buttons and spacing 140 the offsets are +210, +70 and -70 on top of 50 -
				// height/2.
				go.transform.localPosition = new Vector3( ScreenWidth * i, 50 - sprite.height * 0.5f + 0.5f * menu[i].Length * spacing - spacing * j, 0f );
				go.SetActiveRecursively( false );
				gos[j] = go;
			}
			
			menuButtons.Add( gos );
		}
	}
}
