/*
 * Logs a fixed message on Awake; Start and Update are empty.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
	private void Awake()
	{
		print("BAAAA");
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
