/*
 * Runs the same fade-in, hold and fade-out cycle on a sprite. On later boots it hides at once;
 * otherwise ending or Fire1 hides it and calls MainMenu.IntroOver.
 */
using UnityEngine;

public class LeaderFadeSprite : MonoBehaviour
{
	public Sprite leader;
	
	Color c;
	private float time = -.25f;
	private int dir = 1;
	
	void Awake()
	{
		if(!MainMenu.firstBoot)
		{
			MainMenu.introShowing = false;
			leader.gameObject.SetActiveRecursively(false);
		}
	}

	void Update ()
	{
		time += dir*Time.deltaTime;
		
		if(time > 1.5f)
		{
			time = 1.5f;
			dir *= -1;
		}
		
		float t = Mathf.Clamp01(time);
		c = leader.color;
		c.a = t;
		leader.SetColor(c);
		
		// Fire1 is ignored until alpha passes 0.25 on the way in.
		if(time > .25f || dir == -1) 		
			if(Input.GetButtonUp("Fire1") || time <= -.25f && dir == -1)
			{
				Invoke("Hide", .1f);
            }
	}
	
	void Hide()
	{
		MainMenu.IntroOver();
		leader.gameObject.SetActiveRecursively(false);
	}
}
