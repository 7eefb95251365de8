// Stand-in for Unity's AudioSource and AudioClip: nothing is heard, but what was asked to play is kept.
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioClip : Object {
		public float length = 1f;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		// Names of the clips it was asked to play, in order.
		public List<string> played = new List<string>();
		bool playing;
		float startTime;

		// Playing while looping, or until the clip's length has run out (in Time.time).
		public bool isPlaying {
			get { return playing && clip != null && (loop || Time.time - startTime < clip.length); }
		}

		public void Play() {
			if (clip == null) return;
			played.Add(clip.name);
			playing = true;
			startTime = Time.time;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale) {
			if (clip != null) played.Add(clip.name);
		}

		public void Stop() { playing = false; }

		internal override void Activated() {
			if (playOnAwake && enabled && !playing) Play();
		}
	}
}
