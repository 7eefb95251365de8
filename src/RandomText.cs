using UnityEngine;

public class RandomText : MonoBehaviour {


	TextSprite ts;
	// Use this for initialization
	void Start () {
		// TextSprite must sit on the same object, or Update throws on a null reference.
		ts = GetComponent<TextSprite>();
	}
	
	// Update is called once per frame
	void Update () {
		// Rebuilds the text every frame; the label below counts live Mesh objects to watch for
		// leaks from this.
		ts.Clear();
		ts.Init();
	}

	void OnGUI()
	{
		GUILayout.Label("Meshes "+GameObject.FindObjectsOfType(typeof(Mesh)).Length);
	}
}
