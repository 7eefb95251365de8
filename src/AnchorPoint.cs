/*
 * Drives a colored swing point in the level. At Start it shows the color child that matches color
 * and spawns a steel stalk sprite, stretched from the flower to the nearest point on any
 * GroundRect. Each Update it finds the shared Chameleon if needed, and opens or closes the flower
 * when the player is within 450 units with the same color; LOTUS flowers also spin. Hit, given an
 * impact velocity, marks the anchor used and sets how its visuals drift, and Departed then
 * destroys used or FLING anchors. LateUpdate applies that drift plus a decaying wobble taken from
 * the player's pull.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnchorPoint : MonoBehaviour {
	/// <summary>
	/// Touched sets touchTimer to this many seconds and Update counts it down, so JustTouched stays
	/// true for about a quarter second after each touch.
	/// </summary>
	public const float TOUCH_TIME = .25f;

	public enum AnchorType{
		SWING,
		LOTUS,
		FLING,
		HELICOPTER,
		PLUIS,
		OLD
	}
	/// <summary>
	/// These references are static, so every anchor shares them; Update fills them from the first
	/// Chameleon it finds while player is null.
	/// </summary>
	static Chameleon player;
	static Swing playerSwing;
	static RopeSim playerRopeSim;
	static Transform playerTransform = null;

	public GameObject Red;
	public GameObject Blue;
	public GameObject Yellow;
	public GameObject Green;
	public GameObject Purple;
	public GameObject Flower;
	public GameObject Cannon;
	public GameObject Flying;
	public GameObject activeColor;

	Animation flowerAnim;

	public bool parentSteel = false;

	public GroundRect.GroundColor color;
	
	public AnchorType type;
	bool used;
	public bool open = true;

	static Object Steel;
	static Object[] ground;
	GameObject steel;

	Sprite steelSprite;

	public Object particleResource;

	/// <summary>
	/// Counts the non-LOTUS anchors still in the level: Start increments it and Departed decrements
	/// it when it destroys the anchor.
	/// </summary>
	public static int numFlowers;

	public float touchTimer = 0;

	public GroundRect.GroundColor GetColor{
		get{ return color;}
	}

	Vector3 steelAttachPoint;
	float steelSize;

	bool flipSteel;

	Vector3 moveDirection = Vector3.zero;
	Vector3 targetSpeed = Vector3.zero;
	Vector3 actualPosition = Vector3.zero;

	/// <summary>
	/// Sums the anchor-to-player offsets while the player is stuck here; LateUpdate shows one
	/// hundredth of it as a visual offset and then decays it.
	/// </summary>
	Vector3 offsetVelocity = Vector3.zero;
	public Vector3 Offset{
		get{return offsetVelocity*.01f;}
	}

	public Vector3 FlowerPos{
		get{return Flower.transform.position;}
	}

	/// <summary>
	/// Drift velocities for used PLUIS and HELICOPTER anchors; Hit mirrors x when the hit
	/// velocity's x is negative.
	/// </summary>
	Vector3 PLUIS_TARGET_SPEED				= new Vector3( 100,-50,0);
	Vector3 HELICOPTER_TARGET_SPEED			= new Vector3( 100,50,0);

	void Start () {
		// LOTUS anchors are not counted; Hit never marks them used, so Departed never uncounts
		// them either.
		if(type != AnchorType.LOTUS)
			numFlowers++;

		// Clearing the shared static reference makes Update look the Chameleon up again after any
		// anchor starts.
		player = null;

		// The steel prefab is loaded once and shared by all anchors through the static field.
		if(Steel == null)
			Steel = Resources.Load("LevelPieces/Steel");

		SpawnSteel();

		//Disable Activecolor
		Yellow.active = Blue.active = Purple.active = Red.active = Green.active = false;

		if (Cannon)
		{
			Cannon.active = false;
		}

		if (Flying)
		{
			Flying.active = false;
		}

		switch(color)
		{
		case GroundRect.GroundColor.Green:
			activeColor = Green;
			Green.active = true;
			break;

		case GroundRect.GroundColor.Red:
			activeColor = Red;
			Red.active = true;
			break;

		case GroundRect.GroundColor.Blue:
			activeColor = Blue;
			Blue.active = true;
			break;

		case GroundRect.GroundColor.Yellow:
			activeColor = Yellow;
			Yellow.active = true;
			break;

		case GroundRect.GroundColor.Magenta:
			activeColor = Purple;
			Purple.active = true;
			break;

		// For any other color no color child is shown, and activeColor keeps whatever the
		// inspector assigned.
		default:

			break;
		}

		if(type == AnchorType.HELICOPTER || type == AnchorType.PLUIS)
		{
			Vector3 newPos = transform.position;
			newPos.z = -2;
			transform.position = newPos;
		}

		flowerAnim = Flower.GetComponent<Animation>();
		// A LOTUS flower starts with its animation stopped; Update or Open starts it once the
		// anchor opens.
		if(type == AnchorType.LOTUS)
		{
			flowerAnim.Stop();
		}

	}

	public bool JustTouched
	{
		get{ return touchTimer > 0;}
	}

	public void Touched()
	{
		touchTimer = TOUCH_TIME;
	}

	/// <summary>
	/// Swaps the flower and color children for the cannon and resets rotation; it does nothing
	/// without a Cannon, and DeactivateCannon restores the children from color.
	/// </summary>
	public void ActivateCannon()
	{
		if (Cannon)
		{
			Flower.active = false;
			Cannon.active = true;

			Yellow.active = Blue.active = Purple.active = Red.active = Green.active = false;

			transform.rotation = Quaternion.identity;
		}
	}

	public void DeactivateCannon()
	{
		if (Cannon)
		{
			Flower.active = true;
			Cannon.active = false;

			switch(color)
			{
			case GroundRect.GroundColor.Green:
				Green.active = true;
				break;
				
			case GroundRect.GroundColor.Red:
				Red.active = true;
				break;
				
			case GroundRect.GroundColor.Blue:
				Blue.active = true;
				break;
				
			case GroundRect.GroundColor.Yellow:
				Yellow.active = true;
				break;
				
			case GroundRect.GroundColor.Magenta:
				Purple.active = true;
				break;
			}
		}
	}
	
	void SpawnSteel()
	{
		steel =  Instantiate(Steel) as GameObject;

		steel.transform.parent = transform;
		// Parenting first places the stalk ten units along the anchor's local forward axis; unless
		// parentSteel is set it is then unparented and keeps that world position.
		steel.transform.localPosition = Vector3.forward*10;

		if(!parentSteel)
		{
			steel.transform.parent = null;
		}

		// The GroundRect list is static and found once; OnDestroy clears it so a later SpawnSteel
		// scans again.
		if(ground == null)
		{
			ground = FindObjectsOfType(typeof(GroundRect));
		}

		List<Vector3> steelPositions = new List<Vector3>();

		foreach(GroundRect g in ground)
		{
			Vector3 steelPos = MathUtils.GetPointOnRectangle(g.transform.position, g.localScaleX*100,g.localScaleY*100, transform.position);
			steelPos.z = transform.position.z;
			steelPositions.Add(steelPos);
		}

		// This needs at least one GroundRect, because the first candidate seeds the search for the
		// closest point.
		Vector3 closestPiont = steelPositions[0];

		foreach(Vector3 testPoint in steelPositions)
		{
			if(Vector3.Distance(transform.position,testPoint) < Vector3.Distance(transform.position,closestPiont))
			{
				closestPiont = testPoint;
			}
		}

		// When the ground point lies left of the anchor, TransformSteel turns the stalk 180
		// degrees about x.
		if(closestPiont.x < transform.position.x)
			flipSteel = true;

		steelSprite = steel.GetComponent<Sprite>();
		steelAttachPoint = closestPiont;
		steelSize =steelSprite.width;

		TransformSteel();
	}

	void TransformSteel()
	{
		float scale = 1;
		// Makes the sprite's width span the flower-to-ground distance plus 10; for example, a
		// 190-unit gap and a 100-wide sprite give a scale of 2.
		scale = (Vector3.Distance(Flower.transform.position, steelAttachPoint)+10) / steelSize;

		steel.transform.localScale = Vector3.one;
		steel.transform.eulerAngles = Vector3.forward * MathUtils.AbsoluteAngleBetween( Vector3.right , (Flower.transform.position-steelAttachPoint).normalized);

		if(flipSteel)
		{
			steel.transform.Rotate(180,0,0);
		}
		

		Sprite steelSprite = steel.GetComponent<Sprite>();
		steelSprite.SetSize(steelSprite.width * scale, steelSprite.height * scale);
		steelSprite.offset *= scale;
	}

	void OnDestroy(){
		if(Steel)
		{
			Steel = new Object();
			Steel = null;
		}
		// Clearing the static caches whenever any anchor is destroyed makes the next spawned
		// anchor reload the prefab and rescan the ground.
		ground = null;
	}

	public void Open()
	{
		
		if(!flowerAnim.IsPlaying("Open") &&!flowerAnim.IsPlaying("OpenIdle"))
		{
			// Forces the flower open unless it is already opening; a LOTUS that is still spinning
			// is left alone.
			if(type != AnchorType.LOTUS || rotateSpeed == 0)
			{
				flowerAnim.Play("Open");
				
				switch(type)
				{
				case AnchorType.LOTUS:
					flowerAnim.PlayQueued("OpenIdle");
					break;
					
				default:
					
					break;
				}
				
				
				// forcedOpen stops Update from zeroing a closed LOTUS's spin until Departed clears
				// it.
				forcedOpen = true;
			}
		}
	}

	float rotateSpeed = 0;
	bool forcedOpen = false;
	void Update () 
	{
		if(OptionsMenuInGame.Paused) return;

		if(player == null)
		{
			player = FindObjectOfType(typeof(Chameleon)) as Chameleon;
			if(player != null)
			{
				playerTransform = player.transform;
				playerRopeSim = player.GetComponent<RopeSim>();
				playerSwing = player.GetComponent<Swing>();
			}
		}

		if(playerSwing && playerSwing.stuckTo == this)
		{
			offsetVelocity += transform.position - playerTransform.position;
		}

		if(touchTimer > 0)
		{
			touchTimer -= Time.deltaTime;
		}

		if(used)
		{
			// Each frame closes a 2*deltaTime fraction of the gap to the target drift velocity.
			// actualPosition integrates that drift and moves only the child visuals, not the
			// anchor's transform.
			moveDirection -= (moveDirection - targetSpeed)*Time.deltaTime*2f;
			actualPosition += moveDirection * Time.deltaTime;
		}
		else
		{

			// Animations fire only on a change of state: Open when the player comes within 450
			// units with a matching color, Close when either condition fails.
			if(!open && Vector3.Distance(playerTransform.position, transform.position) <= 450 && color == player.currentColor)
			{
			
				flowerAnim.Play("Open");

				switch(type)
				{
				case AnchorType.LOTUS:
					flowerAnim.PlayQueued("OpenIdle");
					break;
					
				default:
					
					break;
				}
			}
			else if(open)
			{
				if(Vector3.Distance(playerTransform.position, transform.position) > 450 || color != player.currentColor)
				{
				
					flowerAnim.Play("Close");
					flowerAnim.PlayQueued("CloseIdle");
				
				}
					
			}

			open = Vector3.Distance(playerTransform.position, transform.position) <= 450 && color == player.currentColor;
				
			if(open && type == AnchorType.LOTUS)
			{
				// With no animation playing and the player not attached, the spin grows by 2 per
				// second, positive when the player is to the left; while attached it follows the
				// rope's rotation direction.
				if(!flowerAnim.isPlaying &&playerSwing.stuckTo != this)
				{
					//Rotate the flower!
					if(playerTransform.position.x < transform.position.x)
					{
						rotateSpeed += Time.deltaTime*2;
					}
					else
					{
						rotateSpeed -= Time.deltaTime*2;
					}
				}

				if(playerSwing.stuckTo == this && playerRopeSim)
				{
					rotateSpeed = playerRopeSim._rotateDirection;
				}

				// Clamped to the range -1 to 1 and scaled by 360, so the flower turns at most once
				// per second.
				rotateSpeed = Mathf.Clamp(rotateSpeed,-1,1);
				Flower.transform.Rotate(0,0,rotateSpeed*Time.deltaTime*360);
			}
			else if(type == AnchorType.LOTUS && !forcedOpen)
			{
				rotateSpeed = 0;
			}
		}
	}

	public void Departed()
	{
		forcedOpen = false;
		// Only used or FLING anchors disappear when the player leaves; the particle spawns at the
		// drifted visual position.
		if(used || type == AnchorType.FLING)
		{
			if(particleResource)
			{
				
					Instantiate(particleResource, transform.position + actualPosition, Quaternion.identity);
			}
			
			Destroy(gameObject);
			numFlowers--;
		}
	}

	void OnDrawGizmos()
	{
		switch(color)
		{
		case GroundRect.GroundColor.Green:
			Gizmos.color = Color.green;
			break;
			
		case GroundRect.GroundColor.Red:
			Gizmos.color = Color.red;
			break;
			
		case GroundRect.GroundColor.Blue:
			Gizmos.color = Color.blue;
			break;
			
		case GroundRect.GroundColor.Yellow:
			Gizmos.color = Color.yellow;
			break;
			
		case GroundRect.GroundColor.Magenta:
			Gizmos.color = Color.magenta;
			break;
		}

		Gizmos.DrawWireSphere(transform.position, 100);
	}

	public void Hit(Vector3 velocity)
	{
		if(used)
			return;

		moveDirection = velocity;

		switch(type)
		{
		case AnchorType.PLUIS:
			used = true;
			targetSpeed = PLUIS_TARGET_SPEED;
			if(velocity.x<0)
				targetSpeed.x *= -1;
			break;

		case AnchorType.HELICOPTER:
			used = true;
			targetSpeed = HELICOPTER_TARGET_SPEED;
			if(velocity.x<0)
				targetSpeed.x *= -1;

			Flower.active = false;
			Flying.active = true;
			break;

		// SWING, OLD and FLING become used but stay still; LOTUS is never marked used and only
		// gets full spin, positive when the player is to its left.
		case AnchorType.SWING:
			used = true;
			targetSpeed = Vector3.zero;
			moveDirection = Vector3.zero;
			break;

		case AnchorType.OLD:
			used = true;
			targetSpeed = Vector3.zero;
			moveDirection = Vector3.zero;
			break;

		case AnchorType.FLING:
			used = true;
			targetSpeed = Vector3.zero;
			moveDirection = Vector3.zero;
			break;

		case AnchorType.LOTUS:
			if(playerTransform.position.x < transform.position.x)
			{
				rotateSpeed = 1;
			}
			else
			{
				rotateSpeed = -1;
			}
			break;
		}
	}

	void LateUpdate()
	{
		// activeColor moves only while wobble remains, sitting one unit lower in z than the
		// flower. The wobble shrinks to 75% each frame, so a stored 10 shows as 0.1 and then
		// 0.075.
		if(offsetVelocity != Vector3.zero)
		{
			offsetVelocity.z = 0;
			activeColor.transform.localPosition = actualPosition -offsetVelocity*.01f - Vector3.forward;
			offsetVelocity *= .75f;
		}

		Flower.transform.localPosition = actualPosition -offsetVelocity*.01f;

		if(Flying)
			Flying.transform.localPosition = actualPosition - offsetVelocity*.01f;
	}
}
