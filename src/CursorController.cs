using UnityEngine;

/// <summary>
/// The game's own cursor (the system one is hidden on PC): it follows the mouse, shows its renderer
/// unless hidden, and marks clicks with a fading Pointer where it is.
/// </summary>
public class CursorController : MonoBehaviour
{
	public static CursorController Instance { get; private set; }

	/// <summary>
	/// The click mark sits this far in front of the cursor, and grows by this much on a double tap.
	/// </summary>
	public float pointerZOffset = -1f;
	public float doubleTapScale = 1.5f;

	private Vector3 lastMousePos;
	private Vector3 lastCameraPos;

	public Vector2 Position2D
	{
		get { return transform.position; }
		set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
	}

	void Awake()
	{
		Instance = this;
		lastMousePos = Input.mousePosition;
		SwitchCursor(CursorType.NORMAL);
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// With the mouse, the cursor stays under it, also while the camera moves.
	/// </summary>
	void LateUpdate()
	{
		if (Camera.main == null || !Game.IsUsingMouse)
		{
			return;
		}

		if (lastMousePos != Input.mousePosition || lastCameraPos != Camera.main.transform.position)
		{
			Position2D = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		lastMousePos = Input.mousePosition;
		lastCameraPos = Camera.main.transform.position;
	}

	/// <summary>
	/// Shows the cursor again, unless a video is being recorded.
	/// </summary>
	public void Show()
	{
		if (!Game.VIDEO_RECORDING_BUILD)
		{
			SwitchCursor(CursorType.NORMAL);
		}
	}

	public void SwitchCursor(CursorType newType)
	{
		Renderer ren = GetComponent<Renderer>();
		if (ren != null)
		{
			ren.enabled = newType != CursorType.HIDDEN;
		}
	}

	/// <summary>
	/// Puts a fading click mark where the cursor is, bigger on a double tap. The clicked object (null
	/// for a click on nothing) does not change the mark.
	/// </summary>
	public void Click(ClickableObject clicked, bool doubleTapped)
	{
		GameObject mark = new GameObject("pointer");
		mark.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + pointerZOffset);
		// The Pointer reads its renderer's material when it wakes, so the renderer comes first.
		mark.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Transparent"));
		mark.AddComponent<Pointer>();

		if (doubleTapped)
		{
			mark.transform.localScale = mark.transform.localScale * doubleTapScale;
		}
	}
}
