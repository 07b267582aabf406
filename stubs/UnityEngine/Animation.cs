// Stand-in for the Unity engine's legacy Animation component, AnimationState and AnimationClip. Clips carry only a
// name and a length the host gives them; playing one moves its time along each frame until it ends, loops or holds.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum QueueMode { CompleteOthers = 0 }

	// A clip: its length in seconds is set by the host (or a loader).
	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	// The playing state of one clip on one Animation.
	public class AnimationState
	{
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float time { get; set; }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float weight { get; set; }
		public bool enabled { get; set; }
		internal float fadeTarget, fadeSpeed;		// weight moves to fadeTarget; reaching 0 stops the state

		internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
	}

	// Plays clips by name. Play/CrossFade stop the others (CrossFade fades them out), queued clips wait for the rest.
	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		List<(string name, float fade)> queue = new List<(string, float)>();

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			AnimationState s = this[newName];
			if (s == null) states.Add(s = new AnimationState { name = newName });
			s.clip = clip;
		}

		public void Sample() { }

		// Plays the default clip.
		public bool Play()
		{
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		public bool Play(string animation) { return Begin(animation, 0f); }

		public void CrossFade(string animation, float fadeLength) { Begin(animation, fadeLength); }

		// Starts at once when nothing plays or waits, else after the rest (CompleteOthers, the only mode callers use).
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queueMode)
		{
			AnimationState s = this[animation];
			if (s == null) return null;
			if (!isPlaying && queue.Count == 0) Begin(animation, fadeLength);
			else queue.Add((animation, fadeLength));
			return s;
		}

		// Stops (and rewinds) every clip; queued clips are dropped with them.
		public void Stop()
		{
			foreach (AnimationState s in states) Halt(s);
			queue.Clear();
		}

		static void Halt(AnimationState s) { s.enabled = false; s.time = 0f; s.weight = 0f; s.fadeSpeed = 0f; }

		// Starts a clip (rewinding it unless it is already playing) and stops or fades out the others.
		bool Begin(string name, float fade)
		{
			AnimationState target = this[name];
			if (target == null)
			{
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in states)
			{
				if (s == target || !s.enabled) continue;
				if (fade > 0f && s.weight > 0f) { s.fadeTarget = 0f; s.fadeSpeed = s.weight / fade; }
				else Halt(s);
			}
			if (!target.enabled) { target.time = 0f; target.weight = fade > 0f ? 0f : 1f; }
			target.enabled = true;
			target.fadeTarget = 1f;
			target.fadeSpeed = fade > 0f ? 1f / fade : 0f;
			if (fade <= 0f) target.weight = 1f;
			return true;
		}

		// Which wrap mode a state ends with: its own, else the component's, else the clip's (Default means Once).
		WrapMode WrapOf(AnimationState s)
		{
			if (s.wrapMode != WrapMode.Default) return s.wrapMode;
			if (wrapMode != WrapMode.Default) return wrapMode;
			return s.clip != null ? s.clip.wrapMode : WrapMode.Once;
		}

		// Engine message: enabling starts the default clip (the engine's play automatically).
		void OnEnable() { if (clip != null) Play(); }

		internal override void EngineUpdate(float deltaTime)
		{
			base.EngineUpdate(deltaTime);
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled) continue;
				if (s.fadeSpeed > 0f)
				{
					s.weight = Mathf.MoveTowards(s.weight, s.fadeTarget, s.fadeSpeed * deltaTime);
					if (s.weight == s.fadeTarget) s.fadeSpeed = 0f;
					if (s.weight <= 0f && s.fadeTarget <= 0f) { Halt(s); continue; }
				}
				s.time += deltaTime * s.speed;
				bool ended = s.speed >= 0f ? s.time >= s.length : s.time <= 0f;
				if (!ended) continue;
				switch (WrapOf(s))
				{
					case WrapMode.Loop:
					case WrapMode.PingPong:
						if (s.length <= 0f) s.time = 0f;
						break;
					case WrapMode.ClampForever:
						s.time = s.speed >= 0f ? s.length : 0f;
						break;
					default:
						Halt(s);
						break;
				}
			}

			// A queued clip starts when nothing else plays (CompleteOthers).
			while (queue.Count > 0 && !isPlaying)
			{
				var q = queue[0];
				queue.RemoveAt(0);
				Begin(q.name, q.fade);
			}
		}

		// A clone gets its own state table and queue.
		internal override void OnCloned()
		{
			base.OnCloned();
			states = states.ConvertAll(s => s.Copy());
			queue = new List<(string, float)>(queue);
		}
	}
}
