using System.Collections.Generic;
using UnityEngine;

public class TextSprite : MonoBehaviour
{
	public enum FontType
	{
		MENU,
		TUTORIAL
	}

	public bool Center;

	public bool AlignRight;

	public bool DeactivateOnSpawn;

	public float Scale = 1f;

	public float increaseOnIPhones = 1f;

	private bool initialized;

	public string Text = "Testing";

	private List<Transform> letterTransforms = new List<Transform>();

	public FontType fontType;

	private float xOffset;

	private Vector3 parentScale = Vector3.one;

	private float scaleRatio = 1f;

	public bool Initialized => initialized;

	/// <summary>
	/// Advances are summed unscaled in xOffset, so the 1.25 factor and Scale turn that sum into the
	/// reported width.
	/// </summary>
	public float width => Mathf.Abs(xOffset) * Scale * 1.25f;

	public float height => 64f * Scale;

	private void Start()
	{
		// Scale is multiplied only at these two screen widths, and only once, in Start.
		if (Screen.width == 480 || Screen.width == 960)
		{
			Scale *= increaseOnIPhones;
		}
		// An empty Text skips the build; a later Init call still builds it.
		if (!initialized && Text != string.Empty)
		{
			Init();
		}
	}

	/// <summary>
	/// Letters are separate instantiated objects, so they are destroyed explicitly here.
	/// </summary>
	private void OnDestroy()
	{
		foreach (Transform letterTransform in letterTransforms)
		{
			if ((bool)letterTransform && (bool)letterTransform.gameObject)
			{
				UnityEngine.Object.Destroy(letterTransform.gameObject);
			}
		}
		letterTransforms.Clear();
	}

	public void Clear()
	{
		for (int i = 0; i < letterTransforms.Count; i++)
		{
			UnityEngine.Object.Destroy(letterTransforms[i].gameObject);
		}
		letterTransforms.Clear();
	}

	public void UpdateParentScale(Vector3 scale)
	{
		parentScale.x = 1f / scale.x;
		parentScale.y = 1f / scale.y;
		parentScale.z = 1f / scale.z;
	}

