using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Does Unity's part: registers the scenes and prefabs, runs frames of 1/60 s and turns typed
/// commands into input. Positions in commands are world units of the main camera.
/// </summary>
public static class GameHost {
	public const float FrameTime = 1f / 60f;

	// Exceptions the engine logged (Unity logs them and goes on); the host stops on them.
	static readonly Regex exceptionLine = new Regex( @"^[\w.]*Exception: " );
	static int checkedOutput;

	/// <summary>
	/// A clean engine, the prefabs and scenes registered, the boot scene loaded and run until the
	/// main menu has started.
	/// </summary>
	public static void Start() {
		Engine.Reset();
		HudPrefabs.Register();
		LevelPieces.Register();
		Scenes.Register();
		checkedOutput = 0;
		Show.Clear();
		Engine.LoadLevel( "startup" );
		for (int i = 0; i < 10 && Application.loadedLevelName == "startup"; i++) {
			Step();
		}
		Step();
	}

	/// <summary>
	/// Runs one command line and returns what it prints. Throws if a script threw meanwhile.
	/// </summary>
	public static string Run( string commandLine ) {
		string[] words = commandLine.Trim().Split( (char[])null, StringSplitOptions.RemoveEmptyEntries );
		if (words.Length == 0) {
			return "";
		}
		try {
			return Command( words, commandLine );
		}
		catch (FormatException) {
			return "bad number in: " + commandLine.Trim();
		}
		finally {
			CheckExceptions();
		}
	}

	static string Command( string[] words, string commandLine ) {
		string result = "";
		switch (words[0].ToLowerInvariant()) {
		case "tap":
			Pointer( words );
			Input.SetButton( "Fire1", true );
			Step();
			Input.SetButton( "Fire1", false );
			Step();
			break;
		case "down":
			Pointer( words );
			Input.SetButton( "Fire1", true );
			Step();
			break;
		case "move":
			Pointer( words );
			Step();
			break;
		case "up":
			Input.SetButton( "Fire1", false );
			Step();
			break;
		case "scroll":
			Input.SetAxis( "Mouse ScrollWheel", Number( words, 1 ) );
			Step();
			break;
		case "key":
			if (words.Length < 2 || words[1].ToLowerInvariant() != "escape") {
				return "unknown key: " + (words.Length < 2 ? "" : words[1]);
			}
			Input.SetKey( KeyCode.Escape, true );
			Step();
			Input.SetKey( KeyCode.Escape, false );
			Step();
			break;
		case "wait":
			Wait( Number( words, 1 ) );
			break;
		case "button":
			GUILayout.Click( commandLine.Trim().Substring( words[0].Length ).Trim() );
			Step();
			break;
		case "load":
			if (words.Length < 2 || Array.IndexOf( Scenes.Names, words[1] ) < 0) {
				return "unknown scene: " + (words.Length < 2 ? "" : words[1]) + " (scenes: " + string.Join( ", ", Scenes.Names ) + ")";
			}
			Application.LoadLevel( words[1] );
			Step();
			Step();
			break;
		case "show":
			result = Show.Screen();
			break;
		case "quit":
			break;
		default:
			return "unknown command: " + words[0];
		}
		return result;
	}

	public static void Step() {
		// GUILayout.shown holds what the last frame drew.
		GUILayout.shown.Clear();
		Engine.Frame( FrameTime );
		Show.Collect();
	}

	public static void Wait( float seconds ) {
		int frames = (int)Math.Round( seconds / FrameTime );
		for (int i = 0; i < frames; i++) {
			Step();
		}
	}

	/// <summary>
	/// True once a script asked the application to quit.
	/// </summary>
	public static bool Quitted {
		get { return Engine.Output.Contains( "Quit" ); }
	}

	static float Number( string[] words, int index ) {
		if (words.Length <= index) {
			throw new FormatException();
		}
		return float.Parse( words[index], CultureInfo.InvariantCulture );
	}

	// World position of the main camera to screen pixels, for an unrotated orthographic camera.
	static void Pointer( string[] words ) {
		Vector3 world = new Vector3( Number( words, 1 ), Number( words, 2 ), 0 );
		Camera cam = Camera.main;
		Vector3 centre = cam ? cam.transform.position : Vector3.zero;
		float size = cam ? cam.orthographicSize : 384;
		float pixels = Screen.height / (2 * size);
		Input.SetMousePosition( new Vector3( (world.x - centre.x) * pixels + Screen.width * 0.5f, (world.y - centre.y) * pixels + Screen.height * 0.5f, 0 ) );
	}

	static void CheckExceptions() {
		for (; checkedOutput < Engine.Output.Count; checkedOutput++) {
			if (exceptionLine.IsMatch( Engine.Output[checkedOutput] )) {
				throw new ScriptException( Engine.Output[checkedOutput++] );
			}
		}
	}

	public static int Main() {
		try {
			Start();
			CheckExceptions();
			string line;
			while ((line = Console.ReadLine()) != null) {
				string result = Run( line );
				if (result != "") {
					Console.WriteLine( result );
				}
				if (Quitted) {
					Console.WriteLine( "the game quit" );
					break;
				}
				if (line.Trim().ToLowerInvariant() == "quit") {
					break;
				}
			}
		}
		catch (ScriptException e) {
			Console.WriteLine( "a script threw: " + e.Message );
			return 1;
		}
		catch (Exception e) {
			Console.WriteLine( e );
			return 1;
		}
		return 0;
	}
}

/// <summary>
/// An exception a script threw inside a frame; the engine logged it and the host stops on it.
/// </summary>
public class ScriptException : Exception {
	public ScriptException( string logged ) : base( logged ) { }
}
