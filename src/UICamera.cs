/*
 * Publishes its own camera as uiCamera on Awake. After each level load it finds the object named
 * Camera and then copies that camera's position onto itself every LateUpdate.
 */
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static Camera uiCamera = null;

	public Camera mainCam;

	private Transform mTransform;

	private bool ready;

	private void Awake()
	{
		uiCamera = camera;
	}

	private void Start()
	{
		mTransform = transform;
		LevelLoader.loadFinished += LoadFinished;
	}

	private void OnDestroy()
	{
		LevelLoader.loadFinished -= LoadFinished;
	}

	private void LoadFinished()
	{
		mainCam = GameObject.Find("Camera").GetComponent<Camera>();
		ready = true;
	}

	private void LateUpdate()
	{
		if (!ready)
		{
			return;
		}
		if (mainCam)
		{
			mTransform.position = mainCam.transform.position;
		}
	}
}
