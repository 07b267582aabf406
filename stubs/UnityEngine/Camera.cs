// Stand-in for the Unity engine's Camera, with orthographic math only (the game is 2D): the camera looks along +z,
// x to the right and y up; orthographicSize is half the view's height in world units. Camera.main is the first
// enabled camera on an active object tagged "MainCamera".
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		const float NearClipPlane = 0.3f;

		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public int cullingMask { get; set; } = -1;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
					foreach (Camera c in go.GetComponents<Camera>()) if (c.enabled) return c;
				return null;
			}
		}

		// The camera draws to the whole screen.
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
		public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		// World units per pixel.
		float Scale { get { return Screen.height > 0 ? 2f * orthographicSize / Screen.height : 0f; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float s = Scale;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * s, c.y + (p.y - Screen.height / 2f) * s, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			float s = Scale;
			if (s == 0f) return new Vector3(0f, 0f, w.z - c.z);
			return new Vector3(Screen.width / 2f + (w.x - c.x) / s, Screen.height / 2f + (w.y - c.y) / s, w.z - c.z);
		}

		// A ray from the near plane straight into the scene.
		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, NearClipPlane)), Vector3.forward);
		}
	}
}
