using UnityEngine;

/// <summary>
/// The sound of a scene object, on its AudioSource: ClickableObject.Activate plays it when the
/// object shows, DeactivateDone stops it when the object is gone, PlayDelayedAudio plays it after
/// its delay.
/// </summary>
public class AudioController : MonoBehaviour
{
	/// <summary>
	/// isLoading means the object is only set up as the level loads, not shown by a script: a
	/// looping sound (an ambience) starts, a one-shot sound is left silent, since it belongs to the
	/// moment the object appears. A looping sound already playing goes on without a restart.
	/// </summary>
	public void Play(bool isLoading)
	{
		AudioSource source = GetComponent<AudioSource>();

		if (!source)
		{
			Debug.LogWarning("(" + GetType() + ") - No AudioSource on " + name);
			return;
		}

		if ((isLoading && !source.loop) || (source.loop && source.isPlaying))
		{
			return;
		}

		source.Play();
	}

	public void Stop()
	{
		AudioSource source = GetComponent<AudioSource>();

		if (source)
		{
			source.Stop();
		}
	}
}
