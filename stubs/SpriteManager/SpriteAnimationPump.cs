// Stand-in for SpriteManager 2's SpriteAnimationPump (Above and Beyond Software): the one object, named
// "SpriteAnimationPump" and kept across levels, that steps every playing PackedSprite each frame.
using System.Collections.Generic;
using UnityEngine;

public class SpriteAnimationPump : MonoBehaviour {
	static SpriteAnimationPump instance;

	List<PackedSprite> sprites = new List<PackedSprite>();

	// Made on first need as a root object that level loads keep.
	internal static void Add(PackedSprite sprite) {
		if (!instance) {
			GameObject go = new GameObject("SpriteAnimationPump");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<SpriteAnimationPump>();
		}
		if (!instance.sprites.Contains(sprite))
			instance.sprites.Add(sprite);
	}

	void Update() {
		// A copy, since frame delegates may start other sprites.
		foreach (PackedSprite sprite in sprites.ToArray()) {
			if (sprite && sprite.gameObject.active)
				sprite.StepAnim(Time.deltaTime);
		}
		sprites.RemoveAll(s => !s || !s.IsAnimating());
	}
}
