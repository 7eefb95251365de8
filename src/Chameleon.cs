/*
 * Controls the chameleon's sprite animations and its color, which on capable hardware is a hue
 * shift in a material. SetColor(GroundColor) maps a ground color to a preset and calls
 * SetColor(H,S,V), which notifies Swing and calls ApplyColor. ApplyColor copies the shown color
 * into the material's _Old values, writes the new one, and restarts _VerticalBleed at 0. Update
 * raises _VerticalBleed back to 1 over one second and keeps calling ApplyColor, so a color set
 * during a transition is applied once that transition ends. Start reads the graphics device
 * version into major; below 2 it copies the texture pixels instead and no transitions run.
 */
using UnityEngine;
using System.Collections;

public class Chameleon : MonoBehaviour {

	/// <summary>
	/// hueShift, _s and _v hold the requested color; desiredHue, desiredS and desiredV hold the
	/// color last written to the material.
	/// </summary>
	float blinkTimer = 3.0f;
	Texture2D chamTex;
	string oglversion;
	int dot, major;
	Color[] colors, yellow,blue, purple, red;

	float hueShift, _v, _s;
	Material material;
	private PackedSprite sprite;
	private Timer squint;
	private Timer randomColor;

	void Squint() {
		sprite.PlayAnim( "Squint" );
	}

	void ShootTongue() {
		sprite.PlayAnim( "Lick" );
		// The frame delegate lets TongueUpdate show the tongue partway through the Lick animation.
		sprite.SetAnimFrameDelegate( TongueUpdate );
	}

	Swing swingScript;

    void ChangeColor()
    {
		// The int overload's upper bound is exclusive, so i is 0–4, one per preset.
		int i = Random.Range(0,5);
		float h = 0.0f, s = 1.0f, v = 1.0f;

		switch(i) {
		case (0):
			h = YELLOW.x;
			s = YELLOW.y; 
			v = YELLOW.z;
			break;
		case (1):
			  h = GREEN.x;
			  s = GREEN.y; 
			  v = GREEN.z;
			break;
		case (2):
		  h = BLUE.x;
		  s = BLUE.y; 
		  v = BLUE.z;
			break;
		case (3):
		  h= RED.x;
		  s = RED.y; 
		  v = RED.z;
			break;
		case (4):
		  h = PURPLE.x;
		  s = PURPLE.y; 
		  v = PURPLE.z;
			break;		
		}
		SetColor(h, s, v);
		
	}
	
	void TongueUpdate( SpriteBase sprite, int frame ) {
		// The tongue appears on frame 10 of the animation, not at its start.
		if( frame == 10 ) {
			tongue.Show();
		}
	}
	Tongue tongue;
	private static bool YES = true;
	/// <summary>
	/// Each preset holds the values passed to SetColor as H (x), S (y) and V (z).
	/// </summary>
	public static Vector3 YELLOW = new Vector3(0.06f, 3.17f, 1f);
	public static Vector3 PURPLE = new Vector3(0.45f, 1.2f, 1f);
	public static Vector3 BLUE = new Vector3(0.62f, 1f, 1f);
	public static Vector3 RED = new Vector3(0.19f, 2.5f, 1f);
	public static Vector3 GREEN = new Vector3(0f, 1f, 1f);

	/// <summary>
	/// colorChanges is shared across levels and capped at 100; the flag marks that it changed
	/// during this level.
	/// </summary>
	public static int colorChanges = 0;
	public static bool colorAchievementChanged = false;

	void Start () {
		colorAchievementChanged = false;

		swingScript = GetComponent(typeof (Swing)) as Swing;
		tongue = GetComponentInChildren<Tongue>();
		if( YES ) {
			YES = false;
		}


		sprite = GetComponentInChildren( typeof(PackedSprite) ) as PackedSprite;
		oglversion = SystemInfo.graphicsDeviceVersion;
		// major comes from the device string: "MBXLite" gives 1, Direct3D gives 2, and OpenGL uses
		// the digit before the first '.', so "OpenGL ES 2.0" gives 2. Any other string leaves it
		// at 0.
		if(oglversion.Contains("MBXLite"))
		    major=1;
		else if(oglversion.Contains("OpenGL")) {
		    dot=oglversion.IndexOf('.');
		    major= int.Parse(string.Empty + oglversion[dot - 1]);
		} else if( oglversion.Contains( "Direct3D") ) {
			major = 2;
		}

		material = GetComponentInChildren<Renderer>().sharedMaterial;
		chamTex = material.GetTexture("_MainTex") as Texture2D;

		if( major < 2 )
			colors = chamTex.GetPixels();
		
		
		// Old and new values start out equal to green with _VerticalBleed at 1, so the first frame
		// shows no transition.
		hueShift = GREEN.x;
		_s = GREEN.y;
		_v = GREEN.z;

		desiredHue = hueShift;
		desiredS = _s;
		desiredV = _v;

		material.SetFloat( "_VerticalBleed", 1.0f );
		material.SetFloat( "_HueShift", desiredHue );
		material.SetFloat( "_S", desiredS );
		material.SetFloat( "_V", desiredV );
		material.SetFloat( "_OldHue", desiredHue );
		material.SetFloat( "_OldS", desiredS );
		material.SetFloat( "_OldV", desiredV );
		mainRenderer = GetComponentInChildren( typeof(Renderer) ) as Renderer;
	}

