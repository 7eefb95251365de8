/*
 * Deactivates its object on start or enable unless both the lite and HD flags hold.
 */
using UnityEngine;

public class HDLiteOnly : MonoBehaviour {
	
    void Start() {
		if (!Objective.IsLiteVersion || !Objective.IsHDVersion)
			this.active = false;        
    }    
	
	void OnEnable()
	{
		if (!Objective.IsLiteVersion || !Objective.IsHDVersion)
			this.active = false;
	}
}
