// Stand-in for the Unity engine's audio: AudioClip and AudioSource. No sound is made; a source counts as
// playing for its clip's length (divided by pitch), then stops unless it loops.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// A sound asset; only its length (samples / frequency) is kept.
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = frequency > 0 ? (float)Math.Max(0, lengthSamples) / frequency : 0f };
		}
	}

	// Plays its clip (and one-shots) in step with the frames.
	public class AudioSource : Behaviour
	{
		bool playing;
		float delay;			// seconds left before a delayed Play starts
		float pos;
		List<float> oneShots = new List<float>();	// seconds left of each PlayOneShot

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }

		public bool isPlaying { get { return playing || oneShots.Count > 0; } }
		public float time { get { return pos; } set { pos = clip != null ? Mathf.Clamp(value, 0f, clip.length) : 0f; } }

		public void Play() { PlayDelayed(0f); }

		public void PlayDelayed(float delay)
		{
			if (clip == null) { playing = false; return; }
			playing = true;
			pos = 0f;
			this.delay = Math.Max(0f, delay);
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null) oneShots.Add(pitch != 0f ? clip.length / Math.Abs(pitch) : float.PositiveInfinity);
		}

		public void Stop() { playing = false; pos = 0f; delay = 0f; oneShots.Clear(); }

		// Engine messages: enabling plays the clip when playOnAwake is set; disabling stops the sound.
		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { Stop(); }

		internal override void EngineUpdate(float deltaTime)
		{
			base.EngineUpdate(deltaTime);
			float step = deltaTime * Math.Abs(pitch);
			for (int i = oneShots.Count - 1; i >= 0; i--)
				if ((oneShots[i] -= deltaTime) <= 0f) oneShots.RemoveAt(i);
			if (!playing) return;
			if (delay > 0f)
			{
				delay -= deltaTime;
				if (delay > 0f) return;
				step = -delay * Math.Abs(pitch);
				delay = 0f;
			}
			if (clip == null) { playing = false; return; }
			pos += step;
			if (pos < clip.length) return;
			if (loop && clip.length > 0f) pos %= clip.length;
			else { playing = false; pos = 0f; }
		}

		// A clone starts silent.
		internal override void OnCloned()
		{
			base.OnCloned();
			playing = false;
			pos = delay = 0f;
			oneShots = new List<float>();
		}
	}
}
