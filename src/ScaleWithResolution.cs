/*
 * Scales the object once by Screen.height over 768, so a 768-pixel screen keeps its scale.
 */
using UnityEngine;

public class ScaleWithResolution : MonoBehaviour {

	// Use this for initialization
	void Start () {

		float rootHeight = 384;
		float height = (Screen.height) / 2.0f;
		float scale = rootHeight / height;
		transform.localScale = new Vector3(transform.localScale.x / scale , transform.localScale.y /scale, transform.localScale.z/scale);
	}
}
