using UnityEngine;

/// <summary>
/// Pause menu button back to the level select: the transition covers the screen, then the main
/// menu scene loads and opens on the level select at the current theme's page.
/// </summary>
public class LevelSelectButton : HudElement {
	protected override void Awake() {
		if (text == string.Empty) {
			text = "Level Select";
		}
		base.Awake();
	}
	
	public override void MouseReleased() {
		base.MouseReleased();
		MenuTransition.Instance.transition += new MenuTransition.Transition( LoadLevelSelect );
		MenuTransition.Instance.Close( MenuTransition.TransitionStyle.VERTICAL );
	}
	
	static void LoadLevelSelect() {
		MenuTransition.Instance.transition -= new MenuTransition.Transition( LoadLevelSelect );
		// As LevelLoader does after a theme's last level: each theme page is 1200 wide.
		LevelMenu.startingOffset = -1200 * LevelLoader.currentTheme;
		Menu.pageOffset = LevelLoader.currentTheme;
		// The level's music goes; the main menu has its own.
		if (GameObject.Find( "Music" )) {
			Destroy( GameObject.Find( "Music" ) );
		}
		HudManager.firstMenu = typeof( LevelMenu );
		Application.LoadLevel( "mainmenu" );
	}
}
