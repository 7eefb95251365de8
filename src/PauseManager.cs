using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the registered IPausable parts and pauses or resumes them all together. One object named
/// "PauseManager" holds them; LevelLoader.Clear keeps it between levels, and it is created on
/// first use if the scene has none.
/// </summary>
public class PauseManager : MonoBehaviour
{
	static PauseManager instance = null;

	List<IPausable> pausables = new List<IPausable>();

	static PauseManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new GameObject("PauseManager", typeof(PauseManager)).GetComponent<PauseManager>();
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public static void Register(IPausable pausable)
	{
		// A part is kept once, however often it registers.
		if(!Instance.pausables.Contains(pausable))
			Instance.pausables.Add(pausable);
	}

	public static void Unregister(IPausable pausable)
	{
		// Called from OnDestroy, so a manager that is already gone is not created again.
		if(instance == null)
			return;
		instance.pausables.Remove(pausable);
	}

	public static void Pause()
	{
		foreach(IPausable pausable in Instance.pausables)
		{
			pausable.OnPause();
		}
	}

	public static void Resume()
	{
		foreach(IPausable pausable in Instance.pausables)
		{
			pausable.OnResume();
		}
	}
}
