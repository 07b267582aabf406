using UnityEngine;

/// <summary>
/// The game camera: follows the hero's x at up to its maximum speed, and keeps the hero's place
/// (x, height, facing) under PersistentData.PLAYER_POS, PLAYER_HEIGHT and PLAYER_IS_FACING_RIGHT.
/// When the game root scene starts, it loads the saved level (CurrentLevel) through the
/// LevelManager beside it, with the hero where he was saved, or at the level's spawn point.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour
{
	private enum State
	{
		/// <summary>
		/// Until a level has placed the hero.
		/// </summary>
		STILL,
		FOLLOW_HERO,
	}

	/// <summary>
	/// Kept per chapter: the key ends with the chapter number.
	/// </summary>
	private const string MAX_SPEED_KEY = "cameraMaxSpeed";

	/// <summary>
	/// World units per second.
	/// </summary>
	public float maxSpeed = 40f;

	private State state = State.STILL;
	private Transform hero;

	void Start()
	{
		if (PersistentData.HasKey(MAX_SPEED_KEY + Game.CurrentChapter))
		{
			maxSpeed = PersistentData.GetFloat(MAX_SPEED_KEY + Game.CurrentChapter);
		}

		LoadSavedLevel();
	}

	void OnDestroy()
	{
		hero = null;
	}

	/// <summary>
	/// The game root's start. A saved place is used as it is, so it must belong to the saved level:
	/// every placement of the hero saves it again (SetPosition).
	/// </summary>
	private void LoadSavedLevel()
	{
		LevelManager levelManager = GetComponent<LevelManager>();
		string level = PersistentData.GetString(PersistentData.CURRENT_LEVEL);

		if (levelManager == null || level == string.Empty)
		{
			if (Game.DEBUG_BUILD)
				Debug.Log("(" + GetType() + ") - No level manager or no saved level to start");
			return;
		}

		if (PersistentData.HasKey(PersistentData.PLAYER_POS))
		{
			levelManager.LoadNewLevel(level, PersistentData.GetFloat(PersistentData.PLAYER_POS), PersistentData.GetFloat(PersistentData.PLAYER_HEIGHT),
				PersistentData.GetState(PersistentData.PLAYER_IS_FACING_RIGHT) == PersistentData.State.ENABLED);
		}
		else
		{
			// No level is left behind, so no door leads back and the spawn point places the hero; the
			// screen starts black instead of fading out an empty view.
			levelManager.LoadNewLevel(level, true);
			BroadcastMessage("FadeAway");
		}
	}

	void LateUpdate()
	{
		if (state != State.FOLLOW_HERO || !FindHero())
			return;

		Vector3 pos = transform.position;
		pos.x = Mathf.MoveTowards(pos.x, hero.position.x, maxSpeed * Time.deltaTime);
		transform.position = pos;
	}

	private bool FindHero()
	{
		if (hero == null)
		{
			GameObject heroObj = GameObject.Find("hero");
			if (heroObj)
				hero = heroObj.transform;
		}
		return hero != null;
	}

	/// <summary>
	/// Facing is the sign of the hero's x scale, as HeroController keeps it: negative faces right.
	/// </summary>
	public void SaveHero()
	{
		if (!FindHero())
			return;

		PersistentData.SetFloat(PersistentData.PLAYER_POS, hero.position.x);
		PersistentData.SetFloat(PersistentData.PLAYER_HEIGHT, hero.position.y);
		PersistentData.SetState(PersistentData.PLAYER_IS_FACING_RIGHT, hero.localScale.x < 0 ? PersistentData.State.ENABLED : PersistentData.State.DISABLED);
	}

	public void SetFollowHeroState()
	{
		state = State.FOLLOW_HERO;
	}

	/// <summary>
	/// Also saved, so a later start of this chapter's game root keeps the speed.
	/// </summary>
	public void ChangeMaxSpeedForCurrentChapter(float speed)
	{
		maxSpeed = speed;
		PersistentData.SetFloat(MAX_SPEED_KEY + Game.CurrentChapter, speed);
	}

	/// <summary>
	/// Puts the camera over x at once (LevelManager sends it once it has placed the hero), then
	/// follows the hero, whose new place is saved.
	/// </summary>
	public void SetPosition(float x)
	{
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
		state = State.FOLLOW_HERO;
		SaveHero();
	}
}
