using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the hero's clips on his Animation by animation type. Walk, run, idle and talk loop; every
/// other type is a one-shot that goes back to IDLE when its clip ends and then calls its callback
/// once. Also plays single clips by name (scripts and idle grooming), swaps idle and walk for their
/// sick versions, sounds the footsteps while walking or running, and saves the last scripted clip
/// so it is back after a reload.
/// </summary>
[RequireComponent(typeof(Animation))]
public class HeroAnimation : MonoBehaviour
{
	public enum AnimationType
	{
		IDLE,
		WALK_START,
		WALK,
		RUN_START,
		RUN,
		TALK,
		PICKUP_LOW,
		PICKUP_MEDIUM_LOW,
		PICKUP_MEDIUM,
		PICKUP_HIGH,
		PICKUP_DRAWER,
		PICKUP_CARD,
		EXIT_LOW,
		LOOK_LOW,
		LOOK_MEDIUM,
		LOOK_HIGH,
		INTERACT_LOW,
		INTERACT_MEDIUM_LOW,
		INTERACT_MEDIUM,
		INTERACT_HIGH,
		INTERACT_DRAWER,
		INTERACT_CARD,
		INTERACT_KATANA,
		INTERACT_CHAINSAW,
	}

	/// <summary>
	/// The clip of each type, and its sick version (null when the type has none). WALK_START and
	/// RUN_START go on to WALK and RUN when their clip ends.
	/// </summary>
	private static readonly Dictionary<AnimationType, string[]> CLIPS = new Dictionary<AnimationType, string[]>
	{
		{ AnimationType.IDLE,				new string[] { "joeIdle", "joeIdleSick" } },
		{ AnimationType.WALK_START,			new string[] { "joeWalkStart", "joeWalkStartSick" } },
		{ AnimationType.WALK,				new string[] { "joeWalk", "joeWalkSick" } },
		{ AnimationType.RUN_START,			new string[] { "joeRunStart", null } },
		{ AnimationType.RUN,				new string[] { "joeRun", null } },
		{ AnimationType.TALK,				new string[] { "joeTalk", null } },
		{ AnimationType.PICKUP_LOW,			new string[] { "joePickupLow", null } },
		{ AnimationType.PICKUP_MEDIUM_LOW,	new string[] { "joePickupMediumLow", null } },
		{ AnimationType.PICKUP_MEDIUM,		new string[] { "joePickupMedium", null } },
		{ AnimationType.PICKUP_HIGH,		new string[] { "joePickupHigh", null } },
		{ AnimationType.PICKUP_DRAWER,		new string[] { "joePickupDrawer", null } },
		{ AnimationType.PICKUP_CARD,		new string[] { "joePickupCard", null } },
		{ AnimationType.EXIT_LOW,			new string[] { "joeExitLow", null } },
		{ AnimationType.LOOK_LOW,			new string[] { "joeLookLow", null } },
		{ AnimationType.LOOK_MEDIUM,		new string[] { "joeLookMedium", null } },
		{ AnimationType.LOOK_HIGH,			new string[] { "joeLookHigh", null } },
		{ AnimationType.INTERACT_LOW,		new string[] { "joeInteractLow", null } },
		{ AnimationType.INTERACT_MEDIUM_LOW,new string[] { "joeInteractMediumLow", null } },
		{ AnimationType.INTERACT_MEDIUM,	new string[] { "joeInteractMedium", null } },
		{ AnimationType.INTERACT_HIGH,		new string[] { "joeInteractHigh", null } },
		{ AnimationType.INTERACT_DRAWER,	new string[] { "joeInteractDrawer", null } },
		{ AnimationType.INTERACT_CARD,		new string[] { "joeInteractCard", null } },
		{ AnimationType.INTERACT_KATANA,	new string[] { "joeInteractKatana", null } },
		{ AnimationType.INTERACT_CHAINSAW,	new string[] { "joeInteractChainsaw", null } },
	};

	private const float CROSS_FADE = 0.2f;
	/// <summary>
	/// Running plays the footstep clip faster than walking.
	/// </summary>
	private const float RUN_STEP_PITCH = 1.4f;

