/*
 * Switches its object off whenever enabled unless the build is lite and not HD.
 */
using UnityEngine;

public class LiteOnly : MonoBehaviour
{
	void Start ()
	{
		if(!Objective.IsLiteVersion || Objective.IsHDVersion)
			active = false;
	}
	
	void OnEnable()
	{
		if(!Objective.IsLiteVersion || Objective.IsHDVersion)
			active = false;
	}
}
