using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The screen as text: scene, menus and their buttons, HUD texts, the level's state, and the
/// sounds, links and prints since the last show.
/// </summary>
public static class Show {
	// Still art of the scenes whose showing matters (title, social buttons, prompt, intro logos).
	static readonly string[] art = { "Leader", "Logo", "Title", "TitleHD", "TitleLite", "TitleHDLite", "TitleSmall", "GCButton", "FBButton", "TWButton", "FollowUs", "Privolix", "giftizButton", "TapToStart" };

	static readonly Dictionary<AudioSource, int> heard = new Dictionary<AudioSource, int>( ReferenceEqualityComparer.Instance );
	static readonly List<string> sounds = new List<string>();
	static int shownOutput;

	public static void Clear() {
		heard.Clear();
		sounds.Clear();
		shownOutput = 0;
		GUILayout.shown.Clear();
	}

	/// <summary>
	/// Called after each frame, so sounds of objects destroyed before the next show are kept.
	/// </summary>
	public static void Collect() {
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType( typeof( AudioSource ) )) {
			heard.TryGetValue( source, out int seen );
			for (int i = seen; i < source.played.Count; i++) {
				// The source's settings now are those of the last sound it started this frame.
				bool last = i == source.played.Count - 1;
				string settings = !last ? "" : (source.volume != 1 ? " v" + Num( source.volume, "0.##" ) : "") + (source.pitch != 1 ? " p" + Num( source.pitch, "0.##" ) : "") + (source.loop ? " loop" : "");
				sounds.Add( source.played[i] + settings + (source.mute ? " (muted)" : "") );
			}
			heard[source] = source.played.Count;
		}
	}

	public static string Screen() {
		// As the scene view draws: a script that throws here is reported like one in a frame.
		Engine.DrawGizmos();
		StringBuilder s = new StringBuilder();
		s.Append( "scene " + Application.loadedLevelName );
		MenuTransition transition = UnityEngine.Object.FindObjectOfType( typeof( MenuTransition ) ) as MenuTransition;
		if (transition && transition.closed) {
			s.Append( ", transition closed" );
		}
		if (OptionsMenuInGame.Paused) {
			s.Append( ", paused" );
		}
		GameObject music = GameObject.Find( "Music" );
		if (music && music.audio) {
			s.Append( music.audio.isPlaying ? ", music playing" : ", music off" );
		}
		s.AppendLine();

		foreach (Menu menu in Find<Menu>()) {
			bool shown = Get<bool>( menu, "menuActive" ), movingIn = Get<bool>( menu, "movingIn" ), movingOut = Get<bool>( menu, "movingOut" );
			if (shown || movingIn || movingOut) {
				string line = "menu " + menu.GetType().Name + (movingIn ? " moving in" : movingOut ? " moving out" : " shown");
				if (Get<int>( menu, "PAGE_COUNT" ) > 1) {
					line += ", page " + (Get<int>( menu, "page" ) + 1);
				}
				ScoreScreen score = menu as ScoreScreen;
				if (score) {
					line += ", stars lit " + new GameObject[] { score.star1, score.star2, score.star3 }.Count( g => ActiveInHierarchy( g ) );
					line += Visible( score.newHighscore ) ? ", new highscore" : "";
				}
				s.AppendLine( line );
			}
		}
		List<HudElement> buttons = Find<HudElement>().Where( b => Visible( b.gameObject ) ).ToList();
		string lastType = null;
		foreach (IGrouping<int, HudElement> row in buttons.GroupBy( b => (int)Math.Round( Where( b.gameObject ).y ) ).OrderByDescending( g => g.Key )) {
			s.AppendLine( "  buttons: " + string.Join( "; ", row.OrderBy( b => Where( b.gameObject ).x ).Select( b => Button( b, ref lastType ) ) ) );
		}
		List<string> texts = Find<TextSprite>().Where( t => t.Initialized && t.Text != "" && !UnderButton( t.transform ) && Drawn( t ) ).Select( t => Quote( t.Text ) + " " + Pos( Where( t.gameObject ) ) + Letters( t ) ).ToList();
		if (texts.Count > 0) {
			s.AppendLine( "texts: " + string.Join( "; ", texts ) );
		}
		List<string> arts = new List<string>();
		foreach (string name in art) {
			GameObject go = GameObject.Find( name );
			Sprite sprite = go ? go.GetComponent<Sprite>() : null;
			GUITexture logo = go ? go.GetComponent<GUITexture>() : null;
			if ((sprite || logo) && ActiveInHierarchy( go )) {
				float alpha = sprite ? sprite.color.a : logo.color.a;
				arts.Add( name + (alpha < 1 ? " (alpha " + Num( alpha, "0.00" ) + ")" : "") );
			}
		}
		if (arts.Count > 0) {
			s.AppendLine( "shown: " + string.Join( ", ", arts ) );
		}

		Level( s );

		if (sounds.Count > 0) {
			// Repeats in a row are counted, e.g. "GameMusic x3".
			List<string> counted = new List<string>();
			for (int i = 0, n; i < sounds.Count; i += n) {
				for (n = 1; i + n < sounds.Count && sounds[i + n] == sounds[i]; n++) { }
				counted.Add( sounds[i] + (n > 1 ? " x" + n : "") );
			}
			s.AppendLine( "sounds: " + string.Join( ", ", counted ) );
			sounds.Clear();
		}
		List<string> links = new List<string>(), prints = new List<string>();
		for (; shownOutput < Engine.Output.Count; shownOutput++) {
			string line = Engine.Output[shownOutput];
			if (line.StartsWith( "OpenURL " )) {
				links.Add( line.Substring( 8 ) );
			}
			else {
				prints.Add( line );
			}
		}
		if (links.Count > 0) {
			s.AppendLine( "links: " + string.Join( ", ", links ) );
		}
		if (prints.Count > 0) {
			s.AppendLine( "prints: " + string.Join( " | ", prints ) );
		}
		if (GUILayout.shown.Count > 0) {
			s.AppendLine( "gui: " + string.Join( " | ", GUILayout.shown ) );
		}
		if (Gizmos.drawn.Count > 0) {
			// Counted by kind, e.g. "gizmos: 12 spheres, 1 line".
			s.AppendLine( "gizmos: " + string.Join( ", ", Gizmos.drawn.GroupBy( d => d.Split( ' ' )[0] ).Select( g => g.Count() + " " + g.Key + (g.Count() > 1 ? "s" : "") ) ) );
		}
		return s.ToString().TrimEnd();
	}

	// The level's state: name, chameleon, stars, flowers, paint, bug, camera.
	static void Level( StringBuilder s ) {
		if (Application.loadedLevelName != Scenes.LEVEL) {
			// The main menu's scrolling ground.
			if (Application.loadedLevelName == "mainmenu") {
				Scenery( s );
			}
			return;
		}
		Swing swing = UnityEngine.Object.FindObjectOfType( typeof( Swing ) ) as Swing;
		GameObject levelName = GameObject.Find( "LevelName" );
		int theme = Get<int>( typeof( LevelLoader ), "currentTheme" ), level = Get<int>( typeof( LevelLoader ), "currentLevel" );
		string file = theme == 0 ? LevelLoader.TERRARIUM[level] : theme == 1 ? LevelLoader.MYSTIC[level] : "theme " + theme;
		s.AppendLine( "level " + file + (levelName ? " " + Quote( levelName.GetComponent<TextSprite>().Text ) : "") );
		if (swing) {
			Chameleon cham = swing.GetComponent<Chameleon>();
			s.AppendLine( "chameleon " + swing.GetState + " " + Pos( swing.transform.position ) + (cham ? " " + Get<GroundRect.GroundColor>( cham, "currentColor" ) : "") + ", action " + ChamInput.CurrentAction );
		}
		List<string> stars = Find<Star>().Where( t => !Get<bool>( t, "pickedup" ) ).Select( t => Pos( t.transform.position ) ).ToList();
		s.AppendLine( "stars left " + Star.numStars + (stars.Count > 0 ? ": " + string.Join( " ", stars ) : "") );
		List<string> flowers = Find<AnchorPoint>().Select( a => a.color + " " + LevelPieces.TypeName( a.type ) + " " + Pos( a.transform.position ) + (a.open ? " open" : "") ).ToList();
		if (flowers.Count > 0) {
			s.AppendLine( "flowers: " + string.Join( "; ", flowers ) );
		}
		List<string> paints = Find<Paint>().Select( p => p.color + " " + Pos( p.transform.position ) ).ToList();
		if (paints.Count > 0) {
			s.AppendLine( "paint: " + string.Join( "; ", paints ) );
		}
		BugSpawn bug = UnityEngine.Object.FindObjectOfType( typeof( BugSpawn ) ) as BugSpawn;
		if (bug) {
			s.AppendLine( "bug " + Pos( bug.transform.position ) );
		}
		Camera cam = Camera.main;
		if (cam) {
			// The overview's edge arrows, and where the background and UI cameras are.
			List<string> arrows = Find<AttachToCamera>().Where( a => a.name.EndsWith( "Arrow" ) && a.renderer.enabled ).Select( a => a.name.Replace( "Arrow", "" ).ToLowerInvariant() ).ToList();
			s.AppendLine( "camera " + Pos( cam.transform.position ) + " size " + Num( cam.orthographicSize, "0" ) + (CameraFollow.TapToContinue ? ", overview" : "") + (arrows.Count > 0 ? ", arrows " + string.Join( " ", arrows ) : "")
				+ (BGCamera.bgCamera ? ", bg " + Pos( BGCamera.bgCamera.transform.position ) : "") + (UICamera.uiCamera ? ", ui " + Pos( UICamera.uiCamera.transform.position ) : "") );
		}
		Scenery( s );
	}

	// The level's scenery: sky, ground with its grass and bushes, clouds, parallax layers, swinging
	// balls, tutorial arrows, hints, the tongue trail.
	static void Scenery( StringBuilder s ) {
		List<string> parts = new List<string>();
		GameObject sky = GameObject.Find( "Sky" );
		if (sky && sky.renderer && sky.renderer.sharedMaterial) {
			parts.Add( "sky " + Quote( sky.renderer.sharedMaterial.name ) );
		}
		List<GroundRect> grounds = Find<GroundRect>();
		if (grounds.Count > 0) {
			int grass = grounds.Sum( g => g.GetComponentsInChildren<Transform>().Count( t => t.name.StartsWith( "Grass" ) ) );
			int bushes = Find<FixBushes>().Count;
			// Edge strips with a built mesh, corners moved to the ground's bottom corners; a scrolling
			// ground's texture offset and its first grass tuft, which scrolls and wraps round.
			int edges = grounds.Sum( g => new GameObject[] { g.left, g.bottom, g.right }.Count( e => e && e.GetComponent<MeshFilter>().sharedMesh ) );
			int corners = grounds.Sum( g => new GameObject[] { g.leftCorner, g.rightCorner }.Count( c => c && c.transform.localPosition != Vector3.zero ) );
			GroundRect scrolling = grounds.FirstOrDefault( g => g.scrollSpeed != 0 );
			Transform prop = scrolling ? scrolling.GetComponentsInChildren<Transform>().FirstOrDefault( t => t.name.StartsWith( "Grass" ) ) : null;
			string scroll = scrolling ? ", scroll offset " + Num( scrolling.renderer.sharedMaterial.mainTextureOffset.x, "0.00" ) + (prop ? ", grass x " + Num( prop.position.x, "0" ) : "") : "";
			parts.Add( "ground " + grounds.Count + " (grass " + grass + ", bushes " + bushes + ", edges " + edges + ", corners " + corners + scroll + ")" );
		}
		List<ScrollAround> clouds = Find<ScrollAround>();
		if (clouds.Count > 0) {
			parts.Add( "clouds " + string.Join( " ", clouds.Select( c => Pos( c.transform.position ) ) ) );
		}
		List<Parralax> layers = Find<Parralax>();
		if (layers.Count > 0) {
			parts.Add( "parallax " + string.Join( " ", layers.Select( l => Pos( l.transform.position ) ) ) );
		}
		foreach (SwingFromAnchor ball in Find<SwingFromAnchor>()) {
			parts.Add( "swing ball " + Pos( ball.transform.position ) + " angle " + Num( ball.transform.eulerAngles.z > 180 ? ball.transform.eulerAngles.z - 360 : ball.transform.eulerAngles.z, "0" ) );
		}
		foreach (TutorialArrow arrow in Find<TutorialArrow>()) {
			parts.Add( "tutorial arrow " + Pos( arrow.transform.position ) );
		}
		foreach (EnableOnTrigger hint in Find<EnableOnTrigger>()) {
			parts.Add( "hint " + Pos( hint.transform.position ) + (hint.GetComponentsInChildren<Renderer>().Any( r => r.enabled ) ? " shown" : " hidden") );
		}
		foreach (TronTrail trail in Find<TronTrail>()) {
			Mesh mesh = trail.GetComponent<MeshFilter>().sharedMesh;
			parts.Add( "trail " + (mesh ? mesh.vertices.Length / 2 : 0) + " sections" );
		}
		foreach (ChamCursor cursor in Find<ChamCursor>()) {
			foreach (GameObject shown in new GameObject[] { cursor.TongueObject, cursor.NoAction, cursor.Walk, cursor.Launch }.Where( g => g && ActiveInHierarchy( g ) )) {
				parts.Add( "cursor " + shown.name + " " + Pos( shown.transform.position ) );
			}
		}
		if (parts.Count > 0) {
			s.AppendLine( "scenery: " + string.Join( "; ", parts ) );
		}
	}

	// The label (its text, else its TextSprite's, else the object's name); the type when it changes.
	static string Button( HudElement b, ref string lastType ) {
		TextSprite label = b.GetComponentInChildren<TextSprite>();
		FieldInfo lockedField = Field( b.GetType(), "locked" );
		bool locked = lockedField != null && (bool)lockedField.GetValue( b );
		string text = locked ? "locked" : Quote( b.text != "" ? b.text : label && label.Text != "" ? label.Text : b.name.Replace( "(Clone)", "" ) );
		string type = b.GetType().Name == lastType ? "" : " " + b.GetType().Name;
		lastType = b.GetType().Name;
		return text + type + " " + Pos( Where( b.gameObject ) );
	}

	static List<T> Find<T>() where T : Component {
		return UnityEngine.Object.FindObjectsOfType( typeof( T ) ).Cast<T>().Where( c => ActiveInHierarchy( c.gameObject ) ).ToList();
	}

	// A text shows while one of its letters is drawn (TextSprite.SetActive turns their renderers off).
	static bool Drawn( TextSprite text ) {
		return Visible( text.gameObject ) && Get<List<Transform>>( text, "letterTransforms" ).Any( l => l && ActiveInHierarchy( l.gameObject ) && l.renderer.enabled );
	}

	// Where the letters' centres run from and to, and their colour when it is not plain white.
	static string Letters( TextSprite text ) {
		List<Transform> letters = Get<List<Transform>>( text, "letterTransforms" ).Where( l => l ).ToList();
		if (letters.Count == 0) {
			return "";
		}
		string span = " x " + Num( letters.Min( l => Where( l.gameObject ).x ), "0" ) + ".." + Num( letters.Max( l => Where( l.gameObject ).x ), "0" );
		Mesh mesh = letters[0].GetComponent<MeshFilter>().sharedMesh;
		Color c = mesh && mesh.colors.Length > 0 ? mesh.colors[0] : Color.white;
		return span + (c == Color.white ? "" : " colour " + Num( c.r, "0.##" ) + "/" + Num( c.g, "0.##" ) + "/" + Num( c.b, "0.##" ) + "/" + Num( c.a, "0.##" ));
	}

	// Button labels are listed with their buttons.
	static bool UnderButton( Transform t ) {
		for (; t != null; t = t.parent) {
			if (t.GetComponent<HudElement>()) {
				return true;
			}
		}
		return false;
	}

	static bool ActiveInHierarchy( GameObject go ) {
		for (Transform t = go.transform; t != null; t = t.parent) {
			if (!t.gameObject.active) {
				return false;
			}
		}
		return true;
	}

	// Active, drawn, and on screen.
	static bool Visible( GameObject go ) {
		if (!ActiveInHierarchy( go ) || go.renderer && !go.renderer.enabled) {
			return false;
		}
		Camera cam = Camera.main;
		if (!cam) {
			return true;
		}
		Vector3 d = Where( go ) - cam.transform.position;
		return Mathf.Abs( d.x ) <= cam.orthographicSize * cam.aspect + 1 && Mathf.Abs( d.y ) <= cam.orthographicSize + 1;
	}

	/// <summary>
	/// Where an object shows, in world units of the main camera (what a tap there hits). Layer 14
	/// is drawn by the UI camera, so its place on screen is taken over to the main camera's view.
	/// </summary>
	static Vector3 Where( GameObject go ) {
		Vector3 p = go.transform.position;
		Camera ui = UICamera.uiCamera, cam = Camera.main;
		if (go.layer != 14 || !ui || !cam) {
			return p;
		}
		return cam.transform.position + (p - ui.transform.position) * (cam.orthographicSize / ui.orthographicSize);
	}

	static string Pos( Vector3 p ) {
		return "(" + Num( p.x, "0" ) + ", " + Num( p.y, "0" ) + ")";
	}

	static string Num( float f, string format ) {
		return f.ToString( format, CultureInfo.InvariantCulture );
	}

	static string Quote( string text ) {
		return "\"" + text + "\"";
	}

	// Reads a field that the scripts keep private or internal (not visible from the host).
	static T Get<T>( object target, string name ) {
		Type type = target as Type ?? target.GetType();
		FieldInfo field = Field( type, name );
		return (T)field.GetValue( target is Type ? null : target );
	}

	static FieldInfo Field( Type type, string name ) {
		for (; type != null; type = type.BaseType) {
			FieldInfo field = type.GetField( name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic );
			if (field != null) {
				return field;
			}
		}
		return null;
	}
}
