// Stand-in for the Unity engine's Time and Input (with KeyCode, Touch and TouchPhase). Time advances by the delta the
// host gives each frame (realtimeSinceStartup too, so runs are repeatable). Input is what the host set between frames;
// Down/Up compare this frame with the previous one, inputString holds the text typed since the last frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static float fixedAccumulator;

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
			deltaTime = Math.Min(dt, maximumDeltaTime) * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			deltaTime = time = unscaledDeltaTime = unscaledTime = realtimeSinceStartup = fixedTime = fixedAccumulator = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }

		public Touch(int fingerId, Vector2 position, TouchPhase phase) : this()
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
			tapCount = 1;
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
		internal static bool joystickSeen;
		static Touch[] frameTouches = new Touch[0];
		static Dictionary<string, KeyCode> keyNames;

		internal static void BeginFrame()
		{
			before = now;
			now = new HashSet<KeyCode>(held);
			buttonsBefore = buttonsNow;
			buttonsNow = new HashSet<string>(buttons);
			inputString = typed;
			typed = string.Empty;
			frameTouches = hostTouches.ToArray();
			for (int i = 0; i < frameTouches.Length; i++) frameTouches[i].deltaTime = Time.unscaledDeltaTime;
			hostTouches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < hostTouches.Count; i++)
			{
				Touch t = hostTouches[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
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
			joystickSeen = false;
		}

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool mousePresent { get { return true; } }
		public static string inputString { get; private set; } = string.Empty;
		public static bool anyKey { get { return now.Count > 0; } }
		public static bool anyKeyDown { get { foreach (KeyCode k in now) if (!before.Contains(k)) return true; return false; } }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static bool GetKey(KeyCode key) { return now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && before.Contains(key); }
		public static bool GetKey(string name) { return TryKey(name, out KeyCode k) && GetKey(k); }
		public static bool GetKeyDown(string name) { return TryKey(name, out KeyCode k) && GetKeyDown(k); }
		public static bool GetKeyUp(string name) { return TryKey(name, out KeyCode k) && GetKeyUp(k); }

		public static bool GetButton(string name) { return buttonsNow.Contains(name); }
		public static bool GetButtonDown(string name) { return buttonsNow.Contains(name) && !buttonsBefore.Contains(name); }
		public static bool GetButtonUp(string name) { return !buttonsNow.Contains(name) && buttonsBefore.Contains(name); }
		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
		public static float GetAxisRaw(string name) { return GetAxis(name); }

		// A joystick counts as connected once the host has used one.
		public static string[] GetJoystickNames()
		{
			foreach (KeyCode k in held) if (k >= KeyCode.JoystickButton0) return new[] { "Controller" };
			return joystickSeen ? new[] { "Controller" } : new string[0];
		}

		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
		public static Touch GetTouch(int index) { return frameTouches[index]; }

		// The engine's key names: "a", "1", "space", "up", "left shift", "mouse 0", "joystick button 0", "[1]", "f1"...
		internal static bool TryKey(string name, out KeyCode key)
		{
			if (keyNames == null)
			{
				keyNames = new Dictionary<string, KeyCode>();
				foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) keyNames[KeyName(k)] = k;
			}
			return keyNames.TryGetValue(name ?? string.Empty, out key);
		}

		static string KeyName(KeyCode k)
		{
			if (k >= KeyCode.A && k <= KeyCode.Z || k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return ((char)k).ToString();
			if (k >= KeyCode.Keypad0 && k <= KeyCode.Keypad9) return "[" + (k - KeyCode.Keypad0) + "]";
			if (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6) return "mouse " + (k - KeyCode.Mouse0);
			if (k >= KeyCode.JoystickButton0 && k <= KeyCode.JoystickButton19) return "joystick button " + (k - KeyCode.JoystickButton0);
			switch (k)
			{
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightShift: return "right shift";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.RightControl: return "right ctrl";
				case KeyCode.LeftAlt: return "left alt";
				case KeyCode.RightAlt: return "right alt";
				case KeyCode.PageUp: return "page up";
				case KeyCode.PageDown: return "page down";
				case KeyCode.KeypadEnter: return "enter";
				default: return k.ToString().ToLowerInvariant();
			}
		}
	}

	// Key codes with the engine's numbers.
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313, Help = 315, Print = 316,
		SysReq = 317, Break = 318, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
		JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
		JoystickButton18, JoystickButton19
	}
}
