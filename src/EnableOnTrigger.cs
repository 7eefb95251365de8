using UnityEngine;

/// <summary>
/// Hides or shows the child renderers once a trigger is first entered: they start visible and hide
/// on entry, or with disable set start hidden and show (and start their fade) on entry.
/// </summary>
public class EnableOnTrigger : MonoBehaviour {

	bool done = false;
	
	public bool ignoreOnce = false;
	
	public bool disable = false;
	Renderer[] rends;
	FadeSprite fs;
	
	void Start() {
		// Delayed so renderers created by other components at start are included.
		Invoke( "Hide", 0.1f );
		
		BoxCollider bc = GetComponent( typeof(BoxCollider) ) as BoxCollider;
		// Dividing by the x scale makes the collider's world size ignore the object's scale,
		// assuming a uniform scale.
		bc.size *= 1/transform.localScale.x;
		bc.center *= 1/transform.localScale.x;
		
		if( disable ) {
			fs = GetComponent( typeof( FadeSprite ) ) as FadeSprite;
			if( fs )
				fs.enabled = false;
		}

	}
	
	void Hide() {
		rends = GetComponentsInChildren<Renderer>();
		foreach( Renderer rend in rends )
			rend.enabled = !disable;
	}
	
	void OnTriggerEnter( Collider other ) {
		// Triggers before Hide has run are ignored.
		if( done || rends == null )
			return;
		if( ignoreOnce ) {
			ignoreOnce = false;
			return;
		}
		done = true;
		foreach( Renderer rend in rends )
			rend.enabled = disable;
		if( disable && fs )
			fs.enabled = true;
	}
	
}
