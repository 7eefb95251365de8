using UnityEngine;

/// <summary>
/// Main menu button to the level select.
/// </summary>
public class StartButton : HudElement {
	protected override void Awake() {
		if (text == string.Empty) {
			text = "Start";
		}
		base.Awake();
	}
	
	public override void MouseReleased() {
		base.MouseReleased();
		HudManager.SetActiveMenu( -1, typeof( LevelMenu ) );
	}
}
