// Stand-in for the Unity engine's Object: the base of everything the engine owns (game objects, components, assets).
// Holds the name and instance id, makes a destroyed object compare equal to null (and false in `if (obj)`), and offers
// the static Destroy / Instantiate / FindObject(s)OfType / DontDestroyOnLoad that scripts call.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		int id = ++lastId;
		string objectName = string.Empty;
		internal bool destroyed;

		// Components share their game object's name, as in the engine.
		public string name
		{
			get { return this is Component c && c.go != null ? c.go.name : objectName; }
			set { if (this is Component c && c.go != null) c.go.name = value; else objectName = value ?? string.Empty; }
		}

		public int GetInstanceID() { return id; }

		// Hook run on each copy that Instantiate makes (after fields are copied and remapped): lets a type deep-copy
		// internal state that a plain field copy would share with the original.
		internal virtual void OnCloned() { }

		internal Object ShallowCopy()
		{
			Object o = (Object)MemberwiseClone();
			o.id = ++lastId;
			o.destroyed = false;
			return o;
		}

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override int GetHashCode() { return GetInstanceID(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		#region Destroy

		// Removal happens at the end of the frame (or t seconds later).
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null)) return;
			Engine.pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
		}

		// Moves the object's root into the scene that single scene loads keep.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null || go.isAsset) return;
			go.transform.root.gameObject.sceneData = SceneManager.keptScene;
		}

		#endregion

		#region Instantiate

		public static Object Instantiate(Object original) { return Engine.Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		#endregion

		#region Find

		// Objects of the type on active game objects of the loaded scenes (never assets); the array's element type is the
		// asked type, so `FindObjectsOfType(typeof(X)) as X[]` works.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Engine.FindAll(type, true);
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			List<Object> found = Engine.FindAll(type, false);
			return found.Count > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		#endregion
	}
}
