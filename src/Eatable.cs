/*
 * Base component whose virtual Pull, taking an origin point, does nothing here.
 */
using UnityEngine;

public class Eatable : MonoBehaviour {

	public virtual void Pull(Vector3 origin) {
	}
	
}
