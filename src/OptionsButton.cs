using UnityEngine;

/// <summary>
/// Main menu button to the options menu.
/// </summary>
public class OptionsButton : HudElement {
	protected override void Awake() {
		if (text == string.Empty) {
			text = "Options";
		}
		base.Awake();
	}
	
	public override void MouseReleased() {
		base.MouseReleased();
		HudManager.SetActiveMenu( -1, typeof( OptionsMenu ) );
	}
}
