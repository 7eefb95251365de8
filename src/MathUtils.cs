using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Small maths helpers for the 2D game plane; angles are in degrees and positive means
/// counter-clockwise around Z, as Quaternion.Euler(0, 0, angle).
/// </summary>
public static class MathUtils
{
	/// <summary>
	/// Signed angle from a to b around Z in -180..180, e.g. (right, up) gives 90 and (up, right)
	/// gives -90. Rotating a by it (Quaternion.Euler(0, 0, angle)) turns it onto b. Only x and y
	/// are used.
	/// </summary>
	public static float AbsoluteAngleBetween(Vector3 a, Vector3 b)
	{
		float cross = a.x * b.y - a.y * b.x;
		float dot = a.x * b.x + a.y * b.y;
		// A zero vector has no direction: 0 (Atan2 of signed zeros would give 180).
		if(cross == 0 && dot == 0)
			return 0;
		return Mathf.Atan2(cross, dot) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// v turned counter-clockwise around Z by degrees; z is kept.
	/// </summary>
	public static Vector3 RotateZ(Vector3 v, float degrees)
	{
		float rad = degrees * Mathf.Deg2Rad;
		float cos = Mathf.Cos(rad);
		float sin = Mathf.Sin(rad);
		return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
	}

	/// <summary>
	/// Eases from from to to with 3t² - 2t³; t is clamped to 0..1.
	/// </summary>
	public static float SmoothStep(float from, float to, float t)
	{
		t = Mathf.Clamp01(t);
		t = t * t * (3f - 2f * t);
		return from + (to - from) * t;
	}

	/// <summary>
	/// The point on the outline of a rectangle (centre, full width and height) nearest to point:
	/// outside it is the clamped point, e.g. a point above the rectangle gives the spot on the top
	/// edge straight below it; inside it is pushed out to the nearest edge. z is the centre's.
	/// </summary>
	public static Vector3 GetPointOnRectangle(Vector3 centre, float width, float height, Vector3 point)
	{
		float halfWidth = width * 0.5f;
		float halfHeight = height * 0.5f;

		float x = Mathf.Clamp(point.x, centre.x - halfWidth, centre.x + halfWidth);
		float y = Mathf.Clamp(point.y, centre.y - halfHeight, centre.y + halfHeight);

		if(x == point.x && y == point.y)
		{
			// Inside: the edge with the smallest gap wins.
			float toLeft = point.x - (centre.x - halfWidth);
			float toRight = (centre.x + halfWidth) - point.x;
			float toBottom = point.y - (centre.y - halfHeight);
			float toTop = (centre.y + halfHeight) - point.y;
			float min = Mathf.Min(Mathf.Min(toLeft, toRight), Mathf.Min(toBottom, toTop));

			if(min == toTop)
				y = centre.y + halfHeight;
			else if(min == toBottom)
				y = centre.y - halfHeight;
			else if(min == toLeft)
				x = centre.x - halfWidth;
			else
				x = centre.x + halfWidth;
		}

		return new Vector3(x, y, centre.z);
	}

	/// <summary>
	/// Sorts the list in place, nearest to point first, and returns it. Equal distances keep their
	/// order.
	/// </summary>
	public static List<Vector3> SortDistanceAscencing(List<Vector3> list, Vector3 point)
	{
		// Insertion sort: the lists are short and it is stable.
		for(int i = 1; i < list.Count; i++)
		{
			Vector3 current = list[i];
			float dist = (current - point).sqrMagnitude;
			int j = i - 1;
			while(j >= 0 && (list[j] - point).sqrMagnitude > dist)
			{
				list[j + 1] = list[j];
				j--;
			}
			list[j + 1] = current;
		}
		return list;
	}

	/// <summary>
	/// Puts the list in a random order (Fisher-Yates) using UnityEngine.Random.
	/// </summary>
	public static void Shuffle<T>(ref List<T> list)
	{
		for(int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
	}

	/// <summary>
	/// Hyperbolic cosine, the catenary shape of a hanging rope.
	/// </summary>
	public static float Cosh(float x)
	{
		return (Mathf.Exp(x) + Mathf.Exp(-x)) * 0.5f;
	}
}
