/*
 * Turns the state of mouse button 0 into click, double-tap and look events for registered
 * listeners, through a small state machine stepped once per frame from Update. Each frame takes at
 * most one transition, then checks Escape, which saves progress and returns to a menu scene
 * through DoBack.
 */
using UnityEngine;

public sealed class InputController : MonoBehaviour {
	/// <summary>
	/// A release followed by a new press within this many seconds counts as a double tap; otherwise
	/// a single click fires once the timer passes it.
	/// </summary>
	private static float DOUBLE_TAP_LIMIT = 0.12f;
	/// <summary>
	/// A held press becomes a look once it moves more than this many pixels from where it began or
	/// lasts longer than LOOK_THRESHOLD_TIME seconds.
	/// </summary>
	private static float LOOK_THRESHOLD_PIXELS = 40;
	private static float LOOK_THRESHOLD_TIME = 1f;

	public delegate void Click(Vector2 position, bool doubleTapped);
	public delegate void Look(Vector2 position);
	public delegate void Scroll(Vector2 delta);
	
	private enum State {
		None,
		FingerDown,
		WaitForDoubleTap,
		DoubleTapped,
		Looking
	}
	
	private State state = State.None;
	
	/// <summary>
	/// Seconds since the last press or release; it is reset at both, so one value serves the look
	/// and double-tap checks.
	/// </summary>
	private float timer;
	private Vector2 startPos, curPos;

	private Click clickCallbacks;
	private Look lookCallbacks;
	private Scroll scrollCallbacks;

	public void AddClickListener(Click callback) {
		clickCallbacks += callback;
	}

	public void AddLookListener(Look callback) {
		lookCallbacks += callback;
	}

	public void AddScrollListener(Scroll callback) {
		scrollCallbacks += callback;
	}

	public void RemoveClickListener(Click callback) {
		clickCallbacks -= callback;
	}

	public void RemoveLookListener(Look callback) {
		lookCallbacks -= callback;
	}

	public void RemoveScrollListener(Scroll callback) {
		scrollCallbacks -= callback;
	}
	
	// Used by the console
	public void ConsoleCallClickCallbacks(Vector2 pos, bool doubleTapped) {
		clickCallbacks(pos, doubleTapped);
	}

	public void OnDestroy() {
		clickCallbacks = null;
		lookCallbacks = null;
		scrollCallbacks = null;
	}

	public void Update() {
		// Handle mouse and touch input
		HandlePCAndTouchInput();
	}

	private void HandlePCAndTouchInput() {
		timer += Time.deltaTime;
		curPos = Input.mousePosition;
		bool didInput = false;

		if (Input.GetMouseButton(0) && state == State.None) { // Nothing to FingerDown
			timer = 0f;
			state = State.FingerDown;
			startPos = curPos;
			didInput = true;
		} else if (Input.GetMouseButton(0) && state == State.FingerDown && ((curPos - startPos).magnitude > LOOK_THRESHOLD_PIXELS || timer > LOOK_THRESHOLD_TIME)) { // FingerDown to Looking
			state = State.Looking;
		} else if (!Input.GetMouseButton(0) && state == State.Looking) { // Looking to nothing
			state = State.None;
		} else if (!Input.GetMouseButton(0) && state == State.FingerDown) { // FingerDown to WaitForDoubleTap
			timer = 0.0f;
			state = State.WaitForDoubleTap;
		} else if (!Input.GetMouseButton(0) && state == State.DoubleTapped) {			
			state = State.None;
		} else if (Input.GetMouseButton(0) && state == State.WaitForDoubleTap) { // WaitForDoubleTap to DoubleTapped
			state = State.DoubleTapped;
			clickCallbacks(curPos, true);
		} else if (state == State.Looking) {
			// Reached only while the button is held, because a release in Looking is taken by an
			// earlier branch; the frame that enters Looking sends no look event.
			lookCallbacks(curPos);
		} else if (state == State.WaitForDoubleTap && timer > DOUBLE_TAP_LIMIT) { // Check if WaitForDoubleTap to None
			// Example: on release the timer resets to 0; with no new press, the first frame where
			// it exceeds 0.12 s reports a single click at startPos, where the press began.
			state = State.None;
			clickCallbacks(startPos, false);
		}

		// Keyboard support
		if (Input.GetKeyDown(KeyCode.Escape)) {
			DoBack();
			didInput = true;
		}

		// Track method of interaction
		if (didInput) {
			// Only a new press or Escape sets didInput; any active touch marks the interaction as
			// touch, otherwise as mouse.
			Game.CurrentUserInteraction = Input.touchCount == 0 ? UserInteractionType.MOUSE : UserInteractionType.TOUCH;
		}
	}

	/// <summary>
	/// Saves the hero, the camera's hero state and every TriggerTimer under the level object, and
	/// stops music. It then stores the scene to return to under "MenuScene" and loads game_start. A
	/// given menuScene wins; otherwise the chapter selection type picks a fixed scene or the
	/// chapters scene of the current chapter's episode.
	/// </summary>
	public void DoBack(string menuScene = null) {
		if (Camera.main == null) {
			Debug.LogError("Error: Missing Camera. (" + GetType() + ")");
			return; // camera not found
		}
		GameObject hero = GameObject.Find("hero");
		hero.GetComponent<HeroController>().Quit();
		hero.GetComponent<HeroController>().Save();
		Camera.main.GetComponent<CameraController>().SaveHero();
		Camera.main.GetComponent<MusicController>().StopMusic(string.Empty);
		TriggerTimer[] tTimers = GameObject.Find("level").GetComponentsInChildren<TriggerTimer>();
		foreach (TriggerTimer t in tTimers) {
			t.SaveAndStop();
		}
		
		int chapter = PersistentData.GetInt(PersistentData.CURRENT_CHAPTER);
		string returnScene = string.Empty;
		if (menuScene != null) {
			returnScene = menuScene;
		} else {
			if (Game.CHAPTER_SELECTION_TYPE == ChapterSelectionType.MERGED) {
				returnScene = Game.MERGED_CHAPTERS_SCENE;
			} else if (Game.CHAPTER_SELECTION_TYPE == ChapterSelectionType.PC) {
				returnScene = Game.PC_CHAPTERS_SCENE;
			} else {
				returnScene = Game.episodes[Game.GetEpisode(chapter)].chaptersScene;
			}
		}
		PersistentData.SetString("MenuScene", returnScene);
		Camera.main.GetComponent<LevelManager>().LoadNewLevel("game_start", false);
	}
}
