using UnityEngine;

/// <summary>
/// Bakes a sprite's scale into its size and resets the scale to one.
/// </summary>
public class FixBushes : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// reverse issues with negative scales for sprites
		Sprite sprite = GetComponent( typeof(Sprite) ) as Sprite;

		if( transform.localScale.x < 0 ) {
			// A negative x scale is turned into a 180 degree turn around y with a positive scale,
			// which flips the sprite the same way.
			transform.Rotate( 0, 180, 0 );
			Vector3 ls = transform.localScale;
			ls.x *= -1;
			transform.localScale = ls;
		}
		
		sprite.SetSize(transform.localScale.x * sprite.width, transform.localScale.y * sprite.height);
		transform.localScale = Vector3.one;
	}
}
