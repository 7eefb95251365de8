/*
 * Shows one cursor marker at the pointer while the button is held, picked each frame from
 * ChamInput.CurrentAction: the tongue target, the no-action mark, the walk mark or the launch
 * mark. Every branch hides the other markers, so at most one marker is active at a time. Releasing
 * the button (or opening a menu, pausing or a tap prompt) fades the tongue sprites through the
 * shared spriteColor alpha and hides the rest. The walk cursor belongs to the Swing player; it is
 * found once in Start and stays null if there is no Swing, which turns ShowWalkCursor and
 * HideWalkCursor into no-ops.
 */
using UnityEngine;

public class ChamCursor : MonoBehaviour {

	private Object[] TongueSprites;

	public GameObject TongueObject;
	public GameObject NoAction;
	public GameObject Walk;
	public GameObject Launch;
	
	private float timer;
	private const float WAIT_TIME = 0f;
	private GameObject walkCursor;
	private Swing player;

	Color spriteColor = Color.white;

	void Start () {
		// Alpha starts at zero so the tongue sprites stay invisible until the first SHOOT_TONGUE
		// frame sets it to full.
		spriteColor.a = 0;
		TongueSprites = TongueObject.GetComponentsInChildren<Sprite>();
		foreach(Sprite s in TongueSprites)
			s.SetColor(spriteColor);
		Deactivate( TongueObject );
		Deactivate( NoAction );
		Deactivate( Walk );
		Deactivate( Launch );
		player = FindObjectOfType( typeof(Swing) ) as Swing;
		if( player )
			walkCursor = ( FindObjectOfType( typeof(Swing) ) as Swing ).WalkCursor;
	}

	void Update ()
	{
		// ChamInput only updates its action while the button is held, so this gate matches the
		// frames on which CurrentAction is fresh.
		if( ChamInput.MouseDown && ChamInput.Player != null && !HudManager.MenuActive && !CameraFollow.TapToContinue && !OptionsMenuInGame.Paused )
		{
			timer += Time.deltaTime;
			// The timer adds up the time the button has been held; with WAIT_TIME at zero, any
			// frame with a positive deltaTime passes.
			if( timer > WAIT_TIME )
			{
				switch(ChamInput.CurrentAction)
				{
					case ChamInput.Action.CANT_SHOOT:
					Deactivate( TongueObject );
					Deactivate( Walk );
					HideWalkCursor();
					Deactivate( Launch );
					Activate( NoAction );
					Vector3 noActionPos = ChamInput.CursorPosition;
					// A fixed z of -20 puts every marker at the same depth, whatever z ChamInput
					// gave the cursor.
					noActionPos.z = -20;
					NoAction.transform.position = noActionPos;
					break;
					
					case ChamInput.Action.SHOOT_TONGUE:
					// Alpha jumps to full here and only fades after release, so holding on a
					// target keeps the tongue marker solid.
					spriteColor.a = 1;
					foreach(Sprite s in TongueSprites)
						s.SetColor(spriteColor);
					Activate( TongueObject );
					Deactivate( NoAction );
					Deactivate( Walk ); 
					HideWalkCursor();
					Deactivate( Launch );
					Vector3 tonguePos = ChamInput.CursorPosition;
					tonguePos.z = -20;
					TongueObject.transform.position = tonguePos;
					break;
					
					case ChamInput.Action.WALK:
					Deactivate( TongueObject );
					Deactivate( NoAction );
					Deactivate( Launch );
					Activate( Walk );
					ShowWalkCursor();
					Vector3 walkPos = ChamInput.CursorPosition;
					walkPos.z = -20;
					Walk.transform.position = walkPos;
					break;
					
					case ChamInput.Action.LAUNCH:
					Deactivate( TongueObject );
					Deactivate( NoAction );
					Deactivate( Walk ); 
					HideWalkCursor();
					Activate( Launch );
					Vector3 launchPos = ChamInput.CursorPosition;
					launchPos.z = -20;
					Launch.transform.position = launchPos;
					break;
					
					case ChamInput.Action.NO_ACTION:
					Deactivate( TongueObject );
					Deactivate( NoAction );
					Deactivate( Walk );
					Deactivate( Launch );
					HideWalkCursor();
					break;
				}
			}
			else
			{
				Deactivate( TongueObject );
				Deactivate( NoAction );
				Deactivate( Walk );
				Deactivate( Launch );
				HideWalkCursor();
			}
		}
		else
		{
			// Fades at 2 per second, clamped at zero, so full alpha is gone after 0.5 s;
			// TongueObject stays active while it fades and the walk cursor is left as it is.
			spriteColor.a = Mathf.Clamp01( spriteColor.a - (Time.deltaTime*2) );
			foreach(Sprite s in TongueSprites)
				s.SetColor(spriteColor);	
			Deactivate( NoAction );
			Deactivate( Walk );
			Deactivate( Launch );
			// Resetting lets the next press start counting from zero.
			timer = 0;
		}
	}

	void ShowWalkCursor()
	{
		if( !walkCursor )
			return;
		// The cursor is turned on first and then off again when the pointer is within 75 units
		// vertically of the player.
		walkCursor.active = true;
		if( player )
			if( Mathf.Abs( player.transform.position.y - ChamInput.MousePosition.y ) < 75 )
				walkCursor.active = false;
		// The bob offset is 50 + |cos(t·6.28)·20|: 70 at t = 0 and 50 at t = 0.25 s, so it rises
		// and falls between 50 and 70 units above the walk target.
		walkCursor.transform.position = ChamInput.WalkPosition + Vector3.up * ( 50.0f + Mathf.Abs(Mathf.Cos(Time.time*6.28f) * 20.0f));
	}
	
	void HideWalkCursor()
	{
		// While the player is in the WALK state the cursor is kept, so it marks the walk target
		// until the walk ends.
		if( walkCursor )
			if( player.GetState != Swing.State.WALK )
				walkCursor.active = false;
	}

	void Activate(GameObject obj)
	{
		// Checking the current state first avoids a recursive set-active on every frame.
		if( !obj.active )
			obj.SetActiveRecursively(true);
	}
	
	void Deactivate(GameObject obj)
	{
		if( obj.active )
			obj.SetActiveRecursively(false);
	}

}
