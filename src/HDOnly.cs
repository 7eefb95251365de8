/*
 * Deactivates its object on start or enable unless the HD flag holds.
 */
using UnityEngine;

public class HDOnly : MonoBehaviour {
	
    void Start() {
		if (!Objective.IsHDVersion)
			this.active = false;        
    }    
	
	void OnEnable()
	{
		if (!Objective.IsHDVersion)
			this.active = false;
	}
}
