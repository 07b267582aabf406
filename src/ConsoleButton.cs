using UnityEngine;

/// <summary>
/// A menu button the console controller can move its highlight to. It sits on the same object as the ClickableObject it
/// clicks. It registers itself when it starts, unless its owner has unregistered it before (as ChapterSelectorButtonPC
/// does with the buttons it hides); the last wish counts, also when the controller comes later.
/// </summary>
public class ConsoleButton : MonoBehaviour
{
	private const float HIGHLIGHT_Z_POS = 1.5f;

	private bool isRegistered = true;
	private ConsoleObjectHighlight highlight;

	/// <summary>
	/// Where the button is for the console: its clickable's console position, else its own.
	/// </summary>
	public Vector2 Position
	{
		get
		{
			ClickableObject clickable = GetComponent<ClickableObject>();
			return clickable ? clickable.ConsolePosition2D : (Vector2)transform.position;
		}
	}

	private void Start()
	{
		ApplyRegistration();
	}

	private void OnDestroy()
	{
		if (ConsoleController.Instance)
		{
			ConsoleController.Instance.RemoveMenuButton(this);
		}
	}

	public void RegisterToController()
	{
		isRegistered = true;
		ApplyRegistration();
	}

	public void UnregisterToController()
	{
		isRegistered = false;
		ApplyRegistration();
	}

	private void ApplyRegistration()
	{
		if (!ConsoleController.Instance)
		{
			return;
		}

		if (isRegistered)
		{
			ConsoleController.Instance.AddMenuButton(this);
		}
		else
		{
			ConsoleController.Instance.RemoveMenuButton(this);
		}
	}

	/// <summary>
	/// Shows or hides the controller's highlight on this button.
	/// </summary>
	public void SetHighlighted(bool highlighted)
	{
		if (highlighted && !highlight && ConsoleController.Instance)
		{
			GameObject highlightObject = Instantiate(ConsoleController.Instance.GetHighlightingPrefab());
			highlight = highlightObject.GetComponent<ConsoleObjectHighlight>();
			highlightObject.transform.parent = transform;
			highlightObject.transform.position = (Vector3)Position + new Vector3(0, 0, HIGHLIGHT_Z_POS);
			highlight.Show(true);
		}
		else if (!highlighted && highlight)
		{
			highlight.Hide();
			highlight = null;
		}
	}

	/// <summary>
	/// Clicks the button's object the way a mouse click does, through the menu camera's MenuInputController.
	/// </summary>
	public void Click()
	{
		FindObjectOfType<MenuInputController>().ConsoleCallClickCallbacks(Position);
	}
}
