/*
 * Spins three child sprites around this object at Speed degrees per second, placing them 120°
 * apart on a circle of Radius. Each frame the radius and the sprite sizes are recomputed from
 * screen height and camera size, so the cursor looks the same size at any resolution or zoom.
 */
using System.Collections.Generic;
using UnityEngine;

public class TongueCursor : MonoBehaviour
{
	public Transform sprite1;

	public Transform sprite2;

	public Transform sprite3;

	public bool KeepOrientation;

	public float Radius = 50f;

	public float Speed = 180f;

	private List<Vector2> baseScales = new List<Vector2>();

	private Sprite[] sprites;

	private void Awake()
	{
		// Sizes are recorded once, in child order, so each frame's resize starts from these base
		// values and never builds on the last one.
		sprites = GetComponentsInChildren<Sprite>();
		foreach (Sprite sprite in sprites)
		{
			baseScales.Add(new Vector2(sprite.width, sprite.height));
		}
	}

	private void Start()
	{
		UpdatePositionAndRotation();
	}

	private void Update()
	{
		UpdatePositionAndRotation();
		transform.Rotate(0f, 0f, Speed * Time.deltaTime);
	}

	private void UpdatePositionAndRotation()
	{
		if (!Camera.main)
		{
			return;
		}
		// Keeps the cursor the same on-screen size. At Screen.height 768 and orthographicSize 384,
		// scale is 1 and Radius is 50.
		float scale = 768f / (float)Screen.height * (Camera.main.orthographicSize / 384f);
		Radius = 50f * scale;
		for (int i = 0; i < sprites.Length; i++)
		{
			// Sprites are drawn at half their recorded size times the scale, so at scale 1 a
			// 64-wide sprite becomes 32.
			sprites[i].SetSize(baseScales[i].x * scale * 0.5f, baseScales[i].y * scale * 0.5f);
		}
		// Each sprite is reset, turned to its slot angle (0, 120 or 240°), then moved up its own
		// rotated axis by Radius, which puts it on the circle at that angle.
		sprite1.localRotation = Quaternion.Euler(0f, 0f, 0f);
		sprite1.localPosition = Vector3.zero;
		sprite1.Translate(Vector3.up * Radius);
		if (KeepOrientation)
		{
			// Cancelling both the slot angle and this object's world z angle leaves the sprite at
			// a world z angle of zero while its position still circles.
			sprite1.Rotate(0f, 0f, -transform.eulerAngles.z);
		}
		sprite2.localRotation = Quaternion.Euler(0f, 0f, 120f);
		sprite2.localPosition = Vector3.zero;
		sprite2.Translate(Vector3.up * Radius);
		if (KeepOrientation)
		{
			sprite2.Rotate(0f, 0f, -120f - transform.eulerAngles.z);
		}
		sprite3.localRotation = Quaternion.Euler(0f, 0f, 240f);
		sprite3.localPosition = Vector3.zero;
		sprite3.Translate(Vector3.up * Radius);
		if (KeepOrientation)
		{
			sprite3.Rotate(0f, 0f, -240f - transform.eulerAngles.z);
		}
	}

	private void OnEnable()
	{
		// Brings positions and sizes up to date at once when re-enabled, before the next Update.
		UpdatePositionAndRotation();
	}
}
