// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement): scenes are not files here; the host
// registers, by name, an action that builds a scene's objects in code (Host.RegisterScene). LoadScene takes effect at
// the start of the next frame; Single destroys every object that DontDestroyOnLoad does not keep.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	internal sealed class SceneData
	{
		public readonly string name;
		public bool loaded;
		public SceneData(string name) { this.name = name; }
	}

	public struct Scene
	{
		internal readonly SceneData data;
		internal Scene(SceneData data) { this.data = data; }

		public string name { get { return data?.name; } }
		public bool isLoaded { get { return data != null && data.loaded; } }
		public bool IsValid() { return data != null; }
	}

	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> registered = new Dictionary<string, Action>();
		internal static readonly List<SceneData> loaded = new List<SceneData>();
		internal static SceneData active, keptScene;
		static readonly List<KeyValuePair<string, LoadSceneMode>> pending = new List<KeyValuePair<string, LoadSceneMode>>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		static SceneManager() { Reset(); }

		// Forgets every scene; an empty untitled scene is the active one, as when the player starts.
		internal static void Reset()
		{
			loaded.Clear();
			pending.Clear();
			keptScene = new SceneData("DontDestroyOnLoad") { loaded = true };
			active = new SceneData("Untitled") { loaded = true };
			loaded.Add(active);
		}

		public static Scene GetSceneByName(string name) { return new Scene(loaded.Find(s => s.name == name)); }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode)); }

		// The scene's objects are destroyed at the end of this frame, as Destroy does.
		public static void UnloadSceneAsync(string sceneName)
		{
			SceneData d = loaded.Find(s => s.name == sceneName);
			if (d == null) { Debug.LogError("Scene to unload is invalid"); return; }
			foreach (GameObject root in Engine.objects.FindAll(go => go.tr.parent == null && go.sceneData == d && go.IsLive)) Object.Destroy(root);
			d.loaded = false;
			loaded.Remove(d);
			if (active == d) active = loaded.Count > 0 ? loaded[0] : new SceneData("Untitled") { loaded = true };
			if (!loaded.Contains(active)) loaded.Add(active);
		}

		// Start of a frame: performs the loads asked for during the previous one, in order.
		internal static void ProcessPending()
		{
			while (pending.Count > 0)
			{
				KeyValuePair<string, LoadSceneMode> p = pending[0];
				pending.RemoveAt(0);
				Load(p.Key, p.Value);
			}
		}

		static void Load(string name, LoadSceneMode mode)
		{
			SceneData scene = new SceneData(name) { loaded = true };
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in Engine.objects.ToArray())
					if (go.tr.parent == null && go.sceneData != keptScene && !go.destroyed) Engine.DestroyNow(go);
				foreach (SceneData s in loaded) s.loaded = false;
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
