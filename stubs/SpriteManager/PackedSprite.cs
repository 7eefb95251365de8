// Stand-in for SpriteManager 2's PackedSprite (Above and Beyond Software): a sprite with named frame
// animations. Frames advance with Time.deltaTime through the SpriteAnimationPump; the frame delegate is told
// each new frame number. Nothing is drawn.
using UnityEngine;

public class PackedSprite : SpriteBase {
	public delegate void AnimFrameDelegate(SpriteBase sprite, int frame);

	public UVAnimation[] animations = new UVAnimation[0];
	// Index of the animation that plays on start (with playAnimOnStart) and after a non-looping one ends.
	public int defaultAnim;
	public bool playAnimOnStart;

	int curAnimIndex;
	bool animating;
	AnimFrameDelegate frameDelegate;

	public int CurAnimIndex { get { return curAnimIndex; } }

	void Awake() {
		// Each copy gets its own animations, as Unity's serialized copies do, so frames and frame rates
		// are not shared with the prefab or other copies.
		if (animations == null)
			animations = new UVAnimation[0];
		UVAnimation[] own = new UVAnimation[animations.Length];
		for (int i = 0; i < own.Length; i++)
			own[i] = animations[i] != null ? animations[i].Clone() : null;
		animations = own;
	}

	void Start() {
		if (playAnimOnStart)
			Play(defaultAnim);
	}

	// An unknown name is ignored.
	public void PlayAnim(string name) {
		for (int i = 0; i < animations.Length; i++) {
			if (animations[i] != null && animations[i].name == name) {
				Play(i);
				return;
			}
		}
	}

	void Play(int index) {
		if (index < 0 || index >= animations.Length || animations[index] == null)
			return;
		curAnimIndex = index;
		animations[index].Reset();
		animating = true;
		SpriteAnimationPump.Add(this);
	}

	public void StopAnim() {
		animating = false;
	}

	public bool IsAnimating() {
		return animating;
	}

	public void SetAnimFrameDelegate(AnimFrameDelegate del) {
		frameDelegate = del;
	}

	// Sets the frame rate of the current animation.
	public void SetFramerate(float fps) {
		if (curAnimIndex < animations.Length && animations[curAnimIndex] != null)
			animations[curAnimIndex].framerate = fps;
	}

	// Called by the pump each frame while animating.
	internal void StepAnim(float dt) {
		if (!animating)
			return;
		UVAnimation anim = animations[curAnimIndex];
		int steps = anim.FramesDue(dt);
		for (int i = 0; i < steps; i++) {
			if (!anim.Advance()) {
				// A non-looping animation is over.
				animating = false;
				if (!anim.holdLastFrame)
					Play(defaultAnim);
				return;
			}
			if (frameDelegate != null)
				frameDelegate(this, anim.CurFrame);
			// The delegate may have stopped this animation or started another.
			if (!animating || animations[curAnimIndex] != anim)
				return;
		}
	}
}
