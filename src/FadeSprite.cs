using UnityEngine;

/// <summary>
/// Keeps the sprite for time seconds, then fades alpha at fadeSpeed per second and disables itself
/// at zero.
/// </summary>
public class FadeSprite : MonoBehaviour {
	Sprite sprite;
	public float time = 5; // seconds to keep title on screen
	public float fadeSpeed = 1;
	Color c = Color.white;
	
	// Use this for initialization
	void Start () {
		sprite = GetComponent(typeof(Sprite)) as Sprite;
	}
	
	// Update is called once per frame
	void Update () {
		time -= Time.deltaTime;
		if( time <= 0 ) {
			// With fadeSpeed 1 a fully opaque sprite takes one second to fade.
			c.a -= Time.deltaTime * fadeSpeed;
			sprite.SetColor(c);
			if( c.a <= 0 )
				enabled = false;
		}
	}
}
