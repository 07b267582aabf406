// Stand-in for the Unity engine's Screen, Cursor, SystemInfo, Application and Debug, as on a desktop player (not the
// editor). The host sets the screen; OpenURL and Quit print what they would do; Debug prints to the console.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, Android = 11, LinuxPlayer = 13 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		public static float dpi { get; internal set; } = 96f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Desktop PC"; } }

		// Stable for this machine and user.
		public static string deviceUniqueIdentifier
		{
			get
			{
				using (var sha = System.Security.Cryptography.SHA1.Create())
				{
					byte[] h = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
					return BitConverter.ToString(h).Replace("-", "").ToLowerInvariant();
				}
			}
		}
	}

	public static class Application
	{
		internal static bool quitRequested;

		public static bool isEditor { get { return false; } }

		public static RuntimePlatform platform
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		// Saved data: the folder named by the UNITY_STANDIN_DATA environment variable, else ./savedata.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
				return Path.GetFullPath(string.IsNullOrEmpty(dir) ? "savedata" : dir);
			}
		}

		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }

		// Tells the scripts (OnApplicationQuit), saves PlayerPrefs and raises Host.QuitRequested; the host stops.
		public static void Quit()
		{
			if (quitRequested) return;
			quitRequested = true;
			Console.Out.WriteLine("Application.Quit");
			Engine.SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Write(string.Empty, message); }
		public static void Log(object message, Object context) { Write(string.Empty, message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception.GetType().Name + ": " + exception.Message); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }

		static void Write(string prefix, object message) { Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }
	}
}
