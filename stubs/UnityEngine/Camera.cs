// Stand-in for the Unity engine's Camera, with orthographic math only (the game is 2D): the camera looks along +z,
// x to the right and y up; orthographicSize is half the view's height in world units. Camera.main is the first
// enabled camera on an active object tagged "MainCamera".
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float? fixedAspect;

		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
					foreach (Camera c in go.GetComponents<Camera>()) if (c.enabled) return c;
				return null;
			}
		}

		// The part of the screen the camera draws to, in pixels.
		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		public float aspect
		{
			get { return fixedAspect ?? (pixelRect.height > 0 ? pixelRect.width / pixelRect.height : 1f); }
			set { fixedAspect = value; }
		}

		public void ResetAspect() { fixedAspect = null; }

		// World units per pixel.
		float Scale { get { float h = pixelRect.height; return h > 0 ? 2f * orthographicSize / h : 0f; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect r = pixelRect;
			Vector3 c = transform.position;
			float s = Scale, ax = aspect * r.height / Math.Max(r.width, 1f);
			return new Vector3(c.x + (p.x - r.x - r.width / 2f) * s * ax, c.y + (p.y - r.y - r.height / 2f) * s, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Rect r = pixelRect;
			Vector3 c = transform.position;
			float s = Scale, ax = aspect * r.height / Math.Max(r.width, 1f);
			if (s == 0f) return new Vector3(r.x, r.y, w.z - c.z);
			return new Vector3(r.x + r.width / 2f + (w.x - c.x) / (s * ax), r.y + r.height / 2f + (w.y - c.y) / s, w.z - c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return ScreenToWorldPoint(new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z));
		}

		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Rect r = pixelRect;
			Vector3 s = WorldToScreenPoint(w);
			return new Vector3(r.width > 0 ? (s.x - r.x) / r.width : 0f, r.height > 0 ? (s.y - r.y) / r.height : 0f, s.z);
		}

		// A ray from the near plane straight into the scene.
		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward);
		}
	}
}
