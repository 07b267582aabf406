// Stand-in for the Unity engine's player (what would load the scenes and run the frames): the one entry point that
// example/ and tests/ use. Build scenes in code with RegisterScene, load one with SceneManager.LoadScene, then run
// frames; input is set between frames and read by the game during the next one.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		static bool focusSent;

		// Destroys every object (those kept by DontDestroyOnLoad too), forgets loaded scenes, resets time and input.
		public static void Reset()
		{
			foreach (GameObject go in Engine.objects.ToArray()) if (go.tr.parent == null && !go.destroyed) Engine.DestroyNow(go);
			Engine.objects.Clear();
			Engine.coroutines.Clear();
			Engine.pendingDestroy.Clear();
			Engine.buildScene = null;
			SceneManager.Reset();
			Time.Reset();
			Input.Reset();
			Application.quitRequested = false;
			GUI.labels.Clear();
			focusSent = false;
		}

		// `build` creates the scene's objects with new GameObject(..); they belong to that scene, and their Awake and
		// OnEnable run once the whole scene is built. A name with nothing registered loads an empty scene.
		public static void RegisterScene(string name, Action build) { SceneManager.registered[name] = build; }

		// One frame: pending scene loads, Start, FixedUpdate (fixed steps), Update, coroutines, LateUpdate,
		// engine updates (animation, audio, particles), OnGUI, end-of-frame coroutines, then the end-of-frame destroys.
		public static void Frame(float dt = 1f / 60f)
		{
			Input.BeginFrame();
			SceneManager.ProcessPending();
			Time.BeginFrame(dt);
			Engine.RunStarts();
			if (!focusSent) { focusSent = true; Engine.SendToAll("OnApplicationFocus", true); }

			Time.fixedAccumulator += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			for (int steps = 0; Time.fixedAccumulator >= Time.fixedDeltaTime && steps < 20; steps++)
			{
				Time.fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Engine.Broadcast("FixedUpdate");
			}
			Time.deltaTime = frameDelta;

			Engine.Broadcast("Update");
			Engine.StepCoroutines(false);
			Engine.Broadcast("LateUpdate");
			Engine.EngineUpdates(Time.deltaTime);
			GUI.labels.Clear();
			Engine.Broadcast("OnGUI");
			Engine.StepCoroutines(true);
			Engine.ProcessDestroys();
		}

		public static void Frames(int n, float dt = 1f / 60f) { for (int i = 0; i < n; i++) Frame(dt); }

		public static void RunFor(float seconds, float dt = 1f / 60f)
		{
			int n = (int)Math.Ceiling(seconds / dt - 1e-4);
			Frames(Math.Max(n, 1), dt);
		}

		// Turns an object (and its children) into a prefab asset: in no scene, not found, no life cycle.
		// Instantiate of it gives a live copy in the current scene.
		public static GameObject MakePrefab(GameObject go)
		{
			Engine.MakeAsset(go);
			return go;
		}

		// The texts that GUI.Label drew in the last frame's OnGUI calls.
		public static System.Collections.Generic.List<string> GuiLabels { get { return new System.Collections.Generic.List<string>(GUI.labels); } }

		// Set by Application.Quit.
		public static bool QuitRequested { get { return Application.quitRequested; } }

		#region Input for the next frames

		public static void SetMousePosition(Vector3 position) { Input.mouse = position; }
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void SetKey(KeyCode key, bool down) { if (down) Input.held.Add(key); else Input.held.Remove(key); }
		public static void TypeText(string text) { Input.typed += text; }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		// A virtual button by name ("joystick button 0"...).
		public static void SetButton(string name, bool down) { if (down) Input.buttons.Add(name); else Input.buttons.Remove(name); }

		// The touches of the next frame; Began/Moved become Stationary and Ended/Canceled vanish after one frame.
		public static void SetTouches(params Touch[] touches) { Input.hostTouches = new System.Collections.Generic.List<Touch>(touches ?? new Touch[0]); }

		public static void SetScreen(int width, int height, float dpi = 96f)
		{
			Screen.width = width;
			Screen.height = height;
			Screen.dpi = dpi;
		}

		#endregion
	}
}
