using UnityEngine;

/// <summary>
/// Scripted clips of a character ("playanim", "playdeviceanim"): a clip played once on the
/// character's Animation, then a clip looped. The last pair is saved under the character's name,
/// so the character takes up its loop again (or holds the end of its last clip) when it starts.
/// </summary>
public class CharacterAnimations : MonoBehaviour
{
	private const float CROSS_FADE_TIME = .3f;

	private Animation anim;
	private string singleClip = string.Empty;
	private string loopClip = string.Empty;
	/// <summary>
	/// The saved clips are taken up in the first LateUpdate, after every Start of the level has run,
	/// so that nothing started with the level plays over them.
	/// </summary>
	private bool resumePending = true;

	void Awake()
	{
		anim = GetComponent<Animation>();
	}

	void Update()
	{
		// The loop starts once the single clip has ended.
		if (anim && singleClip != string.Empty && !anim.IsPlaying(singleClip))
		{
			singleClip = string.Empty;

			if (loopClip != string.Empty && anim[loopClip] != null)
			{
				anim[loopClip].wrapMode = WrapMode.Loop;
				anim.CrossFade(loopClip, CROSS_FADE_TIME);
			}
		}
	}

	void LateUpdate()
	{
		if (!resumePending || !anim)
		{
			return;
		}

		resumePending = false;
		string single = PersistentData.GetString(name + PersistentData.CHARACTERS_LAST_SINGLE_ANIMATION);
		string loop = PersistentData.GetString(name + PersistentData.CHARACTERS_LAST_LOOP_ANIMATION);

		if (loop != string.Empty && anim[loop] != null)
		{
			loopClip = loop;
			anim[loop].wrapMode = WrapMode.Loop;
			anim.Play(loop);
		}
		else if (single != string.Empty && anim[single] != null)
		{
			// Without a loop the character holds the last frame of its single clip.
			anim.Play(single);
			anim[single].time = anim[single].length;
			anim.Sample();
			anim.Stop();
		}
	}

	/// <summary>
	/// Plays the clip once; the character then holds its end.
	/// </summary>
	public void PlayAnimation(string clip)
	{
		PlayAnimation(clip, string.Empty);
	}

	/// <summary>
	/// Plays the clip once, then loops loop (string.Empty: none).
	/// </summary>
	public void PlayAnimation(string clip, string loop)
	{
		resumePending = false;
		PersistentData.SetString(name + PersistentData.CHARACTERS_LAST_SINGLE_ANIMATION, clip);
		PersistentData.SetString(name + PersistentData.CHARACTERS_LAST_LOOP_ANIMATION, loop);
		singleClip = clip;
		loopClip = loop;

		if (!anim || anim[clip] == null)
		{
			// Update then goes straight on to the loop.
			Debug.LogWarning("(" + GetType() + ") - " + name + " has no clip " + clip);
			return;
		}

		if (loop != string.Empty)
		{
			// A clip that looped or held its end would never make way for the loop.
			anim[clip].wrapMode = WrapMode.Once;
		}

		anim.CrossFade(clip, CROSS_FADE_TIME);
	}
}
