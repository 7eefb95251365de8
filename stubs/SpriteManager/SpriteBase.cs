// Stand-in for SpriteManager 2's SpriteBase (Above and Beyond Software): the shared part of Sprite and
// PackedSprite. Holds the size, offset, colour and draw layer the scripts read and set; nothing is drawn.
using UnityEngine;

public abstract class SpriteBase : MonoBehaviour {
	public float width;
	public float height;
	// Shift of the drawn quad from the object's position.
	public Vector3 offset;
	public Color color = Color.white;
	public int drawLayer;

	public void SetSize(float w, float h) {
		width = w;
		height = h;
	}

	// Keeps the colour, and tints the renderer's material with it when there is one.
	public void SetColor(Color c) {
		color = c;
		if (renderer && renderer.material)
			renderer.material.color = c;
	}
}