	private Animation anim;
	private AudioSource footsteps;
	private AnimationType current = AnimationType.IDLE;
	private HeroController.HeroDone doneCallback;
	private float sickness;
	/// <summary>
	/// A clip played by name over the current type; it ends with its own time left (infinity while it
	/// loops or holds), then the type's clip comes back. Only scripted clips are saved.
	/// </summary>
	private string singleClip = string.Empty;
	private bool isSingleClipSaved;
	private float singleTimeLeft;
	private HeroController.HeroDone singleCallback;
	/// <summary>
	/// Time left of a one-shot type's clip; at 0 the type moves on.
	/// </summary>
	private float typeTimeLeft = Mathf.Infinity;

	/// <summary>
	/// The saved scripted pose (lying, crouching...) is back at its end, as it was left. Read here,
	/// before the hero's Start saves its state over it.
	/// </summary>
	void Awake()
	{
		Init();
		PlayTypeClip(0f);

		HeroController hero = GetComponent<HeroController>();
		string lastClip = (hero && hero.IsChapterHero) ? string.Empty : PersistentData.GetString(PersistentData.HERO_LAST_ANIMATION);
		if (lastClip != string.Empty)
		{
			SetAnimation(lastClip, 0f);
			AnimationState state = anim[lastClip];
			if (state != null && singleTimeLeft == Mathf.Infinity)
				state.normalizedTime = 1f;
		}
	}

	/// <summary>
	/// Can run before Awake, when another script of the hero calls in first.
	/// </summary>
	private void Init()
	{
		if (anim)
			return;

		anim = GetComponent<Animation>();

		footsteps = gameObject.AddComponent<AudioSource>();
		footsteps.playOnAwake = false;
		footsteps.loop = true;
	}

	void OnDestroy()
	{
		doneCallback = null;
		singleCallback = null;
	}

	void Update()
	{
		float dt = Time.deltaTime;

		if (singleClip != string.Empty)
		{
			singleTimeLeft -= dt;
			if (singleTimeLeft <= 0f)
			{
				HeroController.HeroDone callback = singleCallback;
				StopSingleClip();
				PlayTypeClip(CROSS_FADE);
				if (callback != null)
					callback();
			}
		}

		typeTimeLeft -= dt;
		if (typeTimeLeft <= 0f)
		{
			if (current == AnimationType.WALK_START)
				SetAnimation(AnimationType.WALK, doneCallback);
			else if (current == AnimationType.RUN_START)
				SetAnimation(AnimationType.RUN, doneCallback);
			else
			{
				// The callback is taken before it is called, so it runs once even if it sets a new animation.
				HeroController.HeroDone callback = doneCallback;
				doneCallback = null;
				SetAnimation(AnimationType.IDLE);
				if (callback != null)
					callback();
			}
		}

		// The talking pose lasts while a dialogue is on screen; it would keep the hero from walking.
		if (current == AnimationType.TALK && !DialogController.IsDialogueWindowOnScreen() && GetComponent<HeroController>())
			GetComponent<HeroController>().StopTalking();

		UpdateFootsteps();
	}

	public AnimationType GetAnimation()
	{
		return current;
	}

	public void SetAnimation(AnimationType type)
	{
		SetAnimation(type, null);
	}

	/// <summary>
	/// Plays the type's clip. The callback of a one-shot runs once its clip has ended and the hero is
	/// back to IDLE; a looping type has no end, so its callback runs at once.
	/// </summary>
	public void SetAnimation(AnimationType type, HeroController.HeroDone callback)
	{
		Init();
		current = type;
		doneCallback = callback;
		StopSingleClip();
		typeTimeLeft = PlayTypeClip(CROSS_FADE);

		if (IsLooping(type))
		{
			typeTimeLeft = Mathf.Infinity;
			doneCallback = null;
			if (callback != null)
				callback();
		}
	}

	/// <summary>
	/// Plays a clip by name ("playheroanim"), cross-fading over the given seconds, over the current
	/// type. A clip that ends gives back the type's clip; one that loops or holds stays until the type
	/// changes. It is saved, so a reload shows it again.
	/// </summary>
	public void SetAnimation(string clipName, float crossFadeSeconds)
	{
		PlaySingleClip(clipName, crossFadeSeconds, WrapMode.Default, null);
		isSingleClipSaved = true;
	}

