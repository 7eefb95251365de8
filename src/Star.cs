/*
 * Bobbing collectible that, when a collider tagged "Player" touches it while the scene's Swing
 * isn't dead, plays a pickup sound, then shrinks, rises and speeds its animation for one second
 * before destroying itself. The shared numStars sets the sound's pitch and drops by one per
 * pickup.
 */
using UnityEngine;

public class Star : MonoBehaviour {
	private float ySpeed;
	private float yOffset;
	
	private bool started;
	private bool pickedup;
	
	public static int numStars = 0;
	
	private float t;
	
	private SphereCollider sCol;
	private PackedSprite ps;
	
	private Swing player;
	
	private GameObject go;
	private Vector3[] zeroVerts = {new Vector3(0,0,0),new Vector3(0,0,0),new Vector3(0,0,0)};
	private int[] triArry = {0,1,2};
	private Mesh m;
	
	// How to increase the frame rate, to signify that you've picked up a star
	private float baseFR;
	
	// Use this for initialization
	void Start () {
		
		// Capped at 3, so the pitch goes -0.1, 0, then 0.1 as the counter falls from 3 to 1.
		numStars++;
		if (numStars > 3)
			numStars = 3;
		
		ySpeed = Random.Range(2.5f, 5f);
		yOffset = Random.Range(0f, 2f *Mathf.PI);	
	
		sCol = GetComponent<SphereCollider>();
		player = GameObject.FindObjectOfType(typeof(Swing)) as Swing;
	}
	
	void CreateDummyMesh()
	{
		// Sort of a little cheat to hide the star, rather than removing it from existance
		
		Material mat = renderer.sharedMaterial;
		
		m = new Mesh();
		m.vertices = zeroVerts;
		m.triangles = triArry;
			
		go = new GameObject("Inivisible Triangle");
		go.AddComponent("MeshFilter");
		go.AddComponent("MeshRenderer");
		MeshFilter mf = go.GetComponent<MeshFilter>();
		mf.mesh = m;
		
		MeshRenderer mr = go.GetComponent<MeshRenderer>();
		mr.bounds.SetMinMax(new Vector3(-10000f, -10000f, -10000f), new Vector3(10000f, 10000f, 10000f));
		m.bounds = new Bounds(Vector3.zero, new Vector3(20000f, 20000f, 20000f));
		mr.sharedMaterial = mat;
		

	}
	
	// Update is called once per frame
	void Update () {
		
	    	
		if (!started)
		{
			// A random start point in the first animation keeps the stars from animating in step.
			ps = GetComponent<PackedSprite>();
			ps.animations[0].SetPosition(Random.value);
			started = true;
		}
		ps.offset = Vector3.up * Mathf.Sin(yOffset+Time.time * ySpeed) * 10f;
		
		if (pickedup)
		{
			t += Time.deltaTime;
			// Scale is 1 - t², so at t = 0.5 it is 0.75, and the rise speed 250(1 - t) fades to
			// zero.
			transform.localScale = Vector3.one * (1 - t * t);
			transform.Translate(0, 250f * (1-t) * Time.deltaTime,0f);

			if (t >= 1f)	
				t = 1f;
			
			// The frame rate climbs from 24 to 114 as t reaches 1.
			ps.SetFramerate(24f + t * t * 90f);
			
			// The clamp above sets t to exactly 1, so this equality test is reached.
			if (t == 1f)
				Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (pickedup || player.GetState == Swing.State.DEAD)
			return;
		
    	if (other.tag == "Player")
		{
			pickedup = true;	
			
			float pitchOffset = -0.1f;
			if (numStars == 2)
			{
				pitchOffset = 0;
			}
			else if (numStars == 1)
			{
				pitchOffset = 0.1f;
			}
			
			AudioManager.Play(audio, AudioManager.SFX.STAR_PICKUP, 1.0f, pitchOffset, false);
			numStars--;
		}
	}
	
}
