using UnityEngine;

/// <summary>
/// The object's own animation: played when the object shows (ClickableObject.Activate) and stopped
/// when it is gone (DeactivateDone). A clip name makes that clip the Animation's default clip, so
/// the plain Animation.Play that Activate runs next goes on with it instead of replacing it.
/// </summary>
public class ClickableAnimation : MonoBehaviour
{
	/// <summary>
	/// The clip to play; empty plays the Animation's default clip.
	/// </summary>
	public string clipName = string.Empty;

	public void Play()
	{
		Animation anim = GetComponentInChildren<Animation>();

		if (!anim)
		{
			Debug.LogWarning("(" + GetType() + ") - No Animation on " + name);
		}
		else if (clipName != string.Empty && anim[clipName] != null)
		{
			anim.clip = anim[clipName].clip;
			anim.Play(clipName);
		}
		else
		{
			anim.Play();
		}
	}

	public void Stop()
	{
		Animation anim = GetComponentInChildren<Animation>();

		if (anim)
		{
			anim.Stop();
		}
	}
}
