/*
 * Draws a fading ribbon behind this object. Each LateUpdate it records the current position as a
 * new section at the front of a newest-first list and drops sections older than time. It then
 * rebuilds a triangle strip with two vertices per section, spread along each section's up
 * direction. Width, color and UV change from the newest end to the oldest end, and the finished
 * data goes into one of two meshes in turn.
 */
using System.Collections.Generic;
using UnityEngine;

public class TronTrail : MonoBehaviour
{
	/// <summary>
	/// One sampled point of the trail, with the up direction and the time at which it was recorded.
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

	/// <summary>
	/// Supplies only the up direction for sections; the trail's points always come from this
	/// object's own position.
	/// </summary>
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
			toFollow = transform;
		}
		mesh = GetComponent<MeshFilter>().mesh;
		secondMesh = new Mesh();
		filter = GetComponent<MeshFilter>();
	}

	private void LateUpdate()
	{
		Vector3 position = transform.position;
		float now = Time.time;
		// The oldest sections are at the end of the list, so expired ones are trimmed from there.
		while (sections.Count > 0 && now > sections[sections.Count - 1].time + this.time)
		{
			sections.RemoveAt(sections.Count - 1);
		}
		// Squared distances avoid a square root; a minDistance of 0.1 compares against 0.01.
		if (sections.Count == 0 || (sections[0].point - position).sqrMagnitude > minDistance * minDistance)
		{
			TronTrailSection section = new TronTrailSection();
			section.point = position;
			if (alwaysUp)
			{
				section.upDir = Vector3.up;
			}
			else
			{
				section.upDir = toFollow.up;
			}
			section.time = now;
			sections.Insert(0, section);
		}
		// At least two sections are needed to form a single quad.
		if (sections.Count < 2)
		{
			return;
		}
		Vector3[] vertices = new Vector3[sections.Count * 2];
		Color[] colors = new Color[sections.Count * 2];
		Vector2[] uvs = new Vector2[sections.Count * 2];
		Matrix4x4 worldToLocalMatrix = transform.worldToLocalMatrix;
		for (int i = 0; i < sections.Count; i++)
		{
			TronTrailSection section = sections[i];
			// The newest section always has age 0. Example: with time 2, a section 1 s old has age
			// 0.5, which gives UV x 0.5 and a color halfway to endColor.
			float age = 0f;
			if (i != 0)
			{
				age = Mathf.Clamp01((Time.time - section.time) / this.time);
			}
			// The width is lerped by index over Count, not by age, so the last of 4 sections gets
			// 3/4 of the way to endHeight. The points are in world space and converted into local
			// space for the mesh.
			vertices[i * 2] = worldToLocalMatrix.MultiplyPoint(section.point - section.upDir * Mathf.Lerp(startHeight, endHeight, i / (float)sections.Count) * 0.5f);
			vertices[i * 2 + 1] = worldToLocalMatrix.MultiplyPoint(section.point + section.upDir * Mathf.Lerp(startHeight, endHeight, i / (float)sections.Count) * 0.5f);
			uvs[i * 2] = new Vector2(age, 0f);
			uvs[i * 2 + 1] = new Vector2(age, 1f);
			Color color = Color.Lerp(startColor, endColor, age);
			colors[i * 2] = color;
			colors[i * 2 + 1] = color;
		}
		// There is one quad between each neighbouring pair of sections, made of two triangles;
		// quad j uses vertices 2j to 2j+3, so 3 sections give 12 indices.
		int[] triangles = new int[(sections.Count - 1) * 2 * 3];
		for (int j = 0; j < triangles.Length / 6; j++)
		{
			triangles[j * 6] = j * 2;
			triangles[j * 6 + 1] = j * 2 + 1;
			triangles[j * 6 + 2] = j * 2 + 2;
			triangles[j * 6 + 3] = j * 2 + 2;
			triangles[j * 6 + 4] = j * 2 + 1;
			triangles[j * 6 + 5] = j * 2 + 3;
		}
		// ping starts false, so secondMesh is filled first and the two meshes then swap every
		// frame.
		if (ping)
		{
			mesh.Clear();
			mesh.vertices = vertices;
			mesh.colors = colors;
			mesh.uv = uvs;
			mesh.triangles = triangles;
			filter.mesh = mesh;
			ping = false;
		}
		else
		{
			secondMesh.Clear();
			secondMesh.vertices = vertices;
			secondMesh.colors = colors;
			secondMesh.uv = uvs;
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
