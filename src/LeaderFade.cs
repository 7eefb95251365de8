/*
 * Fades the leader texture in, holds it, fades it out, then loads the main menu; releasing Fire1
 * loads it at once.
 */
using UnityEngine;

public class LeaderFade : MonoBehaviour
{
	public GUITexture leader;
	
	Color c;
	private float time = -.25f;
	private int dir = 1;

	void Update ()
	{
		// time runs from -0.25 up to 1.5 and back, so alpha is 0 for a quarter second, rises over
		// one second, holds for half a second each way, then falls.
		time += dir*Time.deltaTime;
		
		if(time > 1.5f)
		{
			time = 1.5f;
			dir *= -1;
		}
		
		float t = Mathf.Clamp01(time);
		c = leader.color;
		c.a = t;
		leader.color = c;
		
		if(Input.GetButtonUp("Fire1") || time <= -.25f && dir == -1)
		{
			Application.LoadLevel("mainmenu");
		}
	}
}
