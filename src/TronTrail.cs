using System.Collections.Generic;
using UnityEngine;

public class TronTrail : MonoBehaviour
{
	/// <summary>
	/// A trail sample: its world position, the direction the ribbon's width extends, and the time
	/// it was recorded.
	/// </summary>
	private class TronTrailSection
	{
		public Vector3 point;

		public Vector3 upDir;

		public float time;
	}

	public bool alwaysUp;

	public float startHeight = 2f;

	public float endHeight = 2f;

	public float time = 2f;

	public float minDistance = 0.1f;

	public Transform toFollow;

	public Color startColor = Color.white;

	public Color endColor = new Color(1f, 1f, 1f, 0f);

	public bool trailActive = true;

	private List<TronTrailSection> sections = new List<TronTrailSection>();

	private Mesh mesh;

	private Mesh secondMesh;

	private bool ping;

	private MeshFilter filter;

	private void Start()
	{
		if (toFollow == null)
		{
			toFollow = base.transform;
		}
		mesh = GetComponent<MeshFilter>().mesh;
		secondMesh = new Mesh();
		filter = GetComponent<MeshFilter>();
	}

	private void LateUpdate()
	{
		Vector3 position = base.transform.position;
		float time = Time.time;
		// Sections are kept newest first, so expired ones are dropped from the end.
		while (sections.Count > 0 && time > sections[sections.Count - 1].time + this.time)
		{
			sections.RemoveAt(sections.Count - 1);
		}
		// A new section is added only after the object moves more than minDistance, which limits
		// vertex count while it is still.
		if (sections.Count == 0 || (sections[0].point - position).sqrMagnitude > minDistance * minDistance)
		{
			TronTrailSection tronTrailSection = new TronTrailSection();
			tronTrailSection.point = position;
			if (alwaysUp)
			{
				tronTrailSection.upDir = Vector3.up;
			}
			else
			{
				tronTrailSection.upDir = toFollow.up;
			}
			tronTrailSection.time = time;
			sections.Insert(0, tronTrailSection);
		}
		// A ribbon needs at least two sections; with fewer, the previous mesh stays.
		if (sections.Count < 2)
		{
			return;
		}
		Vector3[] array = new Vector3[sections.Count * 2];
		Color[] array2 = new Color[sections.Count * 2];
		Vector2[] array3 = new Vector2[sections.Count * 2];
		TronTrailSection tronTrailSection3 = sections[0];
		Matrix4x4 worldToLocalMatrix = base.transform.worldToLocalMatrix;
		for (int i = 0; i < sections.Count; i++)
		{
			tronTrailSection3 = sections[i];
			float num = 0f;
			if (i != 0)
			{
				// The newest section stays at 0. Others get their age as a fraction of the
				// lifetime, which drives both the U coordinate and the colour fade.
				num = Mathf.Clamp01((Time.time - tronTrailSection3.time) / this.time);
			}
			Vector3 vector = tronTrailSection3.upDir;
			float num2 = i;
			// Width is interpolated by index, not by age; each section becomes a bottom and top
			// vertex in local space.
			array[i * 2] = worldToLocalMatrix.MultiplyPoint(tronTrailSection3.point - vector * Mathf.Lerp(startHeight, endHeight, num2 / (float)sections.Count) * 0.5f);
			array[i * 2 + 1] = worldToLocalMatrix.MultiplyPoint(tronTrailSection3.point + vector * Mathf.Lerp(startHeight, endHeight, num2 / (float)sections.Count) * 0.5f);
			array3[i * 2] = new Vector2(num, 0f);
			array3[i * 2 + 1] = new Vector2(num, 1f);
			Color color = Color.Lerp(startColor, endColor, num);
			array2[i * 2] = color;
			array2[i * 2 + 1] = color;
		}
		int[] triangles = new int[(sections.Count - 1) * 2 * 3];
		// Two triangles join each pair of neighbouring sections into a quad.
		for (int j = 0; j < triangles.Length / 6; j++)
		{
			triangles[j * 6] = j * 2;
			triangles[j * 6 + 1] = j * 2 + 1;
			triangles[j * 6 + 2] = j * 2 + 2;
			triangles[j * 6 + 3] = j * 2 + 2;
			triangles[j * 6 + 4] = j * 2 + 1;
			triangles[j * 6 + 5] = j * 2 + 3;
		}
		// Two meshes are alternated each frame, so the mesh being filled is not the one assigned
		// the frame before.
		if (ping)
		{
			mesh.Clear();
			mesh.vertices = array;
			mesh.colors = array2;
			mesh.uv = array3;
			mesh.triangles = triangles;
			filter.mesh = mesh;
			ping = false;
		}
		else
		{
			secondMesh.Clear();
			secondMesh.vertices = array;
			secondMesh.colors = array2;
			secondMesh.uv = array3;
			secondMesh.triangles = triangles;
			filter.mesh = secondMesh;
			ping = true;
		}
	}

	private void OnDestroy()
	{
		UnityEngine.Object.DestroyImmediate(mesh);
		UnityEngine.Object.DestroyImmediate(secondMesh);
	}
}
