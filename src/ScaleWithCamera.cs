using UnityEngine;

/// <summary>
/// Has no behaviour yet; adding it to an object changes nothing.
/// </summary>
public class ScaleWithCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
