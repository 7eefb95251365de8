/*
 * Checks the shared effect source and how a text sprite places its letters. The effect test plays
 * clips through AudioManager and counts each source's played list. A repeat of the same effect is
 * dropped, but button clicks are not. Turning Active off silences both the shared source and a
 * separate one, and it stays off after a restart that keeps prefs. The text tests build a
 * menu-font TextSprite from its prefab, set alignment and text before Init, and read the letters'
 * sorted local x positions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Sound effects (no stacking, mute) and text layout from the font's advances ('1' 30, '2' 40).
/// </summary>
public class SoundTextRules {
	[Fact]
	public void EffectDoesNotStackAndMuteIsKept() {
		T.Start();
		AudioSource source = AudioManager.singleton.audio;
		int before = source.played.Count;
		AudioManager.Play(AudioManager.SFX.STAR_PICKUP);
		AudioManager.Play(AudioManager.SFX.STAR_PICKUP);
		Assert.Equal(before + 1, source.played.Count);
		// A call without a volume uses that effect's entry in Volumes.
		Assert.Equal(AudioManager.Volumes[(int)AudioManager.SFX.STAR_PICKUP], source.volume);
		AudioManager.Play(AudioManager.SFX.BUTTON_CLICK, 0.8f);
		AudioManager.Play(AudioManager.SFX.BUTTON_CLICK, 0.8f); // clicks always play
		Assert.Equal(before + 3, source.played.Count);
		Assert.Equal(0.8f, source.volume);

		GameHost.Wait(1f);
		AudioSource own = new GameObject("Own", typeof(AudioSource)).audio;
		AudioManager.Play(own, AudioManager.SFX.STAR_PICKUP, 0.5f, 0.2f, false);
		Assert.Single(own.played); // free again once it has played
		// The 0.2 argument is expected to raise the pitch from 1 to 1.2.
		Assert.Equal(1.2f, own.pitch, 3);

		AudioManager.Active = false;
		GameHost.Wait(1f);
		AudioManager.Play(AudioManager.SFX.DOORN_HIT);
		AudioManager.Play(own, AudioManager.SFX.GROND_PLOF);
		Assert.Equal(before + 3, source.played.Count);
		Assert.Single(own.played);

		T.Start(keepPrefs: true); // the next run is still muted
		Assert.False(AudioManager.Active);
	}

	static float[] Letters(TextSprite text) {
		return text.GetComponentsInChildren<FontRect>().Select(f => f.transform.localPosition.x).OrderBy(x => x).ToArray();
	}

	// Letter centres of "12" by alignment.
	[Theory]
	[InlineData(false, false, new float[] { 15, 50 })]   // from the origin rightwards
	[InlineData(true, false, new float[] { -20, 15 })]   // centred on the origin
	[InlineData(false, true, new float[] { -55, -20 })]  // ends at the origin
	public void TextLaysOutLettersByAdvance(bool center, bool right, float[] expected) {
		T.Start();
		TextSprite text = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/HUD/TextSprite"))).GetComponent<TextSprite>();
		text.fontType = TextSprite.FontType.MENU;
		text.Center = center;
		text.AlignRight = right;
		text.Text = "12";
		text.Init();
		// Advances of 30 and 40 put the centres at 15 and 50 from the origin. Centring shifts both
		// by half of 70, giving -20 and 15. Right alignment shifts them by all 70, giving -55 and
		// -20.
		Assert.Equal(expected, Letters(text));
		// The width is the 70 of advances times 1.25, which is 87.5.
		Assert.Equal(70 * 1.25f, Mathf.Abs(text.width));

		text.Text = "21"; // a rebuild replaces the letters
		text.Init();
		GameHost.Step();
		Assert.Equal(2, Letters(text).Length);
	}

	[Fact]
	public void SpaceAdvancesWithoutALetter() {
		T.Start();
		TextSprite text = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/HUD/TextSprite"))).GetComponent<TextSprite>();
		text.fontType = TextSprite.FontType.MENU;
		text.Text = "1 1";
		text.Init();
		float[] x = Letters(text);
		Assert.Equal(2, x.Length);
		// A gap of more than one '1' advance between the centres shows that the space moved the
		// next letter along.
		Assert.True(x[1] - x[0] > 30, "no gap: " + x[1]);
	}
}
