/*
 * Lays out a line of text as one child letter object per character, each made from a prefab and
 * pointed at a cell of a font sheet through FontRect.setUV. Init walks the string with a pen
 * offset that each glyph's advance moves along. The pen moves forward from the first character, or
 * backward from the last one when AlignRight is set, so right-aligned text ends at the origin.
 * Start builds the text once. A later Init call rebuilds it: it clears the old letters and gives
 * each new letter the camera-based scale through FontRect instead of rescaling this transform
 * again.
 */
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

	/// <summary>
	/// Becomes true at the end of the first complete Init and stays true, which switches later Init
	/// calls to the rebuild path.
	/// </summary>
	public bool Initialized => initialized;

	/// <summary>
	/// xOffset holds the total pen travel, which is negative when right-aligned, hence the Abs.
	/// Example: "Hi" in MENU is 38 + 16 = 54, so at Scale 1 the width is 67.5.
	/// </summary>
	public float width => Mathf.Abs(xOffset) * Scale * 1.25f;

	/// <summary>
	/// A fixed 64 units per Scale, whatever the characters are.
	/// </summary>
	public float height => 64f * Scale;

	private void Start()
	{
		// The scale bump applies only when the screen is exactly 480 or 960 pixels wide, and
		// happens before Init so the first build includes it.
		if (Screen.width == 480 || Screen.width == 960)
		{
			Scale *= increaseOnIPhones;
		}
		// An empty Text builds nothing here; Init can still be called later once Text is set.
		if (!initialized && Text != string.Empty)
		{
			Init();
		}
	}

	private void OnDestroy()
	{
		foreach (Transform letterTransform in letterTransforms)
		{
			// Skips entries whose objects were already destroyed, since Unity's bool check on them
			// is false.
			if (letterTransform && letterTransform.gameObject)
			{
				UnityEngine.Object.Destroy(letterTransform.gameObject);
			}
		}
		letterTransforms.Clear();
	}

	/// <summary>
	/// Destroys every letter object and empties the list; Init resets the pen offset itself.
	/// </summary>
	public void Clear()
	{
		for (int i = 0; i < letterTransforms.Count; i++)
		{
			UnityEngine.Object.Destroy(letterTransforms[i].gameObject);
		}
		letterTransforms.Clear();
	}

	/// <summary>
	/// Stores the reciprocal of the given scale, so (2, 2, 1) becomes (0.5, 0.5, 1). Every new
	/// letter takes it as its localScale, and the first Init folds it into this transform's scale,
	/// so it must be set before Init to matter. A zero component gives infinity.
	/// </summary>
	public void UpdateParentScale(Vector3 scale)
	{
		parentScale.x = 1f / scale.x;
		parentScale.y = 1f / scale.y;
		parentScale.z = 1f / scale.z;
	}

	public void Init()
	{
		Camera camera;
		// Objects on layer 14 measure against the UI camera; all others use the main camera.
		if (gameObject.layer == 14)
		{
			camera = UICamera.uiCamera;
		}
		else
		{
			camera = Camera.main;
		}
		// On a rebuild the old letters go first and no camera check is made, because the camera is
		// read again further down.
		if (initialized)
		{
			Clear();
		}
		else if (camera)
		{
			// Example: an orthographicSize of 768 gives a scaleRatio of 2.
			scaleRatio = camera.orthographicSize / 384f;
		}
		else
		{
			// With no camera yet, the first build retries every 0.05 s and leaves initialized
			// false until a camera exists.
			Invoke("Init", 0.05f);
			return;
		}
		// Rebuilt letters are always shown at once and take the current camera ratio.
		if (initialized)
		{
			DeactivateOnSpawn = false;
			scaleRatio = camera.orthographicSize / 384f;
		}
		xOffset = 0f;
		// The condition bounds both directions: left-aligned runs k from 0 upward, right-aligned
		// runs from Length-1 down to 0. An empty string runs no iterations.
		for (int k = ((!AlignRight) ? 0 : (Text.Length - 1)); k < Text.Length && k >= 0; k = ((!AlignRight) ? (k + 1) : (k - 1)))
		{
			// The glyph's cell in the font sheet, its advance width, and how far it is nudged in x
			// and y.
			int column = 0;
			int row = 0;
			float advance = 0f;
			float nudgeX = 0f;
			float nudgeY = 0f;
			switch (fontType)
			{
			// MENU is case-sensitive. Digits sit in rows 0–1, uppercase letters and punctuation in
			// rows 1–5, and lowercase letters in rows 6–9.
			case FontType.MENU:
				switch (Text[k])
				{
				case '1':
					column = 0;
					row = 0;
					advance = 30f;
					break;
				case '2':
					column = 1;
					row = 0;
					advance = 40f;
					break;
				case '3':
					column = 2;
					row = 0;
					advance = 35f;
					break;
				case '4':
					column = 3;
					row = 0;
					advance = 40f;
					break;
				case '5':
					column = 4;
					row = 0;
					advance = 35f;
					break;
				case '6':
					column = 5;
					row = 0;
					advance = 40f;
					break;
				case '7':
					column = 6;
					row = 0;
					advance = 30f;
					break;
				case '8':
					column = 7;
					row = 0;
					advance = 35f;
					break;
				case '9':
					column = 0;
					row = 1;
					advance = 40f;
					break;
				case '0':
					column = 1;
					row = 1;
					advance = 40f;
					break;
				case 'A':
					column = 2;
					row = 1;
					advance = 43f;
					break;
				case 'a':
					column = 0;
					row = 6;
					advance = 35f;
					break;
				case 'B':
					column = 3;
					row = 1;
					advance = 36f;
					break;
				case 'b':
					column = 1;
					row = 6;
					advance = 35f;
					break;
				case 'C':
					column = 4;
					row = 1;
					advance = 40f;
					break;
				case 'c':
					column = 2;
					row = 6;
					advance = 33f;
					break;
				case 'D':
					column = 5;
					row = 1;
					advance = 39f;
					break;
				case 'd':
					column = 3;
					row = 6;
					advance = 32f;
					break;
				case 'E':
					column = 6;
					row = 1;
					advance = 35f;
					break;
				case 'e':
					column = 4;
					row = 6;
					advance = 32f;
					nudgeX = 2f;
					break;
				case 'F':
					column = 7;
					row = 1;
					advance = 34f;
					break;
				case 'f':
					column = 5;
					row = 6;
					advance = 26f;
					break;
				case 'G':
					column = 0;
					row = 2;
					advance = 42f;
					break;
				case 'g':
					column = 6;
					row = 6;
					advance = 33f;
					break;
				case 'H':
					column = 1;
					row = 2;
					advance = 38f;
					break;
				case 'h':
					column = 7;
					row = 6;
					advance = 30f;
					break;
				case 'I':
					column = 2;
					row = 2;
					advance = 20f;
					break;
				case 'i':
					column = 0;
					row = 7;
					advance = 16f;
					break;
				case 'J':
					column = 3;
					row = 2;
					advance = 30f;
					break;
				case 'j':
					column = 1;
					row = 7;
					advance = 18f;
					break;
				case 'K':
					column = 4;
					row = 2;
					advance = 38f;
					break;
				case 'k':
					column = 2;
					row = 7;
					advance = 30f;
					break;
				case 'L':
					column = 5;
					row = 2;
					advance = 35f;
					break;
				case 'l':
					column = 3;
					row = 7;
					advance = 18f;
					break;
				case 'M':
					column = 6;
					row = 2;
					advance = 45f;
					break;
				case 'm':
					column = 4;
					row = 7;
					advance = 46f;
					break;
				case 'N':
					column = 7;
					row = 2;
					advance = 38f;
					break;
				case 'n':
					column = 5;
					row = 7;
					advance = 31f;
					break;
				case 'O':
					column = 0;
					row = 3;
					advance = 42f;
					break;
				case 'o':
					column = 6;
					row = 7;
					advance = 35f;
					break;
				case 'P':
					column = 1;
					row = 3;
					advance = 36f;
					break;
				case 'p':
					column = 7;
					row = 7;
					advance = 34f;
					nudgeX = -2f;
					nudgeY = -2f;
					break;
				case 'Q':
					column = 2;
					row = 3;
					advance = 43f;
					break;
				case 'q':
					column = 0;
					row = 8;
					advance = 31f;
					break;
				case 'R':
					column = 3;
					row = 3;
					advance = 40f;
					break;
				case 'r':
					column = 1;
					row = 8;
					advance = 23f;
					break;
				case 'S':
					column = 4;
					row = 3;
					advance = 38f;
					break;
				case 's':
					column = 2;
					row = 8;
					advance = 32f;
					break;
				case 'T':
					column = 5;
					row = 3;
					advance = 40f;
					break;
				case 't':
					column = 3;
					row = 8;
					advance = 24f;
					break;
				case 'U':
					column = 6;
					row = 3;
					advance = 40f;
					break;
				case 'u':
					column = 4;
					row = 8;
					advance = 30f;
					break;
				case 'V':
					column = 7;
					row = 3;
					advance = 42f;
					break;
				case 'v':
					column = 5;
					row = 8;
					advance = 32f;
					break;
				case 'W':
					column = 0;
					row = 4;
					advance = 57f;
					break;
				case 'w':
					column = 6;
					row = 8;
					advance = 46f;
					break;
				case 'X':
					column = 1;
					row = 4;
					advance = 40f;
					break;
				case 'x':
					column = 7;
					row = 8;
					advance = 32f;
					nudgeX = -2f;
					break;
				case 'Y':
					column = 2;
					row = 4;
					advance = 42f;
					break;
				case 'y':
					column = 0;
					row = 9;
					advance = 32f;
					nudgeY = -4f;
					break;
				case 'Z':
					column = 3;
					row = 4;
					advance = 39f;
					break;
				case 'z':
					column = 1;
					row = 9;
					advance = 32f;
					break;
				case ',':
					column = 4;
					row = 4;
					advance = 20f;
					break;
				case '.':
					column = 5;
					row = 4;
					advance = 20f;
					break;
				case '?':
					column = 6;
					row = 4;
					advance = 33f;
					break;
				case '!':
					column = 7;
					row = 4;
					advance = 20f;
					break;
				case '%':
					column = 0;
					row = 5;
					advance = 45f;
					break;
				case '&':
					column = 1;
					row = 5;
					advance = 40f;
					break;
				case '@':
					column = 2;
					row = 5;
					advance = 40f;
					break;
				case ':':
					column = 3;
					row = 5;
					advance = 15.5f;
					break;
				case '#':
					column = 4;
					row = 5;
					advance = 32f;
					break;
				case '_':
					column = 5;
					row = 5;
					advance = 35f;
					break;
				case '-':
					column = 6;
					row = 5;
					advance = 33f;
					break;
				case '"':
					column = 7;
					row = 5;
					advance = 26f;
					break;
				// Unknown characters, including space, keep column at -1: they only advance the pen
				// and create no letter.
				default:
					column = -1;
					row = 11;
					advance = 15f;
					break;
				}
				break;
			// TUTORIAL maps upper and lower case to the same cell in rows 9–12 and has no digits,
			// so digits fall to the default case.
			case FontType.TUTORIAL:
				switch (Text[k])
				{
				case 'A':
				case 'a':
					column = 2;
					row = 9;
					advance = 42f;
					break;
				case 'B':
				case 'b':
					column = 3;
					row = 9;
					advance = 43f;
					break;
				case 'C':
				case 'c':
					column = 4;
					row = 9;
					advance = 37f;
					break;
				case 'D':
				case 'd':
					column = 5;
					row = 9;
					advance = 42f;
					break;
				case 'E':
				case 'e':
					column = 6;
					row = 9;
					advance = 35f;
					break;
				case 'F':
				case 'f':
					column = 7;
					row = 9;
					advance = 36f;
					break;
				case 'G':
				case 'g':
					column = 0;
					row = 10;
					advance = 40f;
					break;
				case 'H':
				case 'h':
					column = 1;
					row = 10;
					advance = 43f;
					break;
				case 'I':
				case 'i':
					column = 2;
					row = 10;
					advance = 19f;
					break;
				case 'J':
				case 'j':
					column = 3;
					row = 10;
					advance = 28f;
					break;
				case 'K':
				case 'k':
					column = 4;
					row = 10;
					advance = 42f;
					break;
				case 'L':
				case 'l':
					column = 5;
					row = 10;
					advance = 31f;
					break;
				case 'M':
				case 'm':
					column = 6;
					row = 10;
					advance = 53f;
					break;
				case 'N':
				case 'n':
					column = 7;
					row = 10;
					advance = 40f;
					break;
				case 'O':
				case 'o':
					column = 0;
					row = 11;
					advance = 45f;
					break;
				case 'P':
				case 'p':
					column = 1;
					row = 11;
					advance = 40f;
					break;
				case 'Q':
				case 'q':
					column = 2;
					row = 11;
					advance = 44f;
					break;
				case 'R':
				case 'r':
					column = 3;
					row = 11;
					advance = 42f;
					break;
				case 'S':
				case 's':
					column = 4;
					row = 11;
					advance = 35f;
					break;
				case 'T':
				case 't':
					column = 5;
					row = 11;
					advance = 38f;
					break;
				case 'U':
				case 'u':
					column = 6;
					row = 11;
					advance = 42f;
					break;
				case 'V':
				case 'v':
					column = 7;
					row = 11;
					advance = 43f;
					break;
				case 'W':
				case 'w':
					column = 0;
					row = 12;
					advance = 57f;
					break;
				case 'X':
				case 'x':
					column = 1;
					row = 12;
					advance = 43f;
					break;
				case 'Y':
				case 'y':
					column = 2;
					row = 12;
					advance = 41f;
					break;
				case 'Z':
				case 'z':
					column = 3;
					row = 12;
					advance = 37f;
					break;
				case ',':
					column = 4;
					row = 12;
					advance = 23f;
					break;
				case '.':
					column = 5;
					row = 12;
					advance = 23f;
					break;
				case '?':
					column = 6;
					row = 12;
					advance = 36f;
					break;
				case '!':
					column = 7;
					row = 12;
					advance = 23f;
					break;
				// Unknown characters here advance 18 units, against 15 in MENU, and create no
				// letter.
				default:
					column = -1;
					row = 11;
					advance = 18f;
					break;
				}
				break;
			}
			// The pen moves before the letter is placed, so the letter's centre sits half an
			// advance behind the new pen. Example: a left-aligned first 'A' (43) moves the pen to
			// 43 and centres at 21.5. A right-aligned last 'A' moves it to -43 and centres at
			// -21.5.
			if (AlignRight)
			{
				xOffset -= advance;
			}
			else
			{
				xOffset += advance;
			}
			if (column != -1)
			{
				// The letter is parented to this transform, so it inherits this object's scale,
				// and its position is set locally afterwards.
				GameObject letter = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/HUD/FontLetter"), Vector3.zero, Quaternion.identity) as GameObject;
				letter.layer = gameObject.layer;
				letter.transform.parent = transform;
				letter.transform.localScale = parentScale;
				if (AlignRight)
				{
					letter.transform.localPosition = new Vector3(xOffset + advance * 0.5f + nudgeX, nudgeY, 0f);
				}
				else
				{
					letter.transform.localPosition = new Vector3(xOffset - advance * 0.5f + nudgeX, nudgeY, 0f);
				}
				// ScaleRatio is given only on rebuilds, and always before initialize() is called.
				letter.GetComponent<FontRect>().setUV(column, row);
				if (initialized)
				{
					letter.GetComponent<FontRect>().ScaleRatio = scaleRatio * Scale;
				}
				letter.GetComponent<FontRect>().initialize();
				letterTransforms.Add(letter.transform);
				// A deactivated letter still takes up its advance and stays in the list, so Clear
				// and OnDestroy still remove it.
				if (DeactivateOnSpawn)
				{
					letter.SetActiveRecursively(false);
				}
			}
		}
		// Shifts each letter back by half the pen travel. Example: a left-aligned width of 54
		// moves every letter by -27, so the text spans -27 to 27. A right-aligned negative offset
		// moves the letters in the positive direction.
		if (Center)
		{
			foreach (Transform letterTransform in letterTransforms)
			{
				letterTransform.Translate(-xOffset * 0.5f * (initialized ? scaleRatio : 1f), 0f, 0f, Space.Self);
			}
		}
		if (!initialized)
		{
			// Only the first build sets this transform's scale. It includes the camera ratio when
			// a parent exists whose scale is not one, or when UpdateParentScale changed
			// parentScale. Example: Scale 1 with no parent gives a scale of one.
			if (transform.parent && (transform.parent.localScale != Vector3.one || parentScale != Vector3.one))
			{
				transform.localScale = parentScale * scaleRatio * Scale;
			}
			else
			{
				transform.localScale = parentScale * Scale;
			}
		}
		initialized = true;
	}

	/// <summary>
	/// Only the letters' renderers are toggled; the objects stay active and keep their layout.
	/// </summary>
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
			// Letters without a SetColor receiver are passed over without error.
			letterTransform.SendMessage("SetColor", vertexColor, SendMessageOptions.DontRequireReceiver);
		}
	}
}
