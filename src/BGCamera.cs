/*
 * Keeps the background camera, exposed as static bgCamera, at the position of the object named
 * Camera once LevelLoader reports loading finished.
 */
using UnityEngine;

public class BGCamera : MonoBehaviour {
	public static Camera bgCamera = null;

	Camera mainCam;
	Transform mTransform;

	bool ready = false;

	void Awake () {
		bgCamera = camera;
	}

	void Start()
	{
		mTransform = transform;
		LevelLoader.loadFinished+= LoadFinished;
	}

	void LoadFinished()
	{
		mainCam = GameObject.Find("Camera").GetComponent<Camera>();
		ready = true;
	}

	void LateUpdate()
	{
		if(!ready)
			return;

		if(mainCam)
		{
			mTransform.position = mainCam.transform.position;
		}
	}
}
