using UnityEngine;

/// <summary>
/// A button on a sprite. A tap released on the sprite calls MouseReleased, which plays the click
/// sound, unless its menu is being dragged or slid, the screen is covered by the transition or
/// the rating prompt is up.
/// </summary>
public class HudElement : MonoBehaviour {
	public SpriteBase sprite;
	
	/// <summary>
	/// The label shown by the TextSprite child; empty shows none.
	/// </summary>
	public string text = string.Empty;
	
	protected TextSprite label;
	
	float zDepth = 0;
	
	/// <summary>
	/// The button's z in its menu; negative draws it in front of what sits at 0.
	/// </summary>
	public float depth {
		get { return zDepth; }
		set {
			zDepth = value;
			Vector3 pos = transform.localPosition;
			pos.z = value;
			transform.localPosition = pos;
		}
	}
	
	protected virtual void Awake() {
		sprite = GetComponent< SpriteBase >();
		label = GetComponentInChildren< TextSprite >();
	}
	
	void Start() {
		// Labels that the menu did not set up are built once the button is first shown.
		if (label && text != string.Empty && (!label.Initialized || label.Text != text)) {
			InitializeText();
		}
	}
	
	public void InitializeText() {
		// The label is drawn by the button's camera: TextSprite picks it by layer.
		label.gameObject.layer = gameObject.layer;
		label.Text = text;
		label.Center = true;
		label.Init();
	}
	
	/// <summary>
	/// False while something lies over the button: the rating prompt covers every other button.
	/// </summary>
	protected virtual bool Reachable {
		get { return !RateOurGame.ShowingRateScreen; }
	}
	
	/// <summary>
	/// True for a button that acts on the press instead of the release.
	/// </summary>
	protected virtual bool ActsOnPress {
		get { return false; }
	}
	
	// LateUpdate, because subclasses (GiftizButton) have an Update of their own; by now the menu
	// has updated its drag state for this frame.
	void LateUpdate() {
		if ((ActsOnPress ? ChamInput.MousePressed : ChamInput.MouseReleased) && Reachable && Touched()) {
			Menu menu = ParentMenu();
			if (menu && menu.Dragging) {
				return;
			}
			if (MenuTransition.Instance.closed) {
				return;
			}
			MouseReleased();
		}
	}
	
	bool Touched() {
		// A hidden button takes no taps (the gift button hides itself this way).
		if (renderer && !renderer.enabled) {
			return false;
		}
		// Layer 14 is drawn by the UI camera, everything else by the main camera, as in
		// TextSprite.Init.
		Camera cam = gameObject.layer == 14 ? UICamera.uiCamera : Camera.main;
		Vector3 point = transform.InverseTransformPoint( cam.ScreenToWorldPoint( Input.mousePosition ) ) - sprite.offset;
		return Mathf.Abs( point.x ) <= sprite.width * 0.5f && Mathf.Abs( point.y ) <= sprite.height * 0.5f;
	}
	
	Menu ParentMenu() {
		for (Transform t = transform.parent; t != null; t = t.parent) {
			Menu menu = t.GetComponent< Menu >();
			if (menu) {
				return menu;
			}
		}
		return null;
	}
	
	public virtual void MouseReleased() {
		AudioManager.Play( AudioManager.SFX.BUTTON_CLICK );
	}
}
