// Stand-in for SpriteManager 2's UVAnimation (Above and Beyond Software): one named frame animation of a
// PackedSprite. Prefabs fill in name, framerate, frameCount, loop and holdLastFrame; it keeps its own frame.
using UnityEngine;

[System.Serializable]
public class UVAnimation {
	public string name;
	public float framerate = 30f;
	public int frameCount = 1;
	// Starts again at frame 0 after the last frame.
	public bool loop;
	// A non-looping animation that ends stays on its last frame (and stops animating) instead of handing
	// over to the sprite's defaultAnim.
	public bool holdLastFrame;

	int curFrame;
	float frameTime;

	internal int CurFrame { get { return curFrame; } }

	// Jumps to that fraction (0..1) of the frames, e.g. 0.5 of 8 frames is frame 4.
	public void SetPosition(float pos) {
		curFrame = Mathf.Clamp((int)(pos * frameCount), 0, Mathf.Max(frameCount - 1, 0));
		frameTime = 0f;
	}

	internal void Reset() {
		curFrame = 0;
		frameTime = 0f;
	}

	// Adds the time and returns how many frame steps are due. The small margin lets a delta of exactly
	// 1/framerate give one step despite float rounding.
	internal int FramesDue(float dt) {
		if (framerate <= 0f)
			return 0;
		frameTime += dt;
		int n = (int)(frameTime * framerate + 0.0001f);
		if (n > 0)
			frameTime = Mathf.Max(frameTime - n / framerate, 0f);
		return n;
	}

	// Moves to the next frame; false when a non-looping animation is past its last frame.
	internal bool Advance() {
		if (curFrame + 1 < frameCount) {
			curFrame++;
			return true;
		}
		if (loop) {
			curFrame = 0;
			return true;
		}
		return false;
	}

	internal UVAnimation Clone() {
		return (UVAnimation)MemberwiseClone();
	}
}
