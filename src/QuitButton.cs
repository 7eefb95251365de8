using UnityEngine;

/// <summary>
/// Pause menu button back to the main menu: the transition covers the screen, then the main menu
/// scene loads.
/// </summary>
public class QuitButton : HudElement {
	protected override void Awake() {
		if (text == string.Empty) {
			text = "Quit";
		}
		base.Awake();
	}
	
	public override void MouseReleased() {
		base.MouseReleased();
		MenuTransition.Instance.transition += new MenuTransition.Transition( LoadMainMenu );
		MenuTransition.Instance.Close( MenuTransition.TransitionStyle.VERTICAL );
	}
	
	static void LoadMainMenu() {
		MenuTransition.Instance.transition -= new MenuTransition.Transition( LoadMainMenu );
		// The level's music goes; the main menu has its own.
		if (GameObject.Find( "Music" )) {
			Destroy( GameObject.Find( "Music" ) );
		}
		HudManager.firstMenu = typeof( MainMenu );
		Application.LoadLevel( "mainmenu" );
	}
}
