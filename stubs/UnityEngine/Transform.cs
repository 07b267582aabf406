// Stand-in for the Unity engine's Transform: the place of a game object in the hierarchy and in the world.
// World position = parent's position + parent's lossy scale * local position (rotation is stored and composed, but
// does not move children: the game is flat 2D). Enumerating a transform gives its children.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTr;
		internal List<Transform> children = new List<Transform>();
		Vector3 localPos, localScl = Vector3.one;
		Quaternion localRot = Quaternion.identity;

		internal Transform() { }

		public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentTr) if (t == p) return true; return false; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentTr || (p != null && p.IsChildOf(this))) return;
			// A child put under a prefab asset becomes part of the asset, not a live object of the scene.
			if (p != null && p.go.isAsset && !go.isAsset) Engine.MakeAsset(go);
			Vector3 pos = position, scl = lossyScale;
			Quaternion rot = rotation;
			if (parentTr != null)
			{
				parentTr.children.Remove(this);
				// A detached object stays in the scene of its former root.
				if (p == null) go.sceneData = parentTr.root.go.sceneData;
			}
			parentTr = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
			}
			Engine.RefreshTree(go);
		}

		// Finds a descendant by relative path ("a/b"); a leading '/' looks from the scene roots instead.
		public Transform Find(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			IEnumerable<Transform> level = children;
			if (path.StartsWith("/")) level = Engine.objects.FindAll(g => g.tr.parentTr == null && g.IsLive).ConvertAll(g => g.tr);
			Transform found = null;
			foreach (string part in parts)
			{
				found = null;
				foreach (Transform t in level) if (t.go.name == part) { found = t; break; }
				if (found == null) return null;
				level = found.children;
			}
			return found;
		}

		#region Position, rotation, scale

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 lossyScale { get { return parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl); } }

		public Vector3 position
		{
			get { return parentTr == null ? localPos : parentTr.position + Vector3.Scale(parentTr.lossyScale, localPos); }
			set { localPos = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTr == null ? localRot : parentTr.rotation * localRot; }
			set { localRot = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 d = p - position, s = lossyScale;
			return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		#endregion
	}
}
