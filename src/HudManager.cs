using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Knows every menu and which one is shown; buttons switch menus through SetActiveMenu.
/// </summary>
public static class HudManager {
	static List< Menu > menus = new List< Menu >();
	static Menu activeMenu;
	
	/// <summary>
	/// The menu the main menu opens with. LevelLoader sets LevelMenu before it goes back to the
	/// main menu; it is used once, then the next visit opens on the main menu again.
	/// </summary>
	public static System.Type firstMenu = typeof( MainMenu );
	
	/// <summary>
	/// True while a menu is shown, so play input is ignored.
	/// </summary>
	public static bool MenuActive {
		get { return activeMenu != null; }
	}
	
	/// <summary>
	/// The time menus slide with. Nothing changes Time.timeScale (pausing stops the parts through
	/// PauseManager), so this is the real frame time, also while the game is paused.
	/// </summary>
	public static float DeltaTime {
		get { return Time.deltaTime; }
	}
	
	public static void RegisterMenu( Menu menu ) {
		menus.Add( menu );
	}
	
	public static void UnregisterMenu( Menu menu ) {
		menus.Remove( menu );
		if ((object)activeMenu == (object)menu) {
			activeMenu = null;
		}
	}
	
	public static void OpenFirstMenu( int dir ) {
		SetActiveMenu( dir, firstMenu );
		firstMenu = typeof( MainMenu );
	}
	
	/// <summary>
	/// The shown menu leaves with MoveOut(dir) and the menu of that type comes in with MoveIn(dir);
	/// dir +1 moves both to the right, -1 to the left. A null type only closes the shown menu.
	/// </summary>
	public static void SetActiveMenu( int dir, System.Type type ) {
		Menu menu = null;
		if (type != null) {
			menu = FindMenu( type );
		}
		if (menu == activeMenu) {
			return;
		}
		if (activeMenu != null) {
			activeMenu.MoveOut( dir );
		}
		if (menu != null) {
			menu.MoveIn( dir );
		}
		activeMenu = menu;
	}
	
	static Menu FindMenu( System.Type type ) {
		// Menus whose objects are gone are dropped here.
		menus.RemoveAll( m => m == null );
		Menu found = null;
		// The latest registered menu of that type wins.
		foreach (Menu menu in menus) {
			if (menu.GetType() == type) {
				found = menu;
			}
		}
		return found;
	}
}
