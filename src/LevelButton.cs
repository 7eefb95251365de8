using UnityEngine;

/// <summary>
/// One level of the level select. An unlocked button shows the level's number and a tap starts
/// that level; a locked one is greyed, shows no number and does nothing.
/// </summary>
public class LevelButton : HudElement {
	/// <summary>
	/// The scene the levels are played in; the code never names it, so it is "level".
	/// </summary>
	const string LEVEL_SCENE = "level";
	
	static readonly Color lockedColor = new Color( 0.5f, 0.5f, 0.5f, 0.75f );
	
	bool locked = true;
	int theme;
	int level;
	
	static int startTheme;
	static int startLevel;
	
	/// <summary>
	/// Shows the one-based level number; every theme's buttons look alike, so the theme's name
	/// changes nothing.
	/// </summary>
	public void SetData( int number, string themeName ) {
		text = "" + number;
		InitializeText();
	}
	
	public void Unlocked( int theme, int level ) {
		this.theme = theme;
		this.level = level;
		locked = false;
		sprite.SetColor( Color.white );
	}
	
	public void Locked() {
		locked = true;
		text = string.Empty;
		InitializeText();
		sprite.SetColor( lockedColor );
	}
	
	public override void MouseReleased() {
		if (locked) {
			return;
		}
		base.MouseReleased();
		startTheme = theme;
		startLevel = level;
		MenuTransition.Instance.transition += new MenuTransition.Transition( StartLevel );
		MenuTransition.Instance.Close( MenuTransition.TransitionStyle.VERTICAL );
	}
	
	static void StartLevel() {
		MenuTransition.Instance.transition -= new MenuTransition.Transition( StartLevel );
		// What SetLevels does; LevelLoader.Instance is not used, as it would build a LevelLoader
		// (and its music) in the main menu. The level scene's LevelLoader starts on this level.
		LevelLoader.currentTheme = startTheme;
		LevelLoader.currentLevel = startLevel;
		Application.LoadLevel( LEVEL_SCENE );
	}
}
