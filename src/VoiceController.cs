using UnityEngine;
using System;

/// <summary>
/// Plays voice lines and emotion sounds, clips loaded through Resources by name. One voice plays at
/// a time; its done callback gets false when the clip ends (not when stopped). Sounds play on a
/// helper object "voice_controller" made on first use and kept across scene loads.
/// Emotion clips are named "emotion.&lt;type&gt;.&lt;scene&gt;.&lt;NN&gt;", e.g. "emotion.happy.demo.01".
/// </summary>
public static class VoiceController
{
	private static VoicePlayer player;

	/// <summary>
	/// Starts the clip after delay seconds, not placed in space; false when there is no such clip.
	/// </summary>
	public static bool Play2DSound(string file, float delay, Action<bool> done, bool loop)
	{
		return Play(file, Vector3.zero, false, delay, done, loop);
	}

	/// <summary>
	/// Like Play2DSound, but the sound comes from position.
	/// </summary>
	public static bool Play3DSound(string file, Vector3 position, float delay, Action<bool> done, bool loop)
	{
		return Play(file, position, true, delay, done, loop);
	}

	/// <summary>
	/// Stops the voice; its done callback is dropped.
	/// </summary>
	public static void Stop()
	{
		if (player)
		{
			player.Stop();
		}
	}

	public static void PlayEmotion(string type, string sceneName, int index)
	{
		if (Game.DISABLE_EMOTION_SOUNDS)
		{
			return;
		}
		AudioClip clip = LoadClip("emotion." + type + "." + sceneName + "." + index.ToString("00"));
		if (clip)
		{
			GetPlayer().emotion.PlayOneShot(clip);
		}
	}

	private static bool Play(string file, Vector3 position, bool is3D, float delay, Action<bool> done, bool loop)
	{
		AudioClip clip = LoadClip(file);
		if (!clip)
		{
			return false;
		}
		GetPlayer().Begin(clip, position, is3D, delay, done, loop);
		return true;
	}

	private static AudioClip LoadClip(string file)
	{
		return string.IsNullOrEmpty(file) ? null : Resources.Load(file, typeof(AudioClip)) as AudioClip;
	}

	private static VoicePlayer GetPlayer()
	{
		if (!player)
		{
			GameObject host = new GameObject("voice_controller");
			UnityEngine.Object.DontDestroyOnLoad(host);
			player = host.AddComponent<VoicePlayer>();
			player.voice = host.AddComponent<AudioSource>();
			player.emotion = host.AddComponent<AudioSource>();
			player.voice.playOnAwake = false;
			player.emotion.playOnAwake = false;
		}
		return player;
	}

	/// <summary>
	/// Starts the voice after its delay, and calls back once it has stopped playing.
	/// </summary>
	public class VoicePlayer : MonoBehaviour
	{
		public AudioSource voice;
		public AudioSource emotion;
		/// <summary>
		/// The callback of the voice playing (or waiting for its delay); null when none is due.
		/// </summary>
		private Action<bool> done;

		public void Begin(AudioClip clip, Vector3 position, bool is3D, float delay, Action<bool> callback, bool loop)
		{
			Stop();
			transform.position = position;
			voice.clip = clip;
			voice.loop = loop;
			voice.spatialBlend = is3D ? 1f : 0f;
			done = callback;
			// The source counts as playing during the delay too.
			voice.PlayDelayed(Mathf.Max(delay, 0f));
		}

		public void Stop()
		{
			done = null;
			voice.Stop();
		}

		private void Update()
		{
			if (done != null && !voice.isPlaying)
			{
				// Cleared first: the callback (e.g. DialogController.Next) may start the next voice.
				Action<bool> callback = done;
				done = null;
				callback(false);
			}
		}
	}
}
