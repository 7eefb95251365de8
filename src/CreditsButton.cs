using UnityEngine;

/// <summary>
/// Main menu credits button. The game has no credits screen, so a tap only clicks.
/// </summary>
public class CreditsButton : HudElement {
	protected override void Awake() {
		if (text == string.Empty) {
			text = "Credits";
		}
		base.Awake();
	}
}
