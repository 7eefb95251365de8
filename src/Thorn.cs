/*
 * Kills the Swing player on trigger contact and plays hit sounds. The static dead flag is shared
 * by every Thorn, so only one hit counts until a Thorn's Start clears it.
 */
using UnityEngine;

public class Thorn : MonoBehaviour
{
	private static bool dead;

	private Swing player;

	private void Start()
	{
		dead = false;
		player = Object.FindObjectOfType(typeof(Swing)) as Swing;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!dead && player.GetState != Swing.State.DEAD)
		{
			dead = true;
			other.transform.parent.GetComponent<Swing>().Die();
			AudioManager.Play(AudioManager.SFX.DOORN_HIT);
			AudioManager.Play(other.transform.parent.audio, AudioManager.SFX.VOICE_FALL, 0.25f);
		}
	}
}
