using UnityEngine;

/// <summary>
/// Pause menu button: the menu slides out, and when it is out the game resumes (OptionsMenuInGame).
/// </summary>
public class ContinueButton : HudElement {
	protected override void Awake() {
		if (text == string.Empty) {
			text = "Continue";
		}
		base.Awake();
	}
	
	public override void MouseReleased() {
		base.MouseReleased();
		HudManager.SetActiveMenu( 1, null );
	}
}
