using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves every parallax layer after the camera has moved; CameraFollow calls UpdateParralax each
/// frame once it has placed the camera.
/// </summary>
public static class ParralaxManager
{
	static List<Parralax> layers = new List<Parralax>();

	public static void Register(Parralax layer)
	{
		if(!layers.Contains(layer))
			layers.Add(layer);
	}

	public static void Unregister(Parralax layer)
	{
		layers.Remove(layer);
	}

	public static void UpdateParralax()
	{
		Camera cam = Camera.main;
		if(cam == null)
			return;

		Vector3 cameraPosition = cam.transform.position;
		for(int i = layers.Count - 1; i >= 0; i--)
		{
			// A destroyed layer that did not unregister drops out here.
			if(layers[i] == null)
			{
				layers.RemoveAt(i);
				continue;
			}
			layers[i].UpdatePosition(cameraPosition);
		}
	}
}
