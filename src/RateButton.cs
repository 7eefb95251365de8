using UnityEngine;

/// <summary>
/// A button of the rating prompt (Prefabs/HUD/RateScreen). The object's name is the answer that
/// RateOurGame.ButtonClicked reads: "Yes", "Not Now" or "No". A tap answers and closes the prompt.
/// </summary>
public class RateButton : HudElement {
	// The prompt lies over everything, so its own buttons always take taps.
	protected override bool Reachable {
		get { return true; }
	}
	
	public override void MouseReleased() {
		base.MouseReleased();
		RateOurGame.Singleton.ButtonClicked( gameObject.name );
		Destroy( transform.root.gameObject );
		// The tap is used up here, so the menu under the prompt does not take it as well.
		ChamInput.Singleton.Reset();
	}
	
	void OnDestroy() {
		// Cleared when the prompt is really gone (end of frame), so the tap that closed it reaches
		// no button under it.
		RateOurGame.ShowingRateScreen = false;
	}
}
