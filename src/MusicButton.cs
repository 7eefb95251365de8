using UnityEngine;

/// <summary>
/// Turns the music on or off and keeps the choice in the "Music" setting (0 is off, a missing key
/// is on); the label shows the state.
/// </summary>
public class MusicButton : HudElement {
	static bool MusicOn {
		get { return !PlayerPrefs.HasKey( "Music" ) || PlayerPrefs.GetInt( "Music" ) != 0; }
	}
	
	protected override void Awake() {
		text = MusicOn ? "Music On" : "Music Off";
		base.Awake();
	}
	
	public override void MouseReleased() {
		base.MouseReleased();
		bool on = !MusicOn;
		PlayerPrefs.SetInt( "Music", on ? 1 : 0 );
		AudioSource music = GameObject.Find( "Music" ).audio;
		if (on) {
			music.Play();
		}
		else {
			music.Stop();
		}
		text = on ? "Music On" : "Music Off";
		InitializeText();
	}
}
