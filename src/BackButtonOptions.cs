using UnityEngine;

/// <summary>
/// Back from the options menu (or the level select) to the main menu.
/// </summary>
public class BackButtonOptions : HudElement {
	protected override void Awake() {
		if (text == string.Empty) {
			text = "Back";
		}
		base.Awake();
	}
	
	public override void MouseReleased() {
		base.MouseReleased();
		HudManager.SetActiveMenu( 1, typeof( MainMenu ) );
	}
}
