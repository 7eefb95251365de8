using UnityEngine;

/// <summary>
/// This class attach an object (indeed only Sprite) to one of the border of the screen.
/// </summary>
public class AttachToCamera : MonoBehaviour {   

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

    public Sprite		sprite;
    private Camera      mainCam;
    
    /// <summary>
    /// The on which side we want to attach the object.
    /// </summary>
    public Attachment side = Attachment.BOTTOM_LEFT;
    /// <summary>
    /// The offset. The object will have this offset by this value.
    /// </summary>
    public Vector2 offset = Vector2.zero;
    public float width = 1;
    public float height = 1;
    public float sizeIncreaseOniPhones = 1.25f;

    /// <summary>
    /// Gets the main camera. In some context we have more than one camera, in this case we want to handle
    /// one of them and it's not always the one tagged as "MainCamera".
    /// </summary>
    /// <value>The main camera.</value>
    private Camera MainCamera {
        get {
            if (mainCam == null) {
                mainCam = UICamera.uiCamera;
            }    
            return mainCam;
        }
    }
    
	// Use this for initialization
	void Start () {
		sprite = GetComponent<Sprite>();
		float deviceMetrics = 1;
		// Sizes are scaled by Android density over the 160 dpi baseline, for example 320 dpi gives
		// 2; without a reading the factor falls back to 1.5.
		if (DisplayMetricsAndroid.DensityDPI != 0) {
			deviceMetrics = DisplayMetricsAndroid.DensityDPI / 160f;	
		} else {
			deviceMetrics = 1.5f;
		}
		
		if (sprite) {                        
			// width and height are picked up after the resize so the edge offsets use the scaled
			// size; with no sprite they keep their inspector values.
			sprite.SetSize(sprite.width * deviceMetrics, sprite.height * deviceMetrics);                       
			width = sprite.width;
			height = sprite.height;
		} else {
			
		}
		// The offset is divided by the same factor, so it stays in unscaled units.
		offset.x /= deviceMetrics;
		offset.y /= deviceMetrics;
        UpdateScaleAndPosition();
    }
    
    void LateUpdate() {
        UpdateScaleAndPosition();
    }
    
    /// <summary>
    /// Updates the scale and position.
    /// </summary>
    private void UpdateScaleAndPosition() {      
        // The camera is looked up lazily and cached; until it exists, positioning is skipped every
        // frame.
        if (!MainCamera)
            return;
		
        Vector3 origin = Vector3.zero;
		switch (side) {
        case Attachment.BOTTOM_LEFT:
			origin = (MainCamera.ViewportToWorldPoint(Vector3.zero));
			origin.x += width * 0.5f;
			origin.y += height * 0.5f;
			origin.z += 10;
			break;
        case Attachment.BOTTOM_RIGHT:
			origin = (MainCamera.ViewportToWorldPoint(Vector3.right));
			origin.x -= width * 0.5f;
			origin.y += height * 0.5f;
			origin.z += 10;
			break;
        case Attachment.CENTER:
			origin = MainCamera.ViewportToWorldPoint(Vector3.one * 0.5f);
			// Unlike the other sides, the centre moves the origin by half a size, so the sprite's
			// bottom-left corner rather than its middle lands on the screen centre.
			origin.x += width * 0.5f;
			origin.y += height * 0.5f;
			origin.z += 10;
			break;

        case Attachment.TOP:
            origin = MainCamera.ViewportToWorldPoint(Vector3.right * 0.5f + Vector3.up);
            origin.y -= height * 0.5f;
            origin.z += 10;
            break;

        case Attachment.BOTTOM:
            origin = MainCamera.ViewportToWorldPoint(Vector3.right * 0.5f);
            origin.y += height * 0.5f;
            origin.z += 10;
            break;

        case Attachment.LEFT:
            origin = MainCamera.ViewportToWorldPoint(Vector3.up * 0.5f);
            origin.x += width * 0.5f;
            origin.z += 10;
            break;

        case Attachment.RIGHT:
            origin = MainCamera.ViewportToWorldPoint(Vector3.up * 0.5f + Vector3.right);
            origin.x -= width * 0.5f;
            origin.z += 10;
            break;

        case Attachment.TOP_LEFT:
            origin = MainCamera.ViewportToWorldPoint(Vector3.up);
            origin.x += width * 0.5f;
            origin.y -= height * 0.5f;
            origin.z += 10;
            break;

        case Attachment.TOP_RIGHT:
            origin = MainCamera.ViewportToWorldPoint(Vector3.right + Vector3.up);
            origin.x -= width * 0.5f;
            origin.y -= height * 0.5f;
            origin.z += 10;
            break;
        }
        
		origin.x += offset.x;
		origin.y += offset.y;
		transform.position = origin;
    }    
}
