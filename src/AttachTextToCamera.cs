using UnityEngine;

/// <summary>
/// This class attach an object (indeed only TextSprite) to one of the border of the screen.
/// </summary>
public class AttachTextToCamera : MonoBehaviour {   

    /// <summary>
    /// The side.
    /// </summary>
    public enum Attachment {
        LEFT,
        RIGHT,
        TOP,
        BOTTOM,
        TOP_LEFT,
        TOP_RIGHT,
        BOTTOM_LEFT,
        BOTTOM_RIGHT,
        CENTER
    }

    /// <summary>
    /// The on which side we want to attach the object.
    /// </summary>
    public Attachment side = Attachment.BOTTOM_LEFT;
    /// <summary>
    /// The offset. The object will have this offset by this value.
    /// </summary>
    public Vector2 offset = Vector2.zero;
    public float sizeIncreaseOniPhones = 1.25f;

	private TextSprite sprite;
	private bool initialized = false;
	private float ratio = 0.0f;
    
	// Use this for initialization
	void Start () {		
		sprite = GetComponent<TextSprite>();      
		// The metric is fixed at one, so the offset stays as it is given.
		float deviceMetrics = 1;		
		offset.x /= deviceMetrics;
		offset.y /= deviceMetrics;
        UpdateScaleAndPosition();
    }
    
    void LateUpdate() {
		UpdateScaleAndPosition();
    }
    
    private void UpdateScaleAndPosition() {  
		// Positioning waits until the text sprite reports that it is initialised, because its
		// width and height are needed.
		if (!sprite.Initialized)
			return;			

		if (!initialized)
			initialized = true;
		
		if (!UICamera.uiCamera)
			return;
		
        Vector3 origin = Vector3.zero;
		// Only the corners and centre are handled; any other side leaves the origin at the world
		// zero point with only the offset added.
		switch (side) {
        	case Attachment.BOTTOM_LEFT:
				origin = (UICamera.uiCamera.ViewportToWorldPoint(Vector3.zero));
				origin.x += sprite.width * 0.5f;
				origin.y += sprite.height * 0.5f;
				// The z value is pushed 10 units in front of the camera's near plane point so the
				// text is visible.
				origin.z += 10;
				break;
	        case Attachment.BOTTOM_RIGHT:
				origin = (UICamera.uiCamera.ViewportToWorldPoint(Vector3.right));
				origin.x -= sprite.width * 0.5f;
				origin.y += sprite.height * 0.5f;
				origin.z += 10;
				break;
	        case Attachment.TOP_LEFT:
				origin = (UICamera.uiCamera.ViewportToWorldPoint(Vector3.up));
				origin.x += sprite.width * 0.5f;
				origin.y -= sprite.height * 0.5f;
				origin.z += 10;
				break;
	        case Attachment.TOP_RIGHT:
				origin = (UICamera.uiCamera.ViewportToWorldPoint(Vector3.right + Vector3.up));
				// Right-aligned text is anchored at its right edge, so it is not shifted in by
				// half its width.
				if (!sprite.AlignRight) {
					origin.x -= sprite.width * 0.5f;
				}
				origin.y -= sprite.height * 0.5f;
				origin.z += 10;
				break;
			case Attachment.CENTER:
				origin = UICamera.uiCamera.ViewportToWorldPoint(Vector3.one * 0.5f);
				origin.z += 10;
				break;
        }
        
		origin.x += offset.x;
		origin.y += offset.y;
		transform.position = origin;
    }
}
