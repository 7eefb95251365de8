/*
 * Bakes the transform's scale into the sprite's size, then scales that size by the camera's
 * orthographic size over a reference.
 */
using UnityEngine;

public class ScaleWithCameraSky : MonoBehaviour {
	
	Vector2 rootScale;
	float rootOrthoSize;
	
	public bool invert = false;
	public bool DontScaleWithResolutions;
	Sprite sprite;
	
	void Start () {
		
		sprite = GetComponent<Sprite>();
		
		
		
		// A negative x scale becomes a Y flip so the baked size stays positive.
		if(transform.localScale.x < 0)
		{
			transform.Rotate(0,180,0);
			Vector3 newScale = transform.localScale;
			newScale.x *= -1;
			transform.localScale = newScale;
		}
		
		sprite.SetSize( transform.localScale.x * sprite.width, transform.localScale.y * sprite.height );
		
		transform.localScale =Vector3.one;
		
		rootScale = new Vector2(sprite.width, sprite.height);
		
		if(DontScaleWithResolutions)
			rootOrthoSize = Camera.main.orthographicSize;
		else
			rootOrthoSize = CameraScale.RootOrthographicSize;
	}
	void LateUpdate()
	{
		
		// A zero reference would divide by zero.
		if(rootOrthoSize == 0.0f) return;
		
		float scale = Camera.main.orthographicSize / rootOrthoSize;
		
		if(invert)
			sprite.SetSize( rootScale.x / scale, rootScale.y / scale );
		else
			sprite.SetSize( rootScale.x * scale, rootScale.y * scale );
	}
	
	
}
