// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement): scenes are not files here; the host
// registers, by name, an action that builds a scene's objects in code (Host.RegisterScene). LoadScene takes effect at
// the start of the next frame; Single destroys every object that DontDestroyOnLoad does not keep.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	internal sealed class SceneData
	{
		static int lastHandle;
		public readonly string name;
		public readonly int handle = ++lastHandle;
		public bool loaded;
		public SceneData(string name) { this.name = name; }
	}

	public struct Scene : IEquatable<Scene>
	{
		internal readonly SceneData data;
		internal Scene(SceneData data) { this.data = data; }

		public string name { get { return data?.name; } }
		public bool isLoaded { get { return data != null && data.loaded; } }
		public int handle { get { return data != null ? data.handle : 0; } }
		public int buildIndex { get { return -1; } }
		public bool IsValid() { return data != null; }

		public GameObject[] GetRootGameObjects()
		{
			SceneData d = data;
			return Engine.objects.FindAll(go => go.tr.parent == null && go.sceneData == d && go.IsLive).ToArray();
		}

		public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
		public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
		public bool Equals(Scene o) { return data == o.data; }
		public override bool Equals(object o) { return o is Scene s && s.data == data; }
		public override int GetHashCode() { return handle; }
	}

	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> registered = new Dictionary<string, Action>();
		internal static readonly List<SceneData> loaded = new List<SceneData>();
		internal static SceneData active, keptScene;
		static readonly List<KeyValuePair<string, LoadSceneMode>> pending = new List<KeyValuePair<string, LoadSceneMode>>();
		static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;

		static SceneManager() { Reset(); }

		// Forgets every scene; an empty untitled scene is the active one, as when the player starts.
		internal static void Reset()
		{
			loaded.Clear();
			pending.Clear();
			pendingOps.Clear();
			keptScene = new SceneData("DontDestroyOnLoad") { loaded = true };
			active = new SceneData("Untitled") { loaded = true };
			loaded.Add(active);
		}

		public static int sceneCount { get { return loaded.Count; } }
		public static Scene GetActiveScene() { return new Scene(active); }
		public static Scene GetSceneAt(int index) { return new Scene(loaded[index]); }
		public static Scene GetSceneByName(string name) { return new Scene(loaded.Find(s => s.name == name)); }

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded || !loaded.Contains(scene.data)) return false;
			active = scene.data;
			return true;
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			AsyncOperation op = new AsyncOperation();
			pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
			pendingOps.Add(op);
			return op;
		}

		// The scene's objects are destroyed at the end of this frame, as Destroy does.
		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }

		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			AsyncOperation op = new AsyncOperation();
			SceneData d = scene.data;
			if (d == null || !loaded.Contains(d)) { Debug.LogError("Scene to unload is invalid"); op.isDone = true; return op; }
			foreach (GameObject root in scene.GetRootGameObjects()) Object.Destroy(root);
			d.loaded = false;
			loaded.Remove(d);
			if (active == d) active = loaded.Count > 0 ? loaded[0] : new SceneData("Untitled") { loaded = true };
			if (!loaded.Contains(active)) loaded.Add(active);
			sceneUnloaded?.Invoke(scene);
			op.isDone = true;
			return op;
		}

		// Start of a frame: performs the loads asked for during the previous one, in order.
		internal static void ProcessPending()
		{
			while (pending.Count > 0)
			{
				KeyValuePair<string, LoadSceneMode> p = pending[0];
				AsyncOperation op = pendingOps[0];
				pending.RemoveAt(0);
				pendingOps.RemoveAt(0);
				Load(p.Key, p.Value);
				op.isDone = true;
			}
		}

		static void Load(string name, LoadSceneMode mode)
		{
			SceneData scene = new SceneData(name) { loaded = true };
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in Engine.objects.ToArray())
					if (go.tr.parent == null && go.sceneData != keptScene && !go.destroyed) Engine.DestroyNow(go);
				foreach (SceneData s in loaded) { s.loaded = false; sceneUnloaded?.Invoke(new Scene(s)); }
				loaded.Clear();
				active = scene;
			}
			loaded.Add(scene);

			Engine.buildScene = scene;
			try { if (registered.TryGetValue(name, out Action build)) build?.Invoke(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { Engine.buildScene = null; }

			// Now the scene's objects wake (all roots are visited, in case the build parented one elsewhere).
			foreach (GameObject go in Engine.objects.ToArray()) if (go.tr.parent == null && go.IsLive) Engine.RefreshTree(go);
			sceneLoaded?.Invoke(new Scene(scene), mode);
		}
	}
}

namespace UnityEngine
{
	// Progress of a scene load/unload or an asset unload; can be yielded from a coroutine.
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}
}