	public void Init()
	{
		Camera camera;
		// Objects on layer 14 are sized against the UI camera; all others use the main camera.
		if (base.gameObject.layer == 14)
		{
			camera = UICamera.uiCamera;
		}
		else
		{
			camera = Camera.main;
		}
		// On a rebuild the old letters are removed first. On the first build without a camera,
		// Init retries every 0.05 s until one exists.
		if (initialized)
		{
			Clear();
		}
		else if ((bool)camera)
		{
			// scaleRatio is 1 when orthographicSize is 384, the size the glyph metrics are written
			// for.
			scaleRatio = camera.orthographicSize / 384f;
		}
		else
		{
			Invoke("Init", 0.05f);
			return;
		}
		// On a rebuild, letters show at once and the scale ratio is read again, because the camera
		// size may have changed.
		if (initialized)
		{
			DeactivateOnSpawn = false;
			scaleRatio = camera.orthographicSize / 384f;
		}
		xOffset = 0f;
		// Right alignment walks the string from the last character to the first, so the text grows
		// leftwards from the origin.
		for (int k = ((!AlignRight) ? 0 : (Text.Length - 1)); k < Text.Length && k >= 0; k = ((!AlignRight) ? (k + 1) : (k - 1)))
		{
			// num and num2 are the glyph's column and row in the font sheet. num3 is the advance
			// width, and num4 and num5 nudge the glyph in x and y.
			int num = 0;
			int num2 = 0;
			float num3 = 0f;
			float num4 = 0f;
			float num5 = 0f;
			switch (fontType)
			{
			case FontType.MENU:
				switch (Text[k])
				{
				case '1':
					num = 0;
					num2 = 0;
					num3 = 30f;
					break;
				case '2':
					num = 1;
					num2 = 0;
					num3 = 40f;
					break;
				case '3':
					num = 2;
					num2 = 0;
					num3 = 35f;
					break;
				case '4':
					num = 3;
					num2 = 0;
					num3 = 40f;
					break;
				case '5':
					num = 4;
					num2 = 0;
					num3 = 35f;
					break;
				case '6':
					num = 5;
					num2 = 0;
					num3 = 40f;
					break;
				case '7':
					num = 6;
					num2 = 0;
					num3 = 30f;
					break;
				case '8':
					num = 7;
					num2 = 0;
					num3 = 35f;
					break;
				case '9':
					num = 0;
					num2 = 1;
					num3 = 40f;
					break;
				case '0':
					num = 1;
					num2 = 1;
					num3 = 40f;
					break;
				case 'A':
					num = 2;
					num2 = 1;
					num3 = 43f;
					break;
				case 'a':
					num = 0;
					num2 = 6;
					num3 = 35f;
					break;
				case 'B':
					num = 3;
					num2 = 1;
					num3 = 36f;
					break;
				case 'b':
					num = 1;
					num2 = 6;
					num3 = 35f;
					break;
				case 'C':
					num = 4;
					num2 = 1;
					num3 = 40f;
					break;
				case 'c':
					num = 2;
					num2 = 6;
					num3 = 33f;
					break;
				case 'D':
					num = 5;
					num2 = 1;
					num3 = 39f;
					break;
				case 'd':
					num = 3;
					num2 = 6;
					num3 = 32f;
					break;
				case 'E':
					num = 6;
					num2 = 1;
					num3 = 35f;
					break;
				case 'e':
					num = 4;
					num2 = 6;
					num3 = 32f;
					num4 = 2f;
					break;
				case 'F':
					num = 7;
					num2 = 1;
					num3 = 34f;
					break;
				case 'f':
					num = 5;
					num2 = 6;
					num3 = 26f;
					break;
				case 'G':
					num = 0;
					num2 = 2;
					num3 = 42f;
					break;
				case 'g':
					num = 6;
					num2 = 6;
					num3 = 33f;
					break;
				case 'H':
					num = 1;
					num2 = 2;
					num3 = 38f;
					break;
				case 'h':
					num = 7;
					num2 = 6;
					num3 = 30f;
					break;
				case 'I':
					num = 2;
					num2 = 2;
					num3 = 20f;
					break;
				case 'i':
					num = 0;
					num2 = 7;
					num3 = 16f;
					break;
				case 'J':
					num = 3;
					num2 = 2;
					num3 = 30f;
					break;
				case 'j':
					num = 1;
					num2 = 7;
					num3 = 18f;
					break;
				case 'K':
					num = 4;
					num2 = 2;
					num3 = 38f;
					break;
				case 'k':
					num = 2;
					num2 = 7;
					num3 = 30f;
					break;
				case 'L':
					num = 5;
					num2 = 2;
					num3 = 35f;
					break;
				case 'l':
					num = 3;
					num2 = 7;
					num3 = 18f;
					break;
				case 'M':
					num = 6;
					num2 = 2;
					num3 = 45f;
					break;
				case 'm':
					num = 4;
					num2 = 7;
					num3 = 46f;
					break;
				case 'N':
					num = 7;
					num2 = 2;
					num3 = 38f;
					break;
				case 'n':
					num = 5;
					num2 = 7;
					num3 = 31f;
					break;
				case 'O':
					num = 0;
					num2 = 3;
					num3 = 42f;
					break;
				case 'o':
					num = 6;
					num2 = 7;
					num3 = 35f;
					break;
				case 'P':
					num = 1;
					num2 = 3;
					num3 = 36f;
					break;
				case 'p':
					num = 7;
					num2 = 7;
					num3 = 34f;
					num4 = -2f;
					num5 = -2f;
					break;
				case 'Q':
					num = 2;
					num2 = 3;
					num3 = 43f;
					break;
				case 'q':
					num = 0;
					num2 = 8;
					num3 = 31f;
					break;
				case 'R':
					num = 3;
					num2 = 3;
					num3 = 40f;
					break;
				case 'r':
					num = 1;
					num2 = 8;
					num3 = 23f;
					break;
				case 'S':
					num = 4;
					num2 = 3;
					num3 = 38f;
					break;
				case 's':
					num = 2;
					num2 = 8;
					num3 = 32f;
					break;
				case 'T':
					num = 5;
					num2 = 3;
					num3 = 40f;
					break;
				case 't':
					num = 3;
					num2 = 8;
					num3 = 24f;
					break;
				case 'U':
					num = 6;
					num2 = 3;
					num3 = 40f;
					break;
				case 'u':
					num = 4;
					num2 = 8;
					num3 = 30f;
					break;
				case 'V':
					num = 7;
					num2 = 3;
					num3 = 42f;
					break;
				case 'v':
					num = 5;
					num2 = 8;
					num3 = 32f;
					break;
				case 'W':
					num = 0;
					num2 = 4;
					num3 = 57f;
					break;
				case 'w':
					num = 6;
					num2 = 8;
					num3 = 46f;
					break;
				case 'X':
					num = 1;
					num2 = 4;
					num3 = 40f;
					break;
				case 'x':
					num = 7;
					num2 = 8;
					num3 = 32f;
					num4 = -2f;
					break;
				case 'Y':
					num = 2;
					num2 = 4;
					num3 = 42f;
					break;
				case 'y':
					num = 0;
					num2 = 9;
					num3 = 32f;
					num5 = -4f;
					break;
				case 'Z':
					num = 3;
					num2 = 4;
					num3 = 39f;
					break;
				case 'z':
					num = 1;
					num2 = 9;
					num3 = 32f;
					break;
				case ',':
					num = 4;
					num2 = 4;
					num3 = 20f;
					break;
				case '.':
					num = 5;
					num2 = 4;
					num3 = 20f;
					break;
				case '?':
					num = 6;
					num2 = 4;
					num3 = 33f;
					break;
				case '!':
					num = 7;
					num2 = 4;
					num3 = 20f;
					break;
				case '%':
					num = 0;
					num2 = 5;
					num3 = 45f;
					break;
				case '&':
					num = 1;
					num2 = 5;
					num3 = 40f;
					break;
				case '@':
					num = 2;
					num2 = 5;
					num3 = 40f;
					break;
				case ':':
					num = 3;
					num2 = 5;
					num3 = 15.5f;
					break;
				case '#':
					num = 4;
					num2 = 5;
					num3 = 32f;
					break;
				case '_':
					num = 5;
					num2 = 5;
					num3 = 35f;
					break;
				case '-':
					num = 6;
					num2 = 5;
					num3 = 33f;
					break;
				case '"':
					num = 7;
					num2 = 5;
					num3 = 26f;
					break;
				// Unknown characters, including space, keep num at -1: they only advance the pen
				// and create no letter.
				default:
					num = -1;
					num2 = 11;
					num3 = 15f;
					break;
				}
				break;
			// The tutorial font has no lower-case glyphs, so both cases map to the same cell.
			// Digits fall to the default and render as gaps.
			case FontType.TUTORIAL:
				switch (Text[k])
				{
				case 'A':
				case 'a':
					num = 2;
					num2 = 9;
					num3 = 42f;
					break;
				case 'B':
				case 'b':
					num = 3;
					num2 = 9;
					num3 = 43f;
					break;
				case 'C':
				case 'c':
					num = 4;
					num2 = 9;
					num3 = 37f;
					break;
				case 'D':
				case 'd':
					num = 5;
					num2 = 9;
					num3 = 42f;
					break;
				case 'E':
				case 'e':
					num = 6;
					num2 = 9;
					num3 = 35f;
					break;
				case 'F':
				case 'f':
					num = 7;
					num2 = 9;
					num3 = 36f;
					break;
				case 'G':
				case 'g':
					num = 0;
					num2 = 10;
					num3 = 40f;
					break;
				case 'H':
				case 'h':
					num = 1;
					num2 = 10;
					num3 = 43f;
					break;
				case 'I':
				case 'i':
					num = 2;
					num2 = 10;
					num3 = 19f;
					break;
				case 'J':
				case 'j':
					num = 3;
					num2 = 10;
					num3 = 28f;
					break;
				case 'K':
				case 'k':
					num = 4;
					num2 = 10;
					num3 = 42f;
					break;
				case 'L':
				case 'l':
					num = 5;
					num2 = 10;
					num3 = 31f;
					break;
				case 'M':
				case 'm':
					num = 6;
					num2 = 10;
					num3 = 53f;
					break;
				case 'N':
				case 'n':
					num = 7;
					num2 = 10;
					num3 = 40f;
					break;
				case 'O':
				case 'o':
					num = 0;
					num2 = 11;
					num3 = 45f;
					break;
				case 'P':
				case 'p':
					num = 1;
					num2 = 11;
					num3 = 40f;
					break;
				case 'Q':
				case 'q':
					num = 2;
					num2 = 11;
					num3 = 44f;
					break;
				case 'R':
				case 'r':
					num = 3;
					num2 = 11;
					num3 = 42f;
					break;
				case 'S':
				case 's':
					num = 4;
					num2 = 11;
					num3 = 35f;
					break;
				case 'T':
				case 't':
					num = 5;
					num2 = 11;
					num3 = 38f;
					break;
				case 'U':
				case 'u':
					num = 6;
					num2 = 11;
					num3 = 42f;
					break;
				case 'V':
				case 'v':
					num = 7;
					num2 = 11;
					num3 = 43f;
					break;
				case 'W':
				case 'w':
					num = 0;
					num2 = 12;
					num3 = 57f;
					break;
				case 'X':
				case 'x':
					num = 1;
					num2 = 12;
					num3 = 43f;
					break;
				case 'Y':
				case 'y':
					num = 2;
					num2 = 12;
					num3 = 41f;
					break;
				case 'Z':
				case 'z':
					num = 3;
					num2 = 12;
					num3 = 37f;
					break;
				case ',':
					num = 4;
					num2 = 12;
					num3 = 23f;
					break;
				case '.':
					num = 5;
					num2 = 12;
					num3 = 23f;
					break;
				case '?':
					num = 6;
					num2 = 12;
					num3 = 36f;
					break;
				case '!':
					num = 7;
					num2 = 12;
					num3 = 23f;
					break;
				default:
					num = -1;
					num2 = 11;
					num3 = 18f;
					break;
				}
				break;
			}
			// The pen moves before the glyph is placed, so the glyph centre sits half an advance
			// back from the new pen position.
			if (AlignRight)
			{
				xOffset -= num3;
			}
			else
			{
				xOffset += num3;
			}
			if (num != -1)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/HUD/FontLetter"), Vector3.zero, Quaternion.identity) as GameObject;
				gameObject.layer = base.gameObject.layer;
				gameObject.transform.parent = base.transform;
				gameObject.transform.localScale = parentScale;
				if (AlignRight)
				{
					gameObject.transform.localPosition = new Vector3(xOffset + num3 * 0.5f + num4, num5, 0f);
				}
				else
				{
					gameObject.transform.localPosition = new Vector3(xOffset - num3 * 0.5f + num4, num5, 0f);
				}
				gameObject.GetComponent<FontRect>().setUV(num, num2);
				// On the first build the scale goes on the parent transform, set below. On a
				// rebuild it goes on each letter instead, because the parent scale is already set.
				if (initialized)
				{
					gameObject.GetComponent<FontRect>().ScaleRatio = scaleRatio * Scale;
				}
				gameObject.GetComponent<FontRect>().initialize();
				letterTransforms.Add(gameObject.transform);
				if (DeactivateOnSpawn)
				{
					gameObject.SetActiveRecursively(false);
				}
			}
		}
		// Shifts the letters left by half the total advance. On a rebuild the shift is multiplied
		// by scaleRatio, matching the per-letter scaling.
		if (Center)
		{
			foreach (Transform letterTransform in letterTransforms)
			{
				letterTransform.Translate(0f - xOffset * 0.5f * ((!initialized) ? 1f : scaleRatio), 0f, 0f, Space.Self);
			}
		}
		if (!initialized)
		{
			// The parent scale is set only on the first build. scaleRatio is folded in only when
			// the parent is scaled or UpdateParentScale was called.
			if ((bool)base.transform.parent && (base.transform.parent.localScale != Vector3.one || parentScale != Vector3.one))
			{
				base.transform.localScale = parentScale * scaleRatio * Scale;
			}
			else
			{
				base.transform.localScale = parentScale * Scale;
			}
		}
		initialized = true;
	}

	public void SetActive(bool active)
	{
		foreach (Transform letterTransform in letterTransforms)
		{
			letterTransform.renderer.enabled = active;
		}
	}

	public void SetColor(Color vertexColor)
	{
		foreach (Transform letterTransform in letterTransforms)
		{
			letterTransform.SendMessage("SetColor", vertexColor, SendMessageOptions.DontRequireReceiver);
		}
	}
}
