using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the scripted sounds ("play", "playsfx") and music ("playmusic") from AudioClips in
/// Resources. Every music track has its own looping AudioSource on a child object, so tracks can
/// be stopped by name; every sound or effect gets a child object of its own that goes away when
/// the clip ends.
/// </summary>
public class MusicController : MonoBehaviour
{
	private class Track
	{
		public AudioSource source;
		public float volume;
		/// <summary>
		/// Volume gained per second while fading in.
		/// </summary>
		public float fadeSpeed;
	}

	private Dictionary<string, Track> tracks = new Dictionary<string, Track>();
	private List<AudioSource> sounds = new List<AudioSource>();

	void Update()
	{
		foreach (Track track in tracks.Values)
		{
			if (track.source && track.source.volume < track.volume)
			{
				track.source.volume = Mathf.Min(track.source.volume + track.fadeSpeed * Time.deltaTime, track.volume);
			}
		}
	}

	/// <summary>
	/// Plays a sound at full volume; StopSound stops every sound still playing.
	/// </summary>
	public void PlaySound(string soundName)
	{
		AudioSource source = PlayClip(soundName, 1f, 0f, 0f, 0f);

		if (source)
		{
			sounds.RemoveAll(s => !s);
			sounds.Add(source);
		}
	}

	public void StopSound()
	{
		foreach (AudioSource source in sounds)
		{
			if (source)
			{
				source.Stop();
				Destroy(source.gameObject);
			}
		}

		sounds.Clear();
	}

	/// <summary>
	/// Plays a sound effect once. The values after the volume keep one meaning each, and 0 is the
	/// plain default: delay is the wait in seconds before it starts, pitchOffset is added to the
	/// normal pitch of 1 (0.5 plays higher and faster), and startTime is the point in seconds of the
	/// clip to start from.
	/// </summary>
	public void PlaySfx(string sfxName, float volume, float delay, float pitchOffset)
	{
		PlaySfx(sfxName, volume, delay, pitchOffset, 0f);
	}

	public void PlaySfx(string sfxName, float volume, float delay, float pitchOffset, float startTime)
	{
		PlayClip(sfxName, volume, delay, pitchOffset, startTime);
	}

	/// <summary>
	/// Plays the music looped, its volume going from 0 to volume (0..1) over fadeSeconds (0 = at
	/// once). Music already playing under that name keeps playing and fades to the new volume.
	/// Other music goes on; StopMusic stops it.
	/// </summary>
	public void PlayMusic(string musicName, float volume, float fadeSeconds)
	{
		Track track;

		if (!tracks.TryGetValue(musicName, out track) || !track.source)
		{
			AudioClip clip = LoadClip(musicName);

			if (clip == null)
			{
				return;
			}

			GameObject obj = new GameObject("music_" + musicName);
			obj.transform.SetParent(transform, false);
			track = new Track();
			track.source = obj.AddComponent<AudioSource>();
			track.source.playOnAwake = false;
			track.source.clip = clip;
			track.source.loop = true;
			track.source.volume = 0f;
			tracks[musicName] = track;
		}

		if (!track.source.isPlaying)
		{
			track.source.volume = 0f;
			track.source.Play();
		}

		track.volume = volume;
		track.fadeSpeed = fadeSeconds > 0f ? volume / fadeSeconds : 0f;

		if (fadeSeconds <= 0f || track.source.volume > volume)
		{
			track.source.volume = volume;
		}
	}

	public void StopMusic()
	{
		StopMusic(string.Empty);
	}

	/// <summary>
	/// Stops the music of that name; string.Empty stops all music.
	/// </summary>
	public void StopMusic(string musicName)
	{
		foreach (string key in new List<string>(tracks.Keys))
		{
			if (musicName == string.Empty || key == musicName)
			{
				if (tracks[key].source)
				{
					tracks[key].source.Stop();
					Destroy(tracks[key].source.gameObject);
				}

				tracks.Remove(key);
			}
		}
	}

	private AudioClip LoadClip(string clipName)
	{
		AudioClip clip = Resources.Load(clipName, typeof(AudioClip)) as AudioClip;

		if (clip == null)
		{
			Debug.LogWarning("(" + GetType() + ") - No audio clip named " + clipName);
		}

		return clip;
	}

	/// <summary>
	/// Plays the clip once on a child object of its own, which is destroyed once the clip is over.
	/// </summary>
	private AudioSource PlayClip(string clipName, float volume, float delay, float pitchOffset, float startTime)
	{
		AudioClip clip = LoadClip(clipName);

		if (clip == null)
		{
			return null;
		}

		GameObject obj = new GameObject("sound_" + clipName);
		obj.transform.SetParent(transform, false);
		AudioSource source = obj.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.clip = clip;
		source.volume = volume;
		// A pitch at or below 0 would play backwards or not at all, so it stays above 0.
		source.pitch = Mathf.Max(1f + pitchOffset, 0.05f);
		startTime = Mathf.Clamp(startTime, 0f, clip.length);

		if (delay > 0f)
		{
			source.PlayDelayed(delay);
		}
		else
		{
			source.Play();
		}

		source.time = startTime;
		Destroy(obj, Mathf.Max(delay, 0f) + (clip.length - startTime) / source.pitch + 0.1f);

		return source;
	}
}
