/*
 * Turns pinch-in or mouse-wheel input into a request for the full-level view: once the accumulated
 * offset passes 5, it calls StartZoomToMax and resets.
 */
using UnityEngine;

public class CameraScale : MonoBehaviour {

	private Camera mainCam;
	public static float RootOrthographicSize;

	public static float OrthoOffset = 0;

	public static float minimumOrthSize = 300.0f;

	private CameraFollow camFollowScript;

	// Use this for initialization
	void Awake () 
	{ 
		// Reset the look and feel of the camera
		OrthoOffset = 0;
		mainCam = Camera.main;
		RootOrthographicSize = mainCam.orthographicSize;
		// Half the screen height makes one world unit one pixel.
		mainCam.orthographicSize = Screen.height / 2;
		
		camFollowScript = GetComponent<CameraFollow>();
	}

	private bool scaling = false;
	private float startDistance = 0;
	private float delta = 0;

	
	// Update is called once per frame
	void Update () 
	{
		// Zoomy Zoom Zoom!
		
		if(OptionsMenuInGame.Paused || HudManager.MenuActive)
			return;

		if(Input.touchCount > 1 && !camFollowScript.ZoomedToMax)
		{
			if(!scaling)
			{
				startDistance = Vector2.Distance(Input.touches[0].position,Input.touches[1].position);
				scaling = true;
			}

			// Fingers moving closer give a positive delta; the start distance is reset each frame
			// so only new movement counts, and the offset never drops below 0.
			delta = startDistance - Vector2.Distance(Input.touches[0].position,Input.touches[1].position);

			OrthoOffset += (delta);

			if(OrthoOffset < 0)
				OrthoOffset = 0;
			
			startDistance = Vector2.Distance(Input.touches[0].position,Input.touches[1].position);
		}
		else
		{
			scaling = false;
		}

		// One wheel unit adds 100, well past the threshold of 5.
		OrthoOffset += Input.GetAxis("Mouse ScrollWheel") * 100;

		if(OrthoOffset > 5)
		{
			camFollowScript.StartZoomToMax();
			OrthoOffset = 0;
		}
	}

	
}
