using UnityEngine;

/// <summary>
/// The scenes, built in code as Unity's scene files would hold them: the objects and field
/// settings that the scripts look up by name, type and public field.
/// </summary>
public static class Scenes {
	/// <summary>
	/// The scene LevelButton loads to play a level.
	/// </summary>
	public const string LEVEL = "level";

	/// <summary>
	/// The scenes a typed "load" may start.
	/// </summary>
	public static readonly string[] Names = { "startup", "intro", "mainmenu", LEVEL, "debug" };

	public static void Register() {
		Engine.RegisterScene( "startup", Startup );
		Engine.RegisterScene( "intro", IntroScene );
		Engine.RegisterScene( "mainmenu", MainMenuScene );
		Engine.RegisterScene( LEVEL, LevelScene );
		Engine.RegisterScene( "debug", DebugScene );
		Engine.RegisterPrefab( "Host/Chameleon", PlainChameleon );
	}

	/// <summary>
	/// A chameleon without Swing: it only shows and keeps its colour, so it needs no level.
	/// </summary>
	static GameObject PlainChameleon() {
		GameObject cham = new GameObject( "Chameleon" );
		Art( "Sprite", cham, Vector3.zero, 128, 128 );
		cham.AddComponent< Chameleon >();
		return cham;
	}

	/// <summary>
	/// The boot scene. The rating prompt lives here: it keeps itself (DontDestroyOnLoad) and
	/// counts app runs in Start, so it is made once per run, not on every visit to the menu.
	/// The orientation follower keeps itself too; it shares that object, which LevelLoader.Clear
	/// also keeps.
	/// </summary>
	static void Startup() {
		new GameObject( "Startup" ).AddComponent< Startup >();
		GameObject rate = new GameObject( "RateOurGame" );
		rate.AddComponent< RateOurGame >();
		rate.AddComponent< RotateView >();
	}

	/// <summary>
	/// The GUITexture intro logo: LeaderFade fades it and then loads the main menu.
	/// </summary>
	static void IntroScene() {
		GameObject logo = new GameObject( "Logo", typeof( GUITexture ) );
		logo.AddComponent< LeaderFade >().leader = logo.GetComponent< GUITexture >();
	}

	static void MainMenuScene() {
		NewMainCamera( "Main Camera" );
		NewCamera( "UICamera" ).AddComponent< UICamera >();

		// ChamInput reads taps only once it has found a Chameleon, so the title shows one.
		GameObject cham = (GameObject)Object.Instantiate( Resources.Load( "Host/Chameleon" ) );
		cham.name = "Chameleon";
		cham.transform.position = new Vector3( -300, -200, 0 );
		// It stands on a ground piece whose texture and grass scroll under it (drawn behind the menu).
		GameObject ground = Hud( "LevelPieces/GroundGreen", "Ground" );
		ground.transform.position = new Vector3( -300, -314, 0 );
		ground.transform.localScale = new Vector3( 3, 1, 1 );
		ground.GetComponent< GroundRect >().scrollSpeed = 0.25f;

		// The menu's music; MainMenu and IntroOver start it, so it does not play on its own.
		GameObject music = (GameObject)Object.Instantiate( Resources.Load( "Prefabs/GameMusic" ) );
		music.name = "Music";
		music.audio.playOnAwake = false;

		MainMenu menu = new GameObject( "MainMenu" ).AddComponent< MainMenu >();
		menu.Title = Art( "Title", null, new Vector3( 0, 120, 0 ), 800, 300 );
		menu.TitleHD = Art( "TitleHD", menu.Title, Vector3.zero, 800, 300 );
		menu.TitleHD.AddComponent< HDOnly >();
		menu.TitleLite = Art( "TitleLite", menu.Title, Vector3.zero, 800, 300 );
		menu.TitleLite.AddComponent< LiteOnly >();
		menu.TitleHDLite = Art( "TitleHDLite", menu.Title, Vector3.zero, 800, 300 );
		menu.TitleHDLite.AddComponent< HDLiteOnly >();
		menu.TitleSmall = Art( "TitleSmall", null, new Vector3( 0, 300, 0 ), 400, 150 );
		menu.GCButton = Art( "GCButton", null, new Vector3( 440, 330, 0 ), 64, 64 );
		menu.FBButton = Art( "FBButton", null, new Vector3( -440, -330, 0 ), 64, 64 );
		menu.TWButton = Art( "TWButton", null, new Vector3( -360, -330, 0 ), 64, 64 );
		menu.FollowUs = Art( "FollowUs", null, new Vector3( -400, -270, 0 ), 160, 40 );
		menu.Privolix = Art( "Privolix", null, new Vector3( 400, -330, 0 ), 200, 60 );
		menu.giftizButton = Art( "giftizButton", null, new Vector3( -440, 330, 0 ), 64, 64 );
		foreach (GameObject go in new GameObject[] { menu.TitleSmall, menu.GCButton, menu.FBButton, menu.TWButton, menu.FollowUs, menu.Privolix, menu.giftizButton }) {
			go.active = false;
		}

		new GameObject( "OptionsMenu" ).AddComponent< OptionsMenu >();

		LevelMenu levels = new GameObject( "LevelMenu" ).AddComponent< LevelMenu >();
		levels.menuButtonPrefab = Resources.Load( "Prefabs/HUD/LevelButton" );
		levels.backButtonPrefab = Resources.Load( "Prefabs/HUD/BackButton" );
		levels.giftButtonPrefab = Resources.Load( "Prefabs/HUD/GiftButton" );
		levels.titleBG = Resources.Load( "Prefabs/HUD/TitleBG" );
		levels.themeTitles = new Object[4];
		for (int i = 0; i < 4; i++) {
			levels.themeTitles[i] = Resources.Load( "Prefabs/HUD/ThemeTitle" + i );
		}

		TapToStart( new Vector3( 0, -200, 0 ) );

		// The intro logo covers the screen; LeaderFadeSprite fades it and hides it. It is 4:3 art
		// under a camera 768 units tall, so ScaleToAspect widens it to wider screens.
		GameObject leader = Art( "Leader", null, new Vector3( 0, 0, -60 ), 1024, 768 );
		leader.AddComponent< ScaleToAspect >();
		Sprite logo = leader.GetComponent< Sprite >();
		logo.SetColor( new Color( 1, 1, 1, 0 ) );
		leader.AddComponent< LeaderFadeSprite >().leader = logo;
	}

