/*
 * Holds a rigidbody on a rope around an optional anchor. Enable sets the anchor and resets swing
 * state, and Disable clears it. Each unpaused frame, Update cancels velocity pointing outward past
 * the rope length and can boost swinging. It then snaps the position toward currentDistance from
 * the anchor in fixed 1/60 s steps.
 */
using UnityEngine;

public class RopeSim : MonoBehaviour {

	const float SWING_TIME = 5.0f;

	const float SPRING_CONSTANT = 75f;
	const float FRAME_TIME = 1/60f;
	const float SPEED_MULTIPLIER = 0.75f;

	public Vector3? anchor;
	public float maxDistance = 5.0f;
	public Vector3 anchorOffset = Vector3.zero;
	public bool SpawnIsAnchor = false;
	public bool OffsetIsDistance = false;
	public bool keepConstantVelocity = false;
	public float pull;

	public float accelPerTimeUnit = 1.0f;

	public Transform myTransform;

	bool teleported = false;

	public bool accelerateSwing = false;

	private Vector3 acc = Vector3.zero;
	
	public Vector3 Acc
	{
		get{return acc;}
	}
	public bool lookAtAnchor = false;

	private float swingTimer = 0;

	public void Enable(Vector3 anchorPosition)
	{
		swingTimer = 0;
		this.anchor = anchorPosition;

		enabled = true;
		startedAccelerating = false;
		startDistance = Vector3.Distance(transform.position, anchorPosition);
		currentDistance = startDistance;
		// currentDistance starts at the present distance but never below maxDistance.
		if(currentDistance < maxDistance)
			currentDistance = maxDistance;
	}

	public void Disable()
	{
		anchor = null;
		enabled = false;
	}

	public float bounciness = 1.0f;
	public float spring = 1.0f;
	public float stiffness = 0.25f;
	public float elasticity = 1.0f;

	Vector3 newPos = Vector3.zero;
	Vector3 oldPos = Vector3.zero;

	void Awake()
	{
		// elasticity divides the pull, so it is kept at 1 or more.
		if(elasticity < 1)
			elasticity = 1;

	}
	// Use this for initialization
	void Start () {
		if(OffsetIsDistance)
			maxDistance = anchorOffset.magnitude;

		// With SpawnIsAnchor the spawn point is the anchor, without a call to Enable, so the rope is
		// active from the first frame.
		if(SpawnIsAnchor)
			anchor = myTransform.position + anchorOffset;
	}

	private float startDistance;
	private float currentDistance;
	
	
	bool elastic = false;
	
	
	// Update is called once per frame
	private float delta = 0;
	void Update () {

		if(OptionsMenuInGame.Paused)
			return;

		// delta builds up real time that the snapping loop spends in FRAME_TIME steps.
		delta += Time.deltaTime;
		newPos = myTransform.position;
		oldPos = newPos;

		Vector3 vel = rigidbody.velocity;
		if(!accelerateSwing){
			// 0.75 times two thirds adds half of Physics.gravity per second.
			vel += Physics.gravity * SPEED_MULTIPLIER * Time.deltaTime * (2/3f);
		}

		swingTimer += Time.deltaTime;
		// This closes about a sixth of the gap each frame at 60 fps.
		currentDistance += (maxDistance - currentDistance) * Time.deltaTime * 10;

		if(anchor != null)
		{

			if(elastic)
			{
				Vector3 springDir = newPos - anchor.Value;
				springDir.z = 0;
				
				springDir = springDir.normalized * (springDir.magnitude - maxDistance * 0.95f);


				vel -= springDir * SPRING_CONSTANT * Time.deltaTime;

				if(!rigidbody.isKinematic)
				{
					vel.z = 0;
					rigidbody.velocity = vel;
				}
			}
			else
			{
				pull = Vector3.Distance(newPos, anchor.Value) - maxDistance;
				
				if(pull < 0)
					pull = 0;
				
				pull *= 100.0f / elasticity;
				
				Vector3 nDirToAnchor = (newPos - anchor.Value).normalized;
				
				
				// When the velocity points away from the anchor beyond the rope length, push it back towards the anchor.
				float angle = Vector3.Dot((anchor.Value - myTransform.position).normalized, vel.normalized);
				
				
				bool movingAwayFromAnchor = false;
				// angle is the cosine between the velocity and the direction to the anchor. When
				// it is negative beyond currentDistance, adding -angle·|vel| toward the anchor
				// cancels the outward part.
				if(angle < 0  && Vector3.Distance(newPos, anchor.Value) > currentDistance)
				{
					movingAwayFromAnchor = true; 
					vel += (anchor.Value - myTransform.position).normalized * -angle * vel.magnitude;
				}
				
				
				if(!startedAccelerating)
				{
					// Once set, this stays true until the next Enable.
					if((vel.y <= 0 && newPos.y < anchor.Value.y) || (newPos.y < anchor.Value.y && movingAwayFromAnchor))
						startedAccelerating = true;
				}
				
				if(accelerateSwing && vel.magnitude < 700 && startedAccelerating)
					vel = vel.normalized * 700;
				
				
				if(accelerateSwing)
				{
					// The value is 1 when circling the anchor counterclockwise and -1 when
					// clockwise; it is kept when neither case matches.
					if( (((newPos.y < anchor.Value.y && vel.x > 0) || (newPos.y > anchor.Value.y && vel.x < 0))))
						_rotateDirection = (1);
					else if( (((newPos.y < anchor.Value.y && vel.x < 0) || (newPos.y > anchor.Value.y && vel.x > 0))))
						_rotateDirection = (-1);
				}
				else{
					_rotateDirection = (0);
				}
				
				if(!rigidbody.isKinematic)
				{
					vel.z = 0;


					if(keepConstantVelocity){
						vel += vel * accelPerTimeUnit * Time.deltaTime;
					}


					rigidbody.velocity = vel;
					while(delta > FRAME_TIME)
					{
						delta -= FRAME_TIME;
						// Each step moves the radius a stiffness fraction toward currentDistance,
						// from either side; with stiffness 0.25, 12 units against 10 becomes 11.5.
						newPos = anchor.Value + Mathf.Lerp(Vector3.Distance(newPos, anchor.Value), currentDistance, stiffness) * nDirToAnchor;
					}


					// The offset between myTransform and this transform is removed, and z is kept.
					newPos = newPos - (myTransform.position - transform.position);
					newPos.z = transform.position.z;
					


					transform.position = newPos;
					
					if(lookAtAnchor)
					{
						if(anchor != null)
							transform.eulerAngles = MathUtils.AbsoluteAngleBetween(Vector3.up, anchor.Value-transform.position)*Vector3.forward;
					}
				}
			}

			}
			else if(elastic)
			{
				elastic=false;
				if(rigidbody.velocity.y > 500)
				{
				Vector3 vell = rigidbody.velocity;
				vell.y = 500;
				rigidbody.velocity = vell;
				}
			}
	}


	internal int _rotateDirection = 0;
	internal bool startedAccelerating = false;



	void FixedUpdate()
	{

		if(teleported){
			rigidbody.AddForce((newPos - oldPos) * 1000 * spring);

			teleported = false;
		}
	}
}
