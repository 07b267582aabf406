// Stand-in for the Unity engine's Time and Input (with KeyCode, Touch and TouchPhase). Time advances by the delta the
// host gives each frame (at most a third of a second), so runs are repeatable. Input is what the host set between frames;
// Down/Up compare this frame with the previous one, inputString holds the text typed since the last frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		const float MaximumDeltaTime = 0.3333333f;

		public static float deltaTime { get; internal set; }
		public static float time { get; private set; }
		/// <summary>
		/// Always 0.02 and read-only in this stub, unlike the engine, where fixedDeltaTime can be
		/// set (0.02 is its default).
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static int frameCount { get; private set; }
		internal static float fixedAccumulator;

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			deltaTime = Math.Min(dt, MaximumDeltaTime);
			time += deltaTime;
		}

		internal static void Reset()
		{
			deltaTime = time = fixedAccumulator = 0f;
			frameCount = 0;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }

		public Touch(int fingerId, Vector2 position, TouchPhase phase) : this()
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
		}
	}

	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		internal static HashSet<string> buttons = new HashSet<string>(), buttonsNow = new HashSet<string>(), buttonsBefore = new HashSet<string>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Vector3 mouse;
		internal static string typed = string.Empty;
		internal static List<Touch> hostTouches = new List<Touch>();
		static Touch[] frameTouches = new Touch[0];

		internal static void BeginFrame()
		{
			before = now;
			now = new HashSet<KeyCode>(held);
			buttonsBefore = buttonsNow;
			buttonsNow = new HashSet<string>(buttons);
			inputString = typed;
			typed = string.Empty;
			frameTouches = hostTouches.ToArray();
			hostTouches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < hostTouches.Count; i++)
			{
				Touch t = hostTouches[i];
				t.phase = TouchPhase.Stationary;
				hostTouches[i] = t;
			}
		}

		internal static void Reset()
		{
			held.Clear(); now.Clear(); before.Clear();
			buttons.Clear(); buttonsNow.Clear(); buttonsBefore.Clear();
			axes.Clear();
			hostTouches.Clear();
			frameTouches = new Touch[0];
			mouse = Vector3.zero;
			typed = inputString = string.Empty;
		}

		public static Vector3 mousePosition { get { return mouse; } }
		public static string inputString { get; private set; } = string.Empty;

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static bool GetKey(KeyCode key) { return now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && before.Contains(key); }

		/// <summary>
		/// A button name the host never set gives false here, where the engine throws an
		/// ArgumentException for a button not set up in its input settings.
		/// </summary>
		public static bool GetButton(string name) { return buttonsNow.Contains(name); }
		public static bool GetButtonDown(string name) { return buttonsNow.Contains(name) && !buttonsBefore.Contains(name); }
		/// <summary>
		/// An unknown axis gives 0 in this stub, while the engine throws for an axis not set up.
		/// </summary>
		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }

		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
	}

	// Key codes with the engine's numbers: those the scripts read (mouse buttons follow Mouse0).
	public enum KeyCode { Escape = 27, Space = 32, Mouse0 = 323 }
}