	/// <summary>
	/// The level scene: LevelLoader builds the level (its camera included) from the level file;
	/// the objects here stay while levels change (see LevelLoader.Clear).
	/// </summary>
	static void LevelScene() {
		GameObject ui = NewCamera( "UICamera" );
		ui.layer = 14;
		ui.AddComponent< UICamera >();

		GameObject bg = NewCamera( "BGCamera" );
		bg.AddComponent< BGCamera >();
		GameObject sky = Art( "Sky", bg, new Vector3( 0, 0, 1000 ), 2048, 1536 );
		sky.AddComponent< LoadSkyMaterial >();

		GameObject menuButton = Hud( "Prefabs/HUD/MenuButton", "MenuButton" );
		// Keeps its size on screen in step with the screen height (768 pixels as the base).
		menuButton.AddComponent< ScaleWithResolution >();
		GameObject resetButton = Hud( "Prefabs/HUD/ResetButton", "ResetButton" );

		GameObject levelName = Hud( "Prefabs/HUD/TextSprite", "LevelName" );
		levelName.layer = 14;
		levelName.GetComponent< TextSprite >().Text = string.Empty;
		AttachTextToCamera corner = levelName.AddComponent< AttachTextToCamera >();
		corner.side = AttachTextToCamera.Attachment.TOP_RIGHT;
		corner.offset = new Vector2( -20, -20 );

		TapToStart( new Vector3( 0, -250, 0 ) );

		LevelLoader loader = new GameObject( "Load" ).AddComponent< LevelLoader >();
		loader.menuButton = menuButton;
		loader.resetButton = resetButton;
	}

	/// <summary>
	/// The debug tools on one screen: chameleon spawner with count and frame rate, the wake marker,
	/// the zip curve plot, the rebuilt text with mesh count, the gizmo sphere.
	/// </summary>
	static void DebugScene() {
		NewMainCamera( "Main Camera" );
		new GameObject( "SpawnChameleon" ).AddComponent< SpawnChameleon >().cham = Resources.Load( "Host/Chameleon" );
		new GameObject( "Test" ).AddComponent< Test >();
		Plot plot = new GameObject( "Plot" ).AddComponent< Plot >();
		plot.launchPosition = new Vector3( -200, 0, 0 );
		plot.anchorPoint = new Vector3( 0, 200, 0 );
		plot.Radius = 160;
		GameObject text = Hud( "Prefabs/HUD/TextSprite", "RandomText" );
		text.transform.position = new Vector3( 0, -200, 0 );
		text.GetComponent< TextSprite >().Text = "Random";
		text.AddComponent< RandomText >();
		new GameObject( "DrawSphere" ).AddComponent< DrawSphere >();
	}

	static GameObject NewCamera( string name ) {
		GameObject go = new GameObject( name );
		go.transform.position = new Vector3( 0, 0, -100 );
		go.AddComponent< Camera >().orthographicSize = 384;
		return go;
	}

	static GameObject NewMainCamera( string name ) {
		GameObject go = NewCamera( name );
		go.tag = "MainCamera";
		return go;
	}

	/// <summary>
	/// The tap-to-start prompt, pulsing.
	/// </summary>
	static void TapToStart( Vector3 position ) {
		GameObject tap = Art( "TapToStart", null, position, 400, 64 );
		tap.AddComponent< AlphaPulse >().rends = new Renderer[] { tap.renderer };
	}

	static GameObject Hud( string path, string name ) {
		GameObject go = (GameObject)Object.Instantiate( Resources.Load( path ) );
		go.name = name;
		return go;
	}

	/// <summary>
	/// A still sprite with its quad, material and texture.
	/// </summary>
	static GameObject Art( string name, GameObject parent, Vector3 localPosition, float width, float height ) {
		GameObject go = new GameObject( name );
		if (parent) {
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = localPosition;
		go.AddComponent< MeshFilter >();
		Material material = new Material( Shader.Find( "Sprite" ) );
		material.mainTexture = new Texture2D( (int)width, (int)height );
		go.AddComponent< MeshRenderer >().sharedMaterial = material;
		go.AddComponent< Sprite >().SetSize( width, height );
		return go;
	}
}
