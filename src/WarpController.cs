using UnityEngine;

/// <summary>
/// The game time, past or future, on the game camera. Only the current time's layers are shown
/// (and so clicked, as CameraInput rays through the camera's layers); the level's ambience for the
/// time loops on an audio source of the level. The time is saved under PersistentData.GAME_TIME:
/// a level starts in it, and starting a chapter saves the time its button gives.
/// </summary>
public class WarpController : MonoBehaviour
{
	/// <summary>
	/// The chapters data calls the future "present".
	/// </summary>
	public enum GameTime
	{
		PAST = 0,
		FUTURE = 1,
		PRESENT = FUTURE,
	}

	private const string AMBIENCE_OBJECT = "ambience";

	private GameTime gameTime = GameTime.PRESENT;
	private LevelManager levelManager;

	void Awake()
	{
		// Read before the objects' Awake asks for it; a save without a time starts in the present.
		if (PersistentData.HasKey(PersistentData.GAME_TIME))
			gameTime = (GameTime)PersistentData.GetInt(PersistentData.GAME_TIME);
		ShowCurrentLayers();
	}

	void Start()
	{
		levelManager = GetComponent<LevelManager>();
		if (levelManager)
			levelManager.AddLevelLoadedListener(OnLevelLoaded);
	}

	void OnDestroy()
	{
		if (levelManager)
			levelManager.RemoveLevelLoadedListener(OnLevelLoaded);
		levelManager = null;
	}

	public GameTime GetGameTime()
	{
		return gameTime;
	}

	/// <summary>
	/// Switches past and future (the time machine), saves the new time, shows its layers, stops the
	/// hero where he is with the time's footsteps and shadow, and plays the time's ambience. While
	/// loading (true) the saved time is put back instead, without touching the hero.
	/// </summary>
	public void Warp(bool isLoading)
	{
		if (isLoading)
		{
			if (PersistentData.HasKey(PersistentData.GAME_TIME))
				gameTime = (GameTime)PersistentData.GetInt(PersistentData.GAME_TIME);
		}
		else
		{
			gameTime = (gameTime == GameTime.PAST) ? GameTime.FUTURE : GameTime.PAST;
			PersistentData.SetInt(PersistentData.GAME_TIME, (int)gameTime);
		}

		ShowCurrentLayers();

		if (!isLoading)
		{
			GameObject hero = GameObject.Find("hero");
			if (hero && hero.GetComponent<HeroController>())
				hero.GetComponent<HeroController>().Warp();
		}

		PlayAmbience();
	}

	private void OnLevelLoaded(string levelName)
	{
		Warp(true);
	}

	/// <summary>
	/// Layers of the other time are taken off the camera; its other layers stay as they are.
	/// </summary>
	private void ShowCurrentLayers()
	{
		Camera cam = GetComponent<Camera>();
		if (!cam)
			return;

		int past = (1 << (int)DetailLevel.Mask.GamePast) | (1 << (int)DetailLevel.Mask.SharedPast);
		int future = (1 << (int)DetailLevel.Mask.GameFuture) | (1 << (int)DetailLevel.Mask.SharedFuture);
		int shown = (gameTime == GameTime.PAST ? past : future) | (1 << (int)DetailLevel.Mask.Both);

		cam.cullingMask = (cam.cullingMask & ~(past | future)) | shown;
	}

	/// <summary>
	/// Loops the level's ambience clip for the current time on a child "ambience" of the level, made
	/// when first needed, so it goes away with the level; a time without a clip is silent.
	/// </summary>
	private void PlayAmbience()
	{
		LevelAmbience ambience = FindObjectOfType<LevelAmbience>();
		if (!ambience)
			return;

		AudioClip clip = (gameTime == GameTime.PAST) ? ambience.ambiencePast : ambience.ambienceFuture;

		Transform holder = ambience.transform.Find(AMBIENCE_OBJECT);
		if (!holder)
		{
			holder = new GameObject(AMBIENCE_OBJECT).transform;
			holder.parent = ambience.transform;
			holder.localPosition = Vector3.zero;
		}

		AudioSource source = holder.GetComponent<AudioSource>();
		if (!source)
			source = holder.gameObject.AddComponent<AudioSource>();

		if (clip == null)
		{
			source.Stop();
			return;
		}

		if (source.clip != clip || !source.isPlaying)
		{
			source.clip = clip;
			source.loop = true;
			source.Play();
		}
	}
}
