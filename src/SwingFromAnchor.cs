using UnityEngine;

public class SwingFromAnchor : MonoBehaviour
{
	private float swingTime;

	private float SPEED = 5f;

	private int dir = 1;

	public Vector3 startPosition;

	public Vector3 anchorPosition;

	private float swingDistance;

	private float swingAngle;

	private Vector3 offset;

	private bool initialized;

	/// <summary>
	/// Derives the swing half-angle and radius from where this object sits relative to the anchor,
	/// and sets SPEED so the bob moves at about 200 units per second.
	/// </summary>
	public void Initialize()
	{
		startPosition = transform.position;
		swingAngle = MathUtils.AbsoluteAngleBetween(Vector3.up, anchorPosition - startPosition);
		swingDistance = Vector3.Distance(anchorPosition, startPosition);
		offset = Vector3.down * swingDistance;
		initialized = true;
		// A full swing runs along the arc from -angle to +angle. Example: 45° at radius 100 gives
		// an arc length ≈ 157, so SPEED ≈ 1.27 and one side-to-side pass takes about 0.79 s.
		float arcLength = 2f * (swingAngle / 180f * Mathf.PI) * swingDistance;
		SPEED = 200f / arcLength;
	}

	private void Update()
	{
		if (!initialized || OptionsMenuInGame.Paused)
		{
			return;
		}
		// swingTime runs 0..1 and back. dir flips at each end, and the value is clamped there, so
		// an overshoot never carries into the next pass.
		swingTime += Time.deltaTime * (float)dir * SPEED;
		if (swingTime > 1f)
		{
			dir *= -1;
			swingTime = 1f;
		}
		else if (swingTime < 0f)
		{
			dir *= -1;
			swingTime = 0f;
		}
		// SmoothStep eases near both ends, so the bob slows at its extremes like a pendulum.
		float angle = MathUtils.SmoothStep(-swingAngle, swingAngle, swingTime);
		transform.position = anchorPosition + MathUtils.RotateZ(offset, angle);
		transform.eulerAngles = new Vector3(0f, 0f, angle);
	}
}
