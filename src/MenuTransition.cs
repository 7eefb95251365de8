using UnityEngine;

/// <summary>
/// The cover that hides the screen while levels and menus change: Close covers it over a short
/// time, then calls transition; Open uncovers it. Nothing is drawn here.
/// </summary>
public class MenuTransition : MonoBehaviour {
	public enum TransitionStyle {
		VERTICAL
	}
	
	public delegate void Transition();
	
	/// <summary>
	/// Called once the screen is fully covered; handlers remove themselves when they run.
	/// </summary>
	public event Transition transition;
	
	/// <summary>
	/// True from Close until Open, so buttons take no taps while the screen changes.
	/// </summary>
	public bool closed = false;
	
	const float duration = 0.5f;
	
	// 0 is open, 1 fully covered.
	float cover = 0;
	bool closing = false;
	bool opening = false;
	
	static MenuTransition instance = null;
	
	public static MenuTransition Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject( "MenuTransition", typeof( MenuTransition ) );
				DontDestroyOnLoad( go );
				instance = go.GetComponent< MenuTransition >();
			}
			return instance;
		}
	}
	
	void Awake() {
		instance = this;
	}
	
	/// <summary>
	/// Only the vertical cover exists. Closing an already covered screen calls transition on the
	/// next frame.
	/// </summary>
	public void Close( TransitionStyle style ) {
		closed = true;
		closing = true;
		opening = false;
	}
	
	public void Open() {
		closed = false;
		opening = true;
		closing = false;
	}
	
	void Update() {
		// Menu time, so the cover also moves while the game is paused.
		if (closing) {
			cover += HudManager.DeltaTime / duration;
			if (cover >= 1) {
				cover = 1;
				closing = false;
				if (transition != null) {
					transition();
				}
			}
		}
		else if (opening) {
			cover -= HudManager.DeltaTime / duration;
			if (cover <= 0) {
				cover = 0;
				opening = false;
			}
		}
	}
}
