/*
 * Bobs the object along its up axis between its start position and distance units away, following
 * |cos| of time times speed.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour
{
	public float distance = 50f;

	public float speed = 3.14f;

	private Vector3 startPos;

	private void Start()
	{
		startPos = transform.position;
	}

	private void Update()
	{
		transform.position = startPos + transform.up * Mathf.Abs(Mathf.Cos(Time.time * speed)) * distance;
	}
}
