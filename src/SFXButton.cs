using UnityEngine;

/// <summary>
/// Turns the sound effects on or off; AudioManager keeps the choice in the "SFX" setting. The
/// label shows the state.
/// </summary>
public class SFXButton : HudElement {
	protected override void Awake() {
		text = AudioManager.Active ? "Sound On" : "Sound Off";
		base.Awake();
	}
	
	public override void MouseReleased() {
		// The click plays before the switch, so turning sound off still clicks.
		base.MouseReleased();
		AudioManager.Active = !AudioManager.Active;
		text = AudioManager.Active ? "Sound On" : "Sound Off";
		InitializeText();
	}
}
