/*
 * Scales the object once by the screen aspect over originalWidth:originalHeight; 16:9 against 4:3
 * gives about 1.33.
 */
using UnityEngine;

public class ScaleToAspect : MonoBehaviour {

	Sprite sprite;
	public float originalWidth = 4.0f;
	public float originalHeight = 3.0f;
	// Use this for initialization
	void Start () {
		sprite = GetComponent<Sprite>();

		float targetAspect = originalWidth / originalHeight;
		float windowAspect = (float)Screen.width / (float)Screen.height;
		float scaleHeight = windowAspect / targetAspect;
		transform.localScale = transform.localScale * scaleHeight;
	}

}
