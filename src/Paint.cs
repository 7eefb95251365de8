using UnityEngine;

/// <summary>
/// A blob of paint the tongue can lick when it differs from the chameleon's colour; it is pulled
/// to the tongue and eaten there, and the chameleon takes its colour (see Swing CATCH_BUG).
/// </summary>
public class Paint : Eatable {
	/// <summary>
	/// Units per second the paint flies toward the tongue while pulled.
	/// </summary>
	const float PULL_SPEED = 1000f;

	/// <summary>
	/// Paint pieces in the level; LevelLoader resets it and Swing lowers it when one is eaten.
	/// </summary>
	public static int numPaint = 0;

	public GroundRect.GroundColor color;

	public float touchTimer = 0;

	public GroundRect.GroundColor PaintColor {
		get{ return color; }
	}

	/// <summary>
	/// True for a short while after the cursor picked this paint, as on AnchorPoint.
	/// </summary>
	public bool JustTouched {
		get{ return touchTimer > 0; }
	}

	public void Touched()
	{
		touchTimer = AnchorPoint.TOUCH_TIME;
	}

	void Start () {
		numPaint++;
	}

	void Update () {
		if(OptionsMenuInGame.Paused) return;

		if(touchTimer > 0)
			touchTimer -= Time.deltaTime;
	}

	/// <summary>
	/// Called each frame while the tongue holds it: moves straight toward origin without passing
	/// it.
	/// </summary>
	public override void Pull(Vector3 origin)
	{
		Vector3 toOrigin = origin - transform.position;
		float step = PULL_SPEED * Time.deltaTime;
		if(toOrigin.magnitude <= step)
			transform.position = origin;
		else
			transform.position += toOrigin.normalized * step;
	}
}
