/*
 * Computes and previews curves that run from launchPosition toward a circle of Radius around
 * anchorPoint, each paired with its derivative in t over 0 to 1. Update loops a timer through
 * function1 and stores the point in currentPos. OnDrawGizmos draws the anchors, the circle,
 * samples of function1 and that point, plus its tangent while stage is 0. function3 reads
 * returnAngle, which only function2 writes, so function2 must run first.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Plot : MonoBehaviour {

	public Vector3 launchPosition;
	public Vector3 anchorPoint;
	public float Radius;
	private float timer;
	private int stage;
	private Vector3 currentPos;
	private float returnAngle;
	public float delta = 0.1f;
	private int dir = 1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// At 1.5 per second, t runs from 0 to 1 in about two thirds of a second; on overshoot the
		// end point is used and the loop restarts.
		timer += Time.deltaTime * 1.5f;
		if(timer < 1.0f)
		{
			currentPos = function1(timer);
		}
		else
		{
			currentPos = function1(1.0f);
			timer = 0;
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(launchPosition, 1.0f);
		Gizmos.DrawWireSphere(anchorPoint, 1.0f);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(anchorPoint, Radius);

		// A zero step would never advance the sampling loop.
		if(delta == 0)
			return;

		Gizmos.color = Color.yellow;
		for(float step = 0; step <= 1.0f; step += delta)
		{
			// The sphere radius is t, so markers widen toward the end of the path.
			Gizmos.DrawWireSphere(function1(step), step);
		}

		if(stage == 0)
			Gizmos.DrawLine(currentPos, currentPos + function1Deriv(timer));

		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(currentPos, 1.0f);
	}

	Vector3 function1(float t)
	{
		// The bulge direction is the unit vector from launchPosition toward the world origin,
		// turned a quarter turn whose sign depends on the anchor's side.
		Vector3 side = (-launchPosition).normalized;
		if(anchorPoint.x > launchPosition.x)
			side = MathUtils.RotateZ(side, -90);
		else
			side = MathUtils.RotateZ(side, 90);

		float angle = MathUtils.AbsoluteAngleBetween(Vector3.right, launchPosition - anchorPoint);
		// This is the angle in radians at anchorPoint between launchPosition and the tangent
		// point; Acos of a ratio above 1 is NaN, so launchPosition must lie at least Radius from
		// anchorPoint.
		float tangentAngle = Mathf.Acos(Radius / Vector3.Distance(launchPosition, anchorPoint));
		if(angle < -90 || angle > 90)
			angle += tangentAngle / Mathf.PI * 180;
		else
			angle -= tangentAngle / Mathf.PI * 180;

		Vector3 target = anchorPoint + MathUtils.RotateZ(Vector3.right, angle) * Radius;

		// t squared eases the motion: t=0 gives launchPosition, and t=1 gives target because
		// sin(pi) is 0. The bulge peaks near t=0.71; a 20-unit horizontal gap bulges by 2 units.
		return launchPosition + (target - launchPosition) * t * t + Mathf.Sin(Mathf.PI * t * t) * side * Mathf.Abs(launchPosition.x - target.x) * 0.1f;
	}

	Vector3 function1Deriv(float t)
	{
		float angle = MathUtils.AbsoluteAngleBetween(Vector3.right, launchPosition - anchorPoint);
		float tangentAngle = Mathf.Acos(Radius / Vector3.Distance(launchPosition, anchorPoint));
		if(angle < -90 || angle > 90)
			angle += tangentAngle / Mathf.PI * 180;
		else
			angle -= tangentAngle / Mathf.PI * 180;

		Vector3 target = anchorPoint + MathUtils.RotateZ(Vector3.right, angle) * Radius;

		// The same side vector as function1's.
		Vector3 side = (-launchPosition).normalized;
		if(anchorPoint.x > launchPosition.x)
			side = MathUtils.RotateZ(side, -90);
		else
			side = MathUtils.RotateZ(side, 90);

		// Each term is differentiated: t² gives 2t, and sin(πt²) gives 2πt·cos(πt²).
		return 2 * (target - launchPosition) * t + side * Mathf.Abs(launchPosition.x - target.x) * 0.1f * 2 * Mathf.PI * t * Mathf.Cos(Mathf.PI * t * t);
	}

	Vector3 function2(float t)
	{
		Vector3 result = Vector3.zero;
		float angle = MathUtils.AbsoluteAngleBetween(Vector3.up, anchorPoint - launchPosition);
		if(angle < 0)
			angle *= -1;

		// A 30 degree tilt from vertical gives 30; tilts of 45 degrees or more give 0.
		returnAngle = Mathf.Clamp(90 - angle * 2, 0, 90);
		angle /= 90;

		// With angle in units of 90 degrees, Radius 10 at 45 degrees gives an offset of 5.
		float offset = Radius * (anchorPoint.x > launchPosition.x ? 1 : -1) * angle;
		Vector3 centre = anchorPoint + offset * Vector3.right;

		// Both halves meet at t=0.5 at centre+offset, Radius/2 below the centre; t=1 ends at
		// centre-offset, a full Radius below.
		if(t < 0.5f)
		{
			result.x = centre.x + Mathf.Sin(t * Mathf.PI) * offset;
			result.y = centre.y - (Radius - Mathf.Cos(t * Mathf.PI) * Radius) * 0.5f;
		}
		else
		{
			result.x = centre.x + offset;
			result.y = centre.y - Radius * 0.5f;
			result.x += (Mathf.Cos((t - 0.5f) * Mathf.PI) - 1) * offset * 2;
			result.y += Mathf.Cos(t * Mathf.PI) * Radius * 0.5f;
		}
		return result;
	}

	Vector3 function2Deriv(float t)
	{
		Vector3 result = Vector3.zero;
		float angle = MathUtils.AbsoluteAngleBetween(Vector3.up, anchorPoint - launchPosition);
		if(angle < 0)
			angle *= -1;
		angle /= 90;

		float offset = Radius * (anchorPoint.x > launchPosition.x ? 1 : -1) * angle;

		if(t < 0.5f)
		{
			result.x = Mathf.PI * Mathf.Cos(t * Mathf.PI) * offset;
			result.y = -Mathf.Sin(t * Mathf.PI) * Mathf.PI * Radius * 0.5f;
		}
		else
		{
			result.x = -Mathf.Sin((t - 0.5f) * Mathf.PI) * offset * 2 * Mathf.PI;
			result.y = -Mathf.Sin(t * Mathf.PI) * Mathf.PI * Radius * 0.5f;
		}
		return result;
	}

	Vector3 function3(float t)
	{
		Vector3 result = Vector3.zero;
		float startAngle = returnAngle / 180 * Mathf.PI;
		// For returnAngle 30, the arc below anchorPoint sweeps from 30 to 150 degrees.
		float currentAngle = MathUtils.SmoothStep(startAngle, Mathf.PI - startAngle, t);
		result.x = anchorPoint.x - Radius * Mathf.Cos(currentAngle);
		result.y = anchorPoint.y - Radius * Mathf.Sin(currentAngle);
		return result;
	}

	Vector3 function3Deriv(float t)
	{
		Vector3 result = Vector3.zero;
		float startAngle = returnAngle / 180 * Mathf.PI;
		float currentAngle = MathUtils.SmoothStep(startAngle, Mathf.PI - startAngle, t);
		float endAngle = Mathf.PI - startAngle;
		float halfRange = (endAngle - startAngle) * 0.5f;
		result.x = Radius * Mathf.Sin(currentAngle) * halfRange * Mathf.PI * Mathf.Sin(Mathf.PI * t) * dir;
		result.y = -Radius * Mathf.Cos(currentAngle) * halfRange * Mathf.PI * Mathf.Sin(Mathf.PI * t) * dir;
		return result;
	}

	Vector3 sideLatch(float t)
	{
		Vector3 result = Vector3.zero;
		result.x = launchPosition.x + (anchorPoint.x - launchPosition.x) * t * t;
		result.y = launchPosition.y + (anchorPoint.y - launchPosition.y) * t * t;
		return result;
	}

	Vector3 sideLatchDeriv(float t)
	{
		Vector3 result = Vector3.zero;
		result.x = 2 * (anchorPoint.x - launchPosition.x) * t;
		result.y = 2 * (anchorPoint.y - launchPosition.y) * t;
		return result;
	}
}
