// Stand-in for the Unity engine's GameObject: a named, tagged node that carries a Transform and components.
// Find works by name or path ("camera/dialog" matches the end of an object's full path, "/level/doors" is anchored at a
// root) over the active objects of the loaded scenes; SetActive runs OnEnable/OnDisable (and a first Awake).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool active = true;
		internal bool isAsset;
		internal SceneData sceneData;
		string tagName = "Untagged";

		public GameObject(string name) : this(name, null) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			tr = new Transform { go = this };
			this.components.Add(tr);
			Engine.Register(this);
			if (components != null) foreach (Type t in components) AddComponent(t);
		}

		// An empty shell for Instantiate: not registered, no transform yet.
		internal GameObject(bool shell) { }

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
		public Scene scene { get { return new Scene(transform.root.gameObject.sceneData); } }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }

		// Objects that are in a scene and not destroyed (prefab assets are not).
		internal bool IsLive { get { return !destroyed && !isAsset; } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.RefreshTree(this);
		}

		#region Components

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return tr;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Engine.Refresh(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			List<Component> found = new List<Component>();
			AddOfType(this, typeof(T), found);
			return Cast<T>(found);
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public Component[] GetComponentsInChildren(Type type) { return Cast<Component>(InChildren(type, false)); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(InChildren(typeof(T), includeInactive)); }

		// The first component of the type on this object or on its nearest parent that has one.
		public T GetComponentInParent<T>()
		{
			for (Transform t = tr; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		// Components of the type on this object, then (depth first) on its children.
		List<Component> InChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectDown(this, type, includeInactive, found);
			return found;
		}

		static void CollectDown(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			AddOfType(go, type, found);
			foreach (Transform child in go.tr.children) CollectDown(child.gameObject, type, includeInactive, found);
		}

		static void AddOfType(GameObject go, Type type, List<Component> found)
		{
			foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
		}

		static T[] Cast<T>(List<Component> list)
		{
			T[] arr = new T[list.Count];
			for (int i = 0; i < arr.Length; i++) arr[i] = (T)(object)list[i];
			return arr;
		}

		#endregion

		#region Messages

		// Both log an error when no script had the method, as the engine does by default.
		public void SendMessage(string methodName, object value)
		{
			if (!Engine.Send(this, methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName)
		{
			bool any = false;
			foreach (Transform t in GetComponentsInChildren<Transform>()) any |= Engine.Send(t.gameObject, methodName, null);
			if (!any) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		#endregion

		#region Find

		// An active object by name or by the end of its path; a leading '/' anchors the path at a root.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.IsLive && go.activeInHierarchy && PathMatches(go, name)) return go;
			return null;
		}

		internal static bool PathMatches(GameObject go, string path)
		{
			string[] parts = path.Trim('/').Split('/');
			Transform t = go.tr;
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || t.gameObject.name != parts[i]) return false;
			return !path.StartsWith("/") || t == null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.FindAll(go => go.IsLive && go.activeInHierarchy && go.tagName == tag).ToArray();
		}

		#endregion
	}
}