	/// <summary>
	/// Plays a clip by name with the given wrap mode (Default keeps the clip's own) over the current
	/// type; the callback runs when it ends. Not saved, and not played over a scripted clip, which
	/// stays until the type changes.
	/// </summary>
	public void Play(string clipName, WrapMode wrapMode, HeroController.HeroDone callback)
	{
		if (isSingleClipSaved)
			return;
		PlaySingleClip(clipName, CROSS_FADE, wrapMode, callback);
	}

	/// <summary>
	/// Above 0 idle and walk use their sick clips.
	/// </summary>
	public void SetHeroSickness(float sickPercent)
	{
		Init();
		bool wasSick = sickness > 0f;
		sickness = Mathf.Clamp01(sickPercent);

		if (wasSick != (sickness > 0f) && singleClip == string.Empty)
			PlayTypeClip(CROSS_FADE);
	}

	public void SetFootstepClip(AudioClip clip)
	{
		Init();
		if (footsteps.clip != clip)
		{
			footsteps.Stop();
			footsteps.clip = clip;
		}
	}

	/// <summary>
	/// Keeps the scripted clip playing now, or none, for the next start.
	/// </summary>
	public void Save()
	{
		PersistentData.SetString(PersistentData.HERO_LAST_ANIMATION, isSingleClipSaved ? singleClip : string.Empty);
	}

	private static bool IsLooping(AnimationType type)
	{
		return type == AnimationType.IDLE || type == AnimationType.WALK || type == AnimationType.RUN || type == AnimationType.TALK;
	}

	private bool IsMoving()
	{
		return current == AnimationType.WALK || current == AnimationType.WALK_START || current == AnimationType.RUN || current == AnimationType.RUN_START;
	}

	/// <summary>
	/// Plays the clip of the current type (its sick version when sick and there is one) and gives its
	/// length; a clip the Animation lacks takes no time.
	/// </summary>
	private float PlayTypeClip(float fade)
	{
		string[] clips = CLIPS[current];
		string clipName = (sickness > 0f && clips[1] != null && anim[clips[1]] != null) ? clips[1] : clips[0];

		AnimationState state = anim[clipName];
		if (state == null)
			return 0f;

		state.wrapMode = IsLooping(current) ? WrapMode.Loop : WrapMode.ClampForever;
		if (fade > 0f)
			anim.CrossFade(clipName, fade);
		else
			anim.Play(clipName);
		return state.length / Mathf.Max(state.speed, 0.01f);
	}

	private void PlaySingleClip(string clipName, float fade, WrapMode wrapMode, HeroController.HeroDone callback)
	{
		Init();
		StopSingleClip();
		AnimationState state = anim[clipName];

		singleClip = clipName;
		singleCallback = callback;
		singleTimeLeft = 0f;
		if (state == null)
		{
			if (Game.DEBUG_BUILD)
				Debug.LogWarning("(" + GetType() + ") - The hero has no clip " + clipName);
			return;
		}

		if (wrapMode != WrapMode.Default)
			state.wrapMode = wrapMode;
		WrapMode mode = state.wrapMode != WrapMode.Default ? state.wrapMode : (anim.wrapMode != WrapMode.Default ? anim.wrapMode : state.clip.wrapMode);
		// Looping and holding clips never end by themselves.
		singleTimeLeft = (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) ? Mathf.Infinity : state.length / Mathf.Max(state.speed, 0.01f);

		if (fade > 0f)
			anim.CrossFade(clipName, fade);
		else
			anim.Play(clipName);
	}

	private void StopSingleClip()
	{
		singleClip = string.Empty;
		singleCallback = null;
		isSingleClipSaved = false;
	}

	private void UpdateFootsteps()
	{
		bool moving = IsMoving() && singleClip == string.Empty && footsteps.clip != null;

		if (moving)
		{
			footsteps.pitch = (current == AnimationType.RUN || current == AnimationType.RUN_START) ? RUN_STEP_PITCH : 1f;
			if (!footsteps.isPlaying)
				footsteps.Play();
		}
		else if (footsteps.isPlaying)
		{
			footsteps.Stop();
		}
	}
}
