/*
 * Resets the scale to one, then keeps the object one unit along world forward from the UI camera.
 */
using UnityEngine;

public class ScaleToCamera : MonoBehaviour {

	Transform mTransform;
	Sprite sprite;

	// Use this for initialization
	void Start () {
		mTransform = transform;
		sprite = GetComponent<Sprite>();
		transform.localScale = Vector3.one;
	}

	void LateUpdate()
	{
		if(mTransform && UICamera.uiCamera){
			mTransform.position = UICamera.uiCamera.transform.position + Vector3.forward;
		}
	}

}
