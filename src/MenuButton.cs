using UnityEngine;

/// <summary>
/// The in-game menu button (object "MenuButton", LevelLoader.menuButton): slides the pause menu
/// in, which pauses the game.
/// </summary>
public class MenuButton : HudElement {
	// Opens on the press, so the menu is up (HudManager.MenuActive) before Swing, whose place
	// in the frame order changes with each level load, can take the release as a walk or a shot.
	protected override bool ActsOnPress {
		get { return true; }
	}
	
	public override void MouseReleased() {
		// Nothing while the score screen or the pause menu is shown or still sliding out.
		if (HudManager.MenuActive || OptionsMenuInGame.Paused) {
			return;
		}
		base.MouseReleased();
		HudManager.SetActiveMenu( -1, typeof( OptionsMenuInGame ) );
	}
}
