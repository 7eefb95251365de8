using UnityEngine;

public class FadeTextsprite : MonoBehaviour {
	private TextSprite ts;
	public float time = 5; // seconds to keep title on screen
	public float fadeSpeed = 1;
	Color c = Color.white;
	
	/// <summary>
	/// Static, so every instance shares the time of whichever one started last, and Reset restores
	/// that value.
	/// </summary>
	static float START_TIME = 0;
	
	// Use this for initialization
	void Start () {
		START_TIME = time;
		ts = GetComponent(typeof(TextSprite)) as TextSprite;
	}
	
	// Update is called once per frame
	void Update () {
		time -= Time.deltaTime;
		if( time <= 0 ) {
			c.a -= Time.deltaTime * fadeSpeed;
			ts.SetColor(c);
			if( c.a <= 0 )
				enabled = false;
		}
	}
	
	/// <summary>
	/// Restarts the countdown and restores full opacity for another display.
	/// </summary>
	public void Reset() {
		time = START_TIME;
		c = Color.white;
		enabled = true;
	}
}
