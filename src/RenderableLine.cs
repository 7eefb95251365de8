/*
 * Builds a ribbon mesh each frame between the midpoints of the botLeft/botRight and
 * topLeft/topRight transforms. The ribbon widens in the middle, can sag along a catenary shape,
 * and tiles a sub-rectangle of the texture. SetLength and SetTipPosition move the Tip child, and
 * LateUpdate calls Draw while the line is shown. Hide and Show switch the child renderers and this
 * component together, and Draw fills the two meshes in turn.
 */
using UnityEngine;
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class RenderableLine : MonoBehaviour {

	protected Mesh mesh;
	protected Mesh secondMesh;
	protected MeshFilter meshFilter;
	protected MeshRenderer meshRenderer;
	protected Renderer[] renderers;

	public Transform botLeft;
	public Transform botRight;
	public Transform topLeft;
	public Transform topRight;
	public Transform Tip;
	public Transform mTransform;
	public bool hideOnStart = true;
	public float slackPower = 10;
	public float width = 1.0f;
	public float height = 1.0f;
	public int uvSubdivisions = 4;
	public float totalWidth = 1.0f;
	public float totalHeight = 1.0f;
	protected bool hidden;
	protected Vector3 tipRoot;
	internal float length = 0;
	int previousPolys = -1;

	private bool shouldSlack = false;
	private float slackTimer = 0;
	public float left = 0;
	public float bottom = 0;

	public float bendIn = 0;

	public bool isVisible{
		get{return !hidden;}
	}

	public bool ShouldSlack{
		get{return shouldSlack;}
		set
		{
			shouldSlack = value;
			slackTimer = 0;
		}
	}

	// Use this for initialization
	void Awake () {
		// This runs once and turns bottom into its complement within totalHeight; totalHeight 1
		// and bottom 0.25 give 0.75.
		bottom = totalHeight - bottom;

		meshRenderer = GetComponent<MeshRenderer>();
		meshFilter = GetComponent<MeshFilter>();
		mesh = meshFilter.mesh;
		if (mesh == null){
			mesh = new Mesh();
		}
		if(secondMesh == null){
			secondMesh = new Mesh();
		}
		meshFilter.mesh = mesh;

		if(Tip)
			tipRoot = Tip.localPosition;
		else
			tipRoot = Vector3.zero;

		renderers = GetComponentsInChildren<Renderer>();

		if(hideOnStart)
			Hide ();

		mTransform = transform;

	}

	void OnDestroy(){
		// Both meshes belong to this component and are destroyed with it.
		DestroyImmediate(mesh);
		DestroyImmediate(secondMesh);
	}

	public void SetLength(float length)
	{

		// Tip moves along local up from its Awake position, so length 0 puts it back there.
		Tip.localPosition = tipRoot + Vector3.up * length;
		this.length = length;
	}

	public void SetTipPosition(Vector3 newPos)
	{
		// The Z rotation turns up toward newPos, and the distance becomes the length.
		transform.Rotate(0,0,-MathUtils.AbsoluteAngleBetween((newPos-transform.position).normalized, transform.up));
		SetLength(Vector3.Distance(transform.position, newPos));
	}

	void LateUpdate()
	{
		// ShouldSlack resets slackTimer, so the sag grows from 0 to full over one second.
		if(shouldSlack)
			slackTimer = Mathf.Clamp01(slackTimer + Time.deltaTime);
 		if(!hidden)
			Draw ();
	}
	void Draw()
	{

		Vector3 startPos = (botLeft.position + botRight.position) * 0.5f;
		Vector3 endPos = (topLeft.position + topRight.position) * 0.5f;
		// Each segment covers 10 world units, with at least one; 35 units gives 3 segments and 8
		// vertices.
		int polys = (int)(Vector3.Distance(startPos, endPos) * 0.10f);
		if(polys < 1)
			polys = 1;

		float halfPoly = (polys * 0.5f);
		float halfPolySquared = Mathf.Pow(halfPoly, 2);
		int vertCount = polys * 2 + 2;
		


		// The buffers are rebuilt only when the segment count changes.
		if(previousPolys != polys)
		{
			vertices = new Vector3[vertCount];
			uv = new Vector2[vertCount];
			normals = new Vector3[vertCount];
			colors = new Color[vertCount];
			// One quad per segment, between each vertex pair and the next.
			triangles = new int[polys * 2 * 3];
			previousPolys = polys;
		}

		Vector3 p1 = botLeft.position;
		Vector3 p2 = botRight.position;
		Vector3 p3 = topLeft.position;
		Vector3 p4 = topRight.position;

		Vector3 upDelta = (p3-p1)/(polys);
		Vector3 downDelta = (p4-p2)/(polys);
		Vector3 refDir = transform.right;

		float a = 1/halfPolySquared;
		float slackFactor = 0;
		float slackMin = 0;

		if(shouldSlack) 
		{
			float ya = 0.5f;
			float yb = 1.0f;
			Vector3 upCast = Vector3.up;
			Vector3 castToTip = p1 - p3;
			// slackFactor is 0.5 for a horizontal line and 1 for a vertical one, following the
			// squared vertical part of its direction.
			slackFactor = Mathf.Lerp(ya, yb, Mathf.Pow(Mathf.Abs(Vector3.Dot(upCast, castToTip.normalized)),2));
			// cosh is even, so slackMin is the curve's value at both ends. Subtracting it keeps
			// the ends fixed while the middle drops.
			slackMin = slackFactor * MathUtils.Cosh( -1.0f / slackFactor );
		}

		uvY = 0;
		int uvflipper = 1;
		for(var i=0; i <= polys; i++)
		{
			Vector3 a1 = p1 + (upDelta * i);
			Vector3 a2 = p2 + (downDelta * i);
			Vector3 b1 = p1 + (upDelta * (i+1));
			Vector3 b2 = p2 + (downDelta * (i+1));

			// This parabola is 0 at the ends and peaks at polys*0.1, capped at 3; with 4 segments
			// q runs 0, 0.3, 0.4, 0.3, 0, pushing the edges apart along transform.right.
			float q = (-Mathf.Pow((i)-halfPoly,2)+halfPolySquared)*a*(polys * 0.10f);
			float q2 = (-Mathf.Pow((i+1)-halfPoly,2)+halfPolySquared)*a*(polys * 0.10f);

			if(q > 3)
				q = 3;
			if(q2 > 3)
				q2 = 3;
			a1+= refDir * q;
			b1+= refDir * q2;
			a2+= -refDir * q;
			b2+= -refDir * q2;

			if(shouldSlack){
			// yMod runs from 0 at the start to 1 at the end of the line.
			float yMod = (i) * (1.0f/polys);

			float addAmt = Mathf.Lerp(0, slackFactor * MathUtils.Cosh( (yMod * 2 - 1) / slackFactor ) - slackMin, slackTimer);
			
			a1.y += addAmt * slackPower;
			a2.y += addAmt * slackPower;

			// The sine is zero at both ends and largest mid-line.
			a1.x += bendIn * Mathf.Sin((float)i / polys * Mathf.PI);
			a2.x -= bendIn * Mathf.Sin((float)i / polys * Mathf.PI);
			}

			vertices[i * 2] =mTransform.InverseTransformPoint(a1);
			vertices[i * 2 + 1] = mTransform.InverseTransformPoint(a2);

			// uvY steps back and forth between 0 and 1 in steps of 1/uvSubdivisions, so the
			// texture mirrors along the line; 4 gives 0.25, 0.5, 0.75, 1, 0.75.
			uvY+= 1.0f/uvSubdivisions * uvflipper;

			if(uvY >= 1.0f || uvY <= 0.0f)
				uvflipper*=-1;

			// Both UV axes map into the sub-rectangle given by left, bottom, width and height,
			// normalized by the totals.
			uv[i * 2].y = uv[i * 2 + 1].y = (bottom + uvY * height) / totalHeight;
			uv[i * 2].x = left / totalWidth;
			uv[i * 2 + 1].x = (left + width) / totalWidth;




			normals[i * 2] = normals[i * 2 + 1] = -Vector3.forward;
			colors[i * 2] = colors[i * 2+1] = Color.white;

			


		}

		// Each segment gets two triangles joining vertex pair i to pair i+1.
		for(int i=0; i<triangles.Length / 6; i++)
		{
			triangles[i*6] = i*2;
			triangles[i*6+1] = i*2 + 3;
			triangles[i*6+2] = i*2 + 1;
			triangles[i*6+3] = i*2;
			triangles[i*6+4] = i*2 + 2;
			triangles[i*6+5] = i*2 + 3;
		}

		// The mesh being cleared is always the one not currently assigned to the filter.
		if(!ping)
		{
			secondMesh.Clear();
			secondMesh.vertices = vertices;
			secondMesh.uv = uv;
			secondMesh.normals = normals;
			secondMesh.colors = colors;
			secondMesh.triangles = triangles;
			meshFilter.mesh = secondMesh;
			ping = true;
		}
		else
		{
			mesh.Clear();
			mesh.vertices = vertices;
			mesh.uv = uv;
			mesh.normals = normals;
			mesh.colors = colors;
			mesh.triangles = triangles;
			meshFilter.mesh = mesh;
			ping = false;
		}

	}

	Vector3[] vertices;
	Vector2[] uv;
	Vector3[] normals;
	Color[] colors;
	int[] triangles;
	float uvY = 0;
	bool ping =false;


	public virtual void Hide()
	{
		foreach(Renderer ren in renderers)
		{
			ren.enabled = false;
		}

			
		
		hidden = true;
		meshRenderer.enabled = false;

		// Disabling the component stops LateUpdate until Show.
		enabled = false;
	}

	public virtual void Show()
	{
		foreach(Renderer ren in renderers)
		{
			ren.enabled = true;
		}
		meshRenderer.enabled = true;
		hidden = false;
		enabled = true;
	}
}
