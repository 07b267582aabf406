using UnityEngine;

/// <summary>
/// The game's own cursor (the system one is hidden on PC): it follows the mouse, shows the look of
/// its cursor type on its renderer, and marks clicks with a fading Pointer where it is.
/// </summary>
public class CursorController : MonoBehaviour
{
	public static CursorController Instance { get; private set; }

	/// <summary>
	/// The texture of each cursor type, by the type's value; HIDDEN needs none.
	/// </summary>
	public Texture[] cursorTextures;
	/// <summary>
	/// Copied for every click mark; it needs a Renderer and a Pointer. Without it a plain mark is made.
	/// </summary>
	public GameObject pointerPrefab;
	/// <summary>
	/// The click mark sits this far in front of the cursor, and grows by this much on a double tap.
	/// </summary>
	public float pointerZOffset = -1f;
	public float doubleTapScale = 1.5f;

	private CursorType cursorType = CursorType.NORMAL;
	/// <summary>
	/// The look Show brings back after the cursor was hidden.
	/// </summary>
	private CursorType shownType = CursorType.NORMAL;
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
		SwitchCursor(cursorType);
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
	/// Shows the cursor again with its last look, unless a video is being recorded.
	/// </summary>
	public void Show()
	{
		if (!Game.VIDEO_RECORDING_BUILD)
		{
			SwitchCursor(shownType);
		}
	}

	public void SwitchCursor(CursorType newType)
	{
		cursorType = newType;
		if (newType != CursorType.HIDDEN)
		{
			shownType = newType;
		}

		Renderer ren = GetComponent<Renderer>();
		if (ren == null)
		{
			return;
		}

		ren.enabled = newType != CursorType.HIDDEN;
		int index = (int)newType;
		if (ren.enabled && cursorTextures != null && index < cursorTextures.Length && cursorTextures[index] != null && ren.sharedMaterial != null)
		{
			ren.material.mainTexture = cursorTextures[index];
		}
	}

	/// <summary>
	/// Puts a fading click mark where the cursor is, bigger on a double tap. The clicked object (null
	/// for a click on nothing) does not change the mark.
	/// </summary>
	public void Click(ClickableObject clicked, bool doubleTapped)
	{
		Vector3 pos = new Vector3(transform.position.x, transform.position.y, transform.position.z + pointerZOffset);
		GameObject mark;

		if (pointerPrefab != null)
		{
			mark = (GameObject)Instantiate(pointerPrefab, pos, Quaternion.identity);
		}
		else
		{
			mark = new GameObject("pointer");
			mark.transform.position = pos;
			// The Pointer reads its renderer's material when it wakes, so the renderer comes first.
			mark.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Transparent"));
			mark.AddComponent<Pointer>();
		}

		if (doubleTapped)
		{
			mark.transform.localScale = mark.transform.localScale * doubleTapScale;
		}
	}
}
