/*
 * An eatable bug that hangs from a fixed anchor point. Pull, called while something drags it, sets
 * its velocity toward the origin, switches it to hanging animations and shows a slime line back to
 * the anchor. When pulls stop, LateUpdate zeroes the velocity, eases the bug back to the anchor
 * and restores its idle look. A timer queues a shine animation, and PauseManager callbacks store
 * and restore the rigidbody velocity.
 */
using UnityEngine;

public class BugSpawn : Eatable, IPausable{
	const float MAX_PULL_DISTANCE = 200;

	Timer shineTimer;
	public float SHINE_MIN = 1, SHINE_MAX = 3;

	PackedSprite sprite;

	Vector3[] zeroVerts = new Vector3[] {
		new Vector3(0f, 0f, 0f),
		new Vector3(0f, 0f, 0f),
		new Vector3(0f, 0f, 0f)
	};
	
	int[] triArry = new int[]{
		0,
		1,
		2
	};

	Vector3 anchor;
	public bool anchored = false;
	Quaternion startRotation;

	RenderableLine slime;
	public Transform slimeBaseSprite;

	Vector3 OldVelocity = Vector3.zero;

	GameObject go;
	Mesh m;

	void Start () {
		startRotation = this.transform.rotation;

		anchor = transform.position;

		slime = GetComponentInChildren<RenderableLine>();
		slime.Hide();

		shineTimer = TimerManager.Create(Shine, SHINE_MIN, SHINE_MAX, true, true);

		sprite = GetComponentInChildren<PackedSprite>();

		Register();

	}

	void CreateDummyMesh()
	{
		Material mat = GetComponentInChildren<Renderer>().sharedMaterial;
		
		m = new Mesh();
		m.vertices = zeroVerts;
		m.triangles = triArry;
		
		go = new GameObject("Inivisible Triangle");
		go.AddComponent("MeshFilter");
		go.AddComponent("MeshRenderer");
		
		MeshFilter mf = go.GetComponent<MeshFilter>();
		mf.mesh = m;
		
		MeshRenderer mr = go.GetComponent<MeshRenderer>();
		mr.bounds.SetMinMax(new Vector3(-10000,-10000,-10000), new Vector3(10000,10000,10000));
		m.bounds = new Bounds(Vector3.zero, new Vector3(20000,20000,20000));
		
		mr.sharedMaterial = mat;
	}
	
	int pullStage;
	bool movingBack;
	float moveTime;
	Vector3 startPoint;

	void LateUpdate()
	{
		if(OptionsMenuInGame.Paused)return;

		// Pull sets pullStage to 2 and each LateUpdate lowers it by one, so it reads 1 in the
		// first LateUpdate after pulls stop, which starts the return.
		if(pullStage == 1)
		{
			startPoint = transform.position;
			movingBack = true;
			moveTime = 0;

			rigidbody.velocity = Vector3.zero;
		}
		else if(pullStage == 0 && movingBack)
		{
			moveTime += Time.deltaTime*8f;
			// Progress is squared to ease in; at 8 per second the return takes an eighth of a
			// second.
			transform.position = Vector3.Lerp(startPoint,anchor,moveTime*moveTime);


			if(moveTime >=1)
			{
				movingBack = false;
				transform.rotation = startRotation;
				sprite.PlayAnim("Idle");
				sprite.defaultAnim = 0;
				slime.Hide();
			}
		}

		if(pullStage > 0)
			pullStage--;

		if (slime.isVisible) {
						slime.SetTipPosition (anchor);
				slimeBaseSprite.transform.localRotation = Quaternion.Euler (0, 0, -transform.rotation.eulerAngles.z + 90);
		}


	}

	void Shine()
	{
		sprite.SetAnimFrameDelegate(PlayShine);
	}
	
	void PlayShine(SpriteBase baseSprite, int frame)
	{
		// Waiting for frame 0 starts the shine at a loop boundary: Idle (index 0) becomes Shine,
		// and Hang (index 2) becomes Hang_Shine.
		if(frame == 0)
		{
			sprite.SetAnimFrameDelegate(null);
			if(sprite.CurAnimIndex == 0)
			{
				sprite.PlayAnim("Shine");
			}
			else if(sprite.CurAnimIndex == 2)
				sprite.PlayAnim("Hang_Shine");
		}
	}

	override public void Pull(Vector3 origin)
	{
		// stretch is the distance from the anchor over 200, and the speed lerps from
		// (1-stretch)^2*1000 to 0 by stretch. So stretch 0 gives 1000, 0.5 gives 125, and 1 or
		// more gives 0.
		float stretch = (anchor - transform.position).magnitude/MAX_PULL_DISTANCE;
		rigidbody.velocity = (origin - transform.position).normalized*
			Mathf.Lerp(Mathf.Pow(1-stretch,2)*1000f,0,stretch);
			pullStage = 2;

		if(sprite.CurAnimIndex < 2)
		{
			sprite.defaultAnim = 2;
			sprite.PlayAnim("Hang");
		}

		if(!slime.isVisible)
		{
			slime.Show();
		}

		// The hang animations speed up from 24 to 72 fps as the bug stretches.
		sprite.animations[2].framerate = Mathf.Lerp(24,72, stretch);
		sprite.animations[3].framerate = Mathf.Lerp(24,72, stretch);

		transform.rotation = Quaternion.Euler(0, 0, MathUtils.AbsoluteAngleBetween(-Vector3.right, (origin - transform.position).normalized));

	}


	public void OnPause()
	{
		// Velocity is stored only when non-zero, so pausing twice keeps the stored value; resume
		// clears it.
		if(rigidbody.velocity != Vector3.zero)
		{
			OldVelocity = rigidbody.velocity;
			rigidbody.velocity =Vector3.zero;
		}
	}
	
	public void OnResume()
	{
		if(OldVelocity != Vector3.zero)
		{
			rigidbody.velocity = OldVelocity;
			OldVelocity = Vector3.zero;
		}
	}
	
	public void Register()
	{
		PauseManager.Register(this);
	}

	
	void OnDestroy()
	{
		PauseManager.Unregister(this);
		if(shineTimer != null)
		{
			shineTimer.Stop();
			shineTimer = null;
		}
	}


}
