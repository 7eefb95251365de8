using UnityEngine;

public class Rotate : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Turns half a revolution per second around Z.
		transform.Rotate(0,0,180*Time.deltaTime);
	}
}
