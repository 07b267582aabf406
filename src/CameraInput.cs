using UnityEngine;

/// <summary>
/// In-game taps, on the game camera beside InputController. A tap on a clickable object of the
/// current time selects it (walk-to objects walk the hero there first, running on a double tap); an
/// inventory item is only selected. A tap on nothing walks the hero to that x, running on a double
/// tap. Dragging over an object asks "what is" it (Scroll).
/// </summary>
[RequireComponent(typeof(InputController))]
public class CameraInput : MonoBehaviour
{
	private const float RAY_LENGTH = 1000f;
	/// <summary>
	/// A collider laid over the level while it must not be clicked (as in MenuInputController).
	/// </summary>
	private const string COVER_COLLIDER = "coverCollider";

	private InputController input;
	private HeroController hero;

	void Start()
	{
		input = GetComponent<InputController>();
		input.AddClickListener(OnClick);
		input.AddLookListener(OnLook);
	}

	void OnDestroy()
	{
		if (input)
		{
			input.RemoveClickListener(OnClick);
			input.RemoveLookListener(OnLook);
		}
		input = null;
		hero = null;
	}

	/// <summary>
	/// LevelManager calls it once it has made the hero.
	/// </summary>
	public void FindHero()
	{
		GameObject heroObj = GameObject.Find("hero");
		hero = heroObj ? heroObj.GetComponent<HeroController>() : null;
	}

	private void OnClick(Vector2 position, bool doubleTapped)
	{
		if (hero == null)
			FindHero();

		bool blocked;
		ClickableObject clicked = FindObject(position, out blocked);

		if (CursorController.Instance && !Game.VIDEO_RECORDING_BUILD)
		{
			CursorController.Instance.Position2D = Camera.main.ScreenToWorldPoint(position);
			CursorController.Instance.Click(clicked, doubleTapped);
		}

		if (blocked || hero == null)
			return;

		if (clicked != null && clicked.GetClickableType() == ClickableObject.ClickableType.inventoryItem)
		{
			clicked.Select();
		}
		else if (clicked != null)
		{
			hero.SetRunning(doubleTapped);
			hero.SaveRunState();
			// As the "click" command does: kept until the object's action runs, so a reload walks on.
			PersistentData.SetString(PersistentData.CLICKED_OBJECT, clicked.name);
			clicked.Select();
		}
		else
		{
			GameObject buttons = GameObject.Find("newcam/camera/buttons");
			if (buttons && buttons.GetComponent<ButtonsController>())
				buttons.GetComponent<ButtonsController>().Select(string.Empty);

			hero.SetDestination(Camera.main.ScreenToWorldPoint(position).x, null, doubleTapped);
		}
	}

	private void OnLook(Vector2 position)
	{
		bool blocked;
		ClickableObject looked = FindObject(position, out blocked);

		if (looked != null)
			looked.Scroll(position);
	}

	/// <summary>
	/// The first collider under the point on a layer the camera shows, so objects of the other time
	/// are never hit. A hit without a ClickableObject is nothing, except the cover collider, which
	/// blocks the tap.
	/// </summary>
	private ClickableObject FindObject(Vector2 position, out bool blocked)
	{
		blocked = false;
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;

		if (!Physics.Raycast(ray, out hit, RAY_LENGTH, Camera.main.cullingMask))
			return null;

		if (hit.collider.gameObject.name == COVER_COLLIDER)
		{
			blocked = true;
			return null;
		}

		return hit.collider.GetComponent<ClickableObject>();
	}
}
