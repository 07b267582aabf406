// Stand-in for the Unity engine's player loop (internal; Host drives it): the list of live game objects, the life
// cycle messages found by reflection (any access level, the most derived declaration), coroutines, end of frame
// destruction and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static SceneData buildScene;
		static bool inEndOfFrame;
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static void Register(GameObject go)
		{
			go.sceneData = buildScene ?? SceneManager.active;
			objects.Add(go);
		}

		#region Life cycle

		// Brings a component's Awake/OnEnable/OnDisable in line with its object's state. While a scene is being built
		// nothing is called: the scene's Awakes run once all its objects exist.
		internal static void Refresh(Component c)
		{
			if (c.destroyed || buildScene != null || c.go == null) return;
			bool active = c.go.IsLive && c.go.activeInHierarchy;
			if (active && !c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
				if (c.destroyed) return;
				active = c.go.IsLive && c.go.activeInHierarchy;
			}
			bool want = active && (!(c is Behaviour b) || b.enabled);
			if (want && !c.live) { c.live = true; Call(c, "OnEnable"); }
			else if (!want && c.live)
			{
				c.live = false;
				Call(c, "OnDisable");
				// Coroutines end with the object's deactivation (not with a disabled script).
				if (!active) StopCoroutines(c as MonoBehaviour);
			}
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) Refresh(c);
			foreach (Transform t in go.tr.children.ToArray()) RefreshTree(t.go);
		}

		// Components of the live objects, in object creation order (a snapshot: safe to change while iterating).
		internal static List<Component> AllComponents()
		{
			List<Component> all = new List<Component>();
			foreach (GameObject go in objects.ToArray()) if (go.IsLive) all.AddRange(go.components);
			return all;
		}

		internal static void RunStarts()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				List<Component> due = AllComponents().FindAll(c => c.live && !c.started);
				if (due.Count == 0) return;
				foreach (Component c in due)
				{
					if (!c.live || c.started || c.destroyed) continue;
					c.started = true;
					if (Call(c, "Start") is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
				}
			}
		}

		// Calls Update, LateUpdate... on every started, enabled component of an active object.
		internal static void Broadcast(string message)
		{
			foreach (Component c in AllComponents())
				if (c.live && c.started && !c.destroyed) Call(c, message);
		}

		internal static void EngineUpdates(float dt)
		{
			foreach (Component c in AllComponents())
			{
				if (c.destroyed || !c.go.activeInHierarchy || (c is Behaviour b && !b.enabled)) continue;
				try { c.EngineUpdate(dt); }
				catch (Exception e) { Debug.LogException(e, c); }
			}
		}

		#endregion

		#region Messages

		// The most derived method of that name (any access level), preferring one that takes an argument when one is
		// given. Looked up below Component only, so engine members are never taken for messages.
		static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			var key = (type, name, withArg);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name != name || m.IsAbstract || m.ContainsGenericParameters) continue;
					int n = m.GetParameters().Length;
					if (n > 1) continue;
					if (found == null || (n == 1) == withArg) found = m;
				}
			}
			methods[key] = found;
			return found;
		}

		static object Call(Component c, string message, object arg = null)
		{
			MethodInfo m = FindMethod(c.GetType(), message, arg != null);
			return m == null ? null : Invoke(m, c, arg);
		}

		static object Invoke(MethodInfo m, object target, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
			catch (ArgumentException e) { Debug.LogError(m.Name + ": wrong argument (" + e.Message + ")"); }
			return null;
		}

		// SendMessage: calls the method on every script of the object; true when at least one had it.
		internal static bool Send(GameObject go, string message, object arg)
		{
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = FindMethod(c.GetType(), message, arg != null);
				if (m == null) continue;
				any = true;
				Invoke(m, c, arg);
			}
			return any;
		}

		// Sends a message to every script of the live objects (OnApplicationQuit, OnApplicationFocus...).
		internal static void SendToAll(string message, object arg = null)
		{
			foreach (Component c in AllComponents()) if (c is MonoBehaviour && c.awoken && !c.destroyed) Call(c, message, arg);
		}

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Resume(co);
			return co;
		}

		// Ends the coroutines of a script.
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			if (owner is null) return;
			foreach (Coroutine co in coroutines) if (co.owner == (object)owner) co.done = true;
		}

		// Runs the coroutine up to its next yield and records what it waits for.
		static void Resume(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, co.owner); co.done = true; return; }
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count > 0) continue;
					// Finished: whoever yielded this coroutine goes on at once, as in the engine.
					co.done = true;
					foreach (Coroutine waiter in coroutines.ToArray()) if (waiter.waitFor == co && !waiter.done) Resume(waiter);
					return;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is Coroutine other && other.done) continue;
				co.waitFor = y;
				co.waitFrame = Time.frameCount;
				co.waitStartedAtEndOfFrame = inEndOfFrame;
				co.until = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
				return;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			switch (co.waitFor)
			{
				case WaitForEndOfFrame _: return endOfFrame && (co.waitFrame < Time.frameCount || !co.waitStartedAtEndOfFrame);
				case WaitForSeconds _: return !endOfFrame && co.waitFrame < Time.frameCount && Time.time >= co.until;
				case Coroutine other: return !endOfFrame && other.done;
				default: return !endOfFrame && co.waitFrame < Time.frameCount;
			}
		}

		internal static void StepCoroutines(bool endOfFrame)
		{
			inEndOfFrame = endOfFrame;
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (Ready(co, endOfFrame)) Resume(co);
			}
			coroutines.RemoveAll(co => co.done);
			inEndOfFrame = false;
		}

		#endregion

		#region Destroy

		internal static void ProcessDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				List<KeyValuePair<Object, float>> due = pendingDestroy.FindAll(p => p.Value <= Time.time);
				if (due.Count == 0) return;
				pendingDestroy.RemoveAll(p => p.Value <= Time.time);
				foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead."); return; }
			if (obj is Component comp)
			{
				EndComponent(comp, true, true);
				comp.go.components.Remove(comp);
				return;
			}
			if (!(obj is GameObject root)) { obj.destroyed = true; return; }

			// The whole subtree: every OnDisable, then every OnDestroy, then it is gone.
			List<GameObject> tree = new List<GameObject>();
			CollectTree(root, tree);
			foreach (GameObject go in tree) foreach (Component c in go.components.ToArray()) EndComponent(c, true, false);
			foreach (GameObject go in tree) foreach (Component c in go.components.ToArray()) EndComponent(c, false, true);
			if (root.tr.parentTr != null) root.tr.parentTr.children.Remove(root.tr);
			foreach (GameObject go in tree) go.destroyed = true;
			objects.RemoveAll(g => g.destroyed);
		}

		static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform t in go.tr.children.ToArray()) CollectTree(t.go, tree);
		}

		static void EndComponent(Component c, bool disable, bool destroy)
		{
			if (c.destroyed) return;
			if (disable && c.live) { c.live = false; Call(c, "OnDisable"); }
			if (!destroy) return;
			if (c.awoken) Call(c, "OnDestroy");
			c.destroyed = true;
			StopCoroutines(c as MonoBehaviour);
		}

		#endregion

		#region Find and Instantiate

		internal static List<Object> FindAll(Type type, bool all)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.IsLive || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				else foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
				if (!all && found.Count > 0) break;
			}
			return found;
		}

		// Instantiate: a deep copy of the game object (children, components and their field values). Fields that point
		// into the copied hierarchy are pointed at the copies; arrays and lists are copied, not shared.
		internal static Object Clone(Object original)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src == null)
			{
				Object asset = original.ShallowCopy();
				asset.name = original.name + "(Clone)";
				asset.OnCloned();
				return asset;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject copy = CopyTree(src, map, made);
			copy.name = src.name + "(Clone)";
			foreach (Object o in map.Values) if (o is Component c && !(c is Transform)) RemapFields(c, map);
			foreach (Object o in map.Values) if (o is Component c) c.OnCloned();

			SceneData scene = buildScene ?? SceneManager.active;
			foreach (GameObject g in made) { g.sceneData = scene; objects.Add(g); }
			Transform t = copy.tr;
			t.position = src.tr.position;
			t.rotation = src.tr.rotation;
			RefreshTree(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(true) { name = src.name, layer = src.layer, tag = src.tag, active = src.active };
			map[src] = go;
			made.Add(go);
			foreach (Component c in src.components)
			{
				Component cc;
				if (c is Transform t)
				{
					Transform nt = new Transform { localPosition = t.localPosition, localRotation = t.localRotation, localScale = t.localScale };
					go.tr = nt;
					cc = nt;
				}
				else
				{
					cc = (Component)c.ShallowCopy();
					cc.awoken = cc.started = cc.live = false;
				}
				cc.go = go;
				go.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in src.tr.children)
			{
				GameObject cgo = CopyTree(child.go, map, made);
				cgo.tr.parentTr = go.tr;
				go.tr.children.Add(cgo.tr);
			}
			return go;
		}

		static void RemapFields(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsLiteral) continue;
					object v = f.GetValue(c);
					if (v is Object o) { if (map.TryGetValue(o, out Object n)) f.SetValue(c, n); }
					else if (v is Array arr && arr.Rank == 1)
					{
						Array a = (Array)arr.Clone();
						for (int i = 0; i < a.Length; i++) if (a.GetValue(i) is Object e && map.TryGetValue(e, out Object n)) a.SetValue(n, i);
						f.SetValue(c, a);
					}
					else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						IList l = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in list) l.Add(e is Object eo && map.TryGetValue(eo, out Object n) ? n : e);
						f.SetValue(c, l);
					}
				}
			}
		}

		#endregion

		// Turns a live object (with its children) into an asset: out of every scene, no more life cycle.
		internal static void MakeAsset(GameObject go)
		{
			if (go.tr.parentTr != null) { go.tr.parentTr.children.Remove(go.tr); go.tr.parentTr = null; }
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			foreach (GameObject g in tree)
			{
				g.isAsset = true;
				g.sceneData = null;
				foreach (Component c in g.components) { StopCoroutines(c as MonoBehaviour); c.awoken = c.started = c.live = false; }
			}
			objects.RemoveAll(g => g.isAsset);
		}
	}
}
