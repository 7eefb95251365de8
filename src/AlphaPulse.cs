using UnityEngine;

/// <summary>
/// Pulses the alpha of its renderers' material colour between MIN_ALPHA and MAX_ALPHA, used on
/// the tap-to-start prompt. rends defaults to every renderer on this object and its children.
/// </summary>
public class AlphaPulse : MonoBehaviour {
	const float MIN_ALPHA = 0.25f;
	const float MAX_ALPHA = 1f;
	// Radians per second: one full pulse takes 2 * PI / 4, about 1.6 seconds.
	const float PULSE_SPEED = 4f;

	public Renderer[] rends;

	void Awake () {
		// Filled in Awake so MainMenu.Start can already read it.
		if(rends == null || rends.Length == 0)
			rends = GetComponentsInChildren<Renderer>();
	}

	void Update () {
		// Sine mapped from -1..1 onto MIN_ALPHA..MAX_ALPHA.
		float t = Mathf.Sin(Time.time * PULSE_SPEED) * 0.5f + 0.5f;
		float alpha = Mathf.Lerp(MIN_ALPHA, MAX_ALPHA, t);

		foreach(Renderer rend in rends)
		{
			Color c = rend.material.color;
			c.a = alpha;
			rend.material.color = c;
		}
	}
}
