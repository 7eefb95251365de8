using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each part of the game (start, intro, menus, options, level select, level file, swing,
/// zoom, score screen, pause, rating prompt, effects, screen corners, hint and clouds, debug scene),
/// from the host's start through its scenes, the prefabs and typed commands; results are read from the
/// game's objects.
/// </summary>
public class PlayThroughTests {
	static void Run(params string[] commands) {
		foreach (string c in commands) GameHost.Run(c);
	}

	// A press and release on an object, through the camera that draws it (layer 14: the UI camera).
	static void Tap(GameObject go) {
		Camera cam = go.layer == 14 ? UICamera.uiCamera : Camera.main;
		Vector3 d = (go.transform.position - cam.transform.position) * (Screen.height / (2 * cam.orthographicSize));
		Input.SetMousePosition(new Vector3(d.x + Screen.width * 0.5f, d.y + Screen.height * 0.5f, 0));
		Input.SetButton("Fire1", true);
		GameHost.Step();
		Input.SetButton("Fire1", false);
		GameHost.Step();
	}

	static GameObject Button<TB>() where TB : HudElement { return T.Find<TB>().gameObject; }

	// First boot, intro over, tap to start, Start, the level button at "X Y" (README's commands;
	// level 1 is at -375 120).
	static void ToLevel(string button, bool keepPrefs = false) {
		T.Start(keepPrefs);
		Run("wait 5", "tap 0 0", "wait 3", "tap 0 205", "wait 3", "tap " + button, "wait 3");
	}

	static AudioSource Music() { return GameObject.Find("Music").audio; }

	static float Alpha(GameObject go) { return go.GetComponent<Sprite>().color.a; }

	[Fact]
	public void StartupLoadsTheMainMenu() {
		T.Start();
		Assert.Equal("mainmenu", Application.loadedLevelName);
		Assert.NotNull(T.Find<MainMenu>());
		Assert.Null(T.Find<Startup>());
	}

	[Fact]
	public void IntroLogoFadesInAndOutThenMusicStarts() {
		T.Start();
		GameObject leader = GameObject.Find("Leader");
		GameHost.Wait(1.3f);
		Assert.Equal(1f, Alpha(leader));
		Assert.True(MainMenu.introShowing);
		Assert.False(Music().isPlaying);
		GameHost.Wait(2.5f);
		Assert.False(leader.active);
		Assert.False(MainMenu.introShowing);
		Assert.True(Music().isPlaying);

		// The GUITexture logo loads the main menu when it has faded out.
		Run("load intro", "wait 3");
		Assert.Equal("intro", Application.loadedLevelName);
		GameHost.Wait(1f);
		Assert.Equal("mainmenu", Application.loadedLevelName);
	}

	[Fact]
	public void TapToStartFadesTheTitleAndBringsTheFirstMenuLaterVisitsSkipTheTap() {
		T.Start();
		MainMenu menu = T.Find<MainMenu>();
		Run("wait 4");
		Assert.Null(T.Find<StartButton>());
		Run("tap 0 0", "wait 0.1");
		Assert.False(GameObject.Find("TapToStart"));
		Assert.InRange(Alpha(menu.Title), 0.01f, 0.99f);
		Run("wait 2");
		Assert.False(menu.Title.active);
		Assert.True(menu.TitleSmall.active && menu.FBButton.active && menu.TWButton.active);
		Assert.NotNull(T.Find<StartButton>());
		Assert.NotNull(T.Find<OptionsButton>());
		Assert.NotNull(T.Find<CreditsButton>());

		Run("load mainmenu", "wait 2");
		Assert.False(GameObject.Find("TapToStart"));
		Assert.False(GameObject.Find("Leader"));
		Assert.NotNull(T.Find<StartButton>());
		Assert.True(Music().isPlaying);
	}

	[Fact]
	public void OptionsTurnMusicAndSoundOffAndKeepIt() {
		T.Start();
		Run("wait 5", "tap 0 0", "wait 3", "tap 0 65", "wait 2");
		Tap(Button<MusicButton>());
		Assert.Equal(0, PlayerPrefs.GetInt("Music"));
		Assert.False(Music().isPlaying);
		Tap(Button<SFXButton>());
		Assert.False(AudioManager.Active);
		Tap(Button<BackButtonOptions>());
		Run("wait 2");
		Assert.NotNull(T.Find<StartButton>());

		T.Start(keepPrefs: true);
		Run("wait 5", "tap 0 0", "wait 3", "tap 0 65", "wait 2");
		Assert.False(Music().isPlaying);
		Assert.Equal("Music Off", T.Find<MusicButton>().text);
		Assert.Equal("Sound Off", T.Find<SFXButton>().text);
	}

	[Fact]
	public void LevelSelectOpensLevelsAfterAStoredResult() {
		T.Start();
		P31Prefs.SetInt(Objective.GetLevelString(0, 0), 2500);
		T.Start(keepPrefs: true);
		Run("wait 5", "tap 0 0", "wait 3", "tap 0 205", "wait 3");
		LevelMenu menu = T.Find<LevelMenu>();
		List<GameObject[]> pages = T.Get<List<GameObject[]>>(menu, "menuButtons");
		Assert.Equal(5, pages.Count);
		Assert.Equal(22, pages[0].Length);
		Assert.Equal("2", pages[0][2].GetComponent<LevelButton>().text);
		Assert.Equal("", pages[0][3].GetComponent<LevelButton>().text);

		Tap(pages[0][3]); // locked: nothing
		Run("wait 2");
		Assert.Equal("mainmenu", Application.loadedLevelName);
		Tap(pages[0][2]);
		Run("wait 3");
		Assert.Equal("level", Application.loadedLevelName);
		Assert.Equal("1-2", GameObject.Find("LevelName").GetComponent<TextSprite>().Text);
		Assert.DoesNotContain(T.Get<List<Menu>>(typeof(HudManager), "menus"), m => m == null); // the main menu's menus left with it
	}

	[Fact]
	public void LevelFileIsPlacedAndSkipGoesToTheNextLevel() {
		ToLevel("-375 120");
		Assert.Equal("1-1", GameObject.Find("LevelName").GetComponent<TextSprite>().Text);
		Assert.Equal(new Vector3(-150, 30, -5), T.Find<Swing>().transform.position);
		Assert.Equal(new Vector3(100, 300, 0), T.Find<AnchorPoint>().transform.position);
		Assert.Equal(3, Star.numStars);
		Assert.NotNull(T.Find<BugSpawn>());
		Assert.False(MenuTransition.Instance.closed);

		Tap(GameObject.Find("MenuButton"));
		Run("wait 1.5");
		Tap(Button<SkipButton>());
		Assert.True(MenuTransition.Instance.closed);
		Run("wait 2");
		Assert.False(MenuTransition.Instance.closed);
		Assert.Equal("1-2", GameObject.Find("LevelName").GetComponent<TextSprite>().Text);
		Assert.Equal(1, T.Get<int>(typeof(LevelLoader), "currentLevel"));
		Assert.Single(Object.FindObjectsOfType(typeof(Swing)));

		// A device whose numbers take a decimal comma reads the file's decimal points alike.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			T.Level(0, 0);
			Assert.Equal(3.14f, T.Find<TutorialArrow>().speed);
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	// README: shoot at the flower, swing, let go, land on the lower ground, walk to the bug; runs
	// until the score screen comes.
	static Swing PlayOneOne(bool keepPrefs = false) {
		ToLevel("-375 120", keepPrefs);
		Swing swing = T.Find<Swing>();
		Run("tap 100 300", "wait 0.95");
		Assert.Equal(Swing.State.SWING, swing.GetState);
		Mesh tongue = swing.GetComponentInChildren<Tongue>().GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal((tongue.vertices.Length - 2) * 3, tongue.triangles.Length); // every segment drawn
		Run("tap 400 500", "wait 0.1");
		Assert.Equal(Swing.State.FALL, swing.GetState);
		Run("wait 1.9");
		Assert.Equal(Swing.State.STATIONARY, swing.GetState);
		Assert.Equal(-270, swing.transform.position.y, 0);
		Run("tap 850 -250");
		for (int i = 0; i < 600 && !HudManager.MenuActive; i++) GameHost.Step();
		return swing;
	}

	[Fact]
	public void SwingLandAndEatTheBugStoresTheResult() {
		Swing swing = PlayOneOne();
		Assert.Equal(Swing.State.CATCH_BUG, swing.GetState);
		Assert.Equal(0, Star.numStars);
		int stored = (int)(3100 + (1 - Objective.GetCurrentTime() / 60) * 2000); // 3 stars, the flower left, time
		Assert.Equal(stored, P31Prefs.GetInt(Objective.GetLevelString(0, 0)));
		Assert.True(HudManager.MenuActive);
		Assert.NotNull(T.Find<ScoreScreen>());
	}

	static bool InView(Vector3 p) {
		Camera cam = Camera.main;
		Vector3 d = p - cam.transform.position;
		return Mathf.Abs(d.x) <= cam.orthographicSize * cam.aspect && Mathf.Abs(d.y) <= cam.orthographicSize;
	}

	[Fact]
	public void ScrollZoomsOutToTheWholeLevelAndATapGoesBack() {
		ToLevel("-375 120");
		Camera cam = Camera.main;
		CameraFollow follow = T.Find<CameraFollow>();
		Vector3 bug = T.Find<BugSpawn>().transform.position;
		Assert.False(InView(bug));
		Run("scroll 1", "wait 2");
		Assert.True(follow.ZoomedToMax);
		Assert.Equal(T.Get<float>(follow, "realMaxOrthoSize"), cam.orthographicSize, 0);
		Assert.True(InView(bug));
		foreach (Star star in Object.FindObjectsOfType(typeof(Star))) Assert.True(InView(star.transform.position));
		Assert.True(InView(T.Find<Swing>().transform.position));
		Run("tap 0 0", "wait 3");
		Assert.False(follow.ZoomedToMax);
		Assert.True(cam.orthographicSize < 400);
		Assert.False(InView(bug));

		// Standing near a thorn (1-3) frames it by one point, however long.
		T.Level(0, 2);
		GameHost.Wait(3f);
		Assert.Single(T.Get<List<List<Vector3>>>(T.Find<CameraFollow>(), "points")[7]);
	}

	[Fact]
	public void ScoreScreenCountsUpToTheTotalUnderATitleByStars() {
		T.Start();
		P31Prefs.SetInt(Objective.GetLevelString(0, 0), 9999); // a better result is kept
		PlayOneOne(keepPrefs: true);
		ScoreScreen screen = T.Find<ScoreScreen>();
		TextSprite score = screen.score.GetComponent<TextSprite>();
		List<string> shown = new List<string>();
		for (int i = 0; i < 60 * 6; i++) {
			GameHost.Step();
			if (shown.Count == 0 || shown[shown.Count - 1] != score.Text) shown.Add(score.Text);
		}
		Assert.Equal("Excellent!", screen.title.GetComponent<TextSprite>().Text);
		Assert.True(screen.star1.active && screen.star2.active && screen.star3.active);
		Assert.Contains("3000", shown); // star bonus
		Assert.Contains("3100", shown); // + the flower that was not used
		int total = (int)(3100 + (1 - Objective.GetCurrentTime() / 60) * 2000);
		Assert.InRange(int.Parse(score.Text), total - 1, total); // + time bonus
		Assert.True(screen.totalscore.active);
		Assert.False(screen.newHighscore.renderer.enabled);
		Assert.Equal(9999, P31Prefs.GetInt(Objective.GetLevelString(0, 0)));
	}

	[Fact]
	public void MenuButtonPausesAndContinueResumes() {
		ToLevel("-375 120");
		Swing swing = T.Find<Swing>();
		Run("tap 100 300", "wait 0.7");
		Tap(GameObject.Find("MenuButton"));
		Assert.True(OptionsMenuInGame.Paused);
		Vector3 at = swing.transform.position;
		Run("wait 1.5");
		Assert.Equal(at, swing.transform.position);
		Assert.Equal(Vector3.zero, swing.rigidbody.velocity);
		Assert.True(Music().volume < 0.1f);
		Tap(Button<ContinueButton>());
		for (int i = 0; i < 120 && OptionsMenuInGame.Paused; i++) GameHost.Step();
		Assert.True(swing.rigidbody.velocity.magnitude > 200); // its speed back
		Run("wait 0.5");
		Assert.False(OptionsMenuInGame.Paused);
		Assert.Equal(1f, Music().volume);
		Assert.Equal(Swing.State.SWING, swing.GetState);
		Assert.True(Vector3.Distance(at, swing.transform.position) > 50);

		// Paused again at rest, it stays at rest: the swing's speed is not given back twice.
		Run("tap 400 500", "wait 2.5");
		Assert.Equal(Swing.State.STATIONARY, swing.GetState);
		at = swing.transform.position;
		Tap(GameObject.Find("MenuButton"));
		Run("wait 1.5");
		Tap(Button<ContinueButton>());
		for (int i = 0; i < 120 && OptionsMenuInGame.Paused; i++) GameHost.Step();
		Run("wait 0.5");
		Assert.Equal(at, swing.transform.position);
	}

	[Fact]
	public void DueRatingPromptYesOpensTheStoreAndNeverAsksAgain() {
		T.Start();
		PlayerPrefs.SetInt("asked1.2", 1);
		PlayerPrefs.SetInt("runsUntilAsk1.2", 1); // this next run makes it due
		T.Start(keepPrefs: true);
		Run("wait 5", "tap 0 300", "wait 2"); // on the prompt, off its buttons
		Assert.True(RateOurGame.ShowingRateScreen);
		Assert.Null(T.Find<StartButton>()); // the tap was not a tap to start
		Tap(GameObject.Find("Yes"));
		Assert.Contains(Engine.Output, l => l.StartsWith("OpenURL market://details?id="));
		Assert.Null(T.Find<RateButton>());
		Run("wait 1");
		Assert.Null(T.Find<StartButton>()); // the answer was not a tap to start either

		PlayerPrefs.SetInt("runsUntilAsk1.2", 1);
		T.Start(keepPrefs: true);
		Run("wait 5");
		Assert.Null(T.Find<RateButton>());
		Assert.False(GameHost.Quitted);
		Run("key escape");
		Assert.True(GameHost.Quitted);
	}

	static int Count(List<string> played, string clip) { return played.FindAll(c => c == clip).Count; }

	[Fact]
	public void EffectsPlayOnceAtATimeAndTheSfxSettingMutesThem() {
		ToLevel("-375 120");
		AudioSource sfx = AudioManager.singleton.audio;
		int dud = Count(sfx.played, "Flower_Dud");
		Run("tap -300 60"); // a walk plays its sound a frame after the tap
		for (int i = 0; i < 10 && Count(sfx.played, "Flower_Dud") == dud; i++) GameHost.Step();
		Assert.Equal(dud + 1, Count(sfx.played, "Flower_Dud"));
		Assert.Equal(0.5f, sfx.volume);
		AudioManager.Play(AudioManager.SFX.FLOWER_DUD, 0.5f); // the same frame's repeat: not stacked
		Assert.Equal(dud + 1, Count(sfx.played, "Flower_Dud"));
		Run("tap -250 60", "wait 0.1");
		Assert.Equal(dud + 2, Count(sfx.played, "Flower_Dud"));
		AudioManager.Play(AudioManager.SFX.STAR_PICKUP, 1f, 0.2f, false); // pitched, on the shared source
		AudioManager.Play(AudioManager.SFX.PAINT_PICKUP);
		Assert.Equal(1f, sfx.pitch);

		PlayerPrefs.SetInt("SFX", 0);
		ToLevel("-375 120", keepPrefs: true);
		Run("tap -300 60", "wait 1");
		Assert.Equal(Swing.State.STATIONARY, T.Find<Swing>().GetState);
		Assert.True(T.Find<Swing>().transform.position.x < -200);
		Assert.Empty(AudioManager.singleton.audio.played);
	}

	[Fact]
	public void LevelNameLettersAndButtonsArePinnedToScreenCorners() {
		ToLevel("-375 120");
		TextSprite name = GameObject.Find("LevelName").GetComponent<TextSprite>();
		Assert.Equal(3, name.GetComponentsInChildren<FontRect>().Length); // "1-1"
		Assert.True(name.Center);
		float[] x = System.Array.ConvertAll(name.GetComponentsInChildren<FontRect>(), f => f.transform.localPosition.x);
		System.Array.Sort(x);
		Assert.Equal(-x[0], x[2], 1); // centred: the two ones lie alike on either side
		GameObject menu = GameObject.Find("MenuButton");
		float w = menu.GetComponent<AttachToCamera>().width;
		for (int i = 0; i < 2; i++) {
			Vector3 ui = UICamera.uiCamera.transform.position;
			float half = 384 * Screen.width / (float)Screen.height;
			// Top right, 20 in: the text's right edge and top.
			Assert.Equal(ui.x + half - 20, name.transform.position.x + name.width / 2, 1);
			Assert.Equal(ui.y + 384 - 20, name.transform.position.y + name.height / 2, 1);
			// Bottom left, 15 in over the density factor 1.5.
			Assert.Equal(ui.x - half + 10, menu.transform.position.x - w / 2, 1);
			Screen.width = 1280;
			GameHost.Step();
		}
		AttachToCamera corner = new GameObject("Corner").AddComponent<AttachToCamera>(); // no sprite: 1 by 1
		corner.side = AttachToCamera.Attachment.TOP_RIGHT;
		GameHost.Step();
		Vector3 top = UICamera.uiCamera.ViewportToWorldPoint(Vector3.one);
		Assert.Equal(new Vector2(top.x - 0.5f, top.y - 0.5f), (Vector2)corner.transform.position);
	}

	[Fact]
	public void HintShowsWhenTheChameleonEntersAndCloudsDrift() {
		T.Start();
		P31Prefs.SetInt(Objective.GetLevelString(0, 10), 1000); // opens level 12
		ToLevel("125 0", keepPrefs: true);
		Renderer hint = T.Find<EnableOnTrigger>().GetComponentInChildren<Renderer>();
		Transform cloud = ((Component)System.Array.Find(Object.FindObjectsOfType(typeof(ScrollAround)), c => ((Component)c).transform.parent == null)).transform;
		float x = cloud.position.x;
		Assert.False(hint.enabled);
		Run("tap 100 300", "wait 0.2");
		Assert.False(hint.enabled);
		Run("wait 0.8");
		Assert.True(hint.enabled);
		Assert.InRange(cloud.position.x - x, 5f, 16f); // 5 to 15 a second, for 62 frames
	}

	[Fact]
	public void DebugSceneSpawnsTenChameleonsAndPrintsTheMarker() {
		T.Start();
		Run("load debug");
		Assert.Contains("BAAAA", Engine.Output);
		Assert.Empty(Object.FindObjectsOfType(typeof(Chameleon)));
		Run("button Spawn Chameleon");
		Assert.Equal(10, Object.FindObjectsOfType(typeof(Chameleon)).Length);
		GameHost.Step();
		Assert.Contains("Current Count: 10", GUILayout.shown);
	}
}
