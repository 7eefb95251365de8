using UnityEngine;

/// <summary>
/// A background layer that moves along with the camera by parralaxModifier: 0 stays put like the
/// level, 1 moves as far as the camera and so seems endlessly far away. ParralaxManager moves it.
/// </summary>
public class Parralax : MonoBehaviour {
	/// <summary>
	/// Part of the camera's movement the layer follows; read from the level file.
	/// </summary>
	public float parralaxModifier = 0;

	Vector3 startPosition;
	Vector3 cameraStart;
	bool hasCameraStart = false;

	void Start () {
		startPosition = transform.position;
		ParralaxManager.Register(this);
	}

	void OnDestroy () {
		ParralaxManager.Unregister(this);
	}

	/// <summary>
	/// The camera's position at the first update is taken as the start, so the layer shows where
	/// it was placed when the level first comes into view and moves by parralaxModifier times the
	/// camera's movement since then. z is kept.
	/// </summary>
	public void UpdatePosition(Vector3 cameraPosition)
	{
		if(!hasCameraStart)
		{
			cameraStart = cameraPosition;
			hasCameraStart = true;
		}

		Vector3 pos = startPosition + (cameraPosition - cameraStart) * parralaxModifier;
		pos.z = startPosition.z;
		transform.position = pos;
	}
}
