/*
 * A RenderableLine that grows at EXTEND_SPEED units per second up to MAX_LENGTH, then shrinks back
 * to zero and disables itself. Stick freezes it at its current length, and Unstick sends it
 * straight into retraction.
 */
using UnityEngine;

public class Tongue : RenderableLine
{
	internal const float MAX_LENGTH = 450f;

	internal const float EXTEND_SPEED = 20000f;

	internal bool extended;

	internal bool retracted = true;

	private bool stick;

	internal bool Extend()
	{
		// Example: at 60 fps each frame adds about 333, so the second frame reaches the 450 cap
		// and the method returns true.
		length += EXTEND_SPEED * Time.deltaTime;
		if (length > MAX_LENGTH)
		{
			length = MAX_LENGTH;
		}
		SetLength(length);
		return length == MAX_LENGTH;
	}

	internal bool Retract()
	{
		length -= EXTEND_SPEED * Time.deltaTime;
		if (length < 0f)
		{
			length = 0f;
		}
		SetLength(length);
		return length == 0f;
	}

	internal void Stick()
	{
		stick = true;
	}

	internal void Unstick()
	{
		stick = false;
		// Setting extended makes the next Update retract instead of extending further.
		extended = true;
	}

	private void Update()
	{
		if (stick || OptionsMenuInGame.Paused)
		{
			return;
		}
		if (!extended)
		{
			extended = Extend();
			return;
		}
		if (Retract())
		{
			extended = false;
			retracted = true;
			// Disabling stops further Updates once the length reaches zero.
			enabled = false;
		}
	}

	public override void Show()
	{
		base.Show();
		retracted = false;
	}
}
