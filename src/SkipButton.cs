using UnityEngine;

/// <summary>
/// Goes on to the next level: the pause menu's skip button and the score screen's next button.
/// </summary>
public class SkipButton : HudElement {
	protected override void Awake() {
		if (text == string.Empty) {
			text = "Skip Level";
		}
		base.Awake();
	}
	
	public override void MouseReleased() {
		base.MouseReleased();
		if (OptionsMenuInGame.Paused) {
			// The pause menu goes with the level instead of sliding out, so it stops fading the
			// music and the music gets its own volume back here.
			OptionsMenuInGame.audioOverride = true;
			GameObject music = GameObject.Find( "Music" );
			if (music) {
				music.audio.volume = (Resources.Load( "Prefabs/GameMusic" ) as GameObject).audio.volume;
			}
		}
		LevelLoader.NextLevel();
	}
}
