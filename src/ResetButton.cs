using UnityEngine;

/// <summary>
/// The in-game reset button (object "ResetButton", LevelLoader.resetButton): restarts the level
/// through the transition.
/// </summary>
public class ResetButton : HudElement {
	public override void MouseReleased() {
		// Nothing while the pause menu or the score screen is shown.
		if (HudManager.MenuActive || OptionsMenuInGame.Paused) {
			return;
		}
		base.MouseReleased();
		LevelLoader.Reset();
	}
}