	Renderer mainRenderer;
	float desiredHue, desiredS, desiredV;

	GameObject go;
	Mesh m;
	Vector3[] zeroVerts = {new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0) };
	int[] triArry = {0,1,2};

	/// <summary>
	/// Builds a zero-area triangle parented to the main camera, with bounds 20000 units wide and
	/// the chameleon's material.
	/// </summary>
	private void CreateDummyMesh() {
		Material mat = GetComponentInChildren<Renderer>().sharedMaterial;
		
		m = new Mesh();
		m.vertices = zeroVerts;
		m.triangles = triArry;
		
		go = new GameObject("Inivisible Triangle");
		go.transform.parent = Camera.main.transform;
		go.AddComponent("MeshFilter");
		go.AddComponent("MeshRenderer");
		MeshFilter meshFilter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
		m.bounds = new Bounds( Vector3.zero, new Vector3(20000, 20000, 20000) );
		meshFilter.mesh = m;
		MeshRenderer meshRenderer = (MeshRenderer)go.GetComponent(typeof(MeshRenderer));
		meshRenderer.bounds.SetMinMax( new Vector3(-10000, -10000, -10000), new Vector3(10000, 10000, 10000) );
		meshRenderer.sharedMaterial = mat;
	}


	
	/// <summary>
	/// 1 means no transition is running; ApplyColor resets it to 0.
	/// </summary>
	float changeColorTime = 1.0f;
	void iCloudUpdated( System.Collections.ArrayList list ) {
	}
	
	void Update() {
		if( changeColorTime < 1.0f ) {
			// Clamp01 lands exactly on 1.0, which the equality test in ApplyColor depends on;
			// after 0.3 s the bleed is 0.3.
			changeColorTime = Mathf.Clamp01( changeColorTime + Time.deltaTime );
			material.SetFloat( "_VerticalBleed", changeColorTime );
		}
		if( major >= 2 )
			ApplyColor();
	}
	
	void AddHue(float amount) {
		// Wraps once into 0..1: 0.9 + 0.3 gives 0.2.
		hueShift += amount;
		if(hueShift > 1)
			hueShift--;
		else if(hueShift < 0)
			hueShift++;
	} 
	
	internal void SetColor(float H, float S, float V) {

		// Only the hue is compared, so a request with the same hue but different S or V is dropped
		// without notifying Swing.
		if( hueShift == H )
			return;

		swingScript.ChangedColor();

		hueShift = H;
		_s = S;
		_v = V;
		ApplyColor();
	}
    
	internal GroundRect.GroundColor currentColor;
    /// <summary>
    /// Magenta uses the PURPLE preset. currentColor and the counter update on every call, even when
    /// the hue is unchanged.
    /// </summary>
    internal void SetColor(GroundRect.GroundColor color)
    {
        switch(color)
        {
        	case GroundRect.GroundColor.Blue:
				SetColor(BLUE.x, BLUE.y, BLUE.z);
				break;
        	case GroundRect.GroundColor.Green:
				SetColor(GREEN.x, GREEN.y, GREEN.z);
				break;
        	case GroundRect.GroundColor.Magenta:
				SetColor(PURPLE.x, PURPLE.y, PURPLE.z);
        	    break;
        	case GroundRect.GroundColor.Red:
				SetColor(RED.x, RED.y, RED.z);
        	    break;
        	case GroundRect.GroundColor.Yellow:
				SetColor(YELLOW.x, YELLOW.y, YELLOW.z);
				break;
        }
		currentColor = color;
		// player has changed colors at least once somewhere in the game, so we can't award him the achievement.
		if( colorChanges == -1 )
			colorChanges = 0;
		if( colorChanges < 100 ) {
			colorChanges++;
			colorAchievementChanged = true;
		}
    }
    
    void ChangeToRandomColor() {
        ApplyColor();
    }
	
	void ApplyColor() {
		// A new color starts only when no transition is running and the hue differs from the one
		// on the material.
		if(major > 1 && changeColorTime == 1.0f && desiredHue != hueShift) {
			material.SetFloat( "_OldHue", desiredHue );
			material.SetFloat( "_OldS", desiredS );
			material.SetFloat( "_OldV", desiredV );
			
			desiredHue = hueShift;
			desiredS = _s;
			desiredV = _v;
			
			changeColorTime = 0.0f;
			material.SetFloat( "_VerticalBleed", 0 );
			
			material.SetFloat( "_HueShift", desiredHue );
			material.SetFloat( "_S", desiredS );
			material.SetFloat( "_V", desiredV );
		}
	}

	/// <summary>
	/// Hue comes from the max channel's position; the later tests override earlier ones on ties,
	/// and zero delta leaves hue and saturation at 0. (1,0,0) gives (0,1,1), while hue is not
	/// wrapped, so (1,0,0.5) gives about −0.083.
	/// </summary>
	private Vector3 rgb_to_hsv_no_clip(Vector3 RGB) // r,g,b [0..1]
	{
	  Vector3 HSV = Vector3.zero;
	  float minVal, maxVal, delta;
	  
	
	  HSV.z = Mathf.Max(RGB.x, RGB.y);
	  maxVal = HSV.z;
	  minVal = Mathf.Min(RGB.x, RGB.y);		
	  HSV.z = Mathf.Max(RGB.z, HSV.z);
	  maxVal = Mathf.Max(RGB.z, maxVal);
	  minVal = Mathf.Min(RGB.z, minVal);
		
	  delta = maxVal - minVal;
			
	  if( delta > 0.0f)
	  {
		HSV.y = (delta / HSV.z);	      // Satuation
		Vector3 dRGB = (Vector3.one * HSV.z - RGB + Vector3.one * 3.0f * delta) / (6.0f * delta);
	
		if (RGB.x == HSV.z)
		  HSV.x = dRGB.z - dRGB.y;
		if (RGB.y == HSV.z)
		  HSV.x = 1.0f/3.0f + dRGB.x - dRGB.z;
		if (RGB.z == HSV.z)
		  HSV.x = 2.0f/3.0f + dRGB.y - dRGB.x;
	  }
	
	  return HSV;
	}
	
	/// <summary>
	/// i is the hue sector, floor(hue·6), and f, q and t are the sector's low, falling and rising
	/// channels; hue 1 gives i = 6 and uses the default case. Hue 0.5 with S = 1 and V = 1 gives
	/// sector 3, so (0,1,1).
	/// </summary>
	Vector3 hsv_to_rgb(Vector3 HSV)
	{
		Vector3 RGB = Vector3.one * HSV.z;
		float h = HSV.x * 6;
	  int i = (int)h;
		float f = HSV.z * (1.0f - HSV.y);
		float q = HSV.z * (1.0f - HSV.y * (h - Mathf.Floor(h)));
		float t = HSV.z * (1.0f - HSV.y * (1.0f - ( h - Mathf.Floor( h ) ) ) );
	
		switch (i)
		{
			case 0:	RGB.x=HSV.z;	RGB.y=t;			RGB.z=f;			break;
			case 1:	RGB.x=q;		RGB.y=HSV.z;	RGB.z=f;			break;
			case 2:	RGB.x=f;		RGB.y=HSV.z;	RGB.z=t;			break;
			case 3:	RGB.x=f;		RGB.y=q;			RGB.z=HSV.z;	break;
			case 4:	RGB.x=t;		RGB.y=f;			RGB.z=HSV.z;	break;
			default:	RGB.x=HSV.z;	RGB.y=f;			RGB.z=q;			break;
		}
	
		return RGB;
	}
	
	/// <summary>
	/// Rotates the color's hue by H turns with a matrix built on the 0.299/0.587/0.114 weights; at
	/// H = 0 each channel comes back almost unchanged, and alpha is copied.
	/// </summary>
	Color TransformHSV(Color inColor, float H, float S, float V) {
	    float VSU = Mathf.Cos(H*Mathf.PI*2);
	    float VSW = Mathf.Sin(H*Mathf.PI*2);
	    Color outColor;
	    outColor.r = (0.299f + 0.701f*VSU+0.168f*VSW)*inColor.r + (0.587f - 0.587f*VSU + 0.33f*VSW)*inColor.g + (0.114f-0.114f*VSU-0.497f*VSW)*inColor.b;
	    outColor.g = (0.299f - 0.299f*VSU - 0.328f*VSW)*inColor.r + (0.587f + 0.413f*VSU + 0.035f*VSW)*inColor.g + (0.114f-0.114f*VSU+0.292f*VSW)*inColor.b;
	    outColor.b = (0.299f - 0.3f*VSU + 1.25f*VSW)*inColor.r + (0.587f-0.588f*VSU-1.05f*VSW)*inColor.g + (0.114f+0.886f*VSU-0.203f*VSW)*inColor.b ;
	    outColor.a = inColor.a;        
	    return outColor;
	}	
}
