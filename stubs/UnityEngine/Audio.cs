// Stand-in for the Unity engine's audio: AudioClip, AudioSource, AudioListener. No sound is made; a source counts as
// playing for its clip's length (divided by pitch), then stops unless it loops.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// A sound asset; its length comes from samples / frequency.
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = Math.Max(0, lengthSamples), channels = channels, frequency = frequency };
		}
	}

	// The ear of the scene: a global volume and pause switch.
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	// Plays its clip (and one-shots) in step with the frames.
	public class AudioSource : Behaviour
	{
		bool playing, paused;
		float delay;			// seconds left before a delayed Play starts
		float pos;
		List<float> oneShots = new List<float>();	// seconds left of each PlayOneShot

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public float spatialBlend { get; set; }
		public int priority { get; set; } = 128;
		public float panStereo { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;

		public bool isPlaying { get { return (playing && !paused) || oneShots.Count > 0; } }
		public float time { get { return pos; } set { pos = clip != null ? Mathf.Clamp(value, 0f, clip.length) : 0f; } }

		public void Play() { PlayDelayed(0f); }
		public void Play(ulong delay) { PlayDelayed(delay / 44100f); }

		public void PlayDelayed(float delay)
		{
			if (clip == null) { playing = false; return; }
			playing = true;
			paused = false;
			pos = 0f;
			this.delay = Math.Max(0f, delay);
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null) oneShots.Add(pitch != 0f ? clip.length / Math.Abs(pitch) : float.PositiveInfinity);
		}

		public void Stop() { playing = paused = false; pos = 0f; delay = 0f; oneShots.Clear(); }
		public void Pause() { if (playing) paused = true; }
		public void UnPause() { paused = false; }

		// Plays a clip once from a temporary object that is destroyed when the clip ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.spatialBlend = 1f;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length);
		}

		// Engine messages: enabling plays the clip when playOnAwake is set; disabling stops the sound.
		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { Stop(); }

		internal override void EngineUpdate(float deltaTime)
		{
			base.EngineUpdate(deltaTime);
			if (AudioListener.pause && !ignoreListenerPause) return;

			float step = deltaTime * Math.Abs(pitch);
			for (int i = oneShots.Count - 1; i >= 0; i--)
				if ((oneShots[i] -= deltaTime) <= 0f) oneShots.RemoveAt(i);
			if (!playing || paused) return;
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
			playing = paused = false;
			pos = delay = 0f;
			oneShots = new List<float>();
		}
	}
}
