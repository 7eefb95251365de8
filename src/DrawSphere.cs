/*
 * Draws a wire sphere of radius 10 at this object in the Scene view.
 */
using UnityEngine;

public class DrawSphere : MonoBehaviour {


    void OnDrawGizmos()
    {
		Gizmos.DrawWireSphere(transform.position, 10.0f);
    }
}
