using UnityEngine;

public class ScrollAround : MonoBehaviour {

	public bool randomMoveSpeed;
	public float moveSpeed;
	public float MIN = 5;
	public float MAX = 15;

	private float halfWidth;
	private Sprite sprite;
	// Use this for initialization
	void Start () {
		// Cache the halfwidth, for quick calcs
		sprite = GetComponent<Sprite>();
		// Scale may be negative when the sprite is mirrored, so Abs keeps halfWidth positive for
		// the wrap bounds.
		halfWidth = Mathf.Abs(sprite.width * 0.5f * transform.localScale.x);
		
		if (randomMoveSpeed)
		{
			moveSpeed = Random.Range(MIN, MAX);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		transform.Translate(moveSpeed * Time.deltaTime,0,0);
		
		// Only rightward motion wraps; a negative moveSpeed lets the sprite drift off the left
		// edge forever.
		if (transform.localPosition.x > 600+halfWidth) 
		{
			Vector3 pos = transform.localPosition;
			pos.x = (-600-halfWidth);
			transform.localPosition = pos;

		}
	}
}
