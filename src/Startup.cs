using UnityEngine;

public class Startup : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The scene name must match a scene in the build settings.
		Application.LoadLevel("mainmenu");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
