// Stand-in for Unity's legacy Animation: named states with lengths that play over time (no pose is applied).
using System.Collections.Generic;

namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object {
		/// <summary>
		/// Length is a settable field that defaults to 1 second, unlike Unity, where
		/// AnimationClip.length is read-only and comes from the clip's keys.
		/// </summary>
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public class AnimationState {
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public bool enabled;
		public WrapMode wrapMode;

		public float length { get { return clip != null ? clip.length : 0f; } }
		internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
		internal bool Loops { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever; } }
	}

	public class Animation : Behaviour {
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		List<AnimationState> states = new List<AnimationState>();
		List<string> queue = new List<string>();

		internal override void Register() { Engine.ticking.Add(this); }

		public void AddClip(AnimationClip clip, string newName) {
			AnimationState s = this[newName];
			if (s == null) { s = new AnimationState { name = newName }; states.Add(s); }
			s.clip = clip;
			s.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
			if (this.clip == null) this.clip = clip;
		}

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public bool isPlaying { get { return states.Exists(s => s.enabled); } }

		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play() {
			if (clip == null) return false;
			AnimationState s = states.Find(x => x.clip == clip);
			if (s == null) AddClip(clip, clip.name);
			return Play(s != null ? s.name : clip.name);
		}

		// Stops the others and plays this one from the start.
		public bool Play(string name) {
			AnimationState s = this[name];
			if (s == null) return false;
			Stop();
			s.enabled = true;
			return true;
		}

		// Plays once the current ones have finished.
		public void PlayQueued(string name) {
			if (this[name] == null) return;
			if (isPlaying) queue.Add(name); else Play(name);
		}

		public void Stop() {
			queue.Clear();
			foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; }
		}

		internal override void Tick(float deltaTime) {
			if (!enabled || !gameObject.active) return;
			foreach (AnimationState s in states) {
				if (!s.enabled) continue;
				s.time += deltaTime * s.speed;
				if (!s.Loops && s.time >= s.length) { s.enabled = false; s.time = 0f; }
			}
			if (queue.Count > 0 && !isPlaying) {
				string next = queue[0];
				queue.RemoveAt(0);
				this[next].enabled = true;
			}
		}

		internal override void Activated() {
			if (playAutomatically && clip != null && !isPlaying) Play();
		}

		internal override void AfterClone() {
			states = states.ConvertAll(s => s.Copy());
		}
	}
}
