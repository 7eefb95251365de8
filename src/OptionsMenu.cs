/*
 * Builds the options screen as a single page of music, sound-effects and back buttons, spawned
 * from the green button prefab and given a HUD depth of -50. The buttons stack vertically around
 * the page centre, 50 units higher than the plain stacking offset, and no page dots are made
 * because base.SpawnMenuPages is not called.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionsMenu : Menu {
	Object menuButtonPrefab;
	
	List< System.Type[] > menu = new List<System.Type[]>();
	System.Type[] page1 = { typeof( MusicButton ), typeof( SFXButton ), typeof( BackButtonOptions ) };
	
	// Use this for initialization
	void Start () {
		menu.Add(page1);
				
		pageCenter = transform.position;
		
		PAGE_COUNT = menu.Count;
		
		menuButtonPrefab = Resources.Load( "Prefabs/HUD/GreenButton" );
		SpawnMenuPages();
	}
	
	protected override void OnDestroy() {
		menuButtonPrefab = new Object();
		menuButtonPrefab = null;
		base.OnDestroy();
	}
	protected override void SpawnMenuPages ()
	{
		for ( int i = 0; i < menu.Count; i++ ) {
			GameObject[] gos = new GameObject[menu[i].Length];
			for ( int j = 0; j < menu[i].Length; j++ ) {
				GameObject go = Instantiate( menuButtonPrefab, transform.position, Quaternion.identity ) as GameObject;
				go.transform.parent = transform;
				go.AddComponent( menu[i][j] );
				Sprite sprite = go.GetComponent< Sprite >();
				// For three buttons at spacing 140 the stacking offsets are +260, +120 and -20
				// before subtracting half the button height.
				go.transform.localPosition = new Vector3( ScreenWidth * i, -sprite.height * 0.5f + 0.5f * menu[i].Length * spacing - spacing * j + 50, 0f );
				go.GetComponent< HudElement >().depth = -50;
				go.SetActiveRecursively( false );
				gos[j] = go;
			}
			
			menuButtons.Add( gos );
		}
	}
}
